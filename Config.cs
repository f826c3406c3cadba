/*
 * Singleton that holds the game's ConfigItem and loads it from the server through a get channel.
 * Load runs the channel request on GameBase's coroutine runner with GameBase.ConfigURL. When the
 * channel completes, its data replaces ItemInstance; success sets Initialized and raises
 * OnConfigInitialized, and failure quits the application. Until then, Item returns the default
 * ConfigItem built in the constructor, whose URLs GameBase.Awake fills in.
 */
using System;
using System.Collections;
using UnityEngine;

public class Config : Singleton<Config>
{
    public event System.EventHandler OnConfigInitialized;
    public bool Initialized = false;

    static public ConfigItem Item { get { return Config.Instance.ItemInstance; } }
    private ServerGetChannel<ConfigItem> channel = new ServerGetChannel<ConfigItem>();

    private string configURL;

    public Config()
    {
        ItemInstance = new ConfigItem();
        channel.OnCompleted += new ChannelEventHandler<ConfigItem>(channel_OnCompleted);
    }

    private void channel_OnCompleted(IChannel<ConfigItem> sender, bool status)
    {
        ItemInstance = channel.Data;

        if (status == true)
        {
            Initialized = true;

            if(OnConfigInitialized != null)
            {
                OnConfigInitialized(this, null);
            }
            
        }
        else
        {
            Application.Quit();
        }
    }

    public bool Ongoing { get { return channel.Ongoing; } }

    public IEnumerator Initialize()
    {
        
        if (!channel.Ongoing) 
        {
            yield return new WaitForSeconds(1);
        }
    }

    public IEnumerator Load()
    {

        // Skips the load while a request is already in flight, so repeated calls do not start a
        // second request.
        if (!channel.Ongoing)
        {
            Debug.Log("Loading Config");
            yield return GameBase.StartCoroutine(channel.GetDataAsync(GameBase.ConfigURL));
        }
    }

    public ConfigItem ItemInstance;
}
