/*
 * The board's trail in the snow. While emit is on, each frame adds the board's position (with
 * the ground normal, the width SetSize gave and the time) to Points; points older than Time
 * seconds age out whether it emits or not. SnowboardController switches it on the ground.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimeTrails : MonoBehaviour
{
    public class TrailPoint
    {
        public Vector3 Position;
        public Vector3 Normal;
        public float Size;
        public float Time;
    }

    public bool emit = false;
    public float Time = 2.0f;   // seconds a point lives
    public float Size = 1.0f;

    [System.NonSerialized]
    public Vector3 GroundNormal = Vector3.up;

    public List<TrailPoint> Points = new List<TrailPoint>();

    public void SetSize(float size)
    {
        Size = size;
    }

    void LateUpdate()
    {
        float now = UnityEngine.Time.time;
        while (Points.Count > 0 && now - Points[0].Time > Time)
        {
            Points.RemoveAt(0);
        }
        if (emit)
        {
            Points.Add(new TrailPoint() { Position = transform.position, Normal = GroundNormal, Size = Size, Time = now });
        }
    }
}
