/*
 * Plain container of rider multipliers and boost limits, with every float starting at 1.
 */
using UnityEngine;

public class RiderStats
{
	public int NumBoosts = 0;
	public float Speed = 1;
	public float Turn = 1;
	public float Accleration = 1;
	public float Spin = 1;
	public float Landing = 1;
	public float Jump = 1;
	public float Tweak = 1;
	public float Grabs = 1;
	public float MaxBoostTime = 1;
	
	public int MaxNumBoosts = 1;
	
	public RiderStats()
	{
	}
}
