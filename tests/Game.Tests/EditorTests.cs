using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;
using static TestGame;

/// <summary>
/// Issue 7: the level select and the level editor of a cheat build. The editor works on
/// Assets/Data/text/MASTER under the working directory, which TestGame sets to its save folder.
/// </summary>
public class EditorTests
{
    const string Folder = "Assets/Data/text/MASTER/";

    /// <summary>
    /// A game past its first run (level 1), with the cheat setting on.
    /// </summary>
    static TestGame CheatGame()
    {
        var game = new TestGame();
        game.TurnOnCheats();
        game.Launch("wait 3");
        return game;
    }

    /// <summary>
    /// Home, past the daily reward, to the level select and on with key E to the editor.
    /// </summary>
    static string[] ToEditor(params string[] more) =>
        new[] { "wait 3", "send DailyPopup OnEscape", "send MainScene OnClickLevel", "wait 1", "key E", "wait 1" }.Concat(more).ToArray();

    /// <summary>
    /// An editor shortcut fires once 0.1 s have passed since the last one.
    /// </summary>
    static string[] Keys(string key, int times) =>
        Enumerable.Repeat(new[] { "key " + key, "wait 0.2" }, times).SelectMany(k => k).ToArray();

    /// <summary>
    /// A click on board cell (x, y): the edit camera (orthographic size 5 on a 640x1136 screen)
    /// shows a cell as 113.6 pixels, cell (4, 4) at the screen's centre.
    /// </summary>
    static string[] Click(int x, int y, int button) => new[] { "down", "up" }
        .Select(state => FormattableString.Invariant($"mouse {320 + (x - 4) * 113.6f} {568 + (y - 4) * 113.6f} {button} {state}")).ToArray();

    static JsonElement Level(TestGame game, int file) => JsonDocument.Parse(game.ReadSave(Folder + file + ".txt")).RootElement;

    static int Cell(JsonElement level, string array, int cell, string field) => level.GetProperty(array)[cell].GetProperty(field).GetInt32();

    static string[] Lines(string output) => output.Split('\n').Select(l => l.TrimEnd('\r')).ToArray();

    [Fact]
    public void LevelSelectShowsEveryLevelOpenAndPlaysTheTappedOne()
    {
        using var game = CheatGame();

        string output = game.Launch("wait 3", "send DailyPopup OnEscape", "send MainScene OnClickLevel", "wait 1",
            "send LevelScene OnClickStore", "wait 1", "screen", "key Escape", "wait 1",
            "send LevelScene/pageContents/005.LevelHandler OnClick_Self", "wait 1", "send ReadyPopup OnClickPlay", "wait 2", "screen");

        Assert.Contains("005.LevelHandler (-1.33, -6.56, -1)", output);
        Assert.Contains("levelnum (0, 0, 0) text=\"6\"", output);
        Assert.Contains("sprite=level_orange", output);
        Assert.DoesNotContain("sprite=level_gray", output);
        Assert.Contains("  StorePopup (", output);
        Assert.Contains("  PlayScene (", output);
        Assert.Contains("levelText (0, 0, 0) text=\"Level 6\"", output);
    }

    [Fact]
    public void EditorPaintsErasesPicksTheLevelAndTogglesItsAids()
    {
        using var game = CheatGame();

        string output = game.Launch(ToEditor(Keys("X", 54)).Concat(Keys("Z", 1))
            .Concat(new[] { "send EditScene/conditions Load", "send EditScene OnClickBlockRed" }).Concat(Click(4, 4, 0))
            .Concat(new[] { "send EditScene OnClickLayerBUBBLE" }).Concat(Click(3, 4, 0)).Concat(Click(5, 4, 1))
            .Concat(new[] { "send EditScene OnClickBlockerMagicBall" }).Concat(Click(0, 8, 0)).Concat(new[] { "send EditScene OnClickIce" })
            .Concat(Click(1, 8, 0)).Concat(new[] { "send EditScene OnClickBlockerTile" }).Concat(Click(2, 8, 0))
            .Concat(new[] { "send EditScene OnClickHat" }).Concat(Click(3, 8, 0)).Concat(new[] { "send EditScene/conditions AutoMission" })
            .Concat(Keys("H", 1)).Concat(Keys("P", 1)).Concat(new[] { "screen", "send EditScene/conditions Save" }).ToArray());

        Assert.DoesNotContain("NullReferenceException", output);
        Assert.Contains("levelText (0, 0, 0) text=\"52\"", output);
        Assert.Contains("sprite=block_red", output);
        Assert.Contains("block[0] (-4, -4, -10.01)", output);
        Assert.Contains("point (0, 0, 0) text=\"(8, 8)\"", output);
        JsonElement level = Level(game, 51);
        Assert.Equal(2, Cell(level, "blockInfo", 4 * 9 + 4, "blockColor"));
        Assert.Equal(1, Cell(level, "layerInfo", 3 * 9 + 4, "layerType"));
        Assert.Equal(3, Cell(level, "layerInfo", 5 * 9 + 4, "layerType"));
        Assert.Equal(0, Cell(level, "blockInfo", 5 * 9 + 4, "blockType"));
        // Five mission kinds on the board: the auto mission fills the four slots with the first four.
        Assert.DoesNotContain("IndexOutOfRange", output);
        Assert.Equal(4, level.GetProperty("missionInfo").GetArrayLength());
        Assert.Equal(14, Cell(level, "blockInfo", 3 * 9 + 8, "detailType"));
    }

    [Fact]
    public void LevelFilesAreCheckedInsertedAddedMergedAndSavedForAPlayTest()
    {
        using var game = CheatGame();

        string output = game.Launch(ToEditor(Keys("X", 1))
            .Concat(new[] { "send EditScene/conditions Load", "send EditScene OnClickBlockGreen" }).Concat(Click(4, 4, 0))
            .Concat(new[] { "key A", "wait 1.2", "send EditScene/conditions Insert",
                "send EditScene/conditions NewLevel", "send EditScene/conditions Merge", "send EditScene OnClickCheckVaild" })
            .Concat(Keys("Z", 1)).Concat(new[] { "send EditScene/conditions Load", "send EditScene OnClickLayerBUBBLE" }).Concat(Click(3, 4, 0))
            .Concat(new[] { "send EditScene/conditions AutoMission", "key A", "wait 2", "screen", "send PlayScene OnClickMenu", "wait 1",
                "send MenuPopup OnClickExit", "wait 1", "send PlayExitPopup OnClickClose", "wait 1", "screen" }).ToArray());

        // Level 1 with a green piece painted over its red one, a colour it gives no rate: the save is
        // refused, so the file, moved up by the insert, is still level 1 as shipped.
        string[] lines = Lines(output);
        Assert.Contains("Color Not Vaild", lines);
        Assert.Equal(20, Level(game, 1).GetProperty("touchLimit").GetInt32());
        Assert.Equal(2, Cell(Level(game, 1), "blockInfo", 4 * 9 + 4, "blockColor"));
        Assert.Equal(100, Level(game, 0).GetProperty("touchLimit").GetInt32());
        Assert.Equal(54, Level(game, 54).GetProperty("stage").GetInt32());
        Assert.Equal(55, JsonDocument.Parse(game.ReadSave(Folder + "levelData.txt")).RootElement.GetArrayLength());
        Assert.Contains("Booster Not Vaild : 1", lines);
        Assert.Contains("Booster Not Vaild : 55", lines);
        JsonElement mission = Level(game, 53).GetProperty("missionInfo")[0];
        Assert.Equal(2, mission.GetProperty("missionType").GetInt32());
        Assert.Equal(1, mission.GetProperty("missionCount").GetInt32());
        Assert.Contains("  PlayScene (", output);
        Assert.Contains("levelText (0, 0, 0) text=\"Level 54\"", output);
        // Quitting the play-test goes back to the editor, on the level tested.
        Assert.Contains("  EditScene (", LastScreen(output));
        Assert.Contains("levelText (0, 0, 0) text=\"54\"", output);
    }

    [Fact]
    public void KeyEOpensTheEditorFromTheLevelSelectOnly()
    {
        using var game = CheatGame();

        string[] screens = Screens(game.Launch("wait 3", "send DailyPopup OnEscape", "key E", "wait 1", "screen",
            "send MainScene OnClickLevel", "wait 1", "key E", "wait 1", "screen"));

        Assert.Contains("  MainScene (", screens[0]);
        Assert.DoesNotContain("LevelScene (", screens[0]);
        Assert.DoesNotContain("EditScene (", screens[0]);
        Assert.Contains("  EditScene (", screens[1]);
    }

    [Fact]
    public void EditorAndLevelSelectLeaveToHome()
    {
        using var game = CheatGame();

        string output = game.Launch(ToEditor("key Escape", "wait 1", "screen", "send DailyPopup OnEscape", "send MainScene OnClickLevel",
            "wait 1", "send LevelScene OnClickSetting", "wait 1", "send SettingPopup OnClickBack", "wait 1", "screen"));

        Assert.DoesNotContain("IndexOutOfRange", output);
        Assert.DoesNotContain("  EditScene (", output);
        Assert.Equal(2, Lines(output).Count(l => l.StartsWith("  MainScene (")));
    }
}
