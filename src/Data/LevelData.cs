using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;

namespace Data
{
    /// <summary>
    /// One level as the editor writes it (cells indexed x * 9 + y), plus the player's record,
    /// which is saved apart and kept out of the level JSON.
    /// </summary>
    public class LevelData
    {
        public int stage;
        public string author;
        public int touchLimit;
        public int dynamicRate;
        /// <summary>
        /// Spawn weights of colours 1..6 (index colour - 1); easyRate replaces rate once
        /// record.failCount reaches dynamicRate.
        /// </summary>
        public int[] rate;
        public int[] easyRate;
        public CascadeInfo cascadeInfo;
        public MissionInfo[] missionInfo = new MissionInfo[0];
        public SpawnInfo[] spawnInfo;
        /// <summary>
        /// A new level has no missions and 81 empty cells (an EMPTY layer and no block), as the
        /// editor writes an empty cell, so it loads as a blank board.
        /// </summary>
        public BlockInfo[] blockInfo = Enumerable.Range(0, 81).Select(i => new BlockInfo()).ToArray();
        public LayerInfo[] layerInfo = Enumerable.Range(0, 81).Select(i => new LayerInfo((int)LayerType.EMPTY)).ToArray();

        /// <summary>
        /// The player's record of this stage, read from the level record file on first use, so
        /// every copy of a level (the shipped one, one the editor reads back) starts from what was
        /// saved; a stage never saved starts locked, except stage 0.
        /// </summary>
        [JsonIgnore]
        public LevelRecord record
        {
            get
            {
                if (savedRecord == null)
                {
                    Dictionary<string, LevelRecord> records = SaveFile.Load<Dictionary<string, LevelRecord>>(Root.LevelRecordFile);
                    if (records == null || !records.TryGetValue(stage.ToString(), out savedRecord) || savedRecord == null)
                    {
                        savedRecord = new LevelRecord { locked = stage != 0 };
                    }
                }
                return savedRecord;
            }
            set { savedRecord = value; }
        }
        LevelRecord savedRecord;

        /// <summary>
        /// Saves this level's record under its stage in the level record file.
        /// </summary>
        public void SaveContext()
        {
            Dictionary<string, LevelRecord> records = SaveFile.Load<Dictionary<string, LevelRecord>>(Root.LevelRecordFile) ?? new Dictionary<string, LevelRecord>();
            records[stage.ToString()] = record;
            SaveFile.Save(Root.LevelRecordFile, records);
        }
    }

    public class LevelRecord
    {
        public bool isClear;
        public bool locked = true;
        /// <summary>
        /// The level's item tutorial is still to be shown (spent on first entry).
        /// </summary>
        public bool isShowTutorial = true;
        public int failCount;
    }

    public class BlockInfo
    {
        public int blockType;
        public int blockColor;
        public int detailType;
        public int blockLife;

        public BlockInfo()
        {
        }

        public BlockInfo(int blockType, int detailType, int blockColor, int blockLife)
        {
            this.blockType = blockType;
            this.detailType = detailType;
            this.blockColor = blockColor;
            this.blockLife = blockLife;
        }
    }

    public class LayerInfo
    {
        public int layerType;
        public int layerLife;

        public LayerInfo()
        {
        }

        public LayerInfo(int layerType)
        {
            this.layerType = layerType;
        }
    }

    public class CascadeInfo
    {
        public bool isCascade;
        public int spawnRate;
        public int[] rate;
    }

    /// <summary>
    /// missionType 1 counts blocks (type = blockType), 2 counts layers (type = layerType).
    /// </summary>
    public class MissionInfo
    {
        public int missionType;
        public int type;
        public int blockColor;
        public int detailType;
        public int missionCount;
        public int blockLife;
    }

    public class SpawnInfo
    {
        public int blockType;
        public int detailType;
        public int blockColor;
        public int blockLife;
        public int max;
        public int min;
        public int spawnCount;
        public int interval;
        public int[] cols;
    }
}
