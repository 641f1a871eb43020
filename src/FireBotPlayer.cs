/*
 * Runs a bot's weapons. It fires hitscan shots that also spawn a visible bullet, throws grenades
 * by switching to weapon slot 7 for a while, and reloads magazines from a reserve. Update calls
 * Reload when the magazine is empty and the reserve is not. Reload starts waitReload, which
 * refills after about two seconds unless ChangeWeapon has bumped reloadNo in the meantime. Damage
 * messages carry the shooter's index in ManagerBotPlayer.Instance.pc, found by matching object
 * names.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class FireBotPlayer :MonoBehaviour
{
		public  IKArmSolver IKArmSolverLeft;
		public  IKArmSolver IKArmSolverRight;
		public  Weapon_Config[] Weapons;
		public  Weapon_Config CurrentSelectedWeapon;
		public  int WeaponId;

		public GameObject bloodEffect;
		public GameObject sparkEffect;

		public LayerMask lk;

		RaycastHit shootHit;
		Ray	shootRay = new Ray();
		string playerTag;

		public bool shoot = true;
		public bool granade = true;

		Animator anim;
		public int tmpWeaponId;

		public bool IsReloading;
		int bulletLeft;
		int reloadNo;
		public GameObject bullet;
		void Start() {
		anim = GetComponent<Animator>();
			playerTag = this.gameObject.tag;
			ChangeWeapon();
		}

		void Update() {
			// Auto-reload only fires when the magazine is empty, no reload is running, and
			// MaxBullets (the reserve) still holds rounds.
			if ((CurrentSelectedWeapon.BulletsLeft  <= 0) && IsReloading == false && CurrentSelectedWeapon.MaxBullets > 0) {
				Reload();
		}
		}
			
		public void GunFire() {
		shootRay.origin = CurrentSelectedWeapon.MuzzleFlashPosition.transform.position;
		// The y component is zeroed, so the ray stays horizontal. Spread is a random offset of up
		// to ±1.5 on the forward x component only.
		shootRay.direction = new  Vector3(CurrentSelectedWeapon.MuzzleFlashPosition.transform.forward.x + UnityEngine.Random.Range(-1.5f, 1.5f), 0, CurrentSelectedWeapon.MuzzleFlashPosition.transform.forward.z);
		// The whole shot (sound, ammo use, effects, cooldown) happens only if the ray hits, within
		// ShootRange, a collider whose tag differs from the shooter's and is not "Untagged".
		// Otherwise no ammo is spent.
		if(Physics.Raycast(shootRay, out shootHit, CurrentSelectedWeapon.ShootRange) && shootHit.collider.gameObject.tag != playerTag && shootHit.collider.tag != "Untagged") {

				if (CurrentSelectedWeapon.ShootSound != null) {
					TPSA_Utils.PlaySoundAtPosition(CurrentSelectedWeapon.ShootSound, CurrentSelectedWeapon.MuzzleFlashPosition.transform.position, 0.5f, CurrentSelectedWeapon.MuzzleFlashPosition, 1.0f);
				}

				CurrentSelectedWeapon.BulletsLeft--;

				GameObject tmp_muzzle = GameObject.Instantiate(CurrentSelectedWeapon.MuzzleFlash);
				tmp_muzzle.transform.parent = CurrentSelectedWeapon.MuzzleFlashPosition.transform;
				tmp_muzzle.transform.position = CurrentSelectedWeapon.MuzzleFlashPosition.transform.position;
				tmp_muzzle.transform.localRotation = Quaternion.identity;
				Destroy(tmp_muzzle, CurrentSelectedWeapon.ShootTimeout);

				// This bullet is cosmetic, since damage comes from the raycast. It is pushed along
				// the muzzle's forward vector, not along the spread direction.
				GameObject go = GameObject.Instantiate(bullet);
				go.transform.position = CurrentSelectedWeapon.MuzzleFlashPosition.transform.position;
				go.transform.localRotation = CurrentSelectedWeapon.MuzzleFlashPosition.transform.rotation;
				go.GetComponent<Rigidbody>().AddForce(CurrentSelectedWeapon.MuzzleFlashPosition.transform.forward * (10000));


			if(Physics.Raycast(shootRay, out shootHit, CurrentSelectedWeapon.ShootRange)) {

					if(shootHit.collider.tag == "Untagged")
					{
						Destroy(Instantiate(sparkEffect, shootHit.point, Quaternion.FromToRotation(Vector3.up, shootHit.normal)), 0.2f);
					}else{
						Destroy(Instantiate(bloodEffect, shootHit.point, Quaternion.FromToRotation(Vector3.up, shootHit.normal)), 0.2f);
					}

					// "Enemy" targets are always damaged. Red and Blue are damaged only by the
					// opposite team tag.
					if(shootHit.collider.gameObject.tag == "Enemy" || (shootHit.collider.gameObject.tag == "Red" && gameObject.tag=="Blue") || (shootHit.collider.gameObject.tag == "Blue" && gameObject.tag=="Red")) {
					// Expects pc to hold at least 10 entries. The slot whose player name matches
					// this object becomes the attacker index.
					for (int i=0;i<10;i++)
					{
						if(ManagerBotPlayer.Instance.pc[i].player && ManagerBotPlayer.Instance.pc[i].player.name.Equals(gameObject.name))
						{
							// The payload is "damage,weaponId,slot", formatted with the invariant
							// culture so decimals use '.'. For example, damage 12.5 from weapon 3
							// at slot 4 gives "12.5,3,4".
							shootHit.collider.SendMessageUpwards("ReceiveDamage", CurrentSelectedWeapon.Damage.ToString(CultureInfo.InvariantCulture) + "," + CurrentSelectedWeapon.WeaponId + "," + i, SendMessageOptions.DontRequireReceiver);
						}
					}
				}
			}

				StartCoroutine(waitFire());
					
		}
		}

		/// <summary>
		/// Pulses the Shoot animator bool for 0.1s. It keeps shoot false for ShootTimeout seconds
		/// in total.
		/// </summary>
		IEnumerator waitFire() {
			shoot = false;
		anim.SetBool("Shoot", true);
		yield return new WaitForSeconds(0.1f);
		anim.SetBool("Shoot", false);
		yield return new WaitForSeconds(CurrentSelectedWeapon.ShootTimeout - 0.1f);
		shoot = true;
	}

		IEnumerator waitThrowGrenade() {

		anim.SetBool("GranedAttack", true);
		// tmpWeaponId is the weapon held before the throw. Slot 6 gets a shorter 0.125s wind-up
		// than the 0.425s used for others.
		if(tmpWeaponId == 6)
		{
		yield return new WaitForSeconds(0.125f);
		}else{
		yield return new WaitForSeconds(0.425f);
		}
		anim.SetBool("GranedAttack", false);


		TrajectoryFire();
		// Once the grenade's own ShootTimeout plus 0.5s has passed, the saved weapon is restored
		// and another throw is allowed.
		yield return new WaitForSeconds(CurrentSelectedWeapon.ShootTimeout+0.5f);
			WeaponId = tmpWeaponId;
		ChangeWeapon();

		granade = true;
	}

	/// <summary>
	/// Requires Weapons to have at least 8 entries. If slot 7 has no grenades left, the previous
	/// weapon is restored at once and granade is set back to true.
	/// </summary>
	public void GranadeTrowDown() {

		if(granade && IsReloading == false)
		{
		granade = false;
		tmpWeaponId = WeaponId;
		WeaponId = 7;
		CurrentSelectedWeapon = Weapons[WeaponId];

				if( CurrentSelectedWeapon.BulletsLeft > 0){
		CurrentSelectedWeapon.BulletsLeft--;
		ChangeWeapon();
		IKArmSolverLeft.IsActive = false;
		StartCoroutine(waitThrowGrenade());
		}else{
		WeaponId = tmpWeaponId;
		ChangeWeapon();
		granade = true;
		}
	}
	}

	void TrajectoryFire()
	{
		// The thrown object is marked able to deal damage and gets the thrower's pc slot index. It
		// gets an impulse of 10 forward plus 3 up from the character's own transform.
		GameObject go = Instantiate(CurrentSelectedWeapon.PhysicsFireObject, CurrentSelectedWeapon.PhysicsFireObjectPosition.position, CurrentSelectedWeapon.PhysicsFireObjectPosition.rotation);
		go.GetComponent<TPSA_PhysicsFireObject>().canDamage = true;
		for (int i=0;i<10;i++)
		{
			if(ManagerBotPlayer.Instance.pc[i].player && ManagerBotPlayer.Instance.pc[i].player.name.Equals(gameObject.name))
			{
				go.GetComponent<TPSA_PhysicsFireObject>().player = i;
			}
		}

		Rigidbody rigidbody = go.GetComponent<Rigidbody>();
		rigidbody.AddForce(transform.forward * (10) + transform.up*(3), ForceMode.Impulse);

	}


		/// <summary>
		/// Passes the current reloadNo so that waitReload can tell whether the weapon changed while
		/// it waited. A full magazine means BulletsLeft equals bulletTotal.
		/// </summary>
		public void Reload() {

			if (IsReloading)
				return;

			if (CurrentSelectedWeapon == null)
				return;

			if (CurrentSelectedWeapon.BulletType == Weapon_Type.Type.Melee)
				return;

			if (CurrentSelectedWeapon.BulletType == Weapon_Type.Type.Grenade)
				return;

			if (CurrentSelectedWeapon.MaxBullets <= 0)
				return;

			if (CurrentSelectedWeapon.BulletsLeft == CurrentSelectedWeapon.bulletTotal)
				return;

			IsReloading = true;

			if (CurrentSelectedWeapon.ReloadSound != null) {
				TPSA_Utils.PlaySoundAtPosition(CurrentSelectedWeapon.ReloadSound, CurrentSelectedWeapon.MuzzleFlashPosition.transform.position, 0.6f, CurrentSelectedWeapon.MuzzleFlashPosition, 1.0f);
			}

			StartCoroutine(waitReload(reloadNo));
		}

		IEnumerator waitReload(int no) {
	

			// Missile and shotgun skip the reload animation and leave arm IK on during the first
			// 0.1s. Every type re-enables both arms after the full 2s.
			if((CurrentSelectedWeapon.BulletType == Weapon_Type.Type.Missile) || (CurrentSelectedWeapon.BulletType == Weapon_Type.Type.Shotgun))
			{
			}else{
			IKArmSolverLeft.IsActive = false;
			IKArmSolverRight.IsActive = false;
			anim.SetBool("Reload", true);
			}
			yield return new WaitForSeconds(0.1f);
			if((CurrentSelectedWeapon.BulletType == Weapon_Type.Type.Missile) || (CurrentSelectedWeapon.BulletType == Weapon_Type.Type.Shotgun))
			{
			}else{
			anim.SetBool("Reload", false);
			}
			yield return new WaitForSeconds(1.9f);

			IKArmSolverLeft.IsActive = true;
			IKArmSolverRight.IsActive = true;

			// A weapon switch since this reload started cancels it.
			if (no != reloadNo)
				yield break;

			// With bulletTotal 30 and BulletsLeft 5: if MaxBullets is 100, bulletLeft is 25, the
			// magazine becomes 30 and the reserve 75. If MaxBullets is 30 (not above 30), the sum
			// 35 exceeds 30, so the magazine is 30 and the reserve 5. If MaxBullets is 20, the sum
			// 25 fits, so the magazine is 25 and the reserve 0.
			if (CurrentSelectedWeapon.MaxBullets > CurrentSelectedWeapon.bulletTotal && IsReloading == true) {
			bulletLeft = CurrentSelectedWeapon.bulletTotal - CurrentSelectedWeapon.BulletsLeft;
			CurrentSelectedWeapon.BulletsLeft = CurrentSelectedWeapon.bulletTotal;
			CurrentSelectedWeapon.MaxBullets -= bulletLeft;
			} else  {
			bulletLeft = CurrentSelectedWeapon.MaxBullets +CurrentSelectedWeapon.BulletsLeft;
				if (bulletLeft > CurrentSelectedWeapon.bulletTotal) {
					CurrentSelectedWeapon.BulletsLeft = CurrentSelectedWeapon.bulletTotal;
					CurrentSelectedWeapon.MaxBullets = bulletLeft - CurrentSelectedWeapon.bulletTotal;
				} else {
				CurrentSelectedWeapon.BulletsLeft =CurrentSelectedWeapon.BulletsLeft + CurrentSelectedWeapon.MaxBullets;
					CurrentSelectedWeapon.MaxBullets = 0;
				}
			}

			IsReloading = false;
		}

		public  void MyWeapon(int gunno)
		{
			WeaponId = gunno;
			ChangeWeapon();
		}

		/// <summary>
		/// The animator gets the config's WeaponId, not the slot index. The visibility loop
		/// compares that id to each array index, so a weapon's model shows only when its id equals
		/// its slot.
		/// </summary>
		public  void ChangeWeapon() {
			CurrentSelectedWeapon = Weapons[WeaponId];

		anim.SetInteger("Weapon", CurrentSelectedWeapon.WeaponId);
		// Switching cancels a running reload: the flag clears and the pending waitReload ends
		// without refilling.
		IsReloading = false;
		reloadNo++;
		// Requires a PlayerHealth2 on this object. A dead bot still updates the animator and
		// cancels reloads, but its IK and models stay unchanged.
		if(gameObject.GetComponent<PlayerHealth2>().currentHealth>0)
		{
			CurrentSelectedWeapon = Weapons[WeaponId];
			IKArmSolverLeft.Target = CurrentSelectedWeapon.LeftHandIK;
			IKArmSolverLeft.IsActive = true;

			for (int i = 0; i < Weapons.Length; i++) {
				if (CurrentSelectedWeapon.WeaponId == i) {
					Weapons[i].WeaponGM.SetActive(true);
				} else {
					Weapons[i].WeaponGM.SetActive(false);
				}
			}
		}
		
		}
}
