// Stand-in for the engine's immediate-mode GUI (UnityEngine.GUI, GUILayout): what a frame shows is written as
// text, a line a control, and Button, Toolbar and TextField return the clicks and typing the host queued.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class ScriptableObject : Object { }

    public class GUISkin : ScriptableObject { }

    public class GUIStyleState
    {
        public Texture2D background;
    }

    public class GUIStyle
    {
        public string name = string.Empty;
        public GUIStyleState normal = new GUIStyleState();
        public bool stretchWidth;
        public bool stretchHeight;

        public GUIStyle() { }

        /// <summary>
        /// Gives a new style that holds only this name, with no background or other settings,
        /// whereas Unity looks the name up among the current skin's styles.
        /// </summary>
        public static implicit operator GUIStyle(string name) { return new GUIStyle { name = name }; }
    }

    public class GUIContent
    {
        public string text = string.Empty;
        public Texture image;
        public string tooltip = string.Empty;

        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
    }

    public static class GUI
    {
        static readonly StringBuilder screen = new StringBuilder();
        static readonly Queue<string> clicks = new Queue<string>();
        static readonly Queue<string> typing = new Queue<string>();
        static string click;
        static string typed;

        public static GUISkin skin;
        public static bool enabled = true;

        // The host's side.
        /// <summary>Clicks the first button the next frame shows whose text (else tooltip, else style) is this.</summary>
        public static void QueueClick(string label) { clicks.Enqueue(label); }

        /// <summary>Types into the first text field of the next frame.</summary>
        public static void QueueTyping(string text) { typing.Enqueue(text); }

        internal static void BeginFrame()
        {
            screen.Clear();
            enabled = true;
            click = clicks.Count > 0 ? clicks.Dequeue() : null;
            typed = typing.Count > 0 ? typing.Dequeue() : null;
        }

        internal static void EndFrame()
        {
            if (click != null) Debug.Log("Nothing to click: " + click);
            if (typed != null) Debug.Log("No text field for: " + typed);
            click = typed = null;
            Engine.ScreenText = screen.ToString();
        }

        internal static void Reset()
        {
            clicks.Clear();
            typing.Clear();
            screen.Clear();
            Engine.ScreenText = string.Empty;
        }

        internal static void Show(string kind, string text)
        {
            if ((kind == "Label" || kind == "Box") && string.IsNullOrEmpty(text)) return;
            screen.Append(kind).Append(": ").Append((text ?? string.Empty).Replace("\n", " / ")).Append('\n');
        }

        static string Describe(GUIContent content, GUIStyle style)
        {
            if (!string.IsNullOrEmpty(content.text)) return content.text + (content.image != null ? " (" + content.image.name + ")" : "");
            if (!string.IsNullOrEmpty(content.tooltip)) return content.tooltip;
            if (content.image != null) return "(" + content.image.name + ")";
            return style != null ? style.name : string.Empty;
        }

        static bool Clicked(GUIContent content, GUIStyle style)
        {
            string label = Describe(content, style);
            Show(enabled ? "Button" : "Button (disabled)", label);
            if (click == null || !enabled) return false;
            string text = content.text ?? string.Empty;
            bool hit = text.Trim() == click || text.Split('\n')[0].Trim() == click
                || (text.Length == 0 && (content.tooltip == click || (style != null && style.name == click)));
            if (hit) click = null;
            return hit;
        }

        /// <summary>
        /// Position and style are ignored here: each call only adds a line of text to the frame,
        /// where Unity draws the control inside the given rectangle in that style.
        /// </summary>
        public static void Label(Rect position, string text) { Show("Label", text); }
        public static void Label(Rect position, string text, GUIStyle style) { Show("Label", text); }
        public static void Label(Rect position, GUIContent content) { Show("Label", Describe(content, null)); }

        public static void Box(Rect position, string text) { Show("Box", text); }
        public static void Box(Rect position, string text, GUIStyle style) { Show("Box", text); }

        public static bool Button(Rect position, string text) { return Clicked(new GUIContent(text), null); }
        public static bool Button(Rect position, string text, GUIStyle style) { return Clicked(new GUIContent(text), style); }
        public static bool Button(Rect position, GUIContent content) { return Clicked(content, null); }
        public static bool Button(Rect position, GUIContent content, GUIStyle style) { return Clicked(content, style); }

        public static int Toolbar(Rect position, int selected, string[] texts)
        {
            StringBuilder line = new StringBuilder();
            for (int i = 0; i < texts.Length; i++)
            {
                if (enabled && click != null && texts[i] == click)
                {
                    selected = i;
                    click = null;
                }
            }
            for (int i = 0; i < texts.Length; i++) line.Append(i == selected ? "[" + texts[i] + "]" : texts[i]).Append(i + 1 < texts.Length ? " | " : "");
            Show("Toolbar", line.ToString());
            return selected;
        }

        public static string TextField(Rect position, string text)
        {
            if (enabled && typed != null)
            {
                text += typed;
                typed = null;
            }
            Show("TextField", text);
            return text;
        }

        /// <summary>
        /// Empty in this stub, so later controls are neither clipped nor offset, unlike Unity,
        /// where a group clips its controls and makes their positions relative to it.
        /// </summary>
        public static void BeginGroup(Rect position) { }
        public static void EndGroup() { }
    }

    public static class GUILayout
    {
        public class Option { }

        public static void Label(string text, params Option[] options) { GUI.Label(default, text); }
        public static void Label(string text, GUIStyle style, params Option[] options) { GUI.Label(default, text, style); }
        public static void Label(GUIContent content, params Option[] options) { GUI.Label(default, content); }
        public static void Label(GUIContent content, GUIStyle style, params Option[] options) { GUI.Label(default, content); }

        public static bool Button(string text, params Option[] options) { return GUI.Button(default, text); }
        public static bool Button(GUIContent content, params Option[] options) { return GUI.Button(default, content); }

        public static string TextField(string text, params Option[] options) { return GUI.TextField(default, text); }

        public static void Space(float pixels) { }

        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginVertical(params Option[] options) { }
        public static void EndVertical() { }

        /// <summary>
        /// Returns the position it was given, since nothing is ever scrolled here; Unity returns
        /// the position after the user's scrolling.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params Option[] options) { return scrollPosition; }
        public static void EndScrollView() { }
    }
}
