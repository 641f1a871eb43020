// Stand-in for the Photon Unity Networking plug-in (written for this project, no network).
using ExitGames.Client.Photon;
using UnityEngine;

public class Room
{
	public Hashtable CustomProperties = new Hashtable();

	// Merges the keys, then every script gets OnPhotonCustomRoomPropertiesChanged with the changed keys.
	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		var changed = new Hashtable();
		foreach (var entry in propertiesToSet)
		{
			CustomProperties[entry.Key] = entry.Value;
			changed[entry.Key] = entry.Value;
		}
		EngineHost.SendToAll("OnPhotonCustomRoomPropertiesChanged", changed);
	}
}
