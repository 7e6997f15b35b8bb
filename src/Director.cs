/*
 * Boots the game from a singleton component. Awake optionally builds a hidden level scene when
 * cheats are on, turns off multi-touch, and picks an "A" or "B" data-set prefix that is kept in
 * PlayerPrefs. It then starts the platform layer, the Facebook SDK and Playtomic. Start applies
 * the audio options and sets up ads unless the player is ad-free. It spends a "heart" for a play
 * session left open, then opens either the first level or the main scene. Wallet changes come back
 * through OnChangedItem, and the pause and quit hooks handle GemAlarm alarms and time the UX-test
 * session.
 */
using UnityEngine;
using System;
using System.Text;
using PriveLio;
using BMCommon;
using PriveLio.Store;
using PriveLio.Context;
using Facebook.Unity;

public class Director : SingletonMonoBehaviour<Director>
{
    [HideInInspector]
    public string              bgmName                 = "mainscene";

    public static int          STARCHEST_COUNT         = 10;
	public static int          CROWNRUSH_UNLOCKLEVEL   = 52;
	public TMPro.TextMeshProFont en;
    public Material en_normal;
    public Material en_outline;

	public bool isEdit;
	public EditLevelConditions edit;

    public GameObject gameScene;
    public GameObject editSceneObject;
    public GameObject levelSceneObject;

    protected override void Awake()
    {
        base.Awake();
        Screen.fullScreen = false;

        if (Profile.IsEnableCheat)
        {
            // The level scene is placed under gameScene, 100 units to the right, and its camera
            // copies the main tk2dCamera's config so both render alike.
            GameObject levelScene = GameObject.Instantiate(levelSceneObject, Vector3.zero, Quaternion.identity) as GameObject;
            levelScene.name = "LevelScene";
            LevelSceneHandler sceneHandler = levelScene.GetComponent<LevelSceneHandler>();
            sceneHandler.transform.parent = gameScene.transform;
            sceneHandler.transform.localPosition = Vector3.right * 100;
            sceneHandler.camera.GetComponent<tk2dCamera>().InheritConfig = Camera.main.GetComponent<tk2dCamera>();
            // Like every other scene, it is active only while it is the current one.
            levelScene.SetActive(false);
        }

        // When IsValid reports false, every step below is skipped, including the data, platform
        // and analytics setup.
        if (!IsValid())
            return;

        //複数フィンガーでのタッチイベントは取らないようにする.
        Input.multiTouchEnabled = false;

        // The "MASTER" postfix is set before any DataContainer data is read in Start.
        DataContainer<Data.Root>.SetPostfix("MASTER");

        // The prefix is drawn only once: GetUniqueIndex(100) below 50 gives "A", otherwise "B". It
        // is saved at once, so every later launch reads back the same letter.
        string prefix = PlayerPrefs.GetString("DataSet_1.1.47", string.Empty);
        if (string.IsNullOrEmpty(prefix))
        {
            int randNumber = BMCommon.BMTool.GetUniqueIndex(100);
            if (randNumber < 50)
                prefix = "A";
            else
                prefix = "B";

            PlayerPrefs.SetString("DataSet_1.1.47", prefix);
            PlayerPrefs.Save();
        }
        // A zero start means no session is being timed, so OnApplicationPause logs nothing until a
        // resume stores a real start time.
        PlayerPrefs.SetFloat("UXTestSessionCheckingStart", 0f);
        PlayerPrefs.Save();

        // DWATTHelper.Prefix is set only after the prefix is final, whether it was read or newly
        // drawn.
        DWATTHelper.Prefix = prefix;

        //Context
        Platform.Init();

        //"インストール数「計測」" 起動時のAppActivateをFBInitの直後へ
        if(FB.IsInitialized)
            FB.ActivateApp();
        else
		    // Initialize the Facebook SDK
		    FB.Init( ()=> { FB.ActivateApp(); }, null, null);
        
        string postfix = "_private";
        string url = "http://playtomic.example:3000/";
        // The Playtomic keys are derived from the app ID: the ID itself, and the ID with
        // "_private" appended.
        Playtomic.Initialize(BMPlatform.appID, BMPlatform.appID + postfix, url);
    }

    void Start()
    {
        Application.targetFrameRate = 60;
        Scene.EnableAndroidEscapeEvent = true;
        Handheld.StopActivityIndicator();
        DWATTLight.logEvent("LoadCompleteTime", Time.realtimeSinceStartup.ToString(), "OUT");

        // From here on, every wallet change runs OnChangedItem, which keeps the banner state in
        // line with the ad-free status.
        Wallet.itemChangedCallback += OnChangedItem;

        BGMSetting();
        SFXSetting();

        // Ads start only when UncleBill.IsRich is false and the wallet holds no "adfree" item.
        // OnChangedItem applies the same test later.
        if (!UncleBill.IsRich && Wallet.GetItemCount("adfree") <= 0)
        {
            BannerCreate();

            //初回プレイ時の戦犯InterstitialをSkipする.
            if (BMPlatform.isFirstRun)
            {
                AdManager.SkipInterstitial(180);
            }
        }

        //不正終了しているかをしらべて結晶を消費する
        if (!DataContainer<global::Data.Root>.Data.tutorialdata.record.isFirstSession &&
        	DataContainer<global::Data.Root>.Data.gamedata.record.isPlaying &&
            !Profile.IsEnableCheat)
        {
            // A heart is spent and isPlaying is cleared only when at least one heart is left. With
            // zero hearts, isPlaying stays true and this check runs again on the next launch.
            if (Wallet.GetItemCount("heart") > 0)
            {
                //結晶を消費する
                Wallet.Use("heart", 1);
                
                //ラストレベル後にBrightForceされたらクラウンは加算しない
                if (DataContainer<global::Data.Root>.Data.gamedata.record.isLastLevelPlay)
                    DataContainer<global::Data.Root>.Data.gamedata.record.crownLevel = 0;

                DataContainer<global::Data.Root>.Data.gamedata.record.isPlaying = false;
                DataContainer<global::Data.Root>.Data.gamedata.SaveContext();
            }
        }

        // 81 "NormalCrash" items are warmed up in the pool before the first scene opens.
        BMPool.WarmUpItem("NormalCrash", 81);

        // TUTORIAL MANAGEMENT
        if (DataContainer<Data.Root>.Data.tutorialdata.record.isFirstSession)
        {
            //初回はチュートリアルシーンからレベルプレイシーンへスタートさせる.
            DataContainer<Data.Root>.Data.tutorialdata.record.isFirstSession = false;
            // The flag is cleared and saved before the scene changes, so the tutorial route runs
            // only once even if play is cut short.
            DataContainer<Data.Root>.Data.tutorialdata.SaveContext();

            // On the first session, play starts at levelData[0], the first entry of the level
            // list.
            DataContainer<Data.Root>.Data.currentLevel = DataContainer<Data.Root>.Data.levelData[0];
            Scene.ChangeTo("PlayScene", new bool[3]);
        }
        else
        {
            Scene.ChangeTo("MainScene", new bool[4]);
        }
    }

    /// <summary>
    /// Recomputes the banner state on any item change, not only on changes to the "adfree" item.
    /// </summary>
    private void OnChangedItem(InventoryItem item, int count)
    {
        if (UncleBill.IsRich || Wallet.GetItemCount("adfree") > 0)
        {
            BannerDestroy();
            if (BannerAnchor.BannerActive)
                BannerAnchor.BannerActive = false;
        }
        else
        {
            if (BannerAnchor.BannerActive == false)
                BannerAnchor.BannerActive = true;
        }

        // Each positive "infinity_heart" grant is passed to HeartSystem and then spent straight
        // away, so the wallet never keeps these items.
        if (item.id.Equals("infinity_heart") && count > 0)
        {
            //UnixTimeを始めて見た時間から追加してほしいので、追加したらすぐにWalletから消費する
            HeartSystem.AddInfinityHeart(count);
            Wallet.Use("infinity_heart", count);
        }
    }

    /// <summary>
    /// Banner広告を作成します.
    /// </summary>
    public static void BannerCreate()
    {
        // Despite its name, this starts the banner, interstitial and video modes together.
        AdManager.Run(AdManagerMode.Banner | AdManagerMode.Interstitial | AdManagerMode.Video);
    }

    /// <summary>
    /// Banner広告を破壊します.
    /// </summary>
    public static void BannerDestroy()
    {
        // Stopping the AdManager and clearing the anchor flag are done together, so the layout no
        // longer reserves banner space.
        AdManager.Stop();
        BannerAnchor.BannerActive = false;
    }

    /// <summary>
    /// シーンに合わせて、BGMのMUTE設定をする.
    /// </summary>
    public void BGMSetting()
    {
        // Reads the stored bgm option. PlayBGM uses bgmName, whose default is "mainscene".
        if (DataContainer<global::Data.Root>.Data.options.record.bgm)
        {
            BMSoundHelper.PlayBGM(bgmName, 0, true, true);
        }
        else
        {
            BMSoundHelper.StopBGM(0, true, 0.5f);
        }
    }

    public void BGMStop()
    {
        BMSoundHelper.StopBGM(0, true, 0.5f);
    }

    /// <summary>
    /// シーンに合わせて、SFXのMUTE設定をする.
    /// </summary>
    public void SFXSetting()
    {
        // Only copies the stored sfx option to the sound helper; it plays and stops nothing.
        BMSoundHelper.EnableSFX = DataContainer<global::Data.Root>.Data.options.record.sfx ? true : false;
    }

    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            // Alarms are registered each time the app goes to the background, and removed again on
            // resume.
            GemAlarm.RegisterAlarm();

            float sessionStartTime = PlayerPrefs.GetFloat("UXTestSessionCheckingStart", 0);
            float sessionEndTime = Time.time;
            // Logs the elapsed time only when a start was stored. For example, a start of 30 and a
            // pause at Time.time 90 log 60.
            if (sessionStartTime > 0)
                DWATTHelper.logEvent("sessionTimeForUXTest", sessionEndTime - sessionStartTime, DWATTHelper.StageName);
        }
        else
        {
            GemAlarm.AllUnRegister();
            
            // The session is timed again only on a resume on the same day as the stored
            // "UXTestLastRewardedDate", compared as DateTime.Today.ToString(). Otherwise the start
            // is reset to zero.
            if (PlayerPrefs.GetString("UXTestLastRewardedDate", string.Empty).Equals(DateTime.Today.ToString()))
            {
                PlayerPrefs.SetFloat("UXTestSessionCheckingStart", Time.time);
                PlayerPrefs.Save();
            }
            else if(PlayerPrefs.GetFloat("UXTestSessionCheckingStart", 0) > 0)
            {
                PlayerPrefs.SetFloat("UXTestSessionCheckingStart", 0f);
                PlayerPrefs.Save();
            }
        }
    }

    void OnApplicationQuit()
    {
        // Quitting registers the alarms too, since no pause event may arrive before the app exits.
        GemAlarm.RegisterAlarm();
    }

    private static bool sendTokenToAppsFlyer = false;
    private static InitDelegate aml;
}
