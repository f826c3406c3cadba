/// <summary>
/// Nine values numbered 0 to 8; Score is 0 and the default, Custom is 8.
/// </summary>
public enum TaskType
{
    Score,
    Jump,
    Destination,
    Trick,
    JumpAirTime,
    TotalAirTime,
    Course,
    Spin,
    Custom
}
