// Stand-in for the Unity engine's animation, rendering, audio, GUI and UI types (UnityEngine,
// UnityEngine.UI). Not Unity's code. Animation plays clips by name in game time and fires their events;
// everything else is a plain holder of what is set on it: nothing is drawn or heard, an AudioSource or
// ParticleSystem only remembers that it plays.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default, Once, Loop }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class AnimationClip : Object
    {
        public float length = 1;
        public WrapMode wrapMode = WrapMode.Once;
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
        public void AddEvent(AnimationEvent e) => events.Add(e);
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float speed = 1, time;
        public bool enabled;
        public float normalizedTime { get => time / clip.length; set => time = value * clip.length; }
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public AnimationState this[string name] => states.TryGetValue(name, out AnimationState s) ? s : null;

        public void AddClip(AnimationClip clip, string name) => states[name] = new AnimationState { name = name, clip = clip };

        // Plays the clip and stops the others; a clip that already plays goes on without rewinding.
        public bool Play(string name)
        {
            AnimationState s = this[name];
            if (s == null) return false;
            foreach (AnimationState o in states.Values) if (o != s) o.enabled = false;
            if (!s.enabled) { s.enabled = true; s.time = 0; }
            return true;
        }
        /// <summary>
        /// Switches to the clip at once with no blend, where Unity fades the other animations out
        /// over 0.3 seconds by default.
        /// </summary>
        public void CrossFade(string name) => Play(name);
        public void Stop() { foreach (AnimationState s in states.Values) s.enabled = false; }
        public bool IsPlaying(string name) => this[name]?.enabled == true;

        internal void Sample(float dt)
        {
            foreach (AnimationState s in states.Values.Where(s => s.enabled).ToArray())
            {
                float from = s.time, to = s.time + dt * s.speed;
                bool loop = s.clip.wrapMode == WrapMode.Loop;
                foreach (AnimationEvent e in s.clip.events.ToArray())
                    if (e.functionName != null && Passes(from, to, e.time, s.clip.length, loop)) gameObject.SendMessage(e.functionName);
                s.time = loop ? Mathf.Repeat(to, s.clip.length) : to;
                if (!loop && s.time >= s.clip.length) { s.enabled = false; s.time = 0; }
            }
        }

        static bool Passes(float from, float to, float at, float length, bool loop)
        {
            if (from < at && at <= to) return true;
            return loop && to > length && from < at + length && at + length <= to;
        }
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Sprite : Object { }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader, so this never returns null, unlike Unity, which returns
        /// null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string property, Color value) => properties[property] = value;
        public void SetTexture(string property, Texture value) => properties[property] = value;
        public void SetFloat(string property, float value) => properties[property] = value;
        public Color GetColor(string property) => properties.TryGetValue(property, out object v) ? (Color)v : Color.white;
        public Texture GetTexture(string property) => properties.TryGetValue(property, out object v) ? v as Texture : null;
    }

    public class Renderer : Component
    {
        public Material[] materials = new Material[0];
        /// <summary>
        /// Here material and sharedMaterial are the same object, whereas Unity's material getter
        /// gives the renderer its own copy the first time it is read.
        /// </summary>
        public Material material { get => materials.FirstOrDefault(); set => materials = new[] { value }; }
        public Material sharedMaterial { get => material; set => material = value; }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class MeshFilter : Component { }

    public class Light : Behaviour { public Color color = Color.white; }

    public static class RenderSettings
    {
        public static Material skybox;
        public static Color ambientSkyColor;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, even with no clip set or a clip that does not loop; in
        /// Unity it turns false when the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool isStopped => !isPlaying;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 l = transform.InverseTransformPoint(p);
            float f = Screen.height / 2f / (float)System.Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            return l.z == 0 ? new Vector3(Screen.width / 2f, Screen.height / 2f, 0) : new Vector3(Screen.width / 2f + l.x / l.z * f, Screen.height / 2f + l.y / l.z * f, l.z);
        }
    }

    public static class GUI
    {
        public static Color color = Color.white;
        public static void DrawTexture(Rect position, Texture image) { }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour { public Sprite sprite; }
    public class Text : Behaviour { public string text = ""; }
}
