/*
 * Singleton that runs the ride flow: static flags for paused, running, ride-over and game-over,
 * switching between missions and free ride by sending GameEvents, and a fresh RideData on each
 * scene reset. Start reads the current mission and map point; with no mission the game stays
 * paused until FreeRide is called. Update toggles pause on Escape and adds to the ride time. The
 * class also formats jump captions and reads, updates and draws personal and friends' highscores
 * through the HighscoreService singleton, reloading a level's list whenever a save finishes.
 */
using UnityEngine;
using System.Linq;

public class RideStateManager : MonoBehaviour
{
    /// <summary>
    /// These flags are public and static, so their values carry over to a new instance; Awake does
    /// not reset them.
    /// </summary>
    public static bool IsRideOver = false;
    public static bool IsGameRunning;
    public static bool IsGameOver;
    public static bool IsGamePaused;
    public static bool IsInEndZone;
	public static bool IsFreeRide;

    /// <summary>
    /// Set by the first Awake and cleared in Quit so that a later instance can take over.
    /// </summary>
    public static RideStateManager Instance;

    protected GameHUD hud;
    public RideData CurrentRide;
    public MissionData CurrentMission;
    public MapPoint CurrentPoint;

    /// <summary>
    /// Seconds left for a score display; Update counts it down and OnGUI checks it.
    /// </summary>
    private float showScore;
    private string scoreText = string.Empty;
    /// <summary>
    /// Shared by both highscore panels; RenderHighscore resets every field before each box so the
    /// inset from one panel doesn't carry into the next.
    /// </summary>
    Rect hsRect = new Rect(0, 0, 180, 200);

    // Use this for initialization
    public virtual void Awake()
    {
        // A duplicate destroys its GameObject and returns before subscribing, so the highscore
        // handler and the event listener are registered once.
        if (Instance != null)
        {
            Destroy(this.gameObject);
            return;
        }

        Instance = this;

        GameObject go = GameObject.Find("GameHUD");
        if (go != null) hud = go.GetComponent<GameHUD>();

        Singleton<HighscoreService>.Instance.OnHighscoreSaved += Instance_OnHighscoreSaved;

        GameEvents.AddListener(gameObject);
    }

    public virtual void Start()
    {
        // A loader that opened this mountain is done now
        foreach (Loader loader in FindObjectsOfType(typeof(Loader)))
            if (loader.IsLoading) loader.StateManagerInitialized();

        // Grab current state
        CurrentMission = MissionManager.Instance.CurrentMission;
        // MissionManager and MapManager instances must exist by Start, because both are read
        // without null checks.
        CurrentPoint = MapManager.Instance.CurrentMapPoint;

        if (CurrentMission == null)
        {
            // FreeRide not yet selected, disable gameplay (FreeRideMenu will trigger when ready)
            IsGamePaused = true;
        }
        else
        {
            // Mission started; it is not aborted first, as a mission already running would be
            MissionData mission = CurrentMission;
            CurrentMission = null;
            StartMission(mission);
        }
    }

    /// <summary>
    /// Only moves the point and clears the end-zone flag; it doesn't reset the scene, so both
    /// callers here send OnResetScene afterwards.
    /// </summary>
    public void GotoLocation(MapPoint point)
    {
		CurrentPoint = point;
        IsInEndZone = false;
        GameEvents.SendEvent(GameEventType.OnGotoLocation);
    }

    /// <summary>
    /// Order matters: any mission is aborted first, then the location and reset events go out, and
    /// the flags are set last.
    /// </summary>
    public void FreeRide(MapPoint point)
    {
        // Missions and objectives cleared
        if (CurrentMission != null) EndMission();

        // Set point
        GotoLocation(point);

        // Reset/Restart game
        GameEvents.SendEvent(GameEventType.OnResetScene);

        // Set after the reset event was sent, so these values win over whatever a reset handler
        // assigned.
        IsGamePaused = false;
        IsRideOver = false;
        IsGameOver = false;
        IsGameRunning = true;
		IsFreeRide = true;
    }

    public void StartMission(MissionData mission)
    {
        // Clear current mission if any
        if (CurrentMission != null)
        {
            // Sends OnAbortMission and clears MissionManager's mission before the new one is
            // chosen.
            EndMission();
        }

		IsFreeRide = false;
		
        // Select mission
        CurrentMission = mission;

        // Set correct map location
        GotoLocation(mission.Point);

        // Send Mission Event
        GameEvents.SendEvent(GameEventType.OnStartMission);

        // Reset/Restart game
        GameEvents.SendEvent(GameEventType.OnResetScene);

        // Unlike FreeRide, this doesn't assign IsGameRunning, IsRideOver or IsGameOver itself.
        IsGamePaused = false;
    }

    /// <summary>
    /// The abort event goes out before the fields are cleared, so handlers can still read
    /// CurrentMission. MissionManager's copy is cleared as well, so a later Start finds no mission
    /// and pauses.
    /// </summary>
    public void EndMission()
    {
        // Send Post Mission Event
        GameEvents.SendEvent(GameEventType.OnAbortMission);

        CurrentMission = null;
        MissionManager.Instance.CurrentMission = null;
    }

    public void Update()
    {
        // Checked before the paused early return so Escape can also unpause.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            IsGamePaused = !IsGamePaused;
        }

        if (IsGamePaused) return;

        // CurrentRide stays null until the first OnResetScene builds one.
        if (CurrentRide != null)
        {
            CurrentRide.TotalTime += Time.deltaTime;
        }

        if (showScore > 0)
            showScore -= Time.deltaTime;
    }

    /// <summary>
    /// Receiver for the OnHitEndZone event; the flag stays set until GotoLocation clears it.
    /// </summary>
    public void OnHitEndZone(SnowboardController sc)
    {
        IsInEndZone = true;
    }

    public virtual void OnLand(SnowboardController sc)
    {
		
	}
	
    public void OnStartMission()
    {
    }

    public void OnGotoLocation()
    {
    }

    /// <summary>
    /// A scene start is handled as a reset, which builds a fresh RideData.
    /// </summary>
    public virtual void OnStartScene()
    {
        OnResetScene();

        Debug.Log("Base Start scene");
    }

    // Events from globals
    public virtual void OnResetScene()
    {
        IsRideOver = false;
        IsGameOver = false;
        IsGameRunning = true;
        // Each reset replaces the ride, discarding its jumps, time and the trick degradation held
        // in RideData.
        CurrentRide = new RideData(PlayerManager.Instance.Stats);
    }

    public virtual void OnRideOver()
    {
        IsRideOver = true;
    }

    public virtual void OnGameOver()
    {
        IsGameOver = true;
    }

    public virtual void Quit()
    {
        GameEvents.SendEvent(GameEventType.OnQuit);
        // Clearing Instance lets the next Awake register instead of destroying itself.
        Instance = null;
    }

    public void OnGUI()
    {
        if (showScore < 0) return;
    }

    /// <summary>
    /// Builds a jump caption: each named grab on its own line, then the spin as Backside or
    /// Frontside with its degrees.
    /// </summary>
    public static string GetTrickString(JumpData data)
    {
        string trickString = string.Empty;

        foreach (var td in data.Tricks)
        {
            if (td.Trick == TrickState.Indie) trickString += " Indie";
            if (td.Trick == TrickState.Method) trickString += " Method";
            if (td.Trick == TrickState.Rail) trickString += " Rail";
            if (td.Trick == TrickState.Shifty) trickString += " Shifty";
            if (td.Trick == TrickState.TailGrab) trickString += " Tailgrab";
            if (td.Trick == TrickState.NoseGrab) trickString += " Nosegrab";

            // Tricks without a name here, such as Air, still add a newline; only None is skipped.
            if (td.Trick == TrickState.None) continue;

            trickString += "\n";
        }

        // Half turns from x rotation in radians: 3.3 rounds to 1 for Backside 180, and -6.4 rounds
        // to -2 for Frontside 360.
        int halfTurns = Mathf.RoundToInt(data.TotalJumpRotation.x / Mathf.PI);

        if (Mathf.Abs(halfTurns) > 0)
        {
            if (halfTurns > 0)
                trickString += "Backside";
            else
                trickString += "Frontside";

            trickString += " " + (180 * Mathf.Abs(halfTurns));
        }

        return trickString;
    }

    /// <summary>
    /// Runs after any save finishes and reloads that level's highscores in a coroutine started
    /// through GameBase.
    /// </summary>
    private void Instance_OnHighscoreSaved(object sender, HighscoreItem item)
    {
        // Refresh highscoreview
        GameBase.StartCoroutine(Singleton<HighscoreService>.Instance.GetHighscore(item.LevelName));
    }

    /// <summary>
    /// Keeps the best score for a level: it reuses the personal entry, creates one from the user
    /// profile if there is none, and saves even when the score didn't improve.
    /// </summary>
    public void UpdateHighscore(PlayerStats player, string level)
    {
        HighscoreItem highscore = null;

        // The item returned here is used without a null check, so every level passed in needs an
        // entry in the service.
        HighscoreViewItem view = Singleton<HighscoreService>.Instance.GetItemByKey(level);
        if (view.MyHighscore != null)
        {
            highscore = view.MyHighscore;
        }

        // Should not happen, local mode
        if (UserProfile.Item == null) return;

        // Create new if no highscore exists
        if (highscore == null)
        {
            highscore = new HighscoreItem();
            // The new entry is attached to the view before saving, so GetHighscoreText shows it at
            // once.
            view.MyHighscore = highscore;
            highscore.UserID = UserProfile.Item.user.UserID;
            highscore.Username = UserProfile.Item.user.Nickname;
            highscore.LevelName = level;
            highscore.Score = player.Score.ToString();
            highscore.Gamename = GameBase.Name;
        }

        Debug.Log(highscore.Score + " cmp " + player.Score);

        // Compare current and overwrite if higher
        float current = 0f;
        // Scores are stored as strings, and an unparsable stored score is overwritten. A stored
        // 1200 against a new 1500 becomes 1500; against 900 it stays 1200.
        if (float.TryParse(highscore.Score, out current))
        {
            if (current < player.Score)
                highscore.Score = player.Score.ToString();
        }
        else
        {
            highscore.Score = player.Score.ToString();
        }


        GameBase.StartCoroutine(Singleton<HighscoreService>.Instance.SaveHighscore(highscore));
    }

    /// <summary>
    /// Personal best first, then the service's list numbered from 1 in the order given.
    /// </summary>
    public string GetHighscoreText(string level)
    {
        HighscoreViewItem item = Singleton<HighscoreService>.Instance.GetItemByKey(level);
        string text = string.Empty;

        if (item.MyHighscore != null)
        {
            text = "Your best: " + item.MyHighscore.Score + "\n";
        }

        int place = 1;
        foreach (var highscore in item.Highscore)
        {
            text += "\n" + place + ". " + highscore.Score + " " + highscore.Username;
            place++;
        }

        return text;
    }

    public string GetFriendHighscoreText(string level)
    {
        HighscoreViewItem item = Singleton<HighscoreService>.Instance.GetItemByKey(level);
        string text = string.Empty;

        int place = 1;
        foreach (var highscore in item.FriendHighscore)
        {
            text += "\n" + place + ". " + highscore.Score + " " + highscore.Username;
            place++;
        }
        return text;
    }

    /// <summary>
    /// Uses GUI calls, so it must run inside an OnGUI pass. It draws two 180-wide boxes on the
    /// right edge, with the text inset 5 pixels across and 20 down.
    /// </summary>
    public void RenderHighscore(string level)
    {
        string text = GetHighscoreText(level);

        hsRect.x = Screen.width - 200;
        hsRect.y = 10;
        hsRect.width = 180;
        hsRect.height = 200;
        GUI.Box(hsRect, "Highscore");

        hsRect.x += 5;
        hsRect.y += 20;
        hsRect.width -= 10;
        hsRect.height -= 10;
        GUI.Label(hsRect, text);

        text = GetFriendHighscoreText(level);

        hsRect.x = Screen.width - 200;
        hsRect.y = 220;
        hsRect.width = 180;
        hsRect.height = 200;
        GUI.Box(hsRect, "Friends");

        hsRect.x += 5;
        hsRect.y += 20;
        hsRect.width -= 10;
        hsRect.height -= 10;
        GUI.Label(hsRect, text);
    }
}
