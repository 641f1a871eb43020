/*
 * Projectile body that explodes on its first collision: it sends ReceiveDamage messages to tagged
 * colliders within DamageRange, spawns a short-lived impact effect, plays a random impact sound
 * and destroys itself. The radius is read from the upgrade table at Start, using one gun entry for
 * rockets and another for everything else, indexed by the player's saved level for that gun. The
 * damage message is a comma-separated string that receivers must parse.
 */
using UnityEngine;
using System;
using System.Globalization;

public class TPSA_PhysicsFireObject : MonoBehaviour
{

    public AudioClip[] ImpactAudio;
    public GameObject ImpactPrefab;
    public float DamageRange = 5f;
    public bool canDamage;
    public bool rocket;
    public int player;

    /// <summary>
    /// Guards against OnCollisionEnter firing again before Destroy takes effect, which would run
    /// the explosion twice.
    /// </summary>
    bool impactStarted = false;

    void Start() {
        if (rocket) {
            DamageRange = UpgradeWeapon.Instance.gunInfo[5].range[ProfileManager.Instance.Pstats.guns[5].gunLevel];
        }else  {
            DamageRange = UpgradeWeapon.Instance.gunInfo[6].range[ProfileManager.Instance.Pstats.guns[6].gunLevel];
        }
    }


    void OnCollisionEnter(Collision collision)
    {
        if (!impactStarted)
        {
            impactStarted = true;

            impactReaction();

        }
    }

    void impactReaction()
    {
        if (canDamage)
        {
            // Hits are found by collider overlap, but falloff below uses the distance to each
            // collider's transform position, so a collider that overlaps the sphere while its
            // pivot lies beyond DamageRange gets no message.
            Collider[] overlappedColliders = Physics.OverlapSphere(transform.position, DamageRange);
            foreach (var oc in overlappedColliders)
            {
                float distance = Vector3.Distance(transform.position, oc.transform.position);

                // Enemies take a flat 200 regardless of distance, and their message carries no
                // player field, unlike the other tagged objects.
                if (oc.gameObject.tag == "Enemy")
                {
                    if (rocket) { 
                        oc.SendMessageUpwards("ReceiveDamage", (200 + "," + 5), SendMessageOptions.DontRequireReceiver);
                    }
                    else {
                       oc.SendMessageUpwards("ReceiveDamage", (200 + "," + 7), SendMessageOptions.DontRequireReceiver);
                    }
                }
                else if (oc.gameObject.tag != "Untagged")
                {
                    // Other tagged objects get 100 within 1 unit, then falloff; e.g. radius 5 at
                    // distance 2 gives (1 - 0.4) * 100 = 60. The receiver splits on commas, so the
                    // number is written culture-invariant.
                    if (distance <= 1f)
                    {
                        if (rocket) {
                            oc.SendMessageUpwards("ReceiveDamage", ("100,5," + player), SendMessageOptions.DontRequireReceiver);
                        }
                        else {
                            oc.SendMessageUpwards("ReceiveDamage", ("100,7," + player), SendMessageOptions.DontRequireReceiver);
                        }
                    }
                    else if (distance <= DamageRange)
                    {
                        if (rocket) {
                            oc.SendMessageUpwards("ReceiveDamage", (((1f - Mathf.Abs(distance / DamageRange)) * 100f).ToString(CultureInfo.InvariantCulture) + ",5," + player), SendMessageOptions.DontRequireReceiver);
                        }
                        else {
                            oc.SendMessageUpwards("ReceiveDamage", (((1f - Mathf.Abs(distance / DamageRange)) * 100f).ToString(CultureInfo.InvariantCulture) + ",7," + player), SendMessageOptions.DontRequireReceiver);
                        }
                    }
                }
            }
        }
        if (ImpactPrefab != null)
        {
            var impact = Instantiate(ImpactPrefab, transform.position, transform.rotation);
            // The spawned effect removes itself after 2 seconds and does not depend on this
            // object, which is destroyed right after.
            Destroy(impact, 2f);
        }

        if (ImpactAudio != null && ImpactAudio.Length > 0)
        {
            // Random.Range with int arguments excludes the upper bound, so the picked index is
            // always within the array.
            TPSA_Utils.PlaySoundAtPosition(ImpactAudio[UnityEngine.Random.Range(0, ImpactAudio.Length)], transform.position, 1f, null, DamageRange);
        }

        Destroy(gameObject);

    }

}
