/*
 * Persistent loader that survives scene changes and streams in the mountain scene of a chosen map
 * point. LoadMission or LoadFreeRide records the point and sets IsLoading. Update then calls
 * LoadLevel once the level can be streamed, and reports progress while it loads.
 * StateManagerInitialized ends the load and destroys the loader, so the next Instance access
 * builds a new one.
 */
using UnityEngine;

public class Loader : MonoBehaviour
{
    private static int LoaderCount = 0;

    Rect loadingRect;

    private static Loader instance = null;

    /// <summary>
    /// Lazily creates a GameObject named Loader1, Loader2 and so on. A destroyed instance compares
    /// equal to null in Unity, which is why a fresh one is made after StateManagerInitialized.
    /// </summary>
    public static Loader Instance
    {
        get
        {
            if (instance == null)
            {
                LoaderCount++;
                GameObject newObj = new GameObject("Loader" + LoaderCount);
                newObj.AddComponent<Loader>();
                instance = newObj.GetComponent<Loader>();
            }
            return instance;
        }
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        loadingRect = new Rect(Screen.width * 0.5f - 100, Screen.height * 0.5f - 10, 200, 20);
    }

    public bool IsLoading = false;
    public MissionData CurrentMission = null;
    public MapPoint CurrentPoint = null;

    public string CurrentMountain = null;

    /// <summary>
    /// Only records state; the actual scene load starts in the next Update.
    /// </summary>
    public void LoadMission(MissionData mission, MapPoint point)
    {
        CurrentMission = mission;
        CurrentPoint = point;
        IsLoading = true;
    }
    public void LoadFreeRide(MapPoint point)
    {
        CurrentMission = null;
		CurrentPoint = point;
        IsLoading = true;
    }

    public void StateManagerInitialized()
    {
        IsLoading = false;
        Destroy(gameObject);
    }

    string Progress;

    void Update()
    {
        // Retries LoadLevel every frame that no level is loading, until the mountain's stream
        // becomes loadable.
        if (IsLoading && !Application.isLoadingLevel)
        {
            if (Application.CanStreamedLevelBeLoaded(CurrentPoint.MountainID))
            {
                Application.LoadLevel(CurrentPoint.MountainID);
            }
        }
        else if (IsLoading)
        {
            // The stream progress fraction becomes a percentage string, for example 0.45 becomes
            // "45%".
            Progress = Application.GetStreamProgressForLevel(CurrentPoint.MountainID) * 100 + "%";
            if (Application.loadedLevelName == CurrentPoint.MountainID)
            {
            }
        }
    }

    void OnGUI()
    {
        if(Application.isLoadingLevel)
        {
            GUI.Box(loadingRect, "Loading");
            GUI.Label(loadingRect, Progress);
        }
    }

}
