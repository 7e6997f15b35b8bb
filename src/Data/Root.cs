using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

namespace Data
{
    /// <summary>
    /// The game's data: the shipped levels, each with the player's record, and the saved
    /// contexts. Reached as DataContainer&lt;Root&gt;.Data, BMCommon.DataContainer.Data or
    /// Root.Data, all the same object.
    /// </summary>
    public class Root
    {
        public const string LevelRecordFile = "levelrecord.json";

        public LevelData[] levelData;
        public LevelData currentLevel;
        public RecordContext<GameRecord> gamedata = new RecordContext<GameRecord>("gamedata.json");
        public RecordContext<TutorialRecord> tutorialdata = new RecordContext<TutorialRecord>("tutorialdata.json");
        public RecordContext<OptionsRecord> options = new RecordContext<OptionsRecord>("options.json");

        public static Root Data
        {
            get { return DataContainer<Root>.Data; }
        }

        /// <summary>
        /// Loads the merged level file from Resources "Data/text/{postfix}/levelData"; each level
        /// reads its saved record on first use.
        /// </summary>
        public Root()
        {
            string postfix = DataContainer<Root>.GetPostfix();
            string path = "Data/text/" + (string.IsNullOrEmpty(postfix) ? "MASTER" : postfix) + "/levelData";
            TextAsset asset = Resources.Load<TextAsset>(path);
            if (asset != null)
            {
                levelData = JsonReader.Deserialize<LevelData[]>(asset.text);
            }
            if (levelData == null)
            {
                Debug.LogError("Level data missing: " + path);
                levelData = new LevelData[0];
            }
        }

        /// <summary>
        /// Index of the next level to play: the first one not cleared, or -1 when all are cleared
        /// (callers read a negative level as none left).
        /// </summary>
        public int LastLevel()
        {
            for (int i = 0; i < levelData.Length; i++)
            {
                if (!levelData[i].record.isClear)
                {
                    return i;
                }
            }
            return -1;
        }
    }

    /// <summary>
    /// A saved record and the file it lives in.
    /// </summary>
    public class RecordContext<T> where T : class, new()
    {
        readonly string file;

        public T record;

        public RecordContext(string file)
        {
            this.file = file;
            record = SaveFile.Load<T>(file) ?? new T();
        }

        public void SaveContext()
        {
            SaveFile.Save(file, record);
        }
    }

    public class GameRecord
    {
        /// <summary>
        /// Crown Rush level 0..3.
        /// </summary>
        public int crownLevel;
        public bool isPlaying;
        public bool isLastLevelPlay;
        public bool isCrownUnlock;
        public List<PostSystem> postSystem = new List<PostSystem>();
        public List<DailySystem> dailySystem = new List<DailySystem>();
        public GemHuntRecord gemHunt = new GemHuntRecord();
        public int treasureCount;
        public int firerocketCount;
        public int cubeCount;
        public int bombCount;
    }

    public class GemHuntRecord
    {
        public int clearCount;
        public bool isRecive;
        public string date;
    }

    public class TutorialRecord
    {
        public bool isFirstSession = true;
        public bool isReviewed;
        public bool isFirstHeartZero = true;
        public bool isUnlockHammer;
        public bool isUnlockFirerocketRow;
        public bool isUnlockFirerocketCol;
        public bool isUnlockCrystalCube;
        public bool isUnlockBrush;
        public int ratePopupCount;
    }

    public class OptionsRecord
    {
        public bool bgm = true;
        public bool sfx = true;
        public bool notice = true;
    }

    /// <summary>
    /// A mail item waiting in the post box.
    /// </summary>
    public class PostSystem
    {
        public string itemId;
        public int itemCount;
        public string message;
    }

    /// <summary>
    /// One day's reward of the daily cycle.
    /// </summary>
    public class DailySystem
    {
        public string itemId;
        public int itemCount;
    }

    public static class DwattLogEvent
    {
        /// <summary>
        /// The level's name in analytics events, e.g. "Level_1" for stage 0.
        /// </summary>
        public static string Log(LevelData level)
        {
            return "Level_" + (level.stage + 1);
        }
    }
}
