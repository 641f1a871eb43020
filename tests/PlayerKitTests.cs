using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerKitTests : SceneTest
{
	class Rec : MonoBehaviour
	{
		public List<object> Got = new List<object>();
		void ReceiveDamage(object d) { Got.Add(d); }
	}

	static Transform At(float x, float y, float z) { var g = new GameObject("p"); g.transform.position = new Vector3(x, y, z); return g.transform; }

	static T Body<T>(string name, string tag, float x, float y, float z, float size = 0.2f) where T : MonoBehaviour
	{
		var g = Inactive(name, new Vector3(x, y, z));
		g.tag = tag;
		g.AddComponent<BoxCollider>().size = Vector3.one * size;
		var c = g.AddComponent<T>();
		g.SetActive(true);
		return c;
	}

	static TPSA_PlayerController Player(params TPSA_WeaponConfig[] weapons)
	{
		var p = Inactive("Player");
		var pc = p.AddComponent<TPSA_PlayerController>();
		pc.PWController = p.AddComponent<TPSA_WeaponController>();
		pc.PWController.Weapons = weapons;
		pc.PWController.CurrentSelectedWeapon = weapons.Length > 0 ? weapons[0] : null;
		p.SetActive(true);
		return pc;
	}

	[Fact]
	public void MeleeBladeHitsWhatItCrossesOnHitLayerWhileFireIsHeld()
	{
		var w = new TPSA_WeaponConfig { Damage = 30, Power = 5, MeleeRayStartPoint = At(0, 1, 0.5f), MeleeRayEndPoint = At(0, 1, 2.5f) };
		var pc = Player(w);
		var m = pc.gameObject.AddComponent<TPSA_MeleeWeapon>();
		m.Pc = pc;
		m.hitLayer = 1 << 8;
		Body<Rec>("Wall", "Untagged", 0, 1, 1.1f, 0.4f); // layer 0: not on hitLayer
		var z = Body<Rec>("Zombie", "Enemy", 0, 1, 2, 1);
		z.gameObject.layer = 8;

		Step();
		Assert.Empty(z.Got);
		Input.SetButton("Fire1", true);
		Step();
		var d = Assert.IsType<TPSA_Damage>(Assert.Single(z.Got));
		Assert.Equal(30f, d.Damage);
		Assert.Equal(5f, d.Power);
		Assert.Same(z.GetComponent<BoxCollider>(), d.collider);

		Input.SetButton("Fire1", false);
		Step();
		Assert.Single(z.Got);
	}

	[Fact]
	public void MeleeSkipsFirearmsAndBladesWithoutRayPoints()
	{
		var gun = new TPSA_WeaponConfig { BulletType = TPSA_BulletType.Type.Pistol, MeleeRayStartPoint = At(0, 0, 0), MeleeRayEndPoint = At(0, 0, 3) };
		var pc = Player(gun);
		pc.gameObject.AddComponent<TPSA_MeleeWeapon>().Pc = pc;
		pc.GetComponent<TPSA_MeleeWeapon>().hitLayer = 1;
		var z = Body<Rec>("Zombie", "Enemy", 0, 0, 2, 1);
		Input.SetButton("Fire1", true);
		Step();
		pc.PWController.CurrentSelectedWeapon = new TPSA_WeaponConfig();
		Step();
		Assert.Empty(z.Got);
		Assert.Empty(EngineHost.Exceptions);
	}

	// A ball that flies into a wall of two colliders (two contacts in one frame) at the origin.
	static GameObject Ball(bool rocket, bool canDamage, AudioClip clip)
	{
		var up = new GameObject("Tables").AddComponent<UpgradeWeapon>();
		up.gunInfo = new GunNo[7];
		up.gunInfo[5] = new GunNo { range = new[] { 9, 9, 3 } };
		up.gunInfo[6] = new GunNo { range = new[] { 9, 4 } };
		var pm = new GameObject("Profile").AddComponent<ProfileManager>();
		pm.Pstats.guns[5].gunLevel = 2;
		pm.Pstats.guns[6].gunLevel = 1;

		var wall = Inactive("Wall", new Vector3(1.1f, 0, 0));
		wall.AddComponent<BoxCollider>();
		wall.AddComponent<BoxCollider>();
		wall.SetActive(true);
		var b = Inactive("Ball");
		b.AddComponent<SphereCollider>();
		var rb = b.AddComponent<Rigidbody>();
		rb.useGravity = false;
		rb.velocity = new Vector3(10, 0, 0);
		var f = b.AddComponent<TPSA_PhysicsFireObject>();
		f.rocket = rocket;
		f.canDamage = canDamage;
		f.player = 3;
		f.ImpactPrefab = Prefab("Boom");
		f.ImpactAudio = new[] { clip };
		b.SetActive(true);
		return b;
	}

	[Fact]
	public void GrenadeBlastsOnceOnImpactWithUpgradedRadius()
	{
		German(() =>
		{
			var clip = new AudioClip("bang");
			var ball = Ball(false, true, clip);
			var enemy = Body<Rec>("E", "Enemy", 0, 0, 3);
			var farEnemy = Body<Rec>("E2", "Enemy", 0, 0, -6);
			var near = Body<Rec>("P", "Player", 0, 0, -0.8f);
			var mid = Body<PlayerHealth2>("P2", "Player", 0, -3, 0);
			var frac = Body<PlayerHealth2>("P4", "Player", 0, 0, 2.5f);
			var edge = Body<Rec>("P3", "Player", 0, 0, -4.3f, 1); // collider reaches in, origin is out of range
			var plain = Body<Rec>("U", "Untagged", 0, 2, 0);

			Step();
			Assert.Equal(new object[] { "200,7" }, enemy.Got);
			Assert.Equal(new object[] { "100,7,3" }, near.Got);
			Assert.Equal(75f, mid.currentHealth, 3); // (1 - 3/4) * 100
			Assert.Equal(62.5f, frac.currentHealth, 3); // written "37.5" where the decimal mark is a comma
			Assert.Empty(farEnemy.Got);
			Assert.Empty(edge.Got);
			Assert.Empty(plain.Got);
			Assert.True(ball == null);
			Assert.NotNull(GameObject.Find("Boom(Clone)"));
			Assert.Contains(clip, GameObject.Find("Sound").GetComponent<AudioSource>().Played);
			EngineHost.Run(2f);
			Assert.Null(GameObject.Find("Boom(Clone)"));
		});
	}

	[Fact]
	public void RocketUsesItsOwnCodeAndRadiusAndHarmlessObjectsOnlyGo()
	{
		Ball(true, true, new AudioClip());
		var enemy = Body<Rec>("E", "Enemy", 0, 0, 2.8f);
		var farEnemy = Body<Rec>("E2", "Enemy", 0, 0, -3.5f);
		var mid = Body<Rec>("P", "Player", 0, 0, -2.25f);
		Step();
		Assert.Equal(new object[] { "200,5" }, enemy.Got);
		Assert.Equal(new object[] { "25,5,3" }, mid.Got);
		Assert.Empty(farEnemy.Got);

		var ball = Ball(false, false, null);
		Step();
		Assert.True(ball == null);
		Assert.Single(mid.Got);
		Assert.Empty(EngineHost.Exceptions);
	}

	static TPSA_PlayerGUI Hud(TPSA_PlayerController pc, out Image circle)
	{
		var g = Inactive("Hud");
		var gui = g.AddComponent<TPSA_PlayerGUI>();
		gui.PController = pc;
		gui.Bullets = g.AddComponent<Text>();
		gui.Weapon = g.AddComponent<RawImage>();
		gui.WeaponBulletsSource = g.AddComponent<RawImage>();
		gui.PickupMessageTexture = g.AddComponent<RawImage>();
		gui.PickupMessageObjectName = g.AddComponent<Text>();
		gui.PickupMessage = Inactive("Msg").AddComponent<RawImage>();
		gui.WeaponBullets = new Texture[30];
		for (int i = 0; i < 30; i++) gui.WeaponBullets[i] = new Texture();
		Set(gui, "HealthCircle", circle = g.AddComponent<Image>());
		Set(gui, "start", Color.red);
		Set(gui, "end", new Color(0, 1, 0));
		g.SetActive(true);
		return gui;
	}

	[Fact]
	public void HudShowsAmmoIconStripHealthAndPickup()
	{
		var icon = new Texture();
		var pc = Player(new TPSA_WeaponConfig { BulletType = TPSA_BulletType.Type.Pistol, BulletsLeft = 5, BulletBoxCount = 3, WeaponGUI = icon });
		pc.Health = 25;
		var gui = Hud(pc, out var circle);
		Step();
		Assert.Equal("5 / 21", gui.Bullets.text);
		Assert.True(gui.Bullets.enabled && gui.Weapon.enabled);
		Assert.Same(icon, gui.Weapon.texture);
		Assert.Same(gui.WeaponBullets[26], gui.WeaponBulletsSource.texture);
		Assert.Equal(0.25f, circle.fillAmount);
		Assert.Equal(new Color(0.75f, 0.25f, 0), circle.color);

		var tex = new Texture();
		gui.ShowPickupObject(tex, "Medkit");
		Assert.True(gui.PickupMessage.gameObject.activeSelf);
		Assert.Same(tex, gui.PickupMessageTexture.texture);
		Assert.Equal("Medkit", gui.PickupMessageObjectName.text);
		EngineHost.Run(1.9f);
		Assert.True(gui.PickupMessage.gameObject.activeSelf);
		EngineHost.Run(0.2f);
		Assert.False(gui.PickupMessage.gameObject.activeSelf);
	}

	[Fact]
	public void HudHidesAmmoForBladesAndIconlessOrNoWeaponAndClampsStrip()
	{
		var w = new TPSA_WeaponConfig { BulletType = TPSA_BulletType.Type.Pistol, BulletsLeft = 5, BulletBoxCount = 5, WeaponGUI = new Texture() };
		var pc = Player(w);
		var gui = Hud(pc, out _);
		Step();
		Assert.Same(gui.WeaponBullets[29], gui.WeaponBulletsSource.texture);
		w.BulletType = TPSA_BulletType.Type.None;
		Step();
		Assert.False(gui.Bullets.enabled);
		Assert.True(gui.Weapon.enabled);
		Assert.Same(gui.WeaponBullets[0], gui.WeaponBulletsSource.texture);

		w.BulletType = TPSA_BulletType.Type.Pistol;
		w.BulletsLeft = -1;
		w.BulletBoxCount = 0;
		Step();
		Assert.Same(gui.WeaponBullets[0], gui.WeaponBulletsSource.texture);
		Assert.Empty(EngineHost.Exceptions);

		w.WeaponGUI = null;
		Step();
		Assert.False(gui.Bullets.enabled || gui.Weapon.enabled);

		pc.PWController.CurrentSelectedWeapon = null;
		Step();
		Assert.False(gui.Bullets.enabled || gui.Weapon.enabled);
		Assert.Null(gui.Weapon.texture);
	}

	static TPSA_PlayerInventory Inventory(out TPSA_WeaponConfig[] ws)
	{
		var slot = new GameObject("Slot", typeof(RectTransform));
		new GameObject("Bg", typeof(RawImage)).transform.SetParent(slot.transform);
		new GameObject("Icon", typeof(RawImage)).transform.SetParent(slot.transform);
		new GameObject("Qtd", typeof(Text)).transform.SetParent(slot.transform);
		ws = new TPSA_WeaponConfig[4];
		for (int i = 0; i < 4; i++) ws[i] = new TPSA_WeaponConfig { WeaponId = i + 1, Name = "W" + (i + 1), HasWeapon = true, WeaponGM = new GameObject("G") };
		var g = Inactive("Inventory");
		var inv = g.AddComponent<TPSA_PlayerInventory>();
		inv.SlotPrefab = EngineHost.MakePrefab(slot);
		inv.SelectedSlotPrefab = new GameObject("Selected", typeof(TPSA_InventorySelectedItem));
		inv.ItemsList = new GameObject("Items");
		inv.WeaponsList = new GameObject("Weapons");
		inv.LeftUpPanel = new GameObject("A");
		inv.LeftDownPanel = new GameObject("B");
		inv.RightUpPanel = new GameObject("C");
		inv.LockedTexture = new Texture();
		inv.SlotTexture = new Texture();
		inv.PController = Player(ws);
		g.SetActive(true);
		Step();
		return inv;
	}

	static void Step() { EngineHost.Step(0.02f); }

	static void PressI()
	{
		Input.PressKey(KeyCode.I);
		Step();
	}

	[Fact]
	public void InventoryBuildsSlotsAndKeyIToggles()
	{
		var inv = Inventory(out _);
		Assert.Equal(18, inv.Items.Count);
		Assert.Equal(3, inv.Weapons.Count); // one less than the controller's weapons
		Assert.Equal(19, inv.ItemsList.transform.childCount);
		Assert.Same(inv.SelectedSlotPrefab.transform, inv.ItemsList.transform.GetChild(18));
		Assert.Equal(new Vector3(101, -10, 0), inv.Items[1].transform.localPosition);
		Assert.Equal(new Vector3(9, -80, 0), inv.Items[6].transform.localPosition);
		Assert.True(inv.Items[17].Empty && inv.Items[17].Locked && inv.Items[17].Position == 17);
		Assert.False(inv.LeftUpPanel.activeSelf || inv.RightUpPanel.activeSelf);
		Assert.True(inv.PController.CanControll);

		PressI();
		Assert.True(inv.LeftUpPanel.activeSelf && inv.LeftDownPanel.activeSelf && inv.RightUpPanel.activeSelf);
		Assert.False(inv.PController.CanControll || inv.PController.PCamera.CanControll);
		PressI();
		Assert.False(inv.LeftDownPanel.activeSelf);
		Assert.True(inv.PController.CanControll && inv.PController.PCamera.CanControll);
	}

	[Fact]
	public void InventoryItemsStackUseSwapAndLookUp()
	{
		var inv = Inventory(out _);
		var tex = new Texture();
		var I = TPSA_Object.Type.Item;
		inv.AddItem("Medkit", 1, I, "heals", 2, tex);
		inv.AddItem("Medkit", 1, I, "heals", 3, tex);
		inv.AddItem("Ammo", 2, I, "", 10, null);
		var med = inv.Items[0];
		Assert.Equal(5, med.Qtd);
		Assert.Equal("5", med.ItemQtd.text);
		Assert.False(med.Empty || med.Locked);
		Assert.Equal("Ammo", inv.Items[1].Name);
		inv.AddItem("Ammo", 2, I, "", 7, null, false);
		Assert.Equal(7, inv.Items[1].Qtd);

		PressI();
		Assert.Same(inv.SlotTexture, med.SlotImage.texture);
		Assert.Same(inv.LockedTexture, inv.Items[2].SlotImage.texture);
		Assert.True(med.InventoryImageObj.enabled);
		Assert.Same(tex, med.InventoryImageObj.texture);

		inv.UseItem("Ammo", 2, I, 3);
		Assert.Equal(3, inv.Items[1].Qtd);
		for (int i = 0; i < 5; i++) inv.UseItem("Medkit", 1, I);
		Assert.True(med.Empty);
		Step();
		Assert.False(med.InventoryImageObj.enabled);
		Assert.Equal("", med.ItemQtd.text);

		Assert.Same(inv.Items[1], inv.GetInventoryItemByType(I, 2));
		Assert.Same(med, inv.GetInventoryItemByType(I));
		Assert.Null(inv.GetInventoryItemByType(TPSA_Object.Type.Weapon));
		Assert.Same(inv.Items[1], inv.GetInventoryItemByPosition(1));
		Assert.Same(inv.Weapons[2], inv.GetInventoryItemByPosition(2, true));
		inv.AddItem("Medkit", 1, I, "heals", 4, tex); // an emptied slot is refilled, not stacked
		Assert.False(med.Empty);

		inv.SetMovingItem(inv.Items[1]);
		inv.MoveItem(inv.Items[4]);
		Assert.Equal("Ammo", inv.Items[4].Name);
		Assert.Equal(3, inv.Items[4].Qtd);
		Assert.True(!inv.Items[4].Empty && inv.Items[1].Empty);
		Assert.True(inv.Items[1].Name == "Item" && inv.Items[1].Qtd == 0);
		Assert.False(inv.IsMovingItem);
		inv.MoveItem(inv.Items[1]);
		Assert.Equal("Ammo", inv.Items[4].Name);

		// 16 slots are free; more is not added
		for (int i = 0; i < 17; i++) inv.AddItem("X", 100 + i, I, "", 1, null);
		Assert.Contains(inv.Items, s => s.Id == 115);
		Assert.DoesNotContain(inv.Items, s => s.Id == 116);
	}

	[Fact]
	public void InventoryWeaponsAddOnceDropAndSwap()
	{
		var inv = Inventory(out var ws);
		var W = inv.Weapons;
		inv.AddWeapon(2, "rifle", null);
		inv.AddWeapon(2, "rifle", null);
		inv.AddWeapon(3, "pump", null, "Shotgun");
		Assert.True(W[0].Id == 2 && W[0].Name == "W2" && W[0].Type == TPSA_Object.Type.Weapon && !W[0].Empty);
		Assert.Equal("Shotgun", W[1].Name);
		Assert.True(W[2].Empty);

		inv.PController.PWController.CurrentSelectedWeapon = ws[1];
		inv.DropWeapon(2);
		Assert.False(W[0].Empty);
		Assert.True(ws[1].HasWeapon);
		inv.DropWeapon(3);
		Assert.True(W[1].Empty);
		Assert.False(ws[2].HasWeapon || ws[2].WeaponGM.activeSelf);

		inv.SetMovingItem(W[0]);
		inv.MoveItem(W[2]);
		Assert.Equal(2, W[2].Id);
		Assert.Equal(0, W[0].Id);
		Assert.True(!W[2].Empty && W[0].Empty);
	}

	[Fact]
	public void PickupKeyMarksHeldAndAddsQuantity()
	{
		var kc = new GameObject("Player").AddComponent<TPSA_PlayerKeysController>();
		kc.Keys = new[] { new TPSA_KeyConfig { KeyId = 1 }, new TPSA_KeyConfig { KeyId = 7 } };
		Assert.Same(kc.Keys[1], kc.PickupKey(2, 7));
		kc.PickupKey(3, 7);
		Assert.True(kc.Keys[1].HasKey);
		Assert.Equal(5, kc.Keys[1].Quantity);
		Assert.False(kc.Keys[0].HasKey);
		Assert.False(kc.PickupKey(1, 9).HasKey);
		Assert.Equal(5, kc.Keys[1].Quantity);
	}
}
