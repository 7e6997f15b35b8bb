/*
 * Drives one button on the level-select screen. SetData shows the stage number, picks the button
 * and star sprites from the level's locked and cleared state, and sets tutorial unlock flags when
 * certain cleared stages are shown. Clicking plays a sound and passes this handler to the
 * LevelSceneHandler on the scene root.
 */
using PriveLio;
using Data;
using TMPro;
using UnityEngine;

/// <summary>   Level handler. </summary>
public class LevelHandler : MonoBehaviour, IWidget, IHandlerBase
{
    public tk2dSprite btnSprite;
    public TextMeshPro levelnum;
    public Data.LevelData level;
    public tk2dSprite star;

	//--------------------------------------------------------------------------//
    //                                           
    //--------------------------------------------------------------------------//
    //=============================================================
    /// <summary>   Sets a data.   </summary>
    ///
    /// <param name="_level">   The level.  </param>
    public void SetData(Data.LevelData _level)
    {
        // With the cheat enabled, the record is marked unlocked before it is stored, so every
        // level shows as playable.
        if (Profile.IsEnableCheat == true)
            _level.record.locked = false;
        
        level = _level;
        // stage is zero-based for display: stage 0 is labelled "1".
        levelnum.text = string.Format("{0}", level.stage + 1);

		// Locked shows a gray button with no star; unlocked and cleared shows a blue button with a
		// lit star; unlocked and not cleared shows an orange button with an unlit star.
		if (level.record.locked == true)
		{
			star.gameObject.SetActive(false);
			btnSprite.SetSprite("level_gray");
		}
        else
		{
            star.gameObject.SetActive(true);
			if (level.record.isClear == true)
			{
                star.SetSprite("star_lighton");
				btnSprite.SetSprite("level_blue");
			}
			else
			{
                star.SetSprite("star_lightoff");
				btnSprite.SetSprite("level_orange");
			}
		}

        // Cleared stages 10, 13, 18, 20 and 25 set isUnlockHammer, isUnlockFirerocketRow,
        // isUnlockFirerocketCol, isUnlockBrush and isUnlockCrystalCube. Each flag is checked
        // first, so SaveContext runs only the first time. Each stage number matches at most one
        // branch of the chain.
        if (level.stage + 1 == 10 && level.record.isClear && DataContainer<Root>.Data.tutorialdata.record.isUnlockHammer == false)
        {
            DataContainer<Root>.Data.tutorialdata.record.isUnlockHammer = true;
            DataContainer<Root>.Data.tutorialdata.SaveContext();
        }
        else if (level.stage + 1 == 20 && level.record.isClear && DataContainer<Root>.Data.tutorialdata.record.isUnlockBrush == false)
        {
            DataContainer<Root>.Data.tutorialdata.record.isUnlockBrush = true;
            DataContainer<Root>.Data.tutorialdata.SaveContext();
        }
        else if (level.stage + 1 == 18 && level.record.isClear && level.record.isClear &&  DataContainer<Root>.Data.tutorialdata.record.isUnlockFirerocketCol == false)
        {
            DataContainer<Root>.Data.tutorialdata.record.isUnlockFirerocketCol = true;
            DataContainer<Root>.Data.tutorialdata.SaveContext();
        }
        else if (level.stage + 1 == 13 && level.record.isClear && DataContainer<Root>.Data.tutorialdata.record.isUnlockFirerocketRow == false)
        {
            DataContainer<Root>.Data.tutorialdata.record.isUnlockFirerocketRow = true;
            DataContainer<Root>.Data.tutorialdata.SaveContext();
        }
        else if (level.stage + 1 == 25 && level.record.isClear && DataContainer<Root>.Data.tutorialdata.record.isUnlockCrystalCube == false)
        {
            DataContainer<Root>.Data.tutorialdata.record.isUnlockCrystalCube = true;
            DataContainer<Root>.Data.tutorialdata.SaveContext();
        }

        this.DoDataExchange();
    }
	//=============================================================
    /// <summary>   Executes the data exchange operation.   </summary>
    public void DoDataExchange()
    {
        
    }
    //=============================================================
    /// <summary>   Executes the click action on the level.    </summary>
    void OnClick_Self()
    {
        BMSoundHelper.Play("button_click", isLoop:false, volume:1f);

        // The scene root is searched from the parent's GameObject, so the button has to be
        // parented inside a scene that has a LevelSceneHandler.
        LevelSceneHandler sceneRoot = Scene.FindSceneRoot(this.transform.parent.gameObject).GetComponent<LevelSceneHandler>();
        sceneRoot.OnClick_stage(this);
    }
}
