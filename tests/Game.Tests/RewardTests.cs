/*
 * Checks the home screen's rewards (mail, star chest, gem hunt, crown rush, daily reward, welcome
 * back, item unlock and episode unlock) on a returning player's save. Each test seeds the save
 * through TestGame, runs one or more launches of scripted commands, and then checks two things:
 * the printed screen dumps and the save files the game wrote. Later launches on the same game see
 * what earlier ones saved. Win chains the shared IntoTheNextLevel steps, any steps inside the
 * level, the winning tap and the clear popup's OK.
 */
using System;
using System.Globalization;
using Xunit;
using static TestGame;

/// <summary>
/// The home screen's rewards, each driven through the start on a returning player's save.
/// </summary>
public class RewardTests
{
    /// <summary>
    /// From home into the next level (a one-tap win in the shipped levels 20, 28 and 52: the tap on
    /// <paramref name="block"/>), after the <paramref name="first"/> steps there, and out through the clear popup.
    /// </summary>
    static object[] Win(int block, params string[] first) => new object[] { IntoTheNextLevel, first, TapBlock(block), "wait 8", "send ClearPopup OnClickOk" };

    [Fact]
    public void MailBadgeCountsTheSavedMailAndClaimingOnePaysItAndRemovesIt()
    {
        // The extra gamedata starts with a comma because Returning appends it after the
        // dailySystem array. It adds two mails: 100 gemcoin ("Gift") and 2 item_drill ("Drill").
        using var game = Returning(gamedata: ",\"postSystem\":[{\"itemId\":\"gemcoin\",\"itemCount\":100,\"message\":\"Gift\"},"
            + "{\"itemId\":\"item_drill\",\"itemCount\":2,\"message\":\"Drill\"}]");

        // The output holds two dumps: the mail list before the claim and after it. OnClickGet is
        // sent to the first entry, the Gift mail.
        string output = game.Launch("wait 3", "send MainScene OnClickPost", "wait 1", "screen", "send 000.PostHandler OnClickGet", "wait 1", "screen");

        Assert.Contains("postCount (0, 0, 0) text=\"2\"", output);
        Assert.Contains("item (0, 0, 0) text=\"Gift\"", output);
        // LastScreen cuts the output at the last "Main Camera", so only the dump after the claim
        // is checked here: the badge drops from 2 to 1 and Gift is gone.
        Assert.Contains("postCount (0, 0, 0) text=\"1\"", LastScreen(output));
        Assert.DoesNotContain("Gift", LastScreen(output));
        // The seeded wallet has no gemcoin, so exactly 100 after the claim means the mail paid
        // once.
        Assert.Contains("\"gemcoin\":100", game.ReadSave("wallet.json"));
        Assert.DoesNotContain("Gift", game.ReadSave("gamedata.json"));
        Assert.Contains("Drill", game.ReadSave("gamedata.json"));
    }

    [Fact]
    public void TenStarsOpenTheStarChestWhichSpendsThemAndPays()
    {
        // With 12 stars and a chest price of 10, one opening leaves 12 - 10 = 2.
        using var game = Returning("{\"heart\":5,\"star\":12}");

        string output = game.Launch("wait 3", "send MainScene OnClickStarChest", "wait 1", "send StarChestPopup OnClickOpen",
            "send StarChestPopup OnClickClose", "wait 1", "screen");

        // The single dump comes after the popup closed, so "2/10" is the home counter showing the
        // spent stars.
        Assert.Contains("starCount (0, 0, 0) text=\"2/10\"", output);
        Assert.Contains("\"star\":2", game.ReadSave("wallet.json"));
        Assert.Contains("\"gemcoin\":50", game.ReadSave("wallet.json"));
        Assert.Contains("\"booster_colrow\":1", game.ReadSave("wallet.json"));

        // Two stars are too few: the chest stays shut.
        Assert.DoesNotContain("StarChestPopup (", game.Launch("wait 3", "send MainScene OnClickStarChest", "wait 1", "screen"));
    }

    [Fact]
    public void GemHuntOpensOnceLevel27IsClearedCountsAKeyPerNewClearAndTenOpenItsChestOnce()
    {
        DateTime now = DateTime.UtcNow;
        // Sets the hunt's saved date to yesterday when the weekday number is even and to today
        // when it is odd. For example, Tuesday (2) gives yesterday and Wednesday (3) gives today.
        DateTime start = now.Date.AddDays((int)now.DayOfWeek % 2 == 0 ? -1 : 0);
        using var game = Returning(cleared: 27, gamedata: ",\"gemHunt\":{\"clearCount\":9,\"date\":\"" + start.ToString(CultureInfo.InvariantCulture) + "\"}");

        // The first dump shows home with level 28 next. The second shows the gem hunt popup opened
        // from the info button.
        string first = game.Launch("wait 3", "screen", "send gemHuntInfo OnClickGemHunt", "wait 1", "screen");

        // On Sunday the test only expects the button to be missing and stops there.
        if (now.DayOfWeek == DayOfWeek.Sunday)
        {
            Assert.DoesNotContain("gemHuntBtn", first);
            return;
        }
        Assert.Contains("gemHuntBtn (0, 0, 0) sprite=treasure_inactive", first);
        // The countdown must read hh:mm:ss with hours from 00 to 49.
        Assert.Matches("time \\(0, 0, 0\\) text=\"[0-4]\\d:[0-5]\\d:[0-5]\\d\"", first);
        Assert.Contains("keyCount (0, 0, 0) text=\"9 / 10\"", first);
        Assert.DoesNotContain("btnOpen", first);

        // The first clear of level 28 brings the tenth key: the button turns active once the key has flown to it.
        string[] second = Screens(game.Launch("wait 3", Win(2), "wait 4", "screen", "wait 3", "screen",
            "send gemHuntInfo OnClickGemHunt", "wait 1", "send GemHuntPopup OnClickOpen", "send StarChestPopup OnClickOpen",
            "send StarChestPopup OnClickClose", "wait 2", "screen"));

        // The first dump, taken 4 seconds after the win, still shows the flying key and the
        // inactive button. The active sprite appears only in the dump 3 seconds later.
        Assert.Contains("keyImg (", second[0]);
        Assert.Contains("gemHuntBtn (0, 0, 0) sprite=treasure_inactive", second[0]);
        Assert.Contains("gemHuntBtn (0, 0, 0) sprite=treasure_active", second[1]);
        // After the chest is opened and closed, the button is gone and no popup remains.
        Assert.DoesNotContain("gemHuntBtn", second[2]);
        Assert.DoesNotContain("Popup (", second[2]);
        Assert.Contains("\"isRecive\":true", game.ReadSave("gamedata.json"));
        // The chest pays 100 coins beside the few the clear paid.
        Assert.InRange(game.Held("gemcoin"), 100, 110);
        // The chest's booster_bomb lands in a wallet that held none, so the count is exactly 1.
        Assert.Contains("\"booster_bomb\":1", game.ReadSave("wallet.json"));
    }

    [Fact]
    public void CrownRushGrowsOnANewClearFromLevel51ShowsAfterTheAnimationsAndAFailResetsIt()
    {
        // Level 52 is next, and Win(0) clears it with one tap.
        using var game = Returning(cleared: 51);

        string[] screens = Screens(game.Launch("wait 3", Win(0), "wait 1", "screen", "wait 8", "screen",
            "send GemRushPopup OnClickClose", "wait 1", IntoTheNextLevel, "send PlayScene OnClickMenu", "wait 1",
            "send MenuPopup OnClickExit", "wait 1", "send PlayExitPopup OnClickClose", "wait 1"));

        // One second after the win, the crown rush entry is on home but its popup is not shown
        // yet. The popup is in the dump 8 seconds later.
        Assert.DoesNotContain("GemRushPopup (", screens[0]);
        Assert.Contains("crownRush (0, -6, 0)", screens[0]);
        Assert.Contains("crown (0, 0, 0) sprite=gemrush_crown_01", screens[1]);
        Assert.Contains("  GemRushPopup (", screens[1]);
        Assert.Contains("progressArrow (0, -0.84, 0)", screens[1]);
        // Leaving level 53 unfinished is a fail: the streak starts again.
        Assert.Contains("\"crownLevel\":0,\"isPlaying\":false,\"isLastLevelPlay\":true,\"isCrownUnlock\":true", game.ReadSave("gamedata.json"));
    }

    [Fact]
    public void DailyRewardGivesTheDayOfTheCycleOnceADay()
    {
        using var game = Returning();
        // REWARD_START is 73 hours back, three full days and one more hour, and the saved cycle
        // already lists three entries.
        game.WritePlayerPrefs("REWARD_START\t" + MinutesFromNow(-73 * 60));
        game.WriteSave("gamedata.json", "{\"dailySystem\":[{\"itemId\":\"gemcoin\",\"itemCount\":20},{\"itemId\":\"booster_colrow\",\"itemCount\":1},"
            + "{\"itemId\":\"gemcoin\",\"itemCount\":40}]}");

        string first = game.Launch("wait 3", "screen", "send DailyPopup OnClickGet", "wait 1");

        // The dump shows a bomb as today's reward. The claim pays it to the wallet and appends it
        // as the last entry of the saved list.
        Assert.Contains("text=\"Today\n1 Bomb\"", first);
        Assert.Contains("\"booster_bomb\":1", game.ReadSave("wallet.json"));
        Assert.Contains("{\"itemId\":\"booster_bomb\",\"itemCount\":1}]", game.ReadSave("gamedata.json"));
        // A second launch the same day shows no daily popup.
        Assert.DoesNotContain("DailyPopup (", game.Launch("wait 3", "screen"));
    }

    [Fact]
    public void WelcomeBackAfterThreeDaysGivesCoinsAndHeartsThenTheDailyReward()
    {
        using var game = Returning();
        // The data set flag is A, one of the two conditions for welcome back; the other is a
        // DailySessionDate at least three days old.
        game.WritePlayerPrefs("DataSet_1.1.47\tA");
        // A home without the welcome back records the day; three days later the player is welcomed back.
        Assert.DoesNotContain("WelcomeBackPopup (", game.Launch("wait 3", "screen"));
        string today = "DailySessionDate\t" + DateTime.UtcNow.ToString("yyyy-MM-dd");
        Assert.Contains(today, game.ReadSave("PlayerPrefs.txt"));
        // Rewrites the recorded day three days back so the next launch counts as a return.
        game.WriteSave("PlayerPrefs.txt", game.ReadSave("PlayerPrefs.txt").Replace(today, "DailySessionDate\t" + DateTime.Today.AddDays(-3).ToString("yyyy-MM-dd")));

        string output = game.Launch("wait 3", "screen", "send WelcomeBackPopup OnClickClaim", "wait 3", "screen");

        Assert.Contains("WelcomeBackPopup (", output);
        Assert.Contains("DailyPopup (", LastScreen(output));
        Assert.Contains("infinityHeart (", LastScreen(output));
        // The wallet had no gemcoin, so 400 is the welcome back payment alone.
        Assert.Contains("\"gemcoin\":400", game.ReadSave("wallet.json"));
        string prefs = game.ReadSave("PlayerPrefs.txt");
        // Claiming records today again and saves an end time for infinite hearts; the dump also
        // shows the daily popup and the infinity heart.
        Assert.Contains("DailySessionDate\t" + DateTime.UtcNow.ToString("yyyy-MM-dd"), prefs);
        Assert.Contains("END_INFINITY_HEARTTIME", prefs);
    }

    [Fact]
    public void WelcomeBackNeedsDataSetAAndAThreeDayOldDate()
    {
        using var game = Returning();
        // A date only two days old with data set A is not enough.
        game.WritePlayerPrefs("DataSet_1.1.47\tA", "DailySessionDate\t" + DateTime.Today.AddDays(-2).ToString("yyyy-MM-dd"));
        Assert.DoesNotContain("WelcomeBackPopup (", game.Launch("wait 3", "screen"));

        // Data set B does not qualify even with a date nine days old.
        game.WritePlayerPrefs("DataSet_1.1.47\tB", "DailySessionDate\t" + DateTime.Today.AddDays(-9).ToString("yyyy-MM-dd"));
        Assert.DoesNotContain("WelcomeBackPopup (", game.Launch("wait 3", "screen"));
    }

    [Fact]
    public void ItemUnlockShowsOnceWhenTheNextLevelIsTenAndTheHammerBecomesUsable()
    {
        // Nine levels cleared makes level 10 the next one, which triggers the unlock popup.
        using var game = Returning(cleared: 9);

        // After closing the popup, the test enters level 10 so the last dump shows its item bar.
        string output = game.Launch("wait 3", "screen", "send ItemUnlockPopup OnClickClose", "wait 1", "send MainScene OnClickPlay", "wait 1",
            "send ReadyPopup OnClickPlay", "wait 2", "screen");

        Assert.Contains("name (0, 0, 0) text=\"Hammer\"", output);
        Assert.Contains("\"isUnlockHammer\":true", game.ReadSave("tutorialdata.json"));
        // The drill item is shown and its lock overlay is not.
        Assert.Contains("itemDrill (", LastScreen(output));
        Assert.DoesNotContain("itemDrillLock", LastScreen(output));
        // Relaunching does not show the popup again.
        Assert.DoesNotContain("ItemUnlockPopup (", game.Launch("wait 3", "screen"));
    }

    [Fact]
    public void ClearingIntoANewEpisodeUnlocksItThenTheListOpensTheEpisodesUpToTheNextLevel()
    {
        // Level 20 is next. The item unlock popup is closed first, then the tutorial popup inside
        // the level, before the winning tap.
        using var game = Returning(cleared: 19);

        string[] screens = Screens(game.Launch("wait 3", "send ItemUnlockPopup OnClickClose", "wait 1", Win(2, "send TutorialPopup Close", "wait 1"),
            "wait 1", "screen", "wait 5", "screen", "send EpisodePopup OnClickClose", "wait 4", "send MainScene OnClickEpisode", "wait 1", "screen"));

        // One second after the clear, the episode popup still shows its curtain and has no close
        // button. Five seconds later the close button is shown and the curtain is gone.
        Assert.Contains("  EpisodePopup (", screens[0]);
        Assert.Contains("curtain2 (", screens[0]);
        Assert.DoesNotContain("btnClose (", screens[0]);
        Assert.Contains("btnClose (", screens[1]);
        Assert.DoesNotContain("curtain2 (", screens[1]);
        // The episode list opened from home shows the second episode's background, and lock
        // entries up to index 5 but none at index 6.
        Assert.Contains("background (0, 0, 0) sprite=episode_02", screens[2]);
        Assert.Contains("bgs[1] (", screens[2]);
        Assert.Contains("locks[5] (", screens[2]);
        Assert.DoesNotContain("locks[6] (", screens[2]);
    }
}
