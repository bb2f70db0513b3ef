using System;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game as `dotnet run --project host` starts it: the host boots it on its own
/// PlayerPrefs file and takes typed commands.
/// </summary>
public sealed class GameRun
{
    public readonly string PrefsFile;
    public readonly HostApp App;

    public GameRun(string prefsFile = null, int seed = 7)
    {
        PrefsFile = prefsFile ?? Path.Combine(Path.GetTempPath(), "prefs_" + Guid.NewGuid().ToString("N") + ".json");
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", PrefsFile);
        App = new HostApp(seed);
        App.Boot();
    }

    public string Do(params string[] commands)
    {
        var output = new StringBuilder();
        foreach (string command in commands)
            output.Append(App.Execute(command));
        return output.ToString();
    }

    /// <summary>Quits the app and starts it again on the same PlayerPrefs file.</summary>
    public GameRun Restart()
    {
        if (!App.Quit)
            Application.Quit();
        return new GameRun(PrefsFile);
    }
}
