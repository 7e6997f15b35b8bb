/*
 * Holds one level's editable settings and relays editor commands. The settings are color rates, an
 * easy-rate set, cascade options, four missions and a list of spawn rules. Each command method
 * calls its Action only when a handler is attached, so unhooked commands do nothing. New and Add
 * first reset the settings through Init, and only when their handler is set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// One mission slot: every field starts at zero.
/// </summary>
public class MissionConditions
{
    public int missionType;
    public int type;
    public int blockColor;
    public int detailType;
    public int missionCount;
    public int blockLife;

	public MissionConditions()
	{
        missionType = 0;
        type = 0;
        blockColor = 0;
        detailType = 0;
        missionCount = 0;
        blockLife = 0;
	}
}

public class SpawnConditions
{
    public int blockType;
    public int detailType;
    public int blockColor;
    public int blockLife;
    public int max;
    public int min;
    public int spawnCount;
    public int interval;
    /// <summary>
    /// Columns this spawn rule applies to; an empty list is the default.
    /// </summary>
    public List<int> cols = new List<int>();

    public SpawnConditions()
    {
        blockType = 0;
        detailType = 0;
        blockColor = 0;
        blockLife = 0;
        max = 0;
        min = 0;
        spawnCount = 0;
        interval = 0;
        cols = new List<int>();
    }
}
/// <summary>
/// Color weights for the editor. Red, yellow, green and blue default to 100, while pink and orange
/// default to 0.
/// </summary>
[System.Serializable]
public class EditRate
{
    public int pink;
    public int orange;
    public int red = 100;
    public int yellow = 100;
    public int green = 100;
    public int blue = 100;

    public EditRate()
    {
    }


}


/// <summary>
/// Cascade settings: cascading is on by default, with spawnRate 20 and the same color defaults as
/// EditRate.
/// </summary>
[System.Serializable]
public class CascadeRate
{
    public int pink;
    public int orange;
    public bool isCascade = true;
    public int spawnRate = 20;
    public int red = 100;
    public int yellow = 100;
    public int green = 100;
    public int blue = 100;

    public CascadeRate()
    {
    }


}
public class EditLevelConditions : MonoBehaviour
{
    [HideInInspector]
    public string author;
    [HideInInspector]
    public int levelIndex;
    [HideInInspector]
    public int levelLength;
    public bool isEasyRate = false;

    public int touch = 100;
    public int dynamicRate = 5;

    public int startCheckLevel = 1;
    public int endCheckLevel = 9999;

    public EditRate rate = new EditRate();
    public EditRate easyRate = new EditRate();
    public CascadeRate cascase = new CascadeRate();

    /// <summary>
    /// Always four mission slots, each created rather than left null.
    /// </summary>
    public MissionConditions[] mission = new MissionConditions[4] { new MissionConditions(), new MissionConditions(), new MissionConditions(), new MissionConditions() };
    public List<SpawnConditions> spawn = new List<SpawnConditions>();
    
    public Action<int> OnLevelLoad;
    public Action<int> OnDeleteLevel;
    public Action<int, int> OnChangeLevel;
    public Action<int> OnNew;
    public Action<int> OnAdd;
    public Action<int> OnSaveLevel;
    public Action OnAutoMission;

    public Action OnSplit;

    public Action OnMerge;

    public Action<int, int> OnAllLevelCheckMission;
    public Action OnLevelCheckMission;

    /// <summary>
    /// Resets the rates, missions and spawn rules. It leaves dynamicRate, startCheckLevel,
    /// endCheckLevel, author, levelIndex and levelLength as they are.
    /// </summary>
    public void Init()
    {
        isEasyRate = false;
        
        touch = 100;
        rate = new EditRate();
        easyRate = new EditRate();
        cascase = new CascadeRate();
        mission = new MissionConditions[4] { new MissionConditions(), new MissionConditions(), new MissionConditions(), new MissionConditions() };
        spawn = new List<SpawnConditions>();
    }

    public void LoadLevel(int index)
    {
        if (OnLevelLoad != null)
        {
            OnLevelLoad(index);
        }
    }

    public void ChangeLevel(int index, int index2)
    {
        if (OnChangeLevel != null)
        {
            OnChangeLevel(index, index2);
        }
    }

    public void DeleteLevel(int index)
    {
        if (OnDeleteLevel != null)
        {
            OnDeleteLevel(index);
        }
    }

    public void New(int index)
    {
        // Without a handler, nothing happens: not even Init runs, so the current settings are
        // kept.
        if (OnNew != null)
        {
            this.Init();

            OnNew(index);
        }
    }

    public void Add(int index)
    {
        if (OnAdd != null)
        {
            this.Init();

            OnAdd(index);
        }
    }

    public void SaveLevel(int index)
    {
		if(OnSaveLevel != null) 
        {
			OnSaveLevel(index);
        }
	}

    public void Split()
    {
        if (OnSplit != null)
        {
            OnSplit();
        }
    }

    public void Merge()
    {
        if (OnMerge != null)
        {
            OnMerge();
        }
    }

    public void AutoMission()
    {
        if (OnAutoMission != null)
        {
            OnAutoMission();
        }
    }

    /// <summary>
    /// Passes the check range as given; the fields startCheckLevel and endCheckLevel (defaults 1
    /// and 9999) aren't read here.
    /// </summary>
    public void AllLevelCheckMission(int _startCheckLevel, int _endCheckLevel)
    {
        if (OnAllLevelCheckMission != null)
        {
            OnAllLevelCheckMission(_startCheckLevel, _endCheckLevel);
        }
    }
    public void LevelCheckMission()
    {
        if (OnLevelCheckMission != null)
        {
            OnLevelCheckMission();
        }
    }
}
