/*
 * Posts one item to a server inside a coroutine: the item is serialized to JSON, DES-encrypted and
 * sent as a form field, and the outcome is reported through Completed with a success flag. Start
 * runs first. After the request returns, network errors, empty replies and parse exceptions all
 * end in a Completed(false) call.
 */
using System.Collections;
using UnityEngine;
using JsonFx.Json;

public class ServerSetChannelEncrypted<T> : IChannel<T>
{
    public JsonResponse Response;

    public IEnumerator SaveEncrypted(string url, string game, string type, T item)
    {
        Start();
        string varData = JsonWriter.Serialize(item);
        string encryptedData = SecurityLogic.EncryptDES(varData);

        // create a new form
        WWWForm form = new WWWForm();

        // add key and value fields
        form.AddField("gamename", game);
        form.AddField("type", type);
        form.AddField("data", encryptedData);

        WWW www = new WWW(url, form);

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
                    // Success requires the parsed reply's Status to equal "OK" exactly. A null
                    // deserialized reply throws here, and the catch then reports failure.
                    Completed(Response.Status == "OK");
                }
                else
                {

                    Debug.LogError("WWWdata is null or empty");
                    Completed(false);
                }                
            }
            catch (System.Exception ex)
            {
                
                Debug.LogError(ex);
                Completed(false);
            }
        }
    }    

    public override IEnumerator Load()
    {
        throw new System.NotImplementedException();
    }

    public override IEnumerator Save(T item)
    {
        throw new System.NotImplementedException();
    }
}
