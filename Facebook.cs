/*
 * Bridges posting a challenge to the hosting web page. Publish checks its four texts and, only in
 * the web player, builds a call to the page's PostFBChallenge function with each text escaped as a
 * JavaScript string literal, then evaluates it. When PublishCompleted is later called with a post
 * id, it raises PublishCompletedEvent with that id parsed.
 */
using System;
using UnityEngine;


public class FacebookPublishEventArgs
{
    public bool Success = true;
    public long? post_id;
}

public class Facebook : MonoBehaviour
{
    public event FacebookPublishEventHandler PublishCompletedEvent;

    /// <summary>
    /// Publishes a challenge (only works for web player right now)
    /// </summary>
    /// <param name="url">URL.</param>
    /// <param name="playText">Play text.</param>
    /// <param name="userText">User text.</param>
    /// <param name="caption">Caption.</param>
    public bool Publish(string url, string playText, string userText, string caption,string fbuid)
    {
        if (GameBase.IsWebPlayer)
        {

            if (string.IsNullOrEmpty(url))
                return false;

            if (string.IsNullOrEmpty(playText))
                return false;

            if (string.IsNullOrEmpty(userText))
                return false;

            if (string.IsNullOrEmpty(caption))
                return false;


            string cstr = string.Format("PostFBChallenge(\"{0}\", \"{1}\", \"{2}\", \"{3}\", {4})", EscapeJs(url), EscapeJs(playText), EscapeJs(userText), EscapeJs(caption),fbuid);
            Application.ExternalEval(cstr);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Backslashes are escaped first so that the backslashes added for quotes and line breaks are
    /// not doubled again; null or empty comes back unchanged.
    /// </summary>
    private static string EscapeJs(string value)
    {
        if (string.IsNullOrEmpty(value))
            return value;
        return value.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
    }

    public void PublishCompleted(string post_id)
    {
        if (PublishCompletedEvent != null)
        {

            // An empty id still reports success, with a null post_id.
            if (string.IsNullOrEmpty(post_id))
            {
                PublishCompletedEvent(this, new FacebookPublishEventArgs() { Success = true, post_id = null });
				return;
            }

            long postId = -1;

            // A failed parse leaves postId at 0, TryParse's out value, so "abc" is reported as
            // post 0 with Success still true.
            long.TryParse(post_id, out postId);
			
            PublishCompletedEvent(this, new FacebookPublishEventArgs() { Success = true, post_id = postId});
        }

    }
}
