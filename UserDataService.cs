/*
 * Starts encrypted server reads and writes of a user's per-level and per-game data as coroutines
 * on GameBase. Each method builds a URL from Config and the game name, then returns at once.
 * Downloaded results land in the public get channels when the coroutine ends. Both saves post to
 * the same endpoint, told apart by a type field of "Level" or "Game".
 */
using UnityEngine;

internal class UserDataService
{
    public ServerGetChannelEncrypted<UserLevelItem> getUserLevelChannel = new ServerGetChannelEncrypted<UserLevelItem>();
    public ServerGetChannelEncrypted<UserGameItem> getUserGameChannel = new ServerGetChannelEncrypted<UserGameItem>();
    
    ServerSetChannelEncrypted<UserLevelItem> setUserLevelChannel = new ServerSetChannelEncrypted<UserLevelItem>();
    ServerSetChannelEncrypted<UserGameItem> setUserGameChannel = new ServerSetChannelEncrypted<UserGameItem>();

    public void GetLevelData(string level)
    {
        string url = Config.Item.BaseGetURL + "/GetUserData/" + GameBase.Name + "/LevelData/null/" + level;
        Debug.Log("Starting GetLevelData " + url);
        GameBase.StartCoroutine(getUserLevelChannel.GetEncrypted(url));
        // Logged right after the coroutine starts, not when the download finishes, so the
        // channel's data may not be ready at this point.
        Debug.Log("Completed GetLevelData");
    }

    public void SaveLevelData(UserLevelItem item)
    {
        string url = Config.Item.BasePostURL + "/SaveUserData";
        Debug.Log("Started SaveLevelData " + url);
        GameBase.StartCoroutine(setUserLevelChannel.SaveEncrypted(url, GameBase.Name, "Level", item));
        Debug.Log("Completed SaveLevelData");
    }

    public void GetGameData(string key)
    {
        string url = Config.Item.BaseGetURL + "/GetUserData/" + GameBase.Name + "/GameData/null/" + key;
        Debug.Log("Started GetGameData " + url);
        GameBase.StartCoroutine(getUserGameChannel.GetEncrypted(url));
        Debug.Log("Completed GetGameData");
    }

    public void SaveGameData(UserGameItem item)
    {
        string url = Config.Item.BasePostURL + "/SaveUserData";
        Debug.Log("Started SaveGameData " + url);
        GameBase.StartCoroutine(setUserGameChannel.SaveEncrypted(url, GameBase.Name, "Game", item));
        Debug.Log("Completed SaveGameData");
    }
}
