/*
 * Holds the ordered waypoints that TPSA_AI patrols, wrapping from last to first.
 */
using UnityEngine;
using System.Collections.Generic;

public class TPSA_WayPointManager : MonoBehaviour
{
	public List<TPSA_AI_WayPoint> WayPoints = new List<TPSA_AI_WayPoint>();
}
