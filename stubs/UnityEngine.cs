// Stand-in for the Unity engine: not Unity's code, a plain replacement written from what the game's
// scripts, the host example and the tests call, so that the scripts build and run here. Engine is its
// host API: the player loop (frames, coroutines, triggers, scene loads) that a host drives.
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
        public string name { get; set; }
        internal virtual bool Alive => !destroyed;
        static bool Dead(Object o) => (object)o == null || !o.Alive;
        public static implicit operator bool(Object o) => !Dead(o);
        public static bool operator ==(Object a, Object b) =>
            (object)a == null || (object)b == null ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        /// <summary>
        /// Neither Destroy nor DestroyImmediate calls OnDisable or OnDestroy on the object's
        /// scripts, which Unity does.
        /// </summary>
        public static void Destroy(GameObject o) => Engine.doomed.Add(o);
        public static void DestroyImmediate(GameObject o) => o.Kill();
        public static void DontDestroyOnLoad(GameObject o) => o.kept = true;
        public static T FindObjectOfType<T>() => Engine.Live().SelectMany(g => g.comps).OfType<T>().FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool kept;
        /// <summary>
        /// Any string is accepted as a tag here; Unity throws when a tag is set that is not defined
        /// in the project.
        /// </summary>
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            comps.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy =>
            !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            comps.Add(c);
            if (!Engine.building && activeInHierarchy && c is MonoBehaviour b) Engine.Wake(b);
            return c;
        }

        /// <summary>Activating wakes the scripts that become active; deactivating stops their coroutines.</summary>
        public void SetActive(bool value)
        {
            // Deactivating only stops coroutines and calls no OnDisable, while Unity calls
            // OnDisable on each script that becomes inactive.
            bool was = activeInHierarchy;
            activeSelf = value;
            if (Engine.building || was == activeInHierarchy) return;
            foreach (var g in Tree().ToList())
                foreach (var b in g.comps.OfType<MonoBehaviour>().ToList())
                    if (!value) b.StopAllCoroutines();
                    else if (g.activeInHierarchy) Engine.Wake(b);
        }

        IEnumerable<GameObject> Tree() => transform.children.SelectMany(t => t.gameObject.Tree()).Prepend(this);

        public void SendMessage(string method, object value)
        {
            // A message that no script answers is silently dropped; Unity's SendMessage with this
            // signature logs an error for a missing receiver.
            foreach (var b in comps.OfType<MonoBehaviour>().ToList()) Engine.Call(b, method, value);
        }

        public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => g.name == name);

        internal void Kill()
        {
            destroyed = true;
            Engine.objects.Remove(this);
            transform.parent?.children.Remove(transform);
            foreach (var c in comps) c.destroyed = true;
            foreach (var t in transform.children.ToList()) t.gameObject.Kill();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        internal override bool Alive => gameObject != null && !destroyed;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    /// <summary>Keeps local values; position and rotation are in world space, following the parent.</summary>
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;
        public Transform parent { get; private set; }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        /// <summary>Keeps the local values, as SetParent(p, false) does.</summary>
        public void SetParent(Transform p)
        {
            // Unity accepts null to detach and removes the child from its old parent; here the
            // parent must not be null and an old parent keeps the child in its list.
            parent = p;
            p.children.Add(this);
        }

        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
        public void Rotate(float x, float y, float z) => localRotation = localRotation * Quaternion.Euler(x, y, z);
        public void Translate(float x, float y, float z) => position = position + rotation * new Vector3(x, y, z);
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;
        internal readonly List<Routine> routines = new List<Routine>();

        public void StartCoroutine(IEnumerator routine) => Step(Add(routine, null));
        public void StartCoroutine(string method) => Step(Add((IEnumerator)Engine.Call(this, method), method));
        public void StopCoroutine(string method) => routines.RemoveAll(r => r.name == method);
        public void StopAllCoroutines() => routines.Clear();
        /// <summary>
        /// Run as a coroutine, so StopAllCoroutines or deactivating the object cancels it; Unity
        /// leaves an Invoke pending until CancelInvoke.
        /// </summary>
        public void Invoke(string method, float time) => StartCoroutine(Delay(method, time));

        IEnumerator Delay(string method, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.Call(this, method);
        }

        Routine Add(IEnumerator it, string name)
        {
            var r = new Routine { it = it, name = name };
            routines.Add(r);
            return r;
        }

        /// <summary>Runs to the next yield; a frame wait resumes next frame, WaitForSeconds at its scaled time.</summary>
        internal void Step(Routine r)
        {
            r.frame = Engine.frame;
            bool more;
            try { more = r.it.MoveNext(); }
            catch (Exception e) { Debug.LogError(e); more = false; }
            if (!more) routines.Remove(r);
            else r.due = r.it.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }
    }

    internal class Routine
    {
        public IEnumerator it;
        public string name;
        public float due;
        public int frame;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForFixedUpdate { }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class HideInInspector : Attribute { }
    public class SerializeField : Attribute { }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    /// <summary>Each renderer holds its own Material instance; assigning one copies it.</summary>
    public class Renderer : Component
    {
        readonly Material[] mats = { new Material() };
        public Material material { get => mats[0]; set => mats[0] = new Material { color = value.color }; }
        public Material[] materials => mats;
    }

    /// <summary>Nothing moves a body by itself: no gravity, no integration.</summary>
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity, angularVelocity;
        public void AddForce(Vector3 force, ForceMode mode) => velocity = velocity + force;
        public void AddTorque(Vector3 torque, ForceMode mode) => angularVelocity = angularVelocity + torque;
    }

    public enum ForceMode { Impulse }

    /// <summary>A box of this size, centred on its object, axis-aligned in world space.</summary>
    public class Collider : Component
    {
        public Vector3 size = Vector3.one;

        internal bool Overlaps(Collider o)
        {
            // Rotation and localScale are ignored, unlike a Unity BoxCollider, which turns and
            // scales with its object; faces that only touch do not overlap.
            Vector3 d = transform.position - o.transform.position, s = (size + o.size) * 0.5f;
            return Math.Abs(d.x) < s.x && Math.Abs(d.y) < s.y && Math.Abs(d.z) < s.z;
        }
    }

    public class BoxCollider : Collider { }

    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    /// <summary>Blank placeholder art.</summary>
    public class Sprite : Object { }

    public static class Time
    {
        public static float time, deltaTime, timeScale = 1, fixedDeltaTime = 0.02f;
    }

    /// <summary>The host sets the mouse and keys for the next frame.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool mouseHeld;
        static bool wasHeld;
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static void PressKey(KeyCode key) => keys.Add(key);
        /// <summary>
        /// The button index is ignored: every button reads the one held flag.
        /// </summary>
        public static bool GetMouseButton(int button) => mouseHeld;
        public static bool GetMouseButtonDown(int button) => mouseHeld && !wasHeld;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        internal static void EndFrame()
        {
            wasHeld = mouseHeld;
            keys.Clear();
        }
    }

    public enum KeyCode { Escape }

    public static class Screen
    {
        public static int width = 1080, height = 1920, sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum RuntimePlatform { Android }

    public static class Application
    {
        public static int targetFrameRate = 30;
        public static RuntimePlatform platform = RuntimePlatform.Android;

        public static void Quit()
        {
            PlayerPrefs.Save();
            Engine.quit = true;
        }
    }

    /// <summary>Kept in a file: read at launch, written on Save and on quit.</summary>
    public static class PlayerPrefs
    {
        public static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".playerprefs");
        static Dictionary<string, double> values = new Dictionary<string, double>();
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key) => values.TryGetValue(key, out var v) ? (int)v : 0;
        public static float GetFloat(string key) => values.TryGetValue(key, out var v) ? (float)v : 0;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;

        public static void Save() => File.WriteAllLines(path,
            values.Select(p => p.Key + "=" + p.Value.ToString("R", CultureInfo.InvariantCulture)));

        internal static void Load() => values = !File.Exists(path) ? new Dictionary<string, double>() :
            File.ReadLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => double.Parse(p[1], CultureInfo.InvariantCulture));
    }

    /// <summary>The player's log: stderr, never stdout.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Max(min, Math.Min(max, value));
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
        public static float Range(float min, float max) => min + value * (max - min);
        public static float value => (float)random.NextDouble();

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do v = new Vector3(value * 2 - 1, value * 2 - 1, value * 2 - 1);
                while (v.x * v.x + v.y * v.y + v.z * v.z > 1);
                return v;
            }
        }
    }

    public static class Engine
    {
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static bool quit;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static string activeScene, nextScene;
        internal static bool building;
        internal static int frame;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static List<GameObject> Live() => objects.Where(g => g.activeInHierarchy).ToList();

        /// <summary>A fresh launch: nothing left of a run before but the saved PlayerPrefs.</summary>
        public static void Launch(string scene)
        {
            foreach (var g in objects.ToList()) g.Kill();
            doomed.Clear();
            touching.Clear();
            quit = false;
            Time.time = frame = 0;
            Time.timeScale = 1;
            Input.mouseHeld = false;
            Input.EndFrame();
            PlayerPrefs.Load();
            LoadScene(scene);
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds * Application.targetFrameRate); i > 0 && !quit; i--) Frame();
        }

        public static void Frame()
        {
            frame++;
            // Each frame lasts exactly timeScale / targetFrameRate game seconds, 1/30 at scale 1,
            // whatever real time passes; Unity measures deltaTime from the clock.
            Time.deltaTime = Time.timeScale / Application.targetFrameRate;
            Time.time += Time.deltaTime;
            foreach (var b in Behaviours())
                if (!b.started && Active(b))
                {
                    b.started = true;
                    // A Start declared as IEnumerator has its enumerator returned and dropped
                    // here, so none of its body runs, while Unity runs such a Start as a
                    // coroutine.
                    Call(b, "Start");
                }
            foreach (var b in Behaviours()) if (b.started && Active(b)) Call(b, "Update");
            foreach (var b in Behaviours())
                foreach (var r in b.routines.ToList())
                    if (Active(b) && b.routines.Contains(r) && r.frame < frame && Time.time >= r.due) b.Step(r);
            foreach (var b in Behaviours()) if (b.started && Active(b)) Call(b, "LateUpdate");
            // Overlaps are checked once per frame after LateUpdate; Unity runs physics and trigger
            // calls in fixed steps before Update.
            Triggers();
            Input.EndFrame();
            foreach (var g in doomed) g.Kill();
            doomed.Clear();
            if (nextScene != null) LoadScene(nextScene);
        }

        static List<MonoBehaviour> Behaviours() => objects.ToList().SelectMany(g => g.comps.OfType<MonoBehaviour>()).ToList();
        static bool Active(MonoBehaviour b) => b.Alive && b.gameObject.activeInHierarchy;

        /// <summary>OnTriggerEnter on both objects when a pair with a Rigidbody starts to overlap.</summary>
        static void Triggers()
        {
            var colliders = Live().SelectMany(g => g.comps.OfType<Collider>()).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // Any overlapping pair with a Rigidbody triggers, since colliders here have no
                    // isTrigger flag; Unity needs one of the two to be a trigger.
                    if (a.GetComponent<Rigidbody>() == null && b.GetComponent<Rigidbody>() == null || !a.Overlaps(b)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    foreach (var (self, other) in new[] { (a, b), (b, a) })
                        foreach (var s in self.gameObject.comps.OfType<MonoBehaviour>().ToList())
                            if (Active(s)) Call(s, "OnTriggerEnter", other);
                }
            touching = now;
        }

        /// <summary>Destroys all but the kept objects, builds the scene, then wakes it as a scene load does.</summary>
        internal static void LoadScene(string name)
        {
            nextScene = null;
            foreach (var g in objects.ToList()) if (g.transform.parent == null && !g.kept) g.Kill();
            activeScene = name;
            int first = objects.Count;
            building = true;
            scenes[name]();
            building = false;
            foreach (var g in objects.Skip(first).ToList())
                foreach (var b in g.comps.OfType<MonoBehaviour>().ToList())
                    if (!b.awoken && Active(b)) Wake(b);
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (Active(b)) Call(b, "OnEnable");
        }

        /// <summary>Calls a script's method by name, private ones too; an exception is logged and play goes on.</summary>
        internal static object Call(object target, string method, params object[] args)
        {
            var m = target.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            try { return m?.Invoke(target, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
                return null;
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };

        /// <summary>The scene is rebuilt at the end of the frame.</summary>
        public static void LoadScene(string name) => Engine.nextScene = name;
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }
}
