/*
 * Stores a value of type T in a browser cookie by evaluating JavaScript in the hosting page.
 * Saving serializes the item to JSON, passes it through SecurityLogic.EncryptDES when Encrypt is
 * set, and writes the cookie in one eval. Loading is a round trip: the eval reads the cookie and
 * hands it to GetCookieCallback through SendMessage, which reverses those steps, fills Data and
 * calls Completed.
 */
using System.Collections;

using JsonFx.Json;


using UnityEngine;
public class CookieChannel<T> : IChannel<T>
{
    public string GameObjectName = "CookieChannel";

    public string Domain = "games.example";

    public string Path = "/";

    public string UnityContent = "UnityContent";

    public string KongregateUnityObject = "kongregateUnitySupport.getUnityObject()";

    public string UnityObject = "unityObject";
    

    public string CookieName;

    public CookieChannel(string name,string gameObjectName,string unityContentDiv) : base()
    {
        this.ChannelType = ChannelType.Cookie;
        UnityContent = unityContentDiv;
        CookieName = name;
        GameObjectName = gameObjectName;
    }

    public CookieChannel(string name, string gameObjectName,string unityContentDiv, string domain, string path,string unityObject)
        : base()
    {
        UnityObject = unityObject;
        UnityContent = unityContentDiv;
        this.ChannelType = ChannelType.Cookie;
        CookieName = name;
        GameObjectName = gameObjectName;
        Domain = domain;
        Path = path;
    }

    public void SaveSync(T item)
    {
        string json = JsonWriter.Serialize(item);
        string output = "";
        if (Encrypt)
            output = SecurityLogic.EncryptDES(json);
        else
            output = json;

        SaveSync(output);
    }

    public void SaveSync(string value)
    {
        Start();
      
        CookieValue = value;
        
        // The cookie expires one year after the browser's clock, since 365*24*60*60*1000 =
        // 31,536,000,000 ms is added to date.getTime(). The placeholders are {0} name, {1} escaped
        // value, {2} path and {3} domain.
        string js = "var date = new Date();date.setTime(date.getTime()+(365*24*60*60*1000));document.cookie=\"{0}=\"+escape('{1}')+\";expires=\"+date.toGMTString()+\";path={2};domain={3};\"";
        string func = string.Format(js, CookieName, EscapeJs(value),Path,Domain);
        Application.ExternalEval(func);

        

    }

    private static string EscapeJs(string value)
    {
        if (string.IsNullOrEmpty(value))
            return value;
        // Backslashes are doubled first so that the backslashes added by the later replacements
        // are not doubled again; e.g. a'b becomes a\'b, which is valid inside the single-quoted
        // literal.
        return value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\"", "\\\"").Replace("\r", "\\r").Replace("\n", "\\n");
    }

    public void LoadAsync()
    {
        // The script takes the text after the first CookieName= up to the next ';' or the end and
        // unescapes it. It sends an empty param when no cookie matches.
        string cstr = "var param='';if (document.cookie.length > 0){c_name='" + CookieName + "';c_start = document.cookie.indexOf(c_name + '='); if (c_start != -1) { c_start = c_start + c_name.length + 1; c_end = document.cookie.indexOf(';', c_start); if (c_end == -1){ c_end = document.cookie.length;} param = unescape(document.cookie.substring(c_start, c_end)); }}" +
                                UnityObject + ".getObjectById('" + UnityContent + "').SendMessage('" + GameObjectName + "', 'GetCookieCallback', param)";

        Application.ExternalEval(cstr);
    }

    /// <summary>
    /// Encrypt must match its setting at save time, or DecryptDES gets plain JSON or the
    /// deserializer gets unreadable text.
    /// </summary>
    public void GetCookieCallback(string value)
    {
        CookieValue = value;
        string json = value;
        if (Encrypt)
            json = SecurityLogic.DecryptDES(value);
        else
            json = value;

        this.Data = JsonReader.Deserialize<T>(json);

        this.Completed(true);
    }

    public override IEnumerator Load()
    {
        // Completion comes from GetCookieCallback, not from this coroutine ending.
        LoadAsync();
        yield return 0;
    }

    public override IEnumerator Save(T item)
    {
        SaveSync(item);
        yield return 0;
    }

    string CookieValue;
}
