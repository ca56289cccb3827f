using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the player does, on a data folder of its own.</summary>
static class TestGame
{
    static readonly string Root = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

    static TestGame()
    {
        AppDomain.CurrentDomain.ProcessExit += (sender, e) => { if (Directory.Exists(Root)) Directory.Delete(Root, true); };
    }

    public static string NewDataFolder() => Path.Combine(Root, Guid.NewGuid().ToString("N"));

    /// <summary>The seed fixes the car's colour and side at each start and reset.</summary>
    public static GameHost Start(int seed = 1, string dataFolder = null)
    {
        UnityEngine.Random.InitState(seed);
        return GameHost.Start(dataFolder ?? NewDataFolder());
    }

    /// <summary>Level 2 (the course a red car in the left lane drives through), with the GM tools' +1; seed
    /// 8 gives that car.</summary>
    public static GameHost StartLevel2(string dataFolder = null) => StartLevel(2, 8, dataFolder);

    /// <summary>The level, reached from level 1 with the GM tools' +1 button.</summary>
    public static GameHost StartLevel(int level, int seed, string dataFolder = null)
    {
        var game = Start(seed, dataFolder);
        game.Do("click GMStartBtn");
        for (int i = 1; i < level; i++) game.Do("click AddLevelBtn", "wait 0.2");
        game.Do("click GMStartBtn");
        return game;
    }

    /// <summary>Runs the action with the current culture set to name, as on a device with that locale.</summary>
    public static T InCulture<T>(string name, Func<T> action)
    {
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo(name);
        try { return action(); } finally { CultureInfo.CurrentCulture = culture; }
    }

    static string PrefsFile(string folder) => Path.Combine(folder, "PlayerPrefs.txt");

    /// <summary>A value saved in the data folder's PlayerPrefs.</summary>
    public static string Pref(string folder, string key) =>
        File.ReadAllLines(PrefsFile(folder)).Select(l => l.Split('\t')).First(p => p[0] == key)[1];

    public static void SetPref(string folder, string key, string value) =>
        File.WriteAllLines(PrefsFile(folder), File.ReadAllLines(PrefsFile(folder)).Select(l => l.StartsWith(key + "\t") ? key + "\t" + value : l));

    /// <summary>Runs the commands and returns what the last one printed.</summary>
    public static string Do(this GameHost game, params string[] commands)
    {
        string output = null;
        foreach (var command in commands) output = game.Run(command);
        return output;
    }

    /// <summary>The first screen line that starts with prefix, without the prefix; null when none.</summary>
    public static string Line(this GameHost game, string prefix) =>
        game.Run("screen").Split('\n').FirstOrDefault(l => l.StartsWith(prefix))?.Substring(prefix.Length);

    /// <summary>The numbers in a screen line, such as a position and a facing.</summary>
    public static float[] Numbers(string line) =>
        System.Text.RegularExpressions.Regex.Matches(line, @"-?\d+\.\d+").Select(m => float.Parse(m.Value)).ToArray();

    /// <summary>The screen line of the barrier that stands at sample index of the road's recording.</summary>
    public static string BarrierAt(this GameHost game, int road, int index)
    {
        var sample = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, $"Resources/Config/Road/{road}_Pos.txt"))
            .Split('_', StringSplitOptions.RemoveEmptyEntries)[index].Trim('\uFEFF').Split(',').Select(float.Parse).ToArray();
        return game.Lines("Barrier at").FirstOrDefault(l => l.StartsWith($"Barrier at {new UnityEngine.Vector3(sample[0], sample[1], sample[2])}:"));
    }

    public static string[] Lines(this GameHost game, string prefix) =>
        game.Run("screen").Split('\n').Where(l => l.StartsWith(prefix)).ToArray();
}
