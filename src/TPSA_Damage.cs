/*
 * Carries a hit's ray, collider, damage and power to ReceiveDamage.
 */
using UnityEngine;

public class TPSA_Damage
{
	public RaycastHit hit;
	public Collider collider;
	public Ray ray;
	public float Damage;
	public float Power;
}
