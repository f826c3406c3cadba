/*
 * Animates a 3D TextMesh popup. It drifts by Speed per second, turns relative to the main camera
 * and fades its renderer's alpha. FadeIn sets state 1, which hands off to Wait (state 3), which
 * hands off to FadeOut (state 2), which destroys the object. State 0 does nothing, so a popup left
 * in it stays until something starts a fade.
 */
using UnityEngine;

public class PopupText : MonoBehaviour {
	
	private float FadeInTime = 0.5f;
	private float FadeOutTime = 2.4f;
	private float WaitTime = 1f;
	public Vector3 Speed = new Vector3(0,0.1f,0);
	
	private float t;
	/// <summary>
	/// Applied in Start; the default of 0 hides a popup whose alpha was never set.
	/// </summary>
	private float alpha;
    private int state;
    private string text = "-";
    private Color color = Color.white;


    public void SetText(string text)
    {
        this.text = text;
        ((TextMesh)gameObject.GetComponent(typeof(TextMesh))).text = text;
    }

    public string GetText()
    {
        return text;
    }
	
	// Use this for initialization
	void Start () {
		// Start runs after the spawn frame, so an alpha given by SetAlpha right after Instantiate
		// is applied again here.
		color.a = alpha;
		this.renderer.material.color = color;
    }

    public void SetColor(Color color)
    {
        this.color = color;
		this.renderer.material.color = color;
    }

    public void SetAlpha(float a)
    {
        this.alpha = a;
        color.a = alpha;
		this.renderer.material.color = color;
    }
	
	public void FadeIn() {
        state = 1;
        color = renderer.material.color;
        color.a = 0;
		renderer.material.color = color;
        t = 0;
	}
	
	public void FadeOut() {
		state = 2;
		t = 0;
	}

    public void Wait()
    {
        state = 3;
        t = 0;
    }
	
	// Update is called once per frame
	void Update () {
        transform.position += Speed * Time.deltaTime;
        transform.LookAt(transform.position + (transform.position - Camera.mainCamera.transform.position));

		if (state == 1) {
			// Min keeps alpha at 1 when t overshoots the fade time.
			color.a = Mathf.Min(t / FadeInTime, 1f);
			
			if (t >= FadeInTime) {
				color.a = 1;
                Wait();
			}
			
			renderer.material.color = color;
			t+=Time.deltaTime;
		}
		else if (state == 2) {
			// With FadeOutTime 2.4, alpha is 0.5 after 1.2 s.
			color.a = 1-Mathf.Min(t / FadeOutTime, 1f);
			
			if (t >= FadeOutTime) {
				color.a = 0;
				state=0;
				Destroy(this.gameObject);
			}
			
			renderer.material.color = color;
			t+=Time.deltaTime;			
		}

        // A separate if, not an else-if, so the wait phase gets its first tick in the frame the
        // fade-in hands off.
        if (state == 3)
        {
            if (t >= WaitTime)
            {
                FadeOut();
            }

            t += Time.deltaTime;
        }
	}
}
