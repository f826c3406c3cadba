/// <summary>
/// Five values numbered 0 to 4; New is 0 and so is the default value.
/// </summary>
public enum MissionState
{
    New,
    Ongoing,
    Completed,
    Failed,
    Aborted
}
