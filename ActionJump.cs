/*
 * The rider's jump, driven by SnowboardController: Space held prepares it (PrepareJump), Space
 * released arms it (StartJump) and ApplyJump takes off (TakeOff) when the rider is on the ground
 * within JumpButtonTimeout. IsJumping holds through Takeoff, InAir and PreparingLanding until
 * DetectLanding calls Land; Landing lasts LandTime. A grab picked in the air (NextTrickState,
 * set by Player) becomes the CurrentTrick and is recorded in the CurrentJump; a released grab
 * (NextTrickState Air) leaves the CurrentTrick None, so only a grab still held at the landing
 * makes the rider lose control.
 */
using UnityEngine;

public class ActionJump
{
    private SnowboardController sc;

    public JumpState state = JumpState.Off;

    public JumpData CurrentJump = new JumpData();
    public TrickData CurrentTrick = new TrickData() { Trick = TrickState.None };
    public TrickState NextTrickState = TrickState.None;
    public bool TweakTrick = false;

    public bool IsJumping = false;
    public bool IsFalling = false;
    public bool IsLanding = false;
    public bool ReachedApex = false;
    public bool Enabled = true;

    public Vector3 Spin = Vector3.zero;
    public Vector3 BaseSpin = Vector3.zero;
    public float BalanceSpin = 0;
    public float MaxBalanceSpin = 0.5f;

    // |dot| of the board's forward and its velocity above this is a perfect landing
    public float PerfectLandingDiff = 0.9f;

    public float JumpRepeatTime = 0.5f;
    public float JumpButtonTimeout = 0.2f;
    public float LastJumpButtonTime = -100.0f;
    public float LastJumpTime = -100.0f;

    public float ElapsedJumpTime = 0;
    public float TotalAirTime = 0;

    // SnowboardAnimations sets these from the animations' lengths
    public float TakeOffTime = 0.2f;
    public float LandTime = 0.3f;

    private float ElapsedLandTime = 0;

    public ActionJump(SnowboardController controller) {
        sc = controller;
    }

    public void PrepareJump() {
        state = JumpState.Preparing;
        BaseSpin = Vector3.zero;
        LastJumpButtonTime = -100.0f;
    }

    public void StartJump() {
        LastJumpButtonTime = Time.time;
    }

    public void TakeOff() {
        float height = sc.Stats.JumpHeightSkill.Value;
        sc.VerticalSpeed.y = Mathf.Sqrt(2.0f * sc.Gravity * height);

        CurrentJump = new JumpData();
        CurrentTrick = new TrickData() { Trick = TrickState.None };
        NextTrickState = TrickState.None;
        Spin = Vector3.zero;
        BalanceSpin = 0;

        LastJumpTime = Time.time;
        LastJumpButtonTime = -100.0f;
        ReachedApex = false;
        IsJumping = true;
        IsLanding = false;
        IsFalling = false;
        state = JumpState.Takeoff;
        ElapsedJumpTime = 0;
        TotalAirTime = 0;

        sc.StartSimulation();
    }

    public void Update() {
        if (IsJumping) {
            ElapsedJumpTime += Time.deltaTime;
            TotalAirTime += Time.deltaTime;
            CurrentJump.TotalAirTime += Time.deltaTime;

            if (state == JumpState.Takeoff && ElapsedJumpTime > TakeOffTime) {
                state = JumpState.InAir;
            }

            // Air is the grab let go: no trick is held any more
            TrickState trick = NextTrickState == TrickState.Air ? TrickState.None : NextTrickState;
            if (trick != CurrentTrick.Trick) {
                CurrentTrick = new TrickData() { Trick = trick };
                if (trick != TrickState.None) {
                    CurrentJump.Tricks.Add(CurrentTrick);
                }
            }
            if (CurrentTrick.Trick != TrickState.None) {
                CurrentTrick.TotalTime += Time.deltaTime;
            }
        }
        else if (IsLanding) {
            ElapsedLandTime += Time.deltaTime;
            if (ElapsedLandTime > LandTime) {
                IsLanding = false;
                if (state == JumpState.Landing) {
                    state = JumpState.End;
                }
            }
        }
        else if (state == JumpState.End) {
            state = JumpState.Off;
        }
        else if (state == JumpState.Preparing && LastJumpButtonTime > LastJumpTime && Time.time > LastJumpButtonTime + JumpButtonTimeout) {
            // Space was released but the rider was not on the ground in time
            state = JumpState.Off;
        }

        if (IsFalling && sc.IsGrounded) {
            IsFalling = false;
        }
    }

    public void Land() {
        IsJumping = false;
        IsLanding = true;
        state = JumpState.Landing;
        ElapsedLandTime = 0;
        Spin = Vector3.zero;
        BaseSpin = Vector3.zero;
    }

    public void StartFall() {
        IsFalling = true;
    }
}
