using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the start (host) as its own process, as a player would: a save folder, commands on standard input,
/// and what it prints. Each launch is a fresh process, so nothing static carries over between launches.
/// Beside it, the saves and steps the tests share.
/// </summary>
public sealed class TestGame : IDisposable
{
    /// <summary>The tutorial record of a player past the first run.</summary>
    public const string NotFirstSession = "{\"isFirstSession\":false}";

    /// <summary>From home into the next level: Play, then Play on the ready popup, and the level's start.</summary>
    public static readonly string[] IntoTheNextLevel = { "send MainScene OnClickPlay", "wait 1", "send ReadyPopup OnClickPlay", "wait 4" };

    public readonly string SaveDir;
    public readonly Dictionary<string, string> Env = new Dictionary<string, string>();

    public TestGame()
    {
        SaveDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(SaveDir);
    }

    /// <summary>
    /// Starts the game on this save, feeds the commands (one a line; each a command or a list of them)
    /// and returns everything it printed.
    /// </summary>
    public string Launch(params object[] commands)
    {
        var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
            WorkingDirectory = SaveDir,
        };
        info.Environment["GAME_DATA_PATH"] = SaveDir;
        foreach (var pair in Env)
            info.Environment[pair.Key] = pair.Value;
        using var process = Process.Start(info);
        var error = process.StandardError.ReadToEndAsync();
        var output = process.StandardOutput.ReadToEndAsync();
        foreach (string command in Flatten(commands))
            process.StandardInput.WriteLine(command);
        process.StandardInput.WriteLine("quit");
        process.StandardInput.Close();
        Assert.True(process.WaitForExit(120000), "the game did not quit");
        return output.Result + error.Result;
    }

    public string SaveFile(string name) => Path.Combine(SaveDir, name);

    public string ReadSave(string name) => File.ReadAllText(SaveFile(name));

    public void WriteSave(string name, string text) => File.WriteAllText(SaveFile(name), text);

    /// <summary>Writes PlayerPrefs strings, each "KEY\tvalue".</summary>
    public void WritePlayerPrefs(params string[] strings) => WriteSave("PlayerPrefs.txt", string.Join("\n", strings.Select(s => "s\t" + s)));

    public string PlayerPref(string key) => Regex.Match(ReadSave("PlayerPrefs.txt"), "\t" + key + "\t(.*)").Groups[1].Value.Trim();

    /// <summary>How many of the item the saved wallet holds.</summary>
    public int Held(string item) => int.Parse(Regex.Match(ReadSave("wallet.json"), $"\"{item}\":(\\d+)").Groups[1].Value);

    public void TurnOnCheats() => Env["GAME_CHEAT"] = "1";

    /// <summary>
    /// A save past the first run (this tutorial record) with the level records of <see cref="LevelRecords"/>.
    /// </summary>
    public static TestGame PastTheFirstRun(int cleared = 0, int unlocked = 0, string tutorial = NotFirstSession)
    {
        var game = new TestGame();
        game.WriteSave("tutorialdata.json", tutorial);
        game.WriteSave("levelrecord.json", LevelRecords(cleared, unlocked));
        return game;
    }

    /// <summary>
    /// A returning player's save: past the first run, the first <paramref name="cleared"/> levels won, today's
    /// daily reward taken; with this wallet, extra gamedata fields (",name:value...") and PlayerPrefs strings ("KEY\tvalue").
    /// </summary>
    public static TestGame Returning(string wallet = "{\"heart\":5}", int cleared = 0, string gamedata = "", params string[] prefs)
    {
        var game = PastTheFirstRun(cleared, cleared);
        game.WriteSave("wallet.json", wallet);
        game.WriteSave("gamedata.json", "{\"dailySystem\":[{\"itemId\":\"gemcoin\",\"itemCount\":20}]" + gamedata + "}");
        game.WritePlayerPrefs(prefs.Append("REWARD_START\t" + MinutesFromNow(0)).ToArray());
        return game;
    }

    /// <summary>
    /// A save whose next level is the given one (1-based), past the first session, with the day's
    /// home reward claimed by a first launch; then the wallet given.
    /// </summary>
    public static TestGame AtLevel(int level, string wallet = "{\"heart\":5}", string tutorial = NotFirstSession)
    {
        var game = PastTheFirstRun(level - 1, level, tutorial);
        game.Launch("wait 3", "send DailyPopup OnClickGet", "wait 1");
        game.WriteSave("wallet.json", wallet);
        return game;
    }

    /// <summary>
    /// The level records: the first <paramref name="cleared"/> levels won, the first <paramref name="unlocked"/>
    /// open (of the 53), every level listed up to the larger count; an unlisted level starts locked, except the first.
    /// </summary>
    public static string LevelRecords(int cleared, int unlocked) => "{" + string.Join(",", Enumerable.Range(0, Math.Max(cleared, unlocked))
        .Select(i => $"\"{i}\":{{\"isClear\":{(i < cleared ? "true" : "false")},\"locked\":{(i < unlocked ? "false" : "true")}}}")) + "}";

    /// <summary>Now plus minutes, UTC, as the game writes its times.</summary>
    public static string MinutesFromNow(double minutes) => DateTime.UtcNow.AddMinutes(minutes).ToString(CultureInfo.InvariantCulture);

    public static string TapBlock(int block) => $"send PlayScene/puzzleCtrl/grid/block[{block}] TouchBlock";

    /// <summary>
    /// The output cut at each screen dump's sound line: piece i holds what was printed up to and with
    /// the i-th screen's objects; the last piece, what followed the last screen.
    /// </summary>
    public static string[] Screens(string output) => output.Split("sound: ");

    /// <summary>The last screen dump in a launch's output, and what followed it.</summary>
    public static string LastScreen(string output) => output.Substring(output.LastIndexOf("Main Camera", StringComparison.Ordinal));

    static IEnumerable<string> Flatten(IEnumerable commands) =>
        commands.Cast<object>().SelectMany(command => command is string line ? new[] { line } : Flatten((IEnumerable)command));

    public void Dispose()
    {
        try { Directory.Delete(SaveDir, true); } catch (IOException) { }
    }
}
