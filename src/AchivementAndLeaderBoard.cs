/*
 * Each call raises a stored counter by one and reports the new total as that achievement's
 * progress. The report's result is ignored.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Counts flag captures and dominations in PlayerPrefs and reports each count to Social.
/// </summary>
public class AchivementAndLeaderBoard : MonoBehaviour
{
    public void FlagCaptureDone()
    {
        // GetInt gives 0 for a missing key, so the first capture stores and reports 1.
        int count = PlayerPrefs.GetInt("FlagCapture") + 1;
        PlayerPrefs.SetInt("FlagCapture", count);
        Social.ReportProgress("ACHIEVEMENT_ID_FLAG_CAPTURE", count, (bool success) =>
        {
        });
    }

    public void DominationDone()
    {
        int count = PlayerPrefs.GetInt("Domination") + 1;
        PlayerPrefs.SetInt("Domination", count);
        Social.ReportProgress("ACHIEVEMENT_ID_DOMINATION", count, (bool success) =>
        {
        });
    }

    #region Singleton

    private static AchivementAndLeaderBoard _instance;

    public static AchivementAndLeaderBoard Instance { get { return _instance; } }

    private void Awake()
    {
        // When several instances wake, the last one to run Awake becomes Instance.
        _instance = this;
    }

    #endregion
}
