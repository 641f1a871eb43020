// Stand-in for the Photon Unity Networking plug-in (written for this project, no network).
using ExitGames.Client.Photon;
using UnityEngine;

public class PhotonPlayer
{
	public readonly int ID;
	public string NickName;
	public Hashtable CustomProperties = new Hashtable();

	public PhotonPlayer(int actorID, string nickName)
	{
		ID = actorID;
		NickName = nickName;
	}

	// Merges the keys, then every script gets OnPhotonPlayerPropertiesChanged with { player, changed keys }.
	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		var changed = new Hashtable();
		foreach (var entry in propertiesToSet)
		{
			CustomProperties[entry.Key] = entry.Value;
			changed[entry.Key] = entry.Value;
		}
		EngineHost.SendToAll("OnPhotonPlayerPropertiesChanged", new object[] { this, changed });
	}
}
