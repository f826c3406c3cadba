/*
 * Spawns popup text for the whole scene through a static Instance set in Awake. 3D popups are
 * created at once from a prefab, offset and turned, and either fade out or stay fully visible. GUI
 * fade texts are queued with staggered delays: each call adds DelayAdd to a shared delay that
 * drains over real time. Update spawns each queued entry once its own timer passes its delay.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextViewer : MonoBehaviour
{
	public GameObject Popup3DText;
    public GameObject PopupGUIText;
		
    public Vector3 Offset = new Vector3(0, 0, -1);

    /// <summary>
    /// A 180 degree yaw at spawn; PopupText re-aims the popup every frame after that.
    /// </summary>
    private Quaternion rotation = Quaternion.Euler(new Vector3(0, 180, 0));

    private List<TextDefinition> popupGUITexts = new List<TextDefinition>();

    /// <summary>
    /// Stagger for the next queued text, never below zero: three calls in one frame get delays 0,
    /// 0.3 and 0.6.
    /// </summary>
    private float Delay = 0f;
    public float DelayAdd = 0.3f;

    public class TextDefinition
    {
        public string text;
        public Vector3 pos;
        public float speed;
        public float delay;
        /// <summary>
        /// Seconds this entry has waited in the queue.
        /// </summary>
        public float t;
    }

    private static TextViewer instance = null;
	
	private PopupText createPopup3DText(Vector3 pos) {
		PopupText popup = (PopupText)((GameObject)Instantiate(Popup3DText, pos + Offset, rotation)).GetComponent(typeof(PopupText));
		return popup;	
	}
	
    private PopupGUIText createGUIText(TextDefinition def) {
        PopupGUIText popup = (PopupGUIText)((GameObject)Instantiate(this.PopupGUIText, def.pos, Quaternion.identity)).GetComponent(typeof(PopupGUIText));
        popup.Position = def.pos;
        popup.Speed = def.speed;
        popup.Text = def.text;

        return popup;
    }

	public static PopupText CreatePopup3DText(string text, Vector3 position) {
		PopupText popup = Instance.createPopup3DText(position); 
		popup.SetText(text);
		// Starts the fade-out at once, with no fade-in or wait; PopupText destroys the popup when
		// the fade ends.
		popup.FadeOut();
		return popup;
	}
	
	public static PopupText Create3DText(string text, Vector3 position) {
		PopupText popup = Instance.createPopup3DText(position); 
		popup.SetText(text);
		// No fade state is set, so the popup stays until the caller starts a fade.
		popup.SetAlpha(1f);
		return popup;
	}

    private void CreateGUIFadeText(string text, float delay)
    {
        TextDefinition def = new TextDefinition();
        def.delay = delay;
        def.text = text;
        def.t = 0;
        // Position near the top centre; a speed of 0 stops PopupGUIText from moving it.
        def.pos = new Vector3(0.5f, 0.8f, 1);
        def.speed = 0f;

        popupGUITexts.Add(def);
    }

    public static void CreateGUIFadeText(string text)
    {
        Instance.CreateGUIFadeText(text, Instance.Delay);
        // The delay just used is raised, so the next text waits DelayAdd longer.
        Instance.Delay += Instance.DelayAdd;
    }
	
	public static TextViewer Instance {
		get {
			if (instance == null) {
                // Only logs; null is still returned.
                print("No instance of Textviewer");
			}
			return instance;
		}
	}
	
	void Awake() {
		// The last Awake wins; there is no duplicate check.
		instance = this;
	}

    public void OnApplicationQuit()
    {
        instance = null;
    }
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        Delay -= Time.deltaTime;
        if (Delay < 0) Delay = 0;

        // Removals are collected and applied after the loop because a List can't be changed while
        // it is being enumerated.
        List<TextDefinition> rm = new List<TextDefinition>();
        foreach (var v in popupGUITexts)
        {
            // The timer advances only while waiting; the entry spawns the first frame after it
            // passes the delay.
            if (v.t > v.delay)
            {
                createGUIText(v);
                rm.Add(v);
            }
            else
                v.t += Time.deltaTime;
        }

        foreach (var v in rm)
            popupGUITexts.Remove(v);

        rm.Clear();
	}
}
