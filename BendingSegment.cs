/*
 * Serializable inspector settings for bending a chain of transforms from firstTransform to
 * lastTransform: a multiplier, angle limits, a response rate and a threshold. The internal fields
 * are not serialized by Unity and hold working values.
 */
using UnityEngine;

[System.Serializable]
public class BendingSegment : System.Object
{
	public Transform firstTransform;
	public Transform lastTransform;
	
	public float bendingMultiplier = 0.6f;
	
	public float maxAngleDifference = 30.0f;
	
	public float maxBendingAngle = 80.0f;
	
	public float responsiveness = 5.0f;
	
	public float thresholdAngleDifference = 0.0f;
	
	// Internally used variables:
	internal float angleH = 0.0f;
	internal float angleV = 0.0f;
	internal Vector3 dirUp = Vector3.zero;
	internal Vector3 referenceLookDir = Vector3.zero;
	internal Vector3 referenceUpDir = Vector3.zero;
	internal int chainLength = 0;
	internal Quaternion[] origRotations = null;
}
