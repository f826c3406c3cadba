// Stand-in for the engine's other components (UnityEngine): renderers, particles, GUI texts and textures,
// audio, animation, camera, terrain and gizmos hold their values. Nothing is drawn and no sound is made: a clip
// that plays is logged by its name, and an animation has a blank one-second state for any clip name.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
    }

    public class MeshRenderer : Renderer { }

    public class ParticleEmitter : Component
    {
        public bool emit = true;
        public float minEnergy;
        public float maxEnergy;
        public Vector3 localVelocity;
    }

    public class GUIElement : Behaviour { }

    /// <summary>A text on the screen: while enabled on an active object, it is part of the frame's screen text.</summary>
    public class GUIText : GUIElement
    {
        internal string shown = string.Empty;
        public Material material = new Material();

        public string text
        {
            get { return shown; }
            set
            {
                shown = value;
                // Writing the text also logs it unless the object is a prefab; Unity's GUIText
                // only draws it.
                if (!gameObject.isPrefab) Debug.Log("GUIText " + name + ": " + value);
            }
        }
    }

    public class GUITexture : GUIElement
    {
        public Texture texture;
        public Rect pixelInset;
    }

    public class TextMesh : Component
    {
        string shown = string.Empty;

        public string text
        {
            get { return shown; }
            set
            {
                shown = value;
                if (!gameObject.isPrefab) Debug.Log("TextMesh " + name + ": " + value);
            }
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public float volume = 1f;
        public float pitch = 1f;
        public float pan;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            // isPlaying never turns false again here, since nothing plays out; in Unity it goes
            // false when the clip ends.
            isPlaying = clip != null;
            if (clip != null) Debug.Log("Play sound " + clip.name);
        }

        /// <summary>
        /// The delay is ignored and the clip starts at once, unlike Unity, which waits that many
        /// samples first.
        /// </summary>
        public void Play(ulong delay) { Play(); }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip != null) Debug.Log("Play sound " + clip.name);
        }
    }

    public enum WrapMode { Default = 0, Once = 1, Loop = 2, ClampForever = 8 }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public enum AnimationBlendMode { Blend = 0 }

    public class AnimationState
    {
        public string name;
        public bool enabled;
        public float weight;
        public int layer;
        public float speed = 1f;
        public float time;
        public float length = 1f;
        public WrapMode wrapMode;
        public AnimationBlendMode blendMode;

        public float normalizedTime { get { return length > 0 ? time / length : 0; } set { time = value * length; } }
    }

    public class Animation : Behaviour, IEnumerable
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public string playing { get; private set; }

        public AnimationState this[string name]
        {
            get
            {
                // Any name gets a new blank state one second long, where Unity gives null for a
                // clip the animation does not have.
                if (!states.TryGetValue(name, out AnimationState state)) states[name] = state = new AnimationState { name = name };
                return state;
            }
        }

        public bool Play(string name)
        {
            playing = name;
            // Only the name is kept and the result is always true; Unity returns false for a clip
            // it cannot play, and the CrossFade overloads below also ignore the fade length and
            // mode.
            return true;
        }

        public void CrossFade(string name) { playing = name; }
        public void CrossFade(string name, float fadeLength) { playing = name; }
        public void CrossFade(string name, float fadeLength, PlayMode mode) { playing = name; }

        public void Stop() { playing = null; }

        public IEnumerator GetEnumerator() { return states.Values.GetEnumerator(); }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }

        public static Camera mainCamera { get { return main; } }

        /// <summary>The camera that renders: the main one.</summary>
        public static Camera current { get { return main; } }
    }

    public class TerrainData : Object
    {
        public Vector3 size = new Vector3(1000, 600, 1000);
        public int alphamapWidth = 16;
        public int alphamapHeight = 16;
        public int alphamapLayers = 1;
        float[,,] alphamaps;

        /// <summary>The splat weights of a block of the alphamap; a data set never painted is all the first layer.</summary>
        public float[,,] GetAlphamaps(int x, int y, int width, int height)
        {
            float[,,] result = new float[height, width, alphamapLayers];
            for (int j = 0; j < height; j++)
            {
                for (int i = 0; i < width; i++)
                {
                    for (int l = 0; l < alphamapLayers; l++)
                    {
                        int ax = Mathf.Clamp(x + i, 0, alphamapWidth - 1), ay = Mathf.Clamp(y + j, 0, alphamapHeight - 1);
                        result[j, i, l] = alphamaps != null ? alphamaps[ay, ax, l] : (l == 0 ? 1f : 0f);
                    }
                }
            }
            return result;
        }

        public void SetAlphamaps(int x, int y, float[,,] map)
        {
            if (alphamaps == null) alphamaps = GetAlphamaps(0, 0, alphamapWidth, alphamapHeight);
            for (int j = 0; j < map.GetLength(0); j++)
                for (int i = 0; i < map.GetLength(1); i++)
                    for (int l = 0; l < alphamapLayers; l++) alphamaps[y + j, x + i, l] = map[j, i, l];
        }
    }

    public class Terrain : Behaviour
    {
        public TerrainData terrainData;

        public Terrain leftNeighbor { get; private set; }
        public Terrain topNeighbor { get; private set; }
        public Terrain rightNeighbor { get; private set; }
        public Terrain bottomNeighbor { get; private set; }

        public static Terrain activeTerrain
        {
            get
            {
                Object[] all = FindObjectsOfType(typeof(Terrain));
                return all.Length > 0 ? (Terrain)all[0] : null;
            }
        }

        public void SetNeighbors(Terrain left, Terrain top, Terrain right, Terrain bottom)
        {
            leftNeighbor = left;
            topNeighbor = top;
            rightNeighbor = right;
            bottomNeighbor = bottom;
        }
    }

    public static class Gizmos
    {
        public static void DrawIcon(Vector3 center, string name) { }
    }

    public class PlayerPrefsException : Exception { }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static string GetString(string key, string defaultValue) { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static void DeleteAll() { values.Clear(); }
    }
}
