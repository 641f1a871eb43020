/*
 * Tests the mixer sliders and the weapon-upgrade screen of the menu. Scene builds one inactive
 * object carrying ProfileManager, UpgradeWeapon, Network and WeaponUpgrade, fills the menu's UI
 * fields, gives it seven guns and a coin balance, and then steps once. Each test picks a gun
 * through net.gunNo, calls the menu's methods and checks the profile, the live upgrade arrays and
 * the texts. A freshly made ProfileManager is used to read back what was saved.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

public class MenuTests : SceneTest
{
	ProfileManager profile;
	UpgradeWeapon live;
	Network net;
	WeaponUpgrade menu;

	[Fact]
	public void SlidersSetTheMixerVolumes()
	{
		var mix = new GameObject("Mix").AddComponent<MixLevels>();
		mix.masterMixer = new AudioMixer();
		mix.SetSfxLvl(-20f);
		mix.SetMusicLvl(-5f);
		Assert.True(mix.masterMixer.GetFloat("sfxVol", out var sfx));
		Assert.True(mix.masterMixer.GetFloat("musicVol", out var music));
		Assert.Equal((-20f, -5f), (sfx, music));
	}

	// Guns 5 and 6 (RPG, grenade) have no reload stat.
	static GunNo Gun(int n)
	{
		// Each stat doubles per level. A level-0 gun shows damage 10 and a gain of 10, and the
		// next level costs price[level], which is 100 from level 0.
		return new GunNo
		{
			Name = "G" + n, damage = new[] { 10, 20, 40 }, clip = new[] { 10, 20, 40 }, range = new[] { 5, 10, 20 },
			price = new[] { 100, 200, 300 }, reload = n > 4 ? new float[0] : new[] { 3f, 2f, 1f }
		};
	}

	void Scene(int coins)
	{
		var g = Inactive("Menu");
		profile = g.AddComponent<ProfileManager>();
		live = g.AddComponent<UpgradeWeapon>();
		net = g.AddComponent<Network>();
		net.LevelUpgrade = new GameObject("Bar").AddComponent<Image>();
		net.LevelUpgradeMain = new GameObject("Bar").AddComponent<Image>();
		net.notificationText = new GameObject("Note").AddComponent<Text>();
		net.notificationText.enabled = false;
		menu = g.AddComponent<WeaponUpgrade>();
		// Gives every public GameObject or Graphic field of WeaponUpgrade its own new object, so
		// the menu holds no null UI reference.
		foreach (var f in typeof(WeaponUpgrade).GetFields())
		{
			var o = new GameObject(f.Name);
			if (f.FieldType == typeof(GameObject)) f.SetValue(menu, o);
			else if (f.FieldType.IsSubclassOf(typeof(Graphic))) f.SetValue(menu, o.AddComponent(f.FieldType));
		}
		menu.gunInfo = Enumerable.Range(0, 7).Select(Gun).ToArray();
		g.SetActive(true);
		profile.Pstats.Currency1 = coins;
		EngineHost.Step(0.02f);
	}

	[Fact]
	public void UpgradeSpendsCoinsRaisesTheGunAndSaves()
	{
		Scene(1000);
		// Gun 0 is shown as PISTOL, with level-0 values and a price of 100.
		Assert.Equal(("PISTOL", "1000", "10", "10", "100"), (menu.gunName.text, menu.coinText.text, menu.DamegeDefaultText.text, menu.DamageUpgradeText.text, menu.upgradeText.text));

		menu.UpgradeGun();
		// The price of 100 is taken and the level-1 values go live: damage and clip 20, reload 2.
		Assert.Equal((900, 1, 20, 20, 2f), (profile.Pstats.Currency1, profile.Pstats.guns[0].gunLevel, live.damageUp[0], live.clipUp[0], live.reloadUp[0]));
		Assert.Equal(("900", "20", "UPGRADE G0\nLEVEL 1"), (menu.coinText.text, menu.DamegeDefaultText.text, menu.dialogeText.text));
		Assert.True(menu.Dialoge.activeSelf);
		// The dialog closes itself after about two seconds.
		EngineHost.Run(2.1f);
		Assert.False(menu.Dialoge.activeSelf);

		// A new ProfileManager reads the saved profile, which holds the spent coins and the
		// upgrade of gun 0 only.
		var saved = new GameObject("Profile").AddComponent<ProfileManager>().Pstats;
		Assert.Equal((900, 1, 0), (saved.Currency1, saved.guns[0].gunLevel, saved.guns[1].gunLevel));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PanelShowsTheSelectedGun()
	{
		Scene(0);
		net.gunNo = 1;
		menu.Update1("AK47");
		Assert.True(menu.gunInformation.activeSelf && !menu.bonInfo.activeSelf && menu.UpgradeButton.activeSelf);
		// Each fill is a value over the top-level value: damage 10/40 = 0.25, next-level damage
		// 20/40 = 0.5, range 10/20 = 0.5. Reload fills are the best time over the time: 1/3 and
		// 1/2.
		Assert.Equal((0.25f, 0.5f, 0.5f, 0.5f, 1f / 3f, 0.5f), (menu.DamegeDefaultImg.fillAmount, menu.DamageUpgrageImg.fillAmount, menu.ClipUpgrageImg.fillAmount, menu.RangeUpgrageImg.fillAmount, menu.ReloadDefaultImg.fillAmount, menu.ReloadUpgrageImg.fillAmount));
		// The upgrade texts show the gain to the next level: clip 20 - 10, range 10 - 5, reload 3
		// - 2.
		Assert.Equal(("10", "5", "1", "3"), (menu.ClipUpgrageText.text, menu.RangeUpgrageText.text, menu.ReloadUpgrageText.text, menu.ReloadDefaultText.text));

		net.gunNo = 5;
		menu.Update1("RPG");
		Assert.True(menu.bonInfo.activeSelf && !menu.gunInformation.activeSelf);
		// The RPG uses the size and range panel instead, where sizeUpgradeText is again the gain,
		// 20 - 10.
		Assert.Equal(("10", "10", "5", "100"), (menu.sizeUpgradeText.text, menu.sizeDefaultText.text, menu.rangeDefaultText.text, menu.upgradeText.text));
		Assert.Equal((0.5f, 0.25f), (menu.sizeUpgradeImg.fillAmount, menu.rangeDefaultImg.fillAmount));

		// A gun bought up elsewhere: the refresh reads the profile, the maxed gun has no button or gains.
		profile.Pstats.guns[5].gunLevel = 2;
		profile.Pstats.Currency1 = 70;
		// UpgradeGunCall reloads the live values from the profile, and level 2 gives 40, 40 and
		// 20.
		menu.UpgradeGunCall();
		Assert.Equal((40, 40, 20), (live.damageUp[5], live.clipUp[5], live.rangeUp[5]));
		menu.Update1("RPG");
		Assert.False(menu.UpgradeButton.activeSelf);
		// At the top level the gain is 0, and the balance is read from the profile.
		Assert.Equal(("70", "0", "40", "OTHER GUN"), (menu.coinText.text, menu.sizeUpgradeText.text, menu.sizeDefaultText.text, menu.upgradeOtherText.text));
		Assert.True(menu.upgradeOtherText.gameObject.activeSelf && !menu.upgradeText.gameObject.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AllGunsUpgradedLevelThePlayerUp()
	{
		Scene(1000);
		for (net.gunNo = 6; net.gunNo >= 0; net.gunNo--)
		{
			Assert.Equal(0, profile.Pstats.PlayerLevel);
			// The player level stays at 0 and no achievement is reported until the seventh gun is
			// upgraded.
			Assert.Empty(Social.Progress);
			menu.UpgradeGun();
		}
		// Seven upgrades at 100 each leave 300 of the 1000 coins, and only the last one raises the
		// player to level 1.
		Assert.Equal((300, 1), (profile.Pstats.Currency1, profile.Pstats.PlayerLevel));
		Assert.All(profile.Pstats.guns, s => Assert.Equal(1, s.gunLevel));
		Assert.Equal((0.2f, 0.2f), (net.LevelUpgrade.fillAmount, net.LevelUpgradeMain.fillAmount));
		Assert.Equal(100.0, Social.Progress["ACHIEVEMENT_ID_LEVEL_1"]);
		Assert.Equal(1, new GameObject("Profile").AddComponent<ProfileManager>().Pstats.PlayerLevel);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void NotEnoughMoneyShowsTheNotice()
	{
		Scene(99);
		menu.UpgradeGun();
		// 99 is below the price of 100, so nothing changes and the red notice is shown.
		Assert.Equal((99, 0, 10), (profile.Pstats.Currency1, profile.Pstats.guns[0].gunLevel, live.damageUp[0]));
		Assert.True(net.notificationText.enabled);
		Assert.Equal(("YOU HAVE NOT ENOUGHT MONEY", Color.red), (net.notificationText.text, net.notificationText.color));
		EngineHost.Run(2.1f);
		// The notice hides itself after about two seconds.
		Assert.False(net.notificationText.enabled);
	}

	[Fact]
	public void BalanceEqualToThePriceUpgrades()
	{
		Scene(100);
		menu.UpgradeGun();
		// A balance equal to the price is enough; it leaves 0 coins and shows no notice.
		Assert.Equal((0, 1), (profile.Pstats.Currency1, profile.Pstats.guns[0].gunLevel));
		Assert.False(net.notificationText.enabled);
	}
}
