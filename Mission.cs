/*
 * Runs the active mission from its start to its grading. It registers its game object with
 * GameEvents and checks the time limit every frame. When the end zone is reached, or after a
 * landed jump, it grades each task against the ride's recorded jumps and score. A first successful
 * completion awards experience, money and trick experience and saves; a failure records the state
 * and the best score. Any ending starts a three-second countdown that pauses the game and marks it
 * over. Race missions load their course on start, are validated each frame, and unload their
 * course on abort.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Mission controller class
/// Mission is current active mission that can be either trick attack or race
/// 
/// </summary>

public class Mission : DialogManager
{
    private RideStateManager rideState;
    public MissionData currentMission;
    /// <summary>
    /// Seconds left before the game is paused and marked over, where 0 means no countdown is
    /// running. It is set to 3 when a mission or a free ride ends, and a failed after-jump check
    /// clears it again.
    /// </summary>
    private float EndZoneTimeout = 0;
    private float MaxTimeout;
    
    void Awake()
    {
        GameEvents.AddListener(this.gameObject);
    }
    
    void Start()
    {
        rideState = RideStateManager.Instance;
    }
    
    void Update()
    {
        if (currentMission != null && currentMission.Ongoing)
        {
            // A TimeLimit of 0 means no limit. Past the limit, the end-zone event is sent;
            // OnHitEndZone then grades the mission and sets Ongoing to false, which keeps this
            // from repeating.
            if (currentMission.TimeLimit > 0 && rideState.CurrentRide.TotalTime > currentMission.TimeLimit)
            {
                TextViewer.CreateGUIFadeText("Time out...");
                GameEvents.SendEvent(GameEventType.OnHitEndZone, Player.SC);
            }
        }
        // At 60 frames per second the 3-second countdown lasts about 180 frames, and race
        // validation is skipped while it runs.
        if (EndZoneTimeout > 0)
        {
            EndZoneTimeout -= Time.deltaTime;
            if (EndZoneTimeout <= 0)
            {
                RideStateManager.IsGamePaused = true;
                RideStateManager.IsGameOver = true;
            }
        } else if (currentMission != null && currentMission.Ongoing && currentMission.Type == MissionType.Race)
        {
            CourseManager.CurrentCourse.ValidateAgainst(Player.SC);
        }
    }
    
    /// <summary>
    /// Grades all tasks and records the result. With onlyEndIfSuccessful true, as after each
    /// landing, a failure clears the countdown and restores Ongoing so the ride continues. It
    /// changes currentMission directly, which both callers also pass in as missionData.
    /// </summary>
    void EvaluateMission(MissionData missionData, bool onlyEndIfSuccessful)
    {
        EndZoneTimeout = 3;
        currentMission.Ongoing = false;
        bool success = true;
        // The limit must be beaten strictly: with a TimeLimit of 80, a ride of 79.9 seconds passes
        // and one of 80 fails.
        success &= (rideState.CurrentRide.TotalTime < missionData.TimeLimit || missionData.TimeLimit == 0);
        foreach (MissionTask task in missionData.Tasks)
        {
            print("Task " + task.Tips + " type:" +task.Type);
            // Each task is reset first because the air-time and trick checks only ever set
            // Completed, so an earlier Completed cannot carry over. A task whose Type matches none
            // of the checks below stays Failed.
            task.State = TaskState.Failed;
            if (task.Type == TaskType.Course)
            {
                EvaluateCourseTask(task);
            }
            if (task.Type == TaskType.Score)
            {
                EvaluateScoreTask(task);
            }
            if (task.Type == TaskType.Trick)
            {
                EvaluateTrickTask(task);
            }
            if (task.Type == TaskType.JumpAirTime)
            {
                EvaluateJumpAirTimeTask(task);
            }
            if (task.Type == TaskType.Spin)
            {
                EvaluateSpinTask(task);
            }
            if (task.Type == TaskType.TotalAirTime)
            {
                EvaluateTotalAirTimeTask(task);
            }
            success &= (task.State == TaskState.Completed);
        }

        if (!success && onlyEndIfSuccessful)
        {
            EndZoneTimeout = 0;
            currentMission.Ongoing = true;
            return;
        }

        if (success)
        {
            // Rewards come only once: a mission already marked Completed earns nothing more and
            // keeps its stored best score.
            if (!missionData.UserData.Completed)
            {
                PlayerManager.Instance.Stats.AddExperience(missionData.Experience);
                PlayerManager.Instance.Stats.Money += missionData.Money;
                // Only tricks with positive experience from this ride are credited.
                foreach (DictionaryEntry de in rideState.CurrentRide.trickExperience)
                {
                    RideExperience re = (RideExperience)de.Value;
                    if (re.Experience > 0)
                    {
                        Debug.Log(re.Trick + " - " + re.Experience);
                        PlayerManager.Instance.Stats.AddTrickExperience(re.Trick, re.Experience);
                    }
                }
                missionData.UserData.BestScore = rideState.CurrentRide.TotalScore;
                missionData.UserData.State = MissionState.Completed;
                missionData.UserData.Completed = true;
                if (Game.InstanceGame != null)
                {
                    Game.InstanceGame.Save();
                }
            }
        }
        else
        {
            if (!missionData.UserData.Completed)
            {
                missionData.UserData.BestScore = Mathf.Max(missionData.UserData.BestScore, rideState.CurrentRide.TotalScore);
                missionData.UserData.State = MissionState.Failed;
                if (GameBase.Instance != null)
                {
                    Game.InstanceGame.Save();
                }
            }
        }
    }

    /// <summary>
    /// Every gate must be Taken, and a course without gates counts as completed.
    /// </summary>
    void EvaluateCourseTask(MissionTask task)
    {
        Course course = CourseManager.CurrentCourse;
        bool success = true;
        foreach (Gate gate in course.Gates)
        {
            success &= gate.Taken;
        }
        if (success)
        {
            task.State = TaskState.Completed;
        }
        else
        {
            task.State = TaskState.Failed;
        }
    }
    
    /// <summary>
    /// Jumps of 0.4 and 0.7 seconds sum to 1.1, which meets a Value1 of 1.0.
    /// </summary>
    void EvaluateTotalAirTimeTask(MissionTask task)
    {
        float totalAirTime = 0;
        foreach (JumpData jumpData in rideState.CurrentRide.AllJumps)
        {
            totalAirTime += jumpData.TotalAirTime;
        }
        if (totalAirTime >= task.Value1)
        {
            task.State = TaskState.Completed;
        }
    }

    /// <summary>
    /// One jump is enough: with a Value1 of 0.5, jumps of 0.3 and 0.6 complete the task.
    /// </summary>
    void EvaluateJumpAirTimeTask(MissionTask task)
    {
        foreach (JumpData jumpData in rideState.CurrentRide.AllJumps)
        {
            if (jumpData.TotalAirTime >= task.Value1)
            {
                task.State = TaskState.Completed;
            }
        }
    }

    /// <summary>
    /// A Value1 of 0 accepts Trick1 at any duration; otherwise its TotalTime must exceed Value1 in
    /// at least one jump.
    /// </summary>
    void EvaluateTrickTask(MissionTask task)
    {
        foreach (JumpData jumpData in rideState.CurrentRide.AllJumps)
        {
            foreach (TrickData td in jumpData.Tricks)
            {
                if (td.Trick == task.Trick1)
                {
                    if (task.Value1 == 0 || td.TotalTime > task.Value1)
                    {
                        task.State = TaskState.Completed;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The value must match Value1 exactly as a float. With BValue1 true the sign is dropped, so an
    /// N180 of -1 or 1 matches a Value1 of 1; without it only 1 matches.
    /// </summary>
    void EvaluateSpinTask(MissionTask task)
    {
        print(task.Tips);
        task.State = TaskState.Failed;
        foreach (JumpData jumpData in rideState.CurrentRide.AllJumps)
        {
            float value = 0;
            
            if (task.BValue1)
            {
                // that is use absolute value for spin rotation
                value = Mathf.Abs(jumpData.N180);
            } else
            {
                value = jumpData.N180;
            }
            if (value == task.Value1)
            {
                task.State = TaskState.Completed;
            }
        }
    }
    
    /// <summary>
    /// The score must be strictly greater: a TotalScore of exactly 1000 fails a Value1 of 1000.
    /// </summary>
    void EvaluateScoreTask(MissionTask task)
    {
        if (rideState.CurrentRide.TotalScore > task.Value1)
        {
            task.State = TaskState.Completed;
        }
        else
        {
            task.State = TaskState.Failed;
        }
    }
    
    public void EvaluateRide(RideData ride)
    {
        EndZoneTimeout = 3;
    }
    
    #region events
    
    public void OnHitEndZone(SnowboardController sc)
    {
        if (currentMission != null && currentMission.Ongoing)
        {
            EvaluateMission(this.currentMission, false);
        } else
        {
            EvaluateRide(RideStateManager.Instance.CurrentRide);
        }
    }
    
    public void OnJump(SnowboardController sc)
    {
    }
    
    public void OnLand(SnowboardController sc)
    {
        JumpData jd = sc.Jump.CurrentJump;
        // Landings on a rail are neither recorded nor scored.
        if (sc.IsOnRail)
        {
            return;
        }
        rideState.CurrentRide.AllJumps.Add(jd);
        rideState.CurrentRide.CalculateJumpScore(jd);
        rideState.CurrentRide.CalculateExperience(jd);
        rideState.CurrentRide.TotalScore += jd.Score;
        string str = RideStateManager.GetTrickString(jd);
        if (jd.PerfectLanding)
        {
            str += "\nPerfect landing!";
        }
        // LastScore only ever rises here. With a LastScore of 200, a jump scoring 150 gives
        // nothing, while a jump scoring 300 adds a boost, raises the multiplier and sets LastScore
        // to 300.
        if (rideState.CurrentRide.LastScore < jd.Score)
        {
            sc.NumBoosts++;
            rideState.CurrentRide.CurrentBoostMultiplier++;
            sc.UseBoost();
            rideState.CurrentRide.LastScore = jd.Score;
        }
        GameHUD.TrickString = str;
        GameHUD.TrickPoints = jd.Score.ToString();
        GameHUD.showScoreTextTime = 3;
        if (currentMission != null && currentMission.EvaluateAfterJump)
        {
            EvaluateMission(this.currentMission, true);
        }
    }
    #endregion
    
    public void SetupRaceMission(MissionData mission)
    {
        foreach (MissionTask task in mission.Tasks)
        {
            if (task.Type == TaskType.Course)
            {
                CourseManager.instance.LoadCourse(task.SValue1);
            }
        }
    }

    public void UnloadRaceMission(MissionData mission)
    {
        CourseManager.instance.UnloadCourse();
    }

    public void OnStartMission()
    {
        // The mission taken from RideStateManager must not be null. Race courses are loaded before
        // Ongoing turns on the per-frame checks.
        currentMission = RideStateManager.Instance.CurrentMission;
        if (currentMission.Type == MissionType.Race)
        {
            SetupRaceMission(currentMission);
        }
        currentMission.Ongoing = true;
    }
    public void OnAbortMission()
    {
        // Needs a mission started by OnStartMission; clearing it at the end stops the mission
        // checks in Update.
        currentMission.Ongoing = false;
        if (currentMission.Type == MissionType.Race)
        {
            UnloadRaceMission(currentMission);
        }
        currentMission = null;
    }

    public void OnGotoLocation()
    {
    }
    
    public virtual void OnStartScene()
    {
    }
    
    public virtual void OnResetScene()
    {
    }
    
    public virtual void OnRideOver()
    {
    }
    
    public virtual void OnGameOver()
    {
    }

}
