/*
 * A networked health pickup that counts itself in GameManager.healthSpawns for as long as it
 * exists, and parents itself under the nearest object tagged "Health". When a collider tagged Red
 * or Blue touches it, it checks that collider's PlayerHealth. If that health is not 100, it writes
 * a "Health" custom property on the touching player's Photon owner and removes itself through the
 * master client.
 */
using UnityEngine;
using System.Collections;
using ExitGames.Client.Photon;
using System.Linq;

public class HealthUpgrade : MonoBehaviour {
    PhotonPlayer ply;
    private bool healthUp;



	// Use this for initialization
	void Start () {
        GameManager.Instance.healthSpawns++;
        transform.SetParent(TargetFinding("Health").transform);
    }
    
    private GameObject TargetFinding(string tagOfTarget)
    {
        if (GameObject.FindGameObjectWithTag(tagOfTarget) != null)
        {
            // Aggregate keeps whichever of each pair is closer to this pickup, so the result is
            // the nearest tagged object; on equal distance the earlier one in the array stays.
            return GameObject.FindGameObjectsWithTag(tagOfTarget).Aggregate((o1, o2) => Vector3.Distance(o1.transform.position, transform.position) > Vector3.Distance(o2.transform.position, transform.position) ? o2 : o1);
        }

        return null;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Red" || other.tag == "Blue")
        {
            if (other.GetComponent<PlayerHealth>().currentHealth != 100)
            {
                healthUp = true;
            }
            if (healthUp == true)
            {
                ExitGames.Client.Photon.Hashtable hashT = new ExitGames.Client.Photon.Hashtable();

                // The value is a comma-separated string of owner actor id, the health value 100
                // and a trailing 0; owner 3 gives "3,100,0".
                hashT.Add("Health", other.GetComponent<PhotonView>().ownerId + "," + 100 + ",0");
                other.GetComponent<PhotonView>().owner.SetCustomProperties(hashT);
                // PhotonNetwork.Destroy runs on the master client; other clients send the destroy1
                // RPC to the master instead.
                if (PhotonNetwork.isMasterClient)
                {
                    PhotonNetwork.Destroy(this.gameObject);
                }
                else
                {
                    gameObject.GetComponent<PhotonView>().RPC("destroy1", PhotonTargets.MasterClient);
                }
            }
        }
    }
    void OnDestroy()
    {
        // Pairs with the increment in Start, so the counter tracks live pickups.
        GameManager.Instance.healthSpawns--;
    }
    [PunRPC]
    void destroy1()
    {
        PhotonNetwork.Destroy(this.gameObject);
    }

}
