/*
 * Drives a snowboarder's legacy Animation component from the controller's jump and ride state and
 * from the player's input axes. Start finds the board, spine and foot bones. It configures each
 * clip through setupSimple and derives the jump's takeoff and landing times from clip lengths.
 * Each frame, Update reads the axes, picks a head look target, and runs exactly one handler,
 * checked in this order: lost control, landing, falling, jumping, riding. LateUpdate then pins the
 * feet to the board. The fields x, y and TweakTrick are written in Update and read by the
 * handlers, so the handlers rely on Update having run first that frame.
 */
using UnityEngine;

public class SnowboardAnimations : MonoBehaviour {

	public GameObject targetIndicator;

	/// <summary>
	/// Each string is the key of a clip on this object's Animation, and setupSimple and every
	/// cross-fade look clips up by it, so each value must match a clip name exactly.
	/// </summary>
	string		speedup					= "speedup";
	string 		ridestraight 			= "ridestraight";
	string 		rideleft 				= "rideleft";
	string 		rideright 				= "rideright";
	string 		carvestraight			= "carvestraight";
	string 		carveleft 				= "carveleft";
	string		carveright				= "carveright";
	string 		carvefast 				= "carveFast";
	string		carvefastleft			= "carveFastRight";
	string		carvefastright			= "carveFastLeft";
	string 		jumpprepareleft			= "jumpprepareleft";
	string		jumpprepareright		= "jumpprepareright";
	string 		preparestraight			= "preparestraight";
	string		olly					= "olly";
	string 		takeoffright			= "takeoffright";
	string  	takeoffleft				= "takeoffleft";	
	string		takeoffleft2			= "takeoffleft2";
	string 		rotateleft 				= "rotateleft";
	string		rotationLeft2			= "rotationLeft2";
	string 		rotationLeft3			= "rotationLeft3";
	string 		rotationLeft4			= "rotationLeft4";
	string 		rotationLeft5			= "rotationLeft5";
	string 		rotateright 			= "rotateright";
	string		rotationRight2			= "rotationRight2";
	string 		rotationRight3			= "rotationRight3";
	string 		rotationRight4			= "rotationRight4";
	string 		rotationRight5			= "rotationRight5";
	string 		prepareland 			= "prepareland";
	string 		prepareland2 	 		= "prepareland2";
	string 		land		 			= "land";
	string 		fallfront				= "fallfront";
	string 		fallback 		 		= "fallback";


	/// <summary>
	/// Public static, so these names can be reached without an instance; airTweak holds the same
	/// string as air, so both select one clip.
	/// </summary>
	public static string air		 	= "air";
	public static string airTweak 		= "air";
	public static string indy			= "indy";
	public static string indytweak		= "indytweak";
	public static string shifty 		= "shifty";
	public static string shiftytweak 	= "shiftytweak";
	public static string method	 		= "method";
	public static string methodtweak	= "methodtweak";
	public static string tailgrab		= "tailgrab";
	public static string tailgrabtweak 	= "tailgrabtweak";
	public static string nosegrab		= "nosegrab";
	public static string nosegrabtweak	= "nosegrabtweak";

	Transform 	board;
	Transform 	spine;
	Transform 	leftFoot;
	Transform	rightFoot;

	HeadLookController hc;
	SnowboardController sc;

	Vector3 HeadSpinLeftOffset 	= new Vector3 (0.0f, 0.0f, 0.0f);
	Vector3 HeadSpinRightOffset	= new Vector3 (0.0f, 0.0f, 0.0f);
	Vector3 HeadTargetOffset	= new Vector3 (0.0f, 0.5f, 0.0f);
	float 	trickMix		= 0.5f;

	/// <summary>
	/// The left foot start offset. Relative to the board
	/// </summary>
	Vector3 LFootStart;
	/// <summary>
	/// The right foot start offset. Relative to the board
	/// </summary>
	Vector3 RFootStart;
	/// <summary>
	/// When false, LateUpdate leaves the feet where the animation put them.
	/// </summary>
	public bool AdjustFeet = true;

	public Transform rotTrans;

	float RotationBuildup;
	public GameObject Root;
	Vector3 HeadStartPos;
	/// <summary>
	/// Set by Update and HandleRiding and handed to hc.target at the end of Update; on frames where
	/// no branch sets it, such as landing or lost control, it keeps the previous value.
	/// </summary>
	Vector3 HeadTarget;

	// Use this for initialization
	void Start () 
	{
		// Both components are read from the parent, so this script must sit on a child of the
		// object that carries them.
		sc = transform.parent.gameObject.GetComponent<SnowboardController>();
		hc = transform.parent.gameObject.GetComponent<HeadLookController>();

		Debug.Log(rotTrans.transform.forward);
		Debug.Log(rotTrans.transform.up);

	
		// The board is found under sc's transform and the bones under Root, by fixed hierarchy
		// paths; a renamed bone makes Find return null.
		board 	= sc.transform.Find("Snowboarder2/Snowboard");
		spine 	= Root.transform.Find("Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2");

		leftFoot		= Root.transform.Find ("Bip01 Pelvis/Bip01 Spine/Bip01 L Thigh/Bip01 L Calf/Bip01 L Foot");
		rightFoot		= Root.transform.Find ("Bip01 Pelvis/Bip01 Spine/Bip01 R Thigh/Bip01 R Calf/Bip01 R Foot");

		// Only spine and board are checked; a missing foot bone passes here and throws in
		// LateUpdate while AdjustFeet is true.
		if (spine == null || board == null) { Debug.Break(); }

		// Every clip shares layer 1, so a cross-fade with a stop mode replaces the current clip
		// instead of stacking on another layer.
		int layer = 1;

		setupSimple(speedup, 		layer, 1.0f, WrapMode.Loop);
		

		setupSimple(ridestraight, 	layer, 0.2f, WrapMode.Loop);
		setupSimple(rideleft, 		layer, 1.0f, WrapMode.ClampForever);
		setupSimple(rideright, 		layer, 1.0f, WrapMode.ClampForever);

		setupSimple(carveleft,		layer, 1.0f, WrapMode.ClampForever);
		setupSimple(carveright,		layer, 1.0f, WrapMode.ClampForever);
		setupSimple(carvestraight,	layer, 1.0f, WrapMode.ClampForever);
		setupSimple(carvefast,			layer, 1.0f, WrapMode.ClampForever);
		setupSimple(carvefastright,	layer, 1.0f, WrapMode.ClampForever);
		setupSimple(carvefastleft,		layer, 1.0f, WrapMode.ClampForever);

		setupSimple(preparestraight, layer, 1.0f, WrapMode.ClampForever);
		setupSimple(jumpprepareleft, layer, 1.0f, WrapMode.ClampForever);
		setupSimple(jumpprepareright,layer, 1.0f, WrapMode.ClampForever);
		
		setupSimple(rotateleft,		 layer, 1.0f, WrapMode.ClampForever);
		setupSimple(rotationLeft2,	 layer, 1.0f, WrapMode.ClampForever);
		setupSimple(rotationLeft3,   layer, 1.0f, WrapMode.ClampForever);									
		setupSimple(rotationLeft4,   layer, 1.0f, WrapMode.ClampForever);
		setupSimple(rotationLeft5,   layer, 1.0f, WrapMode.ClampForever);

		setupSimple(rotateright, 	 layer, 1.0f, WrapMode.ClampForever);
		setupSimple(rotationRight2,	 layer, 1.0f, WrapMode.ClampForever);
		setupSimple(rotationRight3,  layer, 1.0f, WrapMode.ClampForever);									
		setupSimple(rotationRight4,  layer, 1.0f, WrapMode.ClampForever);
		setupSimple(rotationRight5,  layer, 1.0f, WrapMode.ClampForever);

		setupSimple(air, 			layer, 0.3f, WrapMode.Loop);

		
		setupSimple(shifty, 		layer, 1.0f, WrapMode.ClampForever);
		setupSimple(shiftytweak, 	layer, 1.0f, WrapMode.ClampForever);
		
		setupSimple(indy,			layer, 1.0f, WrapMode.ClampForever);
		setupSimple(indytweak,		layer, 1.0f, WrapMode.ClampForever);
		
		setupSimple(method, 		layer, 1.0f, WrapMode.ClampForever);
		setupSimple(methodtweak,	layer, 1.0f, WrapMode.ClampForever);
		
		setupSimple(tailgrab, 		layer, 1.0f, WrapMode.ClampForever);
		setupSimple(tailgrabtweak,	layer, 1.0f, WrapMode.ClampForever);
		
		setupSimple(nosegrab, 		layer, 1.0f, WrapMode.ClampForever);
		setupSimple(nosegrabtweak,	layer, 1.0f, WrapMode.ClampForever);
		
		setupSimple(prepareland,	layer, 1.0f, WrapMode.Loop);
		setupSimple(prepareland2,	layer, 1.0f, WrapMode.Once);
		setupSimple(land, 			layer, 2.0f, WrapMode.Default);

		setupSimple(fallfront, 		layer, 1.0f, WrapMode.ClampForever);
		animation[fallfront].normalizedTime = 1.0f;
		setupSimple(fallback, 		layer, 1.0f, WrapMode.ClampForever);
		animation[fallback].normalizedTime = 1.0f;

		setupSimple (takeoffleft,		layer, 2.0f, WrapMode.ClampForever);		
		setupSimple (takeoffleft2,		layer, 2.0f, WrapMode.ClampForever);		
		setupSimple (takeoffright,		layer, 2.0f, WrapMode.ClampForever);		

		// AnimationState.length ignores speed, and this clip plays at speed 2, so half its length
		// is its whole playback: a 1.0 s clip plays in 0.5 s and TakeOffTime becomes 0.5.
		sc.Jump.TakeOffTime = animation[takeoffright].length * 0.5f;
		// Land also plays at speed 2, so 0.4 of its length is 80 percent of its playback: a 1.0 s
		// clip gives 0.4 s of a 0.5 s playback.
		sc.Jump.LandTime	= animation[land].length * 0.4f;

		// The board transform is some offset from the foot so we
		// need to move the foot transform accordingly
		LFootStart = new Vector3 (0.03f, 0.15f, -0.2f);
		RFootStart = new Vector3 (0.03f, 0.15f, 0.2f);

		// Stops whatever is playing before the looping speedup clip starts the ride.
		animation.Stop ();
		animation.Play (speedup);
	}

	/// <summary>
	/// Enables the named state at full weight in Blend mode with the given layer, speed and wrap
	/// mode; calling it again for the same clip overwrites these values.
	/// </summary>
	public void setupSimple(string name, int layer, float speed, WrapMode mode)
	{
		animation[name].enabled 		= true;
		animation[name].weight 			= 1.0f;
		animation[name].layer			= layer;
		animation[name].speed 			= speed;
		animation[name].wrapMode 		= mode;
		animation[name].blendMode		= AnimationBlendMode.Blend;
	}	


	float x;
	float y;
	bool TweakTrick;

	// Update is called once per frame
	void Update () 
	{
		// Axes run from -1 to 1 and stay in fields for the handlers called below.
		x = Input.GetAxis ("Horizontal");
		y = Input.GetAxis ("Vertical");
	
		JumpData jump = sc.Jump.CurrentJump;
		TweakTrick = sc.Jump.TweakTrick;

		// Control the headster
		if (sc.Jump.IsJumping || sc.Jump.state == JumpState.Takeoff)
		{
			// Using Time.deltaTime as the factor eases slowly: at 60 fps each frame closes about
			// 1/60 of the gap to 1.
			hc.effect = Mathf.Lerp(hc.effect, 1.0f, Time.deltaTime);

			// The state is not Takeoff here, so IsJumping must hold. When Fakie is positive the
			// head looks at the landing point; otherwise it looks 3 units back along the velocity
			// and 4 units below the character.
			if (sc.Jump.state == JumpState.PreparingLanding)
			{
				if (sc.Fakie > 0)
				{
				HeadTarget = sc.ExpectedLandingPoint;
				} else {
					HeadTarget = transform.position - sc.Velocity.normalized*3.0f;
					HeadTarget.y = transform.position.y - 4.0f;
				}
			} else {
				if (sc.Jump.IsJumping) 
				{
					HeadTarget = sc.ExpectedLandingPoint;
				} else {
					// During takeoff before the jump begins, the target is one second ahead along
					// the current velocity.
					HeadTarget = transform.position + sc.Velocity;
				}
			}
		}


		// The order sets priority: lost control outranks landing, and landing outranks falling, so
		// a state that is both landing and falling plays land.
		if (!sc.HasControl) {
			HandleLostControl();
		} else if (sc.Jump.IsLanding)
		{
			HandleLanding();
		} else if (sc.Jump.IsFalling) {
			HandleFalling();
		} else if (sc.Jump.IsJumping || sc.Jump.state == JumpState.Preparing || sc.Jump.state == JumpState.Takeoff)
		{
			HandleJumping ();
		} else {
			HandleRiding();
		}

		hc.target = HeadTarget;
		if (targetIndicator != null)
			targetIndicator.transform.position = HeadTarget;
	}

	void HandleJumping()
	{
		// PreparingLanding without LandTrick matches none of the first three branches. It still
		// reaches the IsJumping branch and plays spins or grabs.
		if (sc.Jump.state == JumpState.PreparingLanding &&  sc.Jump.CurrentTrick.Trick == TrickState.LandTrick)
		{
			// Handle Leaning during the preparation phase
		
			HandlePrepareLanding();
			return;
		} else if (sc.Jump.state == JumpState.Preparing)
		{
			HandlePrepareJump();
			return;
		} else if (sc.Jump.state == JumpState.Takeoff) {
			HandleTakeoff();
		}
		else if (sc.Jump.IsJumping)
		{
			// No pending trick state means no grab, so the spin clips play; otherwise the grab
			// clip plays.
			if (sc.Jump.NextTrickState == TrickState.None)
				HandleRotations();
			else 
				HandleGrabs();
			return;
		}
	}
	
	void HandleGrabs()
	{
		// The stats supply the clip name, and TrickSpeed or TweakSpeed becomes the cross-fade
		// length, not the playback speed; the air and 0.6 defaults are overwritten on both paths.
		TrickStats stats = sc.Stats.GetTrickState(sc.Jump.NextTrickState);
		string animationToPlay = air;
		float speed = 0.6f;

		if (TweakTrick) {
				speed = stats.TweakSpeed;
				animationToPlay = stats.animationNameTweak;
		} else {
				animationToPlay = stats.animationName;
				speed = stats.TrickSpeed;
		}

		animation.CrossFade(animationToPlay, speed, PlayMode.StopAll);
		
	}

	void HandleRotations()
	{
		// The sign of Spin.x picks the direction, and TweakTrick swaps which routine handles it;
		// zero spin falls back to the air clip.
		if (sc.Jump.Spin.x > 0)
		{
			if (TweakTrick)
				RotateLeft(x, sc.Fakie);
			else 
				RotateRight(x, sc.Fakie);
		}
		else if (sc.Jump.Spin.x < 0)
		{
			if (TweakTrick)
				RotateRight(x, sc.Fakie);
			else 
				RotateLeft(x, sc.Fakie);
		} else {
			animation[air].normalizedTime = 1.0f;
			animation.CrossFade (air, 0.4f, PlayMode.StopAll);
		}
	}



	void RotateRight(float x, float fakie)
	{
		bool fulcrum = Mathf.Abs(sc.Jump.CurrentJump.TotalJumpRotation.x) > Mathf.PI ? (x > 0) : false;


		// Steering in the spin direction picks one clip. Otherwise the apex decides: after it a
		// 0.4 s fade, before it a 0.5 s fade to a different clip.
		if (x > 0) {
			animation.CrossFade(rotationLeft2, 0.3f, PlayMode.StopAll);
		}
		else {
			if (sc.Jump.ReachedApex)
				animation.CrossFade(rotationLeft3, 0.4f, PlayMode.StopAll);
			else 
				animation.CrossFade(rotationLeft4, 0.5f, PlayMode.StopAll);
		}
	}

	void RotateLeft(float x, float fakie)
	{

		bool fulcrum = Mathf.Abs(sc.Jump.CurrentJump.TotalJumpRotation.x) > Mathf.PI ? (x < 0) : false; 

		if (x < 0)	{
			animation.CrossFade(takeoffleft2, 0.3f, PlayMode.StopAll);
		} else {
			// Before the apex and after it play different clips, both with a 0.4 s fade.
			if (sc.Jump.ReachedApex)
				animation.CrossFade(rotationRight4, 0.4f, PlayMode.StopAll);
			else 
				animation.CrossFade(rotationRight3, 0.4f, PlayMode.StopAll);
		}
	}
	
	void HandlePrepareLanding()
	{

		// Riding fakie with a spin lets the spin sign choose. Otherwise x must pass ±0.5: x = 0.3
		// gives prepareland2, and x = 0.7 gives rotationRight5.
		if (sc.Fakie < 0 && sc.Jump.Spin.x > 0)
		{
			// Right Spin
			animation.CrossFade(rotationLeft5, 0.3f, PlayMode.StopAll);
		} else if (sc.Fakie <0 && sc.Jump.Spin.x < 0)
		{
			animation.CrossFade(rotationRight5, 0.3f, PlayMode.StopAll);
		} else if (x  > 0.5f) {
			// Right Direction
			animation.CrossFade(rotationRight5, 0.4f, PlayMode.StopAll);
		} else if (x < -0.5f) {
			// Left Direction
			animation.CrossFade(rotationLeft5, 0.4f, PlayMode.StopAll);
		} else {
			animation.CrossFade(prepareland2, 0.4f, PlayMode.StopAll);
		}
	}
	
	void HandleTakeoff()
	{
		// Multiplying by Fakie mirrors steering when riding switch: x = 0.5 with Fakie = -1 gives
		// -0.5 and takeoffleft. The ±0.1 band plays olly with an almost instant 0.01 s fade.
		if (x*sc.Fakie > 0.1)
		{
			// Right Direction
			animation.CrossFade(takeoffright, 0.3f, PlayMode.StopAll);
		} else if (x*sc.Fakie < -0.1){
			// Left Direction
			animation.CrossFade(takeoffleft, 0.3f, PlayMode.StopAll);
		} else {
			// Directionless
			animation.CrossFade(olly, 0.01f, PlayMode.StopAll);
		}
	}

	void HandlePrepareJump()
	{
		if (x > 0)
		{
			// CrossFade does not rewind, so with ClampForever the fade blends straight into the
			// clip's final pose.
			animation[jumpprepareright].normalizedTime = 1.0f;
			animation.CrossFade(jumpprepareright, 0.4f);
			
			// BaseSpin.y is written only while x is nonzero, so a straight prepare keeps whatever
			// value it already held.
			sc.Jump.BaseSpin.y = x;
		}
		else if (x  < 0)
		{
			animation[jumpprepareleft].normalizedTime = 1.0f;		
			animation.CrossFade(jumpprepareleft, 0.4f);
			
			sc.Jump.BaseSpin.y = x;
		}
		else
		{
			animation.CrossFade(preparestraight,0.4f); 
		}
	}

	void HandleRiding()
	{


		// The factor of ten eases fast: at 60 fps about a sixth of the gap closes per frame, far
		// quicker than the airborne ease.
		hc.effect = Mathf.Lerp(hc.effect, 0.1f, Time.deltaTime * 10);

		HeadTarget = transform.position + sc.Velocity.normalized*5;
		// A base clip is chosen first, then steering may cross-fade again in the same frame. The
		// default mode stops the same layer, so the steering clip replaces the base. Calls without
		// a fade length use the 0.3 s default.
		if (y > 0) {
			animation.CrossFade(carvefast);
		} else if (sc.Speed > sc.Move.CarveTreshold) {
			animation.CrossFade (carvestraight, 0.5f);
		} else {
			animation.CrossFade (speedup);
		}

		if (x*sc.Fakie > 0)
		{
			if (y > 0)
			{
				animation.CrossFade(carvefastright); 
			} else {
				animation.CrossFade(carveright, 0.2f);
			}
		} else if (x*sc.Fakie < 0)
		{
			if (y > 0)
			{
				animation.CrossFade(carvefastleft); 
			} else {
				animation.CrossFade(carveleft, 0.2f);
			}
		}
	}
	
	void HandleLanding()
	{
			// The 0.08 s fade switches to the land clip almost at once.
			animation.CrossFade(land, 0.08f, PlayMode.StopAll);
	}
	
	void HandleLostControl()
	{
		// Negative landing accuracy picks the backward fall; zero or positive picks the forward
		// fall.
		if (sc.Jump.CurrentJump.LandingAccuracy < 0*sc.Fakie)
		 animation.CrossFade(fallback, 0.2f, PlayMode.StopAll);
		else 
		 animation.CrossFade(fallfront, 0.2f, PlayMode.StopAll);
	}

	void HandleFalling()
	{
		// Falling without a jump reuses the air clip.
		animation.CrossFade(air, 0.2f, PlayMode.StopAll);
	}

	/// <summary>
	/// LateUpdate runs after the animation has posed the skeleton, so foot positions written here
	/// override the animated ones for this frame.
	/// </summary>
	public void LateUpdate()
	{
		// We snap the feet to the board since there's no idle animation to really follow

		if (AdjustFeet)
		{
		// Assume boardUp is flat to the ground
		Vector3 footStart 	= board.transform.position;
		// Both feet share this offset: 0.15 along board forward and 0.03 against board right from
		// the board origin. They differ only along board.up, the left by -0.2 and the right by
		// +0.2.
		Vector3 offset		= board.forward*LFootStart.y - board.right*LFootStart.x;
		leftFoot.position 	= footStart + board.up * LFootStart.z + offset;
		rightFoot.position	= footStart + board.up * RFootStart.z + offset;
		}

	}
		
}
