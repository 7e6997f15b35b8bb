/*
 * Exercises the home screen end to end by seeding a save folder, launching the game with a script
 * of commands, and asserting on the text dumps that the script's "screen" commands produce. Each
 * test builds a game through Returning with a wallet JSON and optional gamedata or player prefs,
 * and may write more save files before it calls Launch. The returned output is either searched
 * whole or split with Screens, so index n is the nth dump. Afterwards the tests read wallet.json,
 * gamedata.json and player prefs back to check what was persisted. One test drives GameHost in
 * this process with a stubbed payment, and it must restore the environment variable and static
 * state it changes.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using PriveLio;
using Xunit;
using static TestGame;

/// <summary>Home screen (issue 4): status, Play, hearts, the coin store and the item store.</summary>
public class HomeTests
{
    [Fact]
    public void HomeShowsTheNextLevelStarsCrownHeartsCoinsAndMail()
    {
        using var game = Returning("{\"heart\":3,\"gemcoin\":1234,\"star\":12}", gamedata:
            ",\"crownLevel\":2,\"postSystem\":[{\"itemId\":\"gemcoin\",\"itemCount\":50},{\"itemId\":\"heart\",\"itemCount\":1}]");
        // LevelRecords(5, 53) makes the home screen offer "Level 6", as the first assertion below
        // expects.
        game.WriteSave("levelrecord.json", LevelRecords(5, 53));

        string home = game.Launch("wait 3", "screen");

        Assert.Contains("setLevel (0, 0, 0) text=\"Level 6\"", home);
        Assert.Contains("background (0, 0, 0) sprite=episode_01", home);
        // Twelve stars against a gauge of ten print as "12/10" with a badge of 1, so the counter
        // text is not clamped to the gauge.
        Assert.Contains("starCount (0, 0, 0) text=\"12/10\"", home);
        Assert.Contains("starBadgeCount (0, 0, 0) text=\"1\"", home);
        Assert.Contains("crown (0, 0, 0) sprite=gemrush_crown_02", home);
        Assert.Contains("heartCount (0, 0, 0) text=\"3\"", home);
        // The regex accepts 29 or 30 minutes because the heart countdown may tick past a minute
        // boundary before the dump is taken.
        Assert.Matches("heartTime \\(0, 0, 0\\) text=\"(29|30):", home);
        // The 1234 coins are printed with a thousands separator as "1,234".
        Assert.Contains("coincount (0, 0, 0) text=\"1,234\"", home);
        // postCount counts the two postSystem entries, not their item amounts of 50 and 1.
        Assert.Contains("postCount (0, 0, 0) text=\"2\"", home);
    }

    [Fact]
    public void PastTheLastLevelHomeSaysComingSoonOnEntryAndAfterTheClear()
    {
        using var game = Returning("{\"heart\":1,\"star\":3}");
        // From a record at 53 of 53, Play must open no ReadyPopup and throw no IndexOutOfRange;
        // home shows "Coming Soon" on episode_08.
        game.WriteSave("levelrecord.json", LevelRecords(53, 53));
        string done = game.Launch("wait 3", "send MainScene OnClickPlay", "screen");
        Assert.Contains("setLevel (0, 0, 0) text=\"Coming Soon\"", done);
        Assert.Contains("background (0, 0, 0) sprite=episode_08", done);
        Assert.DoesNotContain("ReadyPopup (", done);
        Assert.DoesNotContain("IndexOutOfRange", done);

        // The second launch starts one level earlier with cheats on, so OnEditClear can force a
        // clear of Level 53 and the next dump shows the home screen past the end.
        game.WriteSave("levelrecord.json", LevelRecords(52, 53));
        game.TurnOnCheats();
        string[] screens = Screens(game.Launch("wait 3", "send MainScene OnClickPlay", "send ReadyPopup OnClickPlay", "wait 2",
            "send PlayScene OnEditClear", "wait 1", "screen", "wait 8", "screen"));
        // The first dump, one second after the clear, still shows Level 53; only the dump eight
        // seconds later shows "Coming Soon".
        Assert.Contains("setLevel (0, 0, 0) text=\"Level 53\"", screens[0]);
        Assert.Contains("setLevel (0, 0, 0) text=\"Coming Soon\"", screens[1]);
        Assert.Contains("starCount (0, 0, 0) text=\"3/10\"", screens[1]);
    }

    [Fact]
    public void AfterAClearTheStarFliesInThenHomeShowsTheNextLevelTheGaugeAndTheCoins()
    {
        using var game = Returning("{\"heart\":5,\"gemcoin\":100,\"star\":9}");
        game.WriteSave("levelrecord.json", LevelRecords(7, 53));

        // Level 8 is won by the tap on its red pair, over the caged red.
        string[] screens = Screens(game.Launch("wait 3", IntoTheNextLevel, TapBlock(2), "wait 8", "screen",
            "send ClearPopup OnClickOk", "wait 1", "screen", "wait 5", "screen"));

        // The reward is parsed from the ClearPopup's "+N" text, so the coin check holds whatever
        // the level pays: if it read "+20", home must show 120.
        int won = int.Parse(Regex.Match(screens[0], "coinCount \\(0, 0, 0\\) text=\"\\+(\\d+)\"").Groups[1].Value);
        Assert.Contains("setLevel (0, 0, 0) text=\"Level 8\"", screens[1]);
        Assert.Contains("starCount (0, 0, 0) text=\"9/10\"", screens[1]);
        // Right after the clear the blocker is still up and the gauge reads 9/10; after the star
        // flies in, the gauge reads 10/10, the badge is 1 and the blocker is gone.
        Assert.Contains("blocker (", screens[1]);
        Assert.Contains("setLevel (0, 0, 0) text=\"Level 9\"", screens[2]);
        Assert.Contains("starCount (0, 0, 0) text=\"10/10\"", screens[2]);
        Assert.Contains("starBadgeCount (0, 0, 0) text=\"1\"", screens[2]);
        Assert.Contains($"coincount (0, 0, 0) text=\"{100 + won}\"", screens[2]);
        Assert.DoesNotContain("blocker (", screens[2]);
    }

    [Fact]
    public void PlayOpensTheHeartStoreWithoutHeartsElseReadyThenThePlaySceneWithTheBooster()
    {
        // With zero hearts, Play opens the heart store instead of the ReadyPopup.
        using var game = Returning("{\"heart\":0,\"booster_bomb\":1}");
        string noHeart = game.Launch("wait 3", "send MainScene OnClickPlay", "screen");
        Assert.Contains("  HeartStorePopup (", noHeart);
        Assert.DoesNotContain("ReadyPopup (", noHeart);

        // The wallet is rewritten with five hearts for a second launch in the same save folder.
        game.WriteSave("wallet.json", "{\"heart\":5,\"booster_bomb\":1}");
        string play = game.Launch("wait 3", "send MainScene OnClickPlay", "send ReadyPopup OnClickBoosterBomb", "screen",
            "send ReadyPopup OnClickPlay", "wait 2", "screen");
        string[] screens = Screens(play);

        // The first dump comes after the booster click, so the ReadyPopup shows the bomb checked
        // with its count of 1.
        Assert.Contains("levelText (0, 0, 0) text=\"Level 1\"", screens[0]);
        Assert.Contains("bombCount (0, 0, 0) text=\"1\"", screens[0]);
        Assert.Contains("bombCheck (0, 0, 0)", screens[0]);
        Assert.Contains("  PlayScene (", screens[1]);
        // Starting the level spends the chosen bomb, so the wallet stores booster_bomb as 0.
        Assert.Contains("\"booster_bomb\":0", game.ReadSave("wallet.json"));
    }

    [Fact]
    public void HeartsComeBackEveryHalfHourWhileClosedUpToFive()
    {
        // The last heart time is 70 minutes ago with 1 heart: 70 / 30 gives two whole refills, for
        // 3 hearts. The remaining 10 minutes into the third half hour leave 20 minutes, shown as
        // 19 or 20 depending on the seconds.
        using var game = Returning("{\"heart\":1}", 0, "", "SAVE_HEARTTIME\t" + MinutesFromNow(-70));
        string home = game.Launch("wait 3", "screen");
        Assert.Contains("heartCount (0, 0, 0) text=\"3\"", home);
        Assert.Matches("heartTime \\(0, 0, 0\\) text=\"(19|20):", home);

        // Four hearts plus two refills is capped at 5. The timer then reads MAX and SAVE_HEARTTIME
        // is stored as "NONE".
        game.WriteSave("wallet.json", "{\"heart\":4}");
        game.WritePlayerPrefs("REWARD_START\t" + MinutesFromNow(0), "SAVE_HEARTTIME\t" + MinutesFromNow(-70));
        string full = game.Launch("wait 3", "screen");
        Assert.Contains("heartCount (0, 0, 0) text=\"5\"", full);
        Assert.Contains("heartTime (0, 0, 0) text=\"MAX\"", full);
        Assert.Equal("NONE", game.PlayerPref("SAVE_HEARTTIME"));
    }

    [Fact]
    public void InfiniteHeartsLetPlayWithoutHeartsUntilTheirEnd()
    {
        using var game = Returning("{\"heart\":0}", 0, "", "END_INFINITY_HEARTTIME\t" + MinutesFromNow(60));
        string infinite = game.Launch("wait 3", "send MainScene OnClickPlay", "screen");
        Assert.Contains("infinityHeart (0, 0, 0)", infinite);
        // An end time 60 minutes away reads "00:59:" as soon as any time has passed since it was
        // written.
        Assert.Matches("heartTime \\(0, 0, 0\\) text=\"00:59:", infinite);
        Assert.Contains("  ReadyPopup (", infinite);

        // With the infinite period ended a minute ago, the count falls back to the wallet's 0 and
        // Play opens the heart store.
        game.WritePlayerPrefs("REWARD_START\t" + MinutesFromNow(0), "END_INFINITY_HEARTTIME\t" + MinutesFromNow(-1));
        string over = game.Launch("wait 3", "send MainScene OnClickPlay", "screen");
        Assert.Contains("heartCount (0, 0, 0) text=\"0\"", over);
        Assert.Contains("  HeartStorePopup (", over);
    }

    [Fact]
    public void ALevelLeftInPlayCostsOneHeartAtLaunchAndTheCrown()
    {
        // A level still marked in play at launch costs one heart, so 3 becomes 2 on screen and in
        // wallet.json. Gamedata is rewritten with crownLevel 0 and isPlaying false.
        using var game = Returning("{\"heart\":3}", gamedata: ",\"isPlaying\":true,\"isLastLevelPlay\":true,\"crownLevel\":2");
        string home = game.Launch("wait 3", "screen");

        Assert.Contains("heartCount (0, 0, 0) text=\"2\"", home);
        Assert.Contains("\"heart\":2", game.ReadSave("wallet.json"));
        Assert.Contains("\"crownLevel\":0,\"isPlaying\":false", game.ReadSave("gamedata.json"));
    }

    [Fact]
    public void HeartStoreRefillsWithCoinsOrAVideoAndTheTwoHourPackAnswersUnpaid()
    {
        using var game = Returning("{\"heart\":0,\"gemcoin\":50}");
        // The heart store's coin refill opens the coin StorePopup with only 50 coins. The two-hour
        // pack at 1.99 logs "unpaid" because no payment hook is set here, and the video grants one
        // heart.
        string shop = game.Launch("wait 3", "send MainScene OnClickPlay", "send HeartStorePopup OnClickItem", "screen",
            "send StorePopup OnClickClose", "send HeartStorePopup OnClickInfinity2h", "send HeartStorePopup OnClickVideoAds", "screen");
        string[] screens = Screens(shop);
        Assert.Contains("  StorePopup (", screens[0]);
        Assert.Contains("StoreService.ProcessBuyItem heart2h (1.99): unpaid", shop);
        Assert.Contains("heartCount (0, 0, 0) text=\"1\"", screens[1]);
        // Only the video changed the wallet: hearts 0 to 1, coins still 50, and no infinite-heart
        // end time is stored.
        Assert.Equal("{\"heart\":1,\"gemcoin\":50}", game.ReadSave("wallet.json"));
        Assert.Equal("", game.PlayerPref("END_INFINITY_HEARTTIME"));

        // With 150 coins, the refill from the plus button on the home screen gives 5 hearts for
        // 100 coins: 150 - 100 = 50.
        game.WriteSave("wallet.json", "{\"heart\":0,\"gemcoin\":150}");
        game.Launch("wait 3", "send MainScene/heartInfo OnClickHeartPlus", "send HeartStorePopup OnClickItem");
        Assert.Equal("{\"heart\":5,\"gemcoin\":50}", game.ReadSave("wallet.json"));
    }

    [Fact]
    public void APaidTwoHourPackGivesTwoHoursOfInfiniteHearts()
    {
        using var game = Returning("{\"heart\":0}");
        // In this process, so that the test's own payment is the one billing sees; it grants what the store would.
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", game.SaveDir);
        Wallet.Reload();
        DataContainer<Data.Root>.Reset();
        Scene.Reset();
        // The stub credits the first reward of the bought item to the wallet and returns true, so
        // the purchase counts as paid.
        StoreService.TestPayment = item => { Wallet.Gain(item.rewards[0].itemId, item.rewards[0].count); return true; };
        try
        {
            GameHost.Boot();
            // GameHost.Execute runs the same commands one at a time that Launch takes as a script.
            foreach (string command in new[] { "wait 3", "send MainScene/heartInfo OnClickHeartPlus", "send HeartStorePopup OnClickInfinity2h", "wait 1" })
                GameHost.Execute(command);
            Assert.Contains("infinityHeart (0, 0, 0)", GameHost.Execute("screen"));
            GameHost.Execute("quit");
        }
        finally
        {
            // The stub and the variable are cleared and the state reloaded even on failure, so
            // later tests in this process see neither this folder nor the fake payment.
            StoreService.TestPayment = null;
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", null);
            Wallet.Reload();
            DataContainer<Data.Root>.Reset();
        }

        // The stored end time is parsed with the invariant culture. The 118 to 120 minute range
        // allows for the time the run took against the two-hour pack.
        double left = (DateTime.Parse(game.PlayerPref("END_INFINITY_HEARTTIME"), CultureInfo.InvariantCulture) - DateTime.UtcNow).TotalMinutes;
        Assert.InRange(left, 118, 120);
        // infinity_heart ends at 0, so the granted item became the timer rather than staying in
        // the wallet.
        Assert.Contains("\"infinity_heart\":0", game.ReadSave("wallet.json"));
    }

    [Fact]
    public void CoinStoreShowsCatalogPricesSellsNothingUnpaidAndGivesTwoFreeVideosADay()
    {
        using var game = Returning("{\"heart\":5,\"gemcoin\":20}");
        string store = game.Launch("wait 3", "send MainScene/coinInfo OnClickStore", "screen",
            "send StorePopup/coinsRoot/btnCoin150 OnClickCoin150", "send StorePopup/coinsRoot/btnCoin8000 OnClickCoin8000",
            "send StorePopup OnClickRemoveads", "send StorePopup OnClickRestore",
            "send StorePopup/freeCoin/btnFreeCoin OnClickFreeCoin", "wait 3", "send StorePopup/freeCoin/btnFreeCoin OnClickFreeCoin", "wait 3", "screen");
        string[] screens = Screens(store);

        // Each catalog price shows as "US$" plus the amount, for example 0.99 for coin150.
        Assert.Contains("coin150 (0, 0, 0) text=\"US$ 0.99\"", screens[0]);
        Assert.Contains("coin8000 (0, 0, 0) text=\"US$ 29.99\"", screens[0]);
        Assert.Contains("adfree (0, 0, 0) text=\"US$ 3.99\"", screens[0]);
        // Without a payment hook, both paid buys log "unpaid" and restore reports nothing, so the
        // coins can only come from the videos.
        Assert.Contains("StoreService.ProcessBuyItem gemcoin8000 (29.99): unpaid", store);
        Assert.Contains("StoreService.ProcessBuyItem adfree (3.99): unpaid", store);
        Assert.Contains("StoreService.ProcessRestoreAllPurchases: nothing restored", store);
        // The free-coin button shows before the videos and is gone after the second one. The 20
        // coins plus 50 from the two videos give 70.
        Assert.Contains("freeCoin (0, 0, 0)", screens[0]);
        Assert.DoesNotContain("freeCoin (0, 0, 0)", screens[1]);
        Assert.Contains("coincount (0, 0, 0) text=\"70\"", screens[1]);
        Assert.Equal("{\"heart\":5,\"gemcoin\":70}", game.ReadSave("wallet.json"));
    }

    [Fact]
    public void ItemStoreSellsThreeForCoinsButNotPastThreeNorOnCredit()
    {
        using var game = Returning("{\"heart\":5,\"gemcoin\":200}");
        // Two bomb clicks with no bombs held open two ItemStorePopups; "[1]" addresses the second
        // one.
        string output = game.Launch("wait 3", "send MainScene OnClickPlay",
            "send ReadyPopup OnClickBoosterBomb", "send ReadyPopup OnClickBoosterBomb", "screen",
            "send ItemStorePopup[1] OnClickItem", "send ItemStorePopup OnClickItem",
            "send ReadyPopup OnClickBoosterColrow", "send ItemStorePopup OnClickItem", "screen");
        string[] screens = Screens(output);

        Assert.Contains("name (0, 0, 0) text=\"Bomb\"", screens[0]);
        // The bomb offer is three for 150 coins.
        Assert.Contains("price (0, 0, 0) text=\"150\"", screens[0]);
        Assert.Contains("bombCount (0, 0, 0) text=\"3\"", screens[1]);
        // The second dump shows the colrow offer at 100 coins. With 50 left, its purchase opens
        // the coin StorePopup instead.
        Assert.Contains("price (0, 0, 0) text=\"100\"", screens[1]);
        Assert.Contains("  StorePopup (", screens[1]);
        // Only one bomb purchase went through: 200 - 150 = 50 coins and three bombs, not six.
        Assert.Equal("{\"heart\":5,\"gemcoin\":50,\"booster_bomb\":3}", game.ReadSave("wallet.json"));
    }

    [Fact]
    public void AnItemBoughtFromTheLevelShowsItsThreeOnTheButton()
    {
        using var game = Returning("{\"heart\":5,\"gemcoin\":200}");
        game.WriteSave("levelrecord.json", LevelRecords(7, 53));
        // isUnlockHammer is set so the drill button responds. With no drills held, the click opens
        // the item store, whose purchase spends all 200 coins for three.
        game.WriteSave("tutorialdata.json", "{\"isFirstSession\":false,\"isUnlockHammer\":true}");

        string output = game.Launch("wait 3", IntoTheNextLevel, "send PlayScene OnClickItemDrill", "wait 1", "send ItemStorePopup OnClickItem", "wait 1", "screen");

        Assert.Contains("itemDrillCount (0, 0, 0) text=\"3\"", output);
        // Once drills are held, the plus marker is hidden and the count shows 3.
        Assert.DoesNotContain("itemDrillPlus (", output);
        Assert.Equal("{\"heart\":5,\"gemcoin\":0,\"item_drill\":3}", game.ReadSave("wallet.json"));
    }
}
