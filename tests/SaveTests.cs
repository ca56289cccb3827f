/*
 * Check saved progress: what the finish and quitting store, what the next start loads, the daily
 * login count, the wipe when ProjectVersion differs, and item unlocks with their prompt, home
 * badge and reward dialog.
 */
using System;
using Xunit;

public class SaveTests
{
    [Fact]
    public void ProgressSavedAtTheFinishAndOnQuitLoadsNextRunCountsALaterDayAndAnotherVersionWipesIt()
    {
        string folder = TestGame.NewDataFolder();
        var game = TestGame.StartLevel2(folder);
        // Level 2 finishes within 13 seconds, and the debug RedBallBtn changes a stat before quit
        // saves.
        game.Do("click StartGameBtn", "wait 13", "click GMStartBtn", "click RedBallBtn", "quit");
        var yesterday = DateTime.Now.AddDays(-1);
        // The last login is stored as month_day; storing yesterday's date makes the next start
        // count one more day.
        TestGame.SetPref(folder, "PlayerLastLoginTime", $"{yesterday.Month}_{yesterday.Day}");

        var again = TestGame.Start(1, folder);
        Assert.Equal("3", again.Line("Text CurLevelText: "));
        Assert.Equal("19", again.Line("Text BestScoreText: "));
        Assert.Equal("502", TestGame.Pref(folder, "PlayerRedBallScore"));
        Assert.Equal("1_5_6_2_", TestGame.Pref(folder, "PlayerHaveItem"));
        Assert.Equal("2", TestGame.Pref(folder, "PlayerLoginDays"));
        Assert.Equal($"{DateTime.Now.Month}_{DateTime.Now.Day}", TestGame.Pref(folder, "PlayerLastLoginTime"));

        TestGame.Start(1, folder);
        // A second start on the same day leaves the count at 2.
        Assert.Equal("2", TestGame.Pref(folder, "PlayerLoginDays"));

        TestGame.SetPref(folder, "ProjectVersion", "2");
        // A ProjectVersion other than 1 makes the start reset the level, best score and stats,
        // then store 1 again.
        var wiped = TestGame.Start(1, folder);
        Assert.Equal("1", wiped.Line("Text CurLevelText: "));
        Assert.Equal("1", wiped.Line("Text BestScoreText: "));
        Assert.Equal("0", TestGame.Pref(folder, "PlayerRedBallScore"));
        Assert.Equal("1", TestGame.Pref(folder, "ProjectVersion"));
    }

    [Fact]
    public void AStatReachedInPlayUnlocksTheItemWithAPromptAndTheHomeBadge()
    {
        string folder = TestGame.NewDataFolder();
        var game = TestGame.StartLevel2(folder);
        Assert.Null(game.Line("Image ShopRedDot"));
        // The prompt first shows between 7 and 7.6 seconds into level 2.
        game.Do("click StartGameBtn", "wait 7");
        Assert.Null(game.Line("Text NoticeText: "));

        game.Do("wait 0.6");
        Assert.Equal("Score 10 points in one run", game.Line("Text NoticeText: "));

        game.Do("wait 5", "click WinHomeBtn", "wait 0.5");
        Assert.NotNull(game.Line("Image ShopRedDot"));
        Assert.Equal("1_5_6_", TestGame.Pref(folder, "PlayerHaveItem"));
        // Item 6 joins both the owned list and the to-check list, and the shop badge appears.
        Assert.Equal("6_", TestGame.Pref(folder, "PlayerNeedCheckItem"));
    }

    [Fact]
    public void ThePromptHidesItselfAfterThreeSeconds()
    {
        var game = TestGame.StartLevel2();
        game.Do("click StartGameBtn", "wait 7");
        // The loop polls for up to 40 steps of 0.05 seconds, so the 2.8 and 0.3 waits below are
        // measured from within one step of the prompt appearing.
        for (int i = 0; i < 40 && game.Line("Text NoticeText: ") == null; i++) game.Do("wait 0.05");
        Assert.NotNull(game.Line("Text NoticeText: "));

        game.Do("wait 2.8");
        Assert.NotNull(game.Line("Text NoticeText: "));
        game.Do("wait 0.3");
        Assert.Null(game.Line("Text NoticeText: "));
    }

    [Fact]
    public void TheRewardDialogListsNewItemsUntilClosedWhichEmptiesTheList()
    {
        var game = TestGame.Start(8);
        // The debug LoginDayBtn adds a login day, which brings in the item that the dialog lists
        // on the next return home.
        game.Do("click GMStartBtn", "click LoginDayBtn", "click GMStartBtn", "click StartGameBtn", "wait 1",
            "click StopBtn", "click PauseHomeBtn", "wait 0.5");
        Assert.Equal("Log in on 3 days", game.Line("Text RewardText: "));

        game.Do("click RewardCloseBtn", "wait 0.1");
        Assert.Null(game.Line("Text RewardText: "));
        // A second trip home shows the home screen with no dialog, since closing emptied the list.
        game.Do("click StartGameBtn", "wait 1", "click StopBtn", "click PauseHomeBtn", "wait 0.5");
        Assert.NotNull(game.Line("Button StartGameBtn"));
        Assert.Null(game.Line("Text RewardText: "));
    }
}
