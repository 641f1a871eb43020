using System;
using UnityEngine;

/// <summary>
/// Player state read by the HUD, inventory, footsteps and zombies; moves by the input axes while
/// CanControll.
/// </summary>
public class TPSA_PlayerController : MonoBehaviour
{
	[Serializable]
	public class TPSA_AimController
	{
		public Transform MiddleSpine;
	}

	[Serializable]
	public class TPSA_PlayerCamera
	{
		public bool CanControll = true;
	}

	public float Health = 100.0f;
	public float MaxHealth = 100.0f;
	public bool IsDead = false;
	public float WalkSpeed = 2.0f;
	public float CurrentSpeed;
	public float CurrentHorizontalSpeed;
	public bool IsCrouched = false;
	public bool UseMelee = false;
	public bool CanControll = true;

	public TPSA_WeaponController PWController;
	public TPSA_AimController AimController = new TPSA_AimController();
	public TPSA_PlayerCamera PCamera = new TPSA_PlayerCamera();

	void Update()
	{
		if(!CanControll)
		{
			CurrentSpeed = 0.0f;
			CurrentHorizontalSpeed = 0.0f;
			UseMelee = false;
			return;
		}

		CurrentSpeed = Input.GetAxis("Vertical");
		CurrentHorizontalSpeed = Input.GetAxis("Horizontal");
		transform.position += (transform.forward * CurrentSpeed + transform.right * CurrentHorizontalSpeed) * WalkSpeed * Time.deltaTime;

		UseMelee = Input.GetButton("Fire1");
	}

	public void ReceiveDamage(TPSA_Damage dmg)
	{
		Health -= dmg.Damage;
		if(Health <= 0.0f)
		{
			Health = 0.0f;
			IsDead = true;
		}
	}

	/// <summary>
	/// Sends the held weapon's Damage and Power to the enemy; the ray runs along the blade.
	/// </summary>
	public void HitEnemyWithMelee(GameObject enemy, RaycastHit hit)
	{
		TPSA_WeaponConfig w = PWController.CurrentSelectedWeapon;
		TPSA_Damage dmg = new TPSA_Damage();
		dmg.hit = hit;
		dmg.collider = hit.collider;
		dmg.ray = new Ray(w.MeleeRayStartPoint.position, w.MeleeRayEndPoint.position - w.MeleeRayStartPoint.position);
		dmg.Damage = w.Damage;
		dmg.Power = w.Power;

		enemy.SendMessageUpwards("ReceiveDamage", dmg, SendMessageOptions.DontRequireReceiver);
	}
}
