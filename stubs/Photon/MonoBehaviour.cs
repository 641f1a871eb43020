// Stand-in for the Photon Unity Networking plug-in (written for this project, no network).
namespace Photon
{
	// Base class of the networked scripts.
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
	}
}
