/*
 * Static wrappers around Unity's level loading that refuse to start a load while another is in
 * progress, or when the named level cannot be loaded yet.
 */
using UnityEngine;

public class SceneManager
{
    public static bool LoadScene(string name)
    {
        if (!Application.isLoadingLevel)
        {
            if (Application.CanStreamedLevelBeLoaded(name))
            {
                Application.LoadLevel(name);
                return true;
            }
        }
        return false;
    }

    public static bool CanLoadScene(string name)
    {
        return !Application.isLoadingLevel && Application.CanStreamedLevelBeLoaded(name);
    }
}
