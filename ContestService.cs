/*
 * Declares a singleton-derived contest service with no members of its own.
 */
using UnityEngine;

public class ContestService : Singleton<ContestService>
{
}
