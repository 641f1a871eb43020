/*
 * Declares the bullet and fire type enums, the serializable per-weapon settings, and a controller
 * that holds the configured weapons and the current selection, with lookup by WeaponId and a drop
 * that clears ownership.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class TPSA_BulletType
{
    public enum Type
    {
        /// <summary>
        /// None marks a weapon without ammunition: the melee raycast runs only for such a weapon,
        /// and the HUD hides the ammo counter for it.
        /// </summary>
        None,
        Pistol,
        AK47,
        UMP45,
        M4A1,
        Sniper,
        Shotgun,
        RocketLauncher,
        Grenade
    }
}

[Serializable]
public class TPSA_FireType
{
    public enum Type
    {
        None,
        Raycast,
        Physics,
        Trajectory
    }
}

[Serializable]
public class TPSA_WeaponConfig
{
    public int WeaponId;
    public string Name = "9mm";
    public int MaxBullets = 7;
    public int BulletPerShot = 1;
    [HideInInspector]
    public int BulletBoxCount = 1;
    public TPSA_BulletType.Type BulletType;
    public TPSA_FireType.Type FireType;
    public float ShootTimeout = 0.25f;
    public Transform Weapon;
    public GameObject WeaponGM;
    public bool HasWeapon;   
    public bool IsSelected;
    public bool UseScope;
    public int BulletsLeft;
    public float FovWhileInScope = 10f;
    public float Power;
    public float Damage;
    public float Accuracy;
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
    public Texture Crosshair;
    public Texture Scope;
    public Texture WeaponGUI;
}

public class TPSA_WeaponController : MonoBehaviour
{
    /// <summary>
    /// Starts as an empty array rather than null.
    /// </summary>
    public TPSA_WeaponConfig[] Weapons = new TPSA_WeaponConfig[0];
    public TPSA_WeaponConfig CurrentSelectedWeapon;

    /// <summary>
    /// A linear scan that returns the first config with the id, so with duplicate ids later entries
    /// are never found; returns null if none matches.
    /// </summary>
    public TPSA_WeaponConfig GetWeaponById(int id)
    {
        foreach (var w in Weapons)
        {
            if (w.WeaponId == id)
            {
                return w;
            }
        }
        return null;
    }

    /// <summary>
    /// The weapon is no longer held and its model hides.
    /// </summary>
    public void DropWeapon(int id)
    {
        TPSA_WeaponConfig w = GetWeaponById(id);
        if (w == null)
        {
            return;
        }
        // CurrentSelectedWeapon is not touched here; the inventory's DropWeapon refuses to drop
        // the selected weapon before calling this.
        w.HasWeapon = false;
        if (w.WeaponGM != null)
        {
            w.WeaponGM.SetActive(false);
        }
    }
}
