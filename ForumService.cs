/*
 * Declares an empty singleton service for forums with no members.
 */
using UnityEngine;

internal class ForumService : Singleton<ForumService>
{
}
