// Stand-in for the Unity engine (namespace UnityEngine): a plain replacement that lets the game's scripts run
// outside Unity. Frames are simulated by the host through Engine.Frame(); nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>The host's side of the stand-in: runs frames and quits.</summary>
    public static class Engine
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal static List<GameObject> toDestroy = new List<GameObject>();
        internal static List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static List<(MonoBehaviour owner, IEnumerator routine)> routines = new List<(MonoBehaviour, IEnumerator)>();
        static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Calls a message method (Awake, Start, ...) at any access level, the most derived one; an exception is logged.</summary>
        internal static void Send(object target, string method)
        {
            var key = (target.GetType(), method);
            if (!messages.TryGetValue(key, out var info))
            {
                for (var t = key.Item1; t != null && info == null; t = t.BaseType)
                    info = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[key] = info;
            }
            if (info != null) Guard(() => info.Invoke(target, null));
        }

        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Debug.LogError(e.GetType().Name + ": " + e.Message);
            }
        }

        static IEnumerable<MonoBehaviour> Running()
        {
            return all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled && b.awoken).ToList();
        }

        /// <summary>One frame: Start for new behaviours, Update, due invokes, coroutines, then pending destroys.</summary>
        public static void Frame()
        {
            Time.frameTime += Time.deltaTime;
            foreach (var b in Running().Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (var b in Running().Where(b => b.started)) Send(b, "Update");
            foreach (var inv in invokes.Where(i => i.due <= Time.frameTime + 1e-6).ToList())
            {
                invokes.Remove(inv);
                if (!inv.owner.Dead) Send(inv.owner, inv.method);
            }
            // A coroutine of an inactive object is kept and resumes once it is active again; in
            // Unity, deactivating the GameObject stops its coroutines.
            foreach (var r in routines.ToList())
            {
                if (r.owner.Dead) routines.Remove(r);
                else if (r.owner.gameObject.activeInHierarchy) Step(r.owner, r.routine);
            }
            foreach (var g in toDestroy.ToList()) g.DestroyNow();
            toDestroy.Clear();
        }

        internal static void Step(MonoBehaviour owner, IEnumerator routine)
        {
            bool more = false;
            // Whatever the routine yields is ignored, so each step takes exactly one frame; Unity
            // waits on yielded instructions such as WaitForSeconds.
            Guard(() => more = routine.MoveNext());
            if (!more) routines.Remove((owner, routine));
        }

        /// <summary>Sends OnApplicationQuit to every running behaviour.</summary>
        public static void Quit()
        {
            foreach (var b in all.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.awoken).ToList()) Send(b, "OnApplicationQuit");
        }
    }

    public class Object
    {
        string m_Name;
        internal bool destroyed;
        public virtual string name { get { return m_Name; } set { m_Name = value; } }
        internal virtual bool Dead { get { return destroyed; } }

        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (a is null) return b.Dead;
            if (b is null) return a.Dead;
            return false;
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && Dead; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        /// <summary>Clones the whole hierarchy and its components, remapping references inside it.</summary>
        public static Object Instantiate(Object original)
        {
            var go = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            var clone = CloneTree(go, map);
            clone.name = go.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            clone.SetActive(go.activeSelf);
            return original is GameObject ? clone : map[original];
        }

        static GameObject CloneTree(GameObject go, Dictionary<Object, Object> map)
        {
            // Built inactive, so that no Awake runs before the fields are copied.
            var clone = new GameObject(go.name) { tag = go.tag, activeSelf = false };
            map[go] = clone;
            map[go.transform] = clone.transform;
            foreach (var c in go.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in go.transform.children)
            {
                var c = CloneTree(child.gameObject, map);
                c.transform.SetParent(clone.transform, false);
                c.activeSelf = child.gameObject.activeSelf;
            }
            return clone;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    // Only Object references, nulls, value types, strings and arrays are copied;
                    // arrays are shared, not duplicated, and other reference fields such as
                    // List<T> keep their constructor values, whereas Unity serializes lists and
                    // serializable classes and deep-copies them.
                    var value = f.GetValue(from);
                    if (value is Object o) f.SetValue(to, o != null && map.TryGetValue(o, out var mapped) ? mapped : o);
                    else if (value == null || f.FieldType.IsValueType || value is string || f.FieldType.IsArray) f.SetValue(to, value);
                }
        }

        public static void Destroy(Object obj)
        {
            // Only a GameObject is queued; destroying a component does nothing here, unlike Unity,
            // which removes that component.
            var go = obj as GameObject;
            if (go != null && !Engine.toDestroy.Contains(go)) Engine.toDestroy.Add(go);
        }

        public static void DestroyImmediate(Object obj)
        {
            (obj as GameObject)?.DestroyNow();
        }

        /// <summary>
        /// Empty here: no scenes are loaded, so nothing would be unloaded anyway.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public bool activeSelf { get; internal set; } = true;
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here; in Unity, new GameObject gets a plain
            // Transform.
            transform = new RectTransform();
            Attach(transform);
            Engine.all.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Only Awake is sent: no OnEnable or OnDisable is raised here, by this or by
        /// Behaviour.enabled, unlike Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            Activate();
        }

        /// <summary>Awake for the behaviours of a hierarchy that has become active.</summary>
        internal void Activate()
        {
            if (!activeInHierarchy) return;
            foreach (var b in components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
            {
                b.awoken = true;
                Engine.Send(b, "Awake");
            }
            foreach (var child in transform.children.ToList()) child.gameObject.Activate();
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (var req in type.GetCustomAttributes<RequireComponent>(true))
                if (GetComponent(req.type) == null) AddComponent(req.type);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Activate();
            return c;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public static GameObject Find(string name)
        {
            return Engine.all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        /// <summary>
        /// An undefined tag gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.all.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }

        internal void DestroyNow()
        {
            if (destroyed) return;
            foreach (var child in transform.children.ToList()) child.gameObject.DestroyNow();
            foreach (var b in components.OfType<MonoBehaviour>().Where(b => b.awoken)) Engine.Send(b, "OnDestroy");
            transform.parent?.children.Remove(transform);
            destroyed = true;
            Engine.all.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        internal override bool Dead { get { return destroyed || gameObject.destroyed; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Coroutine { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add((this, methodName, Time.frameTime + time));
        }

        public void CancelInvoke(string methodName)
        {
            Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return Engine.invokes.Any(i => i.owner == this && i.method == methodName);
        }

        /// <summary>Runs to the first yield now, then one step a frame.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Engine.routines.Add((this, routine));
            Engine.Step(this, routine);
            return new Coroutine();
        }
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        Transform m_Parent;
        public Vector3 localPosition;
        public Vector3 localEulerAngles;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        /// <summary>
        /// Just the sum of the parents' positions: parent rotation and scale are ignored, unlike
        /// Unity.
        /// </summary>
        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.position + localPosition; }
            set { localPosition = m_Parent == null ? value : value - m_Parent.position; }
        }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            var world = position;
            m_Parent?.children.Remove(this);
            m_Parent = p;
            p?.children.Add(this);
            if (worldPositionStays) position = world;
            gameObject.Activate();
        }

        public void SetAsLastSibling()
        {
            if (m_Parent == null) return;
            m_Parent.children.Remove(this);
            m_Parent.children.Add(this);
        }

        /// <summary>A direct child by name, or a path such as "a/b".</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object other) { return other is Vector3 v && this == v; }
        public override int GetHashCode() { return (x, y, z).GetHashCode(); }
        public float sqrMagnitude { get { return x * x + y * y + z * z; } }
        public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
        public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
        public static float Distance(Vector3 a, Vector3 b) { return (float)Math.Sqrt((a - b).sqrMagnitude); }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color black { get { return new Color(0, 0, 0); } }
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color32(Color c) { return new Color32(To(c.r), To(c.g), To(c.b), To(c.a)); }
        static byte To(float f) { return (byte)Math.Round(Math.Clamp(f, 0, 1) * 255); }
        static byte Mix(byte a, byte b, float t) { return (byte)(a + (b - a) * t); }

        public static Color32 Lerp(Color32 a, Color32 b, float t)
        {
            t = Math.Clamp(t, 0, 1);
            return new Color32(Mix(a.r, b.r, t), Mix(a.g, b.g, t), Mix(a.b, b.b, t), Mix(a.a, b.a, t));
        }
        public override string ToString() { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
    }

    public static class Mathf
    {
        /// <summary>
        /// An absolute tolerance of 1e-6; Unity scales it with the larger magnitude, so large
        /// values compare differently.
        /// </summary>
        public static bool Approximately(float a, float b) { return Math.Abs(a - b) < 1e-6f; }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public enum RuntimePlatform { WindowsEditor, IPhonePlayer, Android }

    /// <summary>Set by the host.</summary>
    public static class Application
    {
        public static bool isEditor = true;
        public static RuntimePlatform platform = RuntimePlatform.WindowsEditor;
        public static string version = "1.0";
        public static string dataPath = "Assets";
        public static string persistentDataPath = ".";
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
    }

    public static class Time
    {
        internal static double frameTime;
        static System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        /// <summary>
        /// A settable fixed step that also drives Time.frameTime; Unity's deltaTime is read-only
        /// and measured.
        /// </summary>
        public static float deltaTime = 0.02f;
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Ints only, kept in memory and lost on exit, unlike Unity, which stores them on disk.
        /// </summary>
        static Dictionary<string, int> ints = new Dictionary<string, int>();
        public static bool HasKey(string key) { return ints.ContainsKey(key); }
        public static int GetInt(string key) { return ints.TryGetValue(key, out var v) ? v : 0; }
        public static void SetInt(string key, int value) { ints[key] = value; }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// The machine name, not a hardware-derived ID as in Unity.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
    }

    /// <summary>Public fields to and from JSON, with the SDK's System.Text.Json.</summary>
    public static class JsonUtility
    {
        /// <summary>
        /// Unlike Unity's JsonUtility, this also writes public properties and skips private
        /// [SerializeField] fields.
        /// </summary>
        static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            return string.IsNullOrWhiteSpace(json) ? null : JsonSerializer.Deserialize(json, type, options);
        }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
        public TextAsset(string name, byte[] bytes) { this.name = name; this.bytes = bytes; }
    }

    public class Texture : Object { }
    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class Material : Object { public Texture mainTexture; }

    public class Renderer : Component
    {
        Material m_Material;
        public Material material { get { return m_Material ??= new Material(); } }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public void Play() { }
    }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public Type type;
        public RequireComponent(Type type) { this.type = type; }
    }
}
