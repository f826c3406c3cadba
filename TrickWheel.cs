/// <summary>
/// Five values numbered 0 to 4; Center is 4, while Up is the default.
/// </summary>
public enum TrickWheel
{
	Up,
	Right,
	Down,
	Left,
	Center
}
