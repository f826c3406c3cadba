// Starts the game on the engine stand-in for a test, as the example does, from a clean slate.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class World
{
    /// <summary>A fresh engine, fresh game managers and an empty working folder, then the scene loaded.</summary>
    public static void Start(string scene, bool webPlayer = false, bool keepPrefs = false)
    {
        Engine.Reset();
        foreach (Type type in new[] { typeof(PlayerManager), typeof(MissionManager), typeof(MapManager) })
        {
            type.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
        RideStateManager.IsInEndZone = false;
        RideStateManager.IsGamePaused = false;
        GameHUD.TrickString = string.Empty;
        Application.isWebPlayer = webPlayer;
        if (!keepPrefs) PlayerPrefs.DeleteAll();
        string folder = Path.Combine(Path.GetTempPath(), "snowboard-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        Directory.SetCurrentDirectory(folder);
        Scenes.Register();
        Engine.LoadScene(scene);
    }

    /// <summary>Clicks what the screen shows and runs the frame that shows the result.</summary>
    public static void Click(string label)
    {
        GUI.QueueClick(label);
        Engine.RunFrames(2);
    }

    /// <summary>The mountain with a new player at the drop point, riding free.</summary>
    public static SnowboardController FreeRide(string spawn)
    {
        Start(Game.MainScene);
        Engine.RunFrames(2);
        GUI.QueueTyping("Ann");
        Click("Create character");
        Click("Map");
        Click(MapManager.Instance.GetPointByID(spawn).Name);
        Click("Free ride");
        Engine.Frame();
        return Player.SC;
    }

    /// <summary>Holds Space for ten frames and lets go: the rider jumps.</summary>
    public static void Jump()
    {
        Input.PressKey(KeyCode.Space);
        Engine.RunFrames(10);
        Input.ReleaseKey(KeyCode.Space);
    }

    public static bool Screen(string text) { return Engine.ScreenText.Contains(text); }
}
