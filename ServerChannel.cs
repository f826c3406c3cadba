/*
 * Loads and saves a value of type T over HTTP with Unity's WWW class. A load expects a JSON
 * JsonResponse whose Status is "OK" and whose Data string, when present, is decrypted and
 * deserialized into T. A save serializes the item, always passes it through
 * SecurityLogic.EncryptDES regardless of Encrypt, and posts it as a form with the game and type
 * values. Every outcome ends in Completed.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


using JsonFx.Json;

public class ServerChannel<T> : IChannel<T>
{
    private JsonResponse Response;

    private string game;

    private string getUrl = "";
    private string setUrl = "";

    private string type = "";

    public ServerChannel(string game, string type, string getUrl, string setUrl)
    {
        ChannelType = ChannelType.Server;
        this.game = game;
        this.type = type;
        this.getUrl = getUrl;
        this.setUrl = setUrl;
    }

    public override IEnumerator Load()
    {
        string url = getUrl;

        // The parameterless Load and Save use the URLs given to the constructor. The overloads
        // accept any URL, which UserProfile uses to build a path for each call.
        yield return Load(url);

    }

    public IEnumerator Load(string url)
    {
        Start();
        // Data is reset first so that a failed load leaves default(T) rather than an older result.
        Data = default(T);

        Debug.Log("Started get");
        WWW www = new WWW(url);
        // Yielding the WWW object suspends the coroutine until the request finishes.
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
                // A body that is empty or does not start with '{' is logged and treated as failure
                // without being parsed.
                if (!string.IsNullOrEmpty(www.text) && www.text.StartsWith("{"))
                {
                    Debug.Log("Channel get: " + www.text);
                    Response = JsonReader.Deserialize<JsonResponse>(www.text);


                    // Status must equal "OK" exactly. Any other value, including null, is a
                    // failure and Data stays default.
                    if (Response.Status != "OK")
                    {
                        Completed(false);
                    }
                    else
                    {
                        // An OK reply with empty Data still counts as success, and Data stays at
                        // default(T).
                        if (!string.IsNullOrEmpty(Response.Data))
                        {
                            string json = SecurityLogic.DecryptDES(Response.Data);
                            Data = JsonReader.Deserialize<T>(json);
                            Completed(true);
                        }
                        else
                        {
                            //Success but no data
                            Completed(true);
                        }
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
                // Exceptions from parsing, decryption or deserializing into T all end as failure.
                Debug.LogError(ex);
                Completed(false);
            }
        }
    }

    public override IEnumerator Save(T item)
    {
        string url = setUrl;
        yield return Save(item, url);
    }

    public IEnumerator Save(T item, string url)
    {
        Start();
        string data = JsonWriter.Serialize(item);
        string encryptedData = SecurityLogic.EncryptDES(data);
        
		
        WWWForm form = new WWWForm();
        form.AddField("gamename", game);
        form.AddField("type",type);
        form.AddField("data", encryptedData);

        WWW www = new WWW(url,form);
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
                Debug.Log("Channel set response: " + www.text);
                if (!string.IsNullOrEmpty(www.text))
                {
					Response = JsonReader.Deserialize<JsonResponse>(www.text);
					
                    // A save succeeds only when the body is non-empty and its Status is exactly
                    // "OK". A save leaves Data unchanged.
                    Completed(Response.Status == "OK");

                }
                else
                {
                    Debug.LogError("WWWdata is null or empty");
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
}
