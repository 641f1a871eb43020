/*
 * Drives a weapon upgrade screen. It copies each gun's current tier stats from the gunInfo table
 * into UpgradeWeapon's per-gun arrays, draws bars and texts for the selected gun's current and
 * next tier, and spends currency to move that gun up one tier. A gun's tier is never read
 * directly: drawing and upgrading both find it by matching UpgradeWeapon.Instance.damageUp against
 * the gun's damage table, so Start or UpgradeGunCall must fill those arrays first. Each gun can be
 * upgraded once per player level, and when every gun reaches Level + 1 the player level rises. The
 * profile is saved after every upgrade attempt.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class WeaponUpgrade : MonoBehaviour
{
    /// <summary>
    /// Per-gun tier table indexed by gun number, with the damage, clip, range, price and reload
    /// arrays indexed by tier. The length of damage sets the tier count, and the last entry of each
    /// stat array is the maximum that the bars divide by. Reload is read only for guns 0 to 4.
    /// </summary>
    public GunNo[] gunInfo;

    public GameObject gunInformation;
    /// <summary>
    /// Shown instead of gunInformation for guns above index 4, which display only size (clip) and
    /// range bars; gunInformation shows all four stats for guns 0 to 4.
    /// </summary>
    public GameObject bonInfo;

    public Image DamageUpgrageImg;
    public Image DamegeDefaultImg;
    public Image ClipUpgrageImg;
    public Image ClipDefaultImg;
    public Image RangeUpgrageImg;
    public Image RangeDefaultImg;
    public Image ReloadUpgrageImg;
    public Image ReloadDefaultImg;

    public Text DamageUpgradeText;
    public Text DamegeDefaultText;
    public Text ClipUpgrageText;
    public Text ClipDefaultText;
    public Text RangeUpgrageText;
    public Text RangeDefaultText;
    public Text ReloadUpgrageText;
    public Text ReloadDefaultText;

    public Image sizeUpgradeImg;
    public Image sizeDefaultImg;
    public Image rangeUpgradeImg;
    public Image rangeDefaultImg;

    public Text sizeUpgradeText;
    public Text sizeDefaultText;
    public Text rangeUpgradeText;
    public Text rangeDefaultText;

    public GameObject UpgradeButton;

    public Text gunName;
    public Text coinText;
    public Text upgradeText;
    public Text upgradeOtherText;

    public GameObject Dialoge;
    public Text dialogeText;

    int common;

    private int gunNo;

    private int coin;
    /// <summary>
    /// Cached player level; a gun is eligible for upgrade only while its gunLevel equals this
    /// value.
    /// </summary>
    private int Level;

    /// <summary>
    /// Set when a tier price exceeds the cached coin; it triggers the notification at the end of
    /// UpgradeGun and is then cleared.
    /// </summary>
    private bool noMoney;
    /// <summary>
    /// Counts how many guns have reached Level + 1; it is reset to 0 on any mismatch, so it equals
    /// gunInfo.Length only if all guns match.
    /// </summary>
    private int levelCom;

    void Start()
    {
        coin = ProfileManager.Instance.Pstats.Currency1;
        Level = ProfileManager.Instance.Pstats.PlayerLevel;

        // Player level as a tenth of the bar, offset by one: Level 2 gives 0.3, and Level 9 fills
        // it to 1.
        Network.Instance.LevelUpgrade.fillAmount = (Level + 1) / 10f;
        Network.Instance.LevelUpgradeMain.fillAmount = (Level + 1) / 10f;

        // Seeds UpgradeWeapon with each gun's stats at its saved gunLevel. Update1 and UpgradeGun
        // later recover the tier from these values, so this must run before either of them.
        for (int i = 0; i < gunInfo.Length; i++)
        {
            if (i > 4)
            {
                UpgradeWeapon.Instance.damageUp[i] = gunInfo[i].damage[ProfileManager.Instance.Pstats.guns[i].gunLevel];
                UpgradeWeapon.Instance.clipUp[i] = gunInfo[i].clip[ProfileManager.Instance.Pstats.guns[i].gunLevel];
                UpgradeWeapon.Instance.rangeUp[i] = gunInfo[i].range[ProfileManager.Instance.Pstats.guns[i].gunLevel];
            }
            else
            {
                UpgradeWeapon.Instance.damageUp[i] = gunInfo[i].damage[ProfileManager.Instance.Pstats.guns[i].gunLevel];
                UpgradeWeapon.Instance.clipUp[i] = gunInfo[i].clip[ProfileManager.Instance.Pstats.guns[i].gunLevel];
                UpgradeWeapon.Instance.rangeUp[i] = gunInfo[i].range[ProfileManager.Instance.Pstats.guns[i].gunLevel];
                UpgradeWeapon.Instance.reloadUp[i] = gunInfo[i].reload[ProfileManager.Instance.Pstats.guns[i].gunLevel];
            }
        }

        // Redraws using the gun index held in Network.Instance.gunNo; the string only sets the
        // title text.
        Update1("PISTOL");
    }

    /// <summary>
    /// Performs the same re-sync as Start, so it can be called after the profile's currency, levels
    /// or gun tiers change elsewhere.
    /// </summary>
    public void UpgradeGunCall()
    {
        coin = ProfileManager.Instance.Pstats.Currency1;
        Level = ProfileManager.Instance.Pstats.PlayerLevel;

        Network.Instance.LevelUpgrade.fillAmount = (Level + 1) / 10f;
        Network.Instance.LevelUpgradeMain.fillAmount = (Level + 1) / 10f;

        for (int i = 0; i < gunInfo.Length; i++)
        {
            if (i > 4)
            {
                UpgradeWeapon.Instance.damageUp[i] = gunInfo[i].damage[ProfileManager.Instance.Pstats.guns[i].gunLevel];
                UpgradeWeapon.Instance.clipUp[i] = gunInfo[i].clip[ProfileManager.Instance.Pstats.guns[i].gunLevel];
                UpgradeWeapon.Instance.rangeUp[i] = gunInfo[i].range[ProfileManager.Instance.Pstats.guns[i].gunLevel];
            }
            else
            {
                UpgradeWeapon.Instance.damageUp[i] = gunInfo[i].damage[ProfileManager.Instance.Pstats.guns[i].gunLevel];
                UpgradeWeapon.Instance.clipUp[i] = gunInfo[i].clip[ProfileManager.Instance.Pstats.guns[i].gunLevel];
                UpgradeWeapon.Instance.rangeUp[i] = gunInfo[i].range[ProfileManager.Instance.Pstats.guns[i].gunLevel];
                UpgradeWeapon.Instance.reloadUp[i] = gunInfo[i].reload[ProfileManager.Instance.Pstats.guns[i].gunLevel];
            }
        }

        Update1("PISTOL");
    }

    public void Update1(string name)
    {
        coin = ProfileManager.Instance.Pstats.Currency1;

        coinText.text = coin.ToString();
        gunName.text = name;

        // The selected gun comes from Network, not from the name argument.
        gunNo = Network.Instance.gunNo;

        // Scans the tiers to find the index i whose damage equals the gun's current damage. If two
        // tiers share a damage value, the later match overwrites the drawn values.
        for (int i = 0; i < gunInfo[gunNo].damage.Length; i++)
        {
            // Current damage equal to the last tier means the gun is maxed, so the upgrade button
            // is hidden and the gain texts show 0.
            if (UpgradeWeapon.Instance.damageUp[gunNo] == gunInfo[gunNo].damage[gunInfo[gunNo].damage.Length - 1])
            {
                UpgradeButton.SetActive(false);

                sizeUpgradeText.text = "0";
                rangeUpgradeText.text = "0";

                DamageUpgradeText.text = "0";
                ClipUpgrageText.text = "0";
                RangeUpgrageText.text = "0";
                ReloadUpgrageText.text = "0";
            }
            else
            {
                UpgradeButton.SetActive(true);
            }

            if (UpgradeWeapon.Instance.damageUp[gunNo] == gunInfo[gunNo].damage[i])
            {
                if (gunNo > 4)
                {
                    bonInfo.SetActive(true);
                    gunInformation.SetActive(false);

                    if (i < gunInfo[gunNo].damage.Length - 1)
                    {
                        // The next-tier bar is the next value over the maximum, and the text is
                        // the gain. For example, clip 10 now, 15 next and 30 max gives a fill of
                        // 0.5 and the text "5", while the default bar below shows 10/30.
                        sizeUpgradeImg.fillAmount = (float)gunInfo[gunNo].clip[i + 1] / gunInfo[gunNo].clip[gunInfo[gunNo].damage.Length - 1];
                        sizeUpgradeText.text = (gunInfo[gunNo].clip[i + 1] - gunInfo[gunNo].clip[i]).ToString();
                        rangeUpgradeImg.fillAmount = (float)gunInfo[gunNo].range[i + 1] / gunInfo[gunNo].range[gunInfo[gunNo].damage.Length - 1];
                        rangeUpgradeText.text = (gunInfo[gunNo].range[i + 1] - gunInfo[gunNo].range[i]).ToString();

                        upgradeOtherText.gameObject.SetActive(false);
                        upgradeText.gameObject.SetActive(true);
                        upgradeText.text = gunInfo[gunNo].price[i].ToString();
                    }

                    sizeDefaultImg.fillAmount = (float)gunInfo[gunNo].clip[i] / gunInfo[gunNo].clip[gunInfo[gunNo].damage.Length - 1];
                    sizeDefaultText.text = gunInfo[gunNo].clip[i].ToString();

                    rangeDefaultImg.fillAmount = (float)gunInfo[gunNo].range[i] / gunInfo[gunNo].range[gunInfo[gunNo].damage.Length - 1];
                    rangeDefaultText.text = gunInfo[gunNo].range[i].ToString();
                }
                else
                {
                    bonInfo.SetActive(false);
                    gunInformation.SetActive(true);

                    if (i < gunInfo[gunNo].damage.Length - 1)
                    {
                        DamageUpgrageImg.fillAmount = (float)gunInfo[gunNo].damage[i + 1] / gunInfo[gunNo].damage[gunInfo[gunNo].damage.Length - 1];
                        DamageUpgradeText.text = (gunInfo[gunNo].damage[i + 1] - gunInfo[gunNo].damage[i]).ToString();

                        ClipUpgrageImg.fillAmount = (float)gunInfo[gunNo].clip[i + 1] / gunInfo[gunNo].clip[gunInfo[gunNo].damage.Length - 1];
                        ClipUpgrageText.text = (gunInfo[gunNo].clip[i + 1] - gunInfo[gunNo].clip[i]).ToString();

                        RangeUpgrageImg.fillAmount = (float)gunInfo[gunNo].range[i + 1] / gunInfo[gunNo].range[gunInfo[gunNo].damage.Length - 1];
                        RangeUpgrageText.text = (gunInfo[gunNo].range[i + 1] - gunInfo[gunNo].range[i]).ToString();

                        // Reload is inverted, maximum over value, so the bar grows as reload time
                        // falls. The gain text is the old value minus the new one, which is
                        // positive when reload gets shorter.
                        ReloadUpgrageImg.fillAmount = gunInfo[gunNo].reload[gunInfo[gunNo].damage.Length - 1] / gunInfo[gunNo].reload[i + 1];
                        ReloadUpgrageText.text = (gunInfo[gunNo].reload[i] - gunInfo[gunNo].reload[i + 1]).ToString();

                        upgradeOtherText.gameObject.SetActive(false);
                        upgradeText.text = gunInfo[gunNo].price[i].ToString();
                        upgradeText.gameObject.SetActive(true);
                    }

                    DamegeDefaultImg.fillAmount = (float)gunInfo[gunNo].damage[i] / gunInfo[gunNo].damage[gunInfo[gunNo].damage.Length - 1];
                    DamegeDefaultText.text = gunInfo[gunNo].damage[i].ToString();

                    ClipDefaultImg.fillAmount = (float)gunInfo[gunNo].clip[i] / gunInfo[gunNo].clip[gunInfo[gunNo].damage.Length - 1];
                    ClipDefaultText.text = gunInfo[gunNo].clip[i].ToString();

                    RangeDefaultImg.fillAmount = (float)gunInfo[gunNo].range[i] / gunInfo[gunNo].range[gunInfo[gunNo].damage.Length - 1];
                    RangeDefaultText.text = gunInfo[gunNo].range[i].ToString();

                    ReloadDefaultImg.fillAmount = gunInfo[gunNo].reload[gunInfo[gunNo].damage.Length - 1] / gunInfo[gunNo].reload[i];
                    ReloadDefaultText.text = gunInfo[gunNo].reload[i].ToString();
                }
            }

            // A gun already upgraded during the current player level shows "OTHER GUN" instead of
            // a price, steering the player to the guns not yet upgraded.
            if (ProfileManager.Instance.Pstats.guns[gunNo].gunLevel != Level)
            {
                upgradeOtherText.gameObject.SetActive(true);
                upgradeText.gameObject.SetActive(false);

                upgradeOtherText.text = "OTHER GUN";
            }
        }
    }

    /// <summary>
    /// Attempts one tier upgrade of the selected gun, checks for a player level-up, redraws, saves
    /// and reports achievements, in that order.
    /// </summary>
    public void UpgradeGun()
    {
        gunNo = Network.Instance.gunNo;
        levelCom = 0;

        for (int i = 0; i < gunInfo[gunNo].damage.Length; i++)
        {
            // coin is the value cached by the last Start, UpgradeGunCall or Update1 call, not the
            // live balance. A balance equal to the price covers it.
            if (ProfileManager.Instance.Pstats.guns[gunNo].gunLevel == Level)
            {
                if (coin >= gunInfo[gunNo].price[i])
                {
                    // Only the tier matching the current damage is bought. Cheaper or pricier
                    // tiers earlier in the scan can still set noMoney before the matching tier is
                    // reached.
                    if (UpgradeWeapon.Instance.damageUp[gunNo] == gunInfo[gunNo].damage[i])
                    {
                        // The gun's level is raised before the tier check below, so at the last
                        // tier the level still rises while no currency is taken and no stats
                        // change.
                        ProfileManager.Instance.Pstats.guns[gunNo].gunLevel = Level + 1;

                        StartCoroutine(waitSomeTime());
                        dialogeText.text = "UPGRADE " + gunInfo[gunNo].Name + "\nLEVEL " + ProfileManager.Instance.Pstats.guns[gunNo].gunLevel;

                        if (i < gunInfo[gunNo].damage.Length - 1)
                        {
                            // Only the live balance is reduced; the cached coin field is refreshed
                            // by the Update1 call later in this method.
                            ProfileManager.Instance.Pstats.Currency1 -= gunInfo[gunNo].price[i];

                            if (gunNo > 4)
                            {
                                UpgradeWeapon.Instance.damageUp[gunNo] = gunInfo[gunNo].damage[i + 1];
                                UpgradeWeapon.Instance.clipUp[gunNo] = gunInfo[gunNo].clip[i + 1];
                                UpgradeWeapon.Instance.rangeUp[gunNo] = gunInfo[gunNo].range[i + 1];
                            }
                            else
                            {
                                UpgradeWeapon.Instance.damageUp[gunNo] = gunInfo[gunNo].damage[i + 1];
                                UpgradeWeapon.Instance.clipUp[gunNo] = gunInfo[gunNo].clip[i + 1];
                                UpgradeWeapon.Instance.rangeUp[gunNo] = gunInfo[gunNo].range[i + 1];
                                UpgradeWeapon.Instance.reloadUp[gunNo] = gunInfo[gunNo].reload[i + 1];
                            }
                        }

                        noMoney = false;

                        break;
                    }
                }
                else
                {
                    noMoney = true;
                }
            }
        }

        // Counts guns whose level has reached Level + 1.
        for (int j = 0; j < gunInfo.Length; j++)
        {
            if (ProfileManager.Instance.Pstats.guns[j].gunLevel == Level + 1)
            {
                levelCom++;
            }
            else
            {
                levelCom = 0;
            }
        }

        // When every gun has been upgraded at this level, the player levels up. Every gunLevel is
        // then set to the new Level so that each gun passes the eligibility check again. For
        // example, Level 0 with all 7 guns at 1 becomes Level 1 with all guns at 1.
        if (levelCom == gunInfo.Length)
        {
            Level++;
            ProfileManager.Instance.Pstats.PlayerLevel = Level;
            Network.Instance.LevelUpgrade.fillAmount = (Level + 1) / 10f;
            Network.Instance.LevelUpgradeMain.fillAmount = (Level + 1) / 10f;

            for (int j = 0; j < gunInfo.Length; j++)
            {
                ProfileManager.Instance.Pstats.guns[j].gunLevel = Level;
            }
        }

        if(noMoney)
        {
            Network.Instance.GenerateNotification("YOU HAVE NOT ENOUGHT MONEY", 2f, Color.red);
            noMoney = false;
        }

        // Indices 0 to 6 map to display names; any other index skips the redraw.
        if (gunNo == 0)
        {
            Update1("PISTOL");
        }
        if (gunNo == 1)
        {
            Update1("AK47");
        }
        if (gunNo == 2)
        {
            Update1("UMP-45");
        }
        if (gunNo == 3)
        {
            Update1("M4A1");
        }
        if (gunNo == 4)
        {
            Update1("SHOTGUN");
        }
        if (gunNo == 5)
        {
            Update1("RPG");
        }
        if (gunNo == 6)
        {
            Update1("GRANADE");
        }

        ProfileManager.Instance.SaveGame();

        // Each player level from 1 to 9 reports its matching achievement as 100% complete; other
        // levels report nothing, and the result callback is ignored.
        if(ProfileManager.Instance.Pstats.PlayerLevel == 1)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_1", 100.0f, (bool success) =>
            {
            });
        }
        else if(ProfileManager.Instance.Pstats.PlayerLevel == 2)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_2", 100.0f, (bool success) =>
            {
            });
        }
        else if (ProfileManager.Instance.Pstats.PlayerLevel == 3)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_3", 100.0f, (bool success) =>
            {
            });
        }
        else if (ProfileManager.Instance.Pstats.PlayerLevel == 4)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_4", 100.0f, (bool success) =>
            {
            });
        }
        else if (ProfileManager.Instance.Pstats.PlayerLevel == 5)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_5", 100.0f, (bool success) =>
            {
            });
        }
        else if (ProfileManager.Instance.Pstats.PlayerLevel == 6)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_6", 100.0f, (bool success) =>
            {
            });
        }
        else if (ProfileManager.Instance.Pstats.PlayerLevel == 7)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_7", 100.0f, (bool success) =>
            {
            });
        }
        else if (ProfileManager.Instance.Pstats.PlayerLevel == 8)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_8", 100.0f, (bool success) =>
            {
            });
        }
        else if (ProfileManager.Instance.Pstats.PlayerLevel == 9)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_9", 100.0f, (bool success) =>
            {
            });
        }
    }

    /// <summary>
    /// Shows the upgrade dialog for two seconds. The dialog text is set right after StartCoroutine
    /// returns, in the same frame.
    /// </summary>
    IEnumerator waitSomeTime()
    {
        Dialoge.SetActive(true);

        yield return new WaitForSeconds(2f);

        Dialoge.SetActive(false);
    }

    #region Singleton

    private static WeaponUpgrade _instance;

    public static WeaponUpgrade Instance { get { return _instance; } }

    /// <summary>
    /// The most recent instance to run Awake becomes Instance, which is null until some instance
    /// has run Awake.
    /// </summary>
    private void Awake()
    {
        _instance = this;
    }

    #endregion
}
