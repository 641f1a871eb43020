/*
 * Sets up the shared room state for an online flag match, shows timed notifications and score
 * popups, and counts team captures in room properties. Capture totals are read from the room,
 * raised by one and written back. The room's change callback then copies them into the two score
 * texts.
 */
using UnityEngine;
using UnityEngine.UI;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// The online match: starting room state, notifications, score popups and flag capture scores.
/// </summary>
public class GameManager : MonoBehaviour
{
    public int healthSpawns;

    public AudioSource notificationAudio;
    public AudioClip[] audioclip;

    public Text notificationText;
    public GameObject scorePopupPrefab;

    public Text redScoreText;
    public Text blueScoreText;

    // Domination flags held by each team (FlagDomination keeps them).
    public int redFlagcapture;
    public int blueFlagCapture;

    void Start()
    {
        // Written once every script has started, so each flag has taken its scene spot as its base.
        Invoke("StartingRoomProperties", 0);

        // This also sends OnPhotonPlayerPropertiesChanged to every script, with this player's Flag
        // reset to 0.
        PhotonNetwork.player.SetCustomProperties(new Hashtable { { "Flag", 0 } });
    }

    void StartingRoomProperties()
    {
        // The flag scripts read these without a check, so the master sets the ones the room lacks.
        if (PhotonNetwork.isMasterClient)
        {
            Hashtable props = new Hashtable();
            // Only missing keys are added, so values already set in the room are kept.
            if (!PhotonNetwork.room.CustomProperties.ContainsKey("redflagposition"))
                props.Add("redflagposition", "2");
            if (!PhotonNetwork.room.CustomProperties.ContainsKey("blueflagposition"))
                props.Add("blueflagposition", "2");
            if (!PhotonNetwork.room.CustomProperties.ContainsKey("FlagA"))
                props.Add("FlagA", "None");
            if (!PhotonNetwork.room.CustomProperties.ContainsKey("FlagB"))
                props.Add("FlagB", "None");
            if (!PhotonNetwork.room.CustomProperties.ContainsKey("FlagC"))
                props.Add("FlagC", "None");
            // One call for all the keys, so scripts get a single change event.
            PhotonNetwork.room.SetCustomProperties(props);
        }
    }

    /// <summary>
    /// "1,TEXT" shows TEXT; "2,nickname,team" says who captured the flag.
    /// </summary>
    public void GenerateNotification(string s, float seconds)
    {
        string[] parts = s.Split(',');
        // For example, "2,nick,RED" shows "nick OF TEAM RED CAPTURED THE FLAG". Any other prefix
        // keeps the old text but still shows it, and a message with too few parts throws
        // IndexOutOfRangeException.
        if (parts[0] == "1")
        {
            notificationText.text = parts[1];
        }
        else if (parts[0] == "2")
        {
            notificationText.text = parts[1] + " OF TEAM " + parts[2] + " CAPTURED THE FLAG";
        }
        notificationText.enabled = true;
        // Cancelling first gives a new notification its full time instead of the hide left over
        // from the last one.
        CancelInvoke("HideNotification");
        Invoke("HideNotification", seconds);
    }

    void HideNotification()
    {
        notificationText.enabled = false;
    }

    public void ScorePopup(Vector3 position, int score)
    {
        GameObject popup = Instantiate(scorePopupPrefab, position, Quaternion.identity);
        popup.GetComponentInChildren<Text>().text = "+" + score;
        Destroy(popup, 1f);
    }

    public void RedFlagCaptureScoreUpdate()
    {
        AddCapture("RedFlagCapture");
    }

    public void BlueFlagCaptureScoreUpdate()
    {
        AddCapture("BlueFlagCapture");
    }

    void AddCapture(string key)
    {
        int captures = 0;
        if (PhotonNetwork.room.CustomProperties.ContainsKey(key))
        {
            // Appending string.Empty turns the stored object into text before parsing, so a stored
            // 2 becomes "2" and then 3 is written.
            captures = int.Parse(PhotonNetwork.room.CustomProperties[key] + string.Empty);
        }
        // This write raises OnPhotonCustomRoomPropertiesChanged, which refreshes the score text.
        PhotonNetwork.room.SetCustomProperties(new Hashtable { { key, captures + 1 } });
    }

    void OnPhotonCustomRoomPropertiesChanged(Hashtable prop)
    {
        if (prop.ContainsKey("RedFlagCapture"))
        {
            redScoreText.text = prop["RedFlagCapture"].ToString();
        }
        if (prop.ContainsKey("BlueFlagCapture"))
        {
            blueScoreText.text = prop["BlueFlagCapture"].ToString();
        }
    }

    #region Singleton

    private static GameManager _instance;

    public static GameManager Instance { get { return _instance; } }

    private void Awake()
    {
        _instance = this;
    }

    #endregion
}
