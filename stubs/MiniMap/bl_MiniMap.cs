// Stand-in for the UGUI MiniMap plug-in (written for this project); drawing the map is not done.
using UnityEngine;

public class bl_MiniMap : MonoBehaviour
{
	// The object the map centres on.
	public GameObject m_Target;
}
