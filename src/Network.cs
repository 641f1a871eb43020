using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu's manager: level bars, the gun chosen on the menu and the menu notification.
/// </summary>
public class Network : MonoBehaviour
{
    public Image LevelUpgrade;
    public Image LevelUpgradeMain;

    public int gunNo;

    public Text notificationText;

    public void GenerateNotification(string text, float seconds, Color colour)
    {
        notificationText.text = text;
        notificationText.color = colour;
        notificationText.enabled = true;
        CancelInvoke("HideNotification");
        Invoke("HideNotification", seconds);
    }

    void HideNotification()
    {
        notificationText.enabled = false;
    }

    #region Singleton

    private static Network _instance;

    public static Network Instance { get { return _instance; } }

    private void Awake()
    {
        _instance = this;
    }

    #endregion
}
