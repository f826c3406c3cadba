/*
 * Draws the career screens with Unity's immediate-mode GUI on every OnGUI pass. Until the player
 * has stats it shows only a character-creation form. Once stats exist and the game is paused, it
 * shows a three-tab toolbar that switches between player skills, a clickable map of drop points
 * and mission views. The shared HUD is drawn on each pass while the paused menu was not shown on
 * the previous pass. Layout rects are built once in Start from the screen size, and the map height
 * is scaled from the Map texture so that point positions line up with it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 168 // variable declared but not used.
#pragma warning disable 219 // variable assigned but not used.
#pragma warning disable 414 // private field assigned but not used.

public class CareerDialog : MonoBehaviour
{
    /// <summary>
    /// Area of the character-creation form, 300 wide and centred horizontally 100 px from the top.
    /// </summary>
    Rect CharcterWizard;
    Rect RectPlayerScreen;
    Rect RectPlayerMenu;
    Rect MapRect;
    Rect MainRect;
    Rect ToolbarRect;
    Rect ContentRect;

    GUIStyle MapStyle;
    /// <summary>
    /// Ratio of MapWidth to the texture width; MapHeight keeps the texture's aspect, e.g. a
    /// 1200x800 texture gives scale 0.5 and height 400. Both stay 0 when Map is unassigned.
    /// </summary>
    float MapScale;
    float MapWidth = 600;
    float MapHeight;

    string[] MenuItems = { "Player", "Map", "Missions" };
    string[] MenuItemsMission = { "Player", "Map", "Current Mission" };

    public GUISkin skin;

    Rect scoreRect = new Rect(Screen.width * 0.5f - 100, Screen.height - 200, 300, 100);
    Rect hudRect = new Rect(0, 0, 150, 60);

    bool ViewMap;
    bool ViewPlayerMenu;
    /// <summary>
    /// Selected tab: 0 player, 1 map, 2 missions.
    /// </summary>
    int toolbarInt = 0;
    /// <summary>
    /// True while the paused menu was drawn on the previous pass; used to detect the first pass
    /// after pausing and to hide the HUD while the menu is open.
    /// </summary>
    bool WasVisible;

    public Texture2D Map;

    public Texture2D Icon_Lift;
    public Texture2D Icon_Scooter;
    public Texture2D Icon_Helicopter;
    public Texture2D Icon_Store;

    Rect closeRect = new Rect(0, 0, 20, 20);
    /// <summary>
    /// When set, the map tab shows this point's details instead of the point buttons; the close
    /// button clears it.
    /// </summary>
    public MapPoint SelectedPoint;

    int Sex;
    string Name = string.Empty;
    string[] SexOptions = { "Male", "Female" };

    public static bool Visible = true;

    public void Awake()
    {
        // Keeps the career UI object alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    public void Start()
    {
        CharcterWizard = new Rect(Screen.width * 0.5f - 150, 100, 300, 200);
        RectPlayerScreen = new Rect(2f, 100, 190, 400);
        RectPlayerMenu = new Rect(0, 100, 295, 600);
        ToolbarRect = new Rect(5, 55, Screen.width - 10, 30);
        // Fills the space under the toolbar, e.g. on a 1024x768 screen: width 994, height
        // 768-30-30-5-105 = 598. ContentRect is then inset 5 px at the sides, 25 at the top and 5
        // at the bottom, giving a height of 568.
        MainRect = new Rect(15, 110, Screen.width - 30, Screen.height - 30 - ToolbarRect.height - 5 - 105);
        ContentRect = new Rect(MainRect.x + 5, MainRect.y + 25, MainRect.width - 10, MainRect.height - 30);

        // Without a Map texture the scaling is skipped, and MapStyle stays null.
        if (Map != null)
        {
            MapScale = MapWidth / Map.width;
            MapHeight = Map.height * MapScale;
            MapRect = new Rect(200, 100, MapWidth, MapHeight);

            MapStyle = new GUIStyle();
            MapStyle.stretchHeight = true;
            MapStyle.stretchWidth = true;
            MapStyle.normal.background = Map;
        }
    }

    public void OnGUI()
    {
        if (skin != null)
        {
            GUI.skin = skin;
        }
        if (!WasVisible)
        {
            // Drawn before the stats check, so the HUD also appears behind the creation form.
            GameHUD.RenderGUI(hudRect, scoreRect, RideStateManager.Instance.CurrentRide, RideStateManager.Instance.CurrentMission);
        }

        // While no stats exist, only the creation form is drawn, and the return skips the whole
        // menu.
        if (PlayerManager.Instance.Stats == null)
        {
            CreateCharacter(CharcterWizard);
            return;
        }

        // Unpaused means the menu is closed; resetting WasVisible makes the next pause count as a
        // fresh opening and lets the HUD draw again.
        if (!RideStateManager.IsGamePaused)
        {
            WasVisible = false;
            return;
        }

        bool hasMission = RideStateManager.Instance.CurrentMission != null;

        // Only on the first pass after pausing does an active mission force the mission tab; after
        // that the user's tab choice is kept.
        if (!WasVisible)
        {
            //Show the mission screen if mission was starting
            if (RideStateManager.Instance.CurrentMission != null)
            {
                toolbarInt = 2;
            }
            WasVisible = true;
        }

        // Both label sets have three entries, so toolbarInt stays a valid index when a mission
        // starts or ends.
        if (hasMission)
        {
            toolbarInt = GUI.Toolbar(ToolbarRect, toolbarInt, MenuItemsMission);
        }
        else
        {
            toolbarInt = GUI.Toolbar(ToolbarRect, toolbarInt, MenuItems);
        }

        RenderBox(MainRect);

        if (toolbarInt == 0)
        {
            PlayerScreen(MainRect, PlayerManager.Instance.Stats);
        }
        else if (toolbarInt == 1)
        {
            RenderMap(MainRect, PlayerManager.Instance.Stats);
        }
        else if (toolbarInt == 2)
        {
            // The third tab shows the active mission's details, or the list of current missions
            // when none is running.
            if (hasMission)
            {
                MissionDialog.Render(MainRect, RideStateManager.Instance.CurrentMission, RideStateManager.Instance.CurrentRide, PlayerManager.Instance.Stats);
            }
            else
            {
                MissionDialog.RenderCurrentMissions(MainRect, PlayerManager.Instance.Stats);
            }
        }
    }

    /// <summary>
    /// Draws the detail panel for one map point inside rect: a close button in the top-right corner
    /// that clears SelectedPoint so the next pass shows the map again, a free-ride button, and one
    /// row per mission starting at the point's spawn ID.
    /// </summary>
    public void ViewPoint(Rect rect, MapPoint point, PlayerStats stats)
    {
        GUI.Box(rect, point.Name);
        closeRect.x = rect.x + rect.width - 25;
        closeRect.y = rect.y + 5;

        if (GUI.Button(closeRect, string.Empty, "Close"))
        {
            SelectedPoint = null;
        }


        GUILayout.BeginArea(rect);
        GUIContent content = new GUIContent();
        content.text = point.Name;
        content.image = GetPointTypeIcon(point.Type);
        GUILayout.Label(content, "Header1");

        GUIContent freeRideButtonContant = new GUIContent();
        freeRideButtonContant.tooltip = "Click to go to this drop point";

        // The price is shown only when positive, e.g. Price 50 gives "Free ride $50"; zero or
        // negative gives plain "Free ride".
        if (point.Price > 0)
        {
            freeRideButtonContant.text = "Free ride $" + point.Price;
        }
        else
        {
            freeRideButtonContant.text = "Free ride";
        }
        if (GUILayout.Button(freeRideButtonContant))
        {
            RideStateManager.Instance.FreeRide(point);
        }

        List<MissionData> missionsByStart = MissionManager.Instance.GetMissionByDropPoint(point.SpawnPointID);
        foreach (MissionData mission in missionsByStart)
        {
            MissionDialog.RenderMissionRow(mission);
        }

        GUILayout.EndArea();
    }

    /// <summary>
    /// The map texture is stretched over ContentRect through MapStyle. Point buttons are placed
    /// from rect's origin with Position scaled by the map size, e.g. Position (0.5, 0.25) with a
    /// 600x400 map and rect at (15,110) puts a 100x20 button at (315, 210).
    /// </summary>
    public void RenderMap(Rect rect, PlayerStats stats)
    {
        GUI.Label(ContentRect, string.Empty, MapStyle);
        if (SelectedPoint != null)
        {
            ViewPoint(ContentRect, SelectedPoint, stats);
        }
        else
        {
            float x = rect.x;
            float y = rect.y;

            foreach (MapPoint point in MapManager.Instance.MapPoints)
            {
                // Points that are not visible or are of the Hidden type get no button.
                if (point.Visible && point.Type != MapPointType.Hidden)
                {
                    Rect pointRect = new Rect(x + point.Position.x * MapWidth, y + point.Position.y * MapHeight, 100, 20);
                    GUIContent content = new GUIContent();
                    content.text = point.Name;
                    content.image = GetPointTypeIcon(point.Type);
                    if (GUI.Button(pointRect, content, "MapLabel"))
                    {
                        SelectedPoint = point;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows the name, money, experience and spendable points, then skill rows in the left half and
    /// trick rows in the right half. Each RenderSkill result is written back with SetProgress, and
    /// several skills copy another's progress instead of getting their own row.
    /// </summary>
    public void PlayerScreen(Rect rect, PlayerStats stats)
    {
        RenderBox(rect);

        GUI.BeginGroup(rect);

        Rect RectGeneral = new Rect(10, 10, rect.width, 80);

        GUI.BeginGroup(RectGeneral);
        // Computed once per pass and passed to every row, e.g. Experience 120 with SpentExperience
        // 100 gives 20.
        float PointsToSpend = stats.Experience - stats.SpentExperience;
        GUILayout.Label(stats.Name, "Header1");
        GUILayout.Label("Money: " + stats.Money + ", Experience " + stats.Experience + ", To spend " + PointsToSpend);
        GUI.EndGroup();

        // Both columns start 80 px below the top of the player group.
        float RectGeneralBottom = RectGeneral.height;
        GUI.BeginGroup(new Rect(5, RectGeneralBottom, rect.width * 0.5f, 300));
        // RectGeneral is reused as a row cursor. y is reset to 0 because coordinates inside a
        // group are relative, so 25 px rows with a 5 px gap sit at y 0, 30, 60 and so on.
        RectGeneral.y = 0;
        RectGeneral.height = 25;
        GUI.Label(RectGeneral, "Stats", "Header2");
        RectGeneral.y += RectGeneral.height + 5;
        stats.AccelerationSkill.SetProgress(stats.RenderSkill(RectGeneral, stats.AccelerationSkill.Caption, stats.AccelerationSkill.Progress, 5, PointsToSpend));
        RectGeneral.y += RectGeneral.height + 5;

        RectGeneral.height = 25;
        stats.SpeedSkill.SetProgress(stats.RenderSkill(RectGeneral, stats.SpeedSkill.Caption, stats.SpeedSkill.Progress, 5, PointsToSpend));
        RectGeneral.y += RectGeneral.height + 5;

        RectGeneral.height = 25;
        stats.TurnSkill.SetProgress(stats.RenderSkill(RectGeneral, stats.TurnSkill.Caption, stats.TurnSkill.Progress, 5, PointsToSpend));
        RectGeneral.y += RectGeneral.height + 5;

        RectGeneral.height = 25;
        stats.JumpLoadTimeSkill.SetProgress(stats.RenderSkill(RectGeneral, stats.JumpLoadTimeSkill.Caption, stats.JumpLoadTimeSkill.Progress, 5, PointsToSpend));
        // Jump height has no row of its own; it follows jump load time.
        stats.JumpHeightSkill.SetProgress(stats.JumpLoadTimeSkill.Progress);
        RectGeneral.y += RectGeneral.height + 5;

        RectGeneral.height = 25;
        stats.SpinSkill.SetProgress(stats.RenderSkill(RectGeneral, stats.SpinSkill.Caption, stats.SpinSkill.Progress, 5, PointsToSpend));
        // The three spin-related skills all follow the Spin row's progress.
        stats.MaxPrepareSpinSkill.SetProgress(stats.SpinSkill.Progress);
        stats.MaxSpinSkill.SetProgress(stats.SpinSkill.Progress);
        stats.PrepareSpinSkill.SetProgress(stats.SpinSkill.Progress);
        RectGeneral.y += RectGeneral.height + 5;
        GUI.EndGroup();


        GUI.BeginGroup(new Rect(5 + rect.width * 0.5f, RectGeneralBottom, rect.width * 0.5f, 300));
        RectGeneral.y = 0;
        RectGeneral.height = 25;
        GUI.Label(RectGeneral, "Tricks", "Header2");
        RectGeneral.y += RectGeneral.height + 5;
        foreach (TrickStats trick in stats.Tricks)
        {
            RectGeneral.height = 25;
            stats.RenderTrick(RectGeneral, trick.Caption, trick.Progress, 5, PointsToSpend);
            RectGeneral.y += RectGeneral.height + 5;
        }
        RectGeneral.height = 200;
        GUI.EndGroup();

        GUI.EndGroup();
    }

    /// <summary>
    /// Draws a box 10 px larger on every side than rect, e.g. (15,110,994,598) becomes
    /// (5,100,1014,618).
    /// </summary>
    public static void RenderBox(Rect rect, string text)
    {
        Rect RectOuter = new Rect(rect.x - 10, rect.y - 10, rect.width + 20, rect.height + 20);
        GUI.Box(RectOuter, text);
    }

    public static void RenderBox(Rect rect)
    {
        RenderBox(rect, string.Empty);
    }

    /// <summary>
    /// The nickname is kept in the Name field between passes, because TextField returns the edited
    /// text on every pass.
    /// </summary>
    public void CreateCharacter(Rect rect)
    {
        RenderBox(rect);

        GUILayout.BeginArea(rect);
        GUILayout.BeginVertical();

        GUILayout.Label("Welcome", "Header1");
        GUILayout.Label("First you need to create a new character.");

        GUILayout.Space(10);
        GUILayout.Label("Enter a nickname");
        Name = GUILayout.TextField(Name);

        GUILayout.Space(40);

        if (GUILayout.Button("Create character"))
        {
            CreateCharacter(Name, Sex);
        }
        GUILayout.EndVertical();
        GUILayout.EndArea();
    }

    /// <summary>
    /// Replaces the player's stats with a fresh PlayerStats, then writes the name and sex onto
    /// PlayerManager's Stats. The name is not checked, so an empty nickname is accepted.
    /// </summary>
    public void CreateCharacter(string name, int sex)
    {
        PlayerManager.Instance.SetStats(new PlayerStats());
        PlayerManager.Instance.Stats.Name = name;
        PlayerManager.Instance.Stats.Sex = sex;
    }

    /// <summary>
    /// Icons exist for four point types; any other type, including Hidden, gets null, and the
    /// button then shows text only.
    /// </summary>
    Texture2D GetPointTypeIcon(MapPointType type)
    {
        if (type == MapPointType.Lift)
        {
            return Icon_Lift;
        }
        else if (type == MapPointType.Scooter)
        {
            return Icon_Scooter;
        }
        else if (type == MapPointType.Helicopter)
        {
            return Icon_Helicopter;
        }
        else if (type == MapPointType.Store)
        {
            return Icon_Store;
        }

        return null;
    }
}
