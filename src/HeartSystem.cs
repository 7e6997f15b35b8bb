/*
 * Runs a heart (life) economy: hearts regenerate one per charge period up to five, and a
 * purchasable "infinity" window makes hearts unlimited until a stored end time. Timing uses device
 * UTC shifted by an offset fetched from a time server, so `GetServerTime` feeds every regeneration
 * and infinity check. Start launches the offset fetch and a once-per-second regeneration loop; the
 * loop grants due hearts through `Wallet`, keeps the charge start time in PlayerPrefs, refreshes
 * the countdown fields, and calls `onChangeTime`. The static getters read those shared fields for
 * the UI.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Globalization;
using Data;
using PriveLio;


public class HeartSystem : SingletonMonoBehaviour<HeartSystem>
{
    /// <summary>
    /// Seconds added to device UTC to approximate server time; stays zero until a fetch succeeds,
    /// so server time then equals device UTC.
    /// </summary>
    static double gapTotalSeconds;

    /// <summary>
    /// Set once a fetch succeeds; the regeneration loop checks it only while deciding whether to
    /// keep waiting at startup.
    /// </summary>
    static bool isSuccessServerTime = false;
    /// <summary>
    /// Invoked at the end of every pass of the regeneration loop, whether or not a heart was
    /// granted.
    /// </summary>
    public static Action onChangeTime = null;
    DateTime lastGetHeartTime = DateTime.UtcNow;
    DateTime serverDate = DateTime.UtcNow;
    /// <summary>
    /// Minutes needed to regenerate one heart.
    /// </summary>
    static int chargeMinutesTime = 30;
    /// <summary>
    /// Countdown to the next heart as "mm:ss", written by the regeneration loop.
    /// </summary>
    static string heartTime = string.Empty;
    /// <summary>
    /// The same countdown in seconds, used to extend the full-refill estimate.
    /// </summary>
    static int remainSecond;

    // Use this for initialization
    void Start()
    {
        // A level still marked in play at launch costs one heart if one is held, except on the
        // first session or with cheats enabled. The flag is cleared and saved so this happens once.
        if (!DataContainer<Root>.Data.tutorialdata.record.isFirstSession && DataContainer<Root>.Data.gamedata.record.isPlaying  && !Profile.IsEnableCheat )
		{
            if (Wallet.GetItemCount("heart") > 0)
            {
                Wallet.Use("heart", 1);
        	}
            DataContainer<Root>.Data.gamedata.record.isPlaying = false;
            DataContainer<Root>.Data.gamedata.SaveContext();
        }
        // Both coroutines start together; the regeneration loop waits briefly for this fetch
        // before its first pass.
        StartCoroutine(CoGetServerTime());
        StartCoroutine(CoSetHeartTime());
    }

    // Update is called once per frame
    void Update()
    {

    }

    public static string GetHeartCount()
    {
        // While infinity is active the count is hidden behind "--".
        if (IsInfinityHeart())
        {
            return "--";
        }
        return string.Format("{0}", Wallet.GetItemCount("heart"));
    }

    public static string GetHeartTime()
    {

        // During infinity the countdown shows time left until the stored end time instead of the
        // regeneration timer.
        if (IsInfinityHeart())
        {
            string date = PlayerPrefs.GetString("END_INFINITY_HEARTTIME", "NONE");
            DateTime enddate = DateTime.Parse(date, CultureInfo.InvariantCulture);

            var remain = (enddate - HeartSystem.GetServerTime());
            return string.Format("{0:00}:{1:00}:{2:00}", remain.Hours, remain.Minutes, remain.Seconds);
        }

        return IsMax() ? "MAX" : HeartSystem.heartTime;
    }

    public static bool IsAlarmMax()
    {
        // While a level is flagged as in play, one more heart (six) is needed for the alarm's
        // "max" state than otherwise.
        if (DataContainer<Root>.Data.gamedata.record.isPlaying)
        {
            return Wallet.GetItemCount("heart") >= 6;
        }

        return Wallet.GetItemCount("heart") >= 5;
    }

    public static DateTime GetHeartFullTime()
    {
        // Counts whole periods up to four hearts, or five while playing, then adds the partial
        // countdown; e.g. 2 hearts, not playing, 10:00 left gives now plus 60 minutes plus 600
        // seconds.
        int maxHeartCount = 4;
        if (DataContainer<Root>.Data.gamedata.record.isPlaying)
            maxHeartCount = 5;

        int remain = maxHeartCount - Wallet.GetItemCount("heart");
        // Uses local device time, not `GetServerTime`.
        var t = System.DateTime.Now.AddMinutes(remain * chargeMinutesTime);
        t = t.AddSeconds(remainSecond);
        return t;
    }

    public static bool IsInfinityHeart()
    {
        string date = PlayerPrefs.GetString("END_INFINITY_HEARTTIME", "NONE");
        // "NONE" is the sentinel for never having bought infinity.
        if (date.Equals("NONE"))
        {
            return false;
        }
        else
        {
            DateTime enddate = DateTime.Parse(date, CultureInfo.InvariantCulture);
            double remain = (enddate - HeartSystem.GetServerTime()).TotalSeconds;
            // An end time at or before server time counts as expired; the key is left in place.
            if (remain <= 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }

    public static bool IsMax()
    {
        return Wallet.GetItemCount("heart") >= 5;
    }
    public static DateTime GetServerTime()
    {
        return DateTime.UtcNow.AddSeconds(gapTotalSeconds);
    }

    public static void AddInfinityHeart(int min)
    {
        DateTime endtime;

        // An active window is extended from its current end; e.g. 10 minutes left plus `min` = 60
        // leaves 70 minutes.
        if (IsInfinityHeart())
        {
            string date = PlayerPrefs.GetString("END_INFINITY_HEARTTIME", "NONE");
            DateTime enddate = DateTime.Parse(date, CultureInfo.InvariantCulture);
            endtime = enddate.AddMinutes(min);
        }
        else
        {
            // An expired or missing window starts from current server time.
            endtime = GetServerTime();
            endtime = endtime.AddMinutes(min);
        }


        PlayerPrefs.SetString("END_INFINITY_HEARTTIME", endtime.ToString(CultureInfo.InvariantCulture));
        PlayerPrefs.Save();
    }


    IEnumerator CoGetServerTime()
    {
        var www = new WWW("http://api.timeserver.example/api/time.php");
        yield return www;

        if (www.error == null)
        {
            // The response body is expected as a 14-digit timestamp; the parsed value is treated
            // as UTC when computing the offset.
            string format = "yyyyMMddHHmmss";
			string nowTime = www.text;
            serverDate = DateTime.ParseExact(nowTime, format, null);

            // Positive when the server is ahead of the device; on error the previous offset is
            // kept.
            gapTotalSeconds = (serverDate - DateTime.UtcNow).TotalSeconds;
            isSuccessServerTime = true;
        }

    }

    IEnumerator CoSetHeartTime()
    {
        // Waits at most ten 0.01-second ticks for the fetch, then continues with whatever offset
        // is set.
        for (int i = 0; i < 10; i++)
        {
            if (isSuccessServerTime)
            {
                break;
            }
            yield return new WaitForSeconds(0.01f);
        }

        while (true)
        {
            if (Wallet.GetItemCount("heart") < 5)
            {
                // This local shadows the static field; it holds the saved charge start time, not
                // the display text.
                string heartTime = PlayerPrefs.GetString("SAVE_HEARTTIME", "NONE");
                if (heartTime.Equals("NONE"))
                {
                    // With no start saved, the current server time becomes the start of the charge
                    // period.
                    PlayerPrefs.SetString("SAVE_HEARTTIME", HeartSystem.GetServerTime().ToString(CultureInfo.InvariantCulture));
                    PlayerPrefs.Save();
                    heartTime = HeartSystem.GetServerTime().ToString(CultureInfo.InvariantCulture);
                }

                DateTime saveTime = DateTime.Parse(heartTime, CultureInfo.InvariantCulture);
                // The next heart is due one charge period after the saved start.
                saveTime = saveTime.AddMinutes(chargeMinutesTime);

                TimeSpan t = saveTime - HeartSystem.GetServerTime();

                if (t.TotalSeconds <= 0)
                {
                    // Catches up on periods missed while away; e.g. start 10:00, now 11:05, 2
                    // hearts: grants at 10:30 and 11:00, saves 11:00 as the start, leaving 25:00
                    // until 11:30.
                    while (t.TotalSeconds <= 0 && Wallet.GetItemCount("heart") < 5)
                    {
                        Wallet.Gain("heart", 1, null);
                        // Each granted heart moves the saved start forward by one period, so
                        // leftover time carries into the next heart.
                        PlayerPrefs.SetString("SAVE_HEARTTIME", saveTime.ToString(CultureInfo.InvariantCulture));
                        saveTime = saveTime.AddMinutes(chargeMinutesTime);
                        t = saveTime - HeartSystem.GetServerTime();
                    }

                    if (Wallet.GetItemCount("heart") >= 5)
                    {
                        // At five hearts no charge runs; clearing the key makes the next drop
                        // below five start a fresh period.
                        PlayerPrefs.SetString("SAVE_HEARTTIME", "NONE");
                    }

                    PlayerPrefs.Save();
                    Wallet.Save();
                }

                HeartSystem.heartTime = string.Format("{0:00}:{1:00}", t.Minutes, t.Seconds);
                remainSecond = (t.Minutes * 60) + t.Seconds;

            }
            else
            {
                // Clears a leftover start time whenever hearts are already at five or more.
                if (!PlayerPrefs.GetString("SAVE_HEARTTIME").Equals("NONE"))
                {
                    PlayerPrefs.SetString("SAVE_HEARTTIME", "NONE");
                    PlayerPrefs.Save();
                }
            }


            if (HeartSystem.onChangeTime != null)
            {
                HeartSystem.onChangeTime();
            }

            yield return new WaitForSeconds(1f);
        }
    }

    void OnApplicationPause(bool paused)
    {
        if (paused == false)
        {
            // Refetches the offset on resume, since device time may have changed while paused.
            StartCoroutine(CoGetServerTime());
        }
    }



}
