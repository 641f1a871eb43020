/*
 * Marks a patrol point whose position field mirrors its transform every frame, drawn as a cyan
 * sphere, or a larger red one when selected.
 */
using UnityEngine;

public class TPSA_AI_WayPoint : MonoBehaviour
{
	[HideInInspector]
	public Transform current;
	
	[HideInInspector]
	public Vector3 position;
	
	private void Awake()
	{
		current = transform; 
	}
	
	private void Update()
	{
		if(position != current.position)
			position = current.position;
	}
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.cyan; 
		Gizmos.DrawSphere(transform.position, 0.2f); 
	}

	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red; 
		Gizmos.DrawSphere(transform.position, 0.3f); 
	}
}
