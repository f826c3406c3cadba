/*
 * Fetches a URL whose reply is a JsonResponse envelope. When its Status is "OK", the envelope's
 * Data string is deserialized as plain JSON into T and stored in Data. GetDataAsync is a coroutine
 * that yields the WWW until the download ends, while GetData waits inside the call. Both call
 * Start before the request and Completed with the outcome.
 */
using System;
using System.Collections;
using UnityEngine;

public class ServerGetChannel<T> : IChannel<T>
{
    public JsonResponse Response;

    public IEnumerator GetDataAsync(string url)
    {
        Start();
        Debug.Log("Sending url:" + url);
        var www = new WWW(url);
        yield return www;

        Debug.Log("Serverchannel url:" + url + " data:" + www.text);
        if (www.error != null)
        {
            Debug.LogError(www.error);
            Completed(false);
        }
        else
        {
            try
            {
                Response = JsonFx.Json.JsonReader.Deserialize<JsonResponse>(www.text);

                // Any status other than "OK" is reported as a failure and leaves Data as it was.
                if (Response.Status == "OK")
                {
                    Data = JsonFx.Json.JsonReader.Deserialize<T>(Response.Data);
                    Completed(true);
                }
                else { Completed(false); }
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
                Completed(false);
            }
        }
    }

    public T GetData(string url)
    {
        Start();
        WWW www = new WWW(url);
        while (!www.isDone) ;

        if (www.error != null)
        {
            Debug.LogError(www.error);
            Completed(false);
        }
        else
        {
            Debug.Log("Serverchannel url:" + url + " data:" + www.text);
            Response = JsonFx.Json.JsonReader.Deserialize<JsonResponse>(www.text);

            if (Response.Status == "OK")
            {
                Data = JsonFx.Json.JsonReader.Deserialize<T>(Response.Data);
                Completed(true);
                return Data;
            }
            else { Completed(false); }
        }
        // Reached on a transport error or a non-OK status. A reply that fails to deserialize
        // throws to the caller here, whereas GetDataAsync catches it.
        return default(T);
    }

    public override IEnumerator Load()
    {
        throw new NotImplementedException();
    }

    public override IEnumerator Save(T item)
    {
        throw new NotImplementedException();
    }
}
