/*
 * Holds the event name strings passed to GameEvents.SendEvent. Listener objects declare methods
 * with the same names, such as OnResetScene and OnLand in RideStateManager, so a change to a
 * string has to match those method names.
 */
using UnityEngine;

public static class GameEventType
{
    public static readonly string OnHitEndZone="OnHitEndZone";
    public static readonly string OnCompletedMission = "OnCompletedMission";
    public static readonly string OnAbortMission = "OnAbortMission";
    public static readonly string OnGotoLocation = "OnGotoLocation";
    public static readonly string OnStartMission ="OnStartMission";
    public static readonly string OnStartScene = "OnStartScene";
    public static readonly string OnResetScene = "OnResetScene";
    public static readonly string OnQuit = "OnQuit";
	public static readonly string OnLand = "OnLand";
	
    public static readonly string GateTaken = "GateTaken";
	public static readonly string MountainLoaded = "MountainLoaded";
	}
