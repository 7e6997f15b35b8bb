/*
 * Lays out and refreshes a scrollable four-column grid of level widgets. OnEnterScene starts
 * CoInit, which unlocks the first level and then rebuilds the grid when there are no widgets or
 * their count differs from levelData; otherwise it only re-binds data. Both paths unlock any
 * locked level whose predecessor is cleared, then scroll toward the highest cleared level.
 * Clicking an unlocked level stores it as the current level and opens the ready popup or the heart
 * store.
 */
using Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LevelSceneHandler : MonoBehaviour, IGameScene, IHandlerBase
{
    [SerializeField] Camera cam         = default;
    [SerializeField] GameObject curtain = default;

    public Camera camera;
    public tk2dUIScrollableArea pageArea;
    public GameObject pageContents;
    public GameObject topMask;
    public GameObject bottom;
    public GameObject comingSoon;

    public BannerAnchor bannerAnchor;

    /// <summary>
    /// Widget i shows levelData[i]; UpdateList indexes both by the same i.
    /// </summary>
    List<LevelHandler> widgets = new List<LevelHandler>();

    private float originalwidgetInterval = 3;
    /// <summary>
    /// Row spacing used by CreateList, recomputed from topMask and bottom before each rebuild.
    /// </summary>
    private float widgetInterval = 3;

    /// <summary>
    /// Seconds since scene entry, gating the E shortcut in Update.
    /// </summary>
    float time = 0;

    void Update()
    {
        time += Time.deltaTime;

       if(Input.GetKey(KeyCode.E) && time > 0.1f)
       {
            Scene.ChangeTo("EditScene");
            // Pushing the timer to -100 stops the key from firing again for about 100 seconds.
            time = -100f;
       }
    }

    public void DoDataExchange()
    {
    }

    public void OnEnterScene(object param)
    {
        time = 0;

        Director.Instance.isEdit = false;

        StartCoroutine(CoInit());
    }

    public void OnDidEnterScene()
    {
        // With the IsRich flag or any adfree item, the banner anchor goes to the bottom position;
        // otherwise it repositions itself.
        if(PriveLio.Store.UncleBill.IsRich  || PriveLio.Wallet.GetItemCount("adfree") > 0)
        {
            GemBannerAnchor.SetBottomPosition(bannerAnchor.gameObject);
        }
        else
        {
            bannerAnchor.UpdatePosition();
        }
    }

    public void OnLeaveScene()
    {
    }

    IEnumerator CoInit()
    {
        yield return new WaitForEndOfFrame();
        // Level 0 is forced unlocked, and saved only when its flag actually changes.
        if (DataContainer<Root>.Data.levelData[0].record.locked)
        {
            DataContainer<Root>.Data.levelData[0].record.locked = false;
            DataContainer<Root>.Data.levelData[0].SaveContext();
        }

        if (widgets.Count <= 0 || (DataContainer<Root>.Data.levelData.Length != widgets.Count))
        {
            // The interval must be recomputed before CreateList, which spaces rows with it.
            GemBannerAnchor.SetBottomPosition(bottom);
            widgetInterval = GemBannerAnchor.GetWidgetInterval(topMask, bottom, originalwidgetInterval);
            CreateList();
        }
        else
        {
            UpdateList();
        }
    }

    private void CreateList()
    {
        // Old widgets are destroyed first so a rebuild never leaves duplicates under pageContents.
        foreach(var widget in widgets)
		{
            Destroy(widget.gameObject);
		}
        widgets.Clear();

        var pos     = Vector3.zero;

        pos.y = topMask.transform.localPosition.y;
        pos.x = -4f;
        pos.z = -1;
        // The first widget sits at x=-4, 4 units below the top mask.
        pos.y -= 4;
       
        int _clearLevelCount = 0;
        float _currentYPos = 0f;
        for (int i = 0; i < SingletonMonoBehaviour<PlannerBuild>.Instance.lastLevelNumber; i++)
        {
            // Unlocks level i when level i-1 is cleared, so progress catches up after a clear.
            if ((i - 1 >= 0) && DataContainer<Root>.Data.levelData[i].record.locked && DataContainer<Root>.Data.levelData[i - 1].record.isClear)
            {
                DataContainer<Root>.Data.levelData[i].record.locked = false;
                DataContainer<Root>.Data.levelData[i].SaveContext();
            }

            var instance = Widget.Create<LevelHandler>();
            instance.transform.parent = pageContents.transform;
            instance.transform.localPosition = pos;

            // Four columns: x runs -4, -4/3, 4/3, 4. After every fourth widget (i=3, 7, …) x
            // resets and y drops one row, except after the last level, so pos stays on the last
            // row.
            if ((i + 1) % 4 == 0 && (i + 1 != SingletonMonoBehaviour<PlannerBuild>.Instance.lastLevelNumber))
            {
                pos.x = -4f;
                pos.y -= widgetInterval;
            }
            else
			{
                pos.x += 8f / 3f;
			}

            instance.transform.localScale = Vector3.one;

            instance.gameObject.name = $"{i:D3}.{instance.gameObject.name}";

            instance.SetData(DataContainer<Root>.Data.levelData[i]);

            widgets.Add(instance);
            // Ends holding the highest cleared index and its row y.
            if (DataContainer<Root>.Data.levelData[i].record.isClear)
			{
                _clearLevelCount = i;
                _currentYPos = instance.transform.localPosition.y;
            }
        }

        // The coming-soon marker sits 2 units below the last row.
        pos.y -= 2;
        comingSoon.transform.localPosition = new Vector3(0, pos.y, 0);


        // Bounds start as a zero-size box at pageContents, then grow to cover every widget and the
        // marker. Their height plus 6 becomes the content length.
        var bounds = new Bounds(pageContents.gameObject.transform.position, Vector3.zero);
        for (int i = 0; i < widgets.Count; i++)
        {
            bounds.Encapsulate(widgets[i].GetComponent<Renderer>().bounds);
        }
        bounds.Encapsulate(comingSoon.GetComponent<Renderer>().bounds);

        pageArea.ContentLength = bounds.size.y + 6;
        // Treats topMask and bottom as lying on opposite sides of zero.
        pageArea.VisibleAreaLength = Mathf.Abs(topMask.transform.localPosition.y) + Mathf.Abs(bottom.transform.localPosition.y);

        SetScrollPosition(_clearLevelCount, Mathf.Abs(_currentYPos));
    }

    private void UpdateList()
    {
        int _clearLevelCount = 0;
        float _currentYPos = 0f;
        for (int i = 0; i < SingletonMonoBehaviour<PlannerBuild>.Instance.lastLevelNumber; i++)
        {
            if ((i - 1 >= 0) && DataContainer<Root>.Data.levelData[i].record.locked && DataContainer<Root>.Data.levelData[i - 1].record.isClear)
            {
                DataContainer<Root>.Data.levelData[i].record.locked = false;
                DataContainer<Root>.Data.levelData[i].SaveContext();
            }

            widgets[i].SetData(DataContainer<Root>.Data.levelData[i]);
            if (DataContainer<Root>.Data.levelData[i].record.isClear)
            {
                _clearLevelCount = i;
                _currentYPos = widgets[i].transform.localPosition.y;
            }
        }

        SetScrollPosition(_clearLevelCount, Mathf.Abs(_currentYPos));
    }

    private void SetScrollPosition(int stageIndex, float currentPosition)
    {
        // Only scrolls when the highest cleared index is above 12. Example: y=-30, content 60,
        // visible 20 gives 30/40 = 0.75.
        if (stageIndex > 12)
        {
            pageArea.Value = currentPosition / (pageArea.ContentLength - pageArea.VisibleAreaLength);
        }
        else
        {
            pageArea.Value = 0f;
        }
    }

    public void OnClick_stage(LevelHandler handler)
    {
        // Locked levels ignore clicks unless the cheat profile is enabled.
        if(handler.level.record.locked && !PriveLio.Profile.IsEnableCheat)
        {
            return;
        }

        DataContainer<Root>.Data.currentLevel = handler.level;
        Director.Instance.isEdit = false;

        // Needs at least one heart or infinite hearts; otherwise the heart store opens.
        if(PriveLio.Wallet.GetItemCount("heart") > 0 || HeartSystem.IsInfinityHeart())
        {
            ShowReadyPopup();
        }
        else
        {
            Scene.QueuePopup("HeartStorePopup");
        }
    }

    private void ShowReadyPopup()
    {
        // Sends the level and false. The callback expects [0] as the bool ready flag and [1] as
        // the bool[] passed on to PlayScene.
        Scene.QueuePopup("ReadyPopup", new object[2] {DataContainer<Root>.Data.currentLevel, false }, (_obj) => {
            var _param = (object[])_obj;
            var _readyResult = (bool)_param[0];
            var _result = (bool[])_param[1];
            if (_readyResult)
                Scene.ChangeTo("PlayScene", _result);
            });
    }

    void OnClickStore()
    {
        BMSoundHelper.Play("button_click");
        Scene.QueuePopup("StorePopup");
    }

    void OnClickSetting()
    {
        BMSoundHelper.Play("button_click");
        // A true result from the settings popup returns to MainScene with four false flags.
        Scene.QueuePopup("SettingPopup", true, (isBack) => {
            if ((bool)isBack)
                Scene.ChangeTo("MainScene", new bool[4] { false, false, false, false });
        });
    }

    /// <summary>
    /// Escape behaves like the settings button.
    /// </summary>
    void OnEscape()
    {
        OnClickSetting();
    }
}
