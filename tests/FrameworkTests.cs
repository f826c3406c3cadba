// The framework's own logic that the game rests on: encryption and the storage channels.
using System.IO;
using Xunit;

public class FrameworkTests
{
    /// <summary>
    /// The DES text must differ from the JSON it was made from and must decrypt back to exactly the
    /// same string.
    /// </summary>
    [Fact]
    public void SecurityLogicRoundTrips()
    {
        string secret = SecurityLogic.EncryptDES("{\"Score\":\"1200\"}");
        Assert.NotEqual("{\"Score\":\"1200\"}", secret);
        Assert.Equal("{\"Score\":\"1200\"}", SecurityLogic.DecryptDES(secret));
    }

    [Fact]
    public void SaveGameRoundTripsThroughFileChannel()
    {
        World.Start("Splash");
        // The save carries stats, 100 Indie trick experience and one completed mission, so the
        // reload is checked on all three parts.
        Game.SaveGame save = new Game.SaveGame { Stats = new PlayerStats { Name = "Ann", Experience = 120 } };
        save.Stats.AddTrickExperience(TrickState.Indie, 100);
        save.MissionData = new System.Collections.Generic.List<MissionUserData> { new MissionUserData { MissionID = "Tutorial1", State = MissionState.Completed } };
        FileChannel<Game.SaveGame> channel = new FileChannel<Game.SaveGame>("savegame.txt");
        UnityEngine.Engine.RunFrames(1);
        channel.SaveSync(save);
        Assert.True(File.Exists("savegame.txt"));

        FileChannel<Game.SaveGame> loader = new FileChannel<Game.SaveGame>("savegame.txt");
        bool ok = false;
        loader.OnCompleted += (sender, status) => ok = status;
        // LoadSync reports through OnCompleted, so the handler is added before the call, and it
        // must receive true.
        loader.LoadSync();
        Assert.True(ok);
        Assert.Equal("Ann", loader.Data.Stats.Name);
        Assert.Equal(120, loader.Data.Stats.Experience);
        Assert.Equal(MissionState.Completed, loader.Data.MissionData[0].State);
        // Trick states are rebuilt with SetupTricks before they are read. Equal Indie progress
        // shows that the trick experience came back from the file.
        loader.Data.Stats.SetupTricks();
        Assert.Equal(save.Stats.GetTrickState(TrickState.Indie).Progress, loader.Data.Stats.GetTrickState(TrickState.Indie).Progress);
    }

    [Fact]
    public void SceneManagerLoadsAKnownSceneOnce()
    {
        World.Start("MainMenu");
        // An unknown scene is refused and a known one is accepted. A second request made before
        // the next frame is refused. The loaded level is checked only after one frame has run.
        Assert.False(SceneManager.LoadScene("Nowhere"));
        Assert.True(SceneManager.LoadScene(Game.MainScene));
        Assert.False(SceneManager.LoadScene("Splash"));
        UnityEngine.Engine.Frame();
        Assert.Equal(Game.MainScene, UnityEngine.Application.loadedLevelName);
    }
}
