/// <summary>
/// Three values numbered 0 to 2; FreeRide, at 0, is the default value.
/// </summary>
public enum RideMode
{
    FreeRide,
    Mission,
    Race
}
