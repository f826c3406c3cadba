/*
 * Stretches four wire meshes from this lift's four slot transforms to the matching slots of
 * NextLift. Awake looks up the child slots and wires by fixed names. Start then lays out each
 * wire, so a lift with no NextLift leaves its wires untouched. Each wire is pointed along the
 * slot-to-slot direction and its z scale is set from the span length.
 */
using UnityEngine;
using System.Collections.Generic;

public class LiftWire : MonoBehaviour
{

    public Vector3 StartOffset;
    public Vector3 EndOffset;

    Vector3 StartPoint;
    Vector3 EndPoint;

    private Transform LiftPole01;
    private Transform LiftPole02;
    private Transform LiftPole03;
    private Transform LiftPole04;

    public LiftWire NextLift;

    public Transform Wire01;
    public Transform Wire02;
    public Transform Wire03;
    public Transform Wire04;

    private List<Transform> Wires;
    public List<Transform> Slots;

    public void Awake()
    {
        Wires = new List<Transform>();
        Slots = new List<Transform>();

        // Slot and wire lists are indexed 0–3 in this fixed order, and SetupWire pairs the entries
        // with the same index.
        Slots.Add(transform.FindChild("LiftSlot01"));
        Slots.Add(transform.FindChild("LiftSlot02"));
        Slots.Add(transform.FindChild("LiftSlot03"));
        Slots.Add(transform.FindChild("LiftSlot04"));

        Wires.Add(transform.FindChild("LiftWire01"));
        Wires.Add(transform.FindChild("LiftWire02"));
        Wires.Add(transform.FindChild("LiftWire03"));
        Wires.Add(transform.FindChild("LiftWire04"));
    }

    /// <summary>
    /// Relies on NextLift's Awake having filled its Slots. Unity runs every Awake before any Start
    /// for objects present at load.
    /// </summary>
    public void Start()
    {
        if (NextLift == null)
            return;

        for (int i = 0; i < 4; i++)
        {
            SetupWire(i);
        }
    }
    public void SetupWire(int index)
    {
        StartPoint = Slots[index].position;
        EndPoint = NextLift.Slots[index].transform.position;

        Vector3 AbsoluteScale;
        Vector3 AbsoluteEndPosition = EndPoint- StartPoint;
        AbsoluteScale = Wires[index].localScale;
        // The z scale is the span length times 0.2 times 0.39; a 50-unit span gives a z scale of
        // 3.9.
        AbsoluteScale.z = AbsoluteEndPosition.magnitude * 0.2f * 0.39f;
        
        Vector3 relativePos = (AbsoluteEndPosition).normalized;

        // FromToRotation turns the wire's local forward axis onto the direction toward the next
        // lift.
        Wires[index].rotation = Quaternion.FromToRotation(Vector3.forward, relativePos);
        Wires[index].position = StartPoint + relativePos * AbsoluteScale.x * 0.5f;
        Wires[index].localScale = AbsoluteScale;
    }
}
