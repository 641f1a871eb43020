// Stand-in for the Photon Unity Networking plug-in (written for this project, no network).
using System.Reflection;

public class PhotonView : Photon.MonoBehaviour
{
	// The actor number of the owner; 0 for a scene object, which the master client owns.
	public int ownerId;

	public PhotonPlayer owner
	{
		get
		{
			if (ownerId == 0)
				return PhotonNetwork.masterClient;
			foreach (var player in PhotonNetwork.playerList)
				if (player.ID == ownerId)
					return player;
			return null;
		}
	}

	public bool isMine { get { return owner != null && owner == PhotonNetwork.player; } }

	// The local client is the only real one: All reaches it, MasterClient only when it is the master.
	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		if (target == PhotonTargets.MasterClient && !PhotonNetwork.isMasterClient)
			return;
		foreach (var behaviour in GetComponents<UnityEngine.MonoBehaviour>())
		{
			var method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null && method.IsDefined(typeof(PunRPCAttribute), true))
				method.Invoke(behaviour, parameters);
		}
	}
}
