/*
 * Runs the play scene for one puzzle level, from entry through clear or failure to the return to
 * MainScene. OnEnterScene subscribes to the static PuzzleCtrlEventHandler events and stores the
 * booster flags from its parameter, then calls Init. Init sizes the grid cells to the screen,
 * centers puzzleCtrl, refreshes the item buttons from Wallet counts and hands the level to
 * puzzleCtrl. Puzzle events flow back here as move counts, item use, tutorial steps, clear and
 * fail, and each of these drives the popup chains and the saved records. DwattStart and DwattEnd
 * bracket every attempt, and OnLeaveScene must remove each handler that OnEnterScene added.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PriveLio;
using PriveLio.Store;
using Data;

/// <summary>
/// OnEnterScene expects its param to be a bool[] of booster flags, and that array is forwarded to
/// puzzleCtrl on every load.
/// </summary>
public class PlaySceneHandler : MonoBehaviour, IGameScene, IHandlerBase {
    [SerializeField]
    private Camera cam;

    [SerializeField]
    private GameObject curtain;
    public tk2dSprite background;
    public PuzzleCtrl puzzleCtrl;

    public TMPro.TextMeshPro remainCount;
    public TMPro.TextMeshPro levelText;

    public GameObject top;
    public GameObject bottom;

    public GameObject itemDrill;
    public GameObject itemCol;
    public GameObject itemRow;
    public GameObject itemPop;
    public GameObject itemBrush;

    public GameObject itemDrillLock;
    public GameObject itemColLock;
    public GameObject itemRowLock;
    public GameObject itemPopLock;
    public GameObject itemBrushLock;

    public TMPro.TextMeshPro itemDrillCount;
    public TMPro.TextMeshPro itemColCount;
    public TMPro.TextMeshPro itemRowCount;
    public TMPro.TextMeshPro itemPopCount;
    public TMPro.TextMeshPro itemBrushCount;

    public GameObject itemDrillPlus;
    public GameObject itemColPlus;
    public GameObject itemRowPlus;
    public GameObject itemPopPlus;
    public GameObject itemBrushPlus;

    public GameObject itemDrillCheck;
    public GameObject itemColCheck;
    public GameObject itemRowCheck;
    public GameObject itemPopCheck;
    public GameObject itemBrushCheck;

    public tk2dSprite itemDrillCountBg;
    public tk2dSprite itemColCountBg;
    public tk2dSprite itemRowCountBg;
    public tk2dSprite itemPopCountBg;
    public tk2dSprite itemBrushCountBg;

    public tk2dSprite[] itemBgs;
    public tk2dSprite[] itemLockBgs;

    public GameObject bottomBg;
    public tk2dSlicedSprite itemBlackBg;

    public PopupAnimation tutorialPopupAnimation;

    public GameObject topPoint;
    public GameObject bottomPoint;

    public tk2dSprite topBg;
    public tk2dSprite topBg2;
    public tk2dSlicedSprite toplineBg;
    public tk2dSlicedSprite toplineBg2;

    public tk2dSprite chaBg;

    public float autoTimeScale;

    public BannerAnchor bannerAnchor;

    private LevelData currentLevel;

    /// <summary>
    /// Counts how many times the player accepted a continue during the current attempt. Init resets
    /// it, ContinuePopup receives it, and DwattEnd logs it.
    /// </summary>
    private int retryCount = 0;

    /// <summary>
    /// Gates OnTouchCount. Init decides it per level, and it is only decided when Init is not in
    /// screenshot mode.
    /// </summary>
    private bool isShowTutorial;
    /// <summary>
    /// Set from the tutorial popup's result. Once true, every running CoTutorial exits at its next
    /// loop check. Only a non-screenshot Init resets it.
    /// </summary>
    private bool isSkip;

    private float time;
    private bool isClearTime;

    /// <summary>
    /// Static, so it is shared by every instance. DwattStart sets it and DwattEnd clears it, so
    /// stage end events are only sent while a start is pending.
    /// </summary>
    private static bool isProgressLevel = false;
    /// <summary>
    /// Captured in DwattStart. While it is true, a failed attempt in DwattEnd costs no heart.
    /// </summary>
    private bool isInfinity;
    /// <summary>
    /// Passed to MainScene as the third flag. It is set when this clear advanced the crown level.
    /// </summary>
    private bool isCrownClear;
    /// <summary>
    /// Passed to MainScene as the fourth flag. It is set when this clear added to the gem hunt
    /// count.
    /// </summary>
    private bool isHuntClear;

    /// <summary>
    /// Holds three booster flags. The scene parameter or ReadyPopup's result replaces the array,
    /// and LoadLevel passes it to puzzleCtrl.
    /// </summary>
    private bool[] useBoosters = new bool[] { false, false, false };

    void Update() {
    }

    public void DoDataExchange() {
    }

    /// <summary>
    /// Subscribes before calling Init, so the handlers are attached by the time
    /// puzzleCtrl.LoadLevel runs. The background sprite comes from LastLevel(), not from
    /// currentLevel.
    /// </summary>
    public void OnEnterScene(object param) {
        CheckBanner();
        background.SetSprite(Episode.GetPlaySpriteName(DataContainer<Root>.Data.LastLevel()));
        Director.Instance.bgmName = "playscene";
        Director.Instance.BGMSetting();
        time = 0;

        //Event
        PuzzleCtrlEventHandler.onPuzzlePrevClear += OnPrevClear;
        PuzzleCtrlEventHandler.onPuzzleClear += OnClear;
        PuzzleCtrlEventHandler.onPuzzleFail += OnFail;
        PuzzleCtrlEventHandler.onRemainCount += OnRemainCount;
        PuzzleCtrlEventHandler.onUseItem += OnUseItem;
        PuzzleCtrlEventHandler.onTouchCount += OnTouchCount;

        // This is a direct cast. A param that is not a bool[] throws here, and a null param leaves
        // useBoosters null.
        useBoosters = (bool[])param;

        Init();
    }

    /// <summary>
    /// If UncleBill.IsRich is set or an "adfree" item is owned, the banner anchor is pinned to the
    /// bottom. Otherwise it recalculates its own position.
    /// </summary>
    public void OnDidEnterScene() {
        if (UncleBill.IsRich || Wallet.GetItemCount("adfree") > 0) {
            GemBannerAnchor.SetBottomPosition(bannerAnchor.gameObject);
        } else {
            bannerAnchor.UpdatePosition();
        }
    }

    /// <summary>
    /// The events are reached through the type, so they outlive this object. Without these
    /// removals, each later entry would stack another copy of every handler.
    /// </summary>
    public void OnLeaveScene() {
        Director.Instance.bgmName = "mainscene";
        Director.Instance.BGMSetting();

        PuzzleCtrlEventHandler.onPuzzlePrevClear -= OnPrevClear;
        PuzzleCtrlEventHandler.onPuzzleClear -= OnClear;
        PuzzleCtrlEventHandler.onPuzzleFail -= OnFail;
        PuzzleCtrlEventHandler.onRemainCount -= OnRemainCount;
        PuzzleCtrlEventHandler.onUseItem -= OnUseItem;
        PuzzleCtrlEventHandler.onTouchCount -= OnTouchCount;
    }

    /// <summary>
    /// Removes the banner under the same two conditions that OnDidEnterScene checks.
    /// </summary>
    private void CheckBanner() {
        if (UncleBill.IsRich || Wallet.GetItemCount("adfree") > 0) {
            Director.BannerDestroy();
        }
    }

    #region UI Setting
    /// <summary>
    /// Resets the per-attempt state and lays out the board for currentLevel. It is called on entry,
    /// on retry from ShowReadyPopup, and with isScreenShot true by the screenshot and edit-clear
    /// paths. That flag skips tutorial setup and the ReadyRibbonPopup.
    /// </summary>
    private void Init(bool isScreenShot = false) {
        isCrownClear = false;
        isHuntClear = false;
        isClearTime = false;

        itemBlackBg.gameObject.SetActive(false);
        // These are the same depths that SetItemCheck uses when no item is selected, so the
        // layering starts in its neutral state.
        top.transform.SetLocalPositionZ(-20);
        bottom.transform.SetLocalPositionZ(-20);

        retryCount = 0;

        SetItemActive();
        SetItemCount();
        SetItemCheck(UseItem.NONE);

        GemBannerAnchor.SetBottomPosition(bottom);

        // GridView Setting
        Vector2 screenSize = GemBannerAnchor.GetScreenSize();

        // The cell width fills the screen width minus a 0.6 margin, split across the grid columns.
        // For example, a screen width of 6.0 over 9 columns gives (6.0 - 0.6) / 9 = 0.6.
        float cellWidth = (screenSize.x - 0.6f) / Coordinate.width;

        // Cells are 4% taller than wide. If the grid would be taller than the gap between topPoint
        // and bottomPoint, the width is recomputed from that gap instead. For example, 0.6 * 1.04
        // * 9 = 5.616; against a 5.0 gap the width becomes 5.0 / (9 * 1.04) ≈ 0.534.
        if (cellWidth * 1.04f * Coordinate.height > topPoint.transform.position.y - bottomPoint.transform.position.y)
        {
            cellWidth = (topPoint.transform.position.y - bottomPoint.transform.position.y) / (Coordinate.height * 1.04f);
        }

        // These static cell sizes are read by SetCtrlPosition below and by any other code that
        // places cells.
        Coordinate.sizeX = 1 * cellWidth;
        Coordinate.sizeY = 1.04f * cellWidth;

        // currentLevel has to be assigned before SetCtrlPosition, LoadLevel and the tutorial
        // checks, because all of them read it.
        currentLevel = DataContainer<Root>.Data.currentLevel;

        if (isScreenShot == false) {
            isSkip = false;

            TutorialInfo.TutorialInit(currentLevel.stage);

            // Tutorials are normally shown only until the level is cleared. The exception is a
            // first step (touch count 0) of ITEM type on a level whose record flag is already
            // false; that combination turns tutorials off.
            List<TutorialInfo.Tutorial> firstSteps = TutorialInfo.GetTutorials(currentLevel.stage, 0);
            if (firstSteps.Count > 0 && firstSteps[0].tutorialType == TutorialType.ITEM && currentLevel.record.isShowTutorial == false) {
                isShowTutorial = false;
            } else {
                isShowTutorial = !currentLevel.record.isClear;
            }

            TutorialInfo.TutorialInit(currentLevel.stage);

            // The record flag is consumed once. It is cleared and saved after the decision above,
            // so the item tutorial only runs on the first entry that still has the flag set.
            if (currentLevel.record.isShowTutorial) {
                currentLevel.record.isShowTutorial = false;

                currentLevel.SaveContext();
            }
        }

        SetCtrlPosition();

        // The move counter starts at the level's touch limit, and OnRemainCount updates it
        // afterwards.
        remainCount.text = currentLevel.touchLimit + string.Empty;
        // stage is zero-based, so stage 0 displays as "Level 1".
        levelText.text = string.Format("Level {0}", currentLevel.stage + 1);

        LoadLevel();

        if (isScreenShot == false) {
            // puzzleCtrl waits for SetCloseReadyRibbon before play continues. That call comes from
            // the popup's close callback here, and from a direct call in screenshot mode.
            Scene.ShowPopup("ReadyRibbonPopup", currentLevel, (isClose) =>
            {
                puzzleCtrl.SetCloseReadyRibbon();
            });
        } else {
            puzzleCtrl.SetCloseReadyRibbon();
        }
    }

    /// <summary>
    /// Steps currentLevel through every entry in levelData and runs Init(true) for each one. It
    /// saves a PNG named after the 1-based index into ScreenShot/Level, which sits one folder above
    /// the data path, and waits 0.1 s between captures.
    /// </summary>
    IEnumerator CoStartScreenShot() {
        for (int i = 0; i < DataContainer<Root>.Data.levelData.Length; ++i)
        {
            DataContainer<Root>.Data.currentLevel = DataContainer<Root>.Data.levelData[i];
            Init(true);

            if (!System.IO.Directory.Exists(Application.dataPath + "/../ScreenShot/Level"))
            {
                System.IO.Directory.CreateDirectory(Application.dataPath + "/../ScreenShot/Level");
            }

            // Index 0 is saved as Level_1.png.
            var fileName = Application.dataPath + "/../ScreenShot/Level/Level_" + (i + 1) + ".png";
            Application.CaptureScreenshot(fileName);

            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(0.1f);

        time = 0;
    }

    /// <summary>
    /// Captures only the current level, naming the file with its 1-based stage number.
    /// </summary>
    IEnumerator CoScreenShot() {
        if (!System.IO.Directory.Exists(Application.dataPath + "/../ScreenShot/Level"))
        {
            System.IO.Directory.CreateDirectory(Application.dataPath + "/../ScreenShot/Level");
        }

        var fileName = Application.dataPath + "/../ScreenShot/Level/Level_" + (DataContainer<Root>.Data.currentLevel.stage + 1) + ".png";
        Application.CaptureScreenshot(fileName);

        yield return new WaitForSeconds(0.1f);

        time = 0;
    }

    /// <summary>
    /// Finds the bounding box of the non-empty cells, then offsets puzzleCtrl so that box is
    /// centered horizontally and sits around the vertical midpoint of topPoint and bottomPoint. The
    /// 99 and -99 sentinels are replaced as soon as the first non-empty cell is found.
    /// </summary>
    private void SetCtrlPosition() {
        int minX = 99;
        int maxX = -99;
        int minY = 99;
        int maxY = -99;
        for (int x = 0; x < Coordinate.width; ++x)
        {
            for (int y = 0; y < Coordinate.height; ++y)
            {
                // layerInfo is stored column by column, so cell (x, y) is at index x * height + y.
                if (currentLevel.layerInfo[(x * Coordinate.height) + y].layerType != (int)LayerType.EMPTY)
                {
                    if (x < minX)
                    {
                        minX = x;
                    }
                    if (x > maxX)
                    {
                        maxX = x;
                    }
                    if (y < minY)
                    {
                        minY = y;
                    }
                    if (y > maxY)
                    {
                        maxY = y;
                    }
                }
            }
        }

        int width = maxX - minX + 1;
        int height = maxY - minY + 1;

        // Moves the box's left edge to the origin, then adds half the unused columns. In a 9-wide
        // grid with cells in x 2..6 (width 5), this gives -2*sizeX + (4/2)*sizeX = 0. With cells
        // in x 0..4, it shifts right by 2*sizeX.
        float minPosX = -(minX * Coordinate.sizeX) + ((Coordinate.width - width) / 2.0f * Coordinate.sizeX);
        float minPosY = -(minY * Coordinate.sizeY) + ((Coordinate.height - height) / 2.0f * Coordinate.sizeY);
        // The midpoint is taken in world y but added to the local position, so the two only match
        // when the parent has no vertical offset or scale.
        float center = (topPoint.transform.position.y + bottomPoint.transform.position.y) / 2;
        puzzleCtrl.transform.localPosition = new Vector3(minPosX, minPosY, 0) + (Vector3.up * center);
    }

    /// <summary>
    /// DwattStart runs first and records the attempt. isLastLevelPlay is true only for a level not
    /// yet cleared, and it is saved before loading. OnClear's crown and gem hunt rewards and
    /// NoContinue's crown reset all depend on this flag.
    /// </summary>
    private void LoadLevel() {
        DwattStart();

        if (currentLevel.record.isClear == true)
        {
            DataContainer<Root>.Data.gamedata.record.isLastLevelPlay = false;
        }
        else
        {
            DataContainer<Root>.Data.gamedata.record.isLastLevelPlay = true;
        }

        DataContainer<Root>.Data.gamedata.SaveContext();

        // The saved crownLevel and the current booster flags go to puzzleCtrl together with the
        // level.
        puzzleCtrl.LoadLevel(currentLevel, DataContainer<Root>.Data.gamedata.record.crownLevel, useBoosters);
    }

    private void OnRemainCount(int count) {
        remainCount.text = count + string.Empty;
    }

    /// <summary>
    /// Each of the five buttons shows either its active object or its lock object, following one
    /// tutorial unlock flag. The drill button follows isUnlockHammer.
    /// </summary>
    private void SetItemActive() {
        itemDrill.SetActive(DataContainer<Root>.Data.tutorialdata.record.isUnlockHammer);
        itemDrillLock.SetActive(!DataContainer<Root>.Data.tutorialdata.record.isUnlockHammer);

        itemCol.SetActive(DataContainer<Root>.Data.tutorialdata.record.isUnlockFirerocketCol);
        itemColLock.SetActive(!DataContainer<Root>.Data.tutorialdata.record.isUnlockFirerocketCol);

        itemRow.SetActive(DataContainer<Root>.Data.tutorialdata.record.isUnlockFirerocketRow);
        itemRowLock.SetActive(!DataContainer<Root>.Data.tutorialdata.record.isUnlockFirerocketRow);

        itemPop.SetActive(DataContainer<Root>.Data.tutorialdata.record.isUnlockCrystalCube);
        itemPopLock.SetActive(!DataContainer<Root>.Data.tutorialdata.record.isUnlockCrystalCube);

        itemBrush.SetActive(DataContainer<Root>.Data.tutorialdata.record.isUnlockBrush);
        itemBrushLock.SetActive(!DataContainer<Root>.Data.tutorialdata.record.isUnlockBrush);
    }

    /// <summary>
    /// For each item, a positive count shows the number on a "btn_blue_xs" background and hides the
    /// plus sign. A count of zero or less shows the plus sign on "btn_green_xs" and hides the
    /// number. The text is written even while it is hidden.
    /// </summary>
    private void SetItemCount() {
        // Drill Item
        int itemDrillCountValue = Wallet.GetItemCount("item_drill");

        itemDrillPlus.SetActive(itemDrillCountValue <= 0);
        itemDrillCount.gameObject.SetActive(itemDrillCountValue > 0);
        itemDrillCount.text = itemDrillCountValue + string.Empty;
        itemDrillCountBg.spriteName = itemDrillCountValue > 0 ? "btn_blue_xs" : "btn_green_xs";

        int itemColCountValue = Wallet.GetItemCount("item_col");
        itemColPlus.SetActive(itemColCountValue <= 0);
        itemColCount.gameObject.SetActive(itemColCountValue > 0);
        itemColCount.text = itemColCountValue + string.Empty;
        itemColCountBg.spriteName = itemColCountValue > 0 ? "btn_blue_xs" : "btn_green_xs";

        int itemRowCountValue = Wallet.GetItemCount("item_row");
        itemRowPlus.SetActive(itemRowCountValue <= 0);
        itemRowCount.gameObject.SetActive(itemRowCountValue > 0);
        itemRowCount.text = itemRowCountValue + string.Empty;
        itemRowCountBg.spriteName = itemRowCountValue > 0 ? "btn_blue_xs" : "btn_green_xs";

        int itemPopCountValue = Wallet.GetItemCount("item_pop");
        itemPopPlus.SetActive(itemPopCountValue <= 0);
        itemPopCount.gameObject.SetActive(itemPopCountValue > 0);
        itemPopCount.text = itemPopCountValue + string.Empty;
        itemPopCountBg.spriteName = itemPopCountValue > 0 ? "btn_blue_xs" : "btn_green_xs";

        int itemBrushCountValue = Wallet.GetItemCount("item_brush");
        itemBrushPlus.SetActive(itemBrushCountValue <= 0);
        itemBrushCount.gameObject.SetActive(itemBrushCountValue > 0);
        itemBrushCount.text = itemBrushCountValue + string.Empty;
        itemBrushCountBg.spriteName = itemBrushCountValue > 0 ? "btn_blue_xs" : "btn_green_xs";
    }

    /// <summary>
    /// First puts all five buttons into the unchecked state at z 0 and sets the top and bottom bars
    /// to z -20. Then, for the chosen item only, it shows the check, moves that button to z -10,
    /// shows the dark overlay and pushes the bars to z 5. Passing NONE leaves everything in the
    /// reset state.
    /// </summary>
    private void SetItemCheck(UseItem item) {
        itemBlackBg.gameObject.SetActive(false);

        itemDrillCheck.SetActive(false);
        // Vector3 is a struct, so the edited copy has to be assigned back to localPosition to take
        // effect.
        Vector3 _drillVec = itemDrill.gameObject.transform.localPosition;
        _drillVec.z = 0;
        itemDrill.gameObject.transform.localPosition = _drillVec;

        itemColCheck.SetActive(false);
        Vector3 _colVec = itemCol.gameObject.transform.localPosition;
        _colVec.z = 0;
        itemCol.gameObject.transform.localPosition = _colVec;

        itemRowCheck.SetActive(false);
        Vector3 _rowVec = itemRow.gameObject.transform.localPosition;
        _rowVec.z = 0;
        itemRow.gameObject.transform.localPosition = _rowVec;

        itemPopCheck.SetActive(false);
        Vector3 _popVec = itemPop.gameObject.transform.localPosition;
        _popVec.z = 0;
        itemPop.gameObject.transform.localPosition = _popVec;

        itemBrushCheck.SetActive(false);
        Vector3 _brushVec = itemBrush.gameObject.transform.localPosition;
        _brushVec.z = 0;
        itemBrush.gameObject.transform.localPosition = _brushVec;

        top.transform.SetLocalPositionZ(-20);
        bottom.transform.SetLocalPositionZ(-20);

        if (item == UseItem.DRILL) {
            itemDrillCheck.SetActive(true);
            // This reuses the copy whose z was zeroed above, so only the depth changes.
            _drillVec.z = -10;
            itemDrill.gameObject.transform.localPosition = _drillVec;

            itemBlackBg.gameObject.SetActive(true);
            top.transform.SetLocalPositionZ(5);
            bottom.transform.SetLocalPositionZ(5);
        } else if (item == UseItem.COL) {
            itemColCheck.SetActive(true);
            _colVec.z = -10;
            itemCol.gameObject.transform.localPosition = _colVec;

            itemBlackBg.gameObject.SetActive(true);
            top.transform.SetLocalPositionZ(5);
            bottom.transform.SetLocalPositionZ(5);
        } else if (item == UseItem.ROW) {
            itemRowCheck.SetActive(true);
            _rowVec.z = -10;
            itemRow.gameObject.transform.localPosition = _rowVec;

            itemBlackBg.gameObject.SetActive(true);
            top.transform.SetLocalPositionZ(5);
            bottom.transform.SetLocalPositionZ(5);
        } else if (item == UseItem.POP) {
            itemPopCheck.SetActive(true);
            _popVec.z = -10;
            itemPop.gameObject.transform.localPosition = _popVec;

            itemBlackBg.gameObject.SetActive(true);
            top.transform.SetLocalPositionZ(5);
            bottom.transform.SetLocalPositionZ(5);
        } else if (item == UseItem.BRUSH) {
            itemBrushCheck.SetActive(true);
            _brushVec.z = -10;
            itemBrush.gameObject.transform.localPosition = _brushVec;

            itemBlackBg.gameObject.SetActive(true);
            top.transform.SetLocalPositionZ(5);
            bottom.transform.SetLocalPositionZ(5);
        }
    }
    #endregion

    #region Tutorial
    /// <summary>
    /// Runs on each touch count reported by puzzleCtrl. It does nothing in edit mode or when
    /// tutorials are off. When the level has steps for this count, it starts a coroutine to show
    /// them.
    /// </summary>
    private void OnTouchCount(int count) {
        if(Director.Instance.isEdit) {
            return;
        }

        if (isShowTutorial == false) {
            return;
        }

        var tutorials = TutorialInfo.GetTutorials(currentLevel.stage, count);

        if (tutorials.Count > 0) {
            StartCoroutine(CoTutorial(tutorials));
        }
    }

    /// <summary>
    /// Shows the steps one at a time, front to back. Each pass queues a TutorialPopup and then
    /// waits until the popup has closed and puzzleCtrl no longer blocks touches. The popup callback
    /// removes the finished step, and that removal is what eventually ends the while loop.
    /// </summary>
    IEnumerator CoTutorial(List<TutorialInfo.Tutorial> tutorials) {
        yield return new WaitForEndOfFrame();

        int index = 0;
        while (tutorials.Count > 0) {
            if (isSkip) {
                yield break;
            }

            bool popupExit = false;

            List<Point> blockPoints = new List<Point>();

            // Only BLOCKTYPE and LAYERTYPE steps collect board points to highlight. Every other
            // step type sends an empty array.
            if (tutorials[0].tutorialType == TutorialType.BLOCKTYPE) {
                BlockInfo[] blockTypes = (BlockInfo[])tutorials[0].obj;
                for (int i = 0; i < blockTypes.Length; ++i) {
                    blockPoints.AddRange(puzzleCtrl.GetBlockTypePoints(blockTypes[i]));
                }
            }
            else if (tutorials[0].tutorialType == TutorialType.LAYERTYPE) {
                LayerInfo[] layerTypes = (LayerInfo[])tutorials[0].obj;
                for (int i = 0; i < layerTypes.Length; ++i) {
                    blockPoints.AddRange(puzzleCtrl.GetLayerTypePoints(layerTypes[i]));
                }
            }

            // The popup receives the step, the board position, the highlight points and the
            // zero-based step index, in that order.
            object[] obj = new object[4];
            obj[0] = tutorials[0];
            obj[1] = puzzleCtrl.transform.localPosition;
            obj[2] = blockPoints.ToArray();
            obj[3] = index;

            // A position of zero or more slides the popup in downward and out upward. A negative
            // position reverses both directions.
            if (tutorials[0].position >= 0) {
                tutorialPopupAnimation.ShowDirection = DIRECTION.DOWN;
                tutorialPopupAnimation.CloseDirection = DIRECTION.UP;
            }
            else {
                tutorialPopupAnimation.ShowDirection = DIRECTION.UP;
                tutorialPopupAnimation.CloseDirection = DIRECTION.DOWN;
            }

            Scene.QueuePopup("TutorialPopup", obj, (_objs) => {
                // The popup returns an object[] holding the touched Point and the skip flag. A
                // skipped step still counts as closed and is still removed.
                object[] _obj = (object[])_objs;
                Point _point = (Point)_obj[0];
                isSkip = (bool)_obj[1];

                if (isSkip == false) {
                    if (tutorials[0].touchType == TOUCHTYPE.TOUCH
            && tutorials[0].tutorialType == TutorialType.SWIPE) {
                        puzzleCtrl.TutorialTouch(_point);
                    }
                    else if (tutorials[0].touchType == TOUCHTYPE.TOUCH
                            && tutorials[0].tutorialType == TutorialType.ITEM) {
                        // For ITEM steps, obj is an int: 0 drill, 1 brush, 2 row, 3 col, 4 pop.
                        // Any other value presses nothing.
                        if ((int)tutorials[0].obj == 0) {
                            OnClickItemDrill();
                        } else if ((int)tutorials[0].obj == 1) {
                            OnClickItemBrush();
                        } else if ((int)tutorials[0].obj == 2) {
                            OnClickItemRow();
                        } else if ((int)tutorials[0].obj == 3) {
                            OnClickItemCol();
                        } else if ((int)tutorials[0].obj == 4) {
                            OnClickItemPop();
                        }
                    }
                    else if (tutorials[0].touchType == TOUCHTYPE.TOUCH
                                && tutorials[0].tutorialType == TutorialType.BLOCKTYPE) {
                        puzzleCtrl.TutorialTouch(_point);
                    }
                    else if (tutorials[0].touchType == TOUCHTYPE.TOUCH
                                && tutorials[0].tutorialType == TutorialType.LAYERTYPE) {
                        puzzleCtrl.TutorialTouch(_point);
                    }
                }

                popupExit = true;

                // Removing the step here, inside the callback, lets the outer loop see the next
                // step once the wait ends.
                tutorials.RemoveAt(0);
            });

            while (popupExit == false || puzzleCtrl.IsTouchBlocker()) {
                yield return new WaitForEndOfFrame();
            }

            index++;
        }
    }
    #endregion

    #region Puzzle Event
    /// <summary>
    /// Fires before the clear sequence. It stops the music and sets isClearTime.
    /// </summary>
    private void OnPrevClear() {
        Director.Instance.BGMStop();

        isClearTime = true;
    }

    /// <summary>
    /// Runs in this order: end-of-attempt logging, first-clear star, coin payout, unlocking the
    /// next level, then the crown and gem hunt checks, and finally the clear popup chain. A success
    /// never costs a heart in DwattEnd.
    /// </summary>
    private void OnClear(int gainCoinCount, int totalTouchCount, PuzzleMission[] puzzleMission) {
        // Dwatt End
        DwattEnd(true, GameOver.CLEAR, puzzleMission, totalTouchCount);

        // Save Proccess
        // Is 1-Star ?
        if (currentLevel.record.isClear == false)
        {
            Wallet.Gain("star", 1);
            EconomyLog.SendEconomyLog(LOG_FROM.STAGE_CLEAR, LOG_TYPE.SUPPLY, "star", 1);
        }
        currentLevel.record.isClear = true;
        currentLevel.SaveContext();

        // Gain Coin
        Wallet.Gain("gemcoin", gainCoinCount);
        EconomyLog.SendEconomyLog(LOG_FROM.STAGE_CLEAR, LOG_TYPE.SUPPLY, "gemcoin", gainCoinCount);

        // Next Level Unlock
        if (currentLevel.stage + 1 < PlannerBuild.Instance.lastLevelNumber)
        {
            DataContainer<Root>.Data.levelData[currentLevel.stage + 1].record.locked = false;
            DataContainer<Root>.Data.levelData[currentLevel.stage + 1].SaveContext();
        }

        // CrownRush
        if (DataContainer<Root>.Data.gamedata.record.isLastLevelPlay == true
            && DataContainer<Root>.Data.gamedata.record.crownLevel < 3
            && currentLevel.stage >= (Director.CROWNRUSH_UNLOCKLEVEL - 2))
        {
            if (DataContainer<Root>.Data.gamedata.record.isCrownUnlock == false)
            {
                DataContainer<Root>.Data.gamedata.record.isCrownUnlock = true;
            }
            isCrownClear = true;

            DataContainer<Root>.Data.gamedata.record.crownLevel++;
            DataContainer<Root>.Data.gamedata.SaveContext();
        }

        // Gem-Hunt
        if (DataContainer<Root>.Data.gamedata.record.isLastLevelPlay == true && GemHuntSystem.IsVaildGemHunt())
        {
            // Gem hunt progress stops adding once clearCount reaches 10.
            if (DataContainer<Root>.Data.gamedata.record.gemHunt.clearCount < 10)
            {
                isHuntClear = true;
                GemHuntSystem.AddCount(1);
            }
        }

        // ChangeScene
        Scene.QueuePopup("ClearPopup", gainCoinCount, (_obj) =>
        {
            OnCloseClearPopup();
        });
    }

    /// <summary>
    /// If the next stage opens a new episode, EpisodePopup is shown first with that stage and true.
    /// Either path ends in OnCloseClearNext.
    /// </summary>
    private void OnCloseClearPopup()
    {
        // Clear Popup & New Episode Popup
        if (Episode.IsEpisodeOpen(currentLevel.stage + 1) == true)
        {
            Scene.QueuePopup("EpisodePopup", new object[] { currentLevel.stage + 1, true }, (_obj) =>
            {
                OnCloseClearNext();
            });
        }
        else
        {
            OnCloseClearNext();
        }
    }

    private void OnCloseClearNext()
    {
        // A true first flag means a clear; the fail and exit paths pass false. The third and
        // fourth flags report the crown and gem hunt results of this clear.
        Scene.ChangeTo("MainScene", new bool[] { true, true, isCrownClear, isHuntClear });
    }

    /// <summary>
    /// A NOTOUCHBLOCK failure skips the continue offer. Every other failure type queues
    /// ContinuePopup with the current retry count. A null or false result ends the attempt.
    /// </summary>
    private void OnFail(GameOver type, PuzzleMission[] puzzleMission) {
        Director.Instance.BGMStop();

        if (type == GameOver.NOTOUCHBLOCK) {
            NoContinue(type, puzzleMission);
        }
        else {
            Scene.QueuePopup("ContinuePopup", new object[] { retryCount, currentLevel, puzzleMission }, (isContinue) => {
                if (isContinue != null && (bool)isContinue == true) {
                    retryCount++;
                    Continue(type);
                }
                else {
                    NoContinue(type, puzzleMission);
                }
            });
        }
    }

    /// <summary>
    /// Music resumes for every continue, but only a TOUCHLIMIT failure gets extra moves from
    /// puzzleCtrl.
    /// </summary>
    private void Continue(GameOver type) {
        DWATTHelper.logEvent("Use_Item", new object[] { "Continue", DwattLogEvent.Log(currentLevel) });
        Director.Instance.BGMSetting();

        if (type == GameOver.TOUCHLIMIT) {
            puzzleCtrl.AddMove();
        }
    }

    /// <summary>
    /// DwattEnd spends the heart before the heart check below runs. So a player with 1 heart drops
    /// to 0 and is sent to MainScene, while one with 2 hearts is offered ReadyPopup.
    /// </summary>
    private void NoContinue(GameOver type, PuzzleMission[] puzzleMission) {
        DwattEnd(false, type, puzzleMission);

        currentLevel.record.failCount++;
        currentLevel.SaveContext();

        // Failing a level that was uncleared when loaded resets the crown streak to 0.
        if(DataContainer<Root>.Data.gamedata.record.isLastLevelPlay) {
            DataContainer<Root>.Data.gamedata.record.crownLevel = 0;

            DataContainer<Root>.Data.gamedata.SaveContext();
        }

        if(Wallet.GetItemCount("heart") > 0 || HeartSystem.IsInfinityHeart()) {
            ShowReadyPopup();
        }
        else {
            Scene.ChangeTo("MainScene", new bool[] { false, true, isCrownClear, isHuntClear });
            Director.Instance.BGMSetting();
        }
    }

    /// <summary>
    /// ReadyPopup returns an object[] with a retry flag and new booster flags. The boosters are
    /// stored before Init, so the retried LoadLevel uses them.
    /// </summary>
    private void ShowReadyPopup() {
        Scene.QueuePopup("ReadyPopup", new object[] { DataContainer<Root>.Data.currentLevel, true }, (_obj) => {
            object[] obj = (object[])_obj;
            bool isRetry = (bool)obj[0];
            useBoosters = (bool[])obj[1];

            if (isRetry == true) {
                Init();
            }
            else {
                Scene.ChangeTo("MainScene", new bool[] { false, true, isCrownClear, isHuntClear });
            }
            
            Director.Instance.BGMSetting();
        });
    }

    /// <summary>
    /// Ignored while puzzleCtrl blocks touches. With stock, it asks puzzleCtrl to arm the drill and
    /// highlights the button only if that succeeds. With no stock, it opens the store and refreshes
    /// the counts on close. The item is not spent here; OnUseItem spends it.
    /// </summary>
    private void OnClickItemDrill() {
        if (puzzleCtrl.IsTouchBlocker()) {
            return;
        }

        BMSoundHelper.Play("button_click");

        if (Wallet.GetItemCount("item_drill") > 0) {
            if (puzzleCtrl.UseItemDrill()) {
                SetItemCheck(UseItem.DRILL);
            }
            else {
                SetItemCheck(UseItem.NONE);
            }
        }
        else {
            Scene.QueuePopup("ItemStorePopup", UseItem.DRILL, (isOk) => {
                SetItemCount();
            });
        }
    }

    /// <summary>
    /// Follows the same flow as OnClickItemDrill, for the column item.
    /// </summary>
    private void OnClickItemCol() {
        if (puzzleCtrl.IsTouchBlocker()) {
            return;
        }

        BMSoundHelper.Play("button_click");

        if (Wallet.GetItemCount("item_col") > 0) {
            if (puzzleCtrl.UseItemCol()) {
                SetItemCheck(UseItem.COL);
            }
            else {
                SetItemCheck(UseItem.NONE);
            }
        }
        else {
            Scene.QueuePopup("ItemStorePopup", UseItem.COL, (isOk) => {
                SetItemCount();
            });
        }
    }

    /// <summary>
    /// Follows the same flow as OnClickItemDrill, for the row item.
    /// </summary>
    private void OnClickItemRow() {
        if (puzzleCtrl.IsTouchBlocker()) {
            return;
        }

        BMSoundHelper.Play("button_click");

        if (Wallet.GetItemCount("item_row") > 0) {
            if (puzzleCtrl.UseItemRow()) {
                SetItemCheck(UseItem.ROW);
            }
            else {
                SetItemCheck(UseItem.NONE);
            }
        }
        else {
            Scene.QueuePopup("ItemStorePopup", UseItem.ROW, (isOk) => {
                SetItemCount();
            });
        }
    }

    /// <summary>
    /// Follows the same flow as OnClickItemDrill, for the pop item.
    /// </summary>
    private void OnClickItemPop() {
        if (puzzleCtrl.IsTouchBlocker()) {
            return;
        }

        BMSoundHelper.Play("button_click");

        if (Wallet.GetItemCount("item_pop") > 0) {
            if (puzzleCtrl.UseItemPop()) {
                SetItemCheck(UseItem.POP);
            }
            else {
                SetItemCheck(UseItem.NONE);
            }
        }
        else {
            Scene.QueuePopup("ItemStorePopup", UseItem.POP, (isOk) => {
                SetItemCount();
            });
        }
    }

    /// <summary>
    /// Follows the same flow as OnClickItemDrill, for the brush item.
    /// </summary>
    private void OnClickItemBrush() {
        if (puzzleCtrl.IsTouchBlocker()) {
            return;
        }

        BMSoundHelper.Play("button_click");

        if (Wallet.GetItemCount("item_brush") > 0) {
            if (puzzleCtrl.UseItemBrush()) {
                SetItemCheck(UseItem.BRUSH);
            }
            else {
                SetItemCheck(UseItem.NONE);
            }
        }
        else {
            Scene.QueuePopup("ItemStorePopup", UseItem.BRUSH, (isOk) => {
                SetItemCount();
            });
        }
    }

    /// <summary>
    /// A true result from MenuPopup returns straight to play. A false result asks for exit
    /// confirmation.
    /// </summary>
    private void OnClickMenu() {
        if (puzzleCtrl.IsTouchBlocker()) {
            return;
        }

        BMSoundHelper.Play("button_click");

        Scene.QueuePopup("MenuPopup", null, (isOk) => {
            if((bool)isOk) {
                // Menu
            } else {
                ShowExitPopup();
            }
        });
    }

    /// <summary>
    /// A true result keeps playing. In edit mode, it returns to EditScene and ends the logged
    /// attempt without mission details. Otherwise, exiting is handled as a failure through
    /// NoContinue with EXITGAME, so it can cost a heart.
    /// </summary>
    private void ShowExitPopup() {
        Scene.QueuePopup("PlayExitPopup", null, (isOk) => {
            if ((bool)isOk) {
                // play
            }
            else if (Director.Instance.isEdit) {
                Scene.ChangeTo("EditScene", null);
                DwattEnd(false, GameOver.EXITGAME, null);
            }
            else {
                Director.Instance.BGMStop();
                NoContinue(GameOver.EXITGAME, puzzleCtrl.GetMissions());
            }
        });
    }

    /// <summary>
    /// Drill, column, row and pop each spend one item whenever this event arrives. Brush spends one
    /// only when isUsed is true. In every case the counts are refreshed and the highlight cleared,
    /// and analytics are sent only for a real use.
    /// </summary>
    private void OnUseItem(UseItem item, bool isUsed) {
        if(item == UseItem.DRILL) {
            Wallet.Use("item_drill", 1);
            EconomyLog.SendEconomyLog(LOG_FROM.ON_PLAYING, LOG_TYPE.CONSUMPTION, "item_drill", 1);
        }
        else if (item == UseItem.COL) {
            Wallet.Use("item_col", 1);
            EconomyLog.SendEconomyLog(LOG_FROM.ON_PLAYING, LOG_TYPE.CONSUMPTION, "item_col", 1);
        }
        else if (item == UseItem.ROW) {
            Wallet.Use("item_row", 1);
            EconomyLog.SendEconomyLog(LOG_FROM.ON_PLAYING, LOG_TYPE.CONSUMPTION, "item_row", 1);
        }
        else if (item == UseItem.POP) {
            Wallet.Use("item_pop", 1);
            EconomyLog.SendEconomyLog(LOG_FROM.ON_PLAYING, LOG_TYPE.CONSUMPTION, "item_pop", 1);
        }
        else if (item == UseItem.BRUSH && isUsed == true) {
            Wallet.Use("item_brush", 1);
            EconomyLog.SendEconomyLog(LOG_FROM.ON_PLAYING, LOG_TYPE.CONSUMPTION, "item_brush", 1);
        }

        SetItemCount();
        SetItemCheck(UseItem.NONE);

        if (isUsed == true) {
            DWATTHelper.logEvent("Use_Item", new object[] { item.ToString(), DwattLogEvent.Log(currentLevel) });
        }
    }

    /// <summary>
    /// Marks a level attempt as in progress and records whether hearts are infinite. Without
    /// infinite hearts, it also saves isPlaying as true. The stage path uses the 1-based level and
    /// the author; for example, stage 4 with no author gives "000_NORMAL/000_FirstPack/5@unknown".
    /// </summary>
    private void DwattStart() {
        isProgressLevel = true;

        if (HeartSystem.IsInfinityHeart() == true) {
            isInfinity = true;
        }

        if (HeartSystem.IsInfinityHeart() == false) {
            isInfinity = false;

            DataContainer<Root>.Data.gamedata.record.isPlaying = true;
            DataContainer<Root>.Data.gamedata.SaveContext();
        }

        string author = currentLevel.author;
        if (string.IsNullOrEmpty(author)) {
            author = "unknown";
        }

        string path = "000_NORMAL/000_FirstPack/" + (currentLevel.stage + 1) + "@" + author;
        DWATTHelper.startStageEvent(path);
    }

    /// <summary>
    /// A failed attempt costs one heart unless hearts were infinite at the start or cheats are
    /// enabled. It always clears the saved isPlaying flag. Stage end events are sent only while
    /// isProgressLevel is set, and that flag is cleared at the end.
    /// </summary>
    private void DwattEnd(bool isSuccess, GameOver gameOverType, PuzzleMission[] puzzleMission, int touchCount = 0) {
        if (isSuccess == false &&
            isInfinity == false && Profile.IsEnableCheat == false) {
            Wallet.Use("heart", 1);
            Wallet.Save();
        }

        DataContainer<Root>.Data.gamedata.record.isPlaying = false;
        DataContainer<Root>.Data.gamedata.SaveContext();

        isInfinity = false;

        if (isProgressLevel == true) {
            if (isSuccess == true) {
                DWATTHelper.endStageEvent(true);

                DWATTHelper.logEvent("CurrentCoin", new object[] { DwattLogEvent.Log(currentLevel), Wallet.GetItemCount("gemcoin") });
                // Quality is 101 minus the percentage of moves used. For example, a touch limit of
                // 20 with 5 touches gives 101 - 25 = 76.
                DWATTHelper.logEvent("LevelQuality", new object[] { DwattLogEvent.Log(currentLevel), 1, 101 - (int)((float)touchCount / (float)currentLevel.touchLimit * 100.0f), string.Format("GainMove:{0}|UseMove:{1}|Retry:{2}", currentLevel.touchLimit, touchCount, retryCount) });
            }
            else {
                // The HeartZero event is sent only the first time hearts run out, because the flag
                // is cleared and saved right after.
                if(Wallet.GetItemCount("heart") <= 0 && DataContainer<Root>.Data.tutorialdata.record.isFirstHeartZero == true) {
                    DWATTHelper.logEvent("HeartZero", new object[] { DwattLogEvent.Log(currentLevel), currentLevel.stage + 1 });

                    DataContainer<Root>.Data.tutorialdata.record.isFirstHeartZero = false;
                    DataContainer<Root>.Data.tutorialdata.SaveContext();
                }

                // A null mission array, as sent by the edit mode exit, skips the per-mission log
                // and the LevelQuality event.
                if (puzzleMission != null)
                {
                    string log = string.Format("FailType:{0}|Retry:{1}", gameOverType, retryCount);

                    int totalMissionCount = 0;
                    int remainMissionCount = 0;

                    // puzzleMission is read with the same index as missionInfo, so it needs at
                    // least as many entries, in the same order.
                    for (int i = 0; i < currentLevel.missionInfo.Length; i++)
                    {
                        if (currentLevel.missionInfo[i].missionType == (int)MISSIONTYPE.BLOCK)
                        {
                            if (currentLevel.missionInfo[i].type == (int)BLOCKTYPE.COLOR)
                            {
                                // Each mission adds "|name:remaining" to the log, after the
                                // leading "FailType:...|Retry:..." part.
                                log = string.Format("{0}|{1}:{2}", log, ((BlockColor)currentLevel.missionInfo[i].blockColor).ToString(), puzzleMission[i].RemainCount);
                            }
                            else if (currentLevel.missionInfo[i].type == (int)BLOCKTYPE.ITEM)
                            {
                                log = string.Format("{0}|{1}:{2}", log, ((BlockItem)currentLevel.missionInfo[i].detailType).ToString(), puzzleMission[i].RemainCount);
                            }
                            else if (currentLevel.missionInfo[i].type == (int)BLOCKTYPE.SINKER)
                            {
                                log = string.Format("{0}|{1}:{2}", log, ((BlockSinker)currentLevel.missionInfo[i].detailType).ToString(), puzzleMission[i].RemainCount);
                            }
                            else if (currentLevel.missionInfo[i].type == (int)BLOCKTYPE.BLOCKER)
                            {
                                log = string.Format("{0}|{1}:{2}", log, ((BlockBlocker)currentLevel.missionInfo[i].detailType).ToString(), puzzleMission[i].RemainCount);
                            }
                            else if (currentLevel.missionInfo[i].type == (int)BLOCKTYPE.ITEMMAKER)
                            {
                                log = string.Format("{0}|{1}:{2}", log, ((BlockColor)currentLevel.missionInfo[i].blockColor).ToString(), puzzleMission[i].RemainCount);
                            }
                        }
                        else if (currentLevel.missionInfo[i].missionType == (int)MISSIONTYPE.LAYER)
                        {
                            log = string.Format("{0}|{1}:{2}", log, ((LayerType)currentLevel.missionInfo[i].type).ToString(), puzzleMission[i].RemainCount);
                        }

                        // These sums feed the failure quality score. For example, 30 total with 6
                        // remaining gives 80%, which is logged as -(101 - 80) = -21.
                        totalMissionCount += currentLevel.missionInfo[i].missionCount;
                        remainMissionCount += puzzleMission[i].RemainCount;
                    }

                    // The second field is 0 for TOUCHLIMIT and -1 for EXITGAME. Other failure
                    // types send no LevelQuality event.
                    if (gameOverType == GameOver.TOUCHLIMIT)
                    {
                        DWATTHelper.logEvent("LevelQuality", new object[] { DwattLogEvent.Log(currentLevel), 0, -(101 - (int)(((float)totalMissionCount - (float)remainMissionCount) / (float)totalMissionCount * 100.0f)), log });
                    }
                    else if (gameOverType == GameOver.EXITGAME)
                    {
                        DWATTHelper.logEvent("LevelQuality", new object[] { DwattLogEvent.Log(currentLevel), -1, -(101 - (int)(((float)totalMissionCount - (float)remainMissionCount) / (float)totalMissionCount * 100.0f)), log });
                    }
                }

                DWATTHelper.endStageEvent(false);
            }
        }

        isProgressLevel = false;
    }

    /// <summary>
    /// Runs only when cheats are enabled.
    /// </summary>
    private void OnEditClear() {
        if (Profile.IsEnableCheat == true) {
            EditClear();
        }
    }

    /// <summary>
    /// Marks the level cleared and resets its fail count, with no star or coin reward. It unlocks
    /// and loads the next level through Init(true), which also runs DwattStart for that level. On
    /// the last level, it returns to MainScene instead.
    /// </summary>
    private void EditClear() {
        currentLevel.record.isClear = true;
        currentLevel.record.failCount = 0;
        currentLevel.SaveContext();

        if (currentLevel.stage + 1 < PlannerBuild.Instance.lastLevelNumber)
        {
            DataContainer<Root>.Data.levelData[currentLevel.stage + 1].record.locked = false;
            DataContainer<Root>.Data.levelData[currentLevel.stage + 1].SaveContext();
        }

        if (PlannerBuild.Instance.lastLevelNumber > DataContainer<Root>.Data.currentLevel.stage + 1)
        {
            DataContainer<Root>.Data.currentLevel = DataContainer<Root>.Data.levelData[DataContainer<Root>.Data.currentLevel.stage + 1];
            Init(true);
        }
        else {
            Scene.ChangeTo("MainScene", new bool[] { true, true, isCrownClear, isHuntClear });
        }
    }
    #endregion

    #region DeviceMode
    /// <summary>
    /// The escape key follows the same path as the menu button, including the touch-blocker check.
    /// </summary>
    private void OnEscape() {
        OnClickMenu();
    }
    #endregion
}
