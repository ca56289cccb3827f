using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void HomeScreenShowsTheConfigsAndTheFirstBarriersStandOnTheRecordedRoad()
    {
        var game = TestGame.Start();
        var screen = game.Run("screen");

        Assert.Contains("Text StartText: Tap to start", screen);
        Assert.Contains("Text BestScoreText: 1", screen);
        Assert.Contains("Text CurLevelText: 1", screen);
        Assert.Contains("Text NextLevelText: 2", screen);
        Assert.Contains("Audio BGAudioSource: clip BG playing", screen);
        var samples = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources/Config/Road/1_Pos.txt"))
            .Split('_', StringSplitOptions.RemoveEmptyEntries)
            .Select(s => s.Trim('\uFEFF').Split(',').Select(float.Parse).ToArray())
            .Select(v => new Vector3(v[0], v[1], v[2]).ToString()).ToArray();
        var barriers = game.Lines("Barrier at");
        Assert.Equal(10, barriers.Length);
        for (int i = 0; i < barriers.Length; i++) Assert.StartsWith($"Barrier at {samples[i]}:", barriers[i]);
        Assert.Contains("LeftBall DJ_1, RightBall DJ_2", barriers[0]);

        var camera = game.Lines("Camera at")[0];
        Assert.NotEqual(camera, game.Do("wait 1") + game.Lines("Camera at")[0]);
    }
}
