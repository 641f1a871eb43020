/*
 * Builds the bot-match scene in code and returns the handles the example host reads. Make creates
 * every root object inactive. Load then adds components and fills their fields, setting private
 * ones by reflection, and activates the roots only at the end, so Awake methods such as
 * bl_MiniMapItem's, which instantiates GraphicPrefab, already see their values. Weapons and Arm
 * add child objects under each character, while the bullet, blood and spark prefabs are shared by
 * player and bot.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// The bot-match scene, built in code the way a scene load builds it: objects made inactive, their
// fields set, then activated. Art (textures, sprites, clips) is blank placeholders.
public class BotMatch
{
	public GameObject Player, Bot;
	public ETCJoystick Movement, Rotate;
	public Text Minutes, Seconds;
	public ManagerBotPlayer Manager;
	public GameObject Camera, MiniMap;

	static GameObject Make(string name, Transform parent = null, Vector3 position = default(Vector3))
	{
		var g = new GameObject(name);
		// Only roots are deactivated, because a child made under an inactive root is inactive in
		// the hierarchy anyway, so its Awake also waits for the root's activation.
		if (parent == null) g.SetActive(false);
		// With no parent the object stays at the root, so the local position below is its world
		// position, for example the Bot at (0,0,6).
		g.transform.SetParent(parent);
		g.transform.localPosition = position;
		g.transform.localRotation = Quaternion.identity;
		return g;
	}

	static GameObject Prefab(string name, params System.Type[] components)
	{
		var g = EngineHost.MakePrefab(new GameObject(name));
		foreach (var t in components) g.AddComponent(t);
		return g;
	}

	static T Ui<T>(string name, Transform parent) where T : Component
	{
		return Make(name, parent).AddComponent<T>();
	}

	static void SetPrivate(object target, string field, object value)
	{
		// A misnamed field makes GetField return null, so SetValue then throws
		// NullReferenceException.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}

	static GunNo Gun(string name, int[] damage, int[] clip, int[] range, float[] reload)
	{
		// Every gun gets the same three-level price table of 100, 200 and 300, so the other arrays
		// passed in should also hold one entry for each of the three levels.
		return new GunNo { Name = name, damage = damage, clip = clip, range = range, price = new[] { 100, 200, 300 }, reload = reload };
	}

	// Weapon slots 0-7: pistol, AK47, UMP45, M4A1, shotgun, rocket launcher, sword, grenade.
	static Weapon_Config[] Weapons(Transform owner)
	{
		var types = new[] { Weapon_Type.Type.Pistol, Weapon_Type.Type.AK47, Weapon_Type.Type.UMP45, Weapon_Type.Type.M4A1, Weapon_Type.Type.Shotgun, Weapon_Type.Type.Missile, Weapon_Type.Type.Melee, Weapon_Type.Type.Grenade };
		// All eight slots share this one Muzzle, 1 up and 0.8 ahead of the owner, as flash,
		// projectile and melee origin.
		var muzzle = Make("Muzzle", owner, new Vector3(0, 1, 0.8f)).transform;
		var flash = Prefab("MuzzleFlash");
		// Each call makes new flash and projectile prefabs, so the player and the bot get separate
		// ones.
		var projectile = Prefab("Projectile", typeof(Rigidbody), typeof(SphereCollider), typeof(TPSA_PhysicsFireObject));
		projectile.GetComponent<SphereCollider>().radius = 0.1f;
		var weapons = new Weapon_Config[8];
		for (int i = 0; i < 8; i++)
		{
			weapons[i] = new Weapon_Config
			{
				WeaponId = i, BulletType = types[i], WeaponGM = Make("Weapon" + i, owner), Damage = 10, ShootRange = 30,
				ShootTimeout = 0.25f, BulletsLeft = 10, bulletTotal = 10, MaxBullets = 30, LeftHandIK = Make("LeftHandIK" + i, owner).transform,
				MuzzleFlash = flash, MuzzleFlashPosition = muzzle, ShootSound = new AudioClip("shoot", 0.2f), ReloadSound = new AudioClip("reload", 1f),
				PhysicsFireObject = projectile, PhysicsFireObjectPosition = muzzle, MeleeRayStartPoint = muzzle
			};
		}
		// Only slot 7, the grenade, starts with 3 rounds instead of 10.
		weapons[7].BulletsLeft = 3;
		return weapons;
	}

	static IKArmSolver Arm(string name, Transform owner)
	{
		var arm = Make(name, owner).AddComponent<IKArmSolver>();
		// The hand is a sibling of the solver under the owner, not its child, so moving the hand
		// leaves the solver where it is.
		arm.hand = Make(name + "Hand", owner).transform;
		return arm;
	}

	public static BotMatch Load()
	{
		var scene = new BotMatch();
		var objects = new List<GameObject>();

		// The camera sits 10 up and 6 behind the origin, and its CameraFollow gets no target here,
		// so its LateUpdate returns at once and the camera stays put.
		scene.Camera = Make("Main Camera", null, new Vector3(0, 10, -6));
		scene.Camera.tag = "MainCamera";
		scene.Camera.transform.localRotation = Quaternion.Euler(60, 0, 0); // looks down on the player
		scene.Camera.AddComponent<Camera>();
		scene.Camera.AddComponent<CameraFollow>();
		var move = Make("Movement");
		var rotate = Make("Rotate");
		scene.Movement = move.AddComponent<ETCJoystick>();
		scene.Rotate = rotate.AddComponent<ETCJoystick>();
		scene.MiniMap = Make("MiniMap");
		scene.MiniMap.AddComponent<bl_MiniMap>();
		objects.AddRange(new[] { scene.Camera, move, rotate, scene.MiniMap });

		var canvas = Make("Canvas");
		var manager = Make("ManagerBotPlayer");
		scene.Manager = manager.AddComponent<ManagerBotPlayer>();
		scene.Manager.bulletLeftText = Ui<Text>("BulletLeft", canvas.transform);
		scene.Manager.maxBulletText = Ui<Text>("MaxBullet", canvas.transform);
		scene.Manager.bomLeftText = Ui<Text>("BomLeft", canvas.transform);
		scene.Manager.WeaponChange = Ui<Image>("WeaponChange", canvas.transform);
		scene.Manager.gameOverPanel = Make("GameOverPanel", canvas.transform);
		// The panel is switched off itself, so activating Canvas leaves it hidden until
		// ManagerBotPlayer.GameOver shows it.
		scene.Manager.gameOverPanel.SetActive(false);

		var timer = Make("Timer");
		timer.AddComponent<AudioSource>();
		var clock = timer.AddComponent<TimerBotPlayer>();
		scene.Minutes = Ui<Text>("Minutes", canvas.transform);
		scene.Seconds = Ui<Text>("Seconds", canvas.transform);
		// TimerBotPlayer's text fields are private, so they are set by name, and these strings
		// must match its field names exactly.
		SetPrivate(clock, "minuteText", scene.Minutes);
		SetPrivate(clock, "secondText", scene.Seconds);

		var profile = Make("Profile");
		profile.AddComponent<ProfileManager>();
		var upgrades = profile.AddComponent<UpgradeWeapon>();
		// This one array instance is shared by the first four guns, so changing one gun's range
		// table changes all four.
		var ranges = new[] { 30, 35, 40 };
		// Seven tables with no sword entry, so the indexes here line up with weapon slots only
		// from 0 to 5.
		upgrades.gunInfo = new[]
		{
			Gun("PISTOL", new[] { 4, 6, 8 }, new[] { 10, 12, 15 }, ranges, new[] { 2f, 1.8f, 1.5f }),
			Gun("AK47", new[] { 8, 10, 12 }, new[] { 30, 35, 40 }, ranges, new[] { 2f, 1.8f, 1.5f }),
			Gun("UMP-45", new[] { 6, 8, 10 }, new[] { 25, 30, 35 }, ranges, new[] { 2f, 1.8f, 1.5f }),
			Gun("M4A1", new[] { 9, 11, 13 }, new[] { 30, 35, 40 }, ranges, new[] { 2f, 1.8f, 1.5f }),
			Gun("SHOTGUN", new[] { 20, 25, 30 }, new[] { 6, 8, 10 }, new[] { 10, 12, 15 }, new[] { 2f, 1.8f, 1.5f }),
			Gun("RPG", new[] { 100, 120, 150 }, new[] { 4, 5, 6 }, new[] { 5, 6, 7 }, new[] { 3f, 3f, 3f }),
			Gun("GRANADE", new[] { 80, 100, 120 }, new[] { 3, 4, 5 }, new[] { 4, 5, 6 }, new[] { 3f, 3f, 3f })
		};
		objects.AddRange(new[] { canvas, manager, timer, profile });

		var bullet = Prefab("Bullet", typeof(Rigidbody));
		bullet.GetComponent<Rigidbody>().useGravity = false;
		var marker = Prefab("Marker", typeof(Image));
		// The Arrow is a child of the marker prefab, so it is copied whenever the marker is
		// instantiated.
		Make("Arrow", marker.transform).AddComponent<Image>();

		scene.Player = Make("Player");
		scene.Player.tag = "Blue";
		var p = scene.Player;
		p.AddComponent<Animator>();
		p.AddComponent<Rigidbody>().useGravity = false;
		p.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
		p.GetComponent<BoxCollider>().center = Vector3.up;
		Make("Body", p.transform).AddComponent<SkinnedMeshRenderer>();
		p.AddComponent<bl_MiniMapItem>().GraphicPrefab = marker;
		p.AddComponent<PlayerHealth2>();
		p.AddComponent<PlayerTexture>().tex = new Texture[] { new Texture2D(1, 1), new Texture2D(1, 1) };
		p.AddComponent<PlayerMovement1>();
		var shooting = p.AddComponent<PlayerShooting2>();
		shooting.Weapons = Weapons(p.transform);
		shooting.bullet = bullet;
		shooting.bloodEffect = Prefab("Blood");
		shooting.sparkEffect = Prefab("Spark");
		// There are seven icons for the eight weapon slots, and gunSelected offers slots 0 to 5.
		shooting.weaponIcon = new Sprite[7];
		for (int i = 0; i < 7; i++) shooting.weaponIcon[i] = new Sprite();
		shooting.gunSelected = new List<int> { 0, 1, 2, 3, 4, 5 };
		shooting.IKArmSolverLeft = Arm("IKLeft", p.transform);
		shooting.IKArmSolverRight = Arm("IKRight", p.transform);

		scene.Bot = Make("Bot", null, new Vector3(0, 0, 6));
		scene.Bot.tag = "Red";
		var b = scene.Bot;
		// The bot faces -Z, so from (0,0,6) it looks back at the player at the origin.
		b.transform.rotation = Quaternion.LookRotation(-Vector3.forward);
		b.AddComponent<Animator>();
		// Unlike the player, the bot gets no Rigidbody.
		b.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
		b.GetComponent<BoxCollider>().center = Vector3.up;
		b.AddComponent<PlayerHealth2>();
		var bot = b.AddComponent<FireBotPlayer>();
		bot.Weapons = Weapons(b.transform);
		bot.bullet = bullet;
		bot.bloodEffect = shooting.bloodEffect;
		bot.sparkEffect = shooting.sparkEffect;
		// Slot 1 is the AK47 in the Weapons order.
		bot.WeaponId = 1;
		bot.IKArmSolverLeft = Arm("IKLeft", b.transform);
		bot.IKArmSolverRight = Arm("IKRight", b.transform);

		// pc always has ten slots: index 0 holds the player, index 1 the bot, and the rest keep a
		// null player.
		scene.Manager.pc[0].player = p;
		scene.Manager.pc[1].player = b;
		objects.AddRange(new[] { p, b });
		// Objects are activated in list order, with the manager, timer and profile before the
		// player and bot, so the singletons set in those Awake methods exist before the characters
		// wake.
		foreach (var g in objects) g.SetActive(true);
		return scene;
	}
}
