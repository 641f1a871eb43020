/*
 * Handles weapon use for the local character: joystick deflection read in Update fires guns,
 * rockets or sword swings, and public methods switch weapons, throw grenades and reload. Weapons
 * is indexed by WeaponId, and UpdateWeapon copies the chosen entry into CurrentSelectedWeapon,
 * where all firing and reloading code reads it. Start loads per-level stats from UpgradeWeapon and
 * ProfileManager. The shoot flag, cleared and restored by coroutines, spaces shots. IsReloading
 * and reloadNo let a weapon switch cancel a reload already running. Ammo changes are mirrored into
 * ManagerBotPlayer's text fields.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class PlayerShooting2 : MonoBehaviour {

    public IKArmSolver IKArmSolverLeft;
	public IKArmSolver IKArmSolverRight;
    public Weapon_Config[] Weapons;
    public Weapon_Config CurrentSelectedWeapon;
    public int WeaponId;
    public GameObject bloodEffect;
    public GameObject sparkEffect;
    public Sprite[] weaponIcon;
  

    private RaycastHit shootHit;
    private bool shoot = true;
    private Ray shootRay = new Ray();
    private ETCJoystick fireJoy;
    private float axisValX, axisValY;
    private Animator anim;
    /// <summary>
    /// Weapon to return to once a grenade throw ends.
    /// </summary>
    public int tmpWeaponId;
    /// <summary>
    /// Cleared for the whole throw so a second throw cannot start until waitThrowGrenade restores
    /// it.
    /// </summary>
    public bool granade = true;
    private bool IsReloading;
    private int bulletLeft;
    /// <summary>
    /// Reload generation; UpdateWeapon bumps it, and waitReload compares it with the value it
    /// started with.
    /// </summary>
    private int reloadNo;
    public GameObject bullet;

    /// <summary>
    /// Weapon slots that MyWeapon cycles through, in order.
    /// </summary>
    public List<int> gunSelected = new List<int>();
    /// <summary>
    /// Position in gunSelected, not a weapon slot.
    /// </summary>
    private int gunNo;


	// Use this for initialization
	void Start () {
        anim = GetComponent<Animator>();
        // Fire input comes from the joystick on the scene object named "Rotate".
        fireJoy = GameObject.Find("Rotate").GetComponent<ETCJoystick>();

        // Covers every slot except the last; stats are looked up by slot index and the profile's
        // level for that gun.
        for (int i = 0; i < Weapons.Length - 1; i++)
        {
            // A zero damage at the current level leaves the slot's inspector values untouched.
            if (UpgradeWeapon.Instance.gunInfo[i].damage[ProfileManager.Instance.Pstats.guns[i].gunLevel] != 0)
            {
                if (i == 0 || i == 4)
                {

                    Weapons[i].Damage = UpgradeWeapon.Instance.gunInfo[i].damage[ProfileManager.Instance.Pstats.guns[i].gunLevel];
                    Weapons[i].BulletsLeft = Weapons[i].bulletTotal = UpgradeWeapon.Instance.gunInfo[i].clip[ProfileManager.Instance.Pstats.guns[i].gunLevel];
                    // Slots 0 and 4 get four magazines of reserve: a clip of 30 gives MaxBullets
                    // and TotalBullet 120.
                    Weapons[i].MaxBullets = Weapons[i].TotalBullet = Weapons[i].BulletsLeft * 4;
                    Weapons[i].ShootRange = UpgradeWeapon.Instance.gunInfo[i].range[ProfileManager.Instance.Pstats.guns[i].gunLevel];
                    Weapons[i].ReloadTime = UpgradeWeapon.Instance.gunInfo[i].reload[ProfileManager.Instance.Pstats.guns[i].gunLevel];

                }
                else if (i == 1 || i == 2 || i == 3)
                {
                    Weapons[i].Damage = UpgradeWeapon.Instance.gunInfo[i].damage[ProfileManager.Instance.Pstats.guns[i].gunLevel];
                    Weapons[i].BulletsLeft = Weapons[i].bulletTotal = UpgradeWeapon.Instance.gunInfo[i].clip[ProfileManager.Instance.Pstats.guns[i].gunLevel];
                    // Slots 1 to 3 get three magazines of reserve: a clip of 8 gives 24.
                    Weapons[i].MaxBullets = Weapons[i].TotalBullet = Weapons[i].BulletsLeft * 3;
                    Weapons[i].ShootRange = UpgradeWeapon.Instance.gunInfo[i].range[ProfileManager.Instance.Pstats.guns[i].gunLevel];
                    Weapons[i].ReloadTime = UpgradeWeapon.Instance.gunInfo[i].reload[ProfileManager.Instance.Pstats.guns[i].gunLevel];
                }
                else if (i == 5)
                {
                    // Slot 5 only has its reserve set, to the level's clip minus one; its damage,
                    // range and reload time stay as configured.
                    Weapons[i].MaxBullets = Weapons[i].TotalBullet = UpgradeWeapon.Instance.gunInfo[i].clip[ProfileManager.Instance.Pstats.guns[i].gunLevel] - 1;
                }
            }
            // Queued on each loop pass; each call equips Weapons[WeaponId] one second after Start,
            // once the stats above are written.
            Invoke("ChangeWeapon", 1f);
        }
	}
	
	// Update is called once per frame
	void Update () {

        // No input, firing or reloading is handled once health is 0 or below.
        if(gameObject.GetComponent<PlayerHealth2>().currentHealth > 0)
        {
            if (CurrentSelectedWeapon.BulletType == Weapon_Type.Type.Melee || CurrentSelectedWeapon.BulletType == Weapon_Type.Type.Grenade)
            {
                anim.SetBool("UseMelee", true);
            }
            else
            {
                anim.SetBool("UseMelee", false);
            }
            // Absolute deflection, so either direction on either axis counts as fire input.
            axisValX = Mathf.Abs(fireJoy.axisX.axisValue);
            axisValY = Mathf.Abs(fireJoy.axisY.axisValue);
            // Melee swings at 0.3 deflection, but only when the weapon has a melee ray start point
            // and no shot or swing is cooling down.
            if (CurrentSelectedWeapon.BulletType == Weapon_Type.Type.Melee && CurrentSelectedWeapon.MeleeRayStartPoint != null && shoot)
            {
                if (axisValX >= 0.3f || axisValY >= 0.3f)
                {
                    StartCoroutine(waitSword());
                }
            }
            else if (CurrentSelectedWeapon.BulletType == Weapon_Type.Type.Missile)
            {
                // Rockets need a deeper push of 0.6, which keeps light touches from firing them.
                if (axisValX >= 0.6f || axisValY >= 0.6f  )
                {
                    if (CurrentSelectedWeapon.BulletsLeft > 0)
                    {
                        if (shoot)
                        {
                            RocketLouncher();
                        }
                    }
                }
            }
            else
            {
                if (axisValX >= 0.3f || axisValY >= 0.3f)
                {
                    // Grenades never fire here; they go through GranadeTrowDown.
                    if (CurrentSelectedWeapon.BulletType != Weapon_Type.Type.Grenade && CurrentSelectedWeapon.BulletType != Weapon_Type.Type.Missile && shoot)
                    {
                        if (CurrentSelectedWeapon.BulletsLeft > 0)
                        {
                            if (!IsReloading)
                            {
                                GunFire();
                            }
                        }
                    }
                }
            }
            // An empty magazine starts a reload automatically when reserve is left; Reload applies
            // its own guards on top.
            if (CurrentSelectedWeapon.BulletsLeft <= 0)
            {
                if (!IsReloading)
                {
                    if (CurrentSelectedWeapon.MaxBullets > 0)
                    {
                        Reload();
                    }
                }

            }
        }

        
	}

    public void SwordInHand()
    {
        // Slot 6 is the sword: if it is already equipped this swings it, otherwise it equips it
        // and sets gunNo to 3, so the next MyWeapon call continues from the fourth entry of
        // gunSelected.
        if (WeaponId == 6 && shoot)
        {
            StartCoroutine(waitSword());
        }
        else
        {
            gunNo = 3;
            WeaponId = 6;
            ChangeWeapon();
        }
    }

    IEnumerator waitSword()
    {
        anim.SetBool("SwordAttack", true);
        TPSA_Utils.PlaySoundAtPosition(CurrentSelectedWeapon.ShootSound, CurrentSelectedWeapon.MeleeRayStartPoint.transform.position, 0.5f, CurrentSelectedWeapon.MeleeRayStartPoint, 1);
        // Clearing shoot for ShootTimeout plus 0.2 s blocks further swings and any gunfire from
        // Update.
        shoot = false;
        yield return new WaitForSeconds(CurrentSelectedWeapon.ShootTimeout + 0.2f);
        shoot = true;
        anim.SetBool("SwordAttack", false);
       

    }

    void RocketLouncher()
    {
        TPSA_Utils.PlaySoundAtPosition(CurrentSelectedWeapon.ShootSound, CurrentSelectedWeapon.MuzzleFlashPosition.transform.position, 0.5f, CurrentSelectedWeapon.MuzzleFlashPosition, 1);
        CurrentSelectedWeapon.BulletsLeft--;
        ManagerBotPlayer.Instance.bulletLeftText.text = CurrentSelectedWeapon.BulletsLeft + " /";
        // The rocket spawns at a fixed height of 2.5, taking only x and z from the spawn point.
        GameObject rocket = Instantiate(CurrentSelectedWeapon.PhysicsFireObject, new Vector3(CurrentSelectedWeapon.PhysicsFireObjectPosition.position.x, 2.5f, CurrentSelectedWeapon.PhysicsFireObjectPosition.position.z), CurrentSelectedWeapon.PhysicsFireObjectPosition.rotation);
        rocket.GetComponent<TPSA_PhysicsFireObject>().canDamage = true;
        rocket.GetComponent<TPSA_PhysicsFireObject>().rocket = true;
        // Finds this character's index among the first 10 entries of ManagerBotPlayer.pc by
        // matching object names; the last match wins, and if none matches the rocket's player
        // field is not set.
        for (int i = 0; i < 10; i++)
        {
            if (ManagerBotPlayer.Instance.pc[i].player != null)
            {
                if (ManagerBotPlayer.Instance.pc[i].player.name.Equals(this.gameObject.name))
                {
                    rocket.GetComponent<TPSA_PhysicsFireObject>().player = i;
                }
            }
        }
        Rigidbody rocketRigid = rocket.GetComponent<Rigidbody>();
        // Force is Power times 12 along the spawn point's forward: Power 100 pushes with 1200.
        rocketRigid.AddForce(CurrentSelectedWeapon.PhysicsFireObjectPosition.forward * (CurrentSelectedWeapon.Power * 12));
        StartCoroutine(waitFire());
        // The rocket is removed after 1.5 s whether or not it hits anything.
        Destroy(rocket, 1.5f);
    }

    void GunFire()
    {
        if (CurrentSelectedWeapon.ShootSound != null){
            
            TPSA_Utils.PlaySoundAtPosition(CurrentSelectedWeapon.ShootSound, CurrentSelectedWeapon.MuzzleFlashPosition.transform.position, 0.5f, CurrentSelectedWeapon.MuzzleFlashPosition, 1);
        }
        CurrentSelectedWeapon.BulletsLeft--;
        ManagerBotPlayer.Instance.bulletLeftText.text = CurrentSelectedWeapon.BulletsLeft + " /";
        // The flash is parented to the muzzle so it follows the gun, and it lives for one
        // ShootTimeout.
        GameObject muzzleFlash = Instantiate(CurrentSelectedWeapon.MuzzleFlash);
        muzzleFlash.transform.parent = CurrentSelectedWeapon.MuzzleFlashPosition.transform;
        muzzleFlash.transform.position = CurrentSelectedWeapon.MuzzleFlashPosition.transform.position;
        muzzleFlash.transform.localRotation = Quaternion.identity;
        Destroy(muzzleFlash, CurrentSelectedWeapon.ShootTimeout);
        shootRay.origin = CurrentSelectedWeapon.MuzzleFlashPosition.transform.position;
        // The y component is dropped, so the hit test runs flat along the ground plane even if the
        // muzzle is tilted.
        shootRay.direction = new Vector3(CurrentSelectedWeapon.MuzzleFlashPosition.transform.forward.x, 0, CurrentSelectedWeapon.MuzzleFlashPosition.transform.forward.z);
        GameObject fire = Instantiate(bullet);
        fire.transform.position = CurrentSelectedWeapon.MuzzleFlashPosition.transform.position;
        fire.transform.localRotation = CurrentSelectedWeapon.MuzzleFlashPosition.transform.rotation;
        // This bullet is only visual and uses the full muzzle forward; damage comes from the
        // raycast below.
        fire.GetComponent<Rigidbody>().AddForce(CurrentSelectedWeapon.MuzzleFlashPosition.transform.forward * 10000);
        if (Physics.Raycast(shootRay, out shootHit, CurrentSelectedWeapon.ShootRange))
        {
            // Untagged surfaces spark; anything with a tag, such as players, shows blood.
            if (shootHit.collider.tag == "Untagged")
            {
                Destroy(Instantiate(sparkEffect, shootHit.point, Quaternion.FromToRotation(Vector3.up, shootHit.normal)), 0.2f);
               
            }
            else {
                Destroy(Instantiate(bloodEffect, shootHit.point, Quaternion.FromToRotation(Vector3.up, shootHit.normal)), 0.2f);
                
            }
         
            // Damage goes only to Enemy-tagged targets or to the opposite team; same-team hits
            // just show the effect.
            if (shootHit.collider.gameObject.tag == "Enemy" || (shootHit.collider.gameObject.tag == "Red" && gameObject.tag == "Blue") || (shootHit.collider.gameObject.tag == "Blue" && gameObject.tag == "Red")){
                for (int i = 0; i < 10; i++)
                {
                    if (ManagerBotPlayer.Instance.pc[i].player != null)
                    {
                        if (ManagerBotPlayer.Instance.pc[i].player.name.Equals(this.gameObject.name))
                        {
                            // The message is "damage,weaponId,shooterIndex". Invariant culture
                            // keeps a dot as the decimal mark, for example "12.5,2,4".
                            // SendMessageUpwards reaches ReceiveDamage on the hit object and its
                            // parents.
                            shootHit.collider.SendMessageUpwards("ReceiveDamage", CurrentSelectedWeapon.Damage.ToString(CultureInfo.InvariantCulture) + "," + CurrentSelectedWeapon.WeaponId + "," + i, SendMessageOptions.DontRequireReceiver);
                        }
                    }
                }
            }
        }
        StartCoroutine(waitFire());
        
    }

    IEnumerator waitFire()
    {
        // Firing is blocked for ShootTimeout in total: 0.1 s of Shoot animation, then the rest. A
        // timeout of 0.3 allows the next shot 0.3 s later.
        shoot = false;
        anim.SetBool("Shoot", true);
        yield return new WaitForSeconds(0.1f);
        anim.SetBool("Shoot", false);
        yield return new WaitForSeconds(CurrentSelectedWeapon.ShootTimeout - 0.1f);
        shoot = true;
    }

    public void GranadeTrowDown()
    {
        if (granade)
        {
            if (!IsReloading)
            {
                // Cleared before the ammo check; the empty branch below sets it back.
                granade = false;
                tmpWeaponId = WeaponId;
                // Slot 7 holds the grenade; it is equipped for the throw and the previous weapon
                // is restored afterwards.
                WeaponId = 7;
                CurrentSelectedWeapon = Weapons[WeaponId];
                if (CurrentSelectedWeapon.BulletsLeft > 0)
                {
                    // A grenade is spent before the throw starts, and both ammo texts show the new
                    // count.
                    CurrentSelectedWeapon.BulletsLeft--;
                    ManagerBotPlayer.Instance.bomLeftText.text = CurrentSelectedWeapon.BulletsLeft + "";
                    ManagerBotPlayer.Instance.bulletLeftText.text = CurrentSelectedWeapon.BulletsLeft + " /";
                    ChangeWeapon();
                    IKArmSolverLeft.IsActive = false;
                    StartCoroutine(waitThrowGrenade());
                }
                else
                {
                    // With no grenades left, the previous weapon comes straight back and throwing
                    // is allowed again.
                    WeaponId = tmpWeaponId;
                    ChangeWeapon();
                    granade = true;
                }
            }
        }

    }

    IEnumerator waitThrowGrenade()
    {
        anim.SetBool("GranedAttack", true);
        // From the sword (slot 6) the windup is 0.125 s; from any other weapon it is 0.425 s.
        if(tmpWeaponId == 6)
        {
            yield return new WaitForSeconds(0.125f);
        }
        else
        {
            yield return new WaitForSeconds(0.425f);
        }
       
        anim.SetBool("GranedAttack", false);
        TrajectoryFire();
        // After ShootTimeout plus 0.5 s the previous weapon is re-equipped, which also bumps
        // reloadNo.
        yield return new WaitForSeconds(CurrentSelectedWeapon.ShootTimeout + 0.5f);
        WeaponId = tmpWeaponId;
        ChangeWeapon();
        granade = true;
    }

    void TrajectoryFire()
    {
        // The grenade takes the shooter index the same way RocketLouncher does.
        GameObject fire = Instantiate(CurrentSelectedWeapon.PhysicsFireObject, CurrentSelectedWeapon.PhysicsFireObjectPosition.position, CurrentSelectedWeapon.PhysicsFireObjectPosition.rotation);
        fire.GetComponent<TPSA_PhysicsFireObject>().canDamage = true;
        for (int i = 0; i < 10; i++)
        {
            if (ManagerBotPlayer.Instance.pc[i].player != null)
            {
                if (ManagerBotPlayer.Instance.pc[i].player.name.Equals(this.gameObject.name))
                {
                    fire.GetComponent<TPSA_PhysicsFireObject>().player = i;
                }
            }
        }
        Rigidbody rigidbody = fire.GetComponent<Rigidbody>();
        // A single impulse along the character's forward plus some upward push, 10 forward and 3
        // up, makes the grenade arc.
        rigidbody.AddForce(transform.forward * 10 + transform.up * 3, ForceMode.Impulse);
    }

    public void Reload()
    {
        // The checks run in order: a reload already running, no weapon, melee or grenade, no
        // reserve, or a full magazine each end the call.
        if (IsReloading)
        {
            return;
        }
        else if (CurrentSelectedWeapon == null || CurrentSelectedWeapon.BulletType == Weapon_Type.Type.Melee || CurrentSelectedWeapon.BulletType == Weapon_Type.Type.Grenade)
        {
            return;
        }
        else if (CurrentSelectedWeapon.MaxBullets <= 0)
        {
            return;
        }
        else if (CurrentSelectedWeapon.BulletsLeft == CurrentSelectedWeapon.bulletTotal)
        {
            return;
        }
        IsReloading = true;
        if (CurrentSelectedWeapon.ReloadSound != null)
        {
            TPSA_Utils.PlaySoundAtPosition(CurrentSelectedWeapon.ReloadSound, CurrentSelectedWeapon.MuzzleFlashPosition.transform.position, 0.6f, CurrentSelectedWeapon.MuzzleFlashPosition, 1);
        }
        // The current generation is passed in, so a weapon switch during the wait cancels the
        // refill.
        StartCoroutine(waitReload(reloadNo));
    }

    /// <summary>
    /// Missile and shotgun skip the reload animation and keep their arm IK. Every reload takes 2 s
    /// in total; a weapon switch in the meantime cancels it.
    /// </summary>
    IEnumerator waitReload(int no)
    {
        if (CurrentSelectedWeapon.BulletType == Weapon_Type.Type.Missile || CurrentSelectedWeapon.BulletType == Weapon_Type.Type.Shotgun)
        {

        }
        else
        {
            IKArmSolverLeft.IsActive = false;
			IKArmSolverRight.IsActive = false;
            anim.SetBool("Reload", true);
        }
        yield return new WaitForSeconds(0.1f);
        if (CurrentSelectedWeapon.BulletType == Weapon_Type.Type.Missile || CurrentSelectedWeapon.BulletType == Weapon_Type.Type.Shotgun)
        {

        }
        else
        {
            anim.SetBool("Reload", false);
        }
      
        yield return new WaitForSeconds(1.9f);
        IKArmSolverLeft.IsActive = true;
        IKArmSolverRight.IsActive = true;
        // A switch during the wait bumped reloadNo, so no ammo moves; the IK was already turned
        // back on above.
        if (no != reloadNo)
        {
            yield break;
        }
        // Reserve larger than a full clip: top up only the gap. With clip 30, 5 left and 90 in
        // reserve, 25 move, leaving 30 in the magazine and 65 in reserve.
        if (CurrentSelectedWeapon.MaxBullets > CurrentSelectedWeapon.bulletTotal && IsReloading == true)
        {
            bulletLeft = CurrentSelectedWeapon.bulletTotal - CurrentSelectedWeapon.BulletsLeft;
            CurrentSelectedWeapon.BulletsLeft = CurrentSelectedWeapon.bulletTotal;
            CurrentSelectedWeapon.MaxBullets -= bulletLeft;
            ManagerBotPlayer.Instance.maxBulletText.text = CurrentSelectedWeapon.MaxBullets + "";
            ManagerBotPlayer.Instance.bulletLeftText.text = CurrentSelectedWeapon.BulletsLeft + " /";
        }
        else
        {
            // Otherwise magazine and reserve are pooled. Reserve 30 with 10 left gives 40, which
            // exceeds the clip of 30, so the magazine holds 30 and reserve 10. Reserve 20 with 5
            // left gives 25, so the magazine holds 25 and reserve 0.
            bulletLeft = CurrentSelectedWeapon.MaxBullets + CurrentSelectedWeapon.BulletsLeft;
            if (bulletLeft > CurrentSelectedWeapon.bulletTotal)
            {
                CurrentSelectedWeapon.BulletsLeft = CurrentSelectedWeapon.bulletTotal;
                CurrentSelectedWeapon.MaxBullets = bulletLeft - CurrentSelectedWeapon.bulletTotal;
            }
            else
            {
                CurrentSelectedWeapon.BulletsLeft = CurrentSelectedWeapon.BulletsLeft + CurrentSelectedWeapon.MaxBullets;
                CurrentSelectedWeapon.MaxBullets = 0;
            }
            ManagerBotPlayer.Instance.maxBulletText.text = CurrentSelectedWeapon.MaxBullets + "";
            ManagerBotPlayer.Instance.bulletLeftText.text = CurrentSelectedWeapon.BulletsLeft + " /";
        }
        IsReloading = false;
    }

   

    public void MyWeapon()
    {
        // Steps to the next entry of gunSelected, wrapping back to the first after the last.
        if (gunNo < gunSelected.Count - 1)
        {
            gunNo++;
        }
        else
        {
            gunNo = 0;
        }
        WeaponId = gunSelected[gunNo];
        ChangeWeapon();
    }

    public void ChangeWeapon()
    {
        UpdateWeapon();
    }

    void UpdateWeapon()
    {
        CurrentSelectedWeapon = Weapons[WeaponId];

        // The animator gets the weapon config's own WeaponId, not the slot index.
        anim.SetInteger("Weapon", CurrentSelectedWeapon.WeaponId);
        // Switching clears the reload flag and cancels a waitReload already running.
        IsReloading = false;
        // Any weapon change, including the grenade swap and its restore, cancels a pending reload.
        reloadNo++;
        // Sword and grenade have no magazine, so both ammo texts are hidden.
        if (CurrentSelectedWeapon.WeaponId == 6 || CurrentSelectedWeapon.WeaponId == 7)
        {
            ManagerBotPlayer.Instance.maxBulletText.enabled = false;
            ManagerBotPlayer.Instance.bulletLeftText.enabled = false;
        }
        else
        {
            ManagerBotPlayer.Instance.maxBulletText.enabled = true;
            ManagerBotPlayer.Instance.bulletLeftText.enabled = true;
        }

        ManagerBotPlayer.Instance.maxBulletText.text = CurrentSelectedWeapon.MaxBullets + "";
        ManagerBotPlayer.Instance.bulletLeftText.text = CurrentSelectedWeapon.BulletsLeft + " /";
        // While the grenade is out, the HUD keeps the icon of the previous weapon.
        if (WeaponId != 7)
        {
            ManagerBotPlayer.Instance.WeaponChange.sprite = weaponIcon[WeaponId];
        }
        if(gameObject.GetComponent<PlayerHealth2>().currentHealth > 0)
        {
            CurrentSelectedWeapon = Weapons[WeaponId];
            IKArmSolverLeft.Target = CurrentSelectedWeapon.LeftHandIK;
            IKArmSolverLeft.IsActive = true;
            // Only the model whose slot index equals the config's WeaponId stays active, so each
            // config's WeaponId has to match its slot.
            for (int i = 0; i < Weapons.Length; i++)
            {
                if (CurrentSelectedWeapon.WeaponId == i)
                {
                    Weapons[i].WeaponGM.SetActive(true);
                }
                else
                {
                    Weapons[i].WeaponGM.SetActive(false);

                }
            }
        }
        
    }

}
