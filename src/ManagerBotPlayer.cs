using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The match against bots: the ten player slots, the game-over state and the weapon HUD.
/// </summary>
public class ManagerBotPlayer : MonoBehaviour
{
    public PlayerSlot[] pc = Enumerable.Range(0, 10).Select(i => new PlayerSlot()).ToArray();

    public bool gameOver;
    public GameObject gameOverPanel;

    public Text bulletLeftText;
    public Text maxBulletText;
    public Text bomLeftText;
    public Image WeaponChange;

    public void GameOver()
    {
        gameOver = true;
        gameOverPanel.SetActive(true);
    }

    #region Singleton

    private static ManagerBotPlayer _instance;

    public static ManagerBotPlayer Instance { get { return _instance; } }

    private void Awake()
    {
        _instance = this;
    }

    #endregion
}

[Serializable]
public class PlayerSlot
{
    public GameObject player;
}
