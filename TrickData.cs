/*
 * One trick done during a jump: which grab (or rail) it was and how many seconds it was held.
 * RideData scores and rewards it by both.
 */
using UnityEngine;

public class TrickData
{
    public TrickState Trick = TrickState.None;
    public float TotalTime = 0;
}
