/*
 * Tracks a rider's progress through one course's gates, ordered from highest to lowest. Awake
 * gathers the Gate components under this object and sorts them by height. ResetScene clears every
 * gate and points NextGate back at the topmost one. ValidateAgainst is then polled with the rider.
 * It moves NextGate down the list as gates are taken, and it reports an end-zone hit if the rider
 * stays well below an untaken gate for too long.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Course : MonoBehaviour
{
	public string Name;
	public string ID;

    /// <summary>
    /// Sorted by descending world height in Awake, so index 0 is the highest gate.
    /// </summary>
    public List<Gate> Gates;
    public Gate NextGate;

    /// <summary>
    /// Position of NextGate in Gates. It is only advanced by ValidateAgainst and reset to 0 by
    /// ResetScene.
    /// </summary>
    int GateIndex;

    public string NextGateName = string.Empty;

	/// <summary>
	/// Seconds the rider may stay below an untaken NextGate before the end zone is triggered. It
	/// counts down by Time.deltaTime and is restored to 1 on reset and whenever a gate is passed.
	/// </summary>
	public float BelowTimeout = 1;

    public void Awake()
    {
        var GatesInScene = GetComponentsInChildren<Gate>();
        Gates = new List<Gate>();
        foreach (var g in GatesInScene)
        {
        	Gates.Add(g);
        }

        GateComparer gc = new GateComparer();

        Gates.Sort(gc);
    }

	public void ResetScene()
	{
		foreach (var gate in Gates)
		{
			gate.OnReset();
		}

		// With no gates, NextGate, GateIndex and BelowTimeout keep their previous values.
		if (Gates.Count > 0)
		{
			GateIndex = 0;
			NextGate = Gates[0];
			BelowTimeout = 1;
            NextGateName = NextGate.transform.parent.name;
		}
	}

    /// <summary>
    /// Acts only when the rider is more than 5 units below the bottom of NextGate's collider. For
    /// example, with a gate bounds min of y=100 and the rider at y=94, a taken gate advances the
    /// index, and an untaken one drains the timeout. After the last gate, GateIndex keeps growing
    /// but NextGate stays on the final gate. The return value is always true.
    /// </summary>
    public bool ValidateAgainst(SnowboardController sc)
    {
        if (sc.transform.position.y < NextGate.collider.bounds.min.y - 5)
        {

            if (NextGate.Taken == false)
            {
                BelowTimeout -= Time.deltaTime;

                // At 60 frames per second, a 1-second timeout runs out after about 60 frames spent
                // below a missed gate.
                if (BelowTimeout < 0)
                {
                    GameEvents.SendEvent(GameEventType.OnHitEndZone, sc);
                }
            }
            else
            {
                BelowTimeout = 1;

                GateIndex++;

                if (Gates.Count > GateIndex)
                {
                    NextGate = Gates[GateIndex];
                    NextGateName = NextGate.transform.parent.name;
                }
            }
        }

        return true;
    }

}

public class GateComparer : IComparer<Gate>
{
    public int Compare(Gate x, Gate y)
    {
        // Arguments are swapped (y compared to x) to sort descending: a gate at y=120 sorts before
        // one at y=80.
        return y.transform.position.y.CompareTo(x.transform.position.y);
    }
}
