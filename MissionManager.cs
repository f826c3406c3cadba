/*
 * Builds a fixed catalogue of missions once, when the lazily created singleton is first reached
 * through Instance. The constructor adds the tutorial series, one intermediate tutorial and then
 * the course missions. Each one goes through CreateBaseMission, which links player progress and a
 * map spawn point and appends the mission to Missions. Later lookups filter that list by drop
 * point, hidden map points, ID or player experience, and the drop-point and hidden results are
 * cached. Construction calls PlayerManager.Instance and MapManager.Instance, so both must be
 * usable before first access.
 */
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Manager for all missions in the game
/// Missions are predefined like Trick Attack or racing
/// </summary>
public class MissionManager
{
    static MissionManager instance;
    /// <summary>
    /// Maps a drop point ID to its mission list. Each list is filled on the first query for that ID
    /// and never rebuilt, so later changes to Missions do not show in cached lists.
    /// </summary>
    Hashtable missionCache = new Hashtable();
    List<MissionData> hiddenMissions;
    public MissionData CurrentMission = null;
    
    public List<MissionData> Missions;
    /// <summary>
    /// Protected, so outside code reaches the single instance through Instance.
    /// </summary>
    protected MissionManager()
    {
        Missions = new List<MissionData>();
        
        CreateTutorialMissions1();
        
        float Exp = 100;
        MissionData data;
        string spawnID = "ChildrenTutorialSpawn1";
        data = CreateBaseMission("Intermediate Tutorial 1", "Make an indy, method and score over 100 points", "Tutorial2_10", spawnID, Exp, Exp);
        data.Tasks.Add(new MissionTask()
        {
            Caption = "Indie grab",
            Type = TaskType.Trick,
            Trick1 = TrickState.Indie
        });
        data.Tasks.Add(new MissionTask()
        {
            Caption = "Method grab",
            Type = TaskType.Trick,
            Trick1 = TrickState.Method
        });
        // Type is not set, so this task keeps TaskType's default value, and EvaluateMission grades
        // it by whatever that value selects.
        data.Tasks.Add(new MissionTask()
        {
            Caption = "Score 100 points",
            Value1 = 100
        });
        // Overrides the cap of 100 that CreateBaseMission took from Exp; GetMissionsByStats offers
        // a hidden mission only once the player's experience reaches this cap.
        data.ExperienceCap = 1000;
        
        CreateMissions();
    }
    public static MissionManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new MissionManager();
            }
            return instance;
        }
    }
    
    /// <summary>
    /// Missions are grouped by spawn ID, and each change of spawnID applies to the missions after
    /// it. Names such as "Tricky 1" repeat, but the mission IDs differ, and those IDs key player
    /// progress.
    /// </summary>
    void CreateMissions()
    {
        float Exp = 100;
        float ExpCap = 1000;
        MissionData data;
        string spawnID = "CourseSpawn";
        data = CreateBaseMission("Tricky 1", "Score more than 1000 points", "Course1", spawnID, Exp, ExpCap);
        data.Tasks.Add(new MissionTask()
        {
            Caption = "Score 1000 points",
            Value1 = 1000,
        });
        data.Replayable = false;
        data.TimeLimit = 80;
        
        data = CreateBaseMission("Tricky 2", "Score more than 3000 points", "Course2Tricky", spawnID, Exp, ExpCap);
        data.Tasks.Add(new MissionTask()
        {
            Caption = "Score 3000 points",
            Value1 = 3000,
        });
        data.Replayable = true;
        data.TimeLimit = 80;
        
        data = CreateBaseMission("Course 1", "Go through all the gates in the given time and beat the score", "Course3Race", spawnID, Exp, ExpCap);
        // Turns this into a 60-second race with a gates task; the score task added next means both
        // tasks must pass.
        SetupCourseMission(data, 60f, "Course3");
        data.Tasks.Add(new MissionTask()
        {
            Caption = "Score 1000 points",
            Value1 = 1000,
        });
        data.Replayable = true;
        
        spawnID = "HinderCourseSpawn";

        data = CreateBaseMission("Jump course", "Go through all the gates in the given time and beat the score", "Hinder1Race", spawnID, Exp, ExpCap);
        SetupCourseMission(data, 60f, "Course2");
        data.Tasks.Add(new MissionTask()
        {
            Caption = "Score 1000 points",
            Value1 = 1000,
        });
        data.Replayable = true;
        
        spawnID = "MountainSpawn";
        data = CreateBaseMission("Tricky 1", "Score more than 1000 points", "Ms1", spawnID, Exp, ExpCap);
        data.Tasks.Add(new MissionTask()
        {
            Caption = "Score 1000 points",
            Value1 = 1000,
        });
        data.Replayable = false;
        data.TimeLimit = 60;
        data = CreateBaseMission("Tricky 2", "Score more than 3000 points", "Ms2Tricky", spawnID, Exp, ExpCap);
        data.Tasks.Add(new MissionTask()
        {
            Caption = "Score 3000 points",
            Value1 = 3000,
        });
        data.Replayable = true;
        data.TimeLimit = 60;
        
        spawnID = "TopSpawn";
        data = CreateBaseMission("Tricky 1", "Score more than 1000 points", "TS1", spawnID, Exp, ExpCap);
        data.Tasks.Add(new MissionTask()
        {
            Caption = "Score 1000 points",
            Value1 = 1000,
        });
        data.Replayable = false;
        data.TimeLimit = 60;
        data = CreateBaseMission("Tricky 2", "Score more than 3000 points", "TS2Tricky", spawnID, Exp, ExpCap);
        data.Tasks.Add(new MissionTask()
        {
            Caption = "Score 3000 points",
            Value1 = 3000,
        });
        data.Replayable = true;
        data.TimeLimit = 60;
        data = CreateBaseMission("Course 1", "Go through all the gates in the given time and beat the score", "TSRace", spawnID, Exp, ExpCap);
        SetupCourseMission(data, 60f, "Course1");
        data.Tasks.Add(new MissionTask()
        {
            Caption = "Score 1000 points",
            Value1 = 1000,
        });
        data.Replayable = true;
    
    }
    
    public void CrreateScoreMission(string title, string description, string spawn, float scoreToBeat, float timeLimit)
    {
        
    }
    
    /// <summary>
    /// Experience caps climb through the series: 0 for Tutorial1, 10 for Tutorial2, 20 and 30 for
    /// the two spin tutorials, 40 for Tutorial5 to 9, then 90 for Tutorial10 and 110 for the
    /// graduation, whose rewards are 20 and 40.
    /// </summary>
    void CreateTutorialMissions1()
    {
        float Exp = 10;
        float ExpCap = 0;
        MissionData data;
        string spawnID = "ChildrenTutorialSpawn1";
        
        data = CreateBaseMission("Tutorial1", "Learn turning and jumping", "Tutorial1", spawnID, Exp, 0);
        data.Tasks.Add(new MissionTask()
        {
            Caption = "Get at least half a second air time in a single jump",
            Type = TaskType.JumpAirTime,
            Value1 = 0.5f
        });
        data = CreateBaseMission("Tutorial2", "Get to the bottom within the time limit", "Tutorial2", spawnID, Exp, Exp);
        data.Tasks.Add(new MissionTask()
        {
            Caption = "Get at least a second air time in a single jump",
            Type = TaskType.JumpAirTime,
            Value1 = 0.5f
        });
        data.TimeLimit = 60;
        
        ExpCap = Exp * 2;
        data = CreateBaseMission("Tutorial3", "Start spinning", "Tutorial3", spawnID, Exp, ExpCap);
        // BValue1 makes the spin check ignore direction, so a spin value of 1 or -1 both pass.
        data.Tasks.Add(new MissionTask()
        {
            Caption = "Do a 180 spin",
            Type = TaskType.Spin,
            Value1 = 1.0f,
            BValue1 = true,
            Tips = "Sam",
        });
        
        ExpCap += Exp;
        data = CreateBaseMission("Tutorial4", "Now spin backside 180 degrees", "Tutorial4", spawnID, Exp, ExpCap);
        // Without BValue1 the spin value must be exactly 1, so direction matters here.
        data.Tasks.Add(new MissionTask()
        {
            Caption = "Do a backside 180 spin",
            Type = TaskType.Spin,
            Value1 = 1.0f,
        });
        
        ExpCap += Exp;
        data = CreateBaseMission("Tutorial5", "Do a shifty trick", "Tutorial5", spawnID, Exp, ExpCap);
        data.Tasks.Add(new MissionTask()
        {
            Caption = "Do a shifty trick",
            Type = TaskType.Trick,
            Trick1 = TrickState.Shifty
        });
        
        data = CreateBaseMission("Tutorial6", "Do indy grab", "Tutorial6", spawnID, Exp, ExpCap);
        data.Tasks.Add(new MissionTask()
        {
            Caption = "Do a indy grab",
            Type = TaskType.Trick,
            Trick1 = TrickState.Indie
        });
        
        data = CreateBaseMission("Tutorial7", "Do a tail grab", "Tutorial7", spawnID, Exp, ExpCap);
        data.Tasks.Add(new MissionTask()
        {
            Caption = "Do a tail grab",
            Type = TaskType.Trick,
            Trick1 = TrickState.TailGrab
        });
        
        data = CreateBaseMission("Tutorial8", "Do a nose grab", "Tutorial8", spawnID, Exp, ExpCap);
        data.Tasks.Add(new MissionTask()
        {
            Caption = "Do a nose grab",
            Type = TaskType.Trick,
            Trick1 = TrickState.NoseGrab
        });
        
        data = CreateBaseMission("Tutorial9", "Do a method grab", "Tutorial9", spawnID, Exp, ExpCap);
        data.Tasks.Add(new MissionTask()
        {
            Caption = "Do a method grab",
            Type = TaskType.Trick,
            Trick1 = TrickState.Method
        });
        
        ExpCap += Exp * 5f;
        data = CreateBaseMission("Tutorial10", "Score at least 300 points", "Tutorial10", "ChildrenTutorialSpawn2", Exp * 2, ExpCap);
        data.Tasks.Add(new MissionTask()
        {
            Caption = "Score 300 points",
            Value1 = 300
        });
        
        ExpCap += Exp * 2f;
        data = CreateBaseMission("Tutorial graduation", "Go through all the gates and score over 800 points", "Tutorial11", "ChildrenTutorialSpawn3", Exp * 4, ExpCap);
        SetupCourseMission(data, 60, "TurorialCourse1");
        data.Tasks.Add(new MissionTask()
        {
            Caption = "Score 800 points",
            Value1 = 800
        });
    }
    
    /// <summary>
    /// Every mission starts as a TrickAttack and is appended to Missions here, so callers only
    /// adjust the returned object. UserData comes from PlayerManager by mission ID and is created
    /// if missing, so missions sharing an ID would share progress. The spawn point is looked up by
    /// ID in MapManager.
    /// </summary>
    public MissionData CreateBaseMission(string name, string description, string missionID, string spawnID, float experience, float expCap)
    {
        MissionData data = new MissionData();
        data.ID = missionID;
        data.Experience = experience;
        data.ExperienceCap = expCap;
        data.UserData = PlayerManager.Instance.GetMissionDataByID(data.ID);
        data.Point = MapManager.Instance.GetPointByID(spawnID);
        data.Name = name;
        data.Description = description;
        data.Type = MissionType.TrickAttack;
        
        Missions.Add(data);
        return data;
    }
    
    /// <summary>
    /// Sets the race type and time limit and adds a Course task whose SValue1 Mission uses to load
    /// the course.
    /// </summary>
    public MissionData SetupCourseMission(MissionData data, float timeLimit, string courseID)
    {
        data.Type = MissionType.Race;
        data.TimeLimit = timeLimit;
        data.Tasks.Add(new MissionTask()
        {
            Caption = "Go through the gates",
            Type = TaskType.Course,
            SValue1 = courseID
        });        
        return data;
    }
    
    /// <summary>
    /// Returns the cached list itself, so a caller that changes it affects later calls; an unknown
    /// ID caches an empty list.
    /// </summary>
    public List<MissionData> GetMissionByDropPoint(string ID)
    {
        List<MissionData> list = (List<MissionData>)missionCache[ID];
        if (list != null)
        {
            return list;
        }
        list = new List<MissionData>();
        missionCache[ID] = list;
        foreach (MissionData md in Missions)
        {
            if (md.Point.SpawnPointID == ID)
            {
                list.Add(md);
            }
        }
        return list;
    }
    
    public List<MissionData> GetHiddenMissions()
    {
        // Built once, only from missions whose point is Hidden; missions without a point are
        // skipped.
        if (hiddenMissions == null)
        {
            hiddenMissions = new List<MissionData>();
            foreach (MissionData md in Missions)
            {
                if (md.Point != null && md.Point.Type == MapPointType.Hidden)
                {
                    hiddenMissions.Add(md);
                }
            }
        }
        return hiddenMissions;
    }
    
    public MissionData GetMissionByID(string ID)
    {
        // Returns the first mission with this ID, or null if there is none.
        return Missions.Find(x => x.ID == ID);
    }

    /// <summary>
    /// Offers hidden missions whose cap the player's experience reaches: with 100 experience, a
    /// mission capped at 100 is included and one capped at 1000 is not.
    /// </summary>
    internal List<MissionData> GetMissionsByStats(PlayerStats stats)
    {
        List<MissionData> list = new List<MissionData>();
        foreach (MissionData md in this.GetHiddenMissions())
        {
            if (stats.Experience >= md.ExperienceCap)
            {
                list.Add(md);
            }
        }
        return list;
    }    
}
#region Data classes


/// <summary>
/// Per-player progress for one mission ID. PlayerManager creates it, and the same object is held as
/// MissionData.UserData.
/// </summary>
public class MissionUserData
{
    public string MissionID = string.Empty;
    public int Stars = 0;
    public bool Completed = false;
    public float BestScore = 0;
    public MissionState State = MissionState.New;
}

/// <summary>
/// General task slots whose meaning depends on Type. Mission reads Value1 as a score, air-time,
/// spin or trick-duration threshold, Trick1 as the trick, BValue1 to drop spin direction and
/// SValue1 as the course ID.
/// </summary>
public class MissionTask
{
    public string Caption;
    public string Tips;
    public TaskType Type;
    /// <summary>
    /// Overwritten on each evaluation, starting from Failed.
    /// </summary>
    public TaskState State = TaskState.Pending;
    
    public float Value1;
    public float Value2;
    public float Value3;
    
    public TrickState Trick1;
    public TrickState Trick2;
    public TrickState Trick3;
    
    public bool BValue1;
    public bool BValue2;
    public bool BValue3;
    
    public string SValue1;
    public string SValue2;
    public string SValue3;
}

public class MissionData
{
    public MapPoint Point;
    public bool Ongoing = false;
    /// <summary>
    /// Player experience needed before GetMissionsByStats offers this mission.
    /// </summary>
    public float ExperienceCap;
    public string ID;
    public MissionUserData UserData;
    public MissionType Type;
    public bool Replayable = false;
    /// <summary>
    /// 0 means no time limit.
    /// </summary>
    public float TimeLimit = 0;
    public string Name;
    public string Description;
    public float Experience = 10;
    public float ExcellenceExperience = 5;
    public float Star3Score;
    public float Star4Score;
    public float Star5Score;
    public float Money = 10;
    /// <summary>
    /// When true, Mission grades the mission after every landing and ends it as soon as it
    /// succeeds.
    /// </summary>
    public bool EvaluateAfterJump = false;
    public string GoalName = string.Empty;
    public List<MissionTask> Tasks = new List<MissionTask>();
}
#endregion
