/*
 * Xunit tests that drive a level through Game's command strings, then read the player train,
 * MobileControls and scene objects to check throttle, braking, leaning, flips, fuel, the opponent,
 * the cameras, and the train's sound and goods helpers. Each test begins with Game.Play, which
 * starts the host on a fresh prefs file and runs 5 s into the chosen level, so the train is
 * already released. After that, wait, call, move, axis and key commands run strictly in the order
 * given, and the assertions read state between batches.
 */
using UnityEngine;
using Xunit;

public class DrivingTests
{
    /// <summary>
    /// Both shortcuts are read on each use, so they follow whichever instance is current after
    /// Game.Play loads a scene.
    /// </summary>
    static MobileControls Controls => MobileControls.instance;
    static TrainController Train => TrainController.player;

    [Fact]
    public void AcceleratingPushesTheWholeTrainWithFireDustAndEngineSound()
    {
        Game.Play();
        float wagonX = Game.Position("Wagon(Clone)").x;
        Game.Run("call MobileControls Accelerate", "wait 3");
        Assert.True(Train.transform.position.x > 15);
        // The wagon travels exactly as far as the train, so the train, which starts at x 0, and
        // its hinged wagons move as one body.
        Assert.Equal(Train.transform.position.x, Game.Position("Wagon(Clone)").x - wagonX, 1);
        Assert.NotNull(Game.Find("Fire1"));
        // The dust rate is set from the speed before the step's drag of 0.99.
        Assert.Equal(Train.rb.velocity.magnitude / 0.99f * 3, Train.DustEff.emissionRate, 1);
        Assert.Equal(1, Train.accelAudio.pitch);
        Assert.False(Train.idleAudio.isPlaying);
        // Releasing the throttle and braking must remove the Fire1 object within one short wait.
        Game.Run("call MobileControls AccRelease", "call MobileControls BrakePressed", "wait 0.02");
        Assert.Null(Game.Find("Fire1"));
    }

    [Fact]
    public void TheThrottleRampsBySteps()
    {
        Game.Play();
        Game.Run("call MobileControls Accelerate", "wait 0.06");
        // Holding the button raises the throttle in steps: 0.3 after 0.06 s and capped at 1 after
        // another second.
        Assert.Equal(0.3f, Controls.GetAcc(), 3);
        Game.Run("wait 1");
        Assert.Equal(1, Controls.GetAcc());
        // The Slider call sets the value that AccSlider then copies into the throttle, so the
        // order of the two calls matters.
        Game.Run("call MobileControls AccRelease", "call Slider set_value 0.4", "call MobileControls AccSlider");
        Assert.Equal(0.4f, Controls.GetAcc(), 3);
        Game.Run("call MobileControls BrakePressed", "wait 0.02");
        Assert.Equal(-1, Controls.GetAcc());
        // Braking also drops the throttle slider to 0, and releasing the brake leaves the throttle
        // at 0 rather than restoring it.
        Assert.Equal(0, Game.Get<UnityEngine.UI.Slider>("ThrottleSlider").value);
        Game.Run("call MobileControls BrakeRelease", "wait 0.02");
        Assert.Equal(0, Controls.GetAcc());
    }

    [Fact]
    public void TheKeyboardThrottleDrivesTheTrainWithOrWithoutMobileControls()
    {
        Game.Play();
        Game.Run("axis Vertical 1", "wait 1");
        Assert.True(Train.transform.position.x > 2);
        Game.OpenSelection("helpShowed=1");
        // Replaces the All Levels scene builder so the level loads with MobileControls
        // deactivated; the log message and the train's movement show that keyboard input still
        // works.
        Engine.scenes["All Levels"] = () => { Scenes.AllLevels(); Game.Find("MobileControls").SetActive(false); };
        Game.Run("call UpgradeHandler PlayGame", "wait 5", "axis Vertical 1", "wait 1");
        Assert.Contains("Mobile Controls Not Found", Game.Log);
        Assert.Equal(3, Game.Count<Boggie>());
        Assert.True(Train.transform.position.x > 2);
    }

    [Fact]
    public void RunningOutOfFuelHoldsTheTrainAndShowsTheSign()
    {
        Game.Play();
        // With fuel set to 1, half a second of throttle runs the tank dry.
        Game.Run("call TrainController set_fuel 1", "call MobileControls Accelerate", "wait 0.5");
        Assert.True(Train._paused);
        Assert.NotNull(Game.Find("OutOfFuel"));
    }

    [Fact]
    public void LeanAndThrottleTurnTheTrainOnlyInTheAir()
    {
        Game.Play();
        Game.Run("call MobileControls LeftLeanPress", "wait 0.1");
        // On the ground the lean gives no spin; moving the train 6 units up puts it in the air,
        // where the lean applies.
        Assert.Equal(0, Train.rb.angularVelocity);
        Game.Run("move 0 6 Train(Clone)", "wait 0.1");
        Assert.True(Train.rb.angularVelocity > 0);
        Game.Run("call MobileControls LeftLeanRelease", "call MobileControls RightLeanPress", "wait 0.2");
        // Left lean spins positive, that is counterclockwise, and right lean spins negative.
        Assert.True(Train.rb.angularVelocity < 0);
        float spin = Train.rb.angularVelocity;
        Game.Run("call MobileControls RightLeanRelease", "axis Horizontal -1", "wait 0.2");
        // A Horizontal axis of -1 pushes the spin back up, as the left lean does.
        Assert.True(Train.rb.angularVelocity > spin);
        Game.Run("call MobileControls Accelerate", "wait 0.2");
        // In the air the throttle still turns the back wheel, and a negative value is clockwise,
        // the rolling direction toward +x.
        Assert.True(Train.transform.FindChild("BackWheel").GetComponent<Rigidbody2D>().angularVelocity < 0);
    }

    [Fact]
    public void FlipsAlternateAreCountedAndCelebrated()
    {
        Game.Play();
        Game.Run("call MobileControls CarFilpStunt", "wait 0.1");
        // Flips alternate between axes: the first turns about y and the second about x, reaching
        // 72 degrees after 0.1 s. The Space and A keys continue the same alternation.
        Assert.Equal(72, Train.transform.eulerAngles.y, 1);
        Assert.NotNull(Game.Find("DummyWheels"));
        Assert.False(Train.joint1.enabled);
        Assert.Equal("StuntsX1", Game.Text("StuntsText"));
        Assert.NotNull(Game.Find("CelebrationEffect(Clone)"));
        Game.Run("wait 0.5");
        Assert.Equal(Vector3.zero, Train.transform.eulerAngles);
        Assert.Null(Game.Find("DummyWheels"));
        Assert.True(Train.joint2.enabled);
        Game.Run("call MobileControls CarFilpStunt", "wait 0.1");
        Assert.Equal(72, Train.transform.eulerAngles.x, 1);
        Assert.Equal("StuntsX2", Game.Text("StuntsText"));
        Game.Run("wait 0.5", "key Space", "wait 0.1");
        Assert.Equal(72, Train.transform.eulerAngles.y, 1);
        Game.Run("wait 0.5", "key A", "wait 0.1");
        Assert.Equal(72, Train.transform.eulerAngles.x, 1);
        Game.Run("wait 3");
        Assert.Null(Game.Find("CelebrationEffect(Clone)"));
    }

    [Fact]
    public void TheOpponentRunsAtItsCapSlowsAtAHillAndResetsWhenStalled()
    {
        Game.Play(1);
        TrainController opponent = Game.Get<TrainController>("Opponent");
        // On the second level the opponent holds 10 along x. At x 142 it drops to 2.5 within one
        // short wait.
        Assert.Equal(10, opponent.rb.velocity.x, 3);
        Game.Run("move 142 1 Opponent", "wait 0.02");
        Assert.Equal(2.5f, opponent.rb.velocity.x, 3);
        Game.Run("move 400 20 Opponent");
        // The velocity is zeroed after the move, so the opponent sits stalled for the full 1.1 s
        // that triggers its reset.
        opponent.rb.velocity = Vector2.zero;
        Game.Run("wait 1.1");
        Assert.Contains("Opponent RESSETTED", Game.Log);
        Assert.Equal(23, opponent.transform.position.y, 3);
    }

    [Fact]
    public void CamerasFollowTheTrainUntilItCrashes()
    {
        Game.Play();
        Transform follow = Follow.Instance.transform, carCamera = Game.Find("CarCamera").transform;
        Vector3 offset = Train.transform.position - carCamera.position;
        Game.Run("call MobileControls Accelerate", "wait 2");
        Vector3 target = Game.Position("FollowTarget") + Follow.Instance.posDamp;
        // The follow camera lags its target, offset by posDamp, by less than 2 units, while
        // CarCamera keeps its starting offset exactly.
        Assert.True((target - follow.position).magnitude < 2);
        Assert.Equal(offset, Train.transform.position - carCamera.position);
        Vector3 lookAt = Train.transform.FindChild("BackWheel").position + Vector3.right * (2 + Train.rb.velocity.magnitude * 0.3f);
        Vector3 forward = carCamera.rotation * Vector3.forward;
        // This checks that the look-at point, 2 + 0.3 × speed ahead of the back wheel, lies on
        // CarCamera's forward line in the x-z plane.
        Assert.Equal(lookAt.x - carCamera.position.x, forward.x * (lookAt.z - carCamera.position.z) / forward.z, 2);
        Game.Run("call FailChecker Fail", "wait 0.02");
        Vector3 stopped = follow.position;
        Game.Run("wait 1");
        // Once FailChecker.Fail runs, the follow camera stays put.
        Assert.Equal(stopped, follow.position);
    }

    [Fact]
    public void TrainUtilitiesForSoundsGoodsAndFinishing()
    {
        Game.Play();
        Game.Run("call TrainController stopAllSounds");
        Assert.False(Train.accelAudio.isPlaying);
        SoundManager.ismutesound = true;
        Game.Run("call TrainController playAllSounds");
        Assert.False(Train.accelAudio.isPlaying);
        SoundManager.ismutesound = false;
        Game.Run("call TrainController playAllSounds");
        Assert.True(Train.accelAudio.isPlaying);
        // One of the three crates is moved to height 5, which leaves two counted as stayed.
        Game.Run("call TrainController FindTotalGoods", "move 0 5 Crate(Clone)", "wait 0.02", "call TrainController CalcTotalStayed");
        Assert.Contains("totalGoods 3", Game.Log);
        Assert.Contains("stayed 2", Game.Log);
        Game.Run("call MobileControls Accelerate", "wait 1", "call TrainController FinishRace");
        // FinishRace zeroes the velocity and pauses the train even while the throttle is held.
        Assert.Equal(Vector2.zero, Train.rb.velocity);
        Assert.True(Train._paused);
    }
}
