using System;
using UnityEngine;

/// <summary>
/// The player's profile: coins, level and the level of each gun, kept in PlayerPrefs.
/// </summary>
public class ProfileManager : MonoBehaviour
{
    public PlayerStats Pstats = new PlayerStats();

    public void SaveGame()
    {
        PlayerPrefs.SetInt("Currency1", Pstats.Currency1);
        PlayerPrefs.SetInt("PlayerLevel", Pstats.PlayerLevel);
        for (int i = 0; i < Pstats.guns.Length; i++)
        {
            PlayerPrefs.SetInt("gunLevel" + i, Pstats.guns[i].gunLevel);
        }
        PlayerPrefs.Save();
    }

    void LoadGame()
    {
        // Nothing saved yet: the profile keeps its starting values.
        if (!PlayerPrefs.HasKey("Currency1"))
        {
            return;
        }
        Pstats.Currency1 = PlayerPrefs.GetInt("Currency1");
        Pstats.PlayerLevel = PlayerPrefs.GetInt("PlayerLevel");
        for (int i = 0; i < Pstats.guns.Length; i++)
        {
            Pstats.guns[i].gunLevel = PlayerPrefs.GetInt("gunLevel" + i);
        }
    }

    #region Singleton

    private static ProfileManager _instance;

    public static ProfileManager Instance { get { return _instance; } }

    private void Awake()
    {
        _instance = this;
        LoadGame();
    }

    #endregion
}

[Serializable]
public class PlayerStats
{
    public int Currency1;
    public int PlayerLevel;
    // PISTOL, AK47, UMP-45, M4A1, SHOTGUN, RPG, GRANADE
    public GunStats[] guns = { new GunStats(), new GunStats(), new GunStats(), new GunStats(), new GunStats(), new GunStats(), new GunStats() };
}

[Serializable]
public class GunStats
{
    public int gunLevel;
}
