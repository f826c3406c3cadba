/*
 * Declares a generic singleton service holding one server channel for T.
 */
using UnityEngine;

internal class SaveGameService<T> : Singleton<UserProfile>
{
    ServerChannel<T> serverChannel;
}
