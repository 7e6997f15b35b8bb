/*
 * Tracks a seven-day daily reward cycle. The cycle start is kept in PlayerPrefs as a UTC time
 * string, and the claimed rewards are a list in the saved game data. GetDailyDate gives whole days
 * since the start, restarting the cycle when no start is stored or seven days have passed.
 * IsVaildDaily compares that day index with the number of claims, and GainDaily appends one claim,
 * so the count advances by one per claimed day.
 */
using System;
using System.Collections.Generic;
using BMCommon;
using Data;
using UnityEngine;

public static class GemDaily {

    const int DAILY_ALARM_HOUR = 20;

    public static void Init() {
        // Stored with the current culture's format; the Parse call below reads it back the same
        // way.
        PlayerPrefs.SetString("REWARD_START", DateTime.UtcNow.ToString());
        PlayerPrefs.Save();
        DataContainer.Data.gamedata.record.dailySystem.Clear();
        DataContainer.Data.gamedata.record.dailySystem = new List<DailySystem>();
        DataContainer.Data.gamedata.SaveContext();
    }

    public static bool IsVaildDaily()   {        
        if (DataContainer.Data.gamedata.record.dailySystem == null) {
            DataContainer.Data.gamedata.record.dailySystem = new List<DailySystem>();
        }

        int i = GetDailyDate();
        // E.g. day 2 with two claims is claimable, and day 2 with three claims was already claimed
        // today. Any other count, such as a missed day, falls through to Init, which restarts the
        // cycle at day 0 with no claims.
        if (i == DataContainer.Data.gamedata.record.dailySystem.Count) {
            return true;
        }
        else if (i == DataContainer.Data.gamedata.record.dailySystem.Count - 1) {
            return false;
        }
        Init();
        return true;
    }

    public static int GetDailyDate() {
        string currentDateTimeTxt = PlayerPrefs.GetString("REWARD_START", "NONE");
        if (currentDateTimeTxt.Equals("NONE")) {
            Init();
            return 0;
        }

        // Days truncates, so 1 day 23 hours counts as day 1.
        TimeSpan span = (DateTime.UtcNow - DateTime.Parse(currentDateTimeTxt));
        if (span.Days < 7) {
            return span.Days;
        } else {
            Init();
            return 0;
        }
    }

    public static void GainDaily(string itemId, int count) {
        DailySystem dailySystem = new DailySystem();
        dailySystem.itemId = itemId;
        dailySystem.itemCount = count;
        DataContainer.Data.gamedata.record.dailySystem.Add(dailySystem);
        // Saved at once so a claim survives an immediate quit.
        DataContainer.Data.gamedata.SaveContext();
        
    }
}
