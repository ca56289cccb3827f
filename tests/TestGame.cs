using System;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the player does, on a data folder of its own.</summary>
static class TestGame
{
    public static string NewDataFolder() => Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    /// <summary>The seed fixes the car's colour and side at each start and reset.</summary>
    public static GameHost Start(int seed = 1, string dataFolder = null)
    {
        UnityEngine.Random.InitState(seed);
        return GameHost.Start(dataFolder ?? NewDataFolder());
    }

    /// <summary>Runs the commands and returns what the last one printed.</summary>
    public static string Do(this GameHost game, params string[] commands) => commands.Select(game.Run).LastOrDefault();

    public static string[] Lines(this GameHost game, string prefix) =>
        game.Run("screen").Split('\n').Where(l => l.StartsWith(prefix)).ToArray();
}
