/*
 * Each frame, while the controller's UseMelee is set and the selected weapon has BulletType None
 * and a melee start point, casts a line between that weapon's two melee points and passes the
 * first hit on hitLayer to the controller.
 */
using UnityEngine;

public class TPSA_MeleeWeapon : MonoBehaviour
{
    // Controller

    public TPSA_PlayerController Pc;
    public Transform Player;
    public GameObject Teste;
    // Raycast

    public LayerMask hitLayer;

    private Transform RaycastStartPosition;
    private Transform RaycastEndPosition;


    void Update()
    {
        if (Pc.UseMelee
            && Pc.PWController.CurrentSelectedWeapon != null
            && Pc.PWController.CurrentSelectedWeapon.BulletType == TPSA_BulletType.Type.None
            && Pc.PWController.CurrentSelectedWeapon.MeleeRayStartPoint != null)
        {
            RaycastStartPosition = Pc.PWController.CurrentSelectedWeapon.MeleeRayStartPoint;
            RaycastEndPosition = Pc.PWController.CurrentSelectedWeapon.MeleeRayEndPoint;

            RaycastHit hit;
            if (Physics.Linecast(RaycastStartPosition.position, RaycastEndPosition.position, out hit, hitLayer))
            {
                // This repeats on every frame the line overlaps, so one swing can report the same
                // collider several times.
                Pc.HitEnemyWithMelee(hit.collider.gameObject, hit);
            }
        }
        else
        {
            RaycastStartPosition = null;
            RaycastEndPosition = null;
        }
    }
}
