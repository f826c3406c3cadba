/*
 * Serializable inspector pair of a joint transform and its float effect weight.
 */
using UnityEngine;

[System.Serializable]
public class NonAffectedJoints : System.Object {
	// Transform of the joint
	public Transform joint;
	// Amount of effect this transform has on hair
	public float effect;
}
