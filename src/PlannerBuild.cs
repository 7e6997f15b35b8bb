/*
 * Caps the inspector-set `lastLevelNumber` to the number of loaded levels, with zero or less
 * meaning every level. The inspector value is kept in `originLastLevelNumber` so
 * `UpdatePlannerBuild` can recompute the cap after level data changes; e.g. 500 with 300 levels
 * gives 300, and 0 gives 300.
 */
using UnityEngine;
using PriveLio;
using Data;

public class PlannerBuild : SingletonMonoBehaviour<PlannerBuild>
{
    [HideInInspector]
    public int originLastLevelNumber;
    public int lastLevelNumber;

    // Use this for initialization
    void Start()
    {
        originLastLevelNumber = lastLevelNumber;
        lastLevelNumber = DataContainer<Root>.Data.levelData.Length < lastLevelNumber ? DataContainer<Root>.Data.levelData.Length : lastLevelNumber;
        lastLevelNumber = lastLevelNumber <= 0 ? DataContainer<Root>.Data.levelData.Length : lastLevelNumber;
    }

    public void UpdatePlannerBuild()
    {
        lastLevelNumber = DataContainer<Root>.Data.levelData.Length < originLastLevelNumber ? DataContainer<Root>.Data.levelData.Length : originLastLevelNumber;
        lastLevelNumber = lastLevelNumber <= 0 ? DataContainer<Root>.Data.levelData.Length : lastLevelNumber;
    }
}
