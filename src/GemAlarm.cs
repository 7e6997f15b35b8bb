/*
 * Schedules local notification alarms. It first clears every registered alarm, then, only when the
 * notice option is on, registers six daily reminders and possibly one lives-full alarm. Each daily
 * reminder gets a different randomly drawn message and fires at 20:00 local time a set number of
 * days ahead. A repeated call replaces the earlier set rather than adding to it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BMCommon;
using Data;

public static class GemAlarm {
    const int DAILY_ALARM_HOUR = 20;
    public static void RegisterAlarm() {

        // Clearing before the option check means switching notices off also leaves nothing
        // pending.
        PriveLio.Alarm.AllUnregister();

        if (!DataContainer.Data.options.record.notice) {
            return;
        }

        string titleTxt = "Gem Blast";

        List<string> dailyMesageList = new List<string> {
            "Are you ready for the travel with Lilly?", "Play Gem Blast, and get your daily reward!",
            "Your daily reward is ready! Come and get!", "Don't forget to claim your daily reward!",
            "Play everyday, get more rewards!", "Magic Time! Come back and Play!", "Keep coming for free rewards!",
            "Lilly wants to see you. Come back and Play!", "Shiny gems are waiting for you!",
            "Amazing gems are ready to shine!"
        };
        // Six offsets against ten messages, so removing a message per offset never empties the
        // pool.
        List<int> days = new List<int> { 1, 2, 3, 4, 7, 14 };
        for (int i = 0; i < days.Count; ++i) {
            // The integer overload excludes the maximum, so the index is always valid for the
            // shrinking list.
            var index = UnityEngine.Random.Range(0, dailyMesageList.Count);
            PriveLio.Alarm.Register($"Daily{days[i]}", titleTxt, dailyMesageList[index], GetFireTickAfterDays(days[i]), false);
            // Removing the drawn message keeps the six reminders' texts distinct.
            dailyMesageList.RemoveAt(index);
        }

        if(!HeartSystem.IsAlarmMax() && !HeartSystem.IsInfinityHeart()) {
            PriveLio.Alarm.Register($"HeartAlarm", titleTxt, "Your lives are full! Come and play now!", HeartSystem.GetHeartFullTime(), false);
        }
    }

    /// <summary>
    /// The result is that many calendar days ahead at 20:00, ignoring the current time of day. For
    /// example, at 23:30 with days 1 it fires the next day at 20:00, about 20.5 hours later.
    /// </summary>
    static DateTime GetFireTickAfterDays(int days) {
        DateTime dt = DateTime.Now;
        dt = dt.AddDays(days);
        return new DateTime(dt.Year, dt.Month, dt.Day, DAILY_ALARM_HOUR, 0, 0);
    }

    public static void AllUnRegister() {
        PriveLio.Alarm.AllUnregister();
    }
}
