// The web page's side: what the game asks of the page (the logged ExternalEval/ExternalCall) and the page's answers
// sent back by name, as the example's send command plays them.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class WebTests : IDisposable
{
    /// <summary>
    /// xUnit builds the class for each fact and disposes it afterwards, so calling Dispose here
    /// clears the static sign-in both before and after every fact.
    /// </summary>
    public WebTests() { Dispose(); }

    // Kongregate's user is static: no test leaves one signed in.
    public void Dispose()
    {
        Kongregate.isKongregate = false;
        Kongregate.userId = 0;
        Kongregate.username = "Guest";
        Kongregate.gameAuthToken = "";
    }

    /// <summary>
    /// Matches a substring of any log line, for entries that carry more text than the part searched
    /// for.
    /// </summary>
    static bool Logged(string text) { return Engine.Log.Any(line => line.Contains(text)); }

    /// <summary>A new player ("Ann") starts the replayable mission Tricky 2 at Top spawn.</summary>
    static void StartTricky2()
    {
        Engine.RunFrames(2);
        // The name is queued before the Create character click, so it is in place when that
        // click's frames run.
        GUI.QueueTyping("Ann");
        World.Click("Create character");
        World.Click("Map");
        World.Click("Top spawn");
        World.Click("Tricky 2");
    }

    [Fact]
    public void KongregateSignsInShowsTheUserAndSubmitsAReplayableMissionsScore()
    {
        World.Start(Game.MainScene);
        StartTricky2();
        // Starting the game logs the script that asks the page to initialise its API support and
        // call back OnKongregateAPILoaded on the Kongregate object.
        Assert.True(Logged("ExternalEval: if(typeof(kongregateUnitySupport) != 'undefined'){ kongregateUnitySupport.initAPI('Kongregate', 'OnKongregateAPILoaded');};"));

        // The page answers with "userId|username|token": "42|ann|tok" sets id 42, name ann and
        // token tok, and flags the game as running there.
        Engine.Send("Kongregate", "OnKongregateAPILoaded", "42|ann|tok");
        Assert.True(Kongregate.isKongregate);
        Assert.Equal((42L, "ann", "tok"), (Kongregate.userId, Kongregate.username, Kongregate.gameAuthToken));
        // Once the API has loaded, the game registers its sign-in callback with the page.
        Assert.True(Logged("SendMessage('Kongregate', 'OnKongregateUserSignedIn', params);"));

        // A later sign-in overwrites all three fields with the new user.
        Engine.Send("Kongregate", "OnKongregateUserSignedIn", "43|bob|tok2");
        Assert.Equal((43L, "bob", "tok2"), (Kongregate.userId, Kongregate.username, Kongregate.gameAuthToken));
        // One frame runs before the label shows bob.
        Engine.Frame();
        Assert.True(World.Screen("Label: bob"));

        // Tricky 2 times out after 60 s; the failed mission is saved and its score submitted.
        RideStateManager.Instance.CurrentRide.TotalScore = 1234.4f;
        Engine.RunFrames(3010);
        Assert.True(Logged("ExternalCall: kongregate.stats.submit(Tricky 2, 1234)"));
    }

    [Fact]
    public void FacebookPublishesInTheWebPlayerAndReportsThePost()
    {
        // Web-player mode matters: the end of this fact shows that Publish outside it returns
        // false and logs nothing.
        World.Start("Splash", webPlayer: true);
        Facebook facebook = new GameObject("Facebook").AddComponent<Facebook>();
        // Every argument but the last goes in double quotes, with inner quotes, apostrophes and
        // newlines backslash-escaped; 77 goes unquoted as a number.
        Assert.True(facebook.Publish("http://games.example/?a=1", "Play \"now\"", "I'm in", "Top\nscore", "77"));
        Assert.Equal("ExternalEval: PostFBChallenge(\"http://games.example/?a=1\", \"Play \\\"now\\\"\", \"I\\'m in\", \"Top\\nscore\", 77)", Engine.Log.Last());
        // A Publish with an empty second argument returns false and adds nothing to the log.
        int logged = Engine.Log.Count;
        Assert.False(facebook.Publish("http://games.example/", "", "I'm in", "Top", "77"));
        Assert.Equal(logged, Engine.Log.Count);

        // The -1 values show which slots the handler has written; it fills them in event order.
        long?[] posts = { -1, -1 };
        int n = 0;
        facebook.PublishCompletedEvent += (sender, e) => posts[n++] = e.post_id;
        // The page sends the post id as text: "123" becomes 123, and an empty answer becomes null.
        Engine.Send("Facebook", "PublishCompleted", "123");
        Engine.Send("Facebook", "PublishCompleted", "");
        Assert.Equal(new long?[] { 123, null }, posts);

        World.Start("Splash");
        Assert.False(new GameObject("Facebook").AddComponent<Facebook>().Publish("http://games.example/", "Play", "I'm in", "Top", "77"));
        Assert.False(Logged("PostFBChallenge"));
    }

    [Fact]
    public void CookieChannelSavesAsksThePageAndReadsItsAnswerPlainAndEncrypted()
    {
        World.Start("Splash");
        // The same save-and-load flow runs once in plain form and once encrypted.
        foreach (bool encrypt in new[] { false, true })
        {
            // The three arguments appear in the scripts as the cookie name, the object that
            // receives the answer, and the player element's id.
            CookieChannel<Game.SaveGame> channel = new CookieChannel<Game.SaveGame>("save", "Game", "unityPlayer") { Encrypt = encrypt };
            string json = JsonFx.Json.JsonWriter.Serialize(new Game.SaveGame { Name = "Ann" });
            string value = encrypt ? SecurityLogic.EncryptDES(json) : json;
            channel.SaveSync(new Game.SaveGame { Name = "Ann" });
            // The saved value is wrapped in escape('...') with its double quotes
            // backslash-escaped, and no alert call is emitted.
            Assert.Contains("document.cookie=\"save=\"+escape('" + value.Replace("\"", "\\\"") + "')", Engine.Log.Last());
            Assert.DoesNotContain("alert(", Engine.Log.Last());

            channel.LoadAsync();
            Assert.Contains("c_name='save'", Engine.Log.Last());
            // LoadAsync logs a script that reads the cookie named save and sends it back to Game's
            // GetCookieCallback.
            Assert.EndsWith("unityObject.getObjectById('unityPlayer').SendMessage('Game', 'GetCookieCallback', param)", Engine.Log.Last());

            // The page answers the Game object, which hands the value to its channel.
            bool loaded = false;
            channel.OnCompleted += (sender, status) => loaded = status;
            // Game hands its callback to SaveGameChannel, so the channel must be assigned before
            // the page's answer arrives.
            Game.InstanceGame.SaveGameChannel = channel;
            // The exact saved value is sent back; OnCompleted must report true and Data must hold
            // Ann in both modes.
            Engine.Send("Game", "GetCookieCallback", value);
            Assert.True(loaded);
            Assert.Equal("Ann", channel.Data.Name);
        }
    }

    [Fact]
    public void CookieLinkKeepsItsObjectAndSavesAndLoadsItsContentThroughThePage()
    {
        World.Start("Splash");
        // The link is created on Splash, and after MainMenu loads its Cookies object is still
        // found.
        CookieLink.Create("Cookies");
        Application.LoadLevel("MainMenu");
        Engine.Frame();
        CookieLink link = GameObject.Find("Cookies").GetComponent<CookieLink>();
        // The arguments show up in the saved cookie as its name, the player id, the domain and the
        // path.
        link.Create("prefs", "unityPlayer", "games.example", "/");
        link.CookieContent = "sound 'off'";
        link.Save();
        // Single quotes in the content are backslash-escaped, and the cookie gets expires, path
        // and domain parts.
        Assert.Contains("document.cookie=\"prefs=\"+escape('sound \\'off\\'')+\";expires=\"+date.toGMTString()+\";path=/;domain=games.example;\"", Engine.Log.Last());

        link.Load();
        Assert.EndsWith("unityObject.getObjectById('unityPlayer').SendMessage('Cookies', 'GetCookieCallback', param)", Engine.Log.Last());
        // The callback's text replaces CookieContent verbatim.
        Engine.Send("Cookies", "GetCookieCallback", "sound 'on'");
        Assert.Equal("sound 'on'", link.CookieContent);
    }

    [Fact]
    public void WebPlayerSavesToPlayerPrefsAndLoadsOnTheNextStart()
    {
        World.Start(Game.MainScene, webPlayer: true);
        StartTricky2();
        // Ann plays Tricky 2 until it times out; the save lands in PlayerPrefs under SaveGame, no
        // exception is logged and no savegame.txt is written.
        Engine.RunFrames(3010);
        Assert.Contains("\"Name\":\"Ann\"", PlayerPrefs.GetString("SaveGame"));
        Assert.False(Logged("Exception"));
        Assert.False(File.Exists("savegame.txt"));

        // keepPrefs keeps PlayerPrefs across the restart, so the second start loads Ann and the
        // failed TS2Tricky record and skips character creation.
        World.Start(Game.MainScene, webPlayer: true, keepPrefs: true);
        Engine.RunFrames(2);
        Assert.Equal("Ann", PlayerManager.Instance.Stats.Name);
        Assert.Equal(MissionState.Failed, PlayerManager.Instance.MissionData.Single(m => m.MissionID == "TS2Tricky").State);
        Assert.False(World.Screen("Create character"));
    }

    [Fact]
    public void FileChannelEncryptsTheSaveGame()
    {
        World.Start("Splash");
        new FileChannel<Game.SaveGame>("secret.txt") { Encrypt = true }.SaveSync(new Game.SaveGame { Name = "Ann" });
        // With Encrypt set, the name does not appear in the file's text.
        Assert.DoesNotContain("Ann", File.ReadAllText("secret.txt"));

        // plainLoaded starts true, so the assertion below passes only if OnCompleted actually
        // reports false.
        bool plainLoaded = true, encryptedLoaded = false;
        FileChannel<Game.SaveGame> plainLoader = new FileChannel<Game.SaveGame>("secret.txt");
        plainLoader.OnCompleted += (sender, status) => plainLoaded = status;
        // A loader without Encrypt fails on the encrypted file, while one with Encrypt reads Ann
        // back.
        plainLoader.LoadSync();
        FileChannel<Game.SaveGame> encryptedLoader = new FileChannel<Game.SaveGame>("secret.txt") { Encrypt = true };
        encryptedLoader.OnCompleted += (sender, status) => encryptedLoaded = status;
        encryptedLoader.LoadSync();
        Assert.False(plainLoaded);
        Assert.True(encryptedLoaded);
        Assert.Equal("Ann", encryptedLoader.Data.Name);
    }
}
