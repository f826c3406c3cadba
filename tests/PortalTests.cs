// The framework's portal services and server channels against the portal server stand-in, started per test.
using System;
using System.Collections;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

public class PortalTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own server on a fresh
    /// port. deadURL points at a port that was free and has nothing started on it.
    /// </summary>
    readonly PortalServer server = new PortalServer(FreePort());
    readonly string deadURL = "http://127.0.0.1:" + FreePort();
    /// <summary>
    /// The portal URL is kept here and restored in Dispose, because the constructor points it at
    /// the test server.
    /// </summary>
    readonly string originalPortalURL = Scenes.PortalURL;

    public PortalTests()
    {
        server.Start();
        Scenes.PortalURL = server.BaseURL;
    }

    public void Dispose()
    {
        server.Stop();
        Scenes.PortalURL = originalPortalURL;
    }

    /// <summary>
    /// Binding port 0 lets the system pick a free loopback port. The listener is stopped at once so
    /// the caller can use that port.
    /// </summary>
    static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>Runs frames, waiting a little between them for the server, until the condition holds.</summary>
    static void Until(Func<bool> condition)
    {
        // Runs at most 500 rounds of one frame and a 5 ms sleep, about 2.5 seconds plus frame
        // time. The final assertion fails the test if the condition never held.
        for (int i = 0; i < 500 && !condition(); i++)
        {
            Engine.Frame();
            Thread.Sleep(5);
        }
        Assert.True(condition());
    }

    /// <summary>Runs a coroutine through GameBase to its end.</summary>
    static void Run(IEnumerator routine)
    {
        // Then sets the flag only after the routine has ended, because yielding a started
        // coroutine waits for it to finish.
        bool done = false;
        GameBase.StartCoroutine(Then(routine, () => done = true));
        Until(() => done);
    }

    static IEnumerator Then(IEnumerator routine, Action after)
    {
        yield return GameBase.StartCoroutine(routine);
        after();
    }

    /// <summary>The status a channel completes with after the call.</summary>
    static bool Completion<T>(IChannel<T> channel, Action call)
    {
        // The handler is added before the call, because synchronous calls such as Get complete
        // before they return. A null status means no completion has arrived yet.
        bool? status = null;
        channel.OnCompleted += (sender, ok) => status = ok;
        call();
        Until(() => status != null);
        return status.Value;
    }

    static void StartWith(string scene, string user)
    {
        // One frame runs before registering. Register with password pw leaves the user logged in,
        // which the tests rely on when they read UserProfile.Item.
        World.Start(scene);
        Engine.Frame();
        Run(UserProfile.Instance.Register(user, "pw", user + "@games.example"));
    }

    static void Save(string level, string score)
    {
        Run(HighscoreService.Instance.SaveHighscore(new HighscoreItem { LevelName = level, Score = score }));
    }

    [Fact]
    public void UserProfileRegistersStartsAndEndsSessions()
    {
        StartWith("MainMenu", "Ann");
        Assert.Equal("Ann", UserProfile.Item.user.Nickname);
        long id = UserProfile.Item.user.UserID;

        // Ending the session clears the item, and a wrong password keeps it null. The right
        // password raises UserLoggedIn with the item already set, carrying the same user ID as at
        // registration.
        Run(UserProfile.Instance.EndSession());
        Assert.Null(UserProfile.Item);
        Run(UserProfile.Instance.StartSession("Ann", "wrong"));
        Assert.Null(UserProfile.Item);
        UserProfileItem seen = null;
        UserProfile.Instance.UserLoggedIn += (sender, e) => seen = UserProfile.Item;
        Run(UserProfile.Instance.StartSession("Ann", "pw"));
        Assert.Equal(id, UserProfile.Item.user.UserID);
        Assert.Same(UserProfile.Item, seen);
        // Registering a taken nickname again leaves no one logged in.
        Run(UserProfile.Instance.Register("Ann", "pw2", "x@games.example"));
        Assert.Null(UserProfile.Item);
    }

    [Fact]
    public void HighscoreServiceListsTheLevelsSavedScoresBestFirst()
    {
        HighscoreItem saved = null;
        // The handler is added before the user starts and receives each saved item.
        HighscoreService.Instance.OnHighscoreSaved += (sender, item) => saved = item;
        StartWith("MainMenu", "Bea");
        Save("ListHill", "900");
        Assert.Equal("900", saved.Score);
        // Bea's score on another level must not appear in this list. Registering Cid switches the
        // session, so the 1500 and MyHighscore belong to Cid.
        Save("OtherHill", "5000");
        Run(UserProfile.Instance.Register("Cid", "pw", "cid@games.example"));
        Save("ListHill", "1500");

        Run(HighscoreService.Instance.GetHighscore("ListHill"));
        HighscoreViewItem view = HighscoreService.Instance.GetItemByKey("ListHill");
        // Scores come best first, so 1500 is listed before 900.
        Assert.Equal(new[] { "Cid 1500", "Bea 900" }, view.Highscore.Select(h => h.Username + " " + h.Score));
        Assert.Equal("Cid", view.MyHighscore.Username);
    }

    /// <summary>
    /// Draws RideHill's highscore in OnGUI on every frame, so the screen text holds what
    /// RideStateManager renders.
    /// </summary>
    class HighscorePanel : MonoBehaviour
    {
        void OnGUI() { RideStateManager.Instance.RenderHighscore("RideHill"); }
    }

    [Fact]
    public void UpdateHighscoreSavesANewBestKeepsABetterOneAndReloads()
    {
        StartWith(Game.MainScene, "Dan");
        new GameObject("Panel").AddComponent<HighscorePanel>();
        int saves = 0;
        HighscoreService.Instance.OnHighscoreSaved += (sender, item) => saves++;
        // Each pair is a ride score and the best expected after it: 1200 sets the best, 900 keeps
        // 1200, and 1500 replaces it.
        foreach (var (score, best) in new[] { (1200f, "1200"), (900f, "1200"), (1500f, "1500") })
        {
            // Every update, even the worse 900, is expected to raise OnHighscoreSaved once. The
            // loop waits for that save and for loading to end before it reads the text.
            int expected = saves + 1;
            RideStateManager.Instance.UpdateHighscore(new PlayerStats { Score = score }, "RideHill");
            Until(() => saves == expected && !HighscoreService.Instance.IsLoading);
            Assert.Equal("Your best: " + best + "\n\n1. " + best + " Dan", RideStateManager.Instance.GetHighscoreText("RideHill"));
        }
        // One more frame lets the panel draw, and the screen text shows the label's line breaks as
        // slashes.
        Engine.Frame();
        Assert.Contains("Box: Highscore\nLabel: Your best: 1500 /  / 1. 1500 Dan\nBox: Friends", Engine.ScreenText);
    }

    [Fact]
    public void HighscoreDialogsShowTheServersTabsAndClose()
    {
        StartWith("MainMenu", "Eve");
        Save("Arcade", "700");
        Save("Timetrial", "300");
        // The dialog opens on the Arcade list, and the Timetrial tab switches to that level's
        // list.
        World.Click("Highscores");
        Until(() => World.Screen("1. Eve 700"));
        World.Click("Timetrial");
        Until(() => World.Screen("1. Eve 300"));
        Run(UserProfile.Instance.Register("Dee", "pw", "dee@games.example"));
        Save("Timetrial", "2000");
        // After Dee's save, 500 frames pass, and then the open dialog is expected to show the new
        // order without being reopened.
        Engine.RunFrames(500);
        Until(() => World.Screen("1. Dee 2000 / 2. Eve 300"));
        World.Click("Close");
        // The Survival tab being gone shows that the dialog closed. In the mountain scene, Escape
        // closes the same dialog.
        Assert.False(World.Screen("Survival"));
        Assert.True(World.Screen("Button: Highscores"));

        World.Start(Game.MainScene);
        GameMenu.Instance.PushDialog(GameMenu.Highscore);
        Until(() => World.Screen("1. Eve 700"));
        Input.PressKey(KeyCode.Escape);
        Engine.RunFrames(2);
        Assert.False(World.Screen("Survival"));
    }

    [Fact]
    public void UserDataServiceSavesAndGetsLevelAndGameData()
    {
        StartWith("MainMenu", "Fay");
        UserDataService service = new UserDataService();
        service.SaveLevelData(new UserLevelItem { ItemKey = "Hill", Data = "3 stars" });
        service.SaveGameData(new UserGameItem { ItemKey = "Career", Data = "level 4" });
        // The two saves are not awaited. The test waits for two OK set responses in the log before
        // reading the data back.
        Until(() => Engine.Log.Count(line => line.StartsWith("Channel set response: {\"Status\":\"OK\"")) == 2);

        Assert.True(Completion(service.getUserLevelChannel, () => service.GetLevelData("Hill")));
        Assert.True(Completion(service.getUserGameChannel, () => service.GetGameData("Career")));
        Assert.Equal("3 stars", service.getUserLevelChannel.Data.Data);
        Assert.Equal("level 4", service.getUserGameChannel.Data.Data);
        // A key that was never saved completes false and leaves the channel's Data null.
        Assert.False(Completion(service.getUserLevelChannel, () => service.GetLevelData("Valley")));
        Assert.Null(service.getUserLevelChannel.Data);
    }

    [Fact]
    public void ConfigLoadsFromTheConfigURLAndQuitsWhenItCannot()
    {
        World.Start("MainMenu");
        int raised = 0;
        // Load raises OnConfigInitialized once and takes its base URLs from the server. From a
        // dead config URL it raises nothing and asks the engine to quit.
        Config.Instance.OnConfigInitialized += (sender, e) => raised++;
        Run(Config.Instance.Load());
        Assert.Equal(1, raised);
        Assert.Equal(server.BaseURL, Config.Item.BaseGetURL);
        Assert.False(Engine.QuitRequested);

        GameBase.ConfigURL = deadURL;
        Run(Config.Instance.Load());
        Assert.Equal(1, raised);
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void ChannelsGiveTheDataOfAnOkReply()
    {
        StartWith("MainMenu", "Gil");
        ServerChannel<HighscoreItem> channel = ChannelFactory.CreateServerChannel<HighscoreItem>("Highscore", "Game");
        // Save completes true, and the score then shows as the user's own best for that level.
        Assert.True(Completion(channel, () => GameBase.StartCoroutine(channel.Save(new HighscoreItem { LevelName = "GilHill", Score = "42" }, server.BaseURL + "/SaveHighscore"))));
        Run(HighscoreService.Instance.GetHighscore("GilHill"));
        Assert.Equal("42", HighscoreService.Instance.GetItemByKey("GilHill").MyHighscore.Score);

        ServerGetChannel get = new ServerGetChannel();
        // Get returns its response directly and also completes. GetAsync's data holds the server's
        // reply, which includes its base URL, and GetData parses that reply into a ConfigItem.
        Assert.True(Completion(get, () => Assert.Equal("OK", get.Get(server.BaseURL).Status)));
        ServerGetChannel getAsync = new ServerGetChannel();
        Assert.True(Completion(getAsync, () => GameBase.StartCoroutine(getAsync.GetAsync(server.BaseURL))));
        Assert.Contains(server.BaseURL, getAsync.Response.Data);
        ServerGetChannel<ConfigItem> typed = new ServerGetChannel<ConfigItem>();
        Assert.True(Completion(typed, () => Assert.Equal(server.BaseURL, typed.GetData(server.BaseURL).BasePostURL)));
    }

    [Fact]
    public void ChannelsCompleteWithFalseOnAnErrorReplyOrNoServer()
    {
        World.Start("MainMenu");
        // Each channel is tried twice. Against the live server, starting a session for an unknown
        // user gives an error reply; against the dead URL, no connection is made. Every kind must
        // complete false in both cases.
        foreach (string root in new[] { server.BaseURL, deadURL })
        {
            string getURL = root + "/StartSession/Snowboard/Nobody/pw", postURL = root + "/SaveUserData";
            HighscoreItem item = new HighscoreItem { LevelName = "NoHill", Score = "1" };
            ServerChannel<UserProfileItem> load = ChannelFactory.CreateServerChannel<UserProfileItem>("Profile", "Game");
            Assert.False(Completion(load, () => GameBase.StartCoroutine(load.Load(getURL))));
            ServerChannel<HighscoreItem> save = ChannelFactory.CreateServerChannel<HighscoreItem>("Highscore", "Game");
            Assert.False(Completion(save, () => GameBase.StartCoroutine(save.Save(item, postURL))));

            ServerGetChannel get = new ServerGetChannel();
            // The synchronous Get returns a response with Status Error, and GetData returns null.
            Assert.False(Completion(get, () => Assert.Equal("Error", get.Get(getURL).Status)));
            ServerGetChannel getAsync = new ServerGetChannel();
            Assert.False(Completion(getAsync, () => GameBase.StartCoroutine(getAsync.GetAsync(getURL))));
            ServerGetChannel<ConfigItem> typed = new ServerGetChannel<ConfigItem>();
            Assert.False(Completion(typed, () => Assert.Null(typed.GetData(getURL))));
            ServerGetChannel<ConfigItem> typedAsync = new ServerGetChannel<ConfigItem>();
            Assert.False(Completion(typedAsync, () => GameBase.StartCoroutine(typedAsync.GetDataAsync(getURL))));

            ServerGetChannelEncrypted<HighscoreViewItem> getEncrypted = new ServerGetChannelEncrypted<HighscoreViewItem>();
            Assert.False(Completion(getEncrypted, () => GameBase.StartCoroutine(getEncrypted.GetEncrypted(getURL))));
            ServerSetChannelEncrypted<HighscoreItem> setEncrypted = new ServerSetChannelEncrypted<HighscoreItem>();
            Assert.False(Completion(setEncrypted, () => GameBase.StartCoroutine(setEncrypted.SaveEncrypted(postURL, "Snowboard", "Highscore", item))));
        }
    }

    [Fact]
    public void ChannelFactoryMakesCookieAndEncryptedFileChannels()
    {
        World.Start("MainMenu");
        // With encryption on, the file must not hold the name in plain text, and a channel made
        // the same way reads it back.
        ChannelFactory.CreateFileChannel<HighscoreItem>("score.txt", true).SaveSync(new HighscoreItem { Username = "Hal" });
        Assert.DoesNotContain("Hal", System.IO.File.ReadAllText("score.txt"));
        FileChannel<HighscoreItem> file = ChannelFactory.CreateFileChannel<HighscoreItem>("score.txt", true);
        file.LoadSync();
        Assert.Equal("Hal", file.Data.Username);

        // The cookie channel loads by writing a browser script call to the log. That call sends
        // the cookie to GetCookieCallback on the object named Game.
        ChannelFactory.CreateCookieChannel<HighscoreItem>("score", "Game").LoadAsync();
        Assert.EndsWith("getObjectById('UnityContent').SendMessage('Game', 'GetCookieCallback', param)", Engine.Log.Last());
    }
}
