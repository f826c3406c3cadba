/*
 * Holds the server base URLs for get, post and host, and all of them start empty.
 */
using UnityEngine;

public class ConfigItem
{
    public bool Initialized = false;

    public string BasePostURL = "";
    public string BaseGetURL = "";
    public string HostURL = "";
}
