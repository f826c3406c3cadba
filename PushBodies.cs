/*
 * Lets a CharacterController carrying a SnowboardController shove loose rigidbodies it runs into,
 * horizontally and at a speed tied to the rider's capped speed.
 */
using UnityEngine;

public class PushBodies : MonoBehaviour 
{
	public LayerMask pushLayers;
	private SnowboardController creature;
	public float PushPower = .5f;
	
	void Start() 
	{
		// Needs a SnowboardController on the same object; the hit handler reads its speed.
		creature = GetComponent<SnowboardController>();
		pushLayers.value =LayerMask.NameToLayer("Environment");
	}
	
	void OnControllerColliderHit(ControllerColliderHit hit) 
	{
		Rigidbody body = hit.collider.attachedRigidbody;
		
		// no rigidbody
		if (body == null || body.isKinematic)
			return;
		//direction of push
		if (hit.moveDirection.y < -0.3)
			return;
		
		Vector3 pushDir = new Vector3(hit.moveDirection.x, 0, hit.moveDirection.z);

		// Apply the push
		body.velocity = pushDir * PushPower * Mathf.Min(creature.Speed, creature.Move.MaxPushSpeed);
	}
}
