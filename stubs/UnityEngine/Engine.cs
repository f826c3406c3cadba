// Stand-in for the engine (UnityEngine): the frame loop, scenes, coroutines, time, application, debug log and
// input. `Engine` is the host's side: it registers scenes, runs frames and queues what a player does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> toAwake = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<string> log = new List<string>();
        static bool building;
        internal static string PendingLevel;

        /// <summary>Each line the game logs, as it is logged.</summary>
        public static event Action<string> Logged;

        /// <summary>What the last frame's OnGUI showed, a line each.</summary>
        public static string ScreenText { get; internal set; } = string.Empty;

        public static bool QuitRequested { get; private set; }

        public static IList<string> Log { get { return log; } }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        internal static bool HasScene(string name) { return name != null && scenes.ContainsKey(name); }

        /// <summary>Loads a registered scene at once, as the player does at start.</summary>
        public static void LoadScene(string name)
        {
            PendingLevel = name;
            SwitchLevel();
        }

        /// <summary>Keeps a built object out of the scene, as a prefab asset that Instantiate clones.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            objects.Remove(go);
            go.isPrefab = true;
            go.keepOnLoad = true;
            foreach (Transform child in go.transform) MakePrefab(child.gameObject);
            toAwake.RemoveAll(b => b.gameObject.isPrefab);
            return go;
        }

        public static void Send(string objectName, string method, string value)
        {
            GameObject go = GameObject.Find(objectName);
            if (go == null) Debug.LogError("No object named " + objectName);
            else go.SendMessage(method, value);
        }

        /// <summary>Destroys every object, scene and kept ones alike, and clears the time, input and log.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) DestroyNow(go);
            objects.Clear();
            toAwake.Clear();
            coroutines.Clear();
            log.Clear();
            PendingLevel = null;
            Application.loadedLevelName = null;
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            GUI.Reset();
        }

        /// <summary>Ends the run: OnApplicationQuit to every script.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour b in Behaviours(false)) Messages.Call(b, "OnApplicationQuit");
            QuitRequested = true;
        }

        internal static void RequestQuit() { QuitRequested = true; }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++) Frame();
        }

        public static void Frame()
        {
            Time.Advance();
            foreach (MonoBehaviour b in Behaviours(true))
            {
                // Start is called here even for a disabled script, while Unity waits until the
                // script is enabled before calling its Start.
                if (!b.started && b.awoken && !b.pendingDestroy && !b.gameObject.pendingDestroy)
                {
                    b.started = true;
                    Messages.Call(b, "Start");
                }
            }
            Call("Update");
            // Any other yielded value, such as a float or a string, waits forever here, while
            // Unity resumes such a coroutine on the next frame.
            Resume(c => c.waitFor == null || c.waitFor is int || (c.waitFor is WaitForSeconds && Time.time >= c.waitUntil)
                || (c.waitFor is WWW www && www.isDone) || (c.waitFor is Coroutine nested && nested.done));
            Call("LateUpdate");
            GUI.BeginFrame();
            Call("OnGUI");
            foreach (GUIText text in FindOfType(typeof(GUIText))) if (text.enabled) GUI.Show("GUIText", text.shown);
            GUI.EndFrame();
            Resume(c => c.waitFor is WaitForEndOfFrame);
            foreach (GameObject go in objects.ToArray())
            {
                if (go.pendingDestroy) DestroyNow(go);
                else foreach (Component c in go.components.ToArray()) if (c.pendingDestroy) DestroyNow(c);
            }
            if (PendingLevel != null) SwitchLevel();
            Input.EndFrame();
        }

        static void Call(string message)
        {
            foreach (MonoBehaviour b in Behaviours(true))
            {
                if (b.started && !b.pendingDestroy && !b.gameObject.pendingDestroy && b.enabled) Messages.Call(b, message);
            }
        }

        static List<MonoBehaviour> Behaviours(bool activeOnly)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || (activeOnly && !go.activeInHierarchy)) continue;
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour b && !b.destroyed) list.Add(b);
                }
            }
            return list;
        }

        static void SwitchLevel()
        {
            string name = PendingLevel;
            Engine.Write("Loading level " + name);
            if (!scenes.TryGetValue(name, out Action build))
            {
                PendingLevel = null;
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.transform.root.gameObject.keepOnLoad) DestroyNow(go);
            }
            building = true;
            try { build(); }
            finally { building = false; }
            Application.loadedLevelName = name;
            PendingLevel = null;
            AwakeAll();
        }

        static void AwakeAll()
        {
            while (toAwake.Count > 0)
            {
                MonoBehaviour b = toAwake[0];
                toAwake.RemoveAt(0);
                if (b.destroyed || b.awoken) continue;
                b.awoken = true;
                Messages.Call(b, "Awake");
            }
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour b) || c.gameObject.isPrefab) return;
            toAwake.Add(b);
            if (!building) AwakeAll();
        }

        internal static List<GameObject> LiveObjects()
        {
            return objects.FindAll(go => !go.destroyed && go.activeInHierarchy);
        }

        internal static Object[] FindOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in LiveObjects())
            {
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components)
                {
                    if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
                }
            }
            Array array = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) array.SetValue(found[i], i);
            return (Object[])array;
        }

        internal static void Destroy(Object obj)
        {
            if (obj == null) return;
            obj.pendingDestroy = true;
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                go.transform.Detach();
                foreach (Component c in go.components) c.destroyed = true;
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Transform t)
            {
                DestroyNow(t.gameObject);
            }
            else if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
            coroutines.RemoveAll(co => co.owner.destroyed);
        }

        /// <summary>Instantiate: a deep copy of the object's hierarchy, references inside it pointing at the copies.</summary>
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyHierarchy(source, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (!(pair.Key is Component from) || from is Transform) continue;
                for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
                {
                    // Every instance field is copied, private and non-serialized ones included,
                    // where Unity's Instantiate copies only the fields it serializes.
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = f.GetValue(from);
                        if (value is Object o && map.TryGetValue(o, out Object mapped)) value = mapped;
                        if (value is Material m) value = new Material { name = m.name, color = m.color, mainTexture = m.mainTexture };
                        f.SetValue(pair.Value, value);
                    }
                }
            }
            copy.name = source.name + "(Clone)";
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            AwakeAll();
            return original is GameObject ? copy : map[original];
        }

        static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            map[source] = copy;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.active = source.active;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source.transform] = copy.transform;
            if (parent != null) copy.transform.parent = parent;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component componentCopy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(componentCopy);
                map[c] = componentCopy;
            }
            foreach (Transform child in source.transform) CopyHierarchy(child.gameObject, copy.transform, map);
            foreach (Component c in copy.components) if (c is MonoBehaviour b) toAwake.Add(b);
            return copy;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            Step(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        static void Resume(Predicate<Coroutine> ready)
        {
            // Coroutines go on resuming while their owner's object is inactive; Unity stops the
            // coroutines of an object when it is deactivated.
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || !ready(co)) continue;
                Step(co);
                if (co.done) coroutines.Remove(co);
            }
        }

        /// <summary>Runs a coroutine to its next wait; a yielded IEnumerator runs nested.</summary>
        static void Step(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.stack.Clear();
                    break;
                }
                if (!more)
                {
                    co.stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitFor = current;
                if (current is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
                return;
            }
            co.done = true;
        }

        internal static void Write(string line)
        {
            log.Add(line);
            Logged?.Invoke(line);
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal object waitFor;
        internal float waitUntil;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public static class Time
    {
        /// <summary>Every frame lasts the same: 1/50 s.</summary>
        public static float deltaTime { get; private set; } = 0.02f;
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            time += deltaTime;
        }

        internal static void Reset()
        {
            frameCount = 0;
            time = 0;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed values that can be assigned; in Unity these are read-only and report the real
        /// screen or window size.
        /// </summary>
        public static int width = 1024;
        public static int height = 768;
    }

    public static class Application
    {
        /// <summary>Set by the host: which player the game believes it runs in.</summary>
        public static bool isEditor { get; set; }
        public static bool isWebPlayer { get; set; }
        public static string loadedLevelName { get; internal set; }
        public static bool isLoadingLevel { get { return Engine.PendingLevel != null; } }

        /// <summary>The level loads at the end of the frame.</summary>
        public static void LoadLevel(string name) { Engine.PendingLevel = name; }

        public static bool CanStreamedLevelBeLoaded(string name) { return Engine.HasScene(name); }

        /// <summary>Registered scenes stream at once.</summary>
        public static float GetStreamProgressForLevel(string name) { return Engine.HasScene(name) ? 1f : 0f; }

        /// <summary>The web page is not here: what the game asks of it is logged.</summary>
        public static void ExternalEval(string script) { Engine.Write("ExternalEval: " + script); }

        public static void ExternalCall(string functionName, params object[] args)
        {
            Engine.Write("ExternalCall: " + functionName + "(" + string.Join(", ", args) + ")");
        }

        public static void Quit()
        {
            // Quit is requested in any player here, where Unity ignores Application.Quit in the
            // editor and the web player.
            Engine.Write("Application.Quit");
            Engine.RequestQuit();
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild = true;

        public static void Log(object message) { Engine.Write(message == null ? "Null" : message.ToString()); }
        /// <summary>
        /// The text gets an "Error: " prefix in the log; Unity leaves the text as it is and marks
        /// the entry as an error.
        /// </summary>
        public static void LogError(object message) { Engine.Write("Error: " + message); }
        public static void LogException(Exception exception) { Engine.Write("Exception: " + exception); }
        /// <summary>
        /// Break and DebugBreak only write a log line; Unity pauses the editor or breaks into a
        /// native debugger.
        /// </summary>
        public static void Break() { Engine.Write("Debug.Break"); }
        public static void DebugBreak() { Engine.Write("Debug.DebugBreak"); }
    }
}
