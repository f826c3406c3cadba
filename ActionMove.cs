/*
 * The ride's tuning values, read by SnowboardController.UpdateFunction. On the ground each frame
 * adds BoardDirection * AccSpeed * (0.3 * dot(fall line, board)) * (0.5 + 0.5 * Vertical) *
 * AccelerationSkill, so straight down any slope with Vertical held that is about
 * 1 * 0.28 * 1 * 0.3 = 0.085 m/s a frame (about 5 m/s per second at 60 frames) up to the
 * SpeedSkill cap; below CarveTreshold forward input multiplies it by PushSpeed to push off.
 * Braking (Vertical < 0) does not use these values.
 */
using UnityEngine;

public class ActionMove
{
    private SnowboardController sc;

    public float AccSpeed = 1.0f;           // acceleration along the board, per frame
    public float CarveTreshold = 5.0f;      // below this speed (m/s) forward input pushes off
    public float PushSpeed = 3.0f;          // the push multiplies the acceleration by this
    public float SpeedupTreshold = 3.0f;    // below this speed no snow is blasted
    public float MaxFallSpeed = 30.0f;      // m/s downward, reached after 1.5 s of free fall
    public float MaxPushSpeed = 5.0f;       // bodies are pushed at most this fast
    public float MaxLostControlTime = 1.5f; // seconds before control comes back

    public ActionMove(SnowboardController controller)
    {
        sc = controller;
    }
}
