// Stand-in for the Unity engine (UnityEngine), which is not on this machine and is not rebuilt.
// Not Unity's code: a plain engine that does the work the game's scripts rely on, and no more:
// objects, components, tags, the scene and its hierarchy, the frame loop in Unity's order, Invoke and
// coroutines in scaled time, Time, Random from a fixed seed, Input set by the host, PlayerPrefs,
// Resources of text assets and Application.LoadLevel. `Engine` is the host's side: what the Unity
// player does (register and load scenes, run frames); the example and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        public static void Destroy(Object o) { if (o) Engine.pendingDestroy.Add(o); }
        public static void DestroyImmediate(Object o) { if (o) Engine.DestroyNow(o); }
        public static Object FindObjectOfType(Type t) => FindObjectsOfType(t).FirstOrDefault();
        public static Object[] FindObjectsOfType(Type t) =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(c => t.IsInstanceOfType(c)).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Deactivating here sends no OnDisable and reactivating sends no OnEnable, unlike Unity,
        /// which sends both; reactivating only wakes components not yet woken.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value && Engine.playing) Engine.AwakeAll();
        }

        public T GetComponent<T>() where T : class => GetComponent(typeof(T)) as T;
        public Component GetComponent(Type t) => components.FirstOrDefault(c => !c.destroyed && t.IsInstanceOfType(c));
        public T[] GetComponents<T>() where T : class => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public T GetComponentInChildren<T>() where T : class => FindInChildren(transform, typeof(T)) as T;
        static Component FindInChildren(Transform t, Type type)
        {
            if (!t.gameObject.activeInHierarchy) return null;
            return t.gameObject.GetComponent(type) ?? t.children.Select(c => FindInChildren(c, type)).FirstOrDefault(c => c != null);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type t)
        {
            Component c = (Component)Activator.CreateInstance(t);
            c.gameObject = this;
            components.Add(c);
            if (Engine.playing) Engine.AwakeAll();
            return c;
        }

        public void SendMessage(string method, object arg = null)
        {
            // A name that no component defines is skipped silently, unlike Unity's default
            // SendMessage, which logs an error when nothing receives it.
            foreach (Component c in components.ToArray()) Engine.Call(c, method, arg);
        }

        /// <summary>
        /// Matches only the whole name, unlike Unity, which also accepts a path with slashes.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        /// <summary>
        /// An undefined tag gives an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public bool enabled = true;
        internal bool awoken, started;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) => Engine.Log(message?.ToString());

        public void Invoke(string method, float time) => Engine.waits.Add(new Engine.Wait { owner = this, method = method, at = Time.time + time });

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Engine.Step(new Engine.Wait { owner = this, routine = routine });
            return new Coroutine();
        }
    }

    public class Coroutine { }
    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component
    {
        Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => parentT;
            set
            {
                Vector3 p = position; Quaternion r = rotation;
                parentT?.children.Remove(this);
                parentT = value;
                parentT?.children.Add(this);
                position = p; rotation = r;
            }
        }

        Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);

        public Vector3 position
        {
            get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
            set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentT == null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
        }

        public void Rotate(Vector3 euler) => localRotation = localRotation * Quaternion.Euler(euler);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 point)
        {
            if ((point - position).sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(point - position, Vector3.up);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale = 1;
    }

    public static class Random
    {
        /// <summary>
        /// Seeded with 0, so each run draws the same sequence, unlike Unity, which seeds
        /// differently on each run.
        /// </summary>
        internal static System.Random rng = new System.Random(0);
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
    }

    public enum KeyCode { None, Space, Return, Escape, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// Returns the value last set, with no smoothing, unlike Unity's keyboard axes, which ramp
        /// toward it over time.
        /// </summary>
        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0;
        // Host side: what the player's keyboard and stick would report.
        public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
        public static void SetAxis(string name, float value) => axes[name] = Mathf.Clamp(value, -1, 1);
        internal static void Clear() { keys.Clear(); axes.Clear(); }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        static string path = "playerprefs.prefs";

        // Host side: the file that Save writes; setting it loads what that file holds.
        public static string FilePath
        {
            get => path;
            set
            {
                path = value;
                values.Clear();
                if (File.Exists(path))
                    foreach (string line in File.ReadAllLines(path))
                        if (line.IndexOf('=') > 0) values[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
            }
        }

        public static bool HasKey(string key) => values.ContainsKey(key);
        /// <summary>
        /// Values are kept as text under one set of keys, so GetInt parses a value saved with
        /// SetString; Unity keeps the types apart and returns the default for a key of another
        /// type.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value.ToString(CultureInfo.InvariantCulture);
        public static void SetString(string key, string value) => values[key] = value;
        public static void Save() => File.WriteAllLines(path, values.Select(kv => kv.Key + "=" + kv.Value));
    }

    public class TextAsset : Object { public string text { get; internal set; } }

    public static class Resources
    {
        // Text assets under Resources/ beside the build output; anything else is not in this build.
        public static Object Load(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
            return file == null ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
        }
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; } = -1;
        public static string loadedLevelName { get; internal set; } = "";
        public static void LoadLevel(int index) => Engine.pendingLevel = index;
        public static void LoadLevel(string name) => Engine.pendingLevel = name;
    }

    /// <summary>The host's side: what the Unity player does with the scenes and the frame loop.</summary>
    public static class Engine
    {
        internal class Wait { public MonoBehaviour owner; public string method; public IEnumerator routine; public float at; public bool nextFrame; }

        public static float FixedStep = 0.02f;
        public static Action<string> Log = Console.WriteLine;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Wait> waits = new List<Wait>();
        internal static object pendingLevel;
        internal static bool playing;
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static IEnumerable<GameObject> Objects => objects.Where(g => !g.destroyed);
        public static IEnumerable<Component> Components => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToArray();

        public static void RegisterScene(string name, Action build) => scenes.Add((name, build));

        /// <summary>A fresh start: no scenes, objects, prefs, input or time; the same random seed.</summary>
        public static void Reset(string prefsPath)
        {
            scenes.Clear(); objects.Clear(); pendingDestroy.Clear(); waits.Clear(); pendingLevel = null;
            Time.timeScale = 1; Time.time = 0; Time.deltaTime = 0;
            Random.rng = new System.Random(0);
            Input.Clear();
            PlayerPrefs.FilePath = prefsPath;
            Application.loadedLevel = -1; Application.loadedLevelName = "";
        }

        /// <summary>Loads a scene by index or name at once: the old objects go, the new ones are built and woken.</summary>
        public static void LoadScene(object level)
        {
            int index = level is int i ? i : scenes.FindIndex(s => s.name == (string)level);
            if (index < 0 || index >= scenes.Count) { Log("Scene '" + level + "' couldn't be loaded: it is not registered"); return; }
            foreach (GameObject g in objects.ToArray()) DestroyNow(g);
            objects.Clear(); waits.Clear();
            Application.loadedLevel = index; Application.loadedLevelName = scenes[index].name;
            Log("[scene " + index + " " + scenes[index].name + " loaded]");
            playing = false;
            scenes[index].build();
            playing = true;
            AwakeAll();
        }

        /// <summary>Builds an object during play (a prefab's instance): woken only once it is whole.</summary>
        public static GameObject Spawn(Func<GameObject> build, Action<GameObject> setup)
        {
            bool was = playing;
            playing = false;
            GameObject go = build();
            setup(go);
            playing = was;
            if (playing) AwakeAll();
            return go;
        }

        internal static void AwakeAll()
        {
            foreach (Component c in Components)
                if (!c.awoken && !c.destroyed && c.gameObject.activeInHierarchy) { c.awoken = true; Call(c, "Awake"); }
        }

        /// <summary>Runs frames for that many seconds of unscaled frame time.</summary>
        public static void Run(float seconds)
        {
            for (int n = (int)Math.Round(seconds / FixedStep); n > 0; n--) Frame();
        }

        public static void Frame()
        {
            // Every frame is exactly FixedStep long before scaling, unlike Unity's measured frame
            // time; at time scale 0, time stops, so Invoke and WaitForSeconds never come due.
            Time.deltaTime = FixedStep * Time.timeScale;
            Time.time += Time.deltaTime;
            for (bool more = true; more;)
            {
                more = false;
                foreach (Component c in Live())
                    if (!c.started) { c.started = true; more = true; Call(c, "Start"); }
            }
            Physics.Step(Time.deltaTime);
            foreach (Component c in Live()) Call(c, "Update");
            foreach (Wait w in waits.ToArray())
                if (w.owner && (w.nextFrame || w.at <= Time.time) && waits.Remove(w))
                {
                    // A coroutine goes on even while its owner's object is inactive, unlike Unity,
                    // which stops coroutines when the object is deactivated.
                    if (w.routine != null) Step(w);
                    else if (w.owner.enabled && w.owner.gameObject.activeInHierarchy) Call(w.owner, w.method);
                }
            foreach (Animation a in Live().OfType<Animation>().ToArray()) a.Sample(Time.deltaTime);
            foreach (Component c in Live()) Call(c, "LateUpdate");
            foreach (Component c in Live()) Call(c, "OnGUI");
            foreach (Object o in pendingDestroy.ToArray()) DestroyNow(o);
            pendingDestroy.Clear();
            if (pendingLevel != null) { object level = pendingLevel; pendingLevel = null; LoadScene(level); }
        }

        static IEnumerable<Component> Live() => Components.Where(c => c.enabled && !c.destroyed && (c is MonoBehaviour || c is Animation));

        internal static void Step(Wait w)
        {
            bool more;
            try { more = w.routine.MoveNext(); }
            catch (Exception e) { Report(w.owner, e); return; }
            if (!more) return;
            // Anything other than WaitForSeconds, including a yielded Coroutine, resumes on the
            // next frame, unlike Unity, which waits for a yielded Coroutine to finish.
            w.nextFrame = !(w.routine.Current is WaitForSeconds);
            if (w.routine.Current is WaitForSeconds s) w.at = Time.time + s.seconds;
            waits.Add(w);
        }

        /// <summary>
        /// Destroyed scripts get no OnDisable or OnDestroy, unlike Unity, which sends both.
        /// </summary>
        internal static void DestroyNow(Object o)
        {
            if (o is GameObject g)
            {
                foreach (Transform t in g.transform.children.ToArray()) DestroyNow(t.gameObject);
                foreach (Component c in g.components) c.destroyed = true;
                g.transform.parent?.children.Remove(g.transform);
                objects.Remove(g);
            }
            else if (o is Component c) c.gameObject.components.Remove(c);
            o.destroyed = true;
        }

        /// <summary>Sends a message to every active object's scripts, as the engine or a service does.</summary>
        public static void Broadcast(string method, object arg = null)
        {
            foreach (Component c in Components) Call(c, method, arg);
        }

        internal static void Call(Component c, string method, object arg = null)
        {
            if (c.destroyed) return;
            MethodInfo m = Method(c.GetType(), method);
            if (m == null) return;
            try { m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Report(c, e.InnerException); }
        }

        internal static MethodInfo Method(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out MethodInfo m)) return m;
            for (Type b = t; b != null && m == null; b = b.BaseType)
                m = b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[(t, name)] = m;
        }

        static void Report(Component c, Exception e)
        {
            if (e is TargetInvocationException t) e = t.InnerException;
            Log(e.GetType().Name + " in " + c.GetType().Name + " (" + c.name + "): " + e.Message);
        }
    }
}
