/*
 * Keeps a value of type T as a JSON string in Unity PlayerPrefs under Key. Both operations run
 * synchronously and report only through Completed, without calling Start, so OnStarted is not
 * raised. Each coroutine wrapper has finished its work before its single yield.
 */
using System;
using System.Collections;

using UnityEngine;

using JsonFx.Json;
public class PrefsChannel<T> : IChannel<T>
{
    public string Key { get; private set; }

    public PrefsChannel( string key)
        : base()
    {
        ChannelType =ChannelType.Prefs;
        this.Key = key;
    }


    public void LoadSync()
    {
        try
        {
            // GetString returns an empty string for a missing key. Any exception while reading or
            // deserializing ends as Completed(false) and leaves Data unchanged.
            var json = PlayerPrefs.GetString(this.Key);
            Data = JsonReader.Deserialize<T>(json);
            Completed(true);
        }
        catch (Exception)
        {
            //Not serious
            Completed(false);
        }
    }

    public void SaveSync(T item)
    {
        try
        {
            var json = JsonWriter.Serialize(item);
            PlayerPrefs.SetString(this.Key, json);
            // Data is replaced only after SetString succeeds.
            Data = item;
            Completed(true);
        }
        catch (PlayerPrefsException)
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
