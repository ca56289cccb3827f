/*
 * Exercise the debug panel behind GMStartBtn: road buttons and SetAllBtn write a road's sampled
 * positions and rotations to text files, level buttons restart on a chosen level, stat buttons
 * change saved prefs and ResetBtn starts afresh. Recording runs against a copied Resources folder
 * with chosen road files removed.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GMToolsTests : IDisposable
{
    /// <summary>
    /// xUnit disposes each test's instance after the test, so dataPath returns to the build folder
    /// before the next test runs.
    /// </summary>
    public void Dispose() => Application.dataPath = AppContext.BaseDirectory;

    /// <summary>Records into a copy of Resources without the given road files (Dispose points the game back at its
    /// own); returns the copy's road folder.</summary>
    static string CopyOfResources(params string[] roads)
    {
        string data = TestGame.NewDataFolder();
        foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), "*", SearchOption.AllDirectories))
        {
            var copy = Path.Combine(data, Path.GetRelativePath(AppContext.BaseDirectory, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        string roadFolder = Path.Combine(data, "Resources/Config/Road");
        // Road name 2 deletes every file whose name starts with 2_, such as 2_Pos.txt and
        // 2_Rotate.txt.
        foreach (var road in roads) foreach (var file in Directory.GetFiles(roadFolder, road + "_*")) File.Delete(file);
        Application.dataPath = data;
        return roadFolder;
    }

    /// <summary>The samples of a recorded file, checked to be 71, about 13 units apart along the road.</summary>
    static void AssertRecorded(string roadFolder, string road)
    {
        // Samples are split on underscores and coordinates on commas, and a byte order mark is
        // trimmed from each piece before parsing.
        var samples = File.ReadAllText(Path.Combine(roadFolder, road + "_Pos.txt")).Split('_', StringSplitOptions.RemoveEmptyEntries)
            .Select(s => s.Trim('\uFEFF').Split(',').Select(float.Parse).ToArray()).Select(v => new Vector3(v[0], v[1], v[2])).ToArray();
        Assert.Equal(71, samples.Length);
        // Skip(1).Zip pairs each sample with the one before it, giving 70 gaps that must each lie
        // between 12 and 14 units.
        Assert.All(samples.Skip(1).Zip(samples), p => Assert.InRange(Vector3.Distance(p.First, p.Second), 12f, 14f));
        Assert.Equal(71, File.ReadAllText(Path.Combine(roadFolder, road + "_Rotate.txt")).Split('_', StringSplitOptions.RemoveEmptyEntries).Length);
    }

    [Fact]
    public void TheGMButtonShowsThePanelWithARoadButtonEachThatRecordsItsRoad()
    {
        var game = TestGame.Start();
        string roads = CopyOfResources("2");
        game.Do("click GMStartBtn", "click GMStartBtn", "click GMStartBtn");
        Assert.Equal(new[] { "Text RoadBtnText: 1", "Text RoadBtnText: 2" }, game.Lines("Text RoadBtnText"));
        Assert.NotNull(game.Line("Button SetAllBtn"));

        // Two seconds after road 2's button is pressed, the car sits at negative x and its file is
        // not yet written.
        game.Do("type LevelInput none", "click 2", "wait 2");
        Assert.True(TestGame.Numbers(game.Line("Car at "))[0] < 0);
        Assert.False(File.Exists(Path.Combine(roads, "2_Pos.txt")));
        // The rest of the recording runs under a culture that uses a decimal comma, which would
        // clash with the comma-separated format read back in AssertRecorded.
        TestGame.InCulture("de-DE", () => game.Do("wait 23"));
        AssertRecorded(roads, "2");
    }

    [Fact]
    public void SetAllRecordsEveryRoadInTurn()
    {
        var game = TestGame.Start();
        string roads = CopyOfResources("1", "2");
        game.Do("click GMStartBtn", "click SetAllBtn", "wait 25");
        AssertRecorded(roads, "1");
        // After 25 seconds only road 1 is written, so SetAll records the roads one at a time.
        Assert.False(File.Exists(Path.Combine(roads, "2_Pos.txt")));
        game.Do("wait 25");
        AssertRecorded(roads, "2");
    }

    [Fact]
    public void LevelButtonsRestartOnTheLevelsRoadStatButtonsAddAndResetStartsAfresh()
    {
        string folder = TestGame.NewDataFolder();
        var game = TestGame.Start(1, folder);
        game.Do("click GMStartBtn", "click Add10Btn", "wait 0.1");
        Assert.Equal("11", game.Line("Text CurLevelText: "));
        Assert.EndsWith(": RightCombo Combo_R in right lane", game.BarrierAt(1, 0));
        game.Do("click M10Btn", "click AddLevelBtn", "click AddLevelBtn", "wait 0.1");
        Assert.Equal("3", game.Line("Text CurLevelText: "));
        Assert.True(TestGame.Numbers(game.Line("Car at "))[0] < 0);
        // Level 3's first barrier matches road 2's first barrier, so level 3 is laid on road 2.
        Assert.Equal(game.Lines("Barrier at")[0], game.BarrierAt(2, 0));
        game.Do("click MLevelBtn", "wait 0.1");
        Assert.Equal("2", game.Line("Text CurLevelText: "));

        game.Do("click LoginDayBtn", "click RedBallBtn", "click BlueBallBtn", "click ComboBtn", "quit");
        Assert.Equal("2", TestGame.Pref(folder, "CurLevel"));
        Assert.Equal(new[] { "3", "500", "500", "500" },
            new[] { "PlayerLoginDays", "PlayerRedBallScore", "PlayerBuleBallScore", "PlayerComboScore" }.Select(k => TestGame.Pref(folder, k)));

        game.Do("click ResetBtn", "wait 0.5");
        Assert.Equal("1", game.Line("Text CurLevelText: "));
        Assert.Equal("0", TestGame.Pref(folder, "PlayerRedBallScore"));
        // After the reset SetAllBtn is gone, so the debug panel is no longer shown.
        Assert.Null(game.Line("Button SetAllBtn"));
        game.Do("click StartGameBtn", "wait 2");
        Assert.Equal("Level 1", game.Line("Text LevelText: "));
    }
}
