/*
 * Drives the main menu scene. On entry it reads a bool[] flag array that says what the previous
 * play session cleared, then fills in the level label, background, side icons, cheat-only button
 * and star gauge. It then runs a coroutine chain: star, key, then crown animation, with input
 * blocked while they play. After the chain it queues popups: welcome back or daily reward, item
 * unlocks, crown, review and heart store. A Wallet item-change callback is added on entry and
 * removed on leave so the star gauge stays in step with the wallet. Button handlers queue popups
 * or change scenes.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using PriveLio;
using PriveLio.Store;
using Holoville.HOTween.Plugins;
using Holoville.HOTween;

public class MainSceneHandler : MonoBehaviour, IGameScene, IHandlerBase
{
    [SerializeField] Camera cam;

    [SerializeField] GameObject curtain;

    public tk2dSprite background;

    public TMPro.TextMeshPro setLevel;

    public TMPro.TextMeshPro setText;



    public GameObject staricon;

    public TMPro.TextMeshPro starCount;

    public GameObject starBadge;

    public TMPro.TextMeshPro starBadgeCount;

	public tk2dSprite starImg;

	public ParticleSystem ring;

	public ParticleSystem starPang;

    public ParticleSystem starArrive;

    public ParticleSystem buttonGlow;

	public ParticleSystem crownParticle;

	public GameObject starInfo;

	public GameObject crownRush;

	public GameObject crownRoot;

	public tk2dSprite crown;

	public tk2dSprite crownShadow;

	public GemHuntInfo gemHuntInfo;

	public GameObject blocker;

	public GameObject playBtnRoot;

	public ParticleSystem playBtnParticle;

	public tk2dProgress process;

    public GameObject levelScene;

    public BezierSpline spline;

	public tk2dSprite keyImg;

	public GameObject btnKey;

	public BannerAnchor bannerAnchor;

	/// <summary>
	/// Index of the level the player is on, from the saved data. It is treated as playable only
	/// when it is at least 0 and below PlannerBuild's lastLevelNumber; any other value shows
	/// "Coming Soon" and disables Play.
	/// </summary>
	int lastLevel;

    float time;

    
    void Update()
    {
    }

    public void DoDataExchange()
    {
        Scene.ClearHistory();
    }

    /// <summary>
    /// The parameter must be a bool[] with at least four entries, in this order: level cleared,
    /// came from play scene, crown cleared, hunt cleared. A shorter array or another type throws
    /// here, before any setup runs.
    /// </summary>
    public void OnEnterScene(object param)
    {
        bool[] _isClear = (bool[])param;
        bool isClear = _isClear[0];
        bool isPrevPlayScene = _isClear[1];
        bool isCrownClear = _isClear[2];
        bool isHuntClear = _isClear[3];

        // Subscribed here and removed in OnLeaveScene. Each entry without a matching leave would
        // add the handler again, so SetChangeItem would run more than once per item change.
        Wallet.itemChangedCallback += OnChangedItem;

        time = 0f;


        // Example: with lastLevel 4 and lastLevelNumber 100, the label reads "Level 5".
        // CoClearAnimation may overwrite it while the clear animation plays.
        lastLevel = DataContainer<Data.Root>.Data.LastLevel();
        if (lastLevel < 0 || lastLevel >= SingletonMonoBehaviour<PlannerBuild>.Instance.lastLevelNumber)
        {
            setLevel.text = "Coming Soon";
        }
        else
        {
            setLevel.text = string.Format("Level {0}", lastLevel + 1);
        }
        SetEpisode();

        SetIcon();

        SetLevelScene();

        SetChangeItem();

        // Runs last, so the sprites and gauge set above are in place before the animation changes
        // them. The coroutine also makes the PopupInit call.
        StartCoroutine(CoClearAnimation(isClear, isPrevPlayScene, isCrownClear, isHuntClear));
    }

    public void OnDidEnterScene()
    {
        // Players who own the adfree item, or for whom UncleBill.IsRich holds, get the banner
        // anchor pinned to the bottom. Everyone else gets it repositioned through UpdatePosition.
        if (UncleBill.IsRich || Wallet.GetItemCount("adfree") > 0)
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
        Wallet.itemChangedCallback -= OnChangedItem;
    }

    void SetEpisode()
    {
        // Out-of-range levels use the fixed key 9999 in place of a level index, so the background
        // lookup never gets a negative or past-the-end level.
        if (lastLevel < 0 || lastLevel >= SingletonMonoBehaviour<PlannerBuild>.Instance.lastLevelNumber)
        {
            background.SetSprite(Episode.GetSpriteName(9999));
        }
        else
        {
            background.SetSprite(Episode.GetSpriteName(lastLevel));
        }
    }

    void OnClickStarChest()
    {
        BMSoundHelper.Play("button_click");

        // With too few stars the click only plays the sound; nothing else happens.
        if (Wallet.GetItemCount("star") >= Director.STARCHEST_COUNT)
        {
            Scene.QueuePopup("StarChestPopup", ChestType.STARCHEST, delegate (System.Object isOk)
            {
            });
        }
    }

    /// <summary>
    /// Called once at the end of CoClearAnimation, on both its early-exit path and its full path.
    /// That way popups queue only after any clear animation has finished.
    /// </summary>
    public void PopupInit(bool isPrevPlayScene, bool isCrownClear)
    {
        // Both conditions must hold: the stored value is exactly "A", and the session check below
        // passes. A missing key reads as the empty string, which fails the check.
        bool dataSet = PlayerPrefs.GetString("DataSet_1.1.47", string.Empty).Equals("A");
        System.DateTime dailySessionDate;
        bool vaildDate = System.DateTime.TryParse(PlayerPrefs.GetString("DailySessionDate", string.Empty), out dailySessionDate);
        // A welcome back is shown only when the last session date can be parsed and is at least 3
        // days old. A session that does not show it records today as that date.
        bool isSession = vaildDate && !((System.DateTime.Today - dailySessionDate).Days < 3);

        if (dataSet && isSession)
        {
            // When the welcome back popup closes, its callback goes on to DailyReward, so the
            // daily popup follows it in both branches.
            Scene.ShowPopup("WelcomeBackPopup", null, (obj) => { DailyReward(); });
        }
        else
        {
            PlayerPrefs.SetString("DailySessionDate", System.DateTime.UtcNow.ToString("yyyy-MM-dd"));
            PlayerPrefs.Save();
            DailyReward();
        }

        SetItemUnlockPopup();

        SetCrownPopup(isCrownClear);

        SetReviewPopup();

        SetMoreLife(isPrevPlayScene);
    }

	/// <summary>
	/// Only the first matching branch runs, so at most one unlock popup is queued per visit. Each
	/// flag is set and saved before the popup is queued, so each unlock shows once at most. The
	/// levels are 1-based: lastLevel + 1 == 10 means the tenth level.
	/// </summary>
	void SetItemUnlockPopup()
	{
		if (lastLevel + 1 == 10 && DataContainer<Data.Root>.Data.tutorialdata.record.isUnlockHammer == false)
		{
			DataContainer<Data.Root>.Data.tutorialdata.record.isUnlockHammer = true;

			DataContainer<Data.Root>.Data.tutorialdata.SaveContext();

			Scene.QueuePopup("ItemUnlockPopup", UseItem.DRILL, delegate(object close)
					{
					});
		}

		else if(lastLevel + 1 == 20 && DataContainer<Data.Root>.Data.tutorialdata.record.isUnlockBrush == false)
		{
			DataContainer<Data.Root>.Data.tutorialdata.record.isUnlockBrush = true;

			DataContainer<Data.Root>.Data.tutorialdata.SaveContext();

			Scene.QueuePopup("ItemUnlockPopup", UseItem.BRUSH, delegate(object close)
					{
					});
		}
		else if(lastLevel + 1 == 18 && DataContainer<Data.Root>.Data.tutorialdata.record.isUnlockFirerocketCol == false)
		{
			DataContainer<Data.Root>.Data.tutorialdata.record.isUnlockFirerocketCol = true;

			DataContainer<Data.Root>.Data.tutorialdata.SaveContext();

			Scene.QueuePopup("ItemUnlockPopup", UseItem.COL, delegate(object close)
					{
					});
		}
		else if(lastLevel + 1 == 13 && DataContainer<Data.Root>.Data.tutorialdata.record.isUnlockFirerocketRow == false)
		{
			DataContainer<Data.Root>.Data.tutorialdata.record.isUnlockFirerocketRow = true;

			DataContainer<Data.Root>.Data.tutorialdata.SaveContext();

			Scene.QueuePopup("ItemUnlockPopup", UseItem.ROW, delegate(object close)
					{
					});

		}

		else if(lastLevel + 1 == 25 && DataContainer<Data.Root>.Data.tutorialdata.record.isUnlockCrystalCube == false)
		{
			DataContainer<Data.Root>.Data.tutorialdata.record.isUnlockCrystalCube = true;

			DataContainer<Data.Root>.Data.tutorialdata.SaveContext();

			Scene.QueuePopup("ItemUnlockPopup", UseItem.POP, delegate(object close)
					{
					});
		}
	}

    void SetReviewPopup()
    {
        // Example: stage 99 gives 100 % 50 == 0 and 100 / 50 == 2. If ratePopupCount is 1, the
        // popup shows and the count becomes 2; the next multiple of 50 is then needed. The
        // lastLevel >= 0 test comes first, so levelData is never indexed with a negative value.
        if (lastLevel >= 0 &&
            ((DataContainer<Data.Root>.Data.levelData[lastLevel].stage + 1) % 50 == 0) &&
            ((DataContainer<Data.Root>.Data.levelData[lastLevel].stage + 1) / 50 > DataContainer<Data.Root>.Data.tutorialdata.record.ratePopupCount) &&
            DataContainer<Data.Root>.Data.tutorialdata.record.ratePopupCount < 99 &&
            (DataContainer<Data.Root>.Data.tutorialdata.record.isReviewed == false))
        {
            // Incremented and saved before any answer, so closing the popup still counts as shown.
            DataContainer<Data.Root>.Data.tutorialdata.record.ratePopupCount++;
            DataContainer<Data.Root>.Data.tutorialdata.SaveContext();

            // The callback casts its result to RateType. REALLY chains to RatePopup and NOTREALLY
            // to FeedbackPopup; any other value queues nothing more.
            Scene.QueuePopup("HavingFunPopup", null, delegate (System.Object rateType)
            {
                if ((RateType)rateType == RateType.REALLY)
                {
                    Scene.QueuePopup("RatePopup", null, delegate (System.Object close) { });
                }
                else if ((RateType)rateType == RateType.NOTREALLY)
                {
                    Scene.QueuePopup("FeedbackPopup", null, delegate (System.Object close) { });
                }
            });
        }
    }

    void SetMoreLife(bool isPrevPlayScene)
    {
        // Fires only right after play, when hearts are not infinite and none are left.
        if (isPrevPlayScene && HeartSystem.IsInfinityHeart() == false && Wallet.GetItemCount("heart") <= 0)
        {
            Scene.QueuePopup("HeartStorePopup", null, delegate (System.Object result) { });
        }
    }

    /// <summary>
    /// Stacks the side icons from y = -6 downward, 2.5 units apart. With Crown Rush unlocked it
    /// sits at -6 and Gem Hunt at -8.5; without it, Gem Hunt moves up to -6. Gem Hunt's active
    /// state is not changed here.
    /// </summary>
    void SetIcon()
    {
        float targetY = -6f;

        // Crown Rush
        if (DataContainer<Data.Root>.Data.gamedata.record.isCrownUnlock == true)
        {
            crownRush.SetActive(true);

            Vector3 pos = crownRush.gameObject.transform.localPosition;
            pos.y = targetY;
            crownRush.gameObject.transform.localPosition = pos;

            targetY -= 2.5f;
        }
        else crownRush.SetActive(false);

		// Gem Hunt
		if (GemHuntSystem.IsVaildGemHunt())
		{
			Vector3 pos = gemHuntInfo.gameObject.transform.localPosition;
			pos.y = targetY;
			gemHuntInfo.gameObject.transform.localPosition = pos;
		}
	}

	/// <summary>
	/// The bool itself is passed as the popup argument, so here it is always true. OnClickGemRush
	/// passes false for the same popup.
	/// </summary>
	void SetCrownPopup(bool isCrownClear)
	{
		if (isCrownClear)
		{
			Scene.QueuePopup("GemRushPopup", isCrownClear);
		}
	}

    void DailyReward()
    {
        if (GemDaily.IsVaildDaily())
        {
            // When the daily popup closes, the star gauge is refreshed, because the reward may
            // have changed the star count.
            Scene.QueuePopup("DailyPopup", null, delegate (System.Object result)
            {
                SetChangeItem();
            });
        }
    }

    void OnClickLevel()
    {

        BMSoundHelper.Play("playbtn");

        Director.Instance.isEdit = false;
        Scene.ChangeTo("LevelScene", false);
    }

    /// <summary>
    /// Shows the state from before the reward, then animates to the current one. With a crown clear
    /// and crownLevel 3, the crown starts as gemrush_crown_02; CoCrownAnimation then shrinks it and
    /// swaps in 03. With crownLevel 1 the root stays hidden until CoCrownAnimation pops it in from
    /// zero scale.
    /// </summary>
    IEnumerator CoClearAnimation(bool isClear, bool isPrevPlayScene, bool isCrownClear, bool isHuntClear)
    {
        if (DataContainer<Data.Root>.Data.gamedata.record.crownLevel <= 0)
        {
            crownRoot.gameObject.SetActive(false);
        }
        else if (isCrownClear == true && DataContainer<Data.Root>.Data.gamedata.record.crownLevel == 1)
        {
            crownRoot.gameObject.SetActive(false);
        }
        else if (isCrownClear == true && DataContainer<Data.Root>.Data.gamedata.record.crownLevel > 1)
        {
            crownRoot.gameObject.SetActive(true);

            crown.SetSprite(string.Format("gemrush_crown_0{0}", DataContainer<Data.Root>.Data.gamedata.record.crownLevel - 1));
            crownShadow.SetSprite(string.Format("gemrush_crown_0{0}", DataContainer<Data.Root>.Data.gamedata.record.crownLevel - 1));
        }
        else
        {
            crownRoot.gameObject.SetActive(true);

            crown.SetSprite(string.Format("gemrush_crown_0{0}", DataContainer<Data.Root>.Data.gamedata.record.crownLevel));
            crownShadow.SetSprite(string.Format("gemrush_crown_0{0}", DataContainer<Data.Root>.Data.gamedata.record.crownLevel));
        }

		// Set before the key animation, then reset to false by CoGemHuntAnimation once the key
		// reaches its button.
		gemHuntInfo.IsClearHunt = isHuntClear;

		playBtnRoot.transform.localScale = Vector3.one;

        starImg.transform.localScale = Vector3.zero;
		keyImg.gameObject.SetActive(false);

        // If nothing was cleared, the animations are skipped and popups queue at once.
        if (isClear == false)
        {
            starImg.gameObject.SetActive(false);
            PopupInit (isPrevPlayScene, isCrownClear);
            yield break;
        }


        // Shows the level just cleared (lastLevel, not lastLevel + 1) while the star flies.
        // CoStarAnimation switches the label to the next level part way through.
        if (lastLevel < 0 || lastLevel >= SingletonMonoBehaviour<PlannerBuild>.Instance.lastLevelNumber)
        {
            setLevel.text = string.Format("Level {0}", SingletonMonoBehaviour<PlannerBuild>.Instance.lastLevelNumber);
        }
        else
        {
            setLevel.text = string.Format("Level {0}", lastLevel);
        }
        // Stays on through the whole star, key and crown sequence, and is only turned off just
        // before PopupInit.
        blocker.SetActive(true);


        // The three animations run one after another because each is awaited. SetChangeItem runs
        // after the star lands, so the gauge jumps to the real count at that point.
        yield return StartCoroutine(CoStarAnimation());


        SetChangeItem();
		yield return StartCoroutine(CoGemHuntAnimation(isHuntClear));
		yield return StartCoroutine(CoCrownAnimation(isCrownClear));

        blocker.SetActive(false);

        PopupInit(isPrevPlayScene, isCrownClear);
    }

    IEnumerator CoStarAnimation()
    {
		starImg.gameObject.SetActive(true);
        starImg.transform.localPosition = Vector3.zero;
        starImg.transform.eulerAngles = Vector3.zero;

		// One star is taken off the count shown, so the gauge shows the total before this clear's
		// star arrives. Example: if STARCHEST_COUNT were 10 and the wallet held 23, this would
		// show 22/10 at 220 percent, with a badge of 2.
		int sCount = Wallet.GetItemCount("star");
		sCount--;
		starCount.text = string.Format("{0}/{1}", sCount, Director.STARCHEST_COUNT);
		process.Percent = ((float)sCount / Director.STARCHEST_COUNT) * 100f;

        if (sCount >= Director.STARCHEST_COUNT)
        {
            process.SetSprite("gauge_open");
        }
        else
        {
            process.SetSprite("gauge_blue");
        }

        if ((sCount / Director.STARCHEST_COUNT) >= 1)
        {
            starBadge.SetActive(true);
            starBadgeCount.text = string.Format("{0}", sCount / Director.STARCHEST_COUNT);
        }
        else
        {
            starBadge.SetActive(false);
        }

        HOTween.To(starImg.transform, 1f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack, 1));
        // The last argument marks the rotation as relative, so the star spins a full turn from
        // wherever it starts.
        HOTween.To(starImg.transform, 1f, new TweenParms().Prop("localRotation", new Vector3(0, 0, 360), true));
		ring.Play ();

		yield return new WaitForSeconds(0.5f);
		BMSoundHelper.Play("star_1");

		starPang.Play ();

		yield return new WaitForSeconds(1f);

		Vector3 pos1 = starImg.transform.position;
		Vector3 pos2 = staricon.transform.position;
		Vector3 gap = pos2 - pos1;

		// The spline gets a curve ending at the star icon's offset only while it has fewer than 7
		// curves. Later runs reuse the existing curves and do not add more.
		if (spline.CurveCount < 7)
		{
			spline.AddCurve2(gap);
		}

		// Twenty points are sampled at 0, 0.05 … 0.95 along the spline. The 21st point is set to
		// the icon's exact world position, so the path always ends on the icon.
		Vector3[] path = new Vector3[21];
		for (int i = 0; i < 20; i++)
		{
			path[i] = spline.GetPointByDistance(i / 20f);
		}
		path[path.Length - 1] = pos2;

		HOTween.To(starImg.transform, 1.5f, new TweenParms().Prop("position", new PlugVector3Path(path, PathType.Curved)).Ease(EaseType.Linear));
		HOTween.To(starImg.transform, 1.5f, new TweenParms().Prop("localRotation", new Vector3(0, 0, 360), true));

		// The shrink starts 0.7 s into the 1.5 s flight and lasts 0.8 s, so it ends with the
		// flight. The following 0.8 s wait matches it.
		yield return new WaitForSeconds(0.7f);

        HOTween.To(starImg.transform, 0.8f, new TweenParms().Prop("localScale", Vector3.one * 0.2f));

        buttonGlow.Play();
        BMSoundHelper.Play("star_2");

        if (lastLevel < 0 || lastLevel >= SingletonMonoBehaviour<PlannerBuild>.Instance.lastLevelNumber)
        {
            setLevel.text = "Coming Soon";
        }
        else
        {
            setLevel.text = string.Format("Level {0}", lastLevel + 1);
        }

        yield return new WaitForSeconds(0.8f);
        BMSoundHelper.Play("star_3");
		starArrive.Play();

		starImg.gameObject.SetActive(false);
    }

	IEnumerator CoGemHuntAnimation(bool isHuntClear)
	{
		if (isHuntClear)
		{
			keyImg.gameObject.SetActive(true);
			keyImg.transform.localPosition = Vector3.zero;

			HOTween.To(keyImg.transform, 0.7f, new TweenParms().Prop("localScale", new Vector3(1.5f, 1.5f, 1.5f)).Ease(EaseType.EaseOutBack));
			HOTween.To(keyImg.transform, 0.7f, new TweenParms().Prop("localPosition", new Vector3(0f, 5f, 0f)).Ease(EaseType.EaseOutBack));

			yield return new WaitForSeconds(1f);

			HOTween.To(keyImg.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1f, 1f ,1f)));
			HOTween.To(keyImg.transform, 0.3f, new TweenParms().Prop("position", btnKey.transform.position));

			// Waits a little over the 0.3 s move, so the key is at the button before the crash
			// effect plays and the key is hidden.
			yield return new WaitForSeconds(0.301f);
			BlockAnimation.BroochCrash(btnKey.transform.position + Vector3.back * 2f);
			keyImg.gameObject.SetActive(false);
			gemHuntInfo.IsClearHunt = false;
		}
	}

	IEnumerator CoCrownAnimation(bool isCrownClear)
	{
		if (isCrownClear)
		{
			crownRoot.gameObject.SetActive(true);

            // At level 1 the root was hidden in CoClearAnimation, so it is set to zero scale with
            // no shrink tween. Higher levels first shrink the old crown for 0.4 s.
            if (DataContainer<Data.Root>.Data.gamedata.record.crownLevel == 1)
            {
                crownRoot.transform.localScale = Vector3.zero;
            }
            else
            {
                HOTween.To(crownRoot.transform, 0.4f, new TweenParms().Prop("localScale", Vector3.zero));
                yield return new WaitForSeconds(0.4f);
            }

            BMSoundHelper.Play("getcrown");

			crown.SetSprite(string.Format("gemrush_crown_0{0}", DataContainer<Data.Root>.Data.gamedata.record.crownLevel));
			crownShadow.SetSprite(string.Format("gemrush_crown_0{0}", DataContainer<Data.Root>.Data.gamedata.record.crownLevel));

			HOTween.To(crownRoot.transform, 0.4f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutElastic, 0.1f, 0.15f));

			crownParticle.Play();

			yield return new WaitForSeconds(0.5f);
		}
	}

    void OnClickPlay()
    {
        BMSoundHelper.Play("playbtn");

        // Out-of-range levels play the sound and stop; no popup opens.
        if (lastLevel < 0 || lastLevel >= SingletonMonoBehaviour<PlannerBuild>.Instance.lastLevelNumber) return;

        Director.Instance.isEdit = false;
        if (Wallet.GetItemCount("heart") > 0 || HeartSystem.IsInfinityHeart())
        {
            DataContainer<Data.Root>.Data.currentLevel = DataContainer<Data.Root>.Data.levelData[lastLevel];

            // ReadyPopup must return an object[] holding a bool and then a bool[]. Only when that
            // bool is true is the bool[] passed on to PlayScene.
            Scene.QueuePopup("ReadyPopup", new object[] { DataContainer<Data.Root>.Data.currentLevel, false }, delegate (System.Object _obj)
            {
                object[] arrObj = (object[])_obj;
                bool _isOk = (bool)arrObj[0];
                bool[] parm = (bool[])arrObj[1];

                if (_isOk)
                {
                    Scene.ChangeTo("PlayScene", parm);
                }
            });
        }
        else
        {
            Scene.QueuePopup("HeartStorePopup");
        }
    }

    void OnClickEpisode()
    {
        BMSoundHelper.Play("button_click");

        // Passes the current level index and false as the popup's two arguments.
        object[] argObj = new object[] { lastLevel, false };

        Scene.QueuePopup("EpisodePopup", argObj);
    }

    void OnClickSetting()
    {
        BMSoundHelper.Play("button_click");

        Scene.QueuePopup("SettingPopup", false);
    }

    void OnClickPost()
    {
        BMSoundHelper.Play("button_click");

        Scene.QueuePopup("PostPopup");
    }

	void OnClickGemRush()
	{
        BMSoundHelper.Play("button_click");

		Scene.QueuePopup("GemRushPopup", false);
	}

	void OnClickEdit()
	{
	}

    void SetLevelScene()
    {
        if (Profile.IsEnableCheat)
        {
            levelScene.SetActive(true);
        }
        else
        {
            levelScene.SetActive(false);
        }
    }

    void SetChangeItem()
    {
        // Example: if STARCHEST_COUNT were 10, 23 stars would show 23/10, set the gauge to 230
        // percent with the open sprite, and show a badge of 2 (integer division). Under 10, the
        // blue sprite is used and the badge is hidden.
        int starCountInt = Wallet.GetItemCount("star");
        starCount.text = string.Format("{0}/{1}", starCountInt, Director.STARCHEST_COUNT);
		process.Percent = ((float)starCountInt / Director.STARCHEST_COUNT) * 100f;

        if (starCountInt >= Director.STARCHEST_COUNT)
        {
            process.SetSprite("gauge_open");
        }
        else
        {
            process.SetSprite("gauge_blue");
        }

        if ((Wallet.GetItemCount("star") / Director.STARCHEST_COUNT) >= 1)
        {
            starBadge.SetActive(true);
            starBadgeCount.text = string.Format("{0}", Wallet.GetItemCount("star") / Director.STARCHEST_COUNT);
        }
        else
        {
            starBadge.SetActive(false);
        }
    }

    /// <summary>
    /// Runs for any item change, not just stars, and rebuilds the whole star gauge.
    /// </summary>
    void OnChangedItem(InventoryItem item, int count)
    {
        SetChangeItem();
    }

    void OnEscape()
    {
        // The result is cast straight to bool, so ExitPopup must return a bool; true quits the
        // application.
        Scene.QueuePopup("ExitPopup", null, delegate (System.Object isOk)
        {
            if ((bool)isOk)
            {
                NativeInterface.ApplicationQuit();
            }

        });
    }
}
