using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

// Capture the flag, domination and the health pickup, seen from the local client (actor 1).
public class OnlineTests : SceneTest
{
	static readonly Color Red = new Color32(176, 62, 61, 255), Blue = new Color32(76, 121, 180, 255), Own = new Color32(71, 121, 180, 255);
	GameManager gm;

	void Scene(PunTeams.Team team)
	{
		PhotonNetwork.CreateRoom("room");
		PhotonNetwork.player.NickName = "Ann";
		PhotonNetwork.player.SetTeam(team);
	}

	void Manager()
	{
		var g = Inactive("Manager");
		gm = g.AddComponent<GameManager>();
		gm.notificationText = g.AddComponent<Text>();
		gm.redScoreText = g.AddComponent<Text>();
		gm.blueScoreText = g.AddComponent<Text>();
		gm.notificationAudio = g.AddComponent<AudioSource>();
		gm.audioclip = new[] { new AudioClip("a"), new AudioClip("b") };
		gm.scorePopupPrefab = Icon(Color.white, typeof(Text));
		gm.scorePopupPrefab.name = "Popup";
		g.AddComponent<AchivementAndLeaderBoard>();
		g.SetActive(true);
	}

	// A UI prefab: an Image with one child per given type.
	static GameObject Icon(Color color, params System.Type[] children)
	{
		var g = new GameObject("Icon", typeof(Image));
		g.GetComponent<Image>().color = color;
		foreach (var t in children) new GameObject("Part", t).transform.SetParent(g.transform);
		return EngineHost.MakePrefab(g);
	}

	static GameObject Avatar(string team, int owner, Vector3 position, int health = 100)
	{
		var g = Inactive("Player", position);
		g.tag = team;
		g.AddComponent<PhotonView>().ownerId = owner;
		g.AddComponent<PlayerHealth>().currentHealth = health;
		g.AddComponent<SphereCollider>();
		Inactive("Carry", Vector3.up, g.transform);
		g.SetActive(true);
		return g;
	}

	static GameObject Flag(string tag, Vector3 position, Color icon)
	{
		var g = Inactive(tag, position);
		g.tag = tag;
		g.AddComponent<FlagCapture>();
		g.AddComponent<BoxCollider>().isTrigger = true;
		g.AddComponent<bl_MiniMapItem>().GraphicPrefab = Icon(icon, typeof(Text));
		g.SetActive(true);
		return g;
	}

	static Image Mark(GameObject flag) { return flag.GetComponent<bl_MiniMapItem>().cacheItem.GetComponent<Image>(); }
	static string Label(GameObject flag) { return Mark(flag).transform.GetChild(0).GetComponent<Text>().text; }
	static string Prop(string key) { return PhotonNetwork.room.CustomProperties[key] + ""; }

	static void Move(GameObject g, float x, float z, float seconds = 0.1f)
	{
		g.transform.position = new Vector3(x, 0, z);
		EngineHost.Run(seconds);
	}

	[Fact]
	public void EnemyFlagCarriedToOwnFlagAtBaseScoresCapture()
	{
		Scene(PunTeams.Team.red);
		var red = Flag("RedFlag", Vector3.zero, Red);
		var blue = Flag("BlueFlag", new Vector3(20, 0, 0), Blue);
		Manager();
		var me = Avatar("Red", 1, new Vector3(10, 0, 0));
		EngineHost.Run(5.1f);
		// labels and icon colours read for a red viewer: own flag friendly, the other hostile
		Assert.Equal("Defend", Label(red));
		Assert.Equal("Grab", Label(blue));
		Assert.Equal(Blue, Mark(red).color);
		Assert.Equal(Red, Mark(blue).color);
		Move(me, 20, 0);
		Assert.Equal("01", Prop("blueflagposition"));
		Assert.Equal("Escort", Label(blue));
		Move(me, 10, 5);
		Assert.Equal(new Vector3(10, 1, 5), blue.transform.position);
		Move(me, 0, 0);
		Assert.Equal("2", Prop("blueflagposition"));
		Assert.Equal(new Vector3(20, 0, 0), blue.transform.position);
		Assert.Equal(250, PhotonNetwork.player.GetScore());
		Assert.Equal(1, PhotonNetwork.player.CustomProperties["Flag"]);
		Assert.Equal(1.0, Social.Progress["ACHIEVEMENT_ID_FLAG_CAPTURE"]);
		Assert.Equal("1", gm.redScoreText.text);
		Assert.Equal("Ann OF TEAM red CAPTURED THE FLAG", gm.notificationText.text);
		Assert.Same(gm.audioclip[1], gm.notificationAudio.Played[0]);
		Assert.Equal("+250", GameObject.Find("Popup(Clone)").GetComponentInChildren<Text>().text);
	}

	[Fact]
	public void MateTouchingHomeFlagPaysTheCarrierNothing()
	{
		Scene(PunTeams.Team.red);
		Flag("RedFlag", Vector3.zero, Red);
		Flag("BlueFlag", new Vector3(20, 0, 0), Blue);
		Manager();
		var me = Avatar("Red", 1, new Vector3(10, 0, 0));
		var mo = Avatar("Red", PhotonNetwork.JoinOtherPlayer("Mo").ID, new Vector3(10, 0, 10));
		EngineHost.Run(5.1f);
		Move(me, 20, 0);
		Move(me, 10, 5);
		Move(mo, 0, 0);
		Assert.Equal(0, PhotonNetwork.player.GetScore());
		Assert.Equal("01", Prop("blueflagposition"));
		Move(mo, 10, 10);
		Move(me, 0, 0);
		Assert.Equal(250, PhotonNetwork.player.GetScore());
	}

	[Fact]
	public void FlagsKeepTheirSceneSpotWhenTheManagerStartsFirst()
	{
		Scene(PunTeams.Team.red);
		Manager();
		var red = Flag("RedFlag", new Vector3(-12, 0, 3), Red);
		var blue = Flag("BlueFlag", new Vector3(12, 0, -3), Blue);
		EngineHost.Run(5.1f);
		Assert.Equal("2", Prop("redflagposition"));
		Assert.Equal(new Vector3(-12, 0, 3), red.transform.position);
		Assert.Equal(new Vector3(12, 0, -3), blue.transform.position);
	}

	[Fact]
	public void RemoteAvatarCarriesFlagUnderItsOwnOwnerId()
	{
		Scene(PunTeams.Team.red);
		var red = Flag("RedFlag", Vector3.zero, Red);
		Flag("BlueFlag", new Vector3(20, 0, 0), Blue);
		Manager();
		Avatar("Red", 1, new Vector3(-10, 0, 0)); // the local player's own avatar
		PhotonNetwork.JoinOtherPlayer("Bob");
		var bob = Avatar("Blue", 2, new Vector3(10, 0, 0));
		PhotonNetwork.JoinOtherPlayer("Cy");
		var cy = Avatar("Red", 3, new Vector3(10, 0, 10));
		var water = Inactive("Water", new Vector3(0, 0, 30));
		water.tag = "Water";
		var box = water.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(4, 4, 4);
		water.SetActive(true);
		EngineHost.Run(5.1f);
		Move(bob, 0, 0);
		Assert.Equal("02", Prop("redflagposition"));
		Assert.Equal("Kill", Label(red));
		// Bob's capture is scored on Bob's client, not here
		Move(bob, 20, 0);
		Assert.Equal(new Vector3(20, 1, 0), red.transform.position);
		Assert.Equal("02", Prop("redflagposition"));
		Assert.Equal(0, PhotonNetwork.player.GetScore());
		// carried under water, the flag goes home
		Move(bob, 0, 30);
		Assert.Equal("2", Prop("redflagposition"));
		Assert.Equal(Vector3.zero, red.transform.position);
		// the carrier leaves: the master drops the flag where it was
		Move(bob, 0, 0);
		Move(bob, 5, 5);
		Object.Destroy(bob);
		EngineHost.Run(0.1f);
		Assert.Equal("15,5", Prop("redflagposition"));
		Assert.Equal(new Vector3(5, 0, 5), red.transform.position);
		Assert.Equal("Return", Label(red));
		// likewise another remote avatar with the blue flag
		Move(cy, 20, 0);
		Assert.Equal("03", Prop("blueflagposition"));
	}

	[Fact]
	public void DeadCarrierDropsFlagCultureInvariantAndOwnTeamReturnsIt()
	{
		German(() =>
		{
			Scene(PunTeams.Team.red);
			var blue = Flag("BlueFlag", new Vector3(20, 0, 0), Blue);
			Manager();
			var me = Avatar("Red", 1, new Vector3(10, 0, 0));
			PhotonNetwork.JoinOtherPlayer("Bob");
			var bob = Avatar("Blue", 2, new Vector3(-10, 0, 0));
			EngineHost.Run(5.1f);
			Move(me, 20, 0);
			Move(me, 3.5f, -2.25f);
			me.GetComponent<PlayerHealth>().currentHealth = 0;
			EngineHost.Run(0.1f);
			Assert.Equal("13.5,-2.25", Prop("blueflagposition"));
			Assert.Equal(new Vector3(3.5f, 0, -2.25f), blue.transform.position);
			Assert.Equal("Grab", Label(blue));
			Move(bob, 3.5f, -2.25f);
			Assert.Equal("2", Prop("blueflagposition"));
			Assert.Equal(new Vector3(20, 0, 0), blue.transform.position);
		});
	}

	[Fact]
	public void LateJoinerPlacesFlagsFromRoomStateInAnyCulture()
	{
		German(() =>
		{
			Scene(PunTeams.Team.blue);
			PhotonNetwork.SetMasterClient(PhotonNetwork.JoinOtherPlayer("Host"));
			PhotonNetwork.room.SetCustomProperties(new Hashtable { { "redflagposition", "02" }, { "blueflagposition", "1-4.5,7" } });
			var red = Flag("RedFlag", Vector3.zero, Red);
			var blue = Flag("BlueFlag", new Vector3(20, 0, 0), Blue);
			Manager();
			var host = Avatar("Blue", 2, new Vector3(10, 0, -10));
			EngineHost.Run(5.1f);
			Assert.Equal(new Vector3(10, 1, -10), red.transform.position);
			Assert.Equal(new Vector3(-4.5f, 0, 7), blue.transform.position);
			Assert.Equal("Escort", Label(red));
			Assert.Equal("Return", Label(blue));
			// a return elsewhere sends the flag home and frees it from its carrier
			PhotonNetwork.room.SetCustomProperties(new Hashtable { { "redflagposition", "2" } });
			Move(host, 10, 10);
			Assert.Equal(Vector3.zero, red.transform.position);
			Assert.Equal("Grab", Label(red));
		});
	}

	GameObject Zone(out Image fill, out Image back)
	{
		fill = new GameObject("FlagAUI", typeof(Image)).GetComponent<Image>();
		back = new GameObject("FlagABack", typeof(Image), typeof(Animator)).GetComponent<Image>();
		var g = Inactive("FlagA");
		g.AddComponent<BoxCollider>().isTrigger = true;
		g.AddComponent<FlagDomination>().flagTexture = new[] { new Texture2D(1, 1), new Texture2D(1, 1) };
		g.AddComponent<bl_MiniMapItem>().GraphicPrefab = Icon(Color.white, typeof(Text), typeof(Image));
		Inactive("Cloth", Vector3.zero, g.transform).AddComponent<Renderer>();
		g.SetActive(true);
		return g;
	}

	[Fact]
	public void FiveSecondsInZoneCapturesItForTheTeam()
	{
		Scene(PunTeams.Team.red);
		var flag = Zone(out var fill, out var back);
		Manager();
		var map = flag.GetComponent<bl_MiniMapItem>().cacheItem;
		var me = Avatar("Red", 1, new Vector3(10, 0, 0));
		EngineHost.Run(5.1f);
		Assert.Equal("A", map.GetComponentInChildren<Text>().text);
		Move(me, 0, 0, 2.5f);
		Assert.Equal(0.5f, fill.fillAmount, 1);
		Assert.Equal(Own, fill.color);
		Assert.True(back.GetComponent<Animator>().GetBool("Capture"));
		EngineHost.Run(2.6f);
		Assert.Equal("Red", Prop("FlagA"));
		Assert.Equal(1, gm.redFlagcapture);
		Assert.Equal(Own, back.color);
		Assert.Equal(Own, map.GetComponent<Image>().color);
		Assert.Equal(Red, fill.color);
		Assert.Equal(0, fill.fillAmount);
		Assert.Same(flag.GetComponent<FlagDomination>().flagTexture[1], flag.transform.GetChild(0).GetComponent<Renderer>().material.GetTexture("_MainTex"));
		Assert.False(back.GetComponent<Animator>().GetBool("Capture"));
		Assert.Equal(100, PhotonNetwork.player.GetScore());
		Assert.Equal(1, PhotonNetwork.player.CustomProperties["Flag"]);
		Assert.Equal(1.0, Social.Progress["ACHIEVEMENT_ID_DOMINATION"]);
		Assert.Equal("Ann OF TEAM red CAPTURED THE FLAG", gm.notificationText.text);
		Assert.Same(gm.audioclip[1], gm.notificationAudio.Played[0]);
		Assert.Equal("+100", GameObject.Find("Popup(Clone)").GetComponentInChildren<Text>().text);
	}

	[Fact]
	public void LeavingCancelsAndRecaptureMovesTheTeamCounts()
	{
		Scene(PunTeams.Team.red);
		Zone(out var fill, out var back);
		Manager();
		PhotonNetwork.JoinOtherPlayer("Bob");
		var bob = Avatar("Blue", 2, new Vector3(10, 0, 0));
		var me = Avatar("Red", 1, new Vector3(-10, 0, 0));
		EngineHost.Run(5.1f);
		Move(bob, 0, 0, 3);
		Assert.False(back.GetComponent<Animator>().GetBool("Capture"));
		Move(bob, 10, 0, 3);
		Assert.Equal(0, fill.fillAmount);
		Assert.Equal("None", Prop("FlagA"));
		// Bob's capture: room and counts change here, the rewards are his client's
		Move(bob, 0, 0, 5.1f);
		Assert.Equal("Blue", Prop("FlagA"));
		Assert.Equal(1, gm.blueFlagCapture);
		Assert.Equal(Red, back.color);
		Assert.Equal(0, PhotonNetwork.player.GetScore());
		Assert.Equal(0, PhotonNetwork.player.CustomProperties["Flag"]);
		Assert.Empty(gm.notificationAudio.Played);
		// the owning team makes no progress
		EngineHost.Run(1);
		Assert.Equal(0, fill.fillAmount);
		Move(bob, 10, 0);
		Move(me, 0, 0, 5.1f);
		Assert.Equal("Red", Prop("FlagA"));
		Assert.Equal(0, gm.blueFlagCapture);
		Assert.Equal(1, gm.redFlagcapture);
		Assert.Equal(100, PhotonNetwork.player.GetScore());
	}

	[Fact]
	public void LateJoinerDoesNotRecaptureItsOwnTeamsZone()
	{
		Scene(PunTeams.Team.red);
		PhotonNetwork.SetMasterClient(PhotonNetwork.JoinOtherPlayer("Host"));
		PhotonNetwork.room.SetCustomProperties(new Hashtable { { "FlagA", "Red" } });
		Zone(out _, out var back);
		Manager();
		var me = Avatar("Red", 1, new Vector3(10, 0, 0));
		var bob = Avatar("Blue", PhotonNetwork.JoinOtherPlayer("Bob").ID, new Vector3(-10, 0, 0));
		EngineHost.Run(5.1f);
		Move(me, 0, 0, 5.1f);
		Assert.Equal(0, PhotonNetwork.player.GetScore());
		Assert.Equal(0, PhotonNetwork.player.CustomProperties["Flag"]);
		// the other team still captures it
		Move(me, 10, 0);
		Move(bob, 0, 0, 5.1f);
		Assert.Equal(Red, back.color);
	}

	[Fact]
	public void NonMasterMovesTheTeamCountsWhenTheMastersWriteFollowsItsOwnUpdate()
	{
		Scene(PunTeams.Team.red);
		PhotonNetwork.SetMasterClient(PhotonNetwork.JoinOtherPlayer("Host"));
		Zone(out _, out _);
		Manager();
		var me = Avatar("Red", 1, new Vector3(10, 0, 0));
		var bob = Avatar("Blue", PhotonNetwork.JoinOtherPlayer("Bob").ID, new Vector3(-10, 0, 0));
		EngineHost.Run(5.1f); // the zone has no owner in the room yet
		Assert.Empty(EngineHost.Exceptions);
		Move(bob, 0, 0, 5.1f);
		PhotonNetwork.room.SetCustomProperties(new Hashtable { { "FlagA", "Blue" } });
		Assert.Equal(1, gm.blueFlagCapture);
		Move(bob, -10, 0);
		Move(me, 0, 0, 5.1f);
		PhotonNetwork.room.SetCustomProperties(new Hashtable { { "FlagA", "Red" } });
		Assert.Equal(0, gm.blueFlagCapture);
		Assert.Equal(1, gm.redFlagcapture);
	}

	static GameObject Pickup()
	{
		new GameObject("Spawn").tag = "Health";
		var p = Inactive("Pickup");
		p.AddComponent<SphereCollider>().isTrigger = true;
		p.AddComponent<PhotonView>();
		p.AddComponent<HealthUpgrade>();
		p.SetActive(true);
		return p;
	}

	[Fact]
	public void HurtPlayerIsHealedAndPickupGoes()
	{
		Scene(PunTeams.Team.red);
		var pickup = Pickup();
		Manager();
		var me = Avatar("Red", 1, new Vector3(10, 0, 0));
		var zombie = Avatar("Enemy", 0, new Vector3(-10, 0, 0), 10);
		var bob = Avatar("Blue", PhotonNetwork.JoinOtherPlayer("Bob").ID, new Vector3(0, 0, 10), 40);
		EngineHost.Step(0.02f);
		Assert.Equal(1, gm.healthSpawns);
		Assert.Equal("Spawn", pickup.transform.parent.name);
		// neither a full-health player nor a hurt non-player takes it
		Move(me, 0, 0);
		Move(zombie, 0, 0);
		Assert.True(pickup);
		Assert.Null(PhotonNetwork.player.CustomProperties["Health"]);
		Move(bob, 0, 0);
		Assert.Equal("2,100,0", PhotonNetwork.playerList[1].CustomProperties["Health"]);
		Assert.Equal(100, bob.GetComponent<PlayerHealth>().currentHealth);
		Assert.True(pickup == null);
		Assert.Equal(0, gm.healthSpawns);
	}

	[Fact]
	public void NonMasterHealsAndLeavesRemovalToMaster()
	{
		Scene(PunTeams.Team.blue);
		PhotonNetwork.SetMasterClient(PhotonNetwork.JoinOtherPlayer("Host"));
		var pickup = Pickup();
		Manager();
		var me = Avatar("Blue", 1, new Vector3(10, 0, 0), 30);
		EngineHost.Step(0.02f);
		Move(me, 0, 0);
		Assert.Equal(100, me.GetComponent<PlayerHealth>().currentHealth);
		Assert.True(pickup);
		Assert.Empty(EngineHost.Exceptions);
		// the master gets the request and removes it
		PhotonNetwork.SetMasterClient(PhotonNetwork.player);
		pickup.GetComponent<PhotonView>().RPC("destroy1", PhotonTargets.MasterClient);
		EngineHost.Step(0.02f);
		Assert.True(pickup == null);
		Assert.Equal(0, gm.healthSpawns);
	}
}
