/*
 * Holds icon textures assigned on the component. The first instance registers itself and persists
 * across scene loads, while later copies destroy their GameObject; Instance is null until the
 * first Awake runs.
 */
using UnityEngine;

public class IconFactory : MonoBehaviour
{
    private static IconFactory instance;
    public static IconFactory Instance
    {
        get
        {
            return instance;
        }
    }

    public Texture2D Icon_OK;
    public Texture2D Icon_Fail;
    public Texture2D Icon_Lift;
    public Texture2D Icon_Heli;
    public Texture2D Icon_Scooter;
    
    private static int LoaderCount = 0;
    public static Vector3 iconScale = new Vector3(0.01f, 0.01f, 1);

    public void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
