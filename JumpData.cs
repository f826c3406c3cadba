/*
 * What one jump did: its tricks in order, its air time and its rotation, and how it landed.
 * ActionJump fills it in the air, SnowboardController at the landing, and RideData writes its
 * Score and N180 when Mission.OnLand scores it.
 */
using UnityEngine;
using System.Collections.Generic;

public class JumpData
{
    public List<TrickData> Tricks = new List<TrickData>();
    public float TotalAirTime = 0;
    public int N180 = 0;
    public float Score = 0;
    public bool PerfectLanding = false;

    // x = the spin in radians, y = the balance (forward/backward lean)
    public Vector3 TotalJumpRotation = Vector3.zero;

    // |dot| of the board's forward and its velocity at the landing (signed when control is lost)
    public float LandingAccuracy = 0;
}
