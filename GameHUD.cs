/*
 * Holds the shared heads-up display state and drawing. Static RenderGUI draws the last trick's
 * score while showScoreTextTime is positive, plus a box with the mission time or "Free ride" and
 * the ride score. Update counts that timer down each frame. SetActiveWheel swaps the trick wheel
 * texture. Awake keeps one instance and destroys later copies.
 */
using UnityEngine;

[RequireComponent(typeof(DialogManager))]
[RequireComponent(typeof(RideStateManager))]
public class GameHUD : MonoBehaviour
{
    /// <summary>
    /// The text of the score popup; static so that other components, such as CareerDialog, can call
    /// RenderGUI.
    /// </summary>
    static public string TrickString = string.Empty;
    static public string TrickPoints = string.Empty;
    /// <summary>
    /// Seconds the score popup stays visible; Update decrements it until it drops below zero.
    /// </summary>
    static public float showScoreTextTime = 2.0f;

    private RideStateManager rideState;
    private DialogManager dialogManager;
    private HighscoreDialog hsDialog;
    public GUIText ScoreText;
    public GUIText PlayerText;
    public GUITexture Icon1;
    public GUITexture Icon2;
    public GUITexture Icon3;

    public static GameHUD Instance;
    private Gauge jumpGauge;
    private Gauge speedGauge;
    private Gauge rotationGauge;

    public TrickWheel currentWheel;
    public GUITexture GUIWheel;
    private Texture2D CurrentWheel;
    public Texture2D WheelCenter;
    public Texture2D WheelUp;
    public Texture2D WheelRight;
    public Texture2D WheelDown;
    public Texture2D WheelLeft;

    public bool WheelVisible = true;

    private void Awake()
    {
        // A second copy is destroyed before it registers, and the return keeps it from overwriting
        // Instance.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        rideState = GetComponent<RideStateManager>();
        dialogManager = GetComponent<DialogManager>();
        // Awake dereferences GUIWheel, so it must be assigned.
        GUIWheel.enabled = true;
    }

    static public void RenderGUI(Rect hudRect, Rect scoreRect, RideData rd, MissionData md)
    {
        if (showScoreTextTime > 0 && !string.IsNullOrEmpty(TrickString))
        {
            // The scoreRect passed in is replaced by a 300x100 box near the bottom centre; the
            // description label sits 30 px lower, under the box title.
            scoreRect = new Rect(Screen.width * 0.5f - 100, Screen.height - 120, 300, 100);
            GUI.Box(scoreRect, "Score " + TrickPoints + " points", "Trick");
            scoreRect.y += 30;
            scoreRect.height -= 30;
            GUI.Label(scoreRect, TrickString, "TrickDescription");
        }

        if (rd != null)
        {
            string Text = string.Empty;
            if (md != null)
            {
                // The countdown clamps at zero, e.g. TimeLimit 60 with TotalTime 75.4 gives
                // round(-15.4) = -15, which shows as 0. Without a limit, the elapsed time is shown
                // rounded.
                if (md.TimeLimit > 0)
                {
                    Text = "Time " + Mathf.Max(Mathf.RoundToInt(md.TimeLimit - rd.TotalTime), 0);
                }
                else
                {
                    Text = "Time " + Mathf.RoundToInt(rd.TotalTime);
                }
            }
            else
            {
                Text = "Free ride";
            }
            Text += "\nScore " + rd.TotalScore;
			
            GUI.Box(hudRect, Text, "HUD");
        }
    }

    private void Update()
    {
        // Decrementing stops once the value is below zero, e.g. 0.2 minus a delta of 0.5 leaves
        // -0.3.
        if (showScoreTextTime >= 0.0f)
        {
            showScoreTextTime -= Time.deltaTime;
        }
        if (!RideStateManager.IsGameRunning)
        {
            return;
        }
    }

    public void SetActiveWheel(TrickWheel wheel)
    {
        // The texture changes only on a different wheel; a value outside the five cases is still
        // recorded but leaves the texture as it was.
        if (wheel != currentWheel)
        {
            currentWheel = wheel;
            if (wheel == TrickWheel.Center)
            {
                GUIWheel.texture = WheelCenter;
            }
            else if (wheel == TrickWheel.Up)
            {
                GUIWheel.texture = WheelUp;
            }
            else if (wheel == TrickWheel.Right)
            {
                GUIWheel.texture = WheelRight;
            }
            else if (wheel == TrickWheel.Down)
            {
                GUIWheel.texture = WheelDown;
            }
            else if (wheel == TrickWheel.Left)
            {
                GUIWheel.texture = WheelLeft;
            }
        }
    }
}
