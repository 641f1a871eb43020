/*
 * Sits on a zombie's weapon collider and passes collisions with player-tagged objects on the
 * zombie's valid layers to Attack, which decides whether damage lands.
 */
using UnityEngine;

public class TPSA_AI_ZombieWeaponAttack : MonoBehaviour 
{
	private TPSA_AI_BigZombieBehaviour zombie;
	private LayerMask hitLayer;

	void Awake () 
	{ 
		// The zombie must be on the root object; without it, collisions are ignored.
		zombie = transform.root.gameObject.GetComponent<TPSA_AI_BigZombieBehaviour>(); 
		
		if(zombie != null)
			hitLayer = zombie.Brain.ValidLayers;
	}
	
	void OnCollisionEnter(Collision collision) 
	{
		if(zombie != null)
		{
			int layerId = collision.collider.gameObject.layer;
			
			if((hitLayer.value & 1 << layerId) == 1 << layerId)
			{							
				if(collision.collider.gameObject.tag == zombie.Sensor.PlayerTag)
					zombie.Attack(collision.gameObject); 
			}
		}
	}

}
