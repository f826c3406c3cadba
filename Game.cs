/*
 * Holds the game's save data and a single Game instance. Start chooses a storage channel for the
 * platform. In the editor it installs fresh PlayerStats; elsewhere it starts an asynchronous load
 * whose completion handler copies the stored stats and mission data into PlayerManager. Save
 * reverses that path: it first submits the current ride score to Kongregate when eligible, then
 * writes PlayerManager's data through the same channel. ReadCookie runs browser-side script that
 * returns a named cookie's value to GetCookieCallback.
 */
using UnityEngine;
using System.Collections.Generic;

public class Game : GameBase 
{

    /// <summary>
    /// Serializable bundle written and read by SaveGameChannel.
    /// </summary>
    public class SaveGame
    {
        public PlayerStats Stats;
        public List<MissionUserData> MissionData;
        public string Name = "-";
        
    }

    SaveGame GameSave = new SaveGame();

    public static Game InstanceGame;

    public static string MainScene = "EasyMountain";

    public IChannel<SaveGame> SaveGameChannel;

    bool ShowDebug = false;

    /// <summary>
    /// base.Awake runs before the singleton check, so even a duplicate that is about to be
    /// destroyed has run the base setup.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        if (InstanceGame != null)
        {
            Destroy(gameObject);
            return;
        }

        InstanceGame = this;
    }
    void Start()
    {
        Name = "Snowboard";

        // Editor and standalone builds both use a text file, while the web player stores the save
        // through the PrefsChannel.
        if (Application.isEditor)
        {
            SaveGameChannel = new FileChannel<SaveGame>("savegame.txt");
            SaveGameChannel.Encrypt = false;
        }
        else if (Application.isWebPlayer)
        {
            SaveGameChannel = new PrefsChannel<SaveGame>("SaveGame");
        }
        else
        {
            SaveGameChannel = new FileChannel<SaveGame>("savegame.txt");
        }
        SaveGameChannel.Encrypt = false;
        SaveGameChannel.OnCompleted += new ChannelEventHandler<SaveGame>(SaveGameChannel_OnCompleted);
        // In the editor, loading is skipped and play starts from empty stats; the completion
        // handler still runs after a Save.
        if (Application.isEditor)
        {
            PlayerManager.Instance.SetStats(new PlayerStats());
        }
        else
        {
            GameBase.StartCoroutine(SaveGameChannel.Load());
        }

        // Load Kongregate
        if (Kongregate.Instance != null)
        {
            Kongregate.Instance.LoadAPI();
        }


    }
    /// <summary>
    /// Recreates the save bundle if it has been nulled, for example by a completed load that
    /// delivered null data.
    /// </summary>
    public void Save()
    {
        if (GameSave == null)
            GameSave = new SaveGame();

        SubmitKongStats();

            GameSave.Stats = PlayerManager.Instance.Stats;
            GameSave.MissionData = PlayerManager.Instance.MissionData;

            GameBase.StartCoroutine(SaveGameChannel.Save(GameSave));
    }

    public void SubmitKongStats()
    {
        // Submits only for a replayable current mission while a Kongregate user id is present. The
        // ride's TotalScore is rounded to the nearest integer, for example 1234.6 becomes 1235.
        if (Kongregate.isKongregate && Kongregate.userId > 0 && RideStateManager.Instance.CurrentMission != null && RideStateManager.Instance.CurrentMission.Replayable == true)
        {
            int value = Mathf.RoundToInt(RideStateManager.Instance.CurrentRide.TotalScore);
            Kongregate.Instance.SubmitStat(RideStateManager.Instance.CurrentMission.Name, value);
        }
    }

    /// <summary>
    /// A false status leaves GameSave and the player's stats unchanged.
    /// </summary>
    void SaveGameChannel_OnCompleted(IChannel<SaveGame> sender, bool status)
    {
        if (status)
        {
            GameSave = sender.Data;
            Debug.Log("loaded complete");
            PlayerManager.Instance.SetStats(GameSave.Stats);
            PlayerManager.Instance.MissionData = GameSave.MissionData;
        }
    }
    void Instance_UserLoggedIn(object sender, System.EventArgs e)
    {
    }
    string Message = "-";

	void Update () 
    {
	    
	}

    public void GetCookieCallback(string value)
    {
        this.Message = value;
        ((CookieChannel<SaveGame>)SaveGameChannel).GetCookieCallback(value);
    }

    void OnGUI()
    {
        if (Kongregate.isKongregate)
            GUI.Label(lblRect, Kongregate.username);
    }

    Rect MainRect = new Rect(50, 50, 400, 500);
    /// <summary>
    /// Anchored 30 pixels above the bottom of the screen, using the screen height when this object
    /// is constructed.
    /// </summary>
    Rect lblRect = new Rect(0, Screen.height - 30, 60, 20);

    /// <summary>
    /// Backslashes are escaped first and then single quotes, so the name can sit inside the
    /// single-quoted script literal. The generated script sends the cookie value, or an empty
    /// string if it is absent, back to this GameObject's GetCookieCallback by name.
    /// </summary>
    void ReadCookie(string name)
    {
        string safeName = name == null ? string.Empty : name.Replace("\\", "\\\\").Replace("'", "\\'");
        string code = "var param='';if (document.cookie.length > 0){c_name='" + safeName +
                    "';c_start = document.cookie.indexOf(c_name + '='); " +
                    "if (c_start != -1) { c_start = c_start + c_name.length + 1; c_end = document.cookie.indexOf(';', c_start); " +
                    "if (c_end == -1){ c_end = document.cookie.length;} param = unescape(document.cookie.substring(c_start, c_end)); }}";
        string unityPlayer = "unityPlayer";
        string thisName = this.name;
        string script = "unityObject.getObjectById('" + unityPlayer + "').SendMessage('" + thisName + "', 'GetCookieCallback', param)";
        code += script;
        Application.ExternalEval(code);
    }
}
