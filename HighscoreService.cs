/*
 * Caches highscore views per level key and loads or saves them through encrypted server channels,
 * in coroutines run on GameBase. GetHighscore replaces a level's cached entry once its download
 * ends. SaveHighscore raises OnHighscoreSaved only when the save channel reports success.
 * GetItemByKey returns the cached entry, or creates and caches an empty placeholder.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HighscoreService : Singleton<HighscoreService>
{    
    public event HighscoreSavedHandler OnHighscoreSaved;

    protected Dictionary<string, HighscoreViewItem> Highscores = new Dictionary<string, HighscoreViewItem>();

    ServerGetChannelEncrypted<HighscoreViewItem> getHighscoreChannel = new ServerGetChannelEncrypted<HighscoreViewItem>();
    ServerSetChannelEncrypted<HighscoreItem> setHighscoreChannel = new ServerSetChannelEncrypted<HighscoreItem>();

    public bool IsLoading
    { 
        get
        {
            // True while either channel has a request in flight.
            return getHighscoreChannel.Ongoing || setHighscoreChannel.Ongoing;
        } 
    }

    /// <param name="key"></param>
    /// <returns></returns>
    public HighscoreViewItem GetItemByKey(string key)
    {        
        if (Highscores.ContainsKey(key))
        {
            return Highscores[key];
        }
        else
        {
            // A missing key gets an empty view with empty lists and a null own score. It is
            // stored, so repeated lookups return the same object until GetHighscore replaces it.
            HighscoreViewItem item = new HighscoreViewItem();
            item.FriendHighscore = new List<HighscoreItem>();
            item.Highscore = new List<HighscoreItem>();            
            item.MyHighscore = null;
          
            Highscores[key] = item;
            
            return item;
        }
    }

    public IEnumerator GetHighscore(string level)
    {
        Debug.Log("Started getHighscoreChannel highscore");
        string url = Config.Item.BaseGetURL + "/GetHighscore/" + GameBase.Name + "/Highscore/null/" + level;
        yield return GameBase.StartCoroutine(getHighscoreChannel.GetEncrypted(url));
        // Stored once the download coroutine has finished, without checking the channel's status.
        Highscores[level] = getHighscoreChannel.Data;

        Debug.Log("Completed getHighscoreChannel highscore");
    }

    public IEnumerator SaveHighscore(HighscoreItem item)
    {
        Debug.Log("Started SaveHighscore" + item.LevelName + " Score: " + item.Score);
        string url = Config.Item.BasePostURL + "/SaveHighscore";
        yield return GameBase.StartCoroutine(setHighscoreChannel.SaveEncrypted(url, GameBase.Name, "Highscore", item));

        if (OnHighscoreSaved != null && setHighscoreChannel.Status)
        {
            OnHighscoreSaved(this, item);
        }

        Debug.Log("Complted SaveHighscore");
    }
}
