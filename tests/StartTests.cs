/*
 * Starts the game on a fresh data folder and checks the home screen's texts and music, that the
 * ten barriers stand on road 1's recorded samples in order, that the camera line changes after a
 * one-second wait, and that a German-locale start places the first barrier identically.
 */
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
        var barriers = game.Lines("Barrier at");
        Assert.Equal(10, barriers.Length);
        // Index i of the screen's barrier lines must match recorded sample i, so barriers appear
        // in recording order.
        for (int i = 0; i < barriers.Length; i++) Assert.Equal(barriers[i], game.BarrierAt(1, i));
        Assert.EndsWith("LeftBall DJ_1 in left lane, RightBall DJ_2 in right lane", barriers[0]);

        var camera = game.Lines("Camera at")[0];
        Assert.NotEqual(camera, game.Do("wait 1") + game.Lines("Camera at")[0]);

        // A device whose locale writes one and a half as "1,5" reads the same road files.
        game = TestGame.InCulture("de-DE", () => TestGame.Start());
        // InCulture restores the original culture before this line, so only the game's start ran
        // under the German locale.
        Assert.Equal(game.BarrierAt(1, 0), game.Lines("Barrier at")[0]);
    }
}
