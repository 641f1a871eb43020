/*
 * Looks up a key by id, marks it owned and adds qtd; with no matching entry it returns a new
 * config that is not stored in Keys.
 */
using UnityEngine;

public class TPSA_PlayerKeysController : MonoBehaviour
{

    public TPSA_KeyConfig[] Keys;

    public TPSA_KeyConfig PickupKey(int qtd, int id)
    {
        TPSA_KeyConfig kc = new TPSA_KeyConfig();
        foreach (var k in Keys)
        {
            if (k.KeyId == id)
            {
                k.HasKey = true;
                k.Quantity += qtd;
                kc = k;
                break;
            }
        }
        return kc;
    }
}
