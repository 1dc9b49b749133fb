using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One started game for the in-process tests (the scripts' static state allows one start per
/// process): PlayerPrefs in a temporary folder, a seeded Random, the splash run through.
/// </summary>
public class GameFixture
{
    public GameFixture()
    {
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"), "prefs.txt");
        UnityEngine.Random.InitState(7);
        Program.Start();
        Engine.RunFor(1f);
    }

    /// <summary>Runs the built player as a child process with its own PlayerPrefs file and input; returns what it printed.</summary>
    public static string RunPlayer(string prefsFile, params string[] input) { return RunPlayer(prefsFile, false, input); }

    /// <summary>The same with the store's billing client never set up.</summary>
    public static string RunPlayerDisconnected(string prefsFile, params string[] input) { return RunPlayer(prefsFile, true, input); }

    static string RunPlayer(string prefsFile, bool offline, string[] input)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Player.dll") + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        info.Environment["PLAYERPREFS_FILE"] = prefsFile;
        if (offline) info.Environment["GOOGLE_PLAY_OFFLINE"] = "1";
        using (Process p = Process.Start(info))
        {
            p.StandardInput.Write(string.Join("\n", input) + "\n");
            p.StandardInput.Close();
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            Assert.Equal(0, p.ExitCode);
            return output;
        }
    }

    /// <summary>A PlayerPrefs file of its own for a child process, holding the saved lines given.</summary>
    public static string NewPrefsFile(params string[] lines)
    {
        string prefs = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"), "prefs.txt");
        Directory.CreateDirectory(Path.GetDirectoryName(prefs));
        if (lines.Length > 0) File.WriteAllLines(prefs, lines);
        return prefs;
    }
}

[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<GameFixture> { }

/// <summary>What a player sees and taps, by path, in the started game.</summary>
public static class Screens
{
    public static GameObject At(string path) { return Program.Path(path); }
    public static bool Active(string path) { return At(path).activeInHierarchy; }
    public static string TextAt(string path) { return At(path).GetComponent<Text>().text; }
    public static void Tap(string line) { Program.Run("tap " + line); }
}
