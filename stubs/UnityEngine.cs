// Stand-in for the Unity engine, not Unity itself: a plain world of game objects, components, frames,
// coroutines and scenes, with only the members that the game's scripts, Fade and the example call.
// Nothing is drawn or played: each thing a player would see or hear is printed as one line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // The host's side of the engine: it runs frames and keeps the world.
    public static class Engine
    {
        /// <summary>
        /// Time moves only when the host calls Frame, by the seconds the host passes, not by the
        /// wall clock as in Unity.
        /// </summary>
        internal const BindingFlags AnyMember = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        const double tolerance = 1e-4;

        internal static List<GameObject> objects = new List<GameObject>();
        static List<(MonoBehaviour owner, double due, int frame, IEnumerator routine, MethodInfo method)> waits = new();
        static List<(Object obj, double due)> destroys = new();
        internal static double now;
        static int frame;

        public static void Log(string line) => Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0:0.00} {1}", now, line));

        // Destroys every object and starts the clock again, as a new launch of the game does.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList())
                Kill(go);
            waits.Clear();
            destroys.Clear();
            now = 0;
            Time.timeScale = 1;
        }

        // A pending scene load, Awake, Start, Update, then due Invoke calls and coroutines, then due
        // destroys.
        public static void Frame(float seconds)
        {
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            now += Time.deltaTime;
            SceneManagement.SceneManager.LoadPending();

            List<MonoBehaviour> live = objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour b in live.Where(b => !b.awoken && Runs(b, false)))
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            foreach (MonoBehaviour b in live.Where(b => !b.started && Runs(b, true)))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (MonoBehaviour b in live.Where(b => b.started && Runs(b, true)))
                Call(b, "Update");

            // Only waits whose owner was destroyed are dropped. A coroutine whose object was
            // deactivated keeps running here, whereas Unity stops coroutines when their GameObject
            // is deactivated.
            waits.RemoveAll(w => !w.owner);
            foreach (var w in waits.Where(w => w.frame < frame && now + tolerance >= w.due).ToList())
            {
                waits.Remove(w);
                if (w.routine != null)
                    Step(w.owner, w.routine);
                else
                    w.method.Invoke(w.owner, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            foreach (var d in destroys.Where(d => now + tolerance >= d.due).ToList())
            {
                destroys.Remove(d);
                Kill(d.obj);
            }
            Input.down = Input.overUI = false;
        }

        static bool Runs(MonoBehaviour b, bool needsEnabled) => b && !b.gameObject.dying && b.gameObject.activeInHierarchy && (b.enabled || !needsEnabled);

        static void Call(MonoBehaviour b, string method) => b.GetType().GetMethod(method, AnyMember)?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);

        internal static void Step(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
                Later(owner, (routine.Current as WaitForSeconds)?.seconds ?? 0, routine, null);
        }

        internal static void Later(MonoBehaviour owner, float delay, IEnumerator routine, MethodInfo method) => waits.Add((owner, now + delay, frame, routine, method));

        internal static void DestroyLater(Object obj, float delay) => destroys.Add((obj, now + delay));

        internal static void Kill(Object obj)
        {
            if (obj is GameObject go && !go.destroyed)
            {
                foreach (Transform child in go.transform.children.ToList())
                    Kill(child.gameObject);
                go.transform.SetParent(null);
                objects.Remove(go);
                foreach (Component c in go.components.Append(go.transform))
                    c.destroyed = true;
            }
            obj.destroyed = true;
        }
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (!a && !b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj is GameObject go && t <= 0)
                go.dying = true;
            Engine.DestroyLater(obj, t);
        }

        public static void DontDestroyOnLoad(GameObject target) => target.kept = true;

        // Copies the original with its children and components; fields that point inside the original
        // point at the copy's own objects.
        public static T Instantiate<T>(T original) where T : Object
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject copy = Copy(original as GameObject, null, copies);
            foreach (Component c in copies.Values.OfType<Component>())
                for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(Engine.AnyMember | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && copies.TryGetValue(o, out Object mine))
                            f.SetValue(c, mine);
            return copy as T;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> copies)
        {
            GameObject go = new GameObject(original.name) { tag = original.tag, active = original.active };
            go.transform.position = original.transform.position;
            go.transform.rotation = original.transform.rotation;
            go.transform.SetParent(parent);
            copies[original] = go;
            copies[original.transform] = go.transform;
            foreach (Component c in original.components)
            {
                Component mine = (Component)c.MemberwiseClone();
                if (mine is Behaviour b)
                    b.awoken = b.started = false;
                copies[c] = mine;
                go.components.Add(mine);
            }
            foreach (Transform child in original.transform.children)
                Copy(child.gameObject, go.transform, copies);
            return go;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal bool active = true, kept, dying;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active != value)
                Engine.Log(name + (value ? " shown" : " hidden"));
            active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake does not run here when a component is added; it waits for the next Frame.
            // Unity calls Awake at once when the object is active.
            T c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        /// <summary>
        /// The Transform is not in the components list, so GetComponent&lt;Transform&gt;() gives
        /// null here, unlike Unity, which returns the transform.
        /// </summary>
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation;
        internal List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }

        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }

        public Transform GetChild(int index) => children[index];
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool awoken, started;
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs the routine to its first yield now; the rest waits on scaled time.
        public void StartCoroutine(IEnumerator routine) => Engine.Step(this, routine);

        public void Invoke(string methodName, float time) => Engine.Later(this, time, null, GetType().GetMethod(methodName, Engine.AnyMember));
    }

    public class WaitForSeconds
    {
        public float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        public static float time => (float)Engine.now;
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max) => random.Next(min, max);
        /// <summary>
        /// The result can reach max only through float rounding, whereas Unity's float Range
        /// includes max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
        public static float RandomRange(float min, float max) => Range(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log(message.ToString());
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) => (this.x, this.y) = (x, y);

        public static Vector2 zero => new Vector2(0, 0);

        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);

        public static float Distance(Vector2 a, Vector2 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));

        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
        {
            float distance = Distance(current, target);
            if (distance <= maxDistanceDelta)
                return target;
            float step = maxDistanceDelta / distance;
            return new Vector2(current.x + (target.x - current.x) * step, current.y + (target.y - current.y) * step);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

        public static Vector3 zero => new Vector3(0, 0, 0);
    }

    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion Euler(Vector3 euler) => new Quaternion { eulerAngles = euler };
    }

    // Kept in PlayerPrefs.txt in the working directory, one key=value a line.
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";

        static Dictionary<string, int> Read() => File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static bool HasKey(string key) => Read().ContainsKey(key);
        public static int GetInt(string key) => Read().GetValueOrDefault(key);

        /// <summary>
        /// Every SetInt rewrites the file at once. Unity keeps prefs in memory and writes them on
        /// Save or on quit.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> prefs = Read();
            prefs[key] = value;
            File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        internal static bool down, overUI;

        // The host's press of the left button, seen in the next frame only.
        public static void Click(Vector3 screenPoint, bool onUI) => (mousePosition, down, overUI) = (screenPoint, true, onUI);

        /// <summary>
        /// Only the left button is ever reported here; Unity also reports right (1) and middle (2).
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
    }

    // Orthographic, on a screen of 800 × 600 pixels.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main => Engine.objects.FirstOrDefault(o => o.tag == "MainCamera")?.GetComponent<Camera>();

        float PixelsPerUnit => 300 / orthographicSize;

        public Vector3 ScreenToWorldPoint(Vector3 p) => new Vector3(transform.position.x + (p.x - 400) / PixelsPerUnit, transform.position.y + (p.y - 300) / PixelsPerUnit, p.z);
        public Vector3 WorldToScreenPoint(Vector3 p) => new Vector3(400 + (p.x - transform.position.x) * PixelsPerUnit, 300 + (p.y - transform.position.y) * PixelsPerUnit, p.z);
    }

    public class BoxCollider2D : Behaviour
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;
    }

    public struct RaycastHit2D
    {
        public Transform transform;

        public static implicit operator bool(RaycastHit2D hit) => hit.transform;
    }

    public static class Physics2D
    {
        // Only the zero-length ray: the first enabled box that holds the point.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            foreach (GameObject go in Engine.objects.Where(o => o.activeInHierarchy))
                foreach (BoxCollider2D box in go.components.OfType<BoxCollider2D>().Where(b => b.enabled))
                    if (Math.Abs(origin.x - go.transform.position.x - box.offset.x) <= box.size.x / 2
                        && Math.Abs(origin.y - go.transform.position.y - box.offset.y) <= box.size.y / 2)
                        return new RaycastHit2D { transform = go.transform };
            return default;
        }
    }

    public class Animator : Behaviour
    {
        public new bool enabled
        {
            get => base.enabled;
            set => Show((base.enabled = value) ? "on" : "off");
        }

        public void SetTrigger(string name) => Show(name);
        public void Play(string stateName) => Show(stateName);

        void Show(string what) => Engine.Log(string.Format(CultureInfo.InvariantCulture, "{0} ({1:0.##}, {2:0.##}) {3}", gameObject.name, transform.position.x, transform.position.y, what));
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) => this.name = name;
    }

    public class Sprite : Object
    {
        public Sprite(string name) => this.name = name;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public void Play() => Engine.Log("sound " + clip.name);
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        string shown;

        public string text
        {
            get => shown;
            set => Engine.Log(gameObject.name + " \"" + (shown = value) + "\"");
        }
    }

    public class Image : Component
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current = new EventSystem();

        // True in a frame whose click the host put on a UI button.
        public bool IsPointerOverGameObject() => Input.overUI;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scenes the build lists, each with what builds its objects; the host registers them.
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string pending;

        public static void LoadScene(string sceneName)
        {
            // An unlisted scene throws here, whereas Unity logs an error and carries on.
            if (!scenes.ContainsKey(sceneName))
                throw new ArgumentException("Scene '" + sceneName + "' is not in the build");
            pending = sceneName;
        }

        internal static void LoadPending()
        {
            if (pending == null)
                return;
            foreach (GameObject go in Engine.objects.Where(o => o.transform.parent == null && !o.kept).ToList())
                Engine.Kill(go);
            Engine.Log("scene " + pending);
            string name = pending;
            pending = null;
            scenes[name]();
        }
    }
}
