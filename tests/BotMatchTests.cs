/*
 * Each test builds its world with BotMatch.Load or with small hand-made objects, advances the
 * engine host by single steps or timed runs, and then checks component fields, HUD texts and
 * counts of spawned clones. Player input comes from writing axisValue on the scene's Movement and
 * Rotate sticks. The axisY of Rotate also serves as the trigger: the pistol fires at 0.3 and
 * above, and the rocket needs more than 0.5. PlayerPrefs written before a load change the starting
 * weapon stats. Objects that are kept inactive get all their components and fields set before they
 * are switched on.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Bot weapons, movement, player weapons, team colours and the match clock, on the example's bot-match scene.
public class BotMatchTests : SceneTest
{
	/// <summary>
	/// Keeps the last string passed to ReceiveDamage, so a test can read what a hit reported, such
	/// as "10,1,1" for a damage of 10.
	/// </summary>
	class Probe : MonoBehaviour
	{
		public string last;
		void ReceiveDamage(string s) { last = s; }
	}

	/// <summary>
	/// A 40 by 4 by 1 box, wide enough that a shot fired ahead of the shooter hits it. The tag
	/// decides friend or foe, PlayerHealth2 takes the damage and Probe records the message.
	/// </summary>
	static GameObject Wall(string tag, Vector3 at)
	{
		var g = new GameObject("Wall");
		g.tag = tag;
		g.transform.position = at;
		g.AddComponent<BoxCollider>().size = new Vector3(40, 4, 1);
		g.AddComponent<PlayerHealth2>();
		g.AddComponent<Probe>();
		return g;
	}

	/// <summary>
	/// Copies made by Instantiate carry the (Clone) suffix, and each GameObject has one Transform,
	/// so this counts the spawned objects.
	/// </summary>
	static int Clones(string name)
	{
		return Object.FindObjectsOfType(typeof(Transform)).Count(t => t.name == name + "(Clone)");
	}

	[Fact]
	public void BotGunFireHitsEnemiesOnlyAndReloads()
	{
		var scene = BotMatch.Load();
		var bot = scene.Bot.GetComponent<FireBotPlayer>();
		// One step lets the bot start up and pick weapon 1 before the gun is read.
		EngineHost.Step(0.02f);
		var gun = bot.CurrentSelectedWeapon;
		Assert.Same(bot.Weapons[1], gun);

		var ally = Wall("Red", new Vector3(0, 1, 3));
		bot.GunFire();
		// No bullet is spent on a target tagged Red, so the clip stays at 10.
		Assert.Equal(10, gun.BulletsLeft);
		Object.Destroy(ally);
		// The step lets the destroy take effect before an enemy wall is placed in the same spot.
		EngineHost.Step(0.02f);

		var enemy = Wall("Enemy", new Vector3(0, 1, 3));
		bot.GunFire();
		Assert.Equal(9, gun.BulletsLeft);
		// One shot spends one bullet and takes 10 off 100 health.
		Assert.Equal(90, enemy.GetComponent<PlayerHealth2>().currentHealth);
		Assert.Equal("10,1,1", enemy.GetComponent<Probe>().last);
		German(() => { gun.Damage = 2.5f; bot.GunFire(); });
		// The damage text keeps a decimal point even inside German, so 2.5 must not come out as
		// 2,5.
		Assert.Equal("2.5,1,1", enemy.GetComponent<Probe>().last);
		Assert.False(bot.shoot);
		// A shot clears shoot, and it is set again within 0.3 seconds.
		EngineHost.Run(0.3f);
		Assert.True(bot.shoot);

		// Reserve larger than a clip tops the clip up; a smaller one is pooled.
		gun.BulletsLeft = 0;
		EngineHost.Run(2.1f);
		Assert.Equal(10, gun.BulletsLeft);
		Assert.Equal(20, gun.MaxBullets);
		gun.BulletsLeft = 0;
		gun.MaxBullets = 4;
		// With 4 in reserve and an empty clip, the reload moves all 4: the clip gets 4 and the
		// reserve drops to 0.
		EngineHost.Run(2.1f);
		Assert.Equal(4, gun.BulletsLeft);
		Assert.Equal(0, gun.MaxBullets);
		// The right-arm IK is back on once the reload is over.
		Assert.True(bot.IKArmSolverRight.IsActive);

		// A switch while reloading cancels the reload.
		gun.BulletsLeft = 0;
		gun.MaxBullets = 20;
		EngineHost.Run(1f);
		bot.MyWeapon(3);
		bot.Weapons[3].BulletsLeft = 5;
		// The 1 s before the switch plus the 1.1 s after it outlast the 2.1 s runs that finished
		// the earlier reloads, yet weapon 3 keeps its 5 bullets.
		EngineHost.Run(1.1f);
		Assert.Equal(5, bot.Weapons[3].BulletsLeft);
	}

	[Fact]
	public void BotThrowsGrenadeAndSwitchesWeapons()
	{
		var scene = BotMatch.Load();
		var bot = scene.Bot.GetComponent<FireBotPlayer>();
		EngineHost.Step(0.02f);
		// The throw switches to weapon 7 and spends one grenade, leaving 2 in it.
		bot.GranadeTrowDown();
		Assert.Equal(7, bot.WeaponId);
		Assert.Equal(2, bot.Weapons[7].BulletsLeft);
		EngineHost.Run(0.5f);
		// The projectile is spawned within half a second, not at once.
		Assert.Equal(1, Clones("Projectile"));
		EngineHost.Run(0.8f);
		// By 1.3 s after the throw the bot is back on weapon 1, with granade set again.
		Assert.Equal(1, bot.WeaponId);
		Assert.True(bot.granade);

		bot.MyWeapon(3);
		Assert.Same(bot.Weapons[3], bot.CurrentSelectedWeapon);
		Assert.True(bot.Weapons[3].WeaponGM.activeSelf);
		Assert.False(bot.Weapons[1].WeaponGM.activeSelf);
		// A switch also moves the left-hand IK target to the new weapon's LeftHandIK.
		Assert.Same(bot.Weapons[3].LeftHandIK, bot.IKArmSolverLeft.Target);
	}

	[Fact]
	public void PlayerMovesByStickAndCameraFollows()
	{
		var scene = BotMatch.Load();
		var player = scene.Player.transform;
		Assert.Same(scene.Player, scene.MiniMap.GetComponent<bl_MiniMap>().m_Target);
		EngineHost.Step(0.02f);
		// The camera offset taken here must stay the same after the player moves.
		var offset = scene.Camera.transform.position - player.position;

		// Inside the dead zone the player turns but does not move.
		scene.Movement.axisX.axisValue = 0.25f;
		EngineHost.Run(0.6f);
		Assert.Equal(Vector3.zero, player.position);
		// A push of 0.25 turns the player to face +x.
		Assert.True(player.forward.x > 0.99f);

		scene.Movement.axisX.axisValue = 1f;
		// A small negative aim, below the firing level, turns the player to face -z while the move
		// stick still drives it along +x.
		scene.Rotate.axisY.axisValue = -0.1f;
		EngineHost.Run(1f);
		// The player covers about 6 units in one second at full stick; the precision argument
		// rounds the check to one decimal.
		Assert.Equal(6f, player.position.x, 1);
		Assert.True(player.forward.z < -0.99f);
		Assert.Equal(offset, scene.Camera.transform.position - player.position);
	}

	[Fact]
	public void RemotePlayerLeavesSticksCameraAndMinimapToTheLocalOne()
	{
		PhotonNetwork.CreateRoom("room");
		var scene = BotMatch.Load();
		var remote = new GameObject("Remote");
		// The object stays inactive until its components and owner id are set, so all of them are
		// in place when it is switched on.
		remote.SetActive(false);
		remote.AddComponent<Animator>();
		remote.AddComponent<Rigidbody>().useGravity = false;
		// The view is owned by another joined player, which makes this PlayerMovement1 the remote
		// one.
		remote.AddComponent<PhotonView>().ownerId = PhotonNetwork.JoinOtherPlayer("Bob").ID;
		remote.AddComponent<PlayerMovement1>();
		remote.SetActive(true);
		scene.Movement.axisX.axisValue = 1f;
		EngineHost.Run(0.5f);
		Assert.Same(scene.Player, scene.MiniMap.GetComponent<bl_MiniMap>().m_Target);
		Assert.Same(scene.Player.transform, scene.Camera.GetComponent<CameraFollow>().target);
		// The stick moved only the local player; the remote one stays at the origin.
		Assert.Equal(Vector3.zero, remote.transform.position);
		Assert.True(scene.Player.transform.position.x > 2);
	}

	[Fact]
	public void PlayerFiresByStickWithUpgradedGunAndReloads()
	{
		PlayerPrefs.SetInt("Currency1", 0);
		// Level 1 for gun 0 raises the pistol to damage 6 and a reserve of 48.
		PlayerPrefs.SetInt("gunLevel0", 1);
		var scene = BotMatch.Load();
		var shooting = scene.Player.GetComponent<PlayerShooting2>();
		var hud = scene.Manager;
		EngineHost.Step(0.02f);
		var pistol = shooting.Weapons[0];
		Assert.Equal(6, pistol.Damage);
		Assert.Equal(48, pistol.MaxBullets);

		// Below 0.3 nothing fires; at 0.3 the gun fires every ShootTimeout.
		scene.Rotate.axisY.axisValue = 0.29f;
		EngineHost.Run(1.2f);
		// At 0.29 no shot is fired, so the 12-round clip stays full.
		Assert.Equal(12, pistol.BulletsLeft);
		Assert.Equal("48", hud.maxBulletText.text);
		Assert.Same(shooting.weaponIcon[0], hud.WeaponChange.sprite);
		scene.Rotate.axisY.axisValue = 0.3f;
		EngineHost.Run(1f);
		// At 0.3 the pistol fires four shots in one second: the clip goes from 12 to 8, and the
		// bot loses 4 × 6 = 24 of its 100 health.
		Assert.Equal(8, pistol.BulletsLeft);
		Assert.Equal("8 /", hud.bulletLeftText.text);
		Assert.Equal(76, scene.Bot.GetComponent<PlayerHealth2>().currentHealth);

		scene.Rotate.axisY.axisValue = 0f;
		shooting.Reload();
		EngineHost.Run(2.1f);
		Assert.Equal(12, pistol.BulletsLeft);
		// The manual reload takes 4 from the reserve, so the reserve goes from 48 to 44 and the
		// clip is back at 12.
		Assert.Equal("44", hud.maxBulletText.text);
		Assert.True(shooting.IKArmSolverRight.IsActive);

		// An empty clip reloads on its own.
		pistol.BulletsLeft = 0;
		EngineHost.Run(2.1f);
		Assert.Equal(12, pistol.BulletsLeft);
		// The automatic reload takes 12 from the reserve, which goes from 44 to 32.
		Assert.Equal(32, pistol.MaxBullets);

		// A switch while reloading cancels the reload.
		pistol.BulletsLeft = 5;
		shooting.Reload();
		EngineHost.Run(1f);
		shooting.MyWeapon();
		shooting.CurrentSelectedWeapon.BulletsLeft = 5;
		EngineHost.Run(1.1f);
		Assert.Equal(5, shooting.CurrentSelectedWeapon.BulletsLeft);
	}

	[Fact]
	public void PlayerRocketsGrenadesSwordAndWeaponCycle()
	{
		var scene = BotMatch.Load();
		var shooting = scene.Player.GetComponent<PlayerShooting2>();
		var hud = scene.Manager;
		EngineHost.Run(1.1f);

		for (int i = 0; i < 5; i++) shooting.MyWeapon();
		// Five switches from the pistol reach weapon 5.
		Assert.Equal(5, shooting.WeaponId);
		scene.Rotate.axisY.axisValue = 0.5f;
		EngineHost.Run(0.1f);
		// At 0.5 nothing is launched; 0.6 launches one rocket at the next step and leaves 9 in
		// that weapon.
		Assert.Equal(0, Clones("Projectile"));
		scene.Rotate.axisY.axisValue = 0.6f;
		EngineHost.Step(0.02f);
		Assert.Equal(1, Clones("Projectile"));
		Assert.Equal(9, shooting.Weapons[5].BulletsLeft);
		scene.Rotate.axisY.axisValue = 0f;
		shooting.MyWeapon();
		// The next switch from weapon 5 wraps back to 0.
		Assert.Equal(0, shooting.WeaponId);

		shooting.GranadeTrowDown();
		// The HUD shows the grenades left after the throw.
		Assert.Equal("2", hud.bomLeftText.text);
		EngineHost.Run(1.3f);
		Assert.Equal(0, shooting.WeaponId);
		Assert.True(shooting.granade);

		// With no grenade left the weapon comes back at once and nothing is thrown.
		shooting.Weapons[7].BulletsLeft = 0;
		int before = Clones("Projectile");
		shooting.GranadeTrowDown();
		Assert.Equal(0, shooting.WeaponId);
		Assert.Equal(before, Clones("Projectile"));
		Assert.True(shooting.granade);

		shooting.SwordInHand();
		Assert.Equal(6, shooting.WeaponId);
		// The sword hides the bullet count and shows its own icon.
		Assert.False(hud.bulletLeftText.enabled);
		Assert.Same(shooting.weaponIcon[6], hud.WeaponChange.sprite);
		shooting.SwordInHand();
		// A second SwordInHand while the sword is already in hand sets SwordAttack.
		Assert.True(scene.Player.GetComponent<Animator>().GetBool("SwordAttack"));
		shooting.MyWeapon();
		// Switching away from the sword goes to weapon 4.
		Assert.Equal(4, shooting.WeaponId);
	}

	[Fact]
	public void TeamColoursAfterOneSecond()
	{
		var scene = BotMatch.Load();
		var red = new GameObject("RedPlayer");
		// The player stays inactive so that its child renderer, marker prefab and textures are all
		// set before it is switched on.
		red.SetActive(false);
		red.tag = "Red";
		new GameObject("Body").transform.SetParent(red.transform);
		red.transform.GetChild(0).gameObject.AddComponent<SkinnedMeshRenderer>();
		red.AddComponent<bl_MiniMapItem>().GraphicPrefab = scene.Player.GetComponent<bl_MiniMapItem>().GraphicPrefab;
		var tex = scene.Player.GetComponent<PlayerTexture>().tex;
		red.AddComponent<PlayerTexture>().tex = tex;
		red.SetActive(true);

		var blueMarker = scene.Player.GetComponent<bl_MiniMapItem>().cacheItem;
		var redMarker = red.GetComponent<bl_MiniMapItem>().cacheItem;
		EngineHost.Run(0.9f);
		// Team colours are not applied before one second has passed.
		Assert.Equal(Color.white, blueMarker.GetComponent<Image>().color);
		EngineHost.Run(0.2f);
		// The local player gets the blue marker colour, a blue rim and the first texture, and the
		// child of its marker is shown.
		Assert.Equal((Color)new Color32(76, 121, 180, 255), blueMarker.GetComponent<Image>().color);
		Assert.Equal(Color.blue, scene.Player.GetComponentInChildren<SkinnedMeshRenderer>().material.GetColor("_RimCol"));
		Assert.Same(tex[0], scene.Player.GetComponentInChildren<SkinnedMeshRenderer>().material.GetTexture("_MainTex"));
		Assert.True(blueMarker.transform.GetChild(0).gameObject.activeSelf);
		// The Red-tagged player gets the red marker colour, a red rim and the second texture, and
		// the child of its marker stays hidden.
		Assert.Equal((Color)new Color32(176, 62, 61, 255), redMarker.GetComponent<Image>().color);
		Assert.Equal(Color.red, red.GetComponentInChildren<SkinnedMeshRenderer>().material.GetColor("_RimCol"));
		Assert.Same(tex[1], red.GetComponentInChildren<SkinnedMeshRenderer>().material.GetTexture("_MainTex"));
		Assert.False(redMarker.transform.GetChild(0).gameObject.activeSelf);
	}

	/// <summary>
	/// Puts ManagerBotPlayer and TimerBotPlayer on one inactive object and fills the timer's
	/// minuteText and secondText through Set. It then switches the object on with everything in
	/// place; the game-over panel starts hidden.
	/// </summary>
	static (Text, Text, ManagerBotPlayer) Clock()
	{
		var g = new GameObject("Clock");
		g.SetActive(false);
		var manager = g.AddComponent<ManagerBotPlayer>();
		manager.gameOverPanel = new GameObject("Panel");
		manager.gameOverPanel.SetActive(false);
		var timer = g.AddComponent<TimerBotPlayer>();
		Text minutes = g.AddComponent<Text>(), seconds = new GameObject("s").AddComponent<Text>();
		Set(timer, "minuteText", minutes);
		Set(timer, "secondText", seconds);
		g.SetActive(true);
		return (minutes, seconds, manager);
	}

	[Fact]
	public void CountdownEndsMatchAtZero()
	{
		var (minutes, seconds, manager) = Clock();
		EngineHost.Step(0.02f);
		// The countdown starts from 5:00 and shows the whole seconds left, rounded down: 299.98 s
		// reads 4:59.
		Assert.Equal("4:59", minutes.text + ":" + seconds.text);
		EngineHost.Run(174f);
		// After 174 more seconds, 125.98 s are left, which reads 2:05.
		Assert.Equal("2:05", minutes.text + ":" + seconds.text);
		EngineHost.Run(125f);
		// With 0.98 s left the clock reads 0:00, but the match does not end until that time is
		// gone too.
		Assert.Equal("0:00", minutes.text + ":" + seconds.text);
		Assert.False(manager.gameOver);
		EngineHost.Run(1f);
		Assert.True(manager.gameOver);
		Assert.True(manager.gameOverPanel.activeSelf);
		EngineHost.Run(1f);
		manager.gameOver = false;
		// Once the match has ended, the clock does not end it a second time: a gameOver cleared by
		// hand stays false.
		EngineHost.Run(3f);
		Assert.False(manager.gameOver);
	}

	[Fact]
	public void MatchTypeOneCountsUp()
	{
		PlayerPrefs.SetInt("MatchType", 1);
		var (minutes, seconds, manager) = Clock();
		EngineHost.Step(0.02f);
		// Counting up, 0.02 s already reads 0:01, and further down 59.02 s reads 1:00.
		Assert.Equal("0:01", minutes.text + ":" + seconds.text);
		EngineHost.Run(58f);
		Assert.Equal("0:59", minutes.text + ":" + seconds.text);
		EngineHost.Run(1f);
		Assert.Equal("1:00", minutes.text + ":" + seconds.text);
	}
}
