/*
 * Xunit tests of whole-level flow: the first-run tutorial, the chosen level and its wagons, the
 * chopper drop, score decay and pausing, cargo loss, pickups, parking, crashes, the timer,
 * continue and retry, exit and menu, and unlocking levels. Tests either start the host and load
 * All Levels directly, or go through the menu with Game.Play, which waits 5 s into the level.
 * Timings in the wait commands mark the window in which each change must appear. Positions passed
 * to move put the train on the pickups and zones that these levels contain.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelTests
{
    [Fact]
    public void TheFirstRunPlaysTheTutorialThenLoadsTheTrain()
    {
        // Empty prefs leave helpShowed unset, so the tutorial runs.
        Game.Start("");
        Game.Run("load All Levels", "wait 3.1");
        Assert.NotNull(Game.Find("Help1"));
        // The tutorial places the button it is teaching at child index 7 of MobileControls: first
        // Accelerate, then Brake after 2 more seconds.
        Assert.Equal("AccelerateButton", Game.Find("MobileControls").transform.GetChild(7).name);
        Game.Run("wait 2");
        Assert.Null(Game.Find("Help1"));
        Assert.NotNull(Game.Find("Help2"));
        Assert.Equal("BrakeButton", Game.Find("MobileControls").transform.GetChild(7).name);
        Game.Run("wait 6");
        Assert.Null(Game.Find("HelpPanel"));
        // Finishing the tutorial saves helpShowed as 1 and spawns the three wagons, but the train
        // stays paused until about 15.6 s after the load.
        Assert.Equal(1, PlayerPrefs.GetInt(GameEnums.helpShowed));
        Assert.Equal(3, Game.Count<Boggie>());
        Assert.True(TrainController.player._paused);
        Game.Run("wait 4.5");
        Assert.False(TrainController.player._paused);
        Assert.Equal(3, Game.Count<Goods>());
        Assert.Contains("targetGoods 3", Game.Log);
        // Restart reuses the same prefs file, so the saved helpShowed skips the tutorial and the
        // train appears at once.
        Game.Restart();
        Game.Run("load All Levels", "wait 0.1");
        Assert.Null(Game.Find("HelpPanel"));
        Assert.NotNull(TrainController.player);
    }

    [Fact]
    public void OnlyTheChosenLevelIsShownWithItsGoodsInHingedWagons()
    {
        Game.Play(1);
        // Level index 1 shows only the Level2 object.
        Assert.Null(Game.Find("Level1"));
        Assert.NotNull(Game.Find("Level2"));
        Assert.Null(Game.Find("FinishEffects"));
        Assert.Equal(new Vector3(0, 1, 0), Game.Position("Train(Clone)"));
        Boggie[] wagons = Object.FindObjectsOfType<Boggie>();
        // The first wagon hinges to the train's body, and each later wagon hinges to the one
        // before it. The third wagon stands at x -21.
        Assert.Equal(TrainController.player.rb, wagons[0].GetComponent<HingeJoint2D>().connectedBody);
        Assert.Equal(wagons[1].GetComponent<Rigidbody2D>(), wagons[2].GetComponent<HingeJoint2D>().connectedBody);
        Assert.Equal(-21, wagons[2].transform.position.x, 3);
        Assert.Equal(3, Game.Count<Goods>());
        Assert.All(Object.FindObjectsOfType<Goods>(), g => Assert.Equal("Barrel(Clone)", g.name));
    }

    [Fact]
    public void AFreshRunDropsTheCarFromTheChopper()
    {
        // Without levelsCompleted in the prefs, the level opens with the chopper drop.
        Game.Start();
        Game.Run("load All Levels", "wait 0.1");
        GameObject car = GameManager.Instance._mainCar;
        Assert.Equal("Chopper", car.transform.parent.name);
        // The car hangs kinematic, 6 units below the chopper. The smoke stops by 4.1 s, and the
        // car is released between 4.1 and 5.1 s.
        Assert.Equal(-6, car.transform.localPosition.y, 3);
        Assert.True(car.GetComponent<Rigidbody2D>().isKinematic);
        Assert.True(Game.Get<ParticleSystem>("ColorSmoke").isPlaying);
        Game.Run("wait 4");
        Assert.False(Game.Get<ParticleSystem>("ColorSmoke").isPlaying);
        Assert.NotNull(car.transform.parent);
        Game.Run("wait 1");
        Assert.Null(car.transform.parent);
        Assert.False(car.GetComponent<Rigidbody2D>().isKinematic);
        Game.Run("wait 4.1");
        Assert.Null(Game.Find("Chopper"));
        // Between 5.1 and 9.2 s the Chopper object is removed, and the chopper reference is left
        // at x 500.
        Assert.Equal(500, GameManager.Instance.chopper.transform.position.x, 2);
    }

    [Fact]
    public void TheScoreLosesTwoASecondButNotWhilePaused()
    {
        Game.Start();
        Game.Run("load All Levels", "wait 10");
        int score = GameManager.Score;
        // After 10 s the score is 4979 or 4980; the one-point window allows for frame timing.
        Assert.InRange(score, 4979, 4980);
        // A second PauseGame leaves the game paused: the pause page stays up and the score holds
        // for 5 s.
        Game.Run("call UiHandler PauseGame", "call UiHandler PauseGame", "wait 5");
        Assert.Equal(score, GameManager.Score);
        Assert.NotNull(Game.Find("PausePage"));
        Assert.False(Game.Get<UnityEngine.UI.Canvas>("MobileControls").enabled);
        Assert.True(TrainController.player._paused);
        Game.Run("call UiHandler ResumeGame", "wait 5");
        // Resuming and waiting 5 s takes about 10 points, that is two a second, within a window of
        // 9 to 11.
        Assert.InRange(GameManager.Score, score - 11, score - 9);
        Assert.NotNull(Game.Find("HUD"));
        Assert.False(TrainController.player._paused);
    }

    [Fact]
    public void LostCargoIsWarnedEachSecondAndTheThirdLossFails()
    {
        Game.Play();
        // Dropping a crate to (0, 0) counts it as lost. The blast appears within 0.1 s, and the
        // crate is gone within 2 s.
        Game.Run("move 0 0 Crate(Clone)", "wait 0.1");
        Assert.NotNull(Game.Find("Blast(Clone)"));
        Game.Run("wait 2");
        Assert.Equal(2, Game.Count<Goods>());
        Game.Run("wait 1");
        Assert.Equal("2/3", Game.Text("GoodsText"));
        // Each lost crate raises one more numbered warning, about 3 s apart.
        Assert.NotNull(Game.Find("Warning1"));
        Assert.Null(Game.Find("Warning2"));
        Game.Run("move 0 0 Crate(Clone)", "wait 3.1", "move 0 0 Crate(Clone)", "wait 3.1");
        Assert.NotNull(Game.Find("Warning3"));
        Assert.Equal("0/3", Game.Text("GoodsText"));
        Game.Run("wait 1");
        // After the third loss, the fail page follows within a second.
        Assert.Equal("Failed", Game.Text("FailText"));
    }

    [Fact]
    public void PickupsOnLevelOneAndTheFinish()
    {
        Game.Play();
        Game.Run("move 20 1 Train(Clone)", "wait 0.1");
        // On level 0 a coin sits at x 20, a save point at 40, a fuel refill at 60 and the finish
        // at 100.
        Assert.Equal("1", Game.Text("CoinsText"));
        Assert.Null(Game.Find("Coin"));
        Game.Run("move 40 1 Train(Clone)", "wait 0.1");
        // The save point stores the train's position exactly as it was moved there.
        Assert.Equal(new Vector3(40, 1, 0), CarRotationCalc.lastSafePos);
        Assert.NotNull(Game.Find("SavePointIcon"));
        Game.Run("wait 2");
        Assert.Null(Game.Find("SavePointIcon"));
        Game.Run("call TrainController set_fuel 50", "move 60 1 Train(Clone)", "wait 0.1");
        Assert.Null(Game.Find("FuelRefill"));
        // The refill adds 40 to the fuel, taking it from 50 to 90.
        Assert.Equal(90, TrainController.player.fuel, 1);
        Game.Run("move 100 1 Train(Clone)", "wait 0.1");
        // Reaching the finish pauses the game without showing the fail page.
        Assert.True(GameManager.isPause);
        Assert.Null(Game.Find("FailPage"));
    }

    [Fact]
    public void ParkingForOneSecondCompletesLevelTwoAndLeavingKeepsTheProgress()
    {
        Game.Play(1);
        Game.Run("move 30 1 Train(Clone)", "wait 0.5", "move 45 1 Train(Clone)", "wait 0.5");
        // Half a second at x 30 fills half the parking bar, and time at x 45 adds nothing. The
        // next 0.6 s at x 30 completes parking, so the progress was kept while the train was away.
        Assert.Equal(0.5f, Game.Get<UnityEngine.UI.Image>("ParkingBar").fillAmount, 1);
        Assert.False(GameManager.isPause);
        Game.Run("move 30 1 Train(Clone)", "wait 0.6");
        Assert.True(GameManager.isPause);
        Game.Run("wait 3");
        Assert.NotNull(Game.Find("CompletePage"));
    }

    [Fact]
    public void HittingAnObstacleCrashesTheTrain()
    {
        Game.Play(1);
        Transform backWheel = TrainController.player.transform.FindChild("BackWheel");
        GameObject wheel = backWheel.GetChild(0).gameObject;
        Game.Run("move 60 1 Train(Clone)", "wait 0.3");
        // At x 60 on level 2 the train hits an obstacle. The back wheel's child is detached and
        // given its own Rigidbody2D, then destroyed by 2.3 s.
        Assert.Contains("Failed hits Obstacle", Game.Log);
        Assert.NotNull(Game.Find("Explosion(Clone)"));
        Assert.Equal(0, backWheel.childCount);
        Assert.NotNull(wheel.GetComponent<Rigidbody2D>());
        Game.Run("wait 0.7");
        Assert.Equal("Failed", Game.Text("FailText"));
        Game.Run("wait 1.3");
        Assert.True(wheel == null);
    }

    [Fact]
    public void TheLevelTimerCountsDownThenFails()
    {
        Game.Play(1);
        // The level-2 timer starts at 50 s and shows whole seconds, so 1.5 s in it reads 49.
        Assert.Equal("00:00:50", Game.Text("TimerText"));
        Game.Run("wait 1.5");
        Assert.Equal("00:00:49", Game.Text("TimerText"));
        Game.Run("wait 48");
        Assert.Equal("00:00:01", Game.Text("TimerText"));
        Game.Run("wait 1");
        // When the timer runs out, the fail text is Try Again rather than Failed.
        Assert.Equal("Try Again", Game.Text("FailText"));
    }

    [Fact]
    public void ContinueStartsAtTheSavePointKeepingScoreAndCoinsAndRetryStartsAfresh()
    {
        Game.Play();
        Game.Run("move 20 1 Train(Clone)", "wait 0.1", "move 40 1 Train(Clone)", "wait 0.1", "call FailChecker Fail", "wait 1.1");
        Assert.Equal("Failed", Game.Text("FailText"));
        int score = GameManager.Score;
        // Contiue keeps the score and coins, places the train at the saved (40, 1) without the
        // chopper, and leaves 9 goods.
        Game.Run("call GameManager Contiue", "wait 0.1");
        Assert.Equal(score, GameManager.Score);
        Assert.Equal("1", Game.Text("CoinsText"));
        Assert.Equal(new Vector3(40, 1, 0), Game.Position("Train(Clone)"));
        Assert.Null(Game.Find("Chopper"));
        Assert.Equal(9, Game.Count<Goods>());
        int retries = UIHandlerBase.totalRetrys;
        Game.Run("call UiHandler OnlyRetry", "wait 0.02");
        // OnlyRetry counts a retry, clears the collected coins and places the train back at (0,
        // 1).
        Assert.Equal(retries + 1, UIHandlerBase.totalRetrys);
        Assert.Equal(0, GameManager.coinsCollected);
        Assert.Equal(new Vector3(0, 1, 0), Game.Position("Train(Clone)"));
    }

    [Fact]
    public void ExitOpensTheRetryPageAndMenuTheHud()
    {
        Game.Play();
        Game.Run("call UiHandler ExitGame", "wait 0.02");
        Assert.NotNull(Game.Find("FailPage"));
        // ShowMenu hides the HUD for between 0.4 and 0.6 s.
        Game.Run("call UiHandler ShowMenu", "wait 0.4");
        Assert.Null(Game.Find("HUD"));
        Game.Run("wait 0.2");
        Assert.NotNull(Game.Find("HUD"));
    }

    [Fact]
    public void CompletingTheLevelOnceShowsTheScoresAndNextUnlocksTheNextLevel()
    {
        // The prefs omit levelsCompleted, so this run is the first completion of level 0.
        Game.Play(0, "helpShowed=1");
        Game.Run("move 20 1 Train(Clone)", "wait 0.1", "move 100 1 Train(Clone)", "wait 0.1", "call GameManager LevelComplete");
        int score = GameManager.Score;
        Assert.Equal(1, StoreManager.GetCoins());
        Assert.False(Game.Get<UnityEngine.UI.Canvas>("MobileControls").enabled);
        // LevelComplete saves the coins at once and disables the controls and the camera follow.
        // Finish effects appear after 1 s, and the complete page after 3 s.
        Assert.False(Follow.Instance.follow);
        Game.Run("wait 1");
        Assert.NotNull(Game.Find("FinishEffects"));
        Game.Run("wait 2");
        Assert.Equal(score.ToString(), Game.Text("ScoreText"));
        Assert.Equal("1", Game.Find("CompletePage").transform.FindChild("CoinsText").GetComponent<UnityEngine.UI.Text>().text);
        Game.Run("call UiHandler NextLevel", "wait 0.02");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.NotNull(Game.Find("SelectionPage"));
        // NextLevel loads the Menu scene's selection page with levelsCompleted saved as 2.
        Assert.Equal(2, PlayerPrefs.GetInt(GameEnums.levelsCompleted));
    }

    [Fact]
    public void NextAfterALevelBelowTheHighestUnlocksNothing()
    {
        Game.Play(0, "helpShowed=1 levelsCompleted=2");
        Game.Run("move 100 1 Train(Clone)", "wait 0.1", "call UiHandler NextLevel", "wait 0.02");
        // With levelsCompleted already at 2, finishing level 0 and pressing Next leaves both
        // counts at 2.
        Assert.Equal(2, LevelSelectionHandler.unlockedLevels);
        Assert.Equal(2, PlayerPrefs.GetInt(GameEnums.levelsCompleted));
    }
}
