/// <summary>
/// Nine values numbered 0 to 8; None sits at 7, so the default is Air.
/// </summary>
public enum TrickState
{
	Air,
	Shifty,
	Indie,
	Method,
	TailGrab,
	NoseGrab,
	Rail,
	None,
	LandTrick
}
