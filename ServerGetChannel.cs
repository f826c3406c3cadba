using System;
using System.Collections;
using UnityEngine;

public class ServerGetChannel : IChannel<string>
{
    public JsonResponse Response;

    public IEnumerator GetAsync(string url)
    {
        Start();
        WWW www = new WWW(url);
        yield return www;

        if (www.error != null)
        {
            Debug.LogError(www.error);
            Completed(false);
        }
        else
        {
            Debug.Log("Serverchannel url:" + url + " data:" + www.text);
            // Invalid JSON is logged and reported as a failed completion instead of being thrown.
            try
            {
                Response = JsonFx.Json.JsonReader.Deserialize<JsonResponse>(www.text);
                Completed(Response.Status == "OK");
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
                Completed(false);
            }
        }
    }

    public JsonResponse Get(string url)
    {
        Start();
        WWW www = new WWW(url);
        while (!www.isDone) ;

        if (www.error != null)
        {
            Debug.LogError(www.error);
            // On a transport error, Get builds an Error envelope that holds the WWW error text and
            // returns it.
            Response = new JsonResponse();
            Response.Status = "Error";
            Response.ErrorDescription = www.error;
            Completed(false);
        }
        else
        {
            Debug.Log("Serverchannel url:" + url + " data:" + www.text);
            Response = JsonFx.Json.JsonReader.Deserialize<JsonResponse>(www.text);
            Completed(Response.Status == "OK");
        }
        return Response;
    }

    /// <summary>
    /// Load and Save are unsupported here and throw.
    /// </summary>
    public override IEnumerator Load()
    {
        throw new NotImplementedException();
    }

    public override IEnumerator Save(string item)
    {
        throw new NotImplementedException();
    }
}
