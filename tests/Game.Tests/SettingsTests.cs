/*
 * Checks the settings popup, the rating and feedback prompt, the exit prompt and the pause
 * reminders. Each test runs on a save past the first run. These saves carry no claimed daily
 * reward, so most launches first claim the daily popup before reaching home. Results are read from
 * the printed dumps, the host's logged platform calls (Alarm, UncleBill, Share, NativeInterface)
 * and the saved JSON.
 */
using System;
using System.Linq;
using Xunit;
using static TestGame;

public class SettingsTests
{
    [Fact]
    public void SettingsSwitchesAreSavedAndAppliedAndBackLeavesTheLevelScene()
    {
        using var game = PastTheFirstRun();

        // The launch turns all three switches off, then pauses. With notices off, pausing
        // registers no reminder.
        string home = game.Launch("wait 3", "send DailyPopup OnClickGet", "send MainScene OnClickSetting", "wait 1",
            "send SettingPopup OnClickSettingBgm", "send SettingPopup OnClickSettingSfx", "send SettingPopup OnClickSettingNotice",
            "screen", "pause");
        Assert.Contains("bgmIcon (0, 0, 0) sprite=icon_bgm_off", home);
        Assert.Contains("noticeIcon (0, 0, 0) sprite=icon_notice_off", home);
        Assert.Contains("sound: music=off effects=off", home);
        Assert.DoesNotContain("Alarm.Register", home);
        // The options file must be exactly these three false values.
        Assert.Equal("{\"bgm\":false,\"sfx\":false,\"notice\":false}", game.ReadSave("options.json"));
        Assert.Contains("sound: music=off effects=off", game.Launch("wait 3", "screen"));

        // Sets GAME_CHEAT for later launches, which this test needs to open the level scene from
        // home.
        game.TurnOnCheats();
        string back = game.Launch("wait 3", "send MainScene OnClickLevel", "wait 2", "key Escape", "wait 1", "screen",
            "send SettingPopup OnClickBack", "wait 2", "screen");
        string[] screens = Screens(back);
        // Escape in the level scene opens settings with a back button, and Back returns to
        // MainScene.
        Assert.Contains("    btnBack (", screens[0]);
        Assert.Contains("  MainScene (", screens[1]);
        Assert.DoesNotContain("  LevelScene (", screens[1]);
    }

    [Fact]
    public void HavingFunAtTheFiftiethLevelLeadsToRatingOrFeedback()
    {
        // Level 50 is next, so the having fun prompt follows the daily claim.
        using var game = PastTheFirstRun(cleared: 49);
        string rate = game.Launch("wait 3", "send DailyPopup OnClickGet", "wait 1",
            "send HavingFunPopup OnClickLove", "wait 1", "send RatePopup OnClickRate", "wait 1");
        Assert.Contains("UncleBill.OpenStore GooglePlay:com.example.puzzle#review", rate);
        Assert.Contains("\"isReviewed\":true", game.ReadSave("tutorialdata.json"));
        Assert.Contains("\"ratePopupCount\":1", game.ReadSave("tutorialdata.json"));

        // Resetting the tutorial record clears isReviewed and the rate count, so the prompt shows
        // again for the feedback path.
        game.WriteSave("tutorialdata.json", NotFirstSession);
        string feedback = game.Launch("wait 3", "send DailyPopup OnClickGet", "wait 1",
            "send HavingFunPopup OnClickNotReally", "wait 1", "send FeedbackPopup OnClickSend", "wait 1");
        Assert.Contains("Share.SendFeedback", feedback);
        Assert.DoesNotContain("UncleBill.OpenStore", feedback);
        Assert.Contains("\"isReviewed\":true", game.ReadSave("tutorialdata.json"));
    }

    [Fact]
    public void EscapeAtHomeAsksToExitNoReturnsYesQuits()
    {
        using var game = PastTheFirstRun();

        string output = game.Launch("wait 3", "send DailyPopup OnClickGet", "wait 1", "key Escape", "wait 1", "screen",
            "send ExitPopup OnClickClose", "wait 1", "screen", "key Escape", "wait 1", "send ExitPopup OnClickOk", "wait 1", "screen");
        string[] screens = Screens(output);
        // Three pieces mean only two dumps were printed: the OK quits the game before the third
        // screen command runs, and the last piece holds the quit call.
        Assert.Equal(3, screens.Length);
        Assert.Contains("  ExitPopup (", screens[0]);
        Assert.DoesNotContain("  ExitPopup (", screens[1]);
        Assert.Contains("  MainScene (", screens[1]);
        Assert.Contains("NativeInterface.ApplicationQuit", screens[2]);
    }

    [Fact]
    public void PauseRegistersTheRemindersAndResumeRemovesThem()
    {
        using var game = PastTheFirstRun();
        // Three hearts in the wallet leaves the heart alarm something to count toward.
        game.WriteSave("wallet.json", "{\"heart\":3}");

        string[] parts = Screens(game.Launch("wait 3", "pause", "screen", "resume", "screen"));
        foreach (int day in new[] { 1, 2, 3, 4, 7, 14 })
            Assert.Contains($"Alarm.Register Daily{day} at {DateTime.Today.AddDays(day):yyyy-MM-dd} 20:00:00", parts[0]);
        // Single requires exactly one heart alarm line.
        string heart = parts[0].Split('\n').Single(l => l.StartsWith("Alarm.Register HeartAlarm at "));
        // The prefix "Alarm.Register HeartAlarm at " is 29 characters long, and the next 19
        // characters are the "yyyy-MM-dd HH:mm:ss" time.
        DateTime full = DateTime.Parse(heart.Substring(29, 19));
        Assert.InRange((full - DateTime.Now).TotalMinutes, 30, 61);
        // Resuming unregisters every alarm and registers none.
        Assert.Contains("Alarm.AllUnregister", parts[1]);
        Assert.DoesNotContain("Alarm.Register", parts[1]);
    }
}
