// Stand-in for the Unity engine, which can't run here: the frame loop, coroutines and messages, time, logging,
// the application, PlayerPrefs, JsonUtility, Random and the old Input manager. Not Unity's code.
// Host is what a host (examples/Play, the tests) gets beyond Unity's members.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 1f / 60;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static string sceneToLoad;
        static int frame;

        //Runs one frame, then prints the log.
        public static void Frame()
        {
            Step();
            Debug.Flush();
        }

        //Runs the frames of a number of simulated seconds, then prints the log.
        public static void Run(float seconds)
        {
            for (int i = Mathf.RoundToInt(seconds / FrameTime); i > 0 && !Application.isQuit; i--) Step();
            Debug.Flush();
        }

        //Clears every object, coroutine and setting, as a new start of the application.
        public static void Reset()
        {
            objects.Clear();
            doomed.Clear();
            routines.Clear();
            sceneToLoad = null;
            Time.timeScale = 1f;
            Time.time = Time.unscaledTime = 0;
            Physics2D.touching.Clear();
            PlayerPrefs.Reset();
            Input.Reset();
            Application.isQuit = false;
            SceneManager.Reset();
            Gamepad.current = null;
            Debug.Flush();
        }

        //Sets a field of a component, [SerializeField] or public, as a scene does.
        public static T Set<T>(T component, string field, object value) where T : Object
        {
            Object.Fields(component.GetType()).First(f => f.Name == field).SetValue(component, value);
            return component;
        }

        public static void SetAxis(string axis, float value) => Input.axes[axis] = value;
        public static void PressButton(string button) => Input.buttons.Add(button);
        public static void PressKey(KeyCode key) => Input.keys.Add(key);
        //Moves the mouse; while held, the collider under it when it was pressed gets OnMouseDrag each later frame.
        public static void SetMouse(Vector3 screenPosition, bool held)
        {
            Input.mousePosition = screenPosition;
            Input.held = held;
        }

        static void Step()
        {
            frame++;
            // deltaTime is always FrameTime times timeScale, so 1/60 s at normal speed; Unity
            // measures the real time each frame took.
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += FrameTime;
            foreach (var b in Behaviours().Where(b => !b.started && b.enabled))
            {
                b.started = true;
                Send(b, "Start");
            }
            if (Time.timeScale > 0)
            {
                // FixedUpdate runs once per frame here, and only while timeScale is above zero;
                // Unity runs it on its own fixed step (0.02 s by default), so a Unity frame can
                // have none, one or several.
                foreach (var b in Behaviours().Where(b => b.started)) Send(b, "FixedUpdate");
                Physics2D.Step();
                Resume(c => c.wait is WaitForFixedUpdate);
            }
            foreach (var b in Behaviours().Where(b => b.started)) Send(b, "Update");
            Input.Drag();
            Resume(c => c.frame < frame && c.wait switch
            {
                WaitForSeconds => Time.time >= c.until - 1e-6,
                WaitForSecondsRealtime => Time.unscaledTime >= c.until - 1e-6,
                WaitForEndOfFrame or WaitForFixedUpdate => false,
                _ => true,
            });
            Resume(c => c.wait is WaitForEndOfFrame);
            Input.buttons.Clear();
            Input.keys.Clear();
            foreach (var o in doomed.ToArray()) DestroyNow(o);
            doomed.Clear();
            StopInactive();
            if (sceneToLoad != null)
            {
                string scene = sceneToLoad;
                sceneToLoad = null;
                foreach (var g in objects.ToArray().Where(g => g.transform.parent == null && !g.kept)) DestroyNow(g);
                StopInactive();
                SceneManager.Loaded(scene);
            }
        }

        internal static IEnumerable<GameObject> Live() => objects.Where(g => g.activeInHierarchy).ToArray();
        static List<MonoBehaviour> Behaviours() => Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        //Calls a message by name on a component, private or public; an exception is logged, as Unity does.
        internal static void Send(Component c, string message, params object[] args)
        {
            if (c is Behaviour b && (!b.enabled || b.destroyed || !b.gameObject.activeInHierarchy) && (message == "Start" || message.EndsWith("Update"))) return;
            var key = (c.GetType(), message);
            if (!methods.TryGetValue(key, out var m))
                methods[key] = m = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try { m?.Invoke(c, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        internal static void SendAll(GameObject g, string message, params object[] args)
        {
            if (g && g.activeInHierarchy) foreach (var b in g.components.OfType<MonoBehaviour>().ToArray()) Send(b, message, args);
        }

        internal static void Awaken(GameObject g)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToArray())
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            foreach (var child in g.transform.children.Where(t => t.gameObject.activeSelf).ToArray()) Awaken(child.gameObject);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine };
            routines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in routines.Where(c => c.routine == routine)) c.done = true;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in routines.Where(c => c.owner == owner)) c.done = true;
        }

        internal static void StopInactive()
        {
            foreach (var c in routines.Where(c => !c.owner || !c.owner.gameObject.activeInHierarchy)) c.done = true;
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (var c in routines.ToArray().Where(c => !c.done && ready(c))) Advance(c);
            routines.RemoveAll(c => c.done);
        }

        static void Advance(Coroutine c)
        {
            try
            {
                c.done = !c.routine.MoveNext();
                c.wait = c.routine.Current;
                c.frame = frame;
                c.until = c.wait switch
                {
                    WaitForSeconds w => Time.time + w.seconds,
                    WaitForSecondsRealtime r => Time.unscaledTime + r.seconds,
                    _ => 0,
                };
            }
            catch (Exception e)
            {
                c.done = true;
                Debug.LogError(e);
            }
        }

        static void DestroyNow(Object o)
        {
            if (o is GameObject g)
            {
                foreach (var child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (var c in g.components) c.destroyed = true;
                g.transform.parent = null;
                objects.Remove(g);
            }
            else if (o is Component c) c.gameObject.components.Remove(c);
            o.destroyed = true;
        }
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Unity gives scripts a public float Time.time; here both clocks are internal doubles that
        /// only the host and the coroutine waits read.
        /// </summary>
        internal static double time, unscaledTime;
    }

    //Prints to standard output; a run of identical messages is folded into one line with a count.
    public static class Debug
    {
        static string last;
        static int count;

        public static void Log(object message) => Write(message?.ToString());
        public static void LogWarning(object message) => Write("Warning: " + message);
        public static void LogError(object message) => Write("Error: " + message);
        /// <summary>
        /// Unity draws the ray in the Scene view; this body does nothing.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }

        static void Write(string s)
        {
            if (s != last) Flush();
            last = s;
            count++;
        }

        internal static void Flush()
        {
            if (count > 0) Console.WriteLine(count > 1 ? last + " (x" + count + ")" : last);
            last = null;
            count = 0;
        }
    }

    //Quit sends OnApplicationQuit and writes the PlayerPrefs, as Unity does.
    public static class Application
    {
        //A folder the host sets.
        public static string persistentDataPath { get; set; } = ".";
        //Whether Quit was called: the host ends there.
        public static bool isQuit { get; internal set; }

        public static void Quit()
        {
            isQuit = true;
            foreach (var g in Host.Live()) Host.SendAll(g, "OnApplicationQuit");
            PlayerPrefs.SaveIfUsed();
        }
    }

    public static class PlayerPrefs
    {
        record Store(Dictionary<string, int> Ints, Dictionary<string, float> Floats);
        static Store store;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        /// <summary>
        /// Unity keeps PlayerPrefs in a platform store such as the Windows registry; here they are
        /// a JSON file in persistentDataPath, read once on first use.
        /// </summary>
        static Store Prefs => store ??= File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store(new(), new());

        public static int GetInt(string key) => Prefs.Ints.GetValueOrDefault(key);
        public static float GetFloat(string key, float defaultValue = 0f) => Prefs.Floats.GetValueOrDefault(key, defaultValue);
        public static void SetInt(string key, int value) => Prefs.Ints[key] = value;
        public static void SetFloat(string key, float value) => Prefs.Floats[key] = value;
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
        internal static void Reset() => store = null;
        //As Unity does on quit.
        internal static void SaveIfUsed()
        {
            if (store != null) Save();
        }
    }

    //Public and [SerializeField] fields, through System.Text.Json.
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        static IEnumerable<FieldInfo> Fields(Type t) => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized);

        public static string ToJson(object obj)
        {
            var json = new JsonObject();
            foreach (var f in Fields(obj.GetType())) json[f.Name] = JsonSerializer.SerializeToNode(f.GetValue(obj), f.FieldType, options);
            return json.ToJsonString();
        }

        public static T FromJson<T>(string json)
        {
            object obj = typeof(T).GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance<T>() : RuntimeHelpers.GetUninitializedObject(typeof(T));
            var node = JsonNode.Parse(json).AsObject();
            foreach (var f in Fields(typeof(T)))
                if (node.TryGetPropertyValue(f.Name, out var value)) f.SetValue(obj, value.Deserialize(f.FieldType, options));
            return (T)obj;
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : random.Next(minInclusive, maxExclusive);
        /// <summary>
        /// NextDouble stays below 1, so the maximum comes back only when both bounds are equal;
        /// Unity's float Range can return its maximum.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
    }

    /// <summary>
    /// Unity's KeyCode has a member for each key; this one has only these two.
    /// </summary>
    public enum KeyCode { None, F12 }

    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly HashSet<string> buttons = new HashSet<string>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static bool held;
        static bool pressed;
        static Collider2D dragged;
        public static Vector3 mousePosition { get; internal set; }

        /// <summary>
        /// An axis or button name that was never set gives 0 or false here, where Unity throws an
        /// ArgumentException for a name not set up in its Input Manager; the axis value also comes
        /// back exactly as set, with no smoothing toward it.
        /// </summary>
        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
        public static bool GetButtonDown(string buttonName) => buttons.Contains(buttonName);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        internal static void Drag()
        {
            if (!held) dragged = null;
            else if (!pressed) dragged = Physics2D.Colliders().FirstOrDefault(c => c.OverlapPoint(Camera.main.ScreenToWorldPoint(mousePosition)));
            else if (dragged) Host.SendAll(dragged.gameObject, "OnMouseDrag");
            pressed = held;
        }

        internal static void Reset()
        {
            axes.Clear();
            buttons.Clear();
            keys.Clear();
            held = pressed = false;
            dragged = null;
        }
    }
}
