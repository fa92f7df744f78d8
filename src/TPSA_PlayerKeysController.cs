/*
 * Tracks the keys the player holds. Picking one up marks the matching entry as held and adds to
 * its quantity.
 */
using UnityEngine;

public class TPSA_PlayerKeysController : MonoBehaviour
{
    public TPSA_KeyConfig[] Keys;


    /// <summary>
    /// Pickups the key.
    /// </summary>
    /// <returns>The key.</returns>
    /// <param name="qtd">Qtd.</param>
    /// <param name="id">Identifier.</param>
    public TPSA_KeyConfig PickupKey(int qtd, int id)
    {
        // When no entry matches the id, a fresh TPSA_KeyConfig is returned and Keys is left
        // unchanged.
        TPSA_KeyConfig kConfig = new TPSA_KeyConfig();

        foreach(TPSA_KeyConfig keyConfig in Keys)
        {
            if(keyConfig.KeyId == id)
            {
                keyConfig.HasKey = true;
                keyConfig.Quantity += qtd;
                kConfig = keyConfig;
                break;
            }
        }

        return kConfig;
    }
}
