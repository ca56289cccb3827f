/*
 * Play whole runs through the game host and check the start, lane taps, scoring, barrier spawning,
 * death and revive, pause, the finish and level one's hints. Screen lines are matched as text, and
 * their numbers are read by index: 0 and 2 are x and z, and 4 is a yaw in degrees. StartLevel and
 * SteerToTheFinish play levels 2 to 12 with a chosen car colour.
 */
using System.Linq;
using Xunit;

public class PlayTests
{
    static float Yaw(string line) => TestGame.Numbers(line)[4];

    [Fact]
    public void StartTurnsTheCameraBehindTheCarWhichDrivesInItsLaneWithTheLevelAndScoreShown()
    {
        var game = TestGame.Start(8);
        game.Do("wait 1");
        // xUnit's precision argument compares to one decimal place, so before the start the
        // camera's yaw must differ from the car's by more than that.
        Assert.NotEqual(Yaw(game.Line("Car at ")), Yaw(game.Line("Camera at ")), 1);

        game.Do("click StartGameBtn", "wait 2");
        var screen = game.Run("screen");
        Assert.Contains("Text LevelText: Level 1", screen);
        Assert.Contains("Text ScoreText: 1", screen);
        Assert.DoesNotContain("StartGameBtn", screen);
        var car = game.Line("Car at ");
        Assert.Contains("lane right", car);
        Assert.Equal(Yaw(car), Yaw(game.Line("Camera at ")), 1);
        // The left operand runs the wait first, so the second reading comes half a second later
        // and must be over 5 units further along z.
        Assert.True(TestGame.Numbers(game.Do("wait 0.5") + game.Line("Car at "))[2] > TestGame.Numbers(car)[2] + 5);
    }

    [Fact]
    public void TapSlidesTheCarToTheOtherLane()
    {
        var game = TestGame.StartLevel2();
        game.Do("click StartGameBtn", "wait 1.5");
        Assert.Contains("lane left", game.Line("Car at "));

        game.Do("tap", "wait 0.5");

        Assert.Contains("lane right", game.Line("Car at "));
    }

    [Fact]
    public void BallsCombosJumpersAndMissesOfTheCarsColourScoreChangeColourAndResetTheCombo()
    {
        var game = TestGame.StartLevel2();
        game.Do("click StartGameBtn", "wait 3");
        Assert.Equal("2", game.Line("Text ScoreText: "));
        // The audio line reports the current clip and the last one-shot with its pitch; the first
        // ball hit plays at 1.10.
        Assert.Equal("clip none stopped, last one-shot Ball pitch 1.10", game.Line("Audio EffectAudioSource: "));

        game.Do("wait 0.5");
        Assert.Equal("4", game.Line("Text ScoreText: "));
        Assert.Equal("Good", game.Line("Text ComboText: "));

        game.Do("wait 0.5");
        Assert.Equal("6", game.Line("Text ScoreText: "));
        Assert.EndsWith("last one-shot Ball pitch 1.20", game.Line("Audio EffectAudioSource: "));

        game.Do("wait 1");
        Assert.Contains("colour C4_Btga model", game.Line("Car at "));

        game.Do("wait 1");
        Assert.Equal("Miss", game.Line("Text ComboText: "));
        Assert.Equal("8", game.Line("Text ScoreText: "));
        game.Do("wait 1");
        Assert.Equal("9", game.Line("Text ScoreText: "));
    }

    [Fact]
    public void PassedBarriersMoveTheProgressDespawnLaterSpawnTheNextBatchAndAnimateTheOneAhead()
    {
        var game = TestGame.StartLevel2();
        game.Do("click StartGameBtn", "wait 2.9");
        var first = game.BarrierAt(1, 0);
        // At 2.9 seconds the car is over 3 units past road 1's first barrier along z, and that
        // barrier is still present.
        Assert.True(TestGame.Numbers(game.Line("Car at "))[2] > TestGame.Numbers(first)[2] + 3);
        Assert.Contains("Marker30", game.BarrierAt(1, 4));
        Assert.Null(game.BarrierAt(1, 10));

        game.Do("wait 0.5");
        Assert.Null(game.BarrierAt(1, 0));
        // Half a second later barrier 0 is gone and the progress image is filled to 0.07.
        Assert.Equal("fill 0.07", game.Line("Image ProgramImage "));

        game.Do("wait 2.1");
        // Barrier 6 is listed with nothing after its colon at this point; 0.7 seconds later it
        // lists a ball.
        Assert.EndsWith(": ", game.BarrierAt(1, 6));
        Assert.Contains("LeftJumper C4_Rtga in left lane", game.BarrierAt(1, 7));

        game.Do("wait 0.7");
        Assert.Contains("LeftBall DJ_2 in left lane", game.BarrierAt(1, 6));
        Assert.Contains("Marker60", game.BarrierAt(1, 8));
        // By now the barriers reach index 14, and no finish line exists yet.
        Assert.NotNull(game.BarrierAt(1, 14));
        Assert.Null(game.Line("Finish at "));

        game.Do("wait 0.4");
        // The jumper on barrier 7 has moved from the left lane to the right as the car nears it.
        Assert.Contains("LeftJumper C4_Rtga in right lane", game.BarrierAt(1, 7));
    }

    [Fact]
    public void DeathWithoutReviveShowsTheLostViewWhoseRestartAndHomeWork()
    {
        var game = TestGame.StartLevel2();
        // A tap one second in ends the run, and 2.5 seconds later the lost view is up.
        game.Do("click StartGameBtn", "wait 1", "tap", "wait 2.5");
        var screen = game.Run("screen");
        Assert.Contains("Text LostFinishedText: Completed 0%", screen);
        Assert.Contains("colour hidden", screen);
        Assert.Contains("Audio BGAudioSource: clip Game stopped", screen);

        game.Do("click RestartBtn", "wait 1");
        screen = game.Run("screen");
        Assert.DoesNotContain("LostFinishedText", screen);
        Assert.Contains("Audio BGAudioSource: clip Game playing", screen);
        Assert.Contains("lane right colour C4_Btga", screen);

        game.Do("tap", "wait 2.5", "click LostHomeBtn", "wait 0.5");
        screen = game.Run("screen");
        Assert.Contains("Button StartGameBtn", screen);
        Assert.DoesNotContain("StopBtn", screen);
        Assert.DoesNotContain("LostFinishedText", screen);
    }

    [Fact]
    public void AComboOfTheOtherColourKills()
    {
        var combo = TestGame.StartLevel2();
        combo.Do("click StartGameBtn", "wait 3.1", "tap", "wait 1.5");
        // A tap at 3.1 seconds steers into a combo of the other colour, which ends the run at 6
        // percent.
        Assert.Equal("Completed 6%", combo.Line("Text LostFinishedText: "));
    }

    [Fact]
    public void TheFourthDeathInARowOffersARevive()
    {
        var game = TestGame.StartLevel2();
        game.Do("click StartGameBtn");
        for (int death = 1; death <= 4; death++)
        {
            Assert.Null(game.Line("Button ReliveBtn"));
            if (death > 1) game.Do("click RestartBtn");
            var car = game.Do("wait 1") + game.Line("Car at ");
            // Barrier 0 has the blue ball on the right and the red one on the left.
            if (car.Contains("C4_Rtga") != car.Contains("lane right")) game.Do("tap");
            // Either branch leaves the car on the ball that is not its colour, so every pass ends
            // in death.
            game.Do("wait 3");
        }
        Assert.NotNull(game.Line("Button ReliveBtn"));
        Assert.Null(game.Line("Button RestartBtn"));
    }

    [Fact]
    public void DeathOnAGrayBallPastSixtyPercentOffersARevive()
    {
        var game = TestGame.StartLevel2();
        // A tap at 8.6 seconds steers onto a gray ball, and the revive view shows instead of the
        // lost view.
        game.Do("click StartGameBtn", "wait 8.6", "tap", "wait 2");
        Assert.Equal("Completed 66%", game.Line("Text ReviveFinishedText: "));
        Assert.Equal("clip Game paused", game.Line("Audio BGAudioSource: "));

        game.Do("click ReliveBtn", "wait 1");
        Assert.Equal("3", game.Line("Text CounText: "));
        Assert.Null(game.Line("Text ReviveFinishedText: "));
        var stopped = game.Line("Car at ");
        // Reviving counts down from 3 with the car held still in the middle lane.
        Assert.Contains("lane middle colour C4_Btga", stopped);

        game.Do("wait 2.6");
        // Twelve readings taken 0.05 seconds apart cover the blink after the countdown, when the
        // car is alternately hidden and drawn.
        var looks = Enumerable.Range(0, 12).Select(i => game.Do("wait 0.05") + game.Line("Car at ")).ToArray();
        Assert.Contains(looks, l => l.EndsWith("colour hidden"));
        Assert.Contains(looks, l => l.Contains("colour C4_Btga"));
        Assert.True(TestGame.Numbers(looks.Last())[2] > TestGame.Numbers(stopped)[2] + 5);

        var timedOut = TestGame.StartLevel2();
        timedOut.Do("click StartGameBtn", "wait 8.6", "tap", "wait 2");
        Assert.NotNull(timedOut.Line("Button ReliveBtn"));
        timedOut.Do("wait 6");
        // Left unanswered for 6 seconds, the revive offer closes and the lost view takes its place
        // at the same percentage.
        Assert.Null(timedOut.Line("Button ReliveBtn"));
        Assert.Equal("Completed 66%", timedOut.Line("Text LostFinishedText: "));
    }

    [Fact]
    public void EveryLevelAfterTheTutorialCanBeSteeredToItsFinishFromEitherStartingColour()
    {
        for (int level = 2; level <= 12; level++)
            foreach (bool red in new[] { true, false })
                Assert.Equal($"level {level} won", $"level {level} " + SteerToTheFinish(StartLevel(level, red)));
    }

    /// <summary>The level, started with a car of that colour.</summary>
    static GameHost StartLevel(int level, bool red)
    {
        GameHost game;
        string car;
        // Seeds start at 1 and rise until the car's starting colour matches; each try is a fresh
        // game.
        int seed = 0;
        do
        {
            game = TestGame.StartLevel(level, ++seed);
            game.Do("click StartGameBtn");
            // The car is polled every 0.1 seconds until it leaves the middle lane, so that its
            // lane and colour can be read.
            do car = game.Do("wait 0.1") + game.Line("Car at "); while (car.Contains("lane middle"));
        } while (car.Contains("C4_Rtga") != red);
        return game;
    }

    /// <summary>Keeps to the car's lane while the barrier ahead leaves it open, else taps; returns how it ended.</summary>
    static string SteerToTheFinish(GameHost game)
    {
        string car = game.Line("Car at ");
        bool left = car.Contains("lane left");
        var passed = new System.Collections.Generic.HashSet<string>();
        // The loop allows at most 2000 steps of 0.05 seconds, which is 100 seconds of play, before
        // it gives up with timed out.
        for (int frame = 0; frame < 2000; frame++, game.Do("wait 0.05"))
        {
            var screen = game.Run("screen").Split('\n');
            if (screen.Contains("Button NextLevelBtn")) return "won";
            if (screen.Any(l => l.StartsWith("Text LostFinishedText") || l.StartsWith("Text ReviveFinishedText"))) return "lost";
            car = screen.First(l => l.StartsWith("Car at "));
            var at = TestGame.Numbers(car);
            double yaw = at[4] * System.Math.PI / 180;
            // A barrier's distance ahead is its x and z offset projected on the car's heading: at
            // yaw 0, a barrier at z 8 with the car at z 0 is 8 ahead.
            var ahead = screen.Where(l => l.StartsWith("Barrier at ")).Select(l => (line: l, distance: (TestGame.Numbers(l)[0] - at[0]) * System.Math.Sin(yaw) + (TestGame.Numbers(l)[2] - at[2]) * System.Math.Cos(yaw)))
                .Where(b => b.distance > 0.5).OrderBy(b => b.distance).FirstOrDefault();
            // Only a barrier within 11 units is judged, and only once, because the text before its
            // first colon is its key in passed.
            if (ahead.line != null && ahead.distance < 11 && passed.Add(ahead.line.Split(':')[0]))
            {
                bool redCar = car.Contains("C4_Rtga");
                // The text after the colon lists comma-separated parts. Gray parts kill either
                // car, DJ_2 and Combo_B kill a C4_Rtga car, and DJ_1 and Combo_R kill the other.
                var kills = ahead.line.Split(':')[1].Split(',').Where(part => part.Contains("Gray") || part.Contains(redCar ? "DJ_2" : "DJ_1") || part.Contains(redCar ? "Combo_B" : "Combo_R"));
                // If a killing part is in the car's lane, a tap switches lanes and the tracked
                // lane flips with it.
                if (kills.Any(part => part.EndsWith(left ? "left lane" : "right lane"))) { game.Do("tap"); left = !left; }
            }
        }
        return "timed out";
    }

    [Fact]
    public void PauseFreezesTheGameUntilPlayAndHomeGoesBackHome()
    {
        var game = TestGame.StartLevel2();
        game.Do("click StartGameBtn", "wait 5", "click StopBtn", "wait 0.1");
        // The progress text has no space before the percentage; five seconds into level 2 it reads
        // 26 percent.
        Assert.Equal("Completed26%", game.Line("Text ProgramText: "));
        Assert.Equal("clip Game paused", game.Line("Audio BGAudioSource: "));
        var paused = game.Line("Car at ");
        Assert.Equal(paused, game.Do("wait 1") + game.Line("Car at "));

        game.Do("click PlayBtn", "wait 0.5");
        Assert.Null(game.Line("Button PlayBtn"));
        Assert.Equal("clip Game playing", game.Line("Audio BGAudioSource: "));
        Assert.True(TestGame.Numbers(game.Line("Car at "))[2] > TestGame.Numbers(paused)[2] + 5);

        game.Do("click StopBtn", "click PauseHomeBtn", "wait 0.5");
        Assert.NotNull(game.Line("Button StartGameBtn"));
        Assert.Null(game.Line("Button StopBtn"));
        Assert.Equal(10, game.Lines("Barrier at").Length);
    }

    [Fact]
    public void TheFinishLineOpensTheWinViewSavesTheNextLevelWhoseRoadNextLevelSwitchesTo()
    {
        string folder = TestGame.NewDataFolder();
        var game = TestGame.StartLevel2(folder);
        game.Do("click StartGameBtn", "wait 13");
        Assert.NotNull(game.Line("Button WinHomeBtn"));
        // At 13 seconds level 2 is won: the win view shows, the car is hidden and the pause button
        // is gone.
        Assert.EndsWith("colour hidden", game.Line("Car at "));
        Assert.Null(game.Line("Button StopBtn"));

        game.Do("click NextLevelBtn", "wait 1");
        Assert.Equal("Level 3", game.Line("Text LevelText: "));
        Assert.Null(game.Line("Button WinHomeBtn"));
        Assert.True(TestGame.Numbers(game.Line("Car at "))[0] < 0);
        Assert.Equal(game.Lines("Barrier at")[0], game.BarrierAt(2, 0));

        var home = TestGame.StartLevel2();
        home.Do("click StartGameBtn", "wait 13", "click WinHomeBtn", "wait 0.5");
        Assert.NotNull(home.Line("Button StartGameBtn"));
        Assert.Equal("3", home.Line("Text CurLevelText: "));

        Assert.Equal("3", TestGame.Start(1, folder).Line("Text CurLevelText: "));

        var sameRoad = StartLevel(10, true);
        Assert.Equal("won", SteerToTheFinish(sameRoad));
        sameRoad.Do("click NextLevelBtn", "wait 1");
        Assert.Equal("Level 11", sameRoad.Line("Text LevelText: "));
        // Level 11 follows level 10 on the same road, so road 1's texture line is still shown.
        Assert.NotNull(sameRoad.Line("Road 1 texture "));
    }

    [Fact]
    public void LevelOneHintsPauseTheGameUntilClosed()
    {
        var game = TestGame.Start(1);
        game.Do("click StartGameBtn", "wait 4");
        Assert.StartsWith("Your car is red: hit the red balls", game.Line("Text Guid1Text: "));
        var car = game.Line("Car at ");
        Assert.Contains("lane left", car);
        Assert.Equal(car, game.Do("wait 1") + game.Line("Car at "));

        game.Do("click Guid1", "wait 0.5");
        Assert.Null(game.Line("Button Guid1"));
        // Closing the hint resumes play: the car reaches the right lane and the score reaches 3.
        Assert.Contains("lane right", game.Line("Car at "));
        Assert.Equal("3", game.Line("Text ScoreText: "));

        game.Do("wait 3.5", "click Guid1", "wait 3");
        Assert.Equal("The red jumper paints your car red!", game.Line("Text Guid2Text: "));
        game.Do("click Guid2", "wait 1");
        Assert.Null(game.Line("Button Guid2"));
        Assert.Equal("5", game.Line("Text ScoreText: "));
    }
}
