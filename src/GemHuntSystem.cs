/*
 * Runs an event that is active from Monday to Saturday UTC in two-day periods once level 27 is
 * cleared. A coroutine ticks every second. It resets the saved progress when a new period begins
 * and refreshes the static countdown and validity flag that the getters read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using SerializableObject = System.Collections.Generic.Dictionary<string, object>;

public class GemHuntSystem : SingletonMonoBehaviour<GemHuntSystem>
{
    public static Action onChangeTime;
    public static Action onChangeCount;
    static string time = string.Empty;
    static bool isValid = false;
    /// <summary>
    /// A 1-based level number, so its record is read at index 26.
    /// </summary>
    int levelCondition = 27;

    void Start()
    {
        StartCoroutine(CoSetGemHuntTime());
    }

    private IEnumerator CoSetGemHuntTime()
    {
        while (true)
        {
            int week = (int)DateTime.UtcNow.DayOfWeek;
            // DayOfWeek runs from Sunday at 0 to Saturday at 6, so Sunday turns the event off.
            if (week >= 1 && week <= 6 && Data.Root.Data.levelData.Length > levelCondition && Data.Root.Data.levelData[levelCondition - 1].record.isClear)
            {
                // Even days step back one day, so periods start on Monday, Wednesday and Friday,
                // and a Tuesday maps to its Monday.
                int indexDate = week % 2 == 0 ? -1 : 0;
                DateTime date = DateTime.UtcNow.AddDays(indexDate);
                date = new DateTime(date.Year, date.Month, date.Day);

                // Each new period start differs from the saved string, so progress resets once per
                // period.
                if (date.ToString() != Data.Root.Data.gamedata.record.gemHunt.date)
                {
                    Data.Root.Data.gamedata.record.gemHunt.clearCount = 0;
                    Data.Root.Data.gamedata.record.gemHunt.isRecive = false;
                    Data.Root.Data.gamedata.record.gemHunt.date = date.ToString();

                    Data.Root.Data.gamedata.SaveContext();

                    if (onChangeCount != null) onChangeCount();

                }


                if (Data.Root.Data.gamedata.record.gemHunt.isRecive)
                {
                    isValid = false;
                }
                else
                {
                    // A period ends two days after its midnight start, so at 10:00 on Tuesday the
                    // countdown reads 14:00:00.
                    DateTime daydate = date.AddDays(2);
                    TimeSpan due = daydate - DateTime.UtcNow;
                    time = string.Format("{0:00}:{1:00}:{2:00}", (int)due.TotalHours, due.Minutes, due.Seconds);
                    isValid = true;
                }
            }
            else
            {
                // time is not cleared here, so it keeps its last value while the event is invalid.
                isValid = false;
            }

            if (onChangeTime != null) onChangeTime();

            yield return new WaitForSeconds(1f);
        }
    }

    public static string GetGemHuntTime()
    {
        return time;
    }

    public static bool IsVaildGemHunt()
    {
        return isValid;
    }

    public static void AddCount(int count = 1)
    {
        Data.Root.Data.gamedata.record.gemHunt.clearCount += count;
        Data.Root.Data.gamedata.SaveContext();

        if (onChangeCount != null) onChangeCount();
    }

    public static void RewardRecive()
    {
        Data.Root.Data.gamedata.record.gemHunt.isRecive = true;
        Data.Root.Data.gamedata.SaveContext();

        if (onChangeCount != null) onChangeCount();
    }
}
