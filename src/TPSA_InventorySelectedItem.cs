/*
 * Holds only a reference to the player inventory, assigned through the public field.
 */
using UnityEngine;

public class TPSA_InventorySelectedItem : MonoBehaviour
{
    public TPSA_PlayerInventory Inventory;
}
