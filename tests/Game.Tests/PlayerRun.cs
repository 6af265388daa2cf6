// Runs the built player as a child process with a command script and its own PlayerPrefs file.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class PlayerRun : IDisposable
{
    public readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");

    /// <summary>Starts the player (in scene, or from scene 0), feeds it the commands and returns what it printed.
    /// env: more environment variables for the player (e.g. GAME_WWW_BASE).</summary>
    public string Run(string commands, string scene = null, int seed = 1, IDictionary<string, string> env = null)
    {
        ProcessStartInfo psi = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll") + (scene != null ? " " + scene : ""))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        psi.Environment["GAME_PLAYERPREFS"] = PrefsFile;
        psi.Environment["GAME_SEED"] = seed.ToString();
        // The connection check goes to this machine, to a port where nothing answers: offline.
        psi.Environment["GAME_WWW_BASE"] = "http://127.0.0.1:9";
        if (env != null) foreach (var kv in env) psi.Environment[kv.Key] = kv.Value;
        using (Process p = Process.Start(psi))
        {
            p.StandardInput.Write(commands.Replace("; ", "\n").Replace(";", "\n") + "\n");
            p.StandardInput.Close();
            var err = p.StandardError.ReadToEndAsync();
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output + err.Result;
        }
    }

    public string Prefs { get { return File.Exists(PrefsFile) ? File.ReadAllText(PrefsFile) : ""; } }

    public void Dispose() { if (File.Exists(PrefsFile)) File.Delete(PrefsFile); }
}
