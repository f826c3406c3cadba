// The game played as a player plays it: the scenes, the career screens, missions, races and the save game.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
    [Fact]
    public void SplashShowsLoadingThenOpensTheMountain()
    {
        // Ten frames reach the full loading bar. Fifty more end the splash in the mountain scene
        // with a rider in place.
        World.Start("Splash");
        Engine.RunFrames(10);
        Assert.True(World.Screen("Box: Loading 100%"));
        Engine.RunFrames(50);
        Assert.Equal(Game.MainScene, Application.loadedLevelName);
        Assert.NotNull(Player.SC);
    }

    [Fact]
    public void MainMenuCareerOpensTheMountain()
    {
        World.Start("MainMenu");
        Engine.RunFrames(2);
        World.Click("Career");
        Assert.Equal(Game.MainScene, Application.loadedLevelName);
    }

    [Fact]
    public void NewPlayerCreatesACharacterAndBuysASkillPoint()
    {
        // A new player sees the create button. The typed name is queued before the click that
        // reads it.
        World.Start(Game.MainScene);
        Engine.RunFrames(2);
        Assert.True(World.Screen("Button: Create character"));
        GUI.QueueTyping("Ann");
        World.Click("Create character");
        Assert.Equal("Ann", PlayerManager.Instance.Stats.Name);
        Assert.True(World.Screen("Toolbar: [Player] | Map | Missions"));
        // A new character starts with 50 experience, all of it unspent.
        Assert.True(World.Screen("Money: 0, Experience 50, To spend 50"));

        // The skill button costs all 50 points. Spent experience becomes 50 and acceleration
        // progress 0.2, and the button is disabled once nothing is left to spend.
        World.Click("Cost 50");
        Assert.Equal(50, PlayerManager.Instance.Stats.SpentExperience);
        Assert.Equal(0.2f, PlayerManager.Instance.Stats.AccelerationSkill.Progress, 3);
        Assert.True(World.Screen("To spend 0"));
        Assert.True(World.Screen("Button (disabled): Cost 50"));

        // Only the spawns and missions open to a new player are listed, so Hidden spawn and
        // Tutorial10 stay off the screens.
        World.Click("Map");
        Assert.True(World.Screen("Button: Top spawn"));
        Assert.False(World.Screen("Hidden spawn"));
        World.Click("Missions");
        Assert.True(World.Screen("Label: Available Missions\nButton: Tutorial1 / Learn turning and jumping - New"));
        Assert.False(World.Screen("Tutorial10"));
    }

    [Fact]
    public void MapPointOffersFreeRideAndItsMissions()
    {
        // Escape toggles pause during a free ride. While the game is paused, the map lists a
        // point's free ride and its missions.
        World.FreeRide("CourseSpawn");
        Assert.Equal("CourseSpawn", RideStateManager.Instance.CurrentPoint.SpawnPointID);
        Assert.True(RideStateManager.IsGameRunning && RideStateManager.IsFreeRide);
        Input.PressKey(KeyCode.Escape);
        Engine.RunFrames(2);
        Assert.True(RideStateManager.IsGamePaused);
        World.Click("Map");
        World.Click("Course Spawn");
        Assert.True(World.Screen("Button: Free ride"));
        Assert.True(World.Screen("Button: Course 1 / Go through all the gates"));
        Input.PressKey(KeyCode.Escape);
        Engine.RunFrames(2);
        Assert.False(RideStateManager.IsGamePaused);
    }

    /// <summary>A new player on the mountain, then the clicks that lead to the mission.</summary>
    static SnowboardController StartMission(params string[] clicks)
    {
        World.Start(Game.MainScene);
        Engine.RunFrames(2);
        GUI.QueueTyping("Ann");
        World.Click("Create character");
        // Each label is clicked in the order given, so the clicks must follow the screens, for
        // example Missions before Tutorial1.
        foreach (string label in clicks) World.Click(label);
        return Player.SC;
    }

    /// <summary>
    /// Runs at most the given number of frames and stops early at game over. It then runs two more
    /// frames so the caller's assertions see the screens that follow.
    /// </summary>
    static void RideUntilGameOver(int frames)
    {
        for (int i = 0; i < frames && !RideStateManager.IsGameOver; i++) Engine.Frame();
        Engine.RunFrames(2);
    }

    [Fact]
    public void WonMissionGivesExperienceIsSavedAndComesBackOnTheNextStart()
    {
        // Cost 50 spends the starting points first, so the skill progress can be checked after the
        // reload.
        SnowboardController sc = StartMission("Cost 50", "Missions", "Tutorial1");
        Assert.Equal(GameObject.Find("ChildrenTutorialSpawn1").transform.position.z, sc.transform.position.z, 1);
        bool? saved = null;
        // The save channel's status is caught to show that the win writes the save game.
        Game.InstanceGame.SaveGameChannel.OnCompleted += (sender, status) => saved = status;
        // The rider goes at full throttle, jumps after 100 frames, then has up to 3000 frames to
        // reach the end.
        Input.SetAxis("Vertical", 1);
        Engine.RunFrames(100);
        World.Jump();
        RideUntilGameOver(3000);

        Assert.True(World.Screen("Label: You won! Experience + 10"));
        Assert.True(saved);
        // Experience goes from 50 to 60 with the 10 the label names, and money goes from 0 to 10.
        Assert.Equal(60, PlayerManager.Instance.Stats.Experience);
        Assert.Equal(10, PlayerManager.Instance.Stats.Money);
        World.Click("Continue");
        World.Click("Missions");
        Assert.True(World.Screen("Label: Completed Missions\nButton (disabled): Tutorial1 / Learn turning and jumping (Icon_OK)"));

        // The full path is fixed before World.Start. The file is then copied back as savegame.txt
        // so the splash scene loads it within 60 frames.
        string save = Path.GetFullPath("savegame.txt");
        Assert.Contains("\"Name\":\"Ann\"", File.ReadAllText(save));
        World.Start("Splash");
        File.Copy(save, "savegame.txt");
        Engine.RunFrames(60);
        Assert.Equal("Ann", PlayerManager.Instance.Stats.Name);
        Assert.Equal(10, PlayerManager.Instance.Stats.Money);
        Assert.Equal(MissionState.Completed, MissionManager.Instance.GetMissionByID("Tutorial1").UserData.State);
        Assert.Equal(Game.MainScene, Application.loadedLevelName);
        // The rider shares the manager's stats object, so the reloaded skill progress of 0.2
        // reaches the controller.
        Assert.Same(PlayerManager.Instance.Stats, Player.SC.Stats);
        Assert.Equal(0.2f, Player.SC.Stats.AccelerationSkill.Progress, 3);
    }

    [Fact]
    public void MissionEvaluatedAfterEachJumpGoesOnUntilItsTasksAreDone()
    {
        // With EvaluateAfterJump on, one jump that leaves the mission's tasks undone keeps the
        // mission ongoing, not over, and still in state New.
        StartMission("Map", "Top spawn", "Tricky 1");
        MissionData mission = RideStateManager.Instance.CurrentMission;
        mission.EvaluateAfterJump = true;
        Input.SetAxis("Vertical", 1);
        Engine.RunFrames(100);
        World.Jump();
        Engine.RunFrames(300);
        Assert.Single(RideStateManager.Instance.CurrentRide.AllJumps);
        Assert.True(mission.Ongoing);
        Assert.False(RideStateManager.IsGameOver);
        Assert.Equal(MissionState.New, mission.UserData.State);
    }

    [Fact]
    public void MissionsResetBeforeAnyWereKnown()
    {
        // Before anything loads, MissionData is null, and ResetMissions turns it into an empty
        // list.
        World.Start("Splash");
        Assert.Null(PlayerManager.Instance.MissionData);
        PlayerManager.Instance.ResetMissions();
        Assert.Empty(PlayerManager.Instance.MissionData);
    }

    [Fact]
    public void MountainOpenedWithAMissionChosenStartsIt()
    {
        // A mission set as current in the menu is started when Career opens the mountain, and both
        // managers hold that same object.
        World.Start("MainMenu");
        Engine.RunFrames(2);
        MissionData mission = MissionManager.Instance.GetMissionByID("Tutorial1");
        MissionManager.Instance.CurrentMission = mission;
        World.Click("Career");
        Engine.RunFrames(2);
        Assert.Same(mission, RideStateManager.Instance.CurrentMission);
        Assert.Same(mission, MissionManager.Instance.CurrentMission);
        Assert.True(mission.Ongoing);
    }

    [Fact]
    public void TimedOutMissionFailsAndCanBeRestartedOrEnded()
    {
        StartMission("Missions", "Tutorial2");
        // The rider brakes and steers hard for up to 3100 frames, until the time-out text shows.
        Input.SetAxis("Vertical", -1);
        Input.SetAxis("Horizontal", 1);
        for (int i = 0; i < 3100 && !World.Screen("GUIText: Time out..."); i++) Engine.Frame();
        Assert.True(World.Screen("GUIText: Time out..."));
        RideUntilGameOver(200);
        Assert.True(World.Screen("Label: You failed!"));
        Assert.Equal(MissionState.Failed, RideStateManager.Instance.CurrentMission.UserData.State);

        // Try again restarts at once: the game is neither paused nor over, and the ride clock is
        // under a second. Restart from the pause menu sets the clock to exactly 0, and End mission
        // clears the current mission.
        World.Click("Try again");
        Assert.False(RideStateManager.IsGamePaused || RideStateManager.IsGameOver);
        Assert.True(RideStateManager.Instance.CurrentRide.TotalTime < 1);
        Engine.RunFrames(50);
        Input.PressKey(KeyCode.Escape);
        Engine.RunFrames(2);
        World.Click("Restart");
        Assert.Equal(0, RideStateManager.Instance.CurrentRide.TotalTime);
        World.Click("End mission");
        Assert.Null(RideStateManager.Instance.CurrentMission);
    }

    [Fact]
    public void RaceLoadsItsCourseTakesGatesInOrderAndEndsBelowAMissedGate()
    {
        // No gate exists until a race loads its course. Ending the mission removes the course and
        // every gate again.
        Assert.Empty(Object.FindObjectsOfType(typeof(Gate)));
        StartMission("Map", "Top spawn", "Course 1");
        Course course = CourseManager.CurrentCourse;
        Assert.Equal("Course1", course.name);
        Assert.Equal("Course1Gate1", course.NextGateName);
        Input.SetAxis("Vertical", 1);
        // Going straight, the rider takes the first gate within 600 frames. The gate is then
        // hidden, the gate sound has played once, and the second gate is not yet taken.
        for (int i = 0; i < 600 && !course.Gates[0].Taken; i++) Engine.Frame();
        Assert.True(course.Gates[0].Taken && !course.Gates[1].Taken);
        Assert.False(course.Gates[0].renderer.enabled);
        Assert.Equal(1, Engine.Log.Count(l => l == "Play sound GateClip"));

        // Steering right for 30 frames makes the rider miss the second gate, which the test
        // expects to end the race in failure.
        Input.SetAxis("Horizontal", 1);
        Engine.RunFrames(30);
        Input.SetAxis("Horizontal", 0);
        RideUntilGameOver(1500);
        Assert.False(course.Gates[1].Taken);
        Assert.True(World.Screen("Label: You failed!"));
        Engine.RunFrames(100);
        World.Click("Try again");
        // After Try again with no throttle, 200 frames pass without game over, and the retried
        // mission is still ongoing.
        Input.SetAxis("Vertical", 0);
        Engine.RunFrames(200);
        Assert.False(RideStateManager.IsGameOver);
        Assert.True(RideStateManager.Instance.CurrentMission.Ongoing);
        Input.PressKey(KeyCode.Escape);
        Engine.RunFrames(2);
        World.Click("End mission");
        Assert.Null(CourseManager.CurrentCourse);
        Assert.Empty(Object.FindObjectsOfType(typeof(Gate)));
    }
}
