/*
 * Keeps the player's persistent data in a lazily created singleton: the stats object and one
 * progress record per mission ID. SetStats installs the stats, prepares their tricks and hands
 * them to the snowboarder found by the "Player" tag; if none is found, it only logs a message.
 * Progress records are created on demand and can be reset in place. Trick and skill stat classes
 * turn a progress value into speeds and multipliers.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 
/// Manager for keeping track of user created/dependand data
/// Includes the stats and missions
/// 
/// </summary>
public class PlayerManager
{
    static PlayerManager instance;
    
    public PlayerStats Stats { get; private set; }
    
    public GameObject RiderPrefab;
    public SnowboardController Snowboarder;
    
    public List<MissionUserData> MissionData;
    
    public static PlayerManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PlayerManager();
            }
            return instance;
        }
    }
    
    public void InitializeGameObject()
    {
        Snowboarder = GetPlayerSnowboarder();
        if (Snowboarder != null)
        {
            Snowboarder.Stats = this.Stats;
        } else
        {
            Debug.Log("Snowboarder couldn't be found in the scene");
        }
    }
    
    /// <summary>
    /// Get-or-create: never returns null, and repeated calls with one ID return the same record,
    /// which MissionManager stores in its missions.
    /// </summary>
    public MissionUserData GetMissionDataByID(string ID)
    {

        if (MissionData == null)
        {
            MissionData = new List<MissionUserData>();
        }

        MissionUserData userData = MissionData.Find(x => x.MissionID == ID);
        if (userData == null)
        {
            userData = new MissionUserData();
            userData.MissionID = ID;
            MissionData.Add(userData);
        }
        
        return userData;
    }
    
    public SnowboardController GetPlayerSnowboarder()
    {
        GameObject go = GameObject.FindGameObjectWithTag("Player");
        if (go != null)
        {
            return go.GetComponent<SnowboardController>();
        }
        return null;
    }
    
    /// <summary>
    /// Tricks are set up before the stats are handed to the snowboarder.
    /// </summary>
    public void SetStats(PlayerStats stats)
    {
        this.Stats = stats;
        this.Stats.SetupTricks();
        InitializeGameObject();

    }

    /// <summary>
    /// Resets the existing records in place, so missions that hold them see the reset.
    /// </summary>
    internal void ResetMissions()
    {
        if (MissionData == null)
        {
            MissionData = new List<MissionUserData>();
        }

        foreach (MissionUserData data in this.MissionData)
        {
            data.BestScore = 0;
            data.Completed = false;
            data.State = MissionState.New;
        }
    }
}
#region Stats classes and enumerations
public class TrickStats
{
    public TrickState State;
    public string animationName;
    public string animationNameTweak;
    
    public float Progress = 0.01f; // How bad/good the trick is done
    public float InverseProgress = 1.0f;
    
    // These are all caculuated based on progress
    public float TrickSpeed = 0.3f;
    public float ScoreMultiplier = 1.0f;
    public float TweakSpeed = 0.1f;

    public string Caption = "Default";
    
    // These are low and high limits for calcs, used like this
    // ScoreMultiplier = ScoreLowLimit + ((ScoreHighLimit - ScoreLowLimit) * Progress)
    public float ScoreLowLimit = 0.5f;
    public float ScoreHighLimit = 2.0f;

    
    public TrickStats()
    {

    }

    /// <summary>
    /// Clamps only above 1. At a progress of 0.5 with the default limits, TrickSpeed is 0.3,
    /// TweakSpeed 0.2 and ScoreMultiplier 1.25; both speeds fall as progress rises.
    /// </summary>
    public float SetProgress(float progress)
    {
        if (progress > 1.0f) 
        {
            progress = 1.0f;
        }
        Progress = progress;
        InverseProgress = 1.0f - Progress;
        TrickSpeed = Mathf.Lerp(0.4f, 0.2f, progress);
        TweakSpeed = Mathf.Lerp(0.3f, 0.1f, progress);
        ScoreMultiplier = Mathf.Lerp(ScoreLowLimit, ScoreHighLimit, progress);
        
        return Progress;
    }
}

public class SkillStats
{
    public SkillType type;
    public float Progress = 0;
    public float ProgressInverse = 1.0f;
    public float Value;
    public float LowLimit = 1.0f;
    public float HighLimit = 2.0f;
    
    public string Caption;
    
    /// <summary>
    /// With the default limits, a progress of 0.25 gives a Value of 1.25.
    /// </summary>
    public float SetProgress(float progress)
    {
        if (progress > 1.0f)
        {
            progress = 1.0f;
        }
        Progress = progress;
        ProgressInverse = 1.0f - Progress;
        Value = Mathf.Lerp(LowLimit, HighLimit, Progress);
        return Progress;
    }
}

#endregion
