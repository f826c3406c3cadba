/*
 * Channel that fetches a JsonResponse envelope whose Data is DES-encrypted JSON, decrypts it with
 * SecurityLogic and deserializes it into T. GetEncrypted resets Data and calls Start. It then
 * reports Completed(true) for an OK envelope, whether or not it carries a payload. It reports
 * false for transport errors, bodies that are not JSON, a non-OK status, or any exception.
 */
using System;
using System.Collections;
using UnityEngine;

public class ServerGetChannelEncrypted<T> : IChannel<T>
{
    private JsonResponse Response;

    public IEnumerator GetEncrypted(string url)
    {
        Start();
        Data = default(T);
        Debug.Log("Started get: " + url);
        WWW www = new WWW(url);
        yield return www;

        if (www.error != null)
        {
            Debug.LogError("Error: " + www.error);
            Completed(false);
        }
        else
        {
            try
            {
                Debug.Log(www.text);

                // Only text that starts with a brace is parsed, so an empty body or an HTML error
                // page counts as a failure.
                if (!string.IsNullOrEmpty(www.text) && www.text.StartsWith("{"))
                {
                    Debug.Log("Channel get: " + www.text);
                    Response = JsonFx.Json.JsonReader.Deserialize<JsonResponse>(www.text);

                    if (Response.Status != "OK")
                    {
                        Completed(false);
                    }
                    else if (!string.IsNullOrEmpty(Response.Data))
                    {
                        var json = SecurityLogic.DecryptDES(Response.Data);
                        Data = JsonFx.Json.JsonReader.Deserialize<T>(json);
                        Completed(true);
                    }
                    else
                    {
                        // An OK envelope with empty Data still succeeds, leaving Data at the
                        // default(T) set at the start.
                        Completed(true);
                    }
                }
                else
                {
                    Debug.LogError(www.text);
                    Completed(false);
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
                Completed(false);
            }
        }
    }

    /// <summary>
    /// Load and Save throw, because only GetEncrypted is supported.
    /// </summary>
    public override IEnumerator Load()
    {
        throw new NotImplementedException();
    }

    public override IEnumerator Save(T item)
    {
        throw new NotImplementedException();
    }
}
