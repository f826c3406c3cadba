/// <summary>
/// Declares a singleton-derived service with no members of its own.
/// </summary>
internal class AchievementService : Singleton<AchievementService>
{
}
