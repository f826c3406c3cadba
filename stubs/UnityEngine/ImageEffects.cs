// Stand-ins for the image-effect and head-look scripts the game's objects carry: they hold the values the game
// sets; nothing is drawn and no bone is turned.
using UnityEngine;

public class MotionBlur : MonoBehaviour { }

public class GlowEffect : MonoBehaviour
{
    public float glowIntensity = 1.5f;
    public float blurSpread = 0.6f;
}

public class HeadLookController : MonoBehaviour
{
    public Vector3 target;
    public float effect = 1f;
}
