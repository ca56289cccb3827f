/*
 * Check the shop: one turning model per car or road, opening at the player's current item, with
 * tabs, a scroll drag that picks the item shown with its description, lock and progress, and a
 * play button that applies and saves the choice.
 */
using System.Linq;
using Xunit;

public class ShopTests
{
    [Fact]
    public void TheShopButtonPlacesATurningModelPerCarAgainAfterASceneReload()
    {
        var game = TestGame.Start();
        game.Do("click ShopBtn", "wait 0.1");
        var models = game.Lines("Model ");
        // Model names may end in (Clone), which is stripped before comparing.
        Assert.Equal(new[] { "Car1", "Car2", "Car3", "Car4" }, models.Select(m => m.Split(' ')[1].Replace("(Clone)", "")));
        // The first number of each model line is its x, and the cars sit 2 units apart starting
        // from 0.
        Assert.Equal(new[] { 0f, 2f, 4f, 6f }, models.Select(m => TestGame.Numbers(m)[0]));
        var facing = TestGame.Numbers(models[3])[4];
        // The fifth number, the facing, changes over one second, so the models turn.
        Assert.NotEqual(facing, TestGame.Numbers(game.Do("wait 1") + game.Lines("Model ")[3])[4]);

        // ResetBtn reloads the scene, and the shop must still place four models afterwards.
        game.Do("click GMStartBtn", "click ResetBtn", "wait 0.5", "click ShopBtn", "wait 0.1");
        Assert.Equal(4, game.Lines("Model ").Length);
        Assert.Equal("Reach level 1", game.Line("Text DescText: "));
    }

    [Fact]
    public void TheShopOpensAtThePlayersCarWithItsInformation()
    {
        string folder = TestGame.NewDataFolder();
        // A first run quits so that the folder holds saved prefs before PlayerCurCarID is set to
        // 3.
        TestGame.Start(1, folder).Do("quit");
        TestGame.SetPref(folder, "PlayerCurCarID", "3");
        var game = TestGame.Start(1, folder);
        Assert.EndsWith("model Car3(Clone)", game.Line("Car at "));

        game.Do("click ShopBtn", "wait 1");
        Assert.Equal("Hit 20 blue balls", game.Line("Text DescText: "));
        Assert.NotNull(game.Line("Button ShopLockBtn"));
        Assert.Equal("fill 0.00", game.Line("Image ShopProgressBar "));
        var car3 = game.Lines("Model Car3")[0];
        Assert.Contains("scale 1.20", car3);
        // Car3 is moved to x near 0, to one decimal place, and enlarged to 1.20, while the others
        // shrink to 0.80.
        Assert.Equal(0, TestGame.Numbers(car3)[0], 1);

        // Dragging the scroll to 0 brings Car1 to the front with its description.
        game.Do("drag ShopScroll 0", "wait 1");
        Assert.Equal("Reach level 1", game.Line("Text DescText: "));
        Assert.Contains("scale 1.20", game.Lines("Model Car1")[0]);
        Assert.Contains("scale 0.80", game.Lines("Model Car3")[0]);
    }

    [Fact]
    public void TabsSwitchBetweenCarsAndRoadsAndADragShowsTheNearestItemsLockAndProgress()
    {
        var game = TestGame.Start();
        game.Do("click ShopBtn", "wait 0.1", "click RoadTabBtn", "wait 0.1");
        Assert.Equal(new[] { "Road1", "Road2", "Road3" }, game.Lines("Model ").Select(m => m.Split(' ')[1].Replace("(Clone)", "")));
        Assert.Equal("Reach level 1", game.Line("Text DescText: "));

        game.Do("drag ShopScroll 0.4", "wait 1");
        Assert.Equal("Score 10 points in one run", game.Line("Text DescText: "));
        Assert.Contains("scale 1.20", game.Lines("Model Road2")[0]);
        Assert.Null(game.Line("Button ShopPlayBtn"));
        Assert.NotNull(game.Line("Button ShopLockBtn"));
        // Road2's progress bar is a tenth full, and there is no play button while it is locked.
        Assert.Equal("fill 0.10", game.Line("Image ShopProgressBar "));

        game.Do("click CarTabBtn", "wait 0.1");
        Assert.Equal(4, game.Lines("Model Car").Length);
        Assert.NotNull(game.Line("Button ShopPlayBtn"));
    }

    [Fact]
    public void PlayUsesTheCarOrRoadShownAndSavesItAndBackClosesTheShop()
    {
        string folder = TestGame.NewDataFolder();
        var game = TestGame.Start(1, folder);
        // The debug stat buttons are pressed first so that more items are unlocked before
        // choosing.
        game.Do("click GMStartBtn", "click RedBallBtn", "click LoginDayBtn", "click GMStartBtn", "click ShopBtn", "wait 0.1");
        game.Do("drag ShopScroll 0.3", "wait 0.5", "click ShopPlayBtn");
        Assert.EndsWith("model Car2(Clone)", game.Line("Car at "));
        Assert.Equal("2", TestGame.Pref(folder, "PlayerCurCarID"));

        game.Do("click RoadTabBtn", "wait 0.1", "drag ShopScroll 1", "wait 0.5", "click ShopPlayBtn", "wait 0.1");
        Assert.Equal("texture Road3", game.Line("Road 1 "));
        // The saved road id for Road3 is 7.
        Assert.Equal("7", TestGame.Pref(folder, "PlayerCurRoadID"));

        game.Do("click ShopBackBtn");
        Assert.Null(game.Line("Text DescText: "));
        Assert.NotNull(game.Line("Button StartGameBtn"));
    }
}
