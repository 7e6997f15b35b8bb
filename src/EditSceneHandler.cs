/*
 * Runs a level editor scene: the edit control holds a 9 by 9 board of blocks and layers, and the
 * conditions object holds the level settings and raises the editor's events. Each level is stored
 * as a numbered JSON text file, 0.txt, 1.txt and so on, under Assets/Data/text or a postfix
 * subfolder of it. The UI shows levels counting from 1, so index n on screen is file n-1. Entering
 * the scene sizes the grid, resets the brush, subscribes to the conditions' events and loads the
 * current level, and leaving the scene unsubscribes. Saving builds a LevelData snapshot from the
 * conditions and the board, checks it and writes the file, and the brush buttons choose what the
 * edit control places next. AutoMission tallies the board's collectable pieces to fill the mission
 * slots.
 */
using JsonFx.Json;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;


#region edit logic
/// <summary>
/// Implements IGameScene through OnEnterScene and OnLeaveScene; the other handlers run from the
/// conditions' events, from key polling in Update or from button callbacks.
/// </summary>
public class EditSceneHandler : MonoBehaviour, IGameScene, IHandlerBase
{
    [SerializeField] Camera cam;
    [SerializeField] GameObject curtain;
    public Camera camera;
    public TMPro.TextMeshPro levelText;
    
    /// <summary>
    /// Owns the board: grid.Layers and grid.Blocks are indexed [col, row], GetLevel reads them and
    /// LevelLoad fills them.
    /// </summary>
    public EditCtrl editCtrl;
    /// <summary>
    /// Holds the editable level settings (rates, cascade, missions, spawns, touch limit), the
    /// 1-based levelIndex and the file count levelLength, and raises the events that OnEnterScene
    /// subscribes to.
    /// </summary>
    public EditLevelConditions conditions;
    /// <summary>
    /// Brush block: the OnClick handlers fill its info and hand it to editCtrl.SetBlock, so it
    /// decides what the next placed block is.
    /// </summary>
    public BlockHandler currentBlock;
    /// <summary>
    /// Brush layer, set the same way as currentBlock and handed to editCtrl.SetLayer.
    /// </summary>
    public LayerHandler currentLayer;    
    public TMPro.TextMeshPro setText;
    /// <summary>
    /// Last level read by LevelSelect. LoadLevel copies it into the editor, and the A key passes it
    /// to the play scene.
    /// </summary>
    Data.LevelData level = null;

    /// <summary>
    /// Lives for the adjustable brushes; each Plus/Minus pair keeps its own range: brooch 3 to 4,
    /// golden rose 0 to 1, hat 0 to 2, harp 0 to 3, potion 8 to 9, bubble potion 3 to 4, big owl
    /// candle 0 to 2. Fields without an initialiser start at 0.
    /// </summary>
    int broochLife = 3;
    int goldenRoseLife = 1;
    int hatLife = 2;
    int harpLife = 3;
    int potionLife = 8;
    int colorpotion2Life = 3;
    int owlcandleBigLife = 2;
    /// <summary>
    /// Owl candle, luggage, butterfly, mandrake and cage stay within 0 to 1, and tile within 0 to
    /// 4, through their Plus/Minus handlers.
    /// </summary>
    int owlcandleLife;
	int tileLife;
	int luggageLife;
    int butterflyLife;
    int mandrakeLife;
    int cageLife;

    /// <summary>
    /// Honey and empty honey lives stay within 0 to 4.
    /// </summary>
    int honeyLife;    
    int honeyemptyLife;
   
    /// <summary>
    /// Seconds since the last key action; every key branch needs more than 0.1 s, so holding a key
    /// repeats about ten times a second.
    /// </summary>
    float time;
    private void Update()
    {
        // Time.deltaTime is added every frame, so the debounce counts real time, not frames.
        time += Time.deltaTime;

		// A saves the shown level to its file (index minus 1), reads it back from that file and
		// starts play with it. For example, levelIndex 5 writes 4.txt and reloads "4". If the
		// check in Save fails, nothing is written and the scene stays.
		if (Input.GetKey(KeyCode.A) && time > 0.1f)
		{
			if (Save(conditions.levelIndex - 1, "update"))
			{
				// The count is read again before LevelSelect so that conditions.levelLength
				// matches the files on disk after the write.
				LoadLevelLength();
                LevelSelect(conditions.levelIndex - 1);
                DataContainer<Data.Root>.Data.currentLevel = level;
                // In easy-rate mode the record's failCount is preset to the level's dynamicRate,
                // otherwise to 0, before the play scene opens.
                if (conditions.isEasyRate)
                {
                    DataContainer<Data.Root>.Data.currentLevel.record.failCount = DataContainer<Data.Root>.Data.currentLevel.dynamicRate;
                }
                else
                {
                    DataContainer<Data.Root>.Data.currentLevel.record.failCount = 0;
                }
                // The flag array is three false values, since a new bool array starts with every
                // element false.
                Scene.ChangeTo("PlayScene", new bool[3]);
            }
            // Setting time to -1 instead of 0 makes the next A press wait 1.1 seconds, whether or
            // not the save succeeded.
            time = -1f;
        }
        if (Input.GetKey(KeyCode.Z) && time > 0.1f)
        {
            // Z steps the shown index down to 1 at the lowest. It changes only the index; the
            // board is not reloaded here.
            if (conditions.levelIndex > 1)
            {
                conditions.levelIndex--;
                time = 0f;
            }
        }
        if (Input.GetKey(KeyCode.X) && time > 0.1f)
        {
            // X steps up while the 1-based index is below the file count, so with 10 files the
            // highest index is 10, which is file 9.txt.
            if (conditions.levelLength > conditions.levelIndex)
            {
                conditions.levelIndex++;
                time = 0f;
            }
        }
        if (Input.GetKey(KeyCode.H) && time > 0.1f)
        {
            // H and P pass straight to the edit control and share the same debounce.
            editCtrl.InitChangeDepth();
            time = 0f;
        }
        if (Input.GetKey(KeyCode.P) && time > 0.1f)
        {
            editCtrl.ShowPoint();
            time = 0f;
        }
    }

    #region IGameScene
    public void DoDataExchange()
    {
    }
    public void OnEnterScene(object param)
    {
        // Hides the set label before anything else runs.
        SettingDataSetLabel();
        SingletonMonoBehaviour<Director>.Instance.isEdit = true;
        time = 0f;
        // The grid must be 9 by 9 before editCtrl.Init and the first load, because GetLevel stores
        // cells at col * height + row in fixed 81-entry arrays and CheckVaild reads them the same
        // way.
        Coordinate.width = 9;
        Coordinate.height = 9;
        Coordinate.sizeX = 1f;
        Coordinate.sizeY = 1f;

        // The brush block's parent is this object; every brush SetData call passes
        // currentBlock.parent.gameObject as its first argument.
        currentBlock.parent = gameObject;
        // The brush starts as an empty block (NONE, RANDOM colour, no item, life 0) and an empty
        // NONE layer, and that layer is sent to the edit control at once.
        currentBlock.info = new Data.BlockInfo();
        currentBlock.info.blockType = (int)BlockType.NONE;
        currentBlock.info.blockColor = (int)ColorType.RANDOM;
        currentBlock.info.detailType = (int)ItemType.ITEM_NONE;
        currentBlock.info.blockLife = 0;

        currentLayer.info = new Data.LayerInfo();
        currentLayer.info.layerType = (int)LayerType.NONE;
        currentLayer.info.layerLife = 0;
        editCtrl.SetLayer(currentLayer.info);

        // Each handler subscribed here is removed in OnLeaveScene; the two lists must stay in
        // step, or a left scene's handlers stay attached to the conditions' events.
        conditions.OnLevelLoad += this.OnLevelLoad;
        conditions.OnDeleteLevel += this.OnDeleteLevel;
        conditions.OnChangeLevel += this.OnChangeLevel;
        conditions.OnNew += this.OnNew;
        conditions.OnAdd += this.OnAdd;
        conditions.OnSplit += this.OnSplit;
        conditions.OnMerge += this.OnMerge;
        conditions.OnSaveLevel += this.OnSaveLevel;
        conditions.OnAutoMission += this.OnAutoMission;
        conditions.OnAllLevelCheckMission += this.OnAllLevelCheckMission;
        conditions.OnLevelCheckMission += this.OnLevelCheckMission;

        // The board is initialised first, then the file count is read, so that OnLevelLoad's range
        // check uses the current count.
        editCtrl.Init();
        LoadLevelLength();
        OnLevelLoad(conditions.levelIndex);
    }
    public void OnLeaveScene()
    {
        // Mirrors the subscriptions in OnEnterScene one for one, then deletes the edit control's
        // board.
        conditions.OnLevelLoad -= this.OnLevelLoad;
        conditions.OnDeleteLevel -= this.OnDeleteLevel;
        conditions.OnChangeLevel -= this.OnChangeLevel;
        conditions.OnNew -= this.OnNew;
        conditions.OnAdd -= this.OnAdd;
        conditions.OnSplit -= this.OnSplit;
        conditions.OnMerge -= this.OnMerge;
        conditions.OnSaveLevel -= this.OnSaveLevel;
        conditions.OnAutoMission -= this.OnAutoMission;
        conditions.OnAllLevelCheckMission -= this.OnAllLevelCheckMission;
        conditions.OnLevelCheckMission -= this.OnLevelCheckMission;

        editCtrl.Delete();
    }
    #endregion
    #region Setting Data
    void OnClickSetLabel()
    {
        SettingDataSetLabel();
    }
    void SettingDataSetLabel()
    {
        // Only hides setText; OnClickSetLabel reaches the same code.
        setText.gameObject.SetActive(false);
    }
    /// <summary>
    /// Counts levels as the number of files in an unbroken run from 0.txt. For example, with 0.txt,
    /// 1.txt and 2.txt present and 3.txt missing the count is 3, even if 5.txt exists.
    /// </summary>
    void LoadLevelLength()
    {
        int result = 0;
		string postfix = string.Empty;
		// A non-empty postfix from the data container selects a subfolder; an empty one uses the
		// base folder.
		if (!string.IsNullOrEmpty(DataContainer<Data.Root>.GetPostfix()))
		{
			postfix = DataContainer<Data.Root>.GetPostfix() + "/";
		}
		// The loop has no bound and stops at the first index with no file.
		for (int i = 0; ; i++)
        {
            var fileInfo = new FileInfo("Assets/Data/text/" + postfix + "/" + i + ".txt");
            if (fileInfo.Exists) continue;
            result = i;
            break;
        }                     
        conditions.levelLength = result;
    }
    /// <summary>
    /// Clears the board and all conditions; LoadLevel, OnNew and OnAdd call it before they fill or
    /// save.
    /// </summary>
    void Init()
    {
        editCtrl.Init();
        conditions.Init();        
    }
    void InitFull()
    {
        editCtrl.InitFull();
    }    
    /// <summary>
    /// Copies the level last read by LevelSelect into the board and the conditions, so LevelSelect
    /// must have run first. Init runs at the start, so a field the file leaves null keeps whatever
    /// conditions.Init set.
    /// </summary>
    void LoadLevel()
    {
        Init();
        levelText.text = conditions.levelIndex + string.Empty;
        editCtrl.LevelLoad(level);

        conditions.author = level.author;
        conditions.touch = level.touchLimit;
        conditions.dynamicRate = level.dynamicRate;
        // The six colour slots are read at ColorType value minus 1, so a colour whose value is v
        // sits in slot v-1; GetLevel writes with the same mapping.
        if (level.rate != null)
        {
            conditions.rate.blue = level.rate[(int)ColorType.BLUE - 1];
            conditions.rate.red = level.rate[(int)ColorType.RED - 1];
            conditions.rate.pink = level.rate[(int)ColorType.PINK - 1];
            conditions.rate.yellow = level.rate[(int)ColorType.YELLOW - 1];
            conditions.rate.green = level.rate[(int)ColorType.GREEN - 1];
            conditions.rate.orange = level.rate[(int)ColorType.ORANGE - 1];
        }
        if (level.easyRate != null)
        {
            conditions.easyRate.blue = level.easyRate[(int)ColorType.BLUE - 1];
            conditions.easyRate.red = level.easyRate[(int)ColorType.RED - 1];
            conditions.easyRate.pink = level.easyRate[(int)ColorType.PINK - 1];
            conditions.easyRate.yellow = level.easyRate[(int)ColorType.YELLOW - 1];
            conditions.easyRate.green = level.easyRate[(int)ColorType.GREEN - 1];
            conditions.easyRate.orange = level.easyRate[(int)ColorType.ORANGE - 1];
        }
        // The cascade flag, spawn rate and its six colour rates are copied only when the file has
        // cascadeInfo.
        if (level.cascadeInfo != null)
        {
            conditions.cascase.isCascade = level.cascadeInfo.isCascade;
            conditions.cascase.spawnRate = level.cascadeInfo.spawnRate;
            conditions.cascase.blue = level.cascadeInfo.rate[(int)ColorType.BLUE - 1];
            conditions.cascase.red = level.cascadeInfo.rate[(int)ColorType.RED - 1];
            conditions.cascase.pink = level.cascadeInfo.rate[(int)ColorType.PINK - 1];
            conditions.cascase.yellow = level.cascadeInfo.rate[(int)ColorType.YELLOW - 1];
            conditions.cascase.green = level.cascadeInfo.rate[(int)ColorType.GREEN - 1];
            conditions.cascase.orange = level.cascadeInfo.rate[(int)ColorType.ORANGE - 1];
        }
        // Fills every mission slot. Slots past the file's missions become empty ones with
        // missionType 0, and GetLevel treats type 0 as the end of the mission list.
        for (int i = 0; i < conditions.mission.Length; i++)
        {
            if (level.missionInfo.Length > i)
            {
                conditions.mission[i].missionType = level.missionInfo[i].missionType;
                conditions.mission[i].type = level.missionInfo[i].type;
                conditions.mission[i].blockColor = level.missionInfo[i].blockColor;
                conditions.mission[i].detailType = level.missionInfo[i].detailType;
                conditions.mission[i].missionCount = level.missionInfo[i].missionCount;
                conditions.mission[i].blockLife = level.missionInfo[i].blockLife;
            }
            else
            {
                conditions.mission[i].missionType = 0;
                conditions.mission[i].type = (int)BlockType.NONE;
                conditions.mission[i].blockColor = (int)ColorType.RANDOM;
                conditions.mission[i].detailType = (int)ItemType.ITEM_NONE;
                conditions.mission[i].blockLife = 0;
            }
        }
        // The spawn list is always rebuilt, so a level without spawnInfo leaves an empty list
        // rather than the previous level's spawns.
        conditions.spawn = new List<SpawnConditions>();
        if (level.spawnInfo != null)
        {
            for (int i = 0; i < level.spawnInfo.Length; i++)
            {
                var spawnCondition = new SpawnConditions();
                spawnCondition.blockType = level.spawnInfo[i].blockType;
                spawnCondition.detailType = level.spawnInfo[i].detailType;
                spawnCondition.blockColor = level.spawnInfo[i].blockColor;
                spawnCondition.blockLife = level.spawnInfo[i].blockLife;
                spawnCondition.max = level.spawnInfo[i].max;
                spawnCondition.min = level.spawnInfo[i].min;
                spawnCondition.spawnCount = level.spawnInfo[i].spawnCount;
                spawnCondition.interval = level.spawnInfo[i].interval;
                // Columns are copied into a new list so that edits to the conditions do not reach
                // the loaded level's array.
                spawnCondition.cols = new List<int>();
                for (int j = 0; j < level.spawnInfo[i].cols.Length; j++)
                {
                    spawnCondition.cols.Add(level.spawnInfo[i].cols[j]);
                }
                conditions.spawn.Add(spawnCondition);
            }
        }
        // When the edit control reports a new level after LevelLoad, the full board reset runs as
        // the last step.
        if (editCtrl.IsNewLevel())
        {
            InitFull();
        }
    }

    /// <summary>
    /// Takes the 1-based index from the UI. For example, with 3 files index 4 gives 3 &gt;= 3 and
    /// returns with no change, and index 3 loads file "2".
    /// </summary>
    void OnLevelLoad(int index)
    {
        if(index - 1 >= conditions.levelLength)
        {
            return;
        }
        LevelSelect(index - 1);
        LoadLevel();
    }
    /// <summary>
    /// Takes a 0-based file number and always sets level: to the parsed file, or to an empty
    /// LevelData when the file is not found. Other exceptions pass to the caller.
    /// </summary>
    void LevelSelect(int index)
    {
        string resultText = null;
        Data.LevelData resultData = null;
        try
        {
			// The JSON file system is set to a ResourceFileSystem only when none is installed yet,
			// so one already set elsewhere is kept.
			if (!JsonFileSystem.HasVaileFileSystem())
			{
				JsonFileSystem.SetFileSystem(new ResourceFileSystem());
			}
			// The name read is only the number as text, such as "4"; the installed file system
			// resolves it to a file.
			resultText = JsonFileSystem.Read(string.Empty + index);
            resultData = JsonReader.Deserialize<Data.LevelData>(resultText);
        }
        catch (FileNotFoundException e)
        {
            Debug.Log(e);
            resultData = new Data.LevelData();
        }
        level = resultData;
    }
    void OnDeleteLevel(int index)
    {
    }
    /// <summary>
    /// Clears the editor, then writes that empty level as a new file without the CheckVaild test,
    /// since isNewLevel skips it. levelIndex is then set to the new count, which shows the last
    /// file: with 3 files before, it becomes 4 and loads file "3".
    /// </summary>
    void OnNew(int index)
    {
        Init();
        if (Save(index, "add", true))
        {
            LoadLevelLength();
            conditions.levelIndex = conditions.levelLength;
            LevelSelect(conditions.levelIndex - 1);
            LoadLevel();
        }
    }

    /// <summary>
    /// Clears the editor and inserts an empty level at the 0-based index, moving later files up one
    /// number, then loads the new file. conditions.levelIndex is not changed here.
    /// </summary>
    void OnAdd(int index)
    {
        Init();
        if (Save(index, "insert", true))
        {
            LoadLevelLength();
            LevelSelect(index);
            LoadLevel();
        }
    }

    /// <summary>
    /// With no files yet, the level is written as an add and file 0 is loaded; otherwise the file
    /// at the given 0-based index is overwritten and loaded again. In both cases nothing is
    /// reloaded if Save's check fails.
    /// </summary>
    void OnSaveLevel(int index)
    {
        if (conditions.levelLength == 0)
        {
            if (Save(index, "add"))
            {
                LoadLevelLength();
                LevelSelect(0);
                LoadLevel();
            }
        }
        else
        {
            if (Save(index, "update"))
            {
                LoadLevelLength();
                LevelSelect(index);
                LoadLevel();
            }
        }
    }
    /// <summary>
    /// Builds the level from the editor, checks it unless isNewLevel is set, and writes it as
    /// index.txt. The type "insert" first shifts files up; any other type only creates or
    /// overwrites the file. Returns false only when the check fails.
    /// </summary>
    bool Save(int index, string type, bool isNewLevel = false)
    {
        var saveLevel = GetLevel();
        if (!isNewLevel && !CheckVaild(saveLevel, true))
        {
            return false;
        }
        saveLevel.author = conditions.author;
        // stage records the 0-based file number the level is saved under.
        saveLevel.stage = index;        
        string serializedText = JsonWriter.Serialize(saveLevel);

        string postfix = string.Empty;
        if (!string.IsNullOrEmpty(DataContainer<Data.Root>.GetPostfix()))
        {
            postfix = DataContainer<Data.Root>.GetPostfix() + "/";
        }
        // The shift runs from the top file down so that each move targets a name that is already
        // free. For example, with 3 files and an insert at 1, 2.txt becomes 3.txt, then 1.txt
        // becomes 2.txt, and the new level is written as 1.txt.
        if (type.Equals("insert"))
        {
            for (int i = conditions.levelLength - 1; i >= index; i--)
            {
                File.Move("Assets/Data/text/" + postfix + "/" + i + ".txt", "Assets/Data/text/" + postfix + "/" + (i + 1) + ".txt");
            }
        }
        // File.WriteAllText replaces any existing file, which is how "update" overwrites the
        // current level.
        File.WriteAllText("Assets/Data/text/" + postfix + "/" + index + ".txt", serializedText);
        return true;
    }
    /// <summary>
    /// Deletes index.txt and moves every later file down one number. For example, with 4 files,
    /// deleting 1 moves 2.txt to 1.txt and 3.txt to 2.txt. Nothing happens if the file is absent,
    /// and an IOException on delete returns before any move. conditions.levelLength is not
    /// recounted here.
    /// </summary>
    public void DeleteLevel(int index)
    {
        string postfix = string.Empty;
        if (!string.IsNullOrEmpty(DataContainer<Data.Root>.GetPostfix()))
        {
            postfix = DataContainer<Data.Root>.GetPostfix() + "/";
        }
        if (File.Exists("Assets/Data/text/" + postfix + "/" + index + ".txt"))
        {
            try
            {
                File.Delete("Assets/Data/text/" + postfix + "/" + index + ".txt");
            }
            catch (IOException)
            {
                return;
            }
            for (int i = index + 1; i < conditions.levelLength; i++)
            {
                File.Move("Assets/Data/text/" + postfix + "/" + i + ".txt", "Assets/Data/text/" + postfix + "/" + (i - 1) + ".txt");
            }
        }
    }
    void OnChangeLevel(int index, int index2)
    {
    }

    /// <summary>
    /// Swaps two level files through a temp.txt name in three moves. Both files must exist and no
    /// temp.txt may be present, since File.Move throws when its source is missing or its
    /// destination exists.
    /// </summary>
    public void ChangeLevel(int index1, int index2)
    {
        string postfix = string.Empty;
        if (!string.IsNullOrEmpty(DataContainer<Data.Root>.GetPostfix()))
        {
            postfix = DataContainer<Data.Root>.GetPostfix() + "/";
        }
        File.Move("Assets/Data/text/" + postfix + "/" + index1 + ".txt", "Assets/Data/text/" + postfix + "/" + "temp.txt");
        File.Move("Assets/Data/text/" + postfix + "/" + index2 + ".txt", "Assets/Data/text/" + postfix + "/" + index1 + ".txt");
        File.Move("Assets/Data/text/" + postfix + "/" + "temp.txt", "Assets/Data/text/" + postfix + "/" + index2 + ".txt");
    }

    /// <summary>
    /// Reads the merged "levelData" entry that OnMerge writes, as an array of levels, through
    /// whatever JSON file system is installed. A missing file gives an empty list.
    /// </summary>
    List<Data.LevelData> GetLevels()
    {
        string resultText = null;
        try
        {
            resultText = JsonFileSystem.Read("levelData");
            Data.LevelData[] resultLevel = JsonReader.Deserialize<Data.LevelData[]>(resultText);
            return resultLevel.ToList();
        }
        catch (FileNotFoundException e)
        {
            Debug.Log(e);
            return new List<Data.LevelData>();
        }
    }
    /// <summary>
    /// Builds a new LevelData from the conditions and the board, with fresh arrays throughout, so
    /// the result shares no arrays with the editor.
    /// </summary>
    Data.LevelData GetLevel()
    {
        Data.LevelData level = new Data.LevelData();
        level.author = conditions.author;
        level.touchLimit = conditions.touch;
        level.dynamicRate = conditions.dynamicRate;
        level.rate = new int[6];
        level.rate[(int)ColorType.BLUE - 1] = conditions.rate.blue;
        level.rate[(int)ColorType.RED - 1] = conditions.rate.red;
        level.rate[(int)ColorType.PINK - 1] = conditions.rate.pink;
        level.rate[(int)ColorType.YELLOW - 1] = conditions.rate.yellow;
        level.rate[(int)ColorType.GREEN - 1] = conditions.rate.green;
        level.rate[(int)ColorType.ORANGE - 1] = conditions.rate.orange;
        level.easyRate = new int[6];
        level.easyRate[(int)ColorType.BLUE - 1] = conditions.easyRate.blue;
        level.easyRate[(int)ColorType.RED - 1] = conditions.easyRate.red;
        level.easyRate[(int)ColorType.PINK - 1] = conditions.easyRate.pink;
        level.easyRate[(int)ColorType.YELLOW - 1] = conditions.easyRate.yellow;
        level.easyRate[(int)ColorType.GREEN - 1] = conditions.easyRate.green;
        level.easyRate[(int)ColorType.ORANGE - 1] = conditions.easyRate.orange;
        level.cascadeInfo = new Data.CascadeInfo();
        level.cascadeInfo.isCascade = conditions.cascase.isCascade;
        level.cascadeInfo.spawnRate = conditions.cascase.spawnRate;
        level.cascadeInfo.rate = new int[6];
        level.cascadeInfo.rate[(int)ColorType.BLUE - 1] = conditions.cascase.blue;
        level.cascadeInfo.rate[(int)ColorType.RED - 1] = conditions.cascase.red;
        level.cascadeInfo.rate[(int)ColorType.PINK - 1] = conditions.cascase.pink;
        level.cascadeInfo.rate[(int)ColorType.YELLOW - 1] = conditions.cascase.yellow;
        level.cascadeInfo.rate[(int)ColorType.GREEN - 1] = conditions.cascase.green;
        level.cascadeInfo.rate[(int)ColorType.ORANGE - 1] = conditions.cascase.orange;
        // The mission count is the position of the first slot whose missionType is 0, and later
        // slots are dropped. For example, types 1, 2, 0, 1 save two missions.
        int count = 0;
        for (count = 0; count < conditions.mission.Length; count++)
        {
            if (conditions.mission[count].missionType == 0)
            {
                break;
            }
        }
        level.missionInfo = new Data.MissionInfo[count];
        for (int i = 0; i < count; i++)
        {
            level.missionInfo[i] = new Data.MissionInfo();
            level.missionInfo[i].missionType = conditions.mission[i].missionType;
            level.missionInfo[i].type = conditions.mission[i].type;
            level.missionInfo[i].blockColor = conditions.mission[i].blockColor;
            level.missionInfo[i].detailType = conditions.mission[i].detailType;
            level.missionInfo[i].missionCount = conditions.mission[i].missionCount;
            level.missionInfo[i].blockLife = conditions.mission[i].blockLife;
        }
        // spawnInfo stays null when there are no spawn conditions; LoadLevel reads null as no
        // spawns.
        if (conditions.spawn.Count > 0)
        {            
            level.spawnInfo = new Data.SpawnInfo[conditions.spawn.Count];
            for (int i = 0; i < level.spawnInfo.Length; i++)
            {
                level.spawnInfo[i] = new Data.SpawnInfo();
                level.spawnInfo[i].blockType = conditions.spawn[i].blockType;
                level.spawnInfo[i].detailType = conditions.spawn[i].detailType;
                level.spawnInfo[i].blockColor = conditions.spawn[i].blockColor;
                level.spawnInfo[i].blockLife = conditions.spawn[i].blockLife;
                level.spawnInfo[i].max = conditions.spawn[i].max;
                level.spawnInfo[i].min = conditions.spawn[i].min;
                level.spawnInfo[i].spawnCount = conditions.spawn[i].spawnCount;
                level.spawnInfo[i].interval = conditions.spawn[i].interval;
                level.spawnInfo[i].cols = new int[conditions.spawn[i].cols.Count];
                for (int j = 0; j < level.spawnInfo[i].cols.Length; j++)
                {
                    level.spawnInfo[i].cols[j] = conditions.spawn[i].cols[j];
                }
            }
        }

        // 81 cells matches the 9 by 9 grid set in OnEnterScene; a larger Coordinate would index
        // past these arrays.
        level.layerInfo = new Data.LayerInfo[81];
        level.blockInfo = new Data.BlockInfo[81];
        for (int col = 0; col < Coordinate.width; col++)
        {
            for (int row = 0; row < Coordinate.height; row++)
            {
                // A cell is stored at col * height + row. With height 9, col 2 and row 3 is cell 21.
                // The validator reads cells with the same formula.
                level.layerInfo[col * Coordinate.height + row] = new Data.LayerInfo();
                level.blockInfo[col * Coordinate.height + row] = new Data.BlockInfo();

                // An empty layer cell is saved as EMPTY with life 0, not as a missing entry, so
                // every one of the 81 entries is filled.
                if (editCtrl.grid.Layers[col, row] != null)
                {
                    level.layerInfo[col * Coordinate.height + row].layerType = editCtrl.grid.Layers[col, row].info.layerType;
                    level.layerInfo[col * Coordinate.height + row].layerLife = editCtrl.grid.Layers[col, row].info.layerLife;
                }
                else
                {
                    level.layerInfo[col * Coordinate.height + row].layerType = (int)LayerType.EMPTY;
                    level.layerInfo[col * Coordinate.height + row].layerLife = 0;
                }

                // An empty block cell is saved with the same values the brush starts with: NONE,
                // RANDOM colour, no item and life 0.
                if (editCtrl.grid.Blocks[col, row] != null)
                {
                    level.blockInfo[col * Coordinate.height + row].blockType = editCtrl.grid.Blocks[col, row].info.blockType;
                    level.blockInfo[col * Coordinate.height + row].blockColor = editCtrl.grid.Blocks[col, row].info.blockColor;
                    level.blockInfo[col * Coordinate.height + row].detailType = editCtrl.grid.Blocks[col, row].info.detailType;
                    level.blockInfo[col * Coordinate.height + row].blockLife = editCtrl.grid.Blocks[col, row].info.blockLife;
                }
                else
                {
                    level.blockInfo[col * Coordinate.height + row].blockType = (int)BlockType.NONE;
                    level.blockInfo[col * Coordinate.height + row].blockColor = (int)ColorType.RANDOM;
                    level.blockInfo[col * Coordinate.height + row].detailType = (int)ItemType.ITEM_NONE;
                    level.blockInfo[col * Coordinate.height + row].blockLife = 0;
                }
            }
        }
        return level;
    }
    /// <summary>
    /// Only the BUBBLE layer counts toward layer missions.
    /// </summary>
    bool IsLayerMission(LayerType type)
    {
        if (type == LayerType.BUBBLE)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Lists the block kinds that can be block missions: SINKER with no item or TILE, and BLOCKER
    /// with one of the item types below. Any other pair returns false, for example a BLOCKER with
    /// HONEY_EMPTY or LAMP.
    /// </summary>
    bool IsBlockTypeMission(BlockType type, int detailTye)
    {
        if (type == BlockType.SINKER && detailTye == (int)ItemType.ITEM_NONE)
        {
            return true;
        }
        if (type == BlockType.SINKER && detailTye == (int)ItemType.TILE)
        {
            return true;
        }
        if (type == BlockType.BLOCKER && detailTye == (int)ItemType.ITEM_NONE)
        {
            return true;
        }
        if (type == BlockType.BLOCKER && detailTye == (int)ItemType.TILE)
        {
            return true;
        }
        if (type == BlockType.BLOCKER && detailTye == (int)ItemType.OWLCANDLE)
        {
            return true;
        }
        if (type == BlockType.BLOCKER && detailTye == (int)ItemType.ICE)
        {
            return true;
        }
        if (type == BlockType.BLOCKER && detailTye == (int)ItemType.BROOCH)
        {
            return true;
        }
        if (type == BlockType.BLOCKER && detailTye == (int)ItemType.CHAMELEON)
        {
            return true;
        }
        if (type == BlockType.BLOCKER && detailTye == (int)ItemType.HAT)
        {
            return true;
        }
        if (type == BlockType.BLOCKER && detailTye == (int)ItemType.POTION)
        {
            return true;
        }
        if (type == BlockType.BLOCKER && detailTye == (int)ItemType.LUGGAGE)
        {
            return true;
        }
        if (type == BlockType.BLOCKER && detailTye == (int)ItemType.BUNNY)
        {
            return true;
        }
        if (type == BlockType.BLOCKER && detailTye == (int)ItemType.QUARTZ)
        {
            return true;
        }
        if (type == BlockType.BLOCKER && detailTye == (int)ItemType.GOLDENROSE)
        {
            return true;
        }
        if (type == BlockType.BLOCKER && detailTye == (int)ItemType.BUTTERFLY)
        {
            return true;
        }
        if (type == BlockType.BLOCKER && detailTye == (int)ItemType.MIRROR_OFF)
        {
            return true;
        }
        if (type == BlockType.BLOCKER && detailTye == (int)ItemType.MIRROR_ON)
        {
            return true;
        }
        if (type == BlockType.BLOCKER && detailTye == (int)ItemType.BED_BLOCKER_DECO_VERTICAL)
        {
            return true;
        }
        if (type == BlockType.BLOCKER && detailTye == (int)ItemType.MANDRAKE)
        {
            return true;
        }
        if (type == BlockType.BLOCKER && detailTye == (int)ItemType.COLOR_POTION)
        {
            return true;
        }
        if (type == BlockType.BLOCKER && detailTye == (int)ItemType.BED_BLOCKER_DECO_MIDDLE)
        {
            return true;
        }
        if (type == BlockType.BLOCKER && detailTye == (int)ItemType.HONEY)
        {
            return true;
        }
        if (type == BlockType.BLOCKER && detailTye == (int)ItemType.BUBBLE_POTION)
        {
            return true;
        }
        if (type == BlockType.BLOCKER && detailTye == (int)ItemType.METALBOX)
        {
            return true;
        }
        if (type == BlockType.BLOCKER && detailTye == (int)ItemType.HONEYJAR)
        {
            return true;
        }
        if (type == BlockType.BLOCKER && detailTye == (int)ItemType.HARP)
        {
            return true;
        }
        if (type == BlockType.BLOCKER && detailTye == (int)ItemType.BELL_BASKET_BLOCKER_DECO)
        {
            return true;
        }
        if (type == BlockType.BLOCKER && detailTye == (int)ItemType.CRYSTAL)
        {
            return true;
        }
        if (type == BlockType.BLOCKER && detailTye == (int)ItemType.BLOCKER_TILE_BLOCKER)
        {
            return true;
        }
        if (type == BlockType.BLOCKER && detailTye == (int)ItemType.BATH)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Potion-type blockers (POTION, COLOR_POTION and BUBBLE_POTION) count their life plus one
    /// toward a mission, and every other piece counts 1. For example, a potion with life 8 adds 9.
    /// </summary>
    int MissionCount(Data.BlockInfo blockinfo)
    {
        if (blockinfo.blockType == (int)BlockType.BLOCKER && blockinfo.detailType == (int)ItemType.POTION)
        {
            return blockinfo.blockLife + 1;
        }
        else if (blockinfo.blockType == (int)BlockType.BLOCKER && blockinfo.detailType == (int)ItemType.COLOR_POTION)
        {
            return blockinfo.blockLife + 1;
        }
        else if (blockinfo.blockType == (int)BlockType.BLOCKER && blockinfo.detailType == (int)ItemType.BUBBLE_POTION)
        {
            return blockinfo.blockLife + 1;
        }
        return 1;
    }
    /// <summary>
    /// Tallies what the level's board offers as missions into parallel lists, one entry per kind,
    /// with the same position across each list group: layer type with its count, and block type,
    /// detail, count and life. The lists are appended to, not cleared.
    /// </summary>
    void AutoMission(
            Data.LevelData saveLevel
        , ref List<int> layerTypes
        , ref List<int> layerMissionCounts
        , ref List<int> blockTypes
        , ref List<int> blockDetailTypes
        , ref List<int> blockMissionCounts
        , ref List<int> blockLifes
        )
    {
        // Each BUBBLE layer cell adds 1 to that layer type's count, and the first one creates the
        // entry.
        for (int i = 0; i < saveLevel.layerInfo.Length; i++)
        {
            if (IsLayerMission((LayerType)saveLevel.layerInfo[i].layerType))
            {
                int index = layerTypes.FindIndex(item => item == saveLevel.layerInfo[i].layerType);

                if (index < 0)
                {
                    layerTypes.Add(saveLevel.layerInfo[i].layerType);
                    layerMissionCounts.Add(1);
                }
                else
                {
                    layerMissionCounts[index]++;
                }
            }
        }

        // A BATH cell only makes sure a BUBBLE entry exists and adds 0 to it. It is also listed in
        // IsBlockTypeMission, so it then falls through to the else-if below and is counted as a
        // block mission as well.
        for (int i = 0; i < saveLevel.blockInfo.Length; i++)
        {
            if (saveLevel.blockInfo[i].blockType == (int)BlockType.BLOCKER
                && saveLevel.blockInfo[i].detailType == (int)ItemType.BATH)
            {
                int index = layerTypes.FindIndex(item => item == (int)LayerType.BUBBLE);

                if (index < 0)
                {
                    layerTypes.Add((int)LayerType.BUBBLE);
                    layerMissionCounts.Add(0);
                }
            }
            // A BLOCKER_TILE_BLOCKER cell adds one BUBBLE layer count, and the else stops it from
            // also being counted as a block mission.
            if (saveLevel.blockInfo[i].blockType == (int)BlockType.BLOCKER
                && saveLevel.blockInfo[i].detailType == (int)ItemType.BLOCKER_TILE_BLOCKER)
            {
                int index = layerTypes.FindIndex(item => item == (int)LayerType.BUBBLE);

                if (index < 0)
                {
                    layerTypes.Add((int)LayerType.BUBBLE);
                    layerMissionCounts.Add(1);
                }
                else
                {
                    layerMissionCounts[index]++;
                }
            }
            else if (IsBlockTypeMission((BlockType)saveLevel.blockInfo[i].blockType, saveLevel.blockInfo[i].detailType))
            {
                Data.BlockInfo target = new Data.BlockInfo();
                target.blockType = saveLevel.blockInfo[i].blockType;
                target.detailType = saveLevel.blockInfo[i].detailType;
                target.blockLife = saveLevel.blockInfo[i].blockLife;
                // MIRROR_ON is tallied as MIRROR_OFF, so both mirror states share one entry.
                if (target.blockType == (int)BlockType.BLOCKER && target.detailType == (int)ItemType.MIRROR_ON)
                {
                    target.detailType = (int)ItemType.MIRROR_OFF;
                }
                bool needNew = true;
                int index = 0;
                // An existing entry matches on type and detail. Brooches must also match on life,
                // so brooches with life 3 and life 4 get two separate entries.
                for (index = 0; index < blockTypes.Count; index++)
                {
                    if (blockTypes[index] == target.blockType && blockDetailTypes[index] == target.detailType)
                    {
                        if (target.blockType == (int)BlockType.BLOCKER && target.detailType == (int)ItemType.BROOCH)
                        {
                            if (target.blockLife == blockLifes[index])
                            {
                                needNew = false;
                                break;
                            }
                        }
                        else
                        {
                            needNew = false;
                            break;
                        }
                    }
                }
                // A new entry starts at the piece's MissionCount, and a match adds to it. For
                // example, two potions with life 8 give 9 + 9 = 18. target carries the same type,
                // detail and life as the cell, so both branches count it the same way.
                if (needNew)
                {
                    blockTypes.Add(target.blockType);
                    blockDetailTypes.Add(target.detailType);
                    blockMissionCounts.Add(MissionCount(saveLevel.blockInfo[i]));
                    blockLifes.Add(target.blockLife);
                }
                else
                {
                    blockMissionCounts[index] += MissionCount(target);
                }
            }
        }
    }
    /// <summary>
    /// Rebuilds all four mission slots from the current board. Layer missions fill the slots first,
    /// then block missions. There are only four slots, so kinds found after the fourth are left out.
    /// </summary>
    void OnAutoMission()
    {
        // Replacing the array with four new slots clears every earlier mission before the board is
        // tallied.
        conditions.mission = new MissionConditions[4] { new MissionConditions(), new MissionConditions(), new MissionConditions(), new MissionConditions() };
        // The tally reads a snapshot from GetLevel, so it reflects the board as it is on screen,
        // not the saved file.
        var saveLevel = GetLevel();
        var canMissionLayerTypes = new List<int>();
        var canMissionLayerMissioncounts = new List<int>();
        var canMissionBlockTypes = new List<int>();
        var canMissionBlockDetailTypes = new List<int>();
        var canMissionBlockMissioncounts = new List<int>();
        var canMissionBlockLifes = new List<int>();
        
        AutoMission(
            saveLevel
            , ref canMissionLayerTypes
            , ref canMissionLayerMissioncounts
            , ref canMissionBlockTypes
            , ref canMissionBlockDetailTypes
            , ref canMissionBlockMissioncounts
            , ref canMissionBlockLifes
            );
        // currentMissionCount is the next free slot. Layer entries take slots first in the order
        // they were found, then block entries, and both loops stop once all four slots are filled.
        int currentMissionCount = 0;
        if (canMissionLayerTypes.Count > 0)
        {
            for (int i = 0; i < canMissionLayerTypes.Count && currentMissionCount < conditions.mission.Length; i++)
            {
                conditions.mission[currentMissionCount].missionType = (int)MissionType.LAYER;
                conditions.mission[currentMissionCount].type = canMissionLayerTypes[i];
                conditions.mission[currentMissionCount].missionCount = canMissionLayerMissioncounts[i];
                // Layer missions carry no colour, detail or life; block missions keep detail and
                // life but colour is set to 0.
                conditions.mission[currentMissionCount].blockColor = 0;
                conditions.mission[currentMissionCount].detailType = 0; ;
                conditions.mission[currentMissionCount].blockLife = 0; ;
                currentMissionCount++;
            }
        }
        if (canMissionBlockTypes.Count > 0)
        {
            for (int i = 0; i < canMissionBlockTypes.Count && currentMissionCount < conditions.mission.Length; i++)
            {
                conditions.mission[currentMissionCount].missionType = (int)MissionType.BLOCK;
                conditions.mission[currentMissionCount].type = canMissionBlockTypes[i];
                conditions.mission[currentMissionCount].missionCount = canMissionBlockMissioncounts[i];
                conditions.mission[currentMissionCount].blockColor = 0;
                conditions.mission[currentMissionCount].detailType = canMissionBlockDetailTypes[i];
                conditions.mission[currentMissionCount].blockLife = canMissionBlockLifes[i];
                currentMissionCount++;
            }
        }
    }
    void OnAllLevelCheckMission(int startCheckLevel, int endCheckLevel)
    {
        // Runs the range check as a coroutine on this MonoBehaviour, so it stops if this object is
        // disabled or destroyed.
        StartCoroutine(CoAllLevelCheckMission(startCheckLevel, endCheckLevel));
    }
    void OnLevelCheckMission()
    {
    }
    System.Collections.IEnumerator CoAllLevelCheckMission(int startCheckLevel, int endCheckLevel)
    {
        yield return new WaitForEndOfFrame();
    }
    /// <summary>
    /// Checks the editor's missions and touch limit against the tally of saveLevel's board. It
    /// returns false for a touch limit of 100 or more, or for a checked mission whose kind is
    /// missing from the board or whose count exceeds the tally. Missions that IsCheckMissionValid
    /// rejects are not compared.
    /// </summary>
    bool LevelCheckMission(Data.LevelData saveLevel)
    {
        var canMissionLayerTypes = new List<int>();
        var canMissionLayerMissioncounts = new List<int>();
        var canMissionBlockTypes = new List<int>();
        var canMissionBlockDetailTypes = new List<int>();
        var canMissionBlockMissioncounts = new List<int>();
        var canMissionBlockLifes = new List<int>();
        AutoMission(
            saveLevel
            , ref canMissionLayerTypes
            , ref canMissionLayerMissioncounts
            , ref canMissionBlockTypes
            , ref canMissionBlockDetailTypes
            , ref canMissionBlockMissioncounts
            , ref canMissionBlockLifes
            );
        // The touch limit is read from conditions, not from saveLevel, as are the missions below;
        // only the board comes from saveLevel.
        if (conditions.touch >= 100)
        {
            return false;
        }
        for (int i = 0; i < conditions.mission.Length; i++)
        {
            if (conditions.mission[i].missionType == (int)MissionType.LAYER)
            {
                if (IsCheckMissionValid(saveLevel, conditions.mission[i], conditions.spawn))
                {
                    int index = canMissionLayerTypes.FindIndex(item => item == conditions.mission[i].type);
                    if (index < 0)
                    {
                        return false;
                    }
                    // For example, a bubble mission of 12 fails when the board tallies 10 bubble
                    // cells.
                    if (conditions.mission[i].missionCount > canMissionLayerMissioncounts[index])
                    {
                        return false;
                    }
                }
            }
            else if (conditions.mission[i].missionType == (int)MissionType.BLOCK)
            {
                if (IsCheckMissionValid(saveLevel, conditions.mission[i], conditions.spawn))
                {
                    int index = -1;
                    // The loop does not break, so the last matching entry wins; for brooch
                    // missions the life must match too, as in AutoMission.
                    for (int j = 0; j < canMissionBlockTypes.Count; j++)
                    {
                        if (conditions.mission[i].detailType == (int)ItemType.BROOCH)
                        {
                            if (canMissionBlockTypes[j] == conditions.mission[i].type
                            && canMissionBlockDetailTypes[j] == conditions.mission[i].detailType
                            && canMissionBlockLifes[j] == conditions.mission[i].blockLife)
                            {
                                index = j;
                            }
                        }
                        else
                        {
                            if (canMissionBlockTypes[j] == conditions.mission[i].type
                                  && canMissionBlockDetailTypes[j] == conditions.mission[i].detailType)
                            {
                                index = j;
                            }
                        }
                    }

                    if (index < 0)
                    {
                        return false;
                    }
                    if (conditions.mission[i].missionCount > canMissionBlockMissioncounts[index])
                    {
                        return false;
                    }
                }
            }

        }
        return true;

    }

    /// <summary>
    /// Decides whether a mission is compared with the board tally. It returns false for block
    /// missions of type RANDOM, for bunny or butterfly missions once such a piece is on the board,
    /// for bubble layer missions when a BLOCKER_TILE_BLOCKER or BATH is on the board, and for any
    /// mission whose kind is spawned. Inside this method, conditions means the parameter, not the
    /// field.
    /// </summary>
    bool IsCheckMissionValid(Data.LevelData saveLevel, MissionConditions conditions, List<SpawnConditions> spawnConditions)
    {
        if (conditions.missionType == (int)MissionType.BLOCK && conditions.type == (int)BlockType.RANDOM)
        {
            return false;
        }
        if (conditions.missionType == (int)MissionType.BLOCK && conditions.type == (int)BlockType.BLOCKER && conditions.detailType == (int)ItemType.BUNNY)
        {
            // Only the type and detail of this probe matter, because IsExistBoard compares nothing
            // else.
            Data.BlockInfo target = new Data.BlockInfo((int)BlockType.BLOCKER, (int)ItemType.BUNNY, 0, 0);
            return !IsExistBoard(saveLevel, target);
        }
        if (conditions.missionType == (int)MissionType.BLOCK && conditions.type == (int)BlockType.BLOCKER && conditions.detailType == (int)ItemType.BUTTERFLY)
        {
            Data.BlockInfo target = new Data.BlockInfo((int)BlockType.BLOCKER, (int)ItemType.BUTTERFLY, 0, 0);
            return !IsExistBoard(saveLevel, target);
        }
        // BLOCKER_TILE_BLOCKER and BATH are the pieces that AutoMission credits to the BUBBLE
        // entry, so their presence sets the bubble mission aside.
        if (conditions.missionType == (int)MissionType.LAYER && conditions.type == (int)LayerType.BUBBLE)
        {
            Data.BlockInfo bubbleConncetor = new Data.BlockInfo((int)BlockType.BLOCKER, (int)ItemType.BLOCKER_TILE_BLOCKER, 0, 0);
            if (IsExistBoard(saveLevel, bubbleConncetor))
            {
                return false;
            }
            Data.BlockInfo bubbleConncetor2 = new Data.BlockInfo((int)BlockType.BLOCKER, (int)ItemType.BATH, 0, 0);
            if (IsExistBoard(saveLevel, bubbleConncetor2))
            {
                return false;
            }
        }
        // Checked last, so it applies to every mission type that the earlier cases let through.
        if (IsExistSpawn(conditions, spawnConditions))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// True when any board cell has the same block type and detail type; colour and life are
    /// ignored.
    /// </summary>
    bool IsExistBoard(Data.LevelData saveLevel, Data.BlockInfo info)
    {
        for (int i = 0; i < saveLevel.blockInfo.Length; i++)
        {
            if (info.blockType == saveLevel.blockInfo[i].blockType && info.detailType == saveLevel.blockInfo[i].detailType)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when a spawn entry with spawnCount above 0 has the mission's type and detail; entries
    /// with spawnCount 0 do not count.
    /// </summary>
    bool IsExistSpawn(MissionConditions conditions, List<SpawnConditions> spawnConditions)
    {
        for (int i = 0; i < spawnConditions.Count; i++)
        {
            if (spawnConditions[i].spawnCount > 0 && conditions.type == spawnConditions[i].blockType && conditions.detailType == spawnConditions[i].detailType)
            {
                return true;
            }
        }
        return false;
    }
    void OnSplit()
    {
    }
    /// <summary>
    /// Reads files 0 to levelLength-1 through the JSON file system, sets each stage to its file
    /// number and writes the whole list as one levelData.txt. A missing file is stored as an empty
    /// level, so the positions in the list stay equal to the file numbers.
    /// </summary>
    void OnMerge()
    {
        List<Data.LevelData> levels = new List<Data.LevelData>();
        for (int i = 0; i < conditions.levelLength; i++)
        {
            string resultText = null;
            Data.LevelData resultData = null;
            try
            {
				if (!JsonFileSystem.HasVaileFileSystem())
				{
					JsonFileSystem.SetFileSystem(new ResourceFileSystem());
				}
				resultText = JsonFileSystem.Read(string.Empty + i);
                resultData = JsonReader.Deserialize<Data.LevelData>(resultText);
            }
            catch (FileNotFoundException e)
            {
                Debug.Log(e);
                resultData = new Data.LevelData();
            }
            resultData.stage = i;
            levels.Add(resultData);
        }
        // JsonWriter serialises the list as a JSON array, which is the shape GetLevels reads back
        // as LevelData[].
        string serializedText = JsonWriter.Serialize(levels);
        string postfix = string.Empty;
        if (!string.IsNullOrEmpty(DataContainer<Data.Root>.GetPostfix()))
        {
            postfix = DataContainer<Data.Root>.GetPostfix() + "/";
        }
        File.WriteAllText("Assets/Data/text/" + postfix + "levelData.txt", serializedText);
    }
    /// <summary>
    /// Runs CheckVaild on every level file in turn. Problems only appear in the log with the level
    /// number, and the results are not kept.
    /// </summary>
    void OnClickCheckVaild()
    {
        for (int i = 0; i < conditions.levelLength; i++)
        {
            string resultText = null;
			Data.LevelData resultData;
            try
            {
				if (!JsonFileSystem.HasVaileFileSystem())
				{
					JsonFileSystem.SetFileSystem(new ResourceFileSystem());
				}
				resultText = JsonFileSystem.Read(string.Empty + i);
                resultData = JsonReader.Deserialize<Data.LevelData>(resultText);
            }
            catch (FileNotFoundException e)
            {
                Debug.Log(e);
                resultData = new Data.LevelData();
            }
            CheckVaild(resultData);
        }
    }
    /// <summary>
    /// Runs four checks and logs each failure: colours with no rate, fewer than three random cells,
    /// cascade rates without base rates, and cascade blocks next to plain random cells. The checks
    /// keep going after a failure, so one call can log several problems. isSaveCheck only drops the
    /// level number from the first two messages.
    /// </summary>
    bool CheckVaild(Data.LevelData level, bool isSaveCheck = false)
    {
        bool result = true;
        for (int i = 0; i < level.blockInfo.Length; i++)
        {
            int colorNumber = level.blockInfo[i].blockColor;
            // Cells with colour number 0 or less are skipped. For example, a cell of colour 3
            // needs rate[2] and easyRate[2] both above 0.
            if (colorNumber > 0)
            {
                if (level.rate[colorNumber - 1] <= 0 || level.easyRate[colorNumber - 1] <= 0)
                {
                    if (isSaveCheck)
                    {
                        Debug.Log("Color Not Vaild");
                    }
                    else
                    {
                        Debug.Log("Color Not Vaild" + " : " + (level.stage + 1));
                    }

                    result = false;
                }
            }
        }
        int missionColorCount = 0;
        for (int i = 0; i < level.blockInfo.Length; i++)
        {
            // The level needs at least three cells with a RANDOM block and a random colour. Counting
            // stops at three.
            if (level.blockInfo[i].blockType == (int)BlockType.RANDOM && level.blockInfo[i].blockColor == (int)ColorType.RANDOM)
            {
                missionColorCount++;
            }
            // The scan stops once three cells are found, so a large board does not scan further
            // than it must.
            if (missionColorCount >= 3)
            {
                break;
            }
        }
        if (missionColorCount < 3)
        {
            if (isSaveCheck)
            {
                Debug.Log("Booster Not Vaild");
            }
            else
            {
                Debug.Log("Booster Not Vaild" + " : " + (level.stage + 1));
            }
            result = false;
        }
        // Slot by slot, a colour with rate 0 must also have cascade rate 0; the first bad slot
        // logs once and ends this check.
        for (int i = 0; i < level.rate.Length; i++)
        {
            if (level.rate[i] == 0 && level.cascadeInfo.rate[i] != 0)
            {
                Debug.Log("Cascade Not Vaild");
                result = false;
                break;
            }
        }
        // Cells are read as col * height + row. For example, with height 9, the cascade cell at
        // col 2 row 3 is cell 21, and its left neighbour at col 1 is cell 12.
        for (int row = 0; row < Coordinate.height; row++)
        {
            for (int col = 0; col < Coordinate.width; col++)
            {
                if (level.blockInfo[col * Coordinate.height + row].blockType == (int)BlockType.CASCADE)
                {
                    // Bounds are tested first, so a cascade cell on an edge only checks its
                    // neighbours inside the board.
                    if (col - 1 >= 0 && !IsCasCadeVaild(level, (col - 1) * Coordinate.height + row))
                    {
                        // Each of the four neighbour checks logs the same message with the 1-based
                        // level number and ends the row's scan.
                        Debug.Log("풍뎅이옆에 블럭 잘못 LV : " + (level.stage + 1));
                        result = false;
                        break;
                    }
                    if (col + 1 < Coordinate.width && !IsCasCadeVaild(level, (col + 1) * Coordinate.height + row))
                    {
                        Debug.Log("풍뎅이옆에 블럭 잘못 LV : " + (level.stage + 1));
                        result = false;
                        break;
                    }
                    if (row - 1 >= 0 && !IsCasCadeVaild(level, col * Coordinate.height + (row - 1)))
                    {
                        Debug.Log("풍뎅이옆에 블럭 잘못 LV : " + (level.stage + 1));
                        result = false;
                        break;
                    }
                    if (row + 1 < Coordinate.height && !IsCasCadeVaild(level, col * Coordinate.height + (row + 1)))
                    {
                        Debug.Log("풍뎅이옆에 블럭 잘못 LV : " + (level.stage + 1));
                        result = false;
                        break;
                    }
                }
            }
            // The break inside only leaves the column loop, so this break also leaves the row
            // loop; only the first bad cascade cell is reported.
            if (!result)
            {
                break;
            }
        }
        return result;
    }
    /// <summary>
    /// A neighbour fails only when it is a RANDOM block with RANDOM colour and no CAGE layer; a
    /// cage on that cell, or any other block or colour, passes.
    /// </summary>
    bool IsCasCadeVaild(Data.LevelData level, int index)
    {
        if (level.blockInfo[index].blockType == (int)BlockType.RANDOM &&
            level.blockInfo[index].blockColor == (int)ColorType.RANDOM &&
            level.layerInfo[index].layerType != (int)LayerType.CAGE)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Each layer brush handler sets type and life on the brush layer, refreshes its preview with
    /// SetData and hands the info to the edit control, so the next layer placed uses it.
    /// </summary>
    void OnClickLayerNONE()
    {
        currentLayer.info.layerType = (int)LayerType.NONE;
        currentLayer.info.layerLife = 0;
        currentLayer.SetData(currentLayer.info, BlockSinkerDirection.NONE, true);
        editCtrl.SetLayer(currentLayer.info);
    }
    void OnClickLayerBUBBLE()
    {
        currentLayer.info.layerType = (int)LayerType.BUBBLE;
        currentLayer.info.layerLife = 0;
        currentLayer.SetData(currentLayer.info, BlockSinkerDirection.NONE, true);
        editCtrl.SetLayer(currentLayer.info);
    }
    void OnClickLayerCAGE()
    {
        currentLayer.info.layerType = (int)LayerType.CAGE;
        // The cage life comes from cageLife, so the cage brush keeps the last value set by its
        // Plus/Minus buttons.
        currentLayer.info.layerLife = cageLife;
        currentLayer.SetData(currentLayer.info, BlockSinkerDirection.NONE, true);
        editCtrl.SetLayer(currentLayer.info);
    }
    void OnClickCAGEPlus()
    {
        // Keeps cageLife at 1 at most. Pressing either button also reselects the cage brush, so
        // the new life applies at once.
        if (cageLife < 1)
        {
            cageLife++;
            OnClickLayerCAGE();
        }
    }
    void OnClickCAGEMinus()
    {
        if (cageLife > 0)
        {
            cageLife--;
            OnClickLayerCAGE();
        }
    }
    void OnClickLayerCAGEAROUND()
    {
        currentLayer.info.layerType = (int)LayerType.CAGE_AROUND;
        currentLayer.info.layerLife = 0;
        currentLayer.SetData(currentLayer.info, BlockSinkerDirection.NONE, true);
        editCtrl.SetLayer(currentLayer.info);
    }
    /// <summary>
    /// Each block brush handler writes the brush block's fields, redraws its preview at Point(0, 0)
    /// under the parent and passes the info to editCtrl.SetBlock for later placements.
    /// </summary>
    void OnClickSinkerBigSinker()
    {
        currentBlock.info.blockType = (int)BlockType.SINKER;
        currentBlock.info.blockColor = (int)ColorType.RANDOM;
        currentBlock.info.detailType = (int)ItemType.TILE;
        currentBlock.info.blockLife = 0;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }
    void OnClickLayerLOCK()
    {
        currentLayer.info.layerType = (int)LayerType.LOCK;
        currentLayer.info.layerLife = 0;
        currentLayer.SetData(currentLayer.info, BlockSinkerDirection.NONE, true);
        editCtrl.SetLayer(currentLayer.info);
    }
    void OnClickLayerUNLOCK()
    {
        currentLayer.info.layerType = (int)LayerType.UNLOCK;
        currentLayer.info.layerLife = 0;
        currentLayer.SetData(currentLayer.info, BlockSinkerDirection.NONE, true);
        editCtrl.SetLayer(currentLayer.info);
    }
    void OnClickLayerDUSTMAN()
    {
        currentLayer.info.layerType = (int)LayerType.DUSTMAN;
        currentLayer.info.layerLife = 0;
        currentLayer.SetData(currentLayer.info, BlockSinkerDirection.NONE, true);
        editCtrl.SetLayer(currentLayer.info);
    }
    void OnClickBlockRandom()
    {
        currentBlock.info.blockType = (int)BlockType.RANDOM;
        currentBlock.info.blockColor = (int)ColorType.RANDOM;
        currentBlock.info.detailType = (int)ItemType.ITEM_NONE;
        currentBlock.info.blockLife = 0;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }
    void OnClickBlockBlue()
    {
        currentBlock.info.blockType = (int)BlockType.RANDOM;
        currentBlock.info.blockColor = (int)ColorType.BLUE;
        currentBlock.info.detailType = (int)ItemType.ITEM_NONE;
        currentBlock.info.blockLife = 0;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }
    void OnClickBlockRed()
    {
        currentBlock.info.blockType = (int)BlockType.RANDOM;
        currentBlock.info.blockColor = (int)ColorType.RED;
        currentBlock.info.detailType = (int)ItemType.ITEM_NONE;
        currentBlock.info.blockLife = 0;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }
    void OnClickBlockPink()
    {
        currentBlock.info.blockType = (int)BlockType.RANDOM;
        currentBlock.info.blockColor = (int)ColorType.PINK;
        currentBlock.info.detailType = (int)ItemType.ITEM_NONE;
        currentBlock.info.blockLife = 0;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }
    void OnClickBlockYellow()
    {
        currentBlock.info.blockType = (int)BlockType.RANDOM;
        currentBlock.info.blockColor = (int)ColorType.YELLOW;
        currentBlock.info.detailType = (int)ItemType.ITEM_NONE;
        currentBlock.info.blockLife = 0;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }
    void OnClickBlockGreen()
    {
        currentBlock.info.blockType = (int)BlockType.RANDOM;
        currentBlock.info.blockColor = (int)ColorType.GREEN;
        currentBlock.info.detailType = (int)ItemType.ITEM_NONE;
        currentBlock.info.blockLife = 0;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }
    void OnClickBlockCascade()
    {
        // The colour is not set, so the cascade brush keeps the colour of the brush chosen before
        // it.
        currentBlock.info.blockType = (int)BlockType.CASCADE;
        currentBlock.info.detailType = (int)ItemType.ITEM_NONE;
        currentBlock.info.blockLife = 0;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }
    void OnClickBlockOrange()
    {
        currentBlock.info.blockType = (int)BlockType.RANDOM;
        currentBlock.info.blockColor = (int)ColorType.ORANGE;
        currentBlock.info.detailType = (int)ItemType.ITEM_NONE;
        currentBlock.info.blockLife = 0;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }
    void OnClickItemCol()
    {
        currentBlock.info.blockType = (int)BlockType.SPECIAL_ITEM;
        currentBlock.info.blockColor = (int)ColorType.RANDOM;
        currentBlock.info.detailType = (int)SpecialItem.COL;
        currentBlock.info.blockLife = 0;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }
    void OnClickItemRow()
    {
        currentBlock.info.blockType = (int)BlockType.SPECIAL_ITEM;
        currentBlock.info.blockColor = (int)ColorType.RANDOM;
        currentBlock.info.detailType = (int)SpecialItem.ROW;
        currentBlock.info.blockLife = 0;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }
    void OnClickItemBomb()
    {
        currentBlock.info.blockType = (int)BlockType.SPECIAL_ITEM;
        currentBlock.info.blockColor = (int)ColorType.RANDOM;
        currentBlock.info.detailType = (int)SpecialItem.BOMB;
        currentBlock.info.blockLife = 0;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }
    void OnClickItemPop()
    {
        currentBlock.info.blockType = (int)BlockType.SPECIAL_ITEM;
        // The colour is not set here either, so the brush keeps whatever colour it had before.
        currentBlock.info.detailType = (int)SpecialItem.COLOR;
        currentBlock.info.blockLife = 0;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }

    /// <summary>
    /// A SINKER with no item, which IsBlockTypeMission counts as a mission; OnClickSinkerBigSinker
    /// sets the TILE variant.
    /// </summary>
    void OnClickSinkerCrownDown()
    {
        currentBlock.info.blockType = (int)BlockType.SINKER;
        currentBlock.info.blockColor = (int)ColorType.RANDOM;
        currentBlock.info.detailType = (int)ItemType.ITEM_NONE;
        currentBlock.info.blockLife = 0;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }
    /// <summary>
    /// BLOCKER with ITEM_NONE is not in IsBlockTypeMission's list, so AutoMission never tallies
    /// these.
    /// </summary>
    void OnClickBlockerMagicBall()
    {
        currentBlock.info.blockType = (int)BlockType.BLOCKER;
        currentBlock.info.blockColor = (int)ColorType.RANDOM;
        currentBlock.info.detailType = (int)ItemType.ITEM_NONE;
        currentBlock.info.blockLife = 0;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }
    /// <summary>
    /// Sets a BELL_BASKET_BLOCKER_DECO blocker and keeps the previous brush colour.
    /// </summary>
    void OnClickBlockerColorPot()
    {
        currentBlock.info.blockType = (int)BlockType.BLOCKER;
        currentBlock.info.detailType = (int)ItemType.BELL_BASKET_BLOCKER_DECO;
        currentBlock.info.blockLife = 0;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }
    void OnClickBlockerTile()
    {
        currentBlock.info.blockType = (int)BlockType.BLOCKER;
        currentBlock.info.blockColor = (int)ColorType.RANDOM;
        currentBlock.info.detailType = (int)ItemType.TILE;
        // The tile life comes from tileLife, which the Plus/Minus handlers keep between 0 and 4.
        currentBlock.info.blockLife = tileLife;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }
    void OnClickBlockerTilePlus()
    {
        // Each Plus or Minus press also reselects the tile brush, even if another brush was
        // active.
        if (tileLife < 4)
        {
            tileLife++;
            OnClickBlockerTile();
        }
    }
    void OnClickBlockerTileMinus()
    {
        if (tileLife > 0)
        {
            tileLife--;
            OnClickBlockerTile();
        }
    }
    void OnClickBlockerLuggage()
    {
        currentBlock.info.blockType = (int)BlockType.BLOCKER;
        currentBlock.info.detailType = (int)ItemType.LUGGAGE;
        // blockColor is not set, so luggage keeps the previous brush colour; luggageLife ranges
        // from 0 to 1.
        currentBlock.info.blockLife = luggageLife;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }
    void OnClickBlockerLuggagePlus()
    {
        if (luggageLife < 1)
        {
            luggageLife++;
            OnClickBlockerLuggage();
        }
    }
    void OnClickBlockerLuggageMinus()
    {
        if (luggageLife > 0)
        {
            luggageLife--;
            OnClickBlockerLuggage();
        }
    }
    void OnClickBlockHoney()
    {
        currentBlock.info.blockType = (int)BlockType.BLOCKER;
        currentBlock.info.blockColor = (int)ColorType.RANDOM;
        currentBlock.info.detailType = (int)ItemType.HONEY;
        // honeyLife ranges from 0 to 4 through the two handlers below.
        currentBlock.info.blockLife = honeyLife;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }
    void OnClickHoneyPlus()
    {
        if (honeyLife < 4)
        {
            honeyLife++;
            OnClickBlockHoney();
        }
    }
    void OnClickHoneyMinus()
    {
        if (honeyLife > 0)
        {
            honeyLife--;
            OnClickBlockHoney();
        }
    }
    void OnClickBlockHoneyEmpty()
    {
        currentBlock.info.blockType = (int)BlockType.BLOCKER;
        currentBlock.info.blockColor = (int)ColorType.RANDOM;
        currentBlock.info.detailType = (int)ItemType.HONEY_EMPTY;
        // HONEY_EMPTY is not in IsBlockTypeMission's list, so these cells never become missions.
        currentBlock.info.blockLife = honeyemptyLife;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }
    void OnClickHoneyEmptyPlus()
    {
        if (honeyemptyLife < 4)
        {
            honeyemptyLife++;
            OnClickBlockHoneyEmpty();
        }
    }
    void OnClickHoneyEmptyMinus()
    {
        if (honeyemptyLife > 0)
        {
            honeyemptyLife--;
            OnClickBlockHoneyEmpty();
        }
    }

    void OnClickOwlcandle()
    {
        currentBlock.info.blockType = (int)BlockType.BLOCKER;
        currentBlock.info.blockColor = (int)ColorType.RANDOM;
        currentBlock.info.detailType = (int)ItemType.OWLCANDLE;
        // owlcandleLife ranges from 0 to 1.
        currentBlock.info.blockLife = owlcandleLife;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }
    void OnClickOwlcandlePlus()
    {
        if (owlcandleLife < 1)
        {
            owlcandleLife++;
            OnClickOwlcandle();
        }
    }
    void OnClickOwlcandleMinus()
    {
        if (owlcandleLife > 0)
        {
            owlcandleLife--;
            OnClickOwlcandle();
        }
    }
    void OnClickIce()
    {
        currentBlock.info.blockType = (int)BlockType.BLOCKER;
        currentBlock.info.blockColor = (int)ColorType.RANDOM;
        currentBlock.info.detailType = (int)ItemType.ICE;
        currentBlock.info.blockLife = 0;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }
    void OnClickBlockerCushion()
    {
        currentBlock.info.blockType = (int)BlockType.BLOCKER;
        // The cushion brush places BED_BLOCKER_DECO_VERTICAL and keeps the previous brush colour.
        currentBlock.info.detailType = (int)ItemType.BED_BLOCKER_DECO_VERTICAL;
        currentBlock.info.blockLife = 0;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }
    void OnClickBlockerBrooch()
    {
        currentBlock.info.blockType = (int)BlockType.BLOCKER;
        currentBlock.info.detailType = (int)ItemType.BROOCH;
        // Brooch life starts at 3 and stays between 3 and 4. AutoMission keeps a separate mission
        // entry for each brooch life.
        currentBlock.info.blockLife = broochLife;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }
    void OnClickBlockerBroochPlus()
    {
        if (broochLife < 4)
        {
            broochLife++;
            OnClickBlockerBrooch();
        }
    }
    void OnClickBlockerBroochMinus()
    {
        // The lower bound is 3, not 0, so the brooch life can only go back down to its starting
        // value.
        if (broochLife > 3)
        {
            broochLife--;
            OnClickBlockerBrooch();
        }
    }
    void OnClickBlockerChameleon()
    {
        currentBlock.info.blockType = (int)BlockType.BLOCKER;
        currentBlock.info.detailType = (int)ItemType.CHAMELEON;
        currentBlock.info.blockLife = 0;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }
    void OnClickBlockerGoldenRose()
    {
        currentBlock.info.blockType = (int)BlockType.BLOCKER;
        currentBlock.info.detailType = (int)ItemType.GOLDENROSE;
        // goldenRoseLife starts at 1 and ranges from 0 to 1.
        currentBlock.info.blockLife = goldenRoseLife;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }
    void OnClickBlockerGoldenRosePlus()
    {
        if (goldenRoseLife < 1)
        {
            goldenRoseLife++;
            OnClickBlockerGoldenRose();
        }
    }
    void OnClickBlockerGoldenRoseMinus()
    {
        if (goldenRoseLife > 0)
        {
            goldenRoseLife--;
            OnClickBlockerGoldenRose();
        }
    }
    void OnClickPotion()
    {
        currentBlock.info.blockType = (int)BlockType.BLOCKER;
        currentBlock.info.blockColor = (int)ColorType.RANDOM;
        currentBlock.info.detailType = (int)ItemType.POTION;
        // Potion life stays between 8 and 9, so in AutoMission each potion counts 9 or 10.
        currentBlock.info.blockLife = potionLife;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }
    void OnClickPotionPlus()
    {
        if (potionLife < 9)
        {
            potionLife++;
            OnClickPotion();
        }
    }
    void OnClickPotionMinus()
    {
        if (potionLife > 8)
        {
            potionLife--;
            OnClickPotion();
        }
    }
    void OnClickColorPotion()
    {
        currentBlock.info.blockType = (int)BlockType.BLOCKER;
        currentBlock.info.detailType = (int)ItemType.COLOR_POTION;
        // The colour potion life is fixed at 3 and does not use colorpotion2Life, so each one
        // counts 4 toward a mission.
        currentBlock.info.blockLife = 3;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }

    void OnClickColorPotion2()
    {
        currentBlock.info.blockType = (int)BlockType.BLOCKER;
        // The second colour potion brush places BUBBLE_POTION with colorpotion2Life, 3 to 4, so
        // each counts 4 or 5 toward a mission.
        currentBlock.info.detailType = (int)ItemType.BUBBLE_POTION;
        currentBlock.info.blockLife = colorpotion2Life;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }

    void OnClickColorPotion2Plus()
    {
        if (colorpotion2Life < 4)
        {
            colorpotion2Life++;
            OnClickColorPotion2();
        }
    }
    void OnClickColorPotion2Minus()
    {
        if (colorpotion2Life > 3)
        {
            colorpotion2Life--;
            OnClickColorPotion2();
        }
    }
    void OnClickBunny()
    {
        currentBlock.info.blockType = (int)BlockType.BLOCKER;
        currentBlock.info.blockColor = (int)ColorType.RANDOM;
        // Once a bunny is on the board, IsCheckMissionValid sets bunny missions aside in
        // LevelCheckMission.
        currentBlock.info.detailType = (int)ItemType.BUNNY;
        currentBlock.info.blockLife = 0;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }
    void OnClickQuartz()
    {
        currentBlock.info.blockType = (int)BlockType.BLOCKER;
        currentBlock.info.blockColor = (int)ColorType.RANDOM;
        currentBlock.info.detailType = (int)ItemType.QUARTZ;
        // Quartz life is fixed at 1 and has no Plus/Minus handlers.
        currentBlock.info.blockLife = 1;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }
    void OnClickHat()
    {
        currentBlock.info.blockType = (int)BlockType.BLOCKER;
        currentBlock.info.detailType = (int)ItemType.HAT;
        // hatLife starts at 2 and ranges from 0 to 2.
        currentBlock.info.blockLife = hatLife;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }
    void OnClickHatPlus()
    {
        if (hatLife < 2)
        {
            hatLife++;
            OnClickHat();
        }
    }
    void OnClickHatMinus()
    {
        if (hatLife > 0)
        {
            hatLife--;
            OnClickHat();
        }
    }
    void OnClickBlockerButterfly()
    {
        currentBlock.info.blockType = (int)BlockType.BLOCKER;
        currentBlock.info.detailType = (int)ItemType.BUTTERFLY;
        // butterflyLife ranges from 0 to 1; like bunnies, butterflies on the board set butterfly
        // missions aside.
        currentBlock.info.blockLife = butterflyLife;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }
    void OnClickBlockerButterflyPlus()
    {
        if (butterflyLife < 1)
        {
            butterflyLife++;
            OnClickBlockerButterfly();
        }
    }
    void OnClickBlockerButterflyMinus()
    {
        if (butterflyLife > 0)
        {
            butterflyLife--;
            OnClickBlockerButterfly();
        }
    }
    void OnClickBlockerMirrorOn()
    {
        currentBlock.info.blockType = (int)BlockType.BLOCKER;
        // Mirrors placed ON are tallied under MIRROR_OFF by AutoMission.
        currentBlock.info.detailType = (int)ItemType.MIRROR_ON;
        currentBlock.info.blockLife = 0;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }
    void OnClickBlockerMirrorOff()
    {
        currentBlock.info.blockType = (int)BlockType.BLOCKER;
        currentBlock.info.detailType = (int)ItemType.MIRROR_OFF;
        currentBlock.info.blockLife = 0;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }
    void OnClickBlockerMandrake()
    {
        currentBlock.info.blockType = (int)BlockType.BLOCKER;
        currentBlock.info.blockColor = (int)ColorType.RANDOM;
        currentBlock.info.detailType = (int)ItemType.MANDRAKE;
        // mandrakeLife ranges from 0 to 1.
        currentBlock.info.blockLife = mandrakeLife;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }
    void OnClickBlockerMandrakePlus()
    {
        if (mandrakeLife < 1)
        {
            mandrakeLife++;
            OnClickBlockerMandrake();
        }
    }
    void OnClickBlockerMandrakeMinus()
    {
        if (mandrakeLife > 0)
        {
            mandrakeLife--;
            OnClickBlockerMandrake();
        }
    }
    void OnClickBlockerOwlcandleBig()
    {
        currentBlock.info.blockType = (int)BlockType.BLOCKER;
        currentBlock.info.blockColor = (int)ColorType.RANDOM;
        // The big owl candle brush places BED_BLOCKER_DECO_MIDDLE with owlcandleBigLife, 0 to 2.
        currentBlock.info.detailType = (int)ItemType.BED_BLOCKER_DECO_MIDDLE;
        currentBlock.info.blockLife = owlcandleBigLife;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }
    void OnClickBlockerOwlcandleBigPlus()
    {
        if (owlcandleBigLife < 2)
        {
            owlcandleBigLife++;
            OnClickBlockerOwlcandleBig();
        }
    }
    void OnClickBlockerOwlcandleBigMinus()
    {
        if (owlcandleBigLife > 0)
        {
            owlcandleBigLife--;
            OnClickBlockerOwlcandleBig();
        }
    }
    void OnClickBlockerMetalbox()
    {
        currentBlock.info.blockType = (int)BlockType.BLOCKER;
        currentBlock.info.blockColor = (int)ColorType.RANDOM;
        currentBlock.info.detailType = (int)ItemType.METALBOX;
        currentBlock.info.blockLife = 0;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }
    void OnClickBlockerHoneyjar()
    {
        currentBlock.info.blockType = (int)BlockType.BLOCKER;
        currentBlock.info.blockColor = (int)ColorType.RANDOM;
        currentBlock.info.detailType = (int)ItemType.HONEYJAR;
        // Honey jar life is fixed at 1.
        currentBlock.info.blockLife = 1;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }
    void OnClickBlockerHarp()
    {
        currentBlock.info.blockType = (int)BlockType.BLOCKER;
        currentBlock.info.blockColor = (int)ColorType.RANDOM;
        currentBlock.info.detailType = (int)ItemType.HARP;
        // harpLife starts at 3 and ranges from 0 to 3.
        currentBlock.info.blockLife = harpLife;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }
    void OnClickBlockerHarpPlus()
    {
        if (harpLife < 3)
        {
            harpLife++;
            OnClickBlockerHarp();
        }
    }
    void OnClickBlockerHarpMinus()
    {
        if (harpLife > 0)
        {
            harpLife--;
            OnClickBlockerHarp();
        }
    }
    void OnClickBlockerCrystal()
    {
        currentBlock.info.blockType = (int)BlockType.BLOCKER;
        currentBlock.info.detailType = (int)ItemType.CRYSTAL;
        // Crystal life is fixed at 1, and lamp life below at 2; LAMP is not in
        // IsBlockTypeMission's list.
        currentBlock.info.blockLife = 1;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }
    void OnClickBlockerLamp()
    {
        currentBlock.info.blockType = (int)BlockType.BLOCKER;
        currentBlock.info.detailType = (int)ItemType.LAMP;
        currentBlock.info.blockLife = 2;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }
    void OnClickBlockerBubblePostion()
    {
        currentBlock.info.blockType = (int)BlockType.BLOCKER;
        // Places BLOCKER_TILE_BLOCKER. AutoMission adds one BUBBLE layer count for each of these
        // cells, and IsCheckMissionValid then sets bubble missions aside.
        currentBlock.info.detailType = (int)ItemType.BLOCKER_TILE_BLOCKER;
        currentBlock.info.blockLife = 0;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }
    void OnClickBlockerBath()
    {
        currentBlock.info.blockType = (int)BlockType.BLOCKER;
        // A BATH on the board makes sure a BUBBLE mission entry exists with count 0 and is also
        // tallied as a block mission.
        currentBlock.info.detailType = (int)ItemType.BATH;
        currentBlock.info.blockLife = 0;
        currentBlock.SetData(currentBlock.parent.gameObject, new Point(0, 0), currentBlock.info, null, true);
        editCtrl.SetBlock(currentBlock.info);
    }
    void OnEscape()
    {
        // Asks Scene.ChangeTo for MainScene with four false flags; it saves nothing first.
        Scene.ChangeTo("MainScene", new bool[4]);
    }
    #endregion
}
#endregion //edit logic
