/*
 * Takes one GUIText popup through fade-in, hold and fade-out by setting its material's alpha, then
 * destroys its GameObject. States 0, 1 and 2 are those three phases, with t reset at each change.
 * When Speed is positive the popup also drifts upward through Position.
 */
using UnityEngine;

public class PopupGUIText : MonoBehaviour
{

    public Color color;

    public Vector3 Position;

    public float WaitTime = 1.0f;

    public float FadeInTime = 1.0f;
    public float FadeOutTime = 1.0f;

    public float Speed = 0.01f;

    private string _text;

    public string Text
    {
        get { return _text; }
        set { _text = value;
            // Writes straight to the GUIText component, so it works before Start.
            guiText.text = value;
        }
    }

    private float t;
    private int state = 0;

    public void SetTimes(float fadeIn, float wait, float fadeOut) {
        FadeInTime = fadeIn;
        WaitTime = wait;
        FadeOutTime = fadeOut;
    }

    // Use this for initialization
    void Start()
    {
        // Copies the material colour and hides it, so the fade-in starts from invisible.
        color = guiText.material.color;
        color.a = 0;
        guiText.material.color = color;
    }

    // Update is called once per frame
    void Update()
    {
        // Set Position
        if (Speed > 0)
        {
            Position.y += Speed * Time.deltaTime;
            transform.position = Position;
        }

        t += Time.deltaTime;
        if (state == 0)
        {
            // Rises linearly: with FadeInTime 1, alpha is 0.5 after half a second.
            color.a = t / FadeInTime;

            if (t > FadeInTime)
            {
                t = 0;
                color.a = 1;
                state = 1;
            }

            guiText.material.color = color;
        }
        else if (state == 1)
        {
            if (t > WaitTime)
            {
                t = 0;
                state = 2;
            }
        }
        else if (state == 2)
        {
            color.a = 1 - (t / FadeOutTime);

            if (t > FadeOutTime)
            {
                color.a = 0;
                t = 0;
                // Destroy takes effect at frame end, so the colour write below still runs.
                Destroy(gameObject);
            }
            guiText.material.color = color;
        }
    }
}
