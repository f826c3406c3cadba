/// <summary>
/// Five named values, Lift through Store, backed by integers 0 to 4 in order.
/// </summary>
public enum MapPointType
{
	Lift,
	Scooter,
	Helicopter,
	Hidden,
	Store
}
