// Stand-in for the Photon Unity Networking plug-in (written for this project, no network).
using ExitGames.Client.Photon;

public static class ScoreExtensions
{
	public const string PlayerScoreProp = "score";

	public static void AddScore(this PhotonPlayer player, int scoreToAddToCurrent)
	{
		player.SetCustomProperties(new Hashtable { { PlayerScoreProp, player.GetScore() + scoreToAddToCurrent } });
	}

	public static int GetScore(this PhotonPlayer player)
	{
		object score = player.CustomProperties[PlayerScoreProp];
		return score == null ? 0 : (int)score;
	}
}
