// Stand-in for the engine's input (UnityEngine.Input): axes, keys and the mouse as the host sets them.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        LeftShift = 304, LeftControl = 306, Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> upNext = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// An axis the host never set reads 0 in this stub, unlike Unity, which throws an
        /// ArgumentException for an axis that is not set up in the input settings.
        /// </summary>
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        // The host's side.
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        public static void SetMousePosition(float x, float y) { mousePosition = new Vector3(x, y, 0); }

        /// <summary>Pressed from the next frame on: down in that frame, held until released.</summary>
        public static void PressKey(KeyCode key)
        {
            held.Add(key);
            down.Add(key);
        }

        /// <summary>Released in the next frame: up in that frame, held no more after it.</summary>
        public static void ReleaseKey(KeyCode key)
        {
            if (down.Contains(key)) upNext.Add(key);
            else
            {
                up.Add(key);
                held.Remove(key);
            }
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            foreach (KeyCode key in upNext)
            {
                up.Add(key);
                held.Remove(key);
            }
            upNext.Clear();
        }

        internal static void Reset()
        {
            axes.Clear();
            held.Clear();
            down.Clear();
            up.Clear();
            upNext.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
