/*
 * Plays shipped levels through scripted launches and checks the board, the move counter, goals,
 * items, popups, and the saved wallet and records. Each test starts a game, either fresh or
 * through AtLevel with an optional wallet and tutorial JSON. It enters the level with
 * IntoTheNextLevel, taps with TapBlock, and reads the dumps that Screens splits in order. On a
 * full 9x9 board, TapBlock(n) targets block[n] with n = x*9 + y, so 40 is (4,4) and 72 is (8,0).
 * The second class checks tutorial popups, how many masks they show, and that touching a mask
 * plays the pointed move.
 */
using System.Text.RegularExpressions;
using Xunit;
using static TestGame;

/// <summary>
/// Playing a level through the start, on the shipped levels. Level 7: one move, a blue pair at
/// cells (0,0)-(0,1) clears it, a red pair at (8,0)-(8,1), a lone yellow at (4,4). Level 8: one
/// column, blue (4,0)-(4,1), red (4,2)-(4,3), a caged red at (4,4); the goal is the cage. A full
/// board lists its blocks column by column, so cell (x,y) is block[x*9+y].
/// </summary>
public class PlayTests
{
    [Fact]
    public void EnteringALevelBuildsTheBoardAndWaitsForTheReadyRibbon()
    {
        using var game = new TestGame();

        // At 2.5 seconds the ready ribbon is up and no tutorial has opened. Two seconds later the
        // ribbon is gone and the tutorial shows.
        string[] screens = Screens(game.Launch("wait 2.5", "screen", "wait 2", "screen"));

        Assert.Contains("\n  ReadyRibbonPopup (", screens[0]);
        Assert.DoesNotContain("TutorialPopup (", screens[0]);
        // Multiline match on lines indented eight spaces that start with "block" and an optional
        // index. Only blocks at the board's depth count, and 81 means a full 9x9 board.
        Assert.Equal(81, Regex.Matches(screens[0], @"(?m)^        block(\[\d+\])? \(").Count);
        Assert.Contains("count (0, 0, 0) text=\"10\"", screens[0]);
        Assert.Contains("remainCount (0, 0, 0) text=\"20\"", screens[0]);
        Assert.DoesNotContain("\n  ReadyRibbonPopup (", screens[1]);
        Assert.Contains("\n  TutorialPopup (", screens[1]);
    }

    [Fact]
    public void BoostersChosenBeforeThePlayArePlacedOnTheBoard()
    {
        using var game = AtLevel(7, "{\"heart\":5,\"booster_colrow\":1,\"booster_bomb\":1}");

        string output = game.Launch("wait 3", "send MainScene OnClickPlay", "wait 1", "send ReadyPopup OnClickBoosterColrow",
            "send ReadyPopup OnClickBoosterBomb", "send ReadyPopup OnClickPlay", "wait 4", "screen");

        // Each booster chosen in the ReadyPopup appears on the board, as a fireRocket or a bomb,
        // and its wallet count drops to 0.
        Assert.Contains("fireRocket (", output);
        Assert.Contains("bomb (", output);
        Assert.Equal(0, game.Held("booster_colrow"));
        Assert.Equal(0, game.Held("booster_bomb"));
    }

    [Fact]
    public void AGroupTapSpendsAMoveCountsTheGoalAndFiveMakeARocketThatFires()
    {
        using var game = AtLevel(2);

        // Level 2's red five at (3,3); the rocket is made there after the 76 blocks left.
        string[] screens = Screens(game.Launch("wait 3", IntoTheNextLevel, "send TutorialPopup Close", "wait 1",
            TapBlock(30), "wait 3", "screen", TapBlock(76), "wait 4", "screen"));

        // Tapping the red five at (3,3), cell 30, spends one move (20 to 19) and leaves a
        // fireRocket, while the goal count stays 10.
        Assert.Contains("remainCount (0, 0, 0) text=\"19\"", screens[0]);
        Assert.Contains("count (0, 0, 0) text=\"10\"", screens[0]);
        Assert.Contains("fireRocket (", screens[0]);
        Assert.Contains("remainCount (0, 0, 0) text=\"18\"", screens[1]);
        Assert.DoesNotContain("fireRocket (", screens[1]);
        // Firing the rocket spends another move, removes it, and leaves a full board of 81 blocks
        // again.
        Assert.Equal(81, Regex.Matches(screens[1], @"(?m)^        block(\[\d+\])? \(").Count);
    }

    [Fact]
    public void ItemsAreArmedSpentOnATargetLockedOrSoldWhenNoneIsHeld()
    {
        using var game = AtLevel(7, "{\"heart\":5,\"item_drill\":1,\"item_brush\":1}",
            "{\"isFirstSession\":false,\"isUnlockHammer\":true,\"isUnlockBrush\":true,\"isUnlockFirerocketCol\":true}");

        // The drill is armed, then spent on (4,4), cell 40. The brush on (4,5), cell 41, opens the
        // BrushPopup, and choosing blue spends it. The column arrow, locked and not held, opens
        // the item store instead.
        string[] screens = Screens(game.Launch("wait 3", IntoTheNextLevel,
            "send PlayScene OnClickItemDrill", "wait 0.5", "screen", TapBlock(40), "wait 3",
            "send PlayScene OnClickItemBrush", "wait 0.5", TapBlock(41), "wait 1", "screen", "send BrushPopup OnClickBlue", "wait 3",
            "send PlayScene OnClickItemCol", "wait 1", "screen"));

        Assert.Contains("itemDrillCheck (", screens[0]);
        Assert.Contains("\n  BrushPopup (", screens[1]);
        Assert.Contains("\n  ItemStorePopup (", screens[2]);
        Assert.Contains("text=\"Magic Arrow column\"", screens[2]);
        Assert.Contains("itemRowLock (", screens[2]);
        // The move count still reads 1 after the drill and the brush, so items spend no move on
        // this one-move level.
        Assert.Contains("remainCount (0, 0, 0) text=\"1\"", screens[2]);
        Assert.Equal(0, game.Held("item_drill"));
        Assert.Equal(0, game.Held("item_brush"));
    }

    [Fact]
    public void MeetingTheGoalsFiresTheLeftoverMovesPaysAndUnlocksTheNextLevel()
    {
        using var game = AtLevel(8);

        string output = game.Launch("wait 3", IntoTheNextLevel, TapBlock(2), "wait 8", "screen", "send ClearPopup OnClickOk", "wait 1", "screen");
        string[] screens = Screens(output);

        Assert.Contains("\n  ClearPopup (", screens[0]);
        Assert.Contains("remainCount (0, 0, 0) text=\"0\"", screens[0]);
        Assert.Contains("\n  MainScene (", screens[1]);
        // The coins before the clear come from the "CurrentCoin: Level_8, N" log line and the
        // reward from the "+N" text, so gemcoin must equal their sum.
        int before = int.Parse(Regex.Match(output, @"CurrentCoin: Level_8, (\d+)").Groups[1].Value);
        int won = int.Parse(Regex.Match(screens[0], "coinCount \\(0, 0, 0\\) text=\"\\+(\\d+)\"").Groups[1].Value);
        Assert.Equal(1, game.Held("star"));
        Assert.Equal(before + won, game.Held("gemcoin"));
        string records = game.ReadSave("levelrecord.json");
        // Record keys are one below the level number: clearing Level 8 marks key "7" cleared and
        // unlocks key "8".
        Assert.Contains("\"7\":{\"isClear\":true", records);
        Assert.Contains("\"8\":{\"isClear\":false,\"locked\":false", records);
    }

    [Fact]
    public void OutOfMovesOffersFiveMoreForCoinsAfterALoneBlockSpentNothing()
    {
        using var game = AtLevel(7, "{\"heart\":5,\"gemcoin\":300}");

        string[] screens = Screens(game.Launch("wait 3", IntoTheNextLevel, TapBlock(40), "wait 2", "screen",
            TapBlock(72), "wait 4", "screen", "send ContinuePopup OnClickContinue", "wait 1", "screen"));

        // The lone yellow at (4,4) clears nothing and the count stays 1. The red pair at (8,0),
        // cell 72, then spends the last move without meeting the goal.
        Assert.Contains("remainCount (0, 0, 0) text=\"1\"", screens[0]);
        Assert.Contains("\n  ContinuePopup (", screens[1]);
        Assert.Contains("price (0, 0, 0) text=\"100\"", screens[1]);
        Assert.DoesNotContain("ContinuePopup (", screens[2]);
        Assert.Contains("remainCount (0, 0, 0) text=\"5\"", screens[2]);
        // Continuing costs 100 of the 300 coins and gives 5 moves.
        Assert.Equal(200, game.Held("gemcoin"));
    }

    [Fact]
    public void RefusingTheContinueSpendsAHeartAndOffersARetry()
    {
        using var game = AtLevel(7, "{\"heart\":5,\"gemcoin\":300}");

        string[] screens = Screens(game.Launch("wait 3", IntoTheNextLevel, TapBlock(72), "wait 4",
            "send ContinuePopup OnClickClose", "wait 1", "screen", "send ReadyPopup OnClickPlay", "wait 4", "screen"));

        // Closing the ContinuePopup spends a heart (5 to 4) and no coins. The ReadyPopup then
        // offers "Retry Level 7", and replaying starts again at 1 move.
        Assert.Contains("levelText (0, 0, 0) text=\"Retry Level 7\"", screens[0]);
        Assert.Contains("remainCount (0, 0, 0) text=\"1\"", screens[1]);
        Assert.Equal(4, game.Held("heart"));
        Assert.Equal(300, game.Held("gemcoin"));
        // Level 7's record sits under key "6" and now has failCount 1.
        Assert.Contains("\"6\":{\"isClear\":false,\"locked\":false,\"isShowTutorial\":false,\"failCount\":1}", game.ReadSave("levelrecord.json"));
    }

    [Fact]
    public void NoTouchableBlockLeftFailsWithoutContinueAndTheLastHeartGoesHome()
    {
        using var game = AtLevel(8, "{\"heart\":1}");

        // The caged red takes no tap; blue first lets the reds fall away from the cage.
        string[] screens = Screens(game.Launch("wait 3", IntoTheNextLevel, TapBlock(4), "wait 2", "screen",
            TapBlock(0), "wait 3", TapBlock(0), "wait 4", "screen"));

        // Tapping the caged red at index 4 leaves the count at 3. After the blue and then the
        // fallen reds are cleared, nothing touchable is left, so the level fails without a
        // ContinuePopup.
        Assert.Contains("remainCount (0, 0, 0) text=\"3\"", screens[0]);
        Assert.DoesNotContain("ContinuePopup (", screens[1]);
        Assert.Contains("\n  MainScene (", screens[1]);
        // The only heart is spent on the failure, and the game returns to the MainScene.
        Assert.Equal(0, game.Held("heart"));
    }

    [Fact]
    public void TheMenuSavesTheSoundSwitchesAndItsExitQuitsTheLevelForAHeart()
    {
        using var game = AtLevel(7);

        // The first exit is cancelled with Resume, which leaves no popup open. The second exit is
        // confirmed with Close, which ends the level.
        string[] screens = Screens(game.Launch("wait 3", IntoTheNextLevel, "send PlayScene OnClickMenu", "wait 1",
            "send MenuPopup OnClickSettingBgm", "send MenuPopup OnClickSettingSfx", "send MenuPopup OnClickExit", "wait 1", "screen",
            "send PlayExitPopup OnClickResume", "wait 1", "screen", "send PlayScene OnClickMenu", "wait 1",
            "send MenuPopup OnClickExit", "wait 1", "send PlayExitPopup OnClickClose", "wait 1", "screen"));

        Assert.Contains("\n  PlayExitPopup (", screens[0]);
        Assert.DoesNotContain("Popup (", screens[1]);
        Assert.Contains("levelText (0, 0, 0) text=\"Retry Level 7\"", screens[2]);
        // Both sound switches are stored off while notice keeps true.
        Assert.Equal("{\"bgm\":false,\"sfx\":false,\"notice\":true}", game.ReadSave("options.json"));
        // Quitting the level through the menu costs one heart and leads to the "Retry Level 7"
        // offer.
        Assert.Equal(4, game.Held("heart"));
    }

    [Fact]
    public void ALevelWhoseTutorialPointsAtABlockerHoldsItAndPlaysTheStep()
    {
        // Bubbles (15), tiles (21), tea pots (31), cushions (41), golden buds (51): one mask each.
        foreach (var (level, masks) in new[] { (15, 15), (21, 9), (31, 2), (41, 5), (51, 3) })
        {
            // Each iteration starts and disposes its own game, so every level begins from a fresh
            // save.
            using var game = AtLevel(level);

            string output = game.Launch("wait 3", IntoTheNextLevel, "screen", "send TutorialPopup/maskRoot/mask Touch", "wait 1", "screen");
            string[] screens = Screens(output);

            Assert.DoesNotContain("Exception", output);
            // The count is taken over lines indented six spaces that name an indexed mask, for
            // example 15 for level 15 and 3 for level 51.
            Assert.Equal(masks, Regex.Matches(screens[0], @"(?m)^      mask\[\d+\] \(").Count);
            // Touching the mask plays the step and closes the tutorial without any exception in
            // the output.
            Assert.DoesNotContain("TutorialPopup (", screens[1]);
        }
    }

    [Fact]
    public void FailingAsOftenAsTheDynamicRateSwitchesToTheEasyRate()
    {
        using var game = new TestGame();
        // Key "0" is Level 1. A failCount of 3 is enough for launch to log the easy rate as
        // "EasyModeLevel: Level_1".
        game.WriteSave("levelrecord.json", "{\"0\":{\"isClear\":false,\"locked\":false,\"isShowTutorial\":true,\"failCount\":3}}");

        Assert.Contains("EasyModeLevel: Level_1", game.Launch("wait 3"));
    }
}

/// <summary>
/// The first-run tutorial and the tutorial steps of later levels (level 2: make a rocket, then
/// tap it; level 10: the hammer, first unlocked on reaching it).
/// </summary>
public class TutorialTests
{
    [Fact]
    public void TheFirstLaunchPlaysLevelOnesTutorialToItsEnd()
    {
        using var game = new TestGame();

        // A first launch with no save opens Level 1's tutorial with masks on two cells.
        string[] screens = Screens(game.Launch("wait 5", "screen", "send TutorialPopup/maskRoot/mask Touch", "wait 3", "screen"));

        Assert.Contains("\n  TutorialPopup (", screens[0]);
        Assert.Contains("text=\"Tap 2 or more same colored", screens[0]);
        Assert.Contains("mask[0] (-0.56, -0.58, 0)", screens[0]);
        Assert.Contains("mask[1] (-0.56, 0, 0)", screens[0]);
        Assert.Contains("finger (", screens[0]);
        Assert.DoesNotContain("TutorialPopup (", screens[1]);
        // Touching the mask plays the move: moves 20 to 19 and goal 10 to 8, so both masked blocks
        // counted.
        Assert.Contains("remainCount (0, 0, 0) text=\"19\"", screens[1]);
        Assert.Contains("count (0, 0, 0) text=\"8\"", screens[1]);
    }

    [Fact]
    public void EachStepShowsAtItsTouchCountAndItsCellPlaysTheMove()
    {
        using var game = AtLevel(2);

        string[] screens = Screens(game.Launch("wait 3", IntoTheNextLevel, "screen", "send TutorialPopup/maskRoot/mask Touch",
            "wait 3", "screen", "send TutorialPopup/maskRoot/mask Touch", "wait 4", "screen"));

        Assert.Contains("text=\"Tap 5 gems to create a ROCKET!\"", screens[0]);
        // The first step masks the five gems, and the second step masks the rocket alone at (0,
        // -0.58).
        Assert.Equal(5, Regex.Matches(screens[0], @"(?m)^      mask\[\d\] \(").Count);
        Assert.Contains("text=\"Excellent! Now tap the ROCKET", screens[1]);
        Assert.Contains("      mask (0, -0.58, 0)", screens[1]);
        Assert.DoesNotContain("TutorialPopup (", screens[2]);
        // The second touch fires the rocket: moves fall to 18 and no fireRocket remains.
        Assert.Contains("remainCount (0, 0, 0) text=\"18\"", screens[2]);
        Assert.DoesNotContain("fireRocket (", screens[2]);
    }

    [Fact]
    public void SkipEndsTheLevelsRemainingSteps()
    {
        using var game = AtLevel(2);

        // After Close, tapping cell 30 still makes the rocket with one move spent, and no tutorial
        // step reappears.
        string output = game.Launch("wait 3", IntoTheNextLevel, "send TutorialPopup Close", "wait 1", TapBlock(30), "wait 3", "screen");

        Assert.Contains("fireRocket (", output);
        Assert.Contains("remainCount (0, 0, 0) text=\"19\"", output);
        Assert.DoesNotContain("TutorialPopup (", Screens(output)[0]);
    }

    [Fact]
    public void TheHammerTutorialShowsOnceWhenTheHammerIsFirstUnlocked()
    {
        using var game = AtLevel(10, "{\"heart\":5,\"item_drill\":2}");
        // AtLevel(10) already stores the hammer as unlocked in tutorialdata.json.
        Assert.Contains("\"isUnlockHammer\":true", game.ReadSave("tutorialdata.json"));

        // Touching the item mask arms the drill, and touching the board mask uses it, taking the
        // held drills from 2 to 1.
        string[] screens = Screens(game.Launch("wait 3", IntoTheNextLevel, "screen", "send TutorialPopup/itemMask Touch",
            "wait 2", "screen", "send TutorialPopup/maskRoot/mask Touch", "wait 3"));
        // A second launch into the same level shows no tutorial, so the hammer step plays once.
        string again = game.Launch("wait 3", IntoTheNextLevel, "screen");

        Assert.Contains("text=\"Tap to select the HAMMER Booster!\"", screens[0]);
        Assert.Contains("itemMask (", screens[0]);
        Assert.Contains("itemDrillCheck (", screens[1]);
        Assert.Contains("text=\"Tap the gem to remove it!\"", screens[1]);
        Assert.Equal(1, game.Held("item_drill"));
        Assert.DoesNotContain("TutorialPopup (", Screens(again)[0]);
    }
}
