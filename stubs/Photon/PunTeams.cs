// Stand-in for the Photon Unity Networking plug-in (written for this project, no network).
using ExitGames.Client.Photon;

public class PunTeams
{
	public enum Team : byte { none, red, blue };

	public const string TeamPlayerProp = "team";
}

public static class TeamExtensions
{
	public static PunTeams.Team GetTeam(this PhotonPlayer player)
	{
		object teamId = player.CustomProperties[PunTeams.TeamPlayerProp];
		return teamId == null ? PunTeams.Team.none : (PunTeams.Team)teamId;
	}

	public static void SetTeam(this PhotonPlayer player, PunTeams.Team team)
	{
		player.SetCustomProperties(new Hashtable { { PunTeams.TeamPlayerProp, team } });
	}
}
