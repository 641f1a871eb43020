/*
 * Plain serializable holder for one weapon's settings, referenced scene objects, sounds and
 * effects, so that Unity can show and store it inside other components. The defaults below apply
 * only when no serialized value exists for a field.
 */
using UnityEngine;

[System.Serializable]
public class Weapon_Config
{
    /// <summary>
    /// Weapon configuration values
    /// </summary>
    public int WeaponId;
    public Weapon_Type.Type BulletType;
    public TPSA_FireType.Type FireType;
    public Transform Weapon;
    public GameObject WeaponGM;
    /// <summary>
    /// Defaults: seven rounds per magazine, one bullet per shot, 0.25 seconds between shots and a 3
    /// second reload.
    /// </summary>
    public int MaxBullets = 7;
    public int BulletPerShot = 1;
    public float ShootTimeout = 0.25f;
    public float ReloadTime = 3f;
    public int TotalBullet;
    public int BulletsLeft;
	public int bulletTotal;
    public float Power;
    public float Damage;
    public float ShootRange;
    public float CapsuleForce;
    public Transform LeftHandIK;
    public Quaternion RightHandRotationAdjust;
    public AudioClip ShootSound;
    public AudioClip ReloadSound;
    public AudioClip NoBulletsSound;
    public GameObject Capsule;
    public Transform CapsulePosition;
    public GameObject MuzzleFlash;
    public Transform MuzzleFlashPosition;
    public GameObject PhysicsFireObject;
    public Transform PhysicsFireObjectPosition;
    public Transform MeleeRayStartPoint;
    public Transform MeleeRayEndPoint;
}
