/*
 * MonoBehaviour that pairs a GameObject with a string cookie channel. The static Create spawns
 * that object so it survives scene loads. The instance Create must then build the channel before
 * Save or Load is called. GetCookieCallback stores the text it receives in CookieContent, and Save
 * writes that text through the channel.
 */
using UnityEngine;

public class CookieLink : MonoBehaviour
{
    public static void Create(string name)
    {
        DontDestroyOnLoad(new GameObject(name, typeof(CookieLink)));
    }

    public void Create(string key, string contentDiv, string domain, string path)
    {
        channel = new CookieChannel<string>(key, name, contentDiv, domain, path, "unityObject");
    }

    public void Save()
    {
        channel.SaveSync(CookieContent);
    }


    public void Load()
    {
        channel.LoadAsync();
    }

    public string CookieContent;

    public void GetCookieCallback(string content)
    {
        CookieContent = content;
    }

    public CookieChannel<string> channel;
}
