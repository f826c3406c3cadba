/*
 * Channel that stores one value of type T as JSON in a local file, optionally DES-encrypted
 * through SecurityLogic. LoadSync and SaveSync do the work synchronously and report the outcome
 * through Completed with true or false. Any exception they raise is caught and reported as false.
 * Load and Save wrap them as coroutines that finish after a single yield.
 */
using System.Collections;
using System.IO;

public class FileChannel<T> : IChannel<T>
{
    public FileChannel(string filename)             
    {
        ChannelType = ChannelType.File;
        Filename = filename;
    }

    public string Filename { get; private set; }

    public void LoadSync()
    {
        try
        {
            // OpenOrCreate creates an empty file when none exists. With Encrypt set, DecryptDES
            // then throws on the empty text, and the load reports false.
            var fsr = new FileStream(Filename, FileMode.OpenOrCreate, FileAccess.ReadWrite);
            var sr = new StreamReader(fsr);
            string streamContent = sr.ReadToEnd();
            sr.Close();

            string json;
            if (Encrypt)
                json = SecurityLogic.DecryptDES(streamContent);
            else
                json = streamContent;

            Data = JsonFx.Json.JsonReader.Deserialize<T>(json);
            Completed(true);
        }
        catch (System.Exception)
        {
            Completed(false);
        }
    }

    public void SaveSync(T item)
    {
        try
        {
            //stage one.. serialize
            var json = JsonFx.Json.JsonWriter.Serialize(item);
            //stage two... encrypt
            string output;
            if(Encrypt)
                output = SecurityLogic.EncryptDES(json);
            else
                output = json;

            // FileMode.Create truncates any existing file, so the new output replaces the old
            // contents completely.
            var fsr = new FileStream(Filename, FileMode.Create, FileAccess.ReadWrite);
            var sw = new StreamWriter(fsr);
            sw.Write(output);
            sw.Close();
            // Data is updated only after the write has succeeded.
            Data = item;
            Completed(true);
        }
        catch (System.Exception)
        {
            Completed(false);
        }
    }

    public override IEnumerator Load()
    {
        LoadSync();
        yield return 0;
    }

    public override IEnumerator Save(T item)
    {
        SaveSync(item);
        yield return 0;
    }
}
