/*
 * Plays the player's footsteps. Each frame it copies the controller's speed, and when the foot
 * trigger enters a collider on hitLayer it plays a random clip from TPSA_Sounds chosen by that
 * collider's tag. Volume and pitch grow with speed.
 */
using UnityEngine;

public class TPSA_FootstepsSounds : MonoBehaviour {
	
	public TPSA_PlayerController PController; 
	public float MovementSpeed; 
	public AudioSource FootAudioSource; 
	public LayerMask hitLayer;  
	public bool CanPlay = true; 

	float lastTime = 0.0f;     

	void Start()
	{ 
		if (FootAudioSource == null)
			FootAudioSource = gameObject.GetComponent<AudioSource>(); 
	}

	void Update()
	{
		if(PController == null)
			return;

			// Backward speeds are negative and are handled by the sign branches in FootStrike.
			MovementSpeed = PController.CurrentSpeed; 
	}
	
	void OnTriggerEnter(Collider col)
	{	
		if(CanPlay && Time.time > lastTime) 
		{
			int layerId = col.gameObject.layer;
			
			if((hitLayer.value & 1 << layerId) == 1 << layerId)
			{							
				// A step needs both a 0.5 s gap and a trigger exit since the last step.
				lastTime = Time.time + 0.5f; 
				FootStrike(col.tag); 
				CanPlay = false; 
			}
		}
	}
	
	void OnTriggerExit(Collider col)
	{
		CanPlay = true; 
	}

	public void FootStrike(string tag)
	{ 
		float footstepVol = 1.0f;  
		float footstepPitch = 1.0f; 
		
		// Speed 2 gives volume 0.8; speed -1 gives 0.45.
		if(MovementSpeed < 0.1f)
			footstepVol = Mathf.Clamp01(0.1f + (MovementSpeed * -1) * 0.35f); 
		else
			footstepVol = Mathf.Clamp01(0.1f + MovementSpeed * 0.35f); 
		
		// Near zero the pitch is 0.77, rising by 0.3 per unit of speed in either direction and
		// capped at 1.
		if (Mathf.Abs(MovementSpeed) < 0.1f)
			footstepPitch = Mathf.Clamp01(0.77f); 
		else if(MovementSpeed < -0.1f) 
			footstepPitch = Mathf.Clamp01(0.77f + (MovementSpeed * -1) * 0.3f); 
		else 
			footstepPitch = Mathf.Clamp01(0.77f + MovementSpeed * 0.3f); 
		
		FootAudioSource.pitch = footstepPitch; 
		FootAudioSource.PlayOneShot(SelectFootSound(tag), footstepVol); 
	}
	
	private AudioClip SelectFootSound(string cTag)
	{ 
		AudioClip AudioSelected = null;

		// Starts empty, so an unknown or null tag returns null without indexing.
		AudioClip[] AudioArray = new AudioClip[0]; 
		
		switch ( cTag ) { 
		case "Concrete":
			AudioArray = TPSA_Sounds.Instance.FootstepsConcrete; 
			break; 
		case "Dirty":
			AudioArray = TPSA_Sounds.Instance.FootstepsDirty; 
			break; 
		case "Forest":
			AudioArray = TPSA_Sounds.Instance.FootstepsForest; 
			break; 
		case "Gravel":
			AudioArray = TPSA_Sounds.Instance.FootstepsGravel; 
			break; 
		case "Metal":
			AudioArray = TPSA_Sounds.Instance.FootstepsMetal; 
			break; 
		case "Wood":
			AudioArray = TPSA_Sounds.Instance.FootstepsWood; 
			break; 
		} 
		
		if(AudioArray.Length > 0)
			AudioSelected = AudioArray[Random.Range(0, AudioArray.Length)];
		
		return AudioSelected; 
	}
} 
