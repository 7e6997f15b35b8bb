/*
 * Maps eight named episodes to the level that unlocks each and to two sprite names, and answers
 * level-based questions by scanning the unlock thresholds. Every query walks the unlockLevel table
 * and compares a player's last level against each threshold, so the three dictionaries must share
 * the same keys.
 */
using System.Collections.Generic;
using UnityEngine;

public class Episode
{
    /// <summary>
    /// The thresholds rise in the listed order, and in the sprite lookups below a later match
    /// replaces an earlier one.
    /// </summary>
    public static Dictionary<string, int> unlockLevel = new Dictionary<string, int>() {
        {"Episode1", 0},
        {"Episode2", 20},
        {"Episode3", 50},
        {"Episode4", 80},
        {"Episode5", 120},
        {"Episode6", 160},
        {"Episode7", 200},
        {"Episode8", 280},
    };

    public static Dictionary<string, string> spriteName = new Dictionary<string, string>() {
        {"Episode1", "episode_01"},
        {"Episode2", "episode_02"},
        {"Episode3", "episode_03"},
        {"Episode4", "episode_04"},
        {"Episode5", "episode_05"},
        {"Episode6", "episode_06"},
        {"Episode7", "episode_07"},
        {"Episode8", "episode_08"},
    };

    public static Dictionary<string, string> playSpriteName = new Dictionary<string, string>() {
        {"Episode1", "playbg_01"},
        {"Episode2", "playbg_02"},
        {"Episode3", "playbg_03"},
        {"Episode4", "playbg_04"},
        {"Episode5", "playbg_05"},
        {"Episode6", "playbg_06"},
        {"Episode7", "playbg_07"},
        {"Episode8", "playbg_08"},
    };


    /// <summary>
    /// Keeps the sprite of the last threshold met during enumeration. With entries visited as
    /// listed, lastLevel 55 meets 0, 20 and 50 and yields episode_03. A negative level meets no
    /// threshold and returns an empty string.
    /// </summary>
    public static string GetSpriteName(int lastLevel)
    {
        string spriteName = string.Empty;
        foreach(KeyValuePair<string, int> pair in unlockLevel)
        {
            if(lastLevel >= unlockLevel[pair.Key])
            {
                spriteName = Episode.spriteName[pair.Key];
            }
        }

        return spriteName;
    }

    public static string GetPlaySpriteName(int lastLevel)
    {
        string spriteName = string.Empty;
        foreach (KeyValuePair<string, int> pair in unlockLevel)
        {
            if (lastLevel >= unlockLevel[pair.Key])
            {
                spriteName = playSpriteName[pair.Key];
            }
        }

        return spriteName;
    }

    /// <summary>
    /// Counts the thresholds met, so 55 gives 3 and 280 or more gives 8.
    /// </summary>
    public static int GetOpenLastIndex(int lastLevel)
    {
        int index = 0;
        foreach (KeyValuePair<string, int> pair in unlockLevel)
        {
            if (lastLevel >= unlockLevel[pair.Key])
            {
                index += 1;
            }
        }

        return index;
    }

    /// <summary>
    /// True only on an exact threshold: 20 returns true, 21 returns false, and 0 returns true for
    /// Episode1.
    /// </summary>
    public static bool IsEpisodeOpen(int lastLevel)
    {
        foreach (KeyValuePair<string, int> pair in unlockLevel)
        {
            if (lastLevel == unlockLevel[pair.Key])
            {
                return true;
            }
        }

        return false;
    }

}
