/*
 * Broadcasts named messages to registered GameObjects. AddListener and RemoveListener keep a
 * duplicate-free list in the lazily created single instance. SendEvent calls the named method on
 * each listener through SendMessage, and a listener without that method is passed over without an
 * error.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using JsonFx.Json;


public class GameEvents
{
    private static GameEvents instance;

    private System.Collections.ArrayList listeners;

    public GameEvents()
    {
        if (instance != null)
        {
            UnityEngine.Debug.LogError("Cannot have two instances of singleton. Self destruction in 3...");
            return;
        }
        else
        {
            instance = this;
        }
        this.listeners = new System.Collections.ArrayList();
    }

    public static GameEvents Instance
    {
        get
        {
            if (instance == null)
                instance = new GameEvents();
            return instance;
        }
    }

    public static void SendEvent(string method, UnityEngine.Object val = null)
    {
        System.Collections.Generic.List<UnityEngine.GameObject> leaveList = new System.Collections.Generic.List<UnityEngine.GameObject>();
        // A destroyed GameObject compares equal to null in Unity. Such listeners are collected and
        // removed only after the loop, because changing the ArrayList inside its own foreach
        // throws.
        foreach (UnityEngine.GameObject l in GameEvents.Instance.listeners)
        {
            if (l == null)
            {

                leaveList.Add(l);
                continue;
            }

            l.SendMessage(method, val, UnityEngine.SendMessageOptions.DontRequireReceiver);
        }
        foreach (UnityEngine.GameObject l in leaveList)
        {
            GameEvents.Instance.listeners.Remove(l);
        }
    }

    public static UnityEngine.GameObject AddListener(UnityEngine.GameObject listener)
    {
        if (!GameEvents.Instance.listeners.Contains(listener))
            GameEvents.Instance.listeners.Add(listener);
        // Returns the same listener whether or not it was already in the list.
        return listener;

    }

    public static bool RemoveListener(UnityEngine.GameObject listener)
    {
        if (!GameEvents.Instance.listeners.Contains(listener))
            return false;
        GameEvents.Instance.listeners.Remove(listener);

        return true;
    }
    
}
 
class EventService : Singleton<EventService>
{


}
