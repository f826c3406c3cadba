/*
 * Declares an empty singleton service for challenges with no members.
 */
using JsonFx.Json;

internal class ChallengeService : Singleton<ChallengeService>
{
}
