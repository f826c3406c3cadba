/// <summary>
/// Defines the status of an achievement.
/// </summary>
public enum AchievementStatus
{
    Completed = 0,
    Canceled = 1,
    NotStarted = 2
}
