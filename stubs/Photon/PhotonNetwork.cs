// Stand-in for the Photon Unity Networking plug-in (written for this project, no network).
using System.Collections.Generic;

public static class PhotonNetwork
{
	static List<PhotonPlayer> players = new List<PhotonPlayer>();

	public static Room room { get; private set; }
	public static PhotonPlayer player { get; private set; }
	public static PhotonPlayer masterClient { get; private set; }

	public static bool inRoom { get { return room != null; } }
	public static bool isMasterClient { get { return inRoom && masterClient == player; } }
	public static PhotonPlayer[] playerList { get { return players.ToArray(); } }

	// Host: the local player, actor 1, creates the room and is its master client.
	public static bool CreateRoom(string roomName)
	{
		room = new Room();
		player = new PhotonPlayer(1, "");
		players.Clear();
		players.Add(player);
		masterClient = player;
		return true;
	}

	public static bool LeaveRoom()
	{
		room = null;
		players.Clear();
		masterClient = null;
		return true;
	}

	// Host: another client's player joins the room with the next actor number.
	public static PhotonPlayer JoinOtherPlayer(string nickName)
	{
		var other = new PhotonPlayer(players[players.Count - 1].ID + 1, nickName);
		players.Add(other);
		return other;
	}

	public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
	{
		masterClient = masterClientPlayer;
		return true;
	}

	public static void Destroy(UnityEngine.GameObject targetGo)
	{
		UnityEngine.Object.Destroy(targetGo);
	}
}
