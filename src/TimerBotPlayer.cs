/*
 * Drives the match clock text from the MatchType stored in PlayerPrefs. Type 1 counts up from 0:00
 * in once-a-second ticks. Any other type counts down from 5:00 and calls ManagerBotPlayer.GameOver
 * when it reaches zero. Both modes cancel their repeating tick once the manager reports game over.
 */
using UnityEngine;
using UnityEngine.UI;
public class TimerBotPlayer : MonoBehaviour {

    [SerializeField]
    private Text minuteText;
    [SerializeField]
    private Text secondText;
    [SerializeField]
    private AudioClip[] audioClip;
    private AudioSource audioSource;
    private int Minutes;
    private int Seconds;
    private int sec;
    // Use this for initialization
    void Start()
    {
        if (PlayerPrefs.GetInt("MatchType") == 1)
        {
            // Count-up starts from zero values, and the texts are written on the first tick.
            InvokeRepeating("Timers1", 0f, 1f);

        }
        else
        {
            Minutes = 5;
            // In countdown mode Seconds holds the whole remaining time, 300 at the start, not the
            // seconds within a minute.
            Seconds = Minutes * 60;
            minuteText.text = Minutes + "";
            secondText.text = "00";
            audioSource = GetComponent<AudioSource>();
            InvokeRepeating("Timers", 0f, 1f);
        }
    }

    void Timers()
    {
        if (!ManagerBotPlayer.Instance.gameOver)
        {

            if (Seconds > 0)
            {
                Seconds--;
                // Minutes and seconds are split from the total: 125 left gives minute "2" and
                // seconds "05".
                Minutes = Seconds / 60;
                sec = Seconds - (60 * Minutes);
                minuteText.text = Minutes + "";
                if (sec > 9)
                {
                    secondText.text = sec + "";
                }
                else
                {
                    secondText.text = "0" + sec;
                }
            }
            else
            {
                ManagerBotPlayer.Instance.GameOver();
            }
        }
        else
        {
            // CancelInvoke stops this repeating tick.
            CancelInvoke();
        }


    }
    void Timers1()
    {
        if (!ManagerBotPlayer.Instance.gameOver)
        {

            // In count-up mode Seconds is only the position within the minute; after 59 it rolls
            // over, so 1:59 becomes 2:00.
            if (Seconds < 59)
            {
                Seconds++;
                if (Seconds > 9)
                {
                    secondText.text = Seconds + "";
                }
                else
                {
                    secondText.text = "0" + Seconds;
                }
                minuteText.text = Minutes + "";
            }
            else
            {
                Minutes++;
                Seconds = 0;
                if (Seconds > 9)
                {
                    secondText.text = Seconds + "";
                }
                else
                {
                    secondText.text = "0" + Seconds;
                }
                minuteText.text = Minutes + "";
            }
        }
        else
        {
            // CancelInvoke stops this repeating tick.
            CancelInvoke();
        }
    }
}
