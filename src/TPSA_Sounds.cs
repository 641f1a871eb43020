/*
 * Scene-wide store of clip arrays for footsteps, weapons, impacts and the player, reached through
 * a static Instance that each Awake overwrites. The two selectors return a random clip from one
 * array, or null when it is empty or the tag is unknown. Some arrays are read directly by other
 * classes.
 */
using UnityEngine;

public class TPSA_Sounds : MonoBehaviour 
{
	public static TPSA_Sounds Instance;
	
	public AudioClip[] FootstepsConcrete;
	public AudioClip[] FootstepsDirty;
	public AudioClip[] FootstepsForest;
	public AudioClip[] FootstepsGravel;
	public AudioClip[] FootstepsMetal;
	public AudioClip[] FootstepsWood;

	public AudioClip[] WeaponKnifeWhoosh; 
	public AudioClip[] WeaponShootFX;
	
	public AudioClip[] HitConcrete;
	public AudioClip[] HitWood;
	public AudioClip[] HitGravel;
	public AudioClip[] HitMetal;
	public AudioClip[] HitBody;
	
	public AudioClip[] PlayerPainSound;
 	public AudioClip PlayerDodge;

	private void Awake()
	{
		Instance = this;
	}
	
	public AudioClip SelectRandomFxAudio()
	{
		AudioClip Sound = null; 
		
		if(WeaponShootFX.Length > 0)
			Sound = WeaponShootFX[Random.Range(0, WeaponShootFX.Length)];
		
		return Sound; 
	}
	
	public AudioClip SelectHitAudio(string HitTag)
	{
		AudioClip Sound = null;
		
		switch ( HitTag ) { 
		case "Concrete":
			if(HitConcrete.Length > 0)
				Sound = HitConcrete[Random.Range(0, HitConcrete.Length)];	 
			break; 	 
		case "Wood":
			if(HitWood.Length > 0)
				Sound = HitWood[Random.Range(0, HitWood.Length)];	
			break; 
		case "Metal":
			if(HitMetal.Length > 0)
				Sound = HitMetal[Random.Range(0, HitMetal.Length)];	
			break; 		
		case "Gravel":
			if(HitGravel.Length > 0)
				Sound = HitGravel[Random.Range(0, HitGravel.Length)];	
			break; 
		case "Body":
			if(HitBody.Length > 0)
				Sound = HitBody[Random.Range(0, HitBody.Length)];	
			break; 
		// Enemy hits share the HitBody clips.
		case "Enemy":
			if(HitBody.Length > 0)
				Sound = HitBody[Random.Range(0, HitBody.Length)];	
			break; 
		} 
		
		return Sound; 
	}
}
