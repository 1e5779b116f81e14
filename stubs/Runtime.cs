// Plain stand-in for the Unity engine's runtime services: time, input, screen, application, log,
// PlayerPrefs, Resources, audio, camera, 2D physics bodies and the attributes the scripts carry.
// Not the real engine: the host sets input, screen and connection; nothing is rendered or heard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        /// <summary>
        /// Unity keeps the physics step as its own settable interval; this stub returns the current
        /// frame's deltaTime instead, so AddForce in Force mode scales with frame length.
        /// </summary>
        public static float fixedDeltaTime => deltaTime;
        public static int frameCount { get; private set; }
        internal static void Advance(float dt) { deltaTime = dt; time += dt; frameCount++; }
        internal static void Reset() { deltaTime = 0; time = 0; frameCount = 0; }
    }

    public enum KeyCode { None = 0, Escape = 27, Space = 32, Return = 13, Mouse0 = 323, Mouse1 = 324 }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), wasHeld = new HashSet<KeyCode>(), next = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; set; }
        /// <summary>Stand-in only: the host holds or lets go of a key for the next frame.</summary>
        public static void SetKey(KeyCode key, bool down) { if (down) next.Add(key); else next.Remove(key); }
        internal static void BeginFrame() { wasHeld = held; held = new HashSet<KeyCode>(next); }
        internal static void Reset() { held.Clear(); wasHeld.Clear(); next.Clear(); mousePosition = Vector3.zero; }
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !wasHeld.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && wasHeld.Contains(key);
    }

    public static class Screen
    {
        /// <summary>
        /// These sizes are fixed, assignable fields here, while Unity's Screen.width and height are
        /// read-only and report the real display.
        /// </summary>
        public static int width = 720;
        public static int height = 1280;
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static bool isEditor => false;
        public static int targetFrameRate = -1;
        /// <summary>A folder the host sets (tests use a temporary one).</summary>
        public static string persistentDataPath { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TowerGame");
        public static NetworkReachability internetReachability =>
            Engine.Online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
        /// <summary>Stand-in only: the URLs opened, newest last.</summary>
        public static List<string> OpenedUrls = new List<string>();
        /// <summary>
        /// This records and logs the URL but opens nothing, unlike Unity, which hands the URL to
        /// the system to open.
        /// </summary>
        public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("[device] open URL " + url); }
    }

    public static class Debug
    {
        /// <summary>Stand-in only: the lines logged since the last Engine.Reset.</summary>
        public static List<string> Lines = new List<string>();
        public static bool Quiet;
        static void Write(string line) { Lines.Add(line); if (!Quiet) Console.WriteLine(line); }
        public static void Log(object message) => Write(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Write("Warning: " + message);
        public static void LogError(object message) => Write("Error: " + message);
        public static void LogException(Exception e) => Write("Exception: " + e);
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null && loadedFrom == FilePath) return values;
                loadedFrom = FilePath;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        int i = line.IndexOf('=');
                        if (i > 0) values[line.Substring(0, i)] = line.Substring(i + 1);
                    }
                return values;
            }
        }
        internal static void Reset() => values = null;
        static void Set(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            // The whole file is rewritten on every set, while Unity keeps changes in memory until
            // PlayerPrefs.Save or quit.
            File.WriteAllLines(FilePath, Values.Select(kv => kv.Key + "=" + kv.Value));
        }
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString());
    }

    public class TextAsset : Object
    {
        public byte[] bytes;
        public string text => System.Text.Encoding.UTF8.GetString(bytes);
    }

    public static class Resources
    {
        static Dictionary<string, Object> registered = new Dictionary<string, Object>();
        static Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        /// <summary>The game's Resources folder, copied beside the build.</summary>
        public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");
        /// <summary>Stand-in only: the host registers a prefab under its path, as the editor imports assets.</summary>
        public static void Register(string path, GameObject prefab)
        {
            foreach (var g in prefab.Hierarchy()) { Engine.objects.Remove(g); }
            prefab.asset = true;
            registered[path] = prefab;
        }
        internal static void Reset() { registered.Clear(); loaded.Clear(); }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        /// <summary>
        /// This overload ignores the type argument and returns a registered prefab, or the first
        /// file matching the name, whatever its kind, while Unity returns only an asset of the
        /// requested type.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            if (registered.TryGetValue(path, out var r)) return r;
            var dir = Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            var file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault();
            return file == null ? null : FromFile(file);
        }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(Folder, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).OrderBy(f => f).Select(FromFile).OfType<T>().ToArray();
        }
        static Object FromFile(string file)
        {
            if (loaded.TryGetValue(file, out var o)) return o;
            var bytes = File.ReadAllBytes(file);
            var name = Path.GetFileNameWithoutExtension(file);
            o = Path.GetExtension(file).ToLowerInvariant() == ".wav"
                ? new AudioClip(name, WavLength(bytes))
                : new TextAsset { name = name, bytes = bytes };
            return loaded[file] = o;
        }
        static float WavLength(byte[] b)
        {
            int byteRate = BitConverter.ToInt32(b, 28);
            for (int i = 12; i + 8 <= b.Length; i += 8 + BitConverter.ToInt32(b, i + 4))
                if (b[i] == 'd' && b[i + 1] == 'a' && b[i + 2] == 't' && b[i + 3] == 'a')
                    return (float)BitConverter.ToInt32(b, i + 4) / byteRate;
            return 0;
        }
        /// <summary>
        /// This frees nothing and returns nothing, while Unity's version returns an operation that
        /// unloads assets nothing references.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    public class AudioClip : Object
    {
        public float length { get; }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop, mute;
        float startedAt = -1, pausedAt = -1;
        /// <summary>
        /// Pitch is ignored when judging whether a clip has ended, while Unity plays a clip faster
        /// at a higher pitch.
        /// </summary>
        public bool isPlaying => startedAt >= 0 && pausedAt < 0 && clip != null && (loop || Time.time - startedAt < clip.length);
        public void Play()
        {
            startedAt = Time.time; pausedAt = -1;
            Debug.Log("[audio] play " + (clip != null ? clip.name : "nothing") + (loop ? " (loop)" : "") + " at " + volume);
        }
        public void Stop() { startedAt = -1; pausedAt = -1; }
        public void Pause() { if (isPlaying) pausedAt = Time.time; }
        public void UnPause() { if (pausedAt >= 0) { startedAt += Time.time - pausedAt; pausedAt = -1; } }
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
    }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public static int NameToLayer(string name)
        {
            int i = names.IndexOf(name);
            // An unknown name is added as a new layer here, unlike Unity, which returns -1 for a
            // layer name that is not defined.
            if (i < 0) { names.Add(name); i = names.Count - 1; }
            return i;
        }
    }

    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public float mass = 1, drag, angularDrag = 0.05f, gravityScale = 1, angularVelocity;
        public bool freezeRotation;
        public Vector2 velocity;
        public void AddForce(Vector2 force) => AddForce(force, ForceMode2D.Force);
        public void AddForce(Vector2 force, ForceMode2D mode) =>
            velocity += force * (mode == ForceMode2D.Impulse ? 1 : Time.fixedDeltaTime) / mass;
    }

    public class Collider2D : Behaviour
    {
    }
    public class BoxCollider2D : Collider2D { }

    public class Collision2D
    {
        public Collision2D(GameObject other) { gameObject = other; }
        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
        public Collider2D collider => gameObject.GetComponentInChildren<Collider2D>();
        public Rigidbody2D rigidbody => gameObject.GetComponent<Rigidbody2D>();
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    public abstract class PropertyAttribute : Attribute { }
    public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }
}
