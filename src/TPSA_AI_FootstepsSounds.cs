/*
 * Plays a footstep when the foot trigger touches a collider on hitLayer. The clip is chosen by the
 * touched collider's tag through TPSA_AI_Sounds, and volume and pitch scale with MovementSpeed,
 * which this class never sets itself.
 */
using UnityEngine;

public class TPSA_AI_FootstepsSounds : MonoBehaviour {
	
	public Collider FootCollider; 
	public float MovementSpeed; 
	public AudioSource FootAudioSource; 
	public LayerMask hitLayer;  
	public bool CanPlay = true; 
	
	/// <summary>
	/// Earliest time the next step may play.
	/// </summary>
	float lastTime = 0.0f;     
		
	void Start()
	{ 
		if (FootAudioSource == null)
			FootAudioSource = gameObject.GetComponent<AudioSource>(); 
		
		if(FootCollider == null)   
			FootCollider = gameObject.GetComponent<BoxCollider>(); 
	}
	
	void OnTriggerEnter(Collider col)
	{	
		if(CanPlay && Time.time > lastTime) 
		{
			int layerId = col.gameObject.layer;
			
			// True when the collider's layer bit is set in hitLayer.
			if((hitLayer.value & 1 << layerId) == 1 << layerId)
			{							
				// A step needs both a 0.6 s gap and a trigger exit since the last step.
				lastTime = Time.time + 0.6f; 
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
		
		if(MovementSpeed < 0.1f)
			footstepVol = Mathf.Clamp01(0.1f + (MovementSpeed * -1) * 0.35f); 
		else
			footstepVol = Mathf.Clamp01(0.1f + MovementSpeed * 0.35f); 
		
		// Speeds within 0.1 of zero use pitch 0.77; backward steps rise with their speed as forward
		// ones do. Clamp01 caps pitch at 1, which is reached from about speed 0.77.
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
		if(cTag == null)
			return null;
		
		return TPSA_AI_Sounds.Instance.SelectHitAudio(cTag);
	}
}
