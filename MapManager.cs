/*
 * Lazily created singleton holding a fixed list of spawn points, all on Game.MainScene. The
 * constructor builds the list once, and GetPointByID looks a point up by its SpawnPointID.
 * MapPoint is a plain data record of name, unlock state, map position, type, price, scene id and
 * spawn id.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapManager
{
    static MapManager instance;

  
    public List<MapPoint> MapPoints; 

    public MapPoint CurrentMapPoint;
    /// <summary>
    /// Protected, so instances come only through Instance, which builds the points once on first
    /// access.
    /// </summary>
    protected MapManager()  
    {
        MapPoints = new List<MapPoint>();
        LoadMapPoints();
    }

    public static MapManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new MapManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// List.Find returns null when no point has the given SpawnPointID.
    /// </summary>
    public MapPoint GetPointByID(string ID)
    {
        return MapPoints.Find(x => x.SpawnPointID == ID);
    }

    /// <summary>
    /// Appends without clearing, so calling it again on the singleton would duplicate every point.
    /// </summary>
    public void LoadMapPoints()
    {
		string mainMount = Game.MainScene;
        // Positions appear to be normalized map coordinates between 0 and 1.
        MapPoint point = new MapPoint()
                             {
                                    Name = "Top spawn",
                                    Price = 0,
                                    Visible = true,
                                    Unlocked = true,
                                    Type = MapPointType.Lift,
                                    Position = new Vector2(0.5f, 0.9f),
                                    MountainID = mainMount,
                                    SpawnPointID = "TopSpawn"
                             };
       

        MapPoints.Add(point);

        point = new MapPoint()
        {
            Name = "Mountain spawn",
            Price = 0,
            Visible = true,
            Unlocked = true,
            Type = MapPointType.Lift,
            Position = new Vector2(0.3f, 0.6f),
            MountainID = mainMount,
            SpawnPointID = "MountainSpawn"
        };


        MapPoints.Add(point);

        point = new MapPoint()
        {
            Name = "Course Spawn",
            Price = 0,
            Visible = true,
            Unlocked = true,
            Type = MapPointType.Lift,
            Position = new Vector2(0.6f, 0.3f),
            MountainID = mainMount,
            SpawnPointID = "CourseSpawn"
        };
       

        MapPoints.Add(point);

        point = new MapPoint()
        {
            Name = "Jumping course",
            Price = 0,
            Visible = true,
            Unlocked = true,
            Type = MapPointType.Lift,
            Position = new Vector2(0.2f, 0.2f),
            MountainID = mainMount,
            SpawnPointID = "HinderCourseSpawn"
        };
       

        MapPoints.Add(point);


        // The three Hidden-type points share one map position and differ only by spawn id.
        point = new MapPoint()
        {
            Name = "Hidden spawn 3",
            Price = 0,
            Visible = true,
            Unlocked = true,
            Type = MapPointType.Hidden,
            Position = new Vector2(0.15f, 0.2f),
            MountainID = mainMount,
            SpawnPointID = "ChildrenTutorialSpawn3"
        };
       

        MapPoints.Add(point);

        point = new MapPoint()
        {
            Name = "Hidden spawn 1",
            Price = 0,
            Visible = true,
            Unlocked = true,
            Type = MapPointType.Hidden,
            Position = new Vector2(0.15f, 0.2f),
            MountainID = mainMount,
            SpawnPointID = "ChildrenTutorialSpawn1"
        };
        

        MapPoints.Add(point);
        point = new MapPoint()
        {
            Name = "Hidden spawn 2",
            Price = 0,
            Visible = true,
            Unlocked = true,
            Type = MapPointType.Hidden,
            Position = new Vector2(0.15f, 0.2f),
            MountainID = mainMount,
            SpawnPointID = "ChildrenTutorialSpawn2"
        };
        

        MapPoints.Add(point);
    }
}

public class MapPoint
{
    public string Name;

    public bool Unlocked;
    public bool Visible;
    /// <summary>
    /// Both coordinates of every shown point lie between 0 and 1.
    /// </summary>
    public Vector2 Position;
    public float Price;

    public MapPointType Type;

    /// <summary>
    /// Scene name passed to Application.LoadLevel by Loader.
    /// </summary>
    public string MountainID;

    /// <summary>
    /// Lookup key used by GetPointByID.
    /// </summary>
    public string SpawnPointID;
}
