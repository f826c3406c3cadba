// Riding, jumps, grabs and their scoring, through the game's own code on the engine stand-in.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RideTests
{
    /// <summary>
    /// The spin goes on the X axis of the rotation, in radians. Landing accuracy is full unless a
    /// test sets it.
    /// </summary>
    static JumpData Jump(float airTime, float spin, params TrickData[] tricks)
    {
        return new JumpData { TotalAirTime = airTime, TotalJumpRotation = new Vector3(spin, 0, 0), Tricks = new List<TrickData>(tricks), LandingAccuracy = 1 };
    }

    [Fact]
    public void JumpScoreCountsAirSpinAndGrabsAndHalvesARepeatedGrab()
    {
        // Fresh stats put each trick at its starting progress for the expected values below.
        PlayerManager.Instance.SetStats(new PlayerStats());
        RideData ride = new RideData(PlayerManager.Instance.Stats);
        JumpData jump = Jump(1.5f, 2 * Mathf.PI + 0.1f, new TrickData { Trick = TrickState.Indie, TotalTime = 0.3f });
        jump.PerfectLanding = true;

        // 1.5 air + 2 half turns * 50 * 1.5 + 100 * 0.5 * Indie's multiplier at its starting progress.
        float indie = 50 * PlayerManager.Instance.Stats.GetTrickState(TrickState.Indie).ScoreMultiplier;
        Assert.Equal(Mathf.Round(1.5f + 150 + indie), ride.CalculateJumpScore(jump));
        // 2π + 0.1 rad is just over two half turns, so N180 is 2.
        Assert.Equal(2, jump.N180);

        // The same grab again in this ride scores half of Indie's points, with no air or spin.
        JumpData again = Jump(0, 0, new TrickData { Trick = TrickState.Indie, TotalTime = 0.3f });
        again.PerfectLanding = true;
        Assert.Equal(Mathf.Round(indie * 0.5f), ride.CalculateJumpScore(again));

        // With no perfect landing and half accuracy, 2 seconds of air scaled by 0.7 gives 1.4,
        // which rounds to 1.
        JumpData sloppy = Jump(2, 0);
        sloppy.LandingAccuracy = 0.5f;
        Assert.Equal(Mathf.Round(2 * 0.7f), ride.CalculateJumpScore(sloppy));
    }

    [Fact]
    public void ExperienceGrowsWithSpinForEachTrickOfTheJump()
    {
        PlayerManager.Instance.SetStats(new PlayerStats());
        RideData ride = new RideData(PlayerManager.Instance.Stats);
        JumpData jump = Jump(1, 0, new TrickData { Trick = TrickState.Method, TotalTime = 1 });
        jump.N180 = 2;
        ride.CalculateExperience(jump);
        RideExperience method = (RideExperience)ride.trickExperience[TrickState.Method];
        float progress = PlayerManager.Instance.Stats.GetTrickState(TrickState.Method).Progress;
        // The rate falls from 0.05 at progress 0 to 0.01 at progress 1 and is multiplied by the
        // two half turns and by 50. At progress 0 that is 0.05 × 2 × 50 = 5.
        Assert.Equal(Mathf.Lerp(0.05f, 0.01f, progress) * 2 * 50, method.Experience, 3);
        Assert.Equal("Method", method.Caption);
    }

    [Fact]
    public void TrickCaptionNamesGrabsAndSpin()
    {
        // -6.4 rad is past a full turn, so it reads Frontside 360. The None trick adds nothing,
        // and the grab name has a leading space. 3.3 rad is past one half turn and positive, so it
        // reads Backside 180.
        JumpData jump = Jump(1, -6.4f, new TrickData { Trick = TrickState.TailGrab }, new TrickData { Trick = TrickState.None });
        Assert.Equal(" Tailgrab\nFrontside 360", RideStateManager.GetTrickString(jump));
        Assert.Equal("Backside 180", RideStateManager.GetTrickString(Jump(1, 3.3f)));
    }

    /// <summary>
    /// JumpWithGrab sets this while it waits for landing, if any frame of the jump was in
    /// PreparingLanding.
    /// </summary>
    static bool preparedLanding;

    static SnowboardController JumpWithGrab(bool releaseBeforeLanding)
    {
        preparedLanding = false;
        SnowboardController sc = World.FreeRide("TopSpawn");
        Input.SetAxis("Vertical", 1);
        Engine.RunFrames(100);
        World.Jump();
        Engine.RunFrames(3);
        Assert.True(sc.Jump.IsJumping);
        // The mouse 200 pixels right of centre picks the grab, and holding Mouse0 keeps it. The
        // grab is let go before landing only when releaseBeforeLanding is set.
        Input.SetMousePosition(Screen.width / 2 + 200, Screen.height / 2);
        Engine.RunFrames(2);
        Input.PressKey(KeyCode.Mouse0);
        Engine.RunFrames(10);
        if (releaseBeforeLanding) Input.ReleaseKey(KeyCode.Mouse0);
        // The rider has at most 200 frames to touch down.
        for (int i = 0; i < 200 && !sc.IsGrounded; i++)
        {
            Engine.Frame();
            preparedLanding |= sc.Jump.state == JumpState.PreparingLanding;
        }
        Engine.RunFrames(2);
        return sc;
    }

    [Fact]
    public void JumpWithAGrabLandsAndIsScored()
    {
        SnowboardController sc = JumpWithGrab(true);
        // A grab let go before landing keeps control. The jump, with a timed Indie grab and over
        // half a second of air, is the ride's first, and its score is the ride total.
        Assert.True(sc.HasControl);
        Assert.True(preparedLanding);
        Assert.Contains(sc.Jump.CurrentJump.Tricks, t => t.Trick == TrickState.Indie && t.TotalTime > 0);
        Assert.True(sc.Jump.CurrentJump.TotalAirTime > 0.5f);
        Assert.Same(sc.Jump.CurrentJump, RideStateManager.Instance.CurrentRide.AllJumps[0]);
        Assert.Equal(sc.Jump.CurrentJump.Score, RideStateManager.Instance.CurrentRide.TotalScore);
        Assert.True(World.Screen("Label:  Indie"));
        Assert.True(World.Screen("Score " + sc.Jump.CurrentJump.Score + " points"));
    }

    [Fact]
    public void GrabHeldAtLandingLosesControl()
    {
        SnowboardController sc = JumpWithGrab(false);
        // Still grabbing at touchdown costs control, and that jump is not recorded.
        Assert.False(sc.HasControl);
        Assert.Empty(RideStateManager.Instance.CurrentRide.AllJumps);
    }

    [Fact]
    public void JumpIntoTheEndZonePredictsItsLandingOnTheSlope()
    {
        SnowboardController sc = World.FreeRide("CourseSpawn");
        Input.SetAxis("Vertical", 1);
        // The rider goes until z reaches 235, for up to 2000 frames. Fifteen frames after the
        // jump, the predicted landing must lie beyond z 250 and at the slope's height there, to
        // one decimal place.
        for (int i = 0; i < 2000 && sc.transform.position.z < 235; i++) Engine.Frame();
        World.Jump();
        Engine.RunFrames(15);
        Vector3 landing = sc.ExpectedLandingPoint;
        Assert.True(landing.z > 250, "lands at " + landing);
        Assert.Equal(Scenes.SurfaceY(landing.z), landing.y, 1);
    }

    [Fact]
    public void RiderSpeedsDownTheSlopeTurnsAndBrakes()
    {
        SnowboardController sc = World.FreeRide("TopSpawn");
        // The rider starts within 0.5 of the spawn. After 150 frames of throttle the speed must
        // exceed 10 and z must pass −250, and 50 frames of steering right move x past 0.5.
        Assert.True(Vector3.Distance(GameObject.Find("TopSpawn").transform.position, sc.transform.position) < 0.5f);
        Assert.True(World.Screen("Free ride / Score 0"));
        Input.SetAxis("Vertical", 1);
        Engine.RunFrames(150);
        float fast = sc.Speed;
        Assert.True(fast > 10, "speed " + fast);
        Assert.True(sc.transform.position.z > -250);

        Input.SetAxis("Horizontal", 1);
        Engine.RunFrames(50);
        Assert.True(sc.transform.position.x > 0.5f, "x " + sc.transform.position.x);

        // Braking turns the board across the fall line.
        fast = sc.Speed;
        Input.SetAxis("Vertical", -1);
        Engine.RunFrames(100);
        Assert.True(sc.Speed < fast, "braked to " + sc.Speed);
    }
}
