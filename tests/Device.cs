// Plays the game in its own process, the README's way: the example reads device commands from
// standard input; what it prints (the player's log, screens, analytics) is returned.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

static class Device
{
    public static string NewDataFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>Runs the commands (one a line) against a fresh game with the data folder given.</summary>
    public static string Play(string data, string commands, Dictionary<string, string> settings = null)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Example.dll") + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        start.Environment["GAME_DATA"] = data;
        start.Environment["GAME_SEED"] = "1";
        if (settings != null) foreach (var s in settings) start.Environment[s.Key] = s.Value;
        using (Process p = Process.Start(start))
        {
            var output = p.StandardOutput.ReadToEndAsync();
            var errors = p.StandardError.ReadToEndAsync();
            p.StandardInput.Write(commands.Replace("\r", ""));
            p.StandardInput.Close();
            if (!p.WaitForExit(180000)) { p.Kill(true); throw new TimeoutException("the game did not end"); }
            return output.Result + errors.Result;
        }
    }

    /// <summary>A game past its first launch: the tutorial has run once in this data folder.</summary>
    public static string Played()
    {
        string data = NewDataFolder();
        Play(data, "wait 1\nquit\n");
        return data;
    }

    /// <summary>The screens printed by the "screen" command, in order.</summary>
    public static string[] Screens(string output)
    {
        return output.Split("--- screen").Skip(1).Select(s => s.Substring(0, s.IndexOf("\n---\n") + 1)).ToArray();
    }

    public static string SaveFile(string data) { return Path.Combine(data, "SavedData", "data.edgdata"); }

    /// <summary>Changes the save file as a player's earlier games would have.</summary>
    public static void EditSave(string data, Action<JsonNode> edit)
    {
        JsonNode save = JsonNode.Parse(File.ReadAllText(SaveFile(data)));
        edit(save);
        File.WriteAllText(SaveFile(data), save.ToJsonString());
    }
}
