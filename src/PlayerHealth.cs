using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// Health of an online player's avatar, kept in step with its owner's "Health" property.
/// </summary>
public class PlayerHealth : MonoBehaviour
{
    public int currentHealth = 100;
    public bool underwater;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Water")
        {
            underwater = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Water")
        {
            underwater = false;
        }
    }

    /// <summary>
    /// data is { PhotonPlayer, changed properties }; "Health" reads "ownerId,health,0".
    /// </summary>
    void OnPhotonPlayerPropertiesChanged(object[] data)
    {
        Hashtable changed = data[1] as Hashtable;
        if (changed.ContainsKey("Health"))
        {
            string[] parts = changed["Health"].ToString().Split(',');
            if (int.Parse(parts[0]) == GetComponent<PhotonView>().ownerId)
            {
                currentHealth = int.Parse(parts[1]);
            }
        }
    }

    [PunRPC]
    public void GenerateNotification(string s)
    {
        GameManager.Instance.GenerateNotification(s, 3);
    }
}
