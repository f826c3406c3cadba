/*
 * Holds the user profile as a singleton and runs its session requests through one ServerChannel.
 * StartSession, Register and EndSession each build a URL under Config.Item.BaseGetURL, run the
 * channel's Load through GameBase.StartCoroutine and wait for it, then update ItemInstance, which
 * Item exposes statically. Because the three share one channel, each does nothing while another
 * request is ongoing.
 */
using System.Collections;
using System;

using UnityEngine;

using JsonFx.Json;

public class UserProfile : Singleton<UserProfile>
{
    public bool Initialized = false;
    public UserProfileItem ItemInstance;
    public static UserProfileItem Item
    {
        get
        {
            return Instance.ItemInstance;
        }

    }

    public static bool HasContact;

    public event EventHandler UserLoggedIn;

    ServerChannel<UserProfileItem> profileItemChannel;

    public bool IsLoading
    {
        get { return profileItemChannel.Ongoing; }
    }

    public IEnumerator StartSession(string username,string password)
    {
        if (!profileItemChannel.Ongoing)
        {
            string urlString = "";
            Debug.Log("Starting session");

            // Uri.EscapeDataString keeps each credential in its own path segment; e.g. a password
            // a/b becomes a%2Fb.
            urlString = Config.Item.BaseGetURL + "/StartSession/"+GameBase.Name +"/"+ Uri.EscapeDataString(username) + "/" + Uri.EscapeDataString(password);
            
            yield return GameBase.StartCoroutine(profileItemChannel.Load(urlString));



            // A failed load leaves Data at its default, and that value is copied here.
            // UserLoggedIn is raised either way, so the channel's Status tells whether the attempt
            // worked.
            ItemInstance = profileItemChannel.Data;

            if (UserLoggedIn != null)
                UserLoggedIn.Invoke(this, null);

            Debug.Log("Starting session complete");
        }
    }

    public IEnumerator EndSession()
    {
        if (!profileItemChannel.Ongoing)
        {
            string urlString = Config.Item.BaseGetURL + "/EndSession/";
            Debug.Log("EndSession");
            yield return GameBase.StartCoroutine(profileItemChannel.Load(urlString));

            // The profile is cleared after the request, whatever its outcome.
            ItemInstance = null;

            Debug.Log("End Session complete");
        }
    }

    public IEnumerator Register(string username, string password, string email)
    {
        if (!profileItemChannel.Ongoing)
        {
            string urlString = "";
            Debug.Log("Registering user");

            urlString = Config.Item.BaseGetURL + "/Register/" + GameBase.Name + "/" + Uri.EscapeDataString(username) + "/" + Uri.EscapeDataString(password)+"/"+Uri.EscapeDataString(email);
            yield return GameBase.StartCoroutine(profileItemChannel.Load(urlString));



            ItemInstance = profileItemChannel.Data;

            Debug.Log("Registering user complete");
        }
    }

    public UserProfile()
    {
        profileItemChannel = ChannelFactory.CreateServerChannel<UserProfileItem>("key", "go");
        
       
    }
    


    
}
