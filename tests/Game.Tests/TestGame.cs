using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the start (host) as its own process, as a player would: a save folder, commands on standard input,
/// and what it prints. Each launch is a fresh process, so nothing static carries over between launches.
/// </summary>
public sealed class TestGame : IDisposable
{
    public readonly string SaveDir;
    public readonly Dictionary<string, string> Env = new Dictionary<string, string>();

    public TestGame()
    {
        SaveDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(SaveDir);
    }

    /// <summary>Starts the game on this save, feeds the commands (one a line) and returns everything it printed.</summary>
    public string Launch(params string[] commands)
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
        foreach (var command in commands)
            process.StandardInput.WriteLine(command);
        process.StandardInput.WriteLine("quit");
        process.StandardInput.Close();
        Assert.True(process.WaitForExit(120000), "the game did not quit");
        return output.Result + error.Result;
    }

    public string SaveFile(string name) => Path.Combine(SaveDir, name);

    public string ReadSave(string name) => File.ReadAllText(SaveFile(name));

    public void WriteSave(string name, string text) => File.WriteAllText(SaveFile(name), text);

    public void Dispose()
    {
        try { Directory.Delete(SaveDir, true); } catch (IOException) { }
    }
}
