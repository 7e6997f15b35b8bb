// Services.cs: stand-ins for the outside services other than billing (see Billing.cs): ads (AdManager),
// analytics (DWATTHelper, DWATTLight, BMCommon.Playtomic), platform start-up, consent, feedback mail, native quit
// and local alarms. Nothing leaves the machine: each logs what it is given, one line; the alarms keep the list
// they are given.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Ads: no banner is drawn (height 0); a rewarded video is reported as watched.</summary>
public static class AdManager
{
    public static void Run(int mode) => Debug.Log($"AdManager.Run {mode}");

    public static void Stop() => Debug.Log("AdManager.Stop");

    public static float GetBannerHeightInPixel() => 0;

    public static bool IsPossibleToShowVideo() => true;

    public static void ShowVideo(string zone, Action<bool> callback)
    {
        Debug.Log($"AdManager.ShowVideo {zone}: watched");
        callback?.Invoke(true);
    }

    public static void SkipInterstitial(int seconds) => Debug.Log($"AdManager.SkipInterstitial {seconds}");
}

public static class BMConsent
{
    /// <summary>No consent form to show: calls back at once.</summary>
    public static void Begin(Action onDone)
    {
        Debug.Log("BMConsent.Begin");
        onDone?.Invoke();
    }
}

public static class DWATTHelper
{
    public static string Prefix;

    /// <summary>The stage named by the last startStageEvent.</summary>
    public static string StageName { get; private set; }

    public static void logEvent(string name, params object[] args)
    {
        Debug.Log($"DWATT {Prefix}{name}: {string.Join(", ", args ?? Array.Empty<object>())}");
    }

    public static void startStageEvent(string stageName)
    {
        StageName = stageName;
        Debug.Log($"DWATT stage start {stageName}");
    }

    public static void endStageEvent(bool cleared)
    {
        Debug.Log($"DWATT stage end {StageName}: {(cleared ? "clear" : "fail")}");
    }
}

public static class DWATTLight
{
    public static void logEvent(string name, string value, string kind) => Debug.Log($"DWATTLight {name}: {value} {kind}");
}

namespace BMCommon
{
    public static class Platform
    {
        const string LaunchedKey = "BMPlatform.launched";

        /// <summary>Platform start-up: works out whether this is the first start on this device.</summary>
        public static void Init()
        {
            PriveLio.Store.BMPlatform.isFirstRun = !PlayerPrefs.HasKey(LaunchedKey);
            PlayerPrefs.SetInt(LaunchedKey, 1);
            PlayerPrefs.Save();
            Debug.Log($"Platform.Init: first run {PriveLio.Store.BMPlatform.isFirstRun}");
        }
    }

    public static class Playtomic
    {
        /// <summary>Would connect to the game server; opens no connection here.</summary>
        public static void Initialize(string publicKey, string privateKey, string url)
        {
            Debug.Log($"Playtomic.Initialize {publicKey} {url} (no connection)");
        }
    }

    public static class Share
    {
        public static void SendFeedback() => Debug.Log("Share.SendFeedback");
    }
}

namespace PriveLio
{
    public static class NativeInterface
    {
        public static void ApplicationQuit()
        {
            Debug.Log("NativeInterface.ApplicationQuit");
            Application.Quit();
        }
    }

    /// <summary>Local notifications: kept in a list instead of being scheduled on a device.</summary>
    public static class Alarm
    {
        public class Entry
        {
            public string id, title, message;
            public DateTime fireTime;
            public bool repeat;
        }

        public static readonly List<Entry> Registered = new List<Entry>();

        /// <summary>Schedules a notification; one with the same id is replaced.</summary>
        public static void Register(string id, string title, string message, DateTime fireTime, bool repeat)
        {
            Registered.RemoveAll(e => e.id == id);
            Registered.Add(new Entry { id = id, title = title, message = message, fireTime = fireTime, repeat = repeat });
            Debug.Log($"Alarm.Register {id} at {fireTime:yyyy-MM-dd HH:mm:ss}{(repeat ? " repeating" : "")}: {title} / {message}");
        }

        public static void AllUnregister()
        {
            Registered.Clear();
            Debug.Log("Alarm.AllUnregister");
        }
    }
}
