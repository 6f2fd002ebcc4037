/*
 * Drives the menu through Game commands and checks the visible UI, the log and stored values. Each
 * test begins with Game.Start or Game.OpenSelection, and some seed stored values such as coins.
 * The tests cover the delayed selection page, locked levels, browsing vehicles, buying, unlocking
 * everything and starting play. Game.Restart followed by StartGame checks that purchases and
 * unlocks survive a restart.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    [Fact]
    public void StartOpensTheSelectionPageOneSecondLater()
    {
        Game.Start();
        // The 0.9 s wait and the further 0.2 s wait bracket the one-second delay: the page is
        // still absent at 0.9 s and present by 1.1 s.
        Game.Run("call Menu StartGame", "wait 0.9");
        Assert.Null(Game.Find("SelectionPage"));
        Game.Run("wait 0.2");
        Assert.NotNull(Game.Find("SelectionPage"));
        Assert.Null(Game.Find("MainPage"));
    }

    [Fact]
    public void OnlyUnlockedLevelsCanBePicked()
    {
        // With no stored progress, selecting index 1 is refused and logged, so currentLevel stays
        // 0.
        Game.Start("");
        Game.Run("call LevelSelectionHandler SelectLevel 0", "call LevelSelectionHandler SelectLevel 1");
        Assert.Equal(0, LevelSelectionHandler.currentLevel);
        Assert.Contains("Level 2 is locked", Game.Log);
        // levelsCompleted=2 makes index 1 selectable.
        Game.Start("levelsCompleted=2");
        Game.Run("call LevelSelectionHandler SelectLevel 1");
        Assert.Equal(1, LevelSelectionHandler.currentLevel);
    }

    [Fact]
    public void BrowsingShowsEachVehicleAndStopsAtTheEnds()
    {
        Game.OpenSelection();
        Assert.Equal("RACER", Game.Text("CarName"));
        Assert.NotNull(Game.Find("PlayButton"));
        // On the first vehicle Prev is not interactable.
        Assert.False(Game.Interactable("PrevButton"));
        // The one-second wait lets the switch finish. The second vehicle is not owned, so Buy and
        // its price replace Play.
        Game.Run("call UpgradeHandler Next", "wait 1");
        Assert.Equal("BOLT", Game.Text("CarName"));
        Assert.Equal("5000", Game.Text("Price"));
        Assert.NotNull(Game.Find("BuyButton"));
        Assert.Null(Game.Find("PlayButton"));
        // The bars show the vehicle's stats as fill fractions, here 0.6 and 0.3.
        Assert.Equal(0.6f, Game.Get<UnityEngine.UI.Image>("SpeedBar").fillAmount);
        Assert.Equal(0.3f, Game.Get<UnityEngine.UI.Image>("SuspensionBar").fillAmount);
        // The shown car sits at z 2 and the previous one is moved back to z -15.
        Assert.Equal(2, Game.Find("Car1").transform.localPosition.z, 3);
        Assert.Equal(-15, Game.Find("Car0").transform.localPosition.z, 3);
        // Eight more Next calls reach the last vehicle, where Next is disabled. One Prev call
        // re-enables it.
        for (int i = 0; i < 8; i++)
        {
            Game.Run("call UpgradeHandler Next");
        }
        Game.Run("wait 1");
        Assert.Equal("BRUNO", Game.Text("CarName"));
        Assert.False(Game.Interactable("NextButton"));
        Game.Run("call UpgradeHandler Prev", "wait 1");
        Assert.Equal("DRAKE", Game.Text("CarName"));
        Assert.True(Game.Interactable("NextButton"));
    }

    [Fact]
    public void BuyingAtExactlyThePriceUnlocksForGood()
    {
        // 5000 coins exactly matches the price, so the balance drops to 0 and Play appears.
        Game.OpenSelection("helpShowed=1 coins=5000");
        Game.Run("call UpgradeHandler Next", "call UpgradeHandler BuyChar", "wait 0.1");
        Assert.Equal(0, StoreManager.GetCoins());
        Assert.NotNull(Game.Find("PlayButton"));
        // After a restart the 1.5 s wait covers the page delay, and Play still shows for the
        // bought vehicle.
        Game.Restart();
        Game.Run("call Menu StartGame", "wait 1.5", "call UpgradeHandler Next", "wait 0.1");
        Assert.NotNull(Game.Find("PlayButton"));
    }

    [Fact]
    public void OneCoinShortOffersThePurchaseWhichStaysUnpaid()
    {
        // One coin short, the purchase is logged as refused and unpaid, the balance is untouched
        // and Buy stays.
        Game.OpenSelection("helpShowed=1 coins=4999");
        Game.Run("call UpgradeHandler Next", "call UpgradeHandler BuyChar", "wait 0.1");
        Assert.Contains("Not enough coins", Game.Log);
        Assert.Contains("unpaid", Game.Log);
        Assert.Equal(4999, StoreManager.GetCoins());
        Assert.NotNull(Game.Find("BuyButton"));
    }

    [Fact]
    public void UnlockAllUnlocksEveryVehicleForGood()
    {
        Game.OpenSelection();
        Game.Run("call UpgradeHandler UnlockAll");
        // The button stays disabled after a restart, and the last vehicle shows Play.
        Assert.False(Game.Interactable("UnlockAllButton"));
        Game.Restart();
        Game.Run("call Menu StartGame", "wait 1.5");
        Assert.False(Game.Interactable("UnlockAllButton"));
        for (int i = 0; i < 8; i++)
        {
            Game.Run("call UpgradeHandler Next");
        }
        Game.Run("wait 0.1");
        Assert.NotNull(Game.Find("PlayButton"));
    }

    [Fact]
    public void PlayKeepsTheLoadingCanvasAndStartsWithTheChosenEngine()
    {
        Game.OpenSelection("helpShowed=1 charactersBought=11");
        // The 0.02 s waits show the loading canvas still enabled in the new scene, then removed
        // one step later.
        Game.Run("call UpgradeHandler Next", "call UpgradeHandler PlayGame", "wait 0.02");
        Assert.Equal("All Levels", SceneManager.GetActiveScene().name);
        Assert.True(Game.Get<UnityEngine.UI.Canvas>("LoadingCanvas").enabled);
        Game.Run("wait 0.02");
        Assert.Null(Game.Find("LoadingCanvas"));
        Transform train = TrainController.player.transform;
        // Only Engine1 is active, which matches the second vehicle chosen with Next.
        for (int i = 0; i < 9; i++)
        {
            Assert.Equal(i == 1, train.FindChild("Engine" + i).gameObject.activeSelf);
        }
    }
}
