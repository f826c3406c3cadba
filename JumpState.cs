using UnityEngine;

public enum JumpState {
	Off,		// Default state
	
	Preparing,	// Entering the jump, moving forward
	Takeoff,	// Player is at the top of the ramp
	InAir,		// In the air

	PreparingLanding,	// Player is on the ground, moving forward
	Landing,			// Player lands
	End			// Landing is over
}
