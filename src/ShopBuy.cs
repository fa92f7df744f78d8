/*
 * Passes its item id to the Shop's buy routine.
 */
using UnityEngine;

public class ShopBuy : MonoBehaviour
{
    public Shop Shop;
    public int id;
    public void TryBuy()
    {
        Shop.TryBuy(id);
    }
}
