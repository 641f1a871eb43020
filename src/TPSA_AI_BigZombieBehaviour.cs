/*
 * Drives a concrete enemy on top of TPSA_AI. While the player lives, each frame derives the noise
 * flag from the player's movement and crouch, then runs the base brain, the base animation, and
 * this class's animator handling. Attacks are paced by a cooldown counted down in FixedUpdate, and
 * damage lands only through Attack, which weapon colliders call. Incoming damage arrives in
 * ReceiveDamage, which drives the wounded, hit and die animator bools. Those bools act as
 * one-shots: UpdateAnimatorStates clears each one once its tagged state is current.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TPSA_AI_BigZombieBehaviour : TPSA_AI
{
	public bool IsWounded = false;
	/// <summary>
	/// The wound reaction happens at most once per zombie.
	/// </summary>
	bool wasWounded = false;
	
	public float AttackDamage = 20.0f;
	public float AttackTimeOut = 5.0f;
	/// <summary>
	/// Limits damage to one hit per swing; cleared when a new swing starts.
	/// </summary>
	bool hitPlayer = false;
	
	TPSA_PlayerController PController;
	private float lookWeight = 0.0f;
	float attackTimer = 0.0f;
	
	/// <summary>
	/// Compared against animator state tags, not state names.
	/// </summary>
	static int AttackHashTag = Animator.StringToHash("Attack");
	static int HitHashTag = Animator.StringToHash("Hit");
	static int DieHashTag = Animator.StringToHash("Die");
	static int WoundedHashTag = Animator.StringToHash("Wounded");
	
	private void Update()
	{
		// Fetched lazily from Brain.Target, which must be set by then.
		if(PController == null)
			PController = Brain.Target.GetComponent<TPSA_PlayerController>();
		
		if(PController != null && PController.Health > 0.0f && !PController.IsDead)
		{
			// Any movement while standing counts as noise; crouching is silent.
			if((PController.CurrentHorizontalSpeed != 0.0f || PController.CurrentSpeed != 0.0f) && !PController.IsCrouched) 
				Sensor.IsPlayerMakingNoise = true; 
			else 
				Sensor.IsPlayerMakingNoise = false; 
			
			UpdateBrain();
			UpdateAnimation();
			UpdateAnimatorStates();  
		}
		else
			ResetSensor();
	}
	
	private void FixedUpdate()
	{
		// Attack cooldown in fixed time; it may end slightly below zero.
		if(attackTimer > 0.0f)
			attackTimer -= Time.fixedDeltaTime;
	}

	private void OnAnimatorIK(int layerIndex)
	{
		if(!Brain.Alive || !Sensor.IsPlayerInSight || IsWounded || PController.IsDead)
		{
			// The head look eases toward 0 at rate 2 when there is nothing to watch, or toward 0.8
			// at rate 1 when there is; from 0 with 0.02 s frames the first step is 0.016.
			lookWeight = Mathf.Lerp(lookWeight, 0.0f, Time.deltaTime * 2.0f); 
			aiAnimator.SetLookAtWeight(lookWeight); 
		}
		else if(targetTransform != null)
		{
			aiAnimator.SetLookAtPosition(PController.AimController.MiddleSpine.position);
			lookWeight = Mathf.Lerp(lookWeight, 0.8f, Time.deltaTime * 1.0f);
			aiAnimator.SetLookAtWeight(lookWeight, 1.0f);
		}
	}
	
	/// <summary>
	/// Replace the base logging with nothing.
	/// </summary>
	protected override void GoToTimedOut(Vector3 CurrentPosition)
	{
		
	}
	
	protected override void GoToReachLocation(Vector3 CurrentPosition)
	{
		
	}
	
	protected void UpdateAnimatorStates()
	{
		int currentHashTag = aiAnimator.GetCurrentAnimatorStateInfo(0).tagHash; 
		// Index 2 is the third animator layer, where hit reactions play.
		int layer3HashTag = aiAnimator.GetCurrentAnimatorStateInfo(2).tagHash; 
		
		// Each bool is cleared once its tagged state is running, so it fires a single transition.
		if(layer3HashTag == HitHashTag)
			aiAnimator.SetBool("GetHit", false); 
		
		if(currentHashTag == DieHashTag)
			aiAnimator.SetBool("Die", false); 
		
		if(currentHashTag == WoundedHashTag)
			aiAnimator.SetBool("Wounded", false); 
		
		if(currentHashTag == AttackHashTag)
			aiAnimator.SetBool("Attack", false); 
		
		if(Brain.State == States.Attacking)
		{
			// With AttackTimeOut 5, at most one swing starts per 5 s of fixed time.
			if(attackTimer <= 0.0f)
			{
				aiAnimator.SetBool("Block", false); 
				aiAnimator.SetBool("Attack", true); 
				attackTimer = AttackTimeOut; 
				hitPlayer = false;
			}
		}
	}
	
	public void Attack(GameObject pl)
	{ 
		// Damage needs an unused swing, the Attacking state and an Attack-tagged state on layer 0
		// all at once.
		if(hitPlayer || Brain.State != States.Attacking)
			return;

		if(aiAnimator.GetCurrentAnimatorStateInfo(0).tagHash != AttackHashTag)
			return;

		TPSA_PlayerController controller = pl.GetComponent<TPSA_PlayerController>();
        
		if(controller != null) 
		{ 
			TPSA_Damage Damage = new TPSA_Damage(); 
			Damage.hit = new RaycastHit(); 
			Damage.collider = pl.GetComponent<Collider>(); 
			Damage.ray = new Ray(aiTransform.position, aiTransform.forward); 
			Damage.Damage = AttackDamage;
			Damage.Power = 0.0f; 
			
			// Delivered by message to the player object and its parents, ignored if nothing
			// receives it.
			controller.SendMessageUpwards("ReceiveDamage", Damage, SendMessageOptions.DontRequireReceiver); 
			hitPlayer = true;
		} 
	}
	
	public void ReceiveDamage(TPSA_Damage dmg) 
	{
		// Hits are ignored while dead or during the wounded window.
		if(!Brain.Alive || IsWounded)
			return;
		
		if(Brain.Health > 0)
		{
			// Hits on a Metal-tagged collider cost no health.
			if(dmg.collider != null && dmg.collider.tag != "Metal" && !IsWounded) 
				Brain.Health -= dmg.Damage;
			
			// Runs at most once; with the default Health of 100, any hit that gets here qualifies.
			if(!wasWounded && Brain.Health <= 100.0f) 
			{
				aiAnimator.SetBool("Wounded", true); 
				aiAnimator.SetBool("Recovered", false); 
				wasWounded = true; 
				IsWounded = true; 
				
				StartCoroutine(WaitRecoverTime());
			}
			
			// Turns the hit into a flat local direction with up to 0.2 jitter; a shot from
			// straight ahead has a local ray direction of (0,0,-1), which gives about (0,0,1).
			Vector3 damagePos = -dmg.ray.direction; 
			damagePos = aiTransform.InverseTransformDirection(damagePos); 
			damagePos = damagePos + (Random.insideUnitSphere * 0.2f); 
			damagePos.y = 0; 
			damagePos = damagePos.normalized;
			
			float damageZ = damagePos.z; 
			float damageX = damagePos.x; 
			
			aiAnimator.SetFloat("Hit_y", damageX); 
			aiAnimator.SetFloat("Hit_x", damageZ); 
			aiAnimator.SetBool("GetHit", true); 

			if(Brain.Health <= 0.0f) 
			{
				aiAnimator.SetBool("GetHit", false);   
				Die(); 
			}
		}
		else
		{ 
			aiAnimator.SetBool("GetHit", false);  
			Die(); 
		}
	}
	
	IEnumerator WaitRecoverTime()
	{
		// The wounded window lasts 15 s, during which ReceiveDamage ignores all hits.
		yield return new WaitForSeconds(15.0f); 
		aiAnimator.SetBool("Recovered", true); 
		IsWounded = false; 
	}
	
	public void Die()
	{
		// Guarded so repeated calls do nothing; the object is destroyed 13 s after the first call.
		if(Brain.Alive)
		{
			Brain.Alive = false; 
		
			aiAnimator.SetBool("Block", false);  
			aiAnimator.SetBool("Wounded", false); 
			aiAnimator.SetBool("Die", true); 
		
			Agent.Stop(); 
			
			Destroy(this.gameObject, 13.0f);
		}
	}
}
