using UnityEngine;

public class CookieLink : MonoBehaviour
{
    public static void Create(string name)
    {
    }

    public void Create(string key, string contentDiv, string domain, string path)
    {
    }

    public void Save()
    {

    }


    public void Load()
    {
    }

    public string CookieContent;

    public void GetCookieCallback(string content)
    {
        CookieContent = content;
    }

    public CookieChannel<string> channel;
}
