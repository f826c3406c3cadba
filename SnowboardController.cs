/*
 * Drives a snowboard rider each frame through a CharacterController. Update checks the game state
 * and then calls UpdateFunction, which reads the ground normal, applies gravity and jump timing,
 * and picks one of five branches: rail, lost control, grounded carving, airborne spin, or fall
 * timer. It then moves the controller and checks gates, trail effects and landing. Input reaches
 * the rider through UpdateMovement, DoJump, PrepareJump and UseBoost and is stored in TurningInput
 * and the ActionMove and ActionJump helpers. The Simulate coroutine predicts the landing point and
 * time that UpdateFunction uses to start landing preparation. Collision and trigger callbacks set
 * rail state, jump zones, end-zone events and resets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class SnowboardController : MonoBehaviour {

    public bool IsPlayer = true;

    [System.NonSerialized]
    public string GameTag = "Default";

    public Transform PerfectLandPrefab;

    public TimeTrails trail;
    public ActionMove Move;
    public ActionJump Jump;

    [System.NonSerialized]
    public PlayerStats Stats;

    [System.NonSerialized]
    public float Gravity = 20.0f;

    [System.NonSerialized]
    public float RotationSmoothing = 10.0f;
    [System.NonSerialized]
    public Transform TRS;
    [System.NonSerialized]
    public float Speed = 0;
    [System.NonSerialized]
    public Vector3 TurningInput = new Vector3();
    [System.NonSerialized]
    public Vector3 startPos = Vector3.zero;
    [System.NonSerialized]
    public Vector3 VerticalSpeed = Vector3.zero;
    [System.NonSerialized]
    public Vector3 GroundNormal = Vector3.up;
    [System.NonSerialized]
    public CollisionFlags collisionFlags = new CollisionFlags();

    /// <summary>
    /// Reused every frame for the downward ground probe and the gate sweep, so no new Ray is built
    /// per query.
    /// </summary>
    private Ray ray = new Ray();

    [System.NonSerialized]
    public Vector3 Velocity = Vector3.zero;
    [System.NonSerialized]
    public Vector3 BoardDirection;
    [System.NonSerialized]
    public Vector3 LandingAnticipation;
    [System.NonSerialized]
    public Vector3 SlopeXZ;
    [System.NonSerialized]
    public Vector3 SlopeDirection;
    [System.NonSerialized]
    public float Slide;
    [System.NonSerialized]
    public float LandingDistance;
    /// <summary>
    /// Either 1 or -1, taken from the sign of Slide; it flips brake and particle directions when
    /// the rider travels backwards.
    /// </summary>
    [System.NonSerialized]
    public float Fakie = 1.0f;
    [System.NonSerialized]
    public int CurrentGroundMaterial = 0;

    public Transform BoardTransform;

    public GameObject landingIndicator;

    public Spawn SpawnPoint;

    private Vector3 FrameVelocity;
    private Vector3 LastPosition;
    private Quaternion startRot;

    private CharacterController cc;

    private float LostControlTime = 0;

    [System.NonSerialized]
    public bool HasControl = true;

    private int GroundMask;

    private int TriggerMask;
    private RaycastHit hit = new RaycastHit();

    /// <summary>
    /// Adds up Speed once per frame; the terrain texture is sampled again each time the sum passes
    /// GroundCheckTreshhold.
    /// </summary>
    private float MovementSinceLastGroundcheck = 0;
    private float GroundCheckTreshhold = 2.0f;

    public ParticleEmitter[] snowParticles;

    private List<Jump> ActiveJumps = new List<Jump>();

    private GameObject ActiveRail;

    private float BoostTime = 0;

    private float Boost = 0.0f;

    public bool BoostActive = false;

    public int NumBoosts = 0;

    public ParticleEmitter boostEmitter;

    private bool isSimulating;

    private bool abortSimualtion;

    private float ExpectedJumpLength;

    private float ExpectedJumpTime;

    public Vector3 ExpectedLandingPoint = new Vector3();

    public Vector3 ExpectedLandingNormal = Vector3.up;

    public bool IsOnRail = false;

    public Vector3 SkillInfo = Vector3.zero;   // x = speed

    /// <summary>
    /// Seconds the rider may stay off the ground without a jump before a fall starts; it is reset
    /// to 0.5 while jumping.
    /// </summary>
    private float timeToFall = 0.5f;

    private Vector3 snowBlastDir = new Vector3();

    public bool IsGrounded {
        get { return cc.isGrounded; }
    }

    private Vector3 CenterOffset = new Vector3(0.0f, 0.5f, 0.0f);

    void Awake() {
        // Bit masks for Physics.Raycast, built from layer indices by shifting 1 into the matching
        // bit.
        GroundMask = 1 << LayerMask.NameToLayer("Ground");
        TriggerMask = 1 << LayerMask.NameToLayer("Triggers");
        // Registers this object with GameEvents, so scene events such as OnStartScene and
        // OnResetScene can reach it.
        GameEvents.AddListener(gameObject);

        Move = new ActionMove(this);
        Jump = new ActionJump(this);
        startPos = transform.position;
        startRot = transform.rotation;

        // Looks up the board child by its hierarchy path; the result is null if that path does not
        // exist.
        BoardTransform = transform.Find( "Snowboarder2/Snowboard");

        HasControl = true;

        boostEmitter.emit = false;
    }

    public void SetSpawn(Spawn spawn) {
        SpawnPoint = spawn;
    }

	// Use this for initialization
	void Start () {
        // The CharacterController is acquired here and not in Awake, so members that use cc need
        // Start to have run.
        cc = GetComponent<CharacterController>();
        TRS = GetComponent<Transform>();
        if (Stats == null) {
            // Stats come from the PlayerManager when it has them; otherwise a fresh PlayerStats is
            // used.
            Stats = PlayerManager.Instance.Stats ?? new PlayerStats();
        }
        
	}

    public void OnTriggerEnter(Collider c ) {
        print(c.collider.tag + c.name);
        if (c.collider.tag == "EndZone") {
            GameEvents.SendEvent(GameEventType.OnHitEndZone, this);
        }
        else if (c.collider.tag == "Jump") {
            // Jump triggers are tracked while the rider is inside them; OnTriggerExit removes one
            // matching entry.
            ActiveJumps.Add(c.GetComponent<Jump>());
        }
        

    }

    public void OnTriggerStay(Collider c) {
        
    }

    public void OnTriggerExit(Collider c) {
        print(c.tag + c.name);
        if (c.tag == "Jump") {
            Jump j = c.GetComponent<Jump>();
            ActiveJumps.Remove(j);
        }
    }

    public void OnControllerColliderHit(ControllerColliderHit chit) {
        Debug.Log(chit.collider.tag);
        if (chit.collider.tag == "Respawn") {
            ScheduleReset();
        }
        else if (chit.collider.tag == "Rail") {

            // The absolute dot of the contact normal with up is the cosine of the surface tilt. A
            // value over 0.4 means the hit surface is within about 66 degrees of horizontal, so a
            // contact on the rail's top is accepted. A contact on its side is not.
            float angle = Mathf.Abs(Vector3.Dot(chit.normal, Vector3.up));
            if (angle > 0.4f && !IsOnRail) {
                IsOnRail = true;
                ActiveRail = chit.gameObject;
                // A rail grind counts as a trick of the current jump; the IsOnRail guard adds it
                // only once per mounting.
                this.Jump.CurrentJump.Tricks.Add(new TrickData() { Trick = TrickState.Rail });
            }
        }
        else {
            // Any hit that is neither a respawn nor a rail, including ordinary ground, drops the
            // rider off the rail.
            IsOnRail = false;
            ActiveRail = null;
        }
    }

    public void OnStartScene() {
        OnResetScene();
       
    }


    public void OnResetScene() {
        if (SpawnPoint == null) {
            transform.position = startPos;
            transform.rotation = startRot;

        }
        else {
            transform.position = SpawnPoint.transform.position;
            transform.rotation = SpawnPoint.transform.rotation;
        }
        

        TurningInput = Vector3.zero;
        VerticalSpeed = Vector3.zero;
        Velocity = Vector3.zero;
        // A negative BoostTime ends any boost, and Update then turns the boost emitter off.
        BoostTime = -1.0f;
        BoostActive = false;
    }

    private IEnumerator DoReset() {
        // Waiting for the end of the frame defers the teleport until the current cc.Move and its
        // collision callbacks have finished.
        yield return new WaitForEndOfFrame();
        OnResetScene();
    }

    public void ScheduleReset() {
        StartCoroutine(DoReset());
    }


    public void UseBoost() {
        // Each call uses up one boost. The boost duration comes from the boost skill, and the
        // countdown only runs while grounded.
        if (NumBoosts > 0) {

            if (boostEmitter != null) {
                boostEmitter.emit = true;
            }
            NumBoosts--;
            BoostTime = Stats.BoostSkill.Value;
            SoundManager.Instance.PlayBoost();
        }
        
    }

    public void StartSimulation() {
        StartCoroutine(Simulate());
    }

    private IEnumerator Simulate() {
        // The isSimulating guard makes a second StartSimulation call exit at once while a
        // prediction is still running.
        if (isSimulating == false) {
            abortSimualtion = false;
            isSimulating = true;
            Vector3 tVel = Velocity;
            Vector3 vSpeed = VerticalSpeed;
            Vector3 p1 = transform.position;
            RaycastHit tHit = new RaycastHit();
            Ray tray = new Ray();
            // Raises the start point by height minus radius. For example, with a height of 2 and a
            // radius of 0.5 it starts 1.5 units above the transform.
            p1.y -= cc.radius - cc.height;

            // Steps of 0.1 s for up to 80 steps cover 8 s of flight. Horizontal velocity is held
            // constant, and only the vertical speed gains gravity, capped at MaxFallSpeed.
            float dt = 0.1f;
            int maxSteps = 80;
            float jumpLength = 0;
            ExpectedJumpTime = 0;
            ExpectedJumpLength = 0;
            bool reachedApex = false;
            bool startedAcent = false;
            for (int i = 0; i < maxSteps && !abortSimualtion; i++) {
                vSpeed.y -= Gravity*dt;
                vSpeed.y = Mathf.Max(vSpeed.y, -Move.MaxFallSpeed);
                Vector3 step = (tVel+vSpeed)*dt;
                tray.origin = p1;
                tray.direction = step.normalized;
                p1 += step;
                ExpectedJumpTime +=dt;
                ExpectedJumpLength += step.magnitude;

                if (!startedAcent ) {
                    startedAcent = (step.y > 0);
                }
                if (startedAcent && !reachedApex ) {
                    reachedApex = (step.y < 0);
                }
                
                reachedApex = (vSpeed.y < 0);

                // Ground is only tested once the simulated vertical speed is negative, so hits
                // while the rider is still rising are not reported. The ray covers exactly this
                // step's segment, so together the steps sweep the whole predicted arc.
                if (reachedApex && Physics.Raycast(tray, out tHit, step.magnitude, GroundMask)) {
                    abortSimualtion = true;
                    ExpectedLandingPoint = tHit.point;
                    ExpectedLandingNormal = tHit.normal;
                    isSimulating = false;
                    break;
                }


                

                // Yields on steps 0, 10, 20 and so on, which spreads the 80 raycasts over about
                // eight frames.
                if (i % 10 == 0) {
                    yield return 0;
                }
            }
            // If nothing is hit, the expected time and length hold the full 8 s arc and the last
            // landing point stays unchanged.
            isSimulating = false;
        }
    }

    void Update() {
        if (!RideStateManager.IsGameRunning || RideStateManager.IsGamePaused) {
            return;
        }
        if (boostEmitter != null) {
            // Turns off the emitter left on by UseBoost once the boost timer has run out.
            if (BoostTime < 0 && boostEmitter.emit == true) {
                boostEmitter.emit = false;
            }
        }
        UpdateFunction(Time.deltaTime);
    }

    public Vector3 ProjectOntoRail(Vector3 v, Vector3 normal) {
        // Removes the component of v along normal, which leaves only the part in the plane
        // perpendicular to it.
        return v - Vector3.Project(v, normal);
        
    }

    public Vector3 RailDifference(Vector3 v, Vector3 railPosition, Vector3 normal) {
        // Scales v's projection on normal by the negative length of railPosition's projection. For
        // example, with normal (1,0,0), railPosition (2,0,0) and v (3,0,0), the result is
        // (-6,0,0).
        float angle = -Vector3.Project(railPosition, normal).magnitude;
        return Vector3.Project(v, normal) * angle;
    }

    private void UpdateFunction(float deltaTime) {
        
        ray.origin = transform.position;
        ray.direction = Vector3.down;

        //CHECK LANDING
        if (Jump.IsJumping) {
            LandingDistance = 100000;
            // In the air, the normal predicted by Simulate stands in for the ground normal, so the
            // slope terms point along the expected landing surface.
            GroundNormal = ExpectedLandingNormal;

            // Switches to landing preparation when less than half a second of predicted flight
            // remains. It waits until the prediction has finished so it does not use a partial
            // ExpectedJumpTime.
            if (ExpectedJumpTime - Jump.ElapsedJumpTime < 0.5f && 
                isSimulating == false && Jump.state != JumpState.PreparingLanding) {
                Jump.state = JumpState.PreparingLanding;
            }
        }
        else if(Physics.Raycast(ray, out hit, 10, GroundMask)){
            GroundNormal = hit.normal;
        }


        if (cc.isGrounded && !Jump.IsLanding) {
            // A fixed downward speed is applied while grounded. At 60 fps it is about -8.3, which
            // becomes roughly 0.14 units per frame after the deltaTime scaling in cc.Move. It
            // keeps the controller pressed onto the slope so isGrounded stays true on descents.
            VerticalSpeed.y = -deltaTime*500.0f; 
            

        }
        else {
            VerticalSpeed.y -= Gravity * deltaTime;
            
        }
        VerticalSpeed.y = Mathf.Max(VerticalSpeed.y, -Move.MaxFallSpeed);
        // ApplyJump runs after gravity so its apex check sees this frame's vertical speed.
        ApplyJump();
        LastPosition = TRS.position;

        // The horizontal part of the ground normal points downhill. Removing its component along
        // the normal gives the downhill direction along the surface. On flat ground the normal is
        // (0,1,0), SlopeXZ normalizes to zero, and both slope vectors stay zero.
        SlopeXZ = new Vector3(GroundNormal.x, 0, GroundNormal.z);
        SlopeXZ.Normalize();
        SlopeDirection = Vector3.Project(SlopeXZ, GroundNormal);
        SlopeDirection = SlopeXZ - SlopeDirection;

        Vector3 carveDirection;
        Vector3 normDir = transform.forward;
        Vector3 normRight = transform.right;
        // Steering strength drops to 30% without control and is scaled again by the grip of the
        // current ground material.
        float controlMod = HasControl ? 1.0f : 0.3f;
        controlMod *= TerrainManager.GetGroundControl(CurrentGroundMaterial);

        float carveMod = 2.0f;
        Vector3 dir;

        if (TurningInput.z < 0.0f) {
            // handle braking
            carveMod = 7.0f;
            // When braking, the target direction is across the velocity within the ground plane,
            // and steering input and Fakie choose which side. The board then turns slowly toward
            // it because the lerp factor is only half of deltaTime.
            dir = Vector3.Cross(Velocity, GroundNormal) * -TurningInput.x * Fakie;
            carveDirection = Vector3.Lerp(BoardDirection, dir, Time.deltaTime * 0.5f);
            carveDirection = carveDirection.normalized;

        }
        else {
            carveMod = 3;
            if (Jump.state == JumpState.Preparing) {
                carveMod *= 0.5f;
            }
            // Normal carving adds a sideways push to the facing direction. While preparing a jump
            // the carve factor is halved from 3 to 1.5, so turning is softer.
            carveDirection = normDir + normRight * TurningInput.x * Stats.TurnSkill.Value * carveMod * controlMod;
            carveDirection = carveDirection.normalized;
        }

        // Removes the component of the carve along the ground normal, so the board direction lies
        // in the slope plane.
        BoardDirection = Vector3.Project(carveDirection, GroundNormal);
        BoardDirection = (carveDirection - BoardDirection);

        // Slide is the cosine between travel and board direction: 1 when aligned, 0 when sideways,
        // -1 when backwards. With zero velocity the dot is 0, and Mathf.Sign gives 1, so Fakie
        // stays forward.
        Slide = Vector3.Dot(Velocity.normalized, BoardDirection.normalized);

        Speed = Velocity.magnitude;
        Fakie = Mathf.Sign(Slide);
        


        if (IsOnRail) {
            Vector3 railNormal = -ActiveRail.transform.up;
            Vector3 railPos = this.transform.position - ActiveRail.transform.position;
            railPos = Vector3.Project(railPos, ActiveRail.transform.right);
            float accDir = Vector3.Dot(Velocity.normalized, railNormal);
            // Speed is kept along the rail axis, scaled by how closely the velocity already
            // follows it. The offset along the rail's right vector, times deltaTime*100, pulls the
            // rider back toward the rail's line.
            Velocity = railNormal * Speed * accDir - railPos * deltaTime * 100;
            float spin = 0.0f;
            Jump.Spin.x += TurningInput.x * Time.deltaTime * 0.2f;
            // Rail spin accumulates at twice the airborne rate and is capped by the max spin
            // skill. The BaseSpin charged before take-off is added afterwards.
            spin = Mathf.Clamp(Jump.Spin.x, -Stats.MaxSpinSkill.Value, Stats.MaxSpinSkill.Value);

            spin += Jump.BaseSpin.x;

            Jump.CurrentJump.TotalJumpRotation.x += spin;

            TRS.RotateAround(transform.up, spin);
            
           
        }
        else if (!HasControl) {

            LostControlTime += Time.deltaTime;
            // Control returns automatically after Move.MaxLostControlTime seconds, and
            // SetHasControl resets the timer.
            if (LostControlTime > Move.MaxLostControlTime) {
                SetHasControl(true);

            }
            // Speed decays by about 40% per second while control is lost.
            Velocity -= (Velocity * 0.4f) * deltaTime;

            float dot = Vector3.Dot(SlopeXZ, carveDirection);
            Vector3 moveVelocity = SlopeDirection * Move.AccSpeed * dot;

            Vector3 newVelocity = Vector3.Lerp(Velocity, Vector3.zero, deltaTime);
            // Without control the rider is turned to face straight downhill instead of along the
            // board.
            if (BoardDirection.sqrMagnitude > 0.01) {
                Quaternion lookRot = Quaternion.LookRotation(SlopeDirection);
                TRS.rotation = Quaternion.Slerp(TRS.rotation, lookRot, deltaTime * RotationSmoothing);

            }

        }
        else if(cc.isGrounded) {
            
            if (Jump.state == JumpState.Preparing) {
                // BaseSpin is the spin charged before take-off. It restarts from zero when input
                // reverses direction or drops below 0.2. Mathf.Sign(0) is 1, so a zero charge
                // counts as positive.
                if ( Mathf.Sign(TurningInput.x) != Mathf.Sign(Jump.BaseSpin.x) || Mathf.Abs(TurningInput.x) < 0.2f) {
                    Jump.BaseSpin.x = 0.0f;
                }
                Jump.BaseSpin.x += TurningInput.x * deltaTime * Stats.PrepareSpinSkill.Value;
                Jump.BaseSpin.x = Mathf.Clamp(Jump.BaseSpin.x, -Stats.MaxPrepareSpinSkill.Value, Stats.MaxPrepareSpinSkill.Value);
                // SkillInfo.z reports the charge as a fraction from 0 to 1 of the maximum prepare
                // spin.
                SkillInfo.z = Mathf.Abs(Jump.BaseSpin.x) / Stats.MaxPrepareSpinSkill.Value;
            }
            else {
                SkillInfo.z = 0;
            }
            

            if (BoostTime > 0) {
                BoostTime -= deltaTime;
                // While the timer runs, Boost eases toward BoostSpeed times one plus the boosts
                // still held. UseBoost has already subtracted the one in use. For example, with
                // BoostSpeed 2 and one boost left, the target is 4.
                Boost = Mathf.Lerp(Boost, Stats.BoostSpeed.Value*(1 + NumBoosts), deltaTime * 10f);
                BoostActive = true;
            }
            else if(Boost > 0){

                Boost = Mathf.Lerp(Boost, 0, deltaTime * 10f);
                BoostActive = false;
            }

            // At a speed of 1 the sum passes 2 on the third frame. At a speed of 10 it passes on
            // every frame.
            MovementSinceLastGroundcheck += Speed;
            if (MovementSinceLastGroundcheck > GroundCheckTreshhold) {
                MovementSinceLastGroundcheck = 0;
                CurrentGroundMaterial = TerrainManager.GetMainTexture(transform.position);
            }


            float dot = Vector3.Dot(SlopeXZ, carveDirection) *0.3f;
            // When the downhill pull opposes the riding direction, acceleration is reduced by the
            // acceleration skill's lower limit.
            if (dot*Fakie < 0 ) {
                dot *= Stats.AccelerationSkill.LowLimit;
            }
            float spd = 1;
            if (Jump.state != JumpState.Preparing) {
                // Outside jump preparation, forward input scales thrust from 0.5 with no input up
                // to 1 at full forward. The thrust is only added when not braking.
                spd = 0.5f + TurningInput.z*0.5f;
            }
            
            Vector3 moveVelocity = BoardDirection * Move.AccSpeed * dot * spd * Stats.AccelerationSkill.Value;

            // Below the carve threshold, holding forward multiplies thrust by PushSpeed so the
            // rider can get moving from near rest.
            if (Speed < Move.CarveTreshold && TurningInput.z>0.0f) {
                moveVelocity *= Move.PushSpeed;
            }

            if (Speed > 0) {
                // Velocity is steered toward the board's direction while keeping its speed and its
                // forward or backward sense. When braking, the rate drops from 5 to 0.05, so the
                // board skids sideways instead of turning the motion.
                Vector3 wantedVelocity = BoardDirection.normalized * Speed * Mathf.Sign(Slide);
                float slerpSpeed = 5.0f;
                if (TurningInput.z < 0) {
                    slerpSpeed = 0.05f;

                }

                Velocity = Vector3.Lerp(Velocity, wantedVelocity, Time.deltaTime * slerpSpeed);
            }
            
            // The speed cap grows with boosts held. Mathf.Lerp clamps its factor, so 0 boosts give
            // 1x the speed skill, 2 give 3x, and 5 or more give 6x.
            float skillSpeed = (Stats.SpeedSkill.Value) *  Mathf.Lerp(1.0f, 6.0f,  NumBoosts/5.0f);

            if (TurningInput.z < 0) {
                // Braking removes up to 15.2 units per second. It is full with the board sideways
                // (Slide 0) and none with the board aligned (Slide ±1).
                Velocity -= Velocity.normalized * 15.2f * deltaTime * (1-Mathf.Abs(Slide));
            }
            else {
                Velocity = Velocity + moveVelocity;
            }

            Vector3 cappedVelocity = Vector3.ClampMagnitude(Velocity,skillSpeed);
            // Uses Speed measured before this frame's changes and eases toward the cap instead of
            // snapping, so overshoot is trimmed over a few frames.
            if (Speed  > skillSpeed) {
                Velocity = Vector3.Lerp(Velocity, cappedVelocity, deltaTime*10.0f);
            }
            // SkillInfo.x is speed relative to the cap; SnowboardSounds and the snow particles use
            // it.
            SkillInfo.x = Speed / skillSpeed;

            if (Boost > 0) {
                
                // Boost is added after the cap, so a boost can push speed past it.
                Velocity = Velocity + Velocity.normalized * Boost;
            }
            
            if (BoardDirection.sqrMagnitude > 0.01) {
                
                TRS.rotation = Quaternion.Slerp(TRS.rotation, Quaternion.LookRotation(BoardDirection), deltaTime * RotationSmoothing);
                
            }
        }
        else if (Jump.IsJumping) {
            
            timeToFall = 0.5f;
            if (landingIndicator != null) {
                landingIndicator.transform.position = ExpectedLandingPoint;
            }
            float spin = 0.0f;
            Jump.Spin.x += TurningInput.x * Time.deltaTime*0.1f;
            spin = Mathf.Clamp(Jump.Spin.x, -Stats.MaxSpinSkill.Value, Stats.MaxSpinSkill.Value);

            if (Jump.CurrentTrick.Trick != TrickState.None) {
                // During a trick, in-air spin is scaled by that trick's progress. Air spin input
                // accumulates at half the rail rate.
                spin *= Stats.GetTrickState( Jump.CurrentTrick.Trick).Progress;
                spin += Jump.BaseSpin.x;
            }
            else {
                spin += Jump.BaseSpin.x;
            }
            // Forward and back input builds a balance rotation, clamped to MaxBalanceSpin, that is
            // recorded as the jump's second rotation axis.
            Jump.BalanceSpin += TurningInput.z * 0.67f* Time.deltaTime;
            float balance = Mathf.Clamp(Jump.BalanceSpin, -Jump.MaxBalanceSpin, Jump.MaxBalanceSpin);

            if (Jump.state == JumpState.PreparingLanding && Jump.CurrentTrick.Trick == TrickState.None) {
                // In the final half second, with no trick, strong turning spins 1.5 times faster
                // to help finish a rotation.
                if (Mathf.Abs(TurningInput.x) >= 0.5f) {
                    spin *= 1.5f;
                }
            }
            
            Jump.CurrentJump.TotalJumpRotation.x += spin;
            Jump.CurrentJump.TotalJumpRotation.y += balance;
            TRS.RotateAround(transform.up, spin);
        }
        else {
            // Off the ground without a jump, the countdown starts a fall after 0.5 s, unless a
            // fall is already running or the rider is on a rail.
            timeToFall -= deltaTime;
            if (!Jump.IsFalling && !IsOnRail) {
                if (timeToFall < 0) {
                    Jump.StartFall();
                }
            }
            
        }

        Vector3 finalVelocity = Velocity + VerticalSpeed;
        // cc.Move takes a displacement, so the combined velocity is scaled by the frame time.
        finalVelocity *= deltaTime;
        collisionFlags = cc.Move(finalVelocity);

        // The speed actually achieved after collisions, measured from the position before the
        // move.
        FrameVelocity = (TRS.position - LastPosition) / deltaTime;

        DetectGates();


        HandleTrail();
        
        
        DetectLanding();

    }

    private void DetectGates() {
        // Sweeps the path travelled this frame, from LastPosition, at controller height so that
        // gates the rider passed through between frames are still caught.
        Vector3 dir = (transform.position - LastPosition);
        ray.origin = LastPosition + Vector3.up * cc.height;
        ray.direction = dir.normalized;
        if (Physics.Raycast( ray, out hit, dir.magnitude, TriggerMask)) { 
            print(hit.collider.tag + " " + hit.collider.name);
            if (hit.collider.tag == "Gate") {
                
                hit.collider.gameObject.GetComponent<Gate>().Take(this);
                
            }

        }
    }

    private void HandleTrail() {
        if (cc.isGrounded && IsOnRail == false) {
            if (trail != null) {
                // Only ground materials 0 and 1 leave a trail and snow spray; any other material
                // switches both off.
                if (CurrentGroundMaterial != 0 && CurrentGroundMaterial != 1) {
                    trail.emit = false;
                    if (snowParticles != null) {
                        foreach (ParticleEmitter em in snowParticles) {
                            em.emit = false;
                        }
                    }
                }
                else {
                    trail.GroundNormal = GroundNormal;
                    float speedDot = 1.0f;
                    float dirDot = 1.0f;
                    speedDot = 1 - Mathf.Abs(Vector3.Dot(transform.forward, Velocity.normalized));

                    dirDot = Mathf.Abs(Vector3.Dot(BoardDirection, SlopeDirection));

                    // 1 when the board points along its motion and 0 when it is sideways. With
                    // control, the trail is widest while skidding sideways (1.5 at 0). Without
                    // control the mapping is reversed.
                    float controlModifier = Mathf.Abs(Vector3.Dot(transform.forward, Velocity.normalized));
                    if (HasControl) {
                        trail.SetSize(Mathf.Lerp(1.5f, 0.3f, controlModifier));
                    }
                    else {
                        trail.SetSize(Mathf.Lerp(0.3f, 1.5f, controlModifier));
                    }
                    if (snowParticles != null) {
                        foreach (ParticleEmitter em in snowParticles) {

                            // Spray flies opposite the turn and behind the rider, and its strength
                            // scales with relative speed.
                            if (Mathf.Abs(TurningInput.x) >= 0.2f) {
                                //We are turning
                                snowBlastDir.x = -TurningInput.x * Fakie  * SkillInfo.x * 6 * TurningInput.z;
                                snowBlastDir.y = -0.5f * SkillInfo.x;
                                snowBlastDir.z = -10f * SkillInfo.x * Fakie;
                                em.minEnergy = 1.2f * SkillInfo.x;
                                em.maxEnergy = em.minEnergy * 1.3f;
                            }
                            else {
                                //We are NOT turning 
                                snowBlastDir.x = 0;
                                snowBlastDir.y = -1.0f * SkillInfo.x;
                                snowBlastDir.z = -5f * SkillInfo.x * Fakie;
                                em.minEnergy = 0.8f * SkillInfo.x;
                                em.maxEnergy = em.minEnergy * 1.3f;
                            }
                            em.localVelocity = snowBlastDir;
                            // Spray only appears above the speedup threshold.
                            if (Speed < Move.SpeedupTreshold) {

                                em.emit = false;
                            }
                            else if (!em.emit) {
                                em.emit = true;
                            }
                        }
                    }
                    if (trail.emit == false) {
                        trail.emit = true;
                    }
                }
            }
        }
        else {
            // In the air or on a rail, the trail and particles are stopped once, when the trail is
            // still emitting.
            if (trail != null) {
                if (trail.emit == true) {
                    trail.emit = false;

                    foreach (ParticleEmitter em in snowParticles) {
                        em.emit = false;
                    }

                }
            }
        }
    }

    private void DetectLanding() {
        // The IsFalling check keeps a landing from a fall from being scored.
        if (cc.isGrounded && Jump.IsJumping && !Jump.IsFalling) {

            CurrentGroundMaterial = TerrainManager.GetMainTexture(this.transform.position);

           
            Jump.Land();

            // Vertical velocity is set to the slope's vertical direction so the landing does not
            // carry the jump's downward speed along the ground.
            Velocity.y = SlopeDirection.y;
            float dot = Vector3.Dot(transform.forward, Velocity.normalized);
            float difference = Mathf.Abs(dot);
            float controlMod = Mathf.Lerp(0.4f, 0.7f, Stats.LandingSkill);
            if (Jump.CurrentTrick == null) {
                return;
            }
            // Control is lost on a fast landing above 20 when the board is more than about 60
            // degrees off the travel direction or the ground grip is under 0.3. It is also lost
            // when landing during a trick anywhere but a rail. Otherwise the landing is scored.
            if (   (Speed > 20.0f && (difference < 0.5f || TerrainManager.GetGroundControl(CurrentGroundMaterial) < 0.3f))
                || (Jump.CurrentTrick.Trick != TrickState.None &&IsOnRail == false)) {
                SetHasControl(false);
                Jump.CurrentJump.LandingAccuracy = dot;
            }
            else {
                Jump.CurrentJump.LandingAccuracy = difference;
                // A landing counts as perfect when the board is more closely aligned with travel
                // than PerfectLandingDiff.
                if (difference > Jump.PerfectLandingDiff) {
                    Jump.CurrentJump.PerfectLanding = true;
                    if (PerfectLandPrefab != null) {
                        Instantiate(PerfectLandPrefab, transform.position, Quaternion.LookRotation(SlopeDirection));
                    }
                }
                GameEvents.SendEvent(GameEventType.OnLand, this);
                
            }

        }
    }

    public void SetHasControl(bool bVal) {
        // The lost-control timer restarts only when the state actually changes, so repeated calls
        // with the same value don't extend it.
        if (bVal != HasControl) {
            HasControl = bVal;
            LostControlTime = 0;
        }
    }
    public void DoJump() {
        if (Jump.IsJumping == false) {
            Jump.StartJump();
        }

    }

    public void PrepareJump() {
        
        if (Jump.IsJumping == false) {
            Jump.PrepareJump();
        }
    }

    public void ApplyJump() {
        // The apex is marked once, when vertical speed first stops rising during a jump.
        // DidJumpReachApex is sent to other components on this object, and none of them are
        // required to handle it.
        if (Jump.IsJumping && !Jump.ReachedApex && VerticalSpeed.y <= 0.0f) {
            Jump.ReachedApex = true;
            SendMessage("DidJumpReachApex", SendMessageOptions.DontRequireReceiver);
        }

        Jump.Update();

        // Blocks another take-off until JumpRepeatTime has passed since the last jump.
        if (Time.time < Jump.LastJumpTime + Jump.JumpRepeatTime) {
            return;
        }

        // Jump only if the jump button was pressed down in the required time frame
        if (cc.isGrounded && Jump.Enabled && Time.time < Jump.LastJumpButtonTime + Jump.JumpButtonTimeout) {
            Jump.TakeOff();
        }
    }

    
    public void UpdateMovement(float h, float v) {
        TurningInput.x = h;
        TurningInput.z = v;
        TurningInput.y = 0;
        // Normalizing gives diagonal input a length of 1; for example, (1,1) becomes about 0.707
        // on each axis. Zero input stays zero.
        TurningInput = TurningInput.normalized;
    }
}
