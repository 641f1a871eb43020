/*
 * Scene-wide holder of AI footstep clips, reached through a static Instance that each Awake
 * overwrites. Given a surface tag, it returns a random clip from the matching array, or null when
 * the array is empty.
 */
using UnityEngine;

public class TPSA_AI_Sounds : MonoBehaviour 
{
	public static TPSA_AI_Sounds Instance;
	
	public AudioClip[] FootstepsConcrete;
	public AudioClip[] FootstepsDirty;
	public AudioClip[] FootstepsForest;
	public AudioClip[] FootstepsGravel;
	public AudioClip[] FootstepsMetal;
	public AudioClip[] FootstepsWood;

	private void Awake()
	{
		Instance = this;
	}
	
	public AudioClip SelectHitAudio(string HitTag)
	{
		AudioClip Sound = null;
		
		// Unknown tags give null.
		switch ( HitTag ) { 
		case "Concrete":
			if(FootstepsConcrete.Length > 0)
				Sound = FootstepsConcrete[Random.Range(0, FootstepsConcrete.Length)];	 
			break; 
		case "Dirty":
			if(FootstepsDirty.Length > 0)
				Sound = FootstepsDirty[Random.Range(0, FootstepsDirty.Length)];	
			break; 
		case "Gravel":
			if(FootstepsGravel.Length > 0)
				Sound = FootstepsGravel[Random.Range(0, FootstepsGravel.Length)];	
			break; 
		case "Metal":
			if(FootstepsMetal.Length > 0)
				Sound = FootstepsMetal[Random.Range(0, FootstepsMetal.Length)];	
			break; 
		case "Wood":
			if(FootstepsWood.Length > 0)
				Sound = FootstepsWood[Random.Range(0, FootstepsWood.Length)];	
			break; 		
		case "Forest":
			if(FootstepsForest.Length > 0)
				Sound = FootstepsForest[Random.Range(0, FootstepsForest.Length)];	
			break; 
		} 
		
		return Sound; 
	}
}
