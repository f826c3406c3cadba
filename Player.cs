/*
 * Reads keyboard and mouse each frame and drives the attached SnowboardController, which it
 * exposes statically as SC. Steering axes always go to UpdateMovement; in the end zone, forward
 * input is forced and trick input is skipped. The mouse position relative to the screen centre
 * selects a trick-wheel segment on the HUD. Pressing and releasing Space prepares and performs a
 * jump, and clicks during a jump pick the next trick from the selected segment. Going to a
 * location moves the snowboarder's spawn to the matching scene object.
 */
using UnityEngine;
/// <summary>
/// Player is the representation of avatar in game
/// Manages lots of things in GUI and gets the Snowboard controller and sends inputs to it
/// </summary>
[RequireComponent(typeof(SnowboardController))]
public class Player : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to the last Player to wake. Mission passes it with events and
    /// uses it for race validation.
    /// </summary>
    public static SnowboardController SC;
    Vector3 ScreenCenter;
    Vector2 lastMousePos;
    Vector2 MouseRotation = new Vector2(0, 0);
    Vector2 MouseTrick = new Vector2(0, 0);
    Vector2 MouseTrickMotion = new Vector2(0, 0);
    private Vector3 mLastDir;
    private Vector3 mDir;
    public Vector3 mJumpDir;
    public Vector3 lastMouse = new Vector3(0, 0, 0);
    Vector3 mousePrepareJump;
    Vector3 mouseDoJump;
    bool CursorLocked = false;
    public float RealAngle = 0;
    TrickState currentTrick = TrickState.Indie;
    string trickStr = string.Empty;
    string trickStr2 = string.Empty;
    float halfPi = Mathf.PI * 0.5f;

    #region unity functions
    void Awake()
    {
        SC = this.GetComponent<SnowboardController>();
        if (SC == null)
        {
            Debug.Break();
        }
        // Captured once, so a later change of screen size does not update it.
        ScreenCenter = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);
    }
    // Use this for initialization
    void Start()
    {
        
    }
    
    public void OnGUI()
    {
        GUI.Label(new Rect(10, 50, 300, 30), "Material: " + SC.CurrentGroundMaterial);
    }
    
    // Update is called once per frame
    void Update()
    {

        if (SC != null)
        {
            float horizontal = Input.GetAxis("Horizontal");
            float vertical = Input.GetAxis("Vertical");
            mDir = Input.mousePosition-lastMouse;
            if (RideStateManager.IsInEndZone)
            {
                // In the end zone, vertical input is forced to -1 whatever the player presses.
                vertical = -1;
            }
            SC.UpdateMovement(horizontal, vertical);
            
            // We don't have to do any trick stuff if we are in the end zone
            // so just return if in end Zone
            if (RideStateManager.IsInEndZone)
            {
                return;
            }
            mJumpDir = Input.mousePosition - ScreenCenter;
            // Vector3.Angle gives 0 to 180 from up, so the left half is mirrored into 180 to 360,
            // giving a clockwise angle. A mouse right of centre gives 90 (Right), and one left of
            // centre gives 270 (Left).
            float angle = Vector3.Angle(mJumpDir.normalized, Vector3.up);
            if (mJumpDir.x < 0.0f)
            {
                angle = 360.0f - angle;
            }
            RealAngle = angle;
            // Within 50 pixels of the centre the wheel shows Center whatever the angle; outside
            // that, boundaries go clockwise, with exactly 45 counting as Right.
            if (mJumpDir.magnitude < 50)
            {
                GameHUD.Instance.SetActiveWheel(TrickWheel.Center);
            }

            else if(angle > 315 || angle < 45)
			{
				GameHUD.Instance.SetActiveWheel(TrickWheel.Up);
			}
            else if (angle < 135)
            {
                GameHUD.Instance.SetActiveWheel(TrickWheel.Right);
            }
            else if( angle < 225)
			{
				GameHUD.Instance.SetActiveWheel(TrickWheel.Down);
			}
            else if(angle < 315)
			{
				GameHUD.Instance.SetActiveWheel(TrickWheel.Left);
			}
            
		    if(SC.Jump.IsJumping == true)
		    {
			    SC.Jump.TweakTrick = Input.GetKey(KeyCode.Space);
                if (!CursorLocked)
                {
                    CursorLocked = true;
                }
                // A release resets the trick to Air before any press is handled, so if both happen
                // in one frame the trick chosen by the press wins.
                if (Input.GetMouseButtonUp(0))
                {
                    SC.Jump.NextTrickState = TrickState.Air;
                }
                if (Input.GetMouseButtonDown(0))
                {
                    GameHUD.Instance.WheelVisible = false;
                    if(GameHUD.Instance.currentWheel == TrickWheel.Left)
                    {
                        SC.Jump.NextTrickState = TrickState.Method;
                    }
                    if(GameHUD.Instance.currentWheel == TrickWheel.Up)
                    {
                        SC.Jump.NextTrickState = TrickState.NoseGrab;
                    }
                    if(GameHUD.Instance.currentWheel == TrickWheel.Right)
                    {
                        SC.Jump.NextTrickState = TrickState.Indie;
                    }
                    if(GameHUD.Instance.currentWheel == TrickWheel.Down)
                    {
                        SC.Jump.NextTrickState = TrickState.TailGrab;
                    }
                    if (GameHUD.Instance.currentWheel == TrickWheel.Center)
                    {
                        SC.Jump.NextTrickState = TrickState.Shifty;
                    }
                }
            } else {
                // On the ground, pressing Space prepares a jump, and releasing it jumps only if
                // the state is still Preparing, then shows the trick wheel.
                if (Input.GetKeyDown(KeyCode.Space))
                {
                    SC.PrepareJump();
                    mousePrepareJump = Input.mousePosition;
                }
                if (Input.GetKeyUp(KeyCode.Space))
                {
                    if (SC.Jump.state == JumpState.Preparing)
                    {
                        SC.DoJump();
                        GameHUD.Instance.WheelVisible = true;
                        mouseDoJump = Input.mousePosition;
                    }
                }
            }
            lastMouse = Input.mousePosition;
        }
    }
    #endregion
    
    #region events
    
    public void OnStartScene()
    {
    
    }
    
    public void OnStartMission()
    {
    
    }
    
    public void OnGotoLocation()
    {
        // The spawn object is found by a name equal to SpawnPointID; if none exists, the spawn is
        // left unchanged.
        GameObject spawnPoint = GameObject.Find(RideStateManager.Instance.CurrentPoint.SpawnPointID);
        if(spawnPoint != null)
        {
            SC.SetSpawn(spawnPoint.GetComponent<Spawn>());
        }
    }
    #endregion
}
