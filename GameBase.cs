/*
 * Persistent MonoBehaviour singleton that anchors the game. The first instance to wake records
 * platform flags, registers with GameEvents, and seeds Config.Item with its host and config URLs
 * before any config load. It also serves as a static coroutine runner, so code that is not a
 * MonoBehaviour, such as Config, can start coroutines through it. It exposes the config URL and
 * the current camera position statically, and OnApplicationQuit clears the static reference.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameBase : MonoBehaviour
{
    public static GameBase Instance { get { return instance; } }


    public static bool Initialized = false;
    public static string StartupParams = "";
    public static bool IsWebPlayer = false;
    public static bool IsDebug = false;
    public static bool IsEditor = false;
    public static string Name = "Debug";

    private static GameBase instance;

    public string HostURL = "http://localhost/LIRPortal";

    public string BaseConfigURL = "http://localhost/LIRPortal/gamedata.aspx" ;

    public void OnApplicationQuit()
    {
        Debug.Log("Game Instance OnApplicationQuit");
        instance = null;
    }

    public virtual void Awake()
    {

        // Later instances return early here and are left alive, so only the first one is stored
        // and configured.
        if (instance != null)
        {
            return;
        }

        instance = this;

        DontDestroyOnLoad(this.gameObject);



        Debug.Log("Game Instance Awake");
        IsWebPlayer = Application.isWebPlayer;
        IsDebug = Debug.isDebugBuild;
        IsEditor = Application.isEditor;

        GameEvents.AddListener(this.gameObject);

        // Both base URLs start out as the config URL, and a successful Config load later replaces
        // the whole ConfigItem.
        Config.Item.BaseGetURL = BaseConfigURL;
        Config.Item.BasePostURL = BaseConfigURL;

        Config.Item.HostURL = HostURL;

    }

    public static string ConfigURL
    {
        get
        {
            return Instance.BaseConfigURL;
        }
        set
        {
            Instance.BaseConfigURL = value;
        }
    }

    /// <summary>
    /// Hides MonoBehaviour.StartCoroutine and needs Instance, which Awake sets.
    /// </summary>
    public static new Coroutine StartCoroutine(IEnumerator routine)
    {
        return ((MonoBehaviour)Instance).StartCoroutine(routine);
    }

    public static Vector3 EyePosition
    {
        get
        {
            // Camera.current can be null outside rendering, and in that case the origin is
            // returned.
            if (CurrentCamera != null)
                return CurrentCamera.transform.position;
            else
                return Vector3.zero;
        }
    }

    public static Camera CurrentCamera
    {
        get
        {
            return Camera.current;
        }
    }

    public static void Log(string message)
    {
        Debug.Log(message);
    }
}
