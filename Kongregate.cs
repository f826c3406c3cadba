/*
 * Persistent singleton that bridges the game to Kongregate's JavaScript API in the hosting page.
 * LoadAPI asks the page to initialize the API using this object's name. The page then calls
 * OnKongregateAPILoaded, which fills the static user fields and registers a login listener that
 * later calls OnKongregateUserSignedIn. Both callbacks receive a pipe-separated user ID, username
 * and auth token.
 */
using UnityEngine;
using System;

public class Kongregate : MonoBehaviour
{

    public string GameObjectName;
    public static Kongregate Instance;
    public static bool isKongregate = false;
    public static Int64 userId = 0;
    public static string username = "Guest";
    public static string gameAuthToken = "";

    void Awake()
    {
        // Duplicate objects are destroyed, so GameObjectName, which the page uses for its
        // callbacks, names the surviving object.
        if (Instance != null)
        {
            Destroy(this.gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(this.gameObject);
        GameObjectName = name;
    }

    public void LoadAPI()
    {
        // The typeof guard makes this do nothing when the support script is absent, and the static
        // fields then keep their guest defaults.
        Application.ExternalEval(
            "if(typeof(kongregateUnitySupport) != 'undefined'){ " +
            "kongregateUnitySupport.initAPI('" + GameObjectName + "', 'OnKongregateAPILoaded');" +
            "};"
        );
    }

    public void OnKongregateAPILoaded(string userInfoString)
    {
        isKongregate = true;
        // For "42|name|tok", userId becomes 42, username becomes name and gameAuthToken becomes
        // tok; a string with fewer than three parts throws.
        var parameters = userInfoString.Split("|"[0]);
        userId = int.Parse(parameters[0]);
        username = parameters[1];
        gameAuthToken = parameters[2];
        AddLoginEventListener();
    }

    public void SubmitStat(string name, int value)
    {
        Application.ExternalCall("kongregate.stats.submit", name, value);
    }

    public void OnKongregateUserSignedIn(string userInfoString)
    {
        var parameters = userInfoString.Split("|"[0]);
        userId = int.Parse(parameters[0]);
        username = parameters[1];
        gameAuthToken = parameters[2];
    }

    public void AddLoginEventListener()
    {

        Application.ExternalEval(
            "kongregate.services.addEventListener('login', function(){" +
                "   var services = kongregate.services;" +
                "   var params=[services.getUserId(), services.getUsername(), services.getGameAuthToken()].join('|');" +
                "   kongregateUnitySupport.getUnityObject().SendMessage('" + GameObjectName + "', 'OnKongregateUserSignedIn', params);" +
            "});");
    }
}
