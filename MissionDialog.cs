/*
 * Immediate-mode GUI for missions. It draws the mission list, split into available and completed,
 * and the in-ride pause and game-over panel. The panel shows the current mission's tasks, trick
 * experience and buttons that resume, restart, retry or end the mission through RideStateManager
 * and GameEvents. Every method is static and draws inside GUILayout areas, so the Begin and End
 * calls must stay paired within the same OnGUI pass. All scroll views share one scroll position.
 */
using UnityEngine;
using System.Collections;

public class MissionDialog
{
	/// <summary>
	/// Shared by the mission list and the pause screen, so scrolling one also moves the other.
	/// </summary>
	private static Vector2 scrollPos = new Vector2();

	public MissionDialog ()
	{
	}
    /// <summary>
    /// Completed missions get the OK icon, New ones get " - New" appended, and any other state gets
    /// the fail icon. The button is greyed out only for a completed, non-replayable mission.
    /// </summary>
    public static void RenderMissionRow(MissionData mission)
    {
        var content = new GUIContent();
        content.text = mission.Name + "\n" + mission.Description;
        content.tooltip = mission.Description;
        if (mission.UserData.State == MissionState.Completed)
        {
            content.image = IconFactory.Instance.Icon_OK;
            
        }
        else if (mission.UserData.State == MissionState.New)
        {
            content.text += " - New";
        }
        else
        {
            content.image = IconFactory.Instance.Icon_Fail;
        }

        

        if (mission.UserData.State == MissionState.Completed && !mission.Replayable)
        {
            GUI.enabled = false;
        }
            if (GUILayout.Button(content))
            {
                RideStateManager.Instance.StartMission(mission);
            }
            // GUI.enabled is global GUI state, so it is restored here; otherwise every later
            // control in the frame would stay disabled.
            GUI.enabled = true;
        
    }
    public static void RenderCurrentMissions(Rect mainRect, PlayerStats stats)
    {
        GUILayout.BeginArea(mainRect);

        scrollPos = GUILayout.BeginScrollView(scrollPos);

        GUILayout.Label("Available Missions");
        // The mission query runs twice, once per section; each pass keeps one side of the
        // Completed test, so every mission appears exactly once.
        foreach (var mission in MissionManager.Instance.GetMissionsByStats(stats))
        {
            if (mission.UserData.State != MissionState.Completed)
            {
                RenderMissionRow(mission);
            }
        }

        GUILayout.Label("Completed Missions");
        foreach (var mission in MissionManager.Instance.GetMissionsByStats(stats))
        {
            if (mission.UserData.State == MissionState.Completed)
            {
                RenderMissionRow(mission);
            }
        }

        GUILayout.EndScrollView();
        GUILayout.EndArea();
    }


    /// <summary>
    /// A null mission draws nothing, which avoids dereferencing it in the pause screen.
    /// </summary>
    public static void Render(Rect mainRect, MissionData mission, RideData ride, PlayerStats stats)
    {
        if (mission == null)
        {
            return;
        }

        RenderPauseScreen(mainRect, mission, ride, stats);
    }

    /// <summary>
    /// Same task list and buttons as the game-over part of RenderPauseScreen, but without the
    /// scroll view or experience box.
    /// </summary>
    private static void RenderGameOverScreen(Rect mainRect, MissionData mission, RideData ride, PlayerStats stats)
    {
        GUILayout.BeginArea(mainRect);

        GUILayout.Label(mission.Name, "Header1");

        if (mission.UserData.State == MissionState.Completed)
        {
            GUILayout.Label("You won!");
            
        }
        else
        {
            GUILayout.Label("You lose...");
        }

        foreach (var task in mission.Tasks)
        {
            var content = new GUIContent();
            content.text = task.Caption;

            if (task.State == TaskState.Completed)
            {
                content.image = IconFactory.Instance.Icon_OK;
            }
            else
            {
                content.image = IconFactory.Instance.Icon_Fail;
            }

            GUILayout.Label(content);
        }

        if (mission.UserData.State != MissionState.Completed)
        {
            if (GUILayout.Button("Try again"))
            {
                RideStateManager.Instance.StartMission(RideStateManager.Instance.CurrentMission);
            }
        }

        if (GUILayout.Button("Continue"))
        {
            RideStateManager.Instance.EndMission();
        }

        GUILayout.EndArea();
    }

	/// <summary>
	/// Rows start at y=25, because the caption rect moves down by its height plus 5 before each
	/// draw, giving 25, 50, 75 and so on. The xp value sits 5 pixels to the right of the 100-pixel
	/// caption.
	/// </summary>
	public static void RenderExperienceSummary (Rect mainRect, MissionData mission, RideData ride, PlayerStats stats)
	{
		GUILayout.BeginArea(mainRect);
		

		Rect captionRect = new Rect(5, 0, 100, 20);

		foreach (System.Collections.DictionaryEntry entry in ride.trickExperience)
		{
			RideExperience trickExperience = (RideExperience)entry.Value;
			
			if (trickExperience.Experience > 0)
			{
				captionRect.y += captionRect.height + 5;
				
				Rect expRect = new Rect(captionRect.x + captionRect.width + 5, captionRect.y, 150, captionRect.height);

				GUI.Label(captionRect, trickExperience.Caption);

				// Rounding can reach 0; for example, 0.4 xp passes the >0 check above, so its
				// caption is drawn without an xp label.
				float experience = Mathf.RoundToInt(trickExperience.Experience);
				if (experience > 0)
					GUI.Label(expRect, "+" + experience + " xp");
			}
		}

		GUILayout.EndArea();
	}

    /// <summary>
    /// The header text comes from RideStateManager's current mission, while the tasks and result
    /// use the mission argument. Layout example for a 600×400 rect: tasks box (5,100,285,310),
    /// experience box (315,100,285,310), buttons (390,0,200,90). The nested areas are positioned
    /// relative to the enclosing area.
    /// </summary>
    private static void RenderPauseScreen(Rect mainRect, MissionData mission, RideData ride, PlayerStats stats)
    {
        GUILayout.BeginArea(mainRect);

        scrollPos = GUILayout.BeginScrollView(scrollPos);

        MissionData currentMission = RideStateManager.Instance.CurrentMission;
        GUILayout.Label(currentMission.Name, "Header1");
        GUILayout.Label(currentMission.Description);

        if (RideStateManager.IsGameOver)
        {
            if (mission.UserData.State == MissionState.Completed)
            {
                GUILayout.Label("You won! Experience + " + mission.Experience + " Money $    + " + mission.Money);
            }
            else
            {
                GUILayout.Label("You failed!");
            }
        }

        float tasksHeigth = mainRect.height - 90;

        float half = mainRect.width * 0.5f;

        Rect bottomRect = new Rect(mainRect.width - 210, 0, 200, 90);

        Rect tasksBox = new Rect(5, 100, mainRect.width * 0.5f - 15, tasksHeigth);
        Rect experienceBox = new Rect(mainRect.width * 0.5f + 15, 100, mainRect.width * 0.5f - 15, tasksHeigth);

		CareerDialog.RenderBox(tasksBox, "Tasks");

		// Tasks
		GUILayout.BeginArea(tasksBox);
		{
            // Leaves room below the box caption drawn by CareerDialog.RenderBox.
            GUILayout.Space(16);
			foreach (var task in mission.Tasks)
			{
				var content = new GUIContent();
				content.text = task.Caption;
				
				if (task.State == TaskState.Completed)
				{
					content.image = IconFactory.Instance.Icon_OK;
				}
				else
				{
					content.image = IconFactory.Instance.Icon_Fail;
				}
				
				GUILayout.Label(content);
			}
		}
		GUILayout.EndArea();


		CareerDialog.RenderBox(experienceBox, "Trick experience");

        // Experience
		RenderExperienceSummary(experienceBox, mission, ride, stats);




		GUILayout.BeginArea(bottomRect);
		{
			
			// After game over, only Continue and, for an unfinished mission, Try again are
			// offered. During a pause, the resume, restart and end options appear instead.
			if (RideStateManager.IsGameOver)
			{
				if (mission.UserData.State != MissionState.Completed)
				{
					if (GUILayout.Button("Try again"))
					{
						RideStateManager.Instance.StartMission(RideStateManager.Instance.CurrentMission);
					}
				}
			
				if (GUILayout.Button("Continue"))
				{
					RideStateManager.Instance.EndMission();
				}
			}
			else
			{
				if (GUILayout.Button("Resume (ESC)"))
				{
					RideStateManager.IsGamePaused = false;
				}

				if (GUILayout.Button("Restart"))
				{
					// Restart broadcasts a scene reset and keeps the game paused, so the reset
					// scene waits until the player resumes.
					GameEvents.SendEvent(GameEventType.OnResetScene, null);
					RideStateManager.IsGamePaused = true;
				}

				if (GUILayout.Button("End mission"))
				{
					RideStateManager.Instance.EndMission();
				}
			}
		}
         // Closes the button area first, then the scroll view and outer area, in reverse order of
         // opening.
         GUILayout.EndArea();

        GUILayout.EndScrollView();
		GUILayout.EndArea();
    }

}
