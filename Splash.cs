/*
 * Shows a full-screen loading texture with a percentage box, then switches to the main scene once
 * it can be loaded and at least one second has passed.
 */
using UnityEngine;

public class Splash : MonoBehaviour
{
    public Texture2D LoadingBackground;
    private Rect MainRect;

    private GUISkin gSkin;

    /// <summary>
    /// Counted down in Update, so a scene that streams in at once still waits for this to drop
    /// below zero.
    /// </summary>
    private float minSplashTime = 1f;

    // Use this for initialization
    void Start()
    {
        // A 200 by 60 box centred horizontally, 100 pixels from the top.
        MainRect = new Rect(Screen.width * .5f - 100, 100, 200, 60);
    }

    // Update is called once per frame
    void Update()
    {
        minSplashTime -= Time.deltaTime;

        if (Application.CanStreamedLevelBeLoaded(Game.MainScene) && minSplashTime < 0)

        {
            Application.LoadLevel(Game.MainScene);
        }

    }

    public void OnGUI()
    {
        if (gSkin != null)
        {
            GUI.skin = gSkin;
        }

        GUIStyle style = new GUIStyle();
        style.normal.background = LoadingBackground;
        GUI.Label(new Rect(0, 0, Screen.width, Screen.height), string.Empty, style);
        // Stream progress runs from 0 to 1 and is rounded to a whole percent, so 0.456 shows 46%.
        int percent = Mathf.RoundToInt(Application.GetStreamProgressForLevel(Game.MainScene) * 100);
        GUI.Box(MainRect, "Loading " + percent + "%");

    }

}
