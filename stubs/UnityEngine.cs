// Stand-in for the Unity engine (namespaces UnityEngine and UnityEngine.UI), which can't run here.
// It holds only the members the game's scripts call, plus Engine, with which a host (example/ or
// the tests) builds levels, runs frames and presses keys. Nothing is rendered: objects have
// positions, texts and sounds that are printed. Transforms carry their parent's position only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host's side: levels, frames, keys and what the game printed.</summary>
    public static class Engine
    {
        public static Action<string> build;     // builds the objects of the named level
        public static List<string> log = new List<string>();
        public static bool quit;
        public static List<GameObject> objects { get { return GameObject.all; } }
        internal static bool building;
        internal static string levelToLoad;
        internal static List<GameObject> toDestroy = new List<GameObject>();

        public static void Print(string s) { log.Add(s); Console.WriteLine(s); }

        public static void Reset()
        {
            foreach (var g in GameObject.all.ToList()) g.Remove();
            Time.timeScale = 1; log.Clear(); quit = false; levelToLoad = null; toDestroy.Clear();
            PlayerPrefs.prefs = null;
            Advertisements.Advertisement.ready = false;
            AdColony.zones = new string[0];
        }

        /// <summary>Marks an object built by the host as a prefab: a template that gets no calls.</summary>
        public static void Prefab(GameObject g)
        {
            GameObject.all.Remove(g);
            foreach (Transform c in g.transform) Prefab(c.gameObject);
        }

        public static void Load(string level)
        {
            Print("level: " + level);
            foreach (var g in GameObject.all.ToList())
                if (!g.transform.parent && !g.kept) g.Remove();
            building = true;
            build(level);
            building = false;
            WakeAll();
        }

        /// <summary>One frame of dt unscaled seconds.</summary>
        public static void Step(float dt)
        {
            Time.deltaTime = dt * Time.timeScale;
            Each(b => { if (!b.awoken) Awake(b); if (!b.started && b) { b.started = true; if (Call(b, "Start") is IEnumerator e) b.Run(e, null, 0); } });
            Each(b => Call(b, "Update"));
            Each(b => b.Tick());
            Each(b => Call(b, "LateUpdate"));
            foreach (var g in toDestroy.ToList()) g.Remove();
            toDestroy.Clear();
            if (levelToLoad != null) { string l = levelToLoad; levelToLoad = null; Load(l); }
        }

        /// <summary>Presses a key in one frame and releases it in the next.</summary>
        public static void Key(KeyCode k, float dt)
        {
            Input.down = k; Step(dt); Input.down = KeyCode.None;
            Input.up = k; Step(dt); Input.up = KeyCode.None;
        }

        internal static void WakeAll() { Each(b => { if (!b.awoken) Awake(b); }); }

        static void Awake(MonoBehaviour b) { b.awoken = true; Call(b, "Awake"); }

        static void Each(Action<MonoBehaviour> f)
        {
            foreach (var g in GameObject.all.ToList())
                foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
                    if (!g.destroyed && g.activeInHierarchy && b.enabled) f(b);
        }

        /// <summary>Calls a method by name, public or private, when the component has it.</summary>
        public static object Call(Component c, string name, params object[] args)
        {
            MethodInfo m = Method(c, name);
            if (m == null) return null;
            return m.Invoke(c, m.GetParameters().Length == 0 ? null : args);
        }

        /// <summary>The component's method of that name, public or private, or null.</summary>
        public static MethodInfo Method(Component c, string name)
        {
            return c.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object o)
        {
            return o != null && !o.destroyed && !(o is Component c && c.gameObject.destroyed);
        }

        /// <summary>
        /// Only GameObjects can be copied here; Unity's Instantiate also clones a component
        /// together with its object.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var source = (GameObject)original;
            GameObject copy = source.Copy(null);
            copy.name = source.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            if (!Engine.building) Engine.WakeAll();
            return copy;
        }

        /// <summary>
        /// A component passed here throws InvalidCastException, whereas Unity's Destroy removes
        /// just that component.
        /// </summary>
        public static void Destroy(Object o) { Engine.toDestroy.Add((GameObject)o); }

        public static void DestroyImmediate(Object o) { ((GameObject)o).Remove(); }

        /// <summary>
        /// A component passed here fails the cast; Unity keeps the component's GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) { ((GameObject)o).kept = true; }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        internal bool kept;
        bool active = true;
        /// <summary>
        /// Any string is accepted here, while Unity throws when the tag is not defined in the
        /// project.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform;

        /// <summary>A RectTransform among the types makes it a UI object.</summary>
        public GameObject(string name, params Type[] types) : this()
        {
            this.name = name;
            transform = (Transform)AddComponent(types.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (Type t in types.Where(t => t != typeof(RectTransform))) AddComponent(t);
        }

        GameObject() { all.Add(this); }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (!transform.parent || transform.parent.gameObject.activeInHierarchy); } }
        public void SetActive(bool value) { active = value; }

        public Component AddComponent(Type t)
        {
            var c = (Component)Activator.CreateInstance(t);
            c.gameObject = this;
            components.Add(c);
            // Awake is put off while a level is being built; Unity calls it as soon as the
            // component is added to an active object.
            if (!Engine.building) Engine.WakeAll();
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component GetComponent(Type t) { return components.FirstOrDefault(t.IsInstanceOfType); }
        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return all.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }

        public void SendMessage(string methodName, object value)
        {
            // Nothing is reported when no component has the method; Unity's default options log an
            // error.
            foreach (var b in components.OfType<MonoBehaviour>().ToList()) Engine.Call(b, methodName, value);
        }

        internal GameObject Copy(Transform parent)
        {
            var copy = new GameObject { name = name, tag = tag, active = active };
            copy.components = components.Select(c => c.Clone(copy)).ToList();
            copy.transform = copy.GetComponent<Transform>();
            copy.transform.Attach(parent);
            foreach (Transform child in transform) child.gameObject.Copy(copy.transform);
            return copy;
        }

        /// <summary>Destroys this object and its children at once.</summary>
        internal void Remove()
        {
            foreach (Transform child in transform) child.gameObject.Remove();
            transform.Attach(null);
            destroyed = true;
            all.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }

        internal virtual Component Clone(GameObject owner)
        {
            var c = (Component)MemberwiseClone();
            c.gameObject = owner;
            return c;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        class Routine { public IEnumerator it; public string name; public float wait; }
        List<Routine> routines = new List<Routine>();
        internal bool awoken, started;

        internal override Component Clone(GameObject owner)
        {
            var b = (MonoBehaviour)base.Clone(owner);
            b.routines = new List<Routine>();
            b.awoken = b.started = false;
            return b;
        }

        public void StartCoroutine(string methodName, object value = null)
        {
            Run((IEnumerator)Engine.Call(this, methodName, value), methodName, 0);
        }

        /// <summary>
        /// StopCoroutine and CancelInvoke clear the same list by name, so each also stops the
        /// other's entries, which Unity keeps apart.
        /// </summary>
        public void StopCoroutine(string methodName) { routines.RemoveAll(r => r.name == methodName); }

        public void Invoke(string methodName, float time) { Run(Later(methodName), methodName, time); }

        public void CancelInvoke(string methodName) { routines.RemoveAll(r => r.name == methodName); }

        IEnumerator Later(string methodName) { Engine.Call(this, methodName); yield break; }

        /// <summary>Runs the routine to its first yield, or waits first when a delay is given.</summary>
        internal void Run(IEnumerator it, string name, float delay)
        {
            var r = new Routine { it = it, name = name, wait = delay };
            if (delay > 0) routines.Add(r);
            else if (it.MoveNext()) { r.wait = Wait(it.Current); routines.Add(r); }
        }

        /// <summary>Advances the waiting routines by the frame's scaled time.</summary>
        internal void Tick()
        {
            foreach (var r in routines.ToList())
            {
                if ((r.wait -= Time.deltaTime) > 0) continue;
                if (r.it.MoveNext()) r.wait = Wait(r.it.Current);
                else routines.Remove(r);
            }
        }

        static float Wait(object current) { return current is WaitForSeconds w ? w.seconds : 0; }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;

        public Vector3 position
        {
            get { return parentTransform ? parentTransform.position + localPosition : localPosition; }
            set { localPosition = parentTransform ? value - parentTransform.position : value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } }

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }

        public void SetParent(Transform p)
        {
            Vector3 world = position;
            Attach(p);
            position = world;
        }

        internal void Attach(Transform p)
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = p;
            if (p != null) p.children.Add(this);
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public void LookAt(Transform target)
        {
            Vector3 d = target.position - position;
            rotation = Quaternion.Euler(Mathf.Atan2(-d.y, (float)Math.Sqrt(d.x * d.x + d.z * d.z)) * Mathf.Rad2Deg, Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg, 0);
        }

        internal override Component Clone(GameObject owner)
        {
            var t = (Transform)base.Clone(owner);
            t.children = new List<Transform>();
            t.parentTransform = null;
            return t;
        }
    }

    public class RectTransform : Transform { }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
        public override string ToString() { return FormattableString.Invariant($"({x:F1}, {y:F1}, {z:F1})"); }
    }

    /// <summary>A rotation kept as Euler angles in degrees, applied about z, then x, then y.</summary>
    public struct Quaternion
    {
        float ax, ay, az;
        public static Quaternion identity { get { return new Quaternion(); } }
        public static Quaternion Euler(float x, float y, float z) { return new Quaternion { ax = x, ay = y, az = z }; }
        public Vector3 eulerAngles { get { return new Vector3(Mathf.Repeat(ax, 360), Mathf.Repeat(ay, 360), Mathf.Repeat(az, 360)); } }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            float s = Mathf.Sin(q.az), c = Mathf.Cos(q.az);
            v = new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
            s = Mathf.Sin(q.ax); c = Mathf.Cos(q.ax);
            v = new Vector3(v.x, v.y * c - v.z * s, v.y * s + v.z * c);
            s = Mathf.Sin(q.ay); c = Mathf.Cos(q.ay);
            return new Vector3(v.x * c + v.z * s, v.y, v.z * c - v.x * s);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class Mathf
    {
        public const float Rad2Deg = (float)(180 / Math.PI);
        /// <summary>
        /// These take degrees, unlike Unity's public Mathf.Sin and Cos, which take radians.
        /// </summary>
        internal static float Sin(float degrees) { return (float)Math.Sin(degrees / Rad2Deg); }
        internal static float Cos(float degrees) { return (float)Math.Cos(degrees / Rad2Deg); }
        internal static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
        internal static float Repeat(float t, float length) { return t - (float)Math.Floor(t / length) * length; }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Math.Clamp(t, 0, 1); }
        public static float LerpAngle(float a, float b, float t)
        {
            float delta = Repeat(b - a, 360);
            if (delta > 180) delta -= 360;
            return a + delta * Math.Clamp(t, 0, 1);
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
    }

    /// <summary>
    /// Only Escape is defined, and Input holds one key at a time.
    /// </summary>
    public enum KeyCode { None, Escape }

    public static class Input
    {
        internal static KeyCode down, up;
        public static bool GetKeyDown(KeyCode key) { return key == down; }
        public static bool GetKeyUp(KeyCode key) { return key == up; }
    }

    public static class Application
    {
        /// <summary>The level is built at the end of the frame.</summary>
        public static void LoadLevel(string name) { Engine.levelToLoad = name; }
        public static void Quit() { Engine.Print("quit"); Engine.quit = true; }
        /// <summary>
        /// The URL is printed; nothing is opened.
        /// </summary>
        public static void OpenURL(string url) { Engine.Print(url); }
    }

    /// <summary>Kept as KEY=VALUE lines in a plain text file in the working directory.</summary>
    public static class PlayerPrefs
    {
        public static string file = "PlayerPrefs.txt";
        internal static Dictionary<string, string> prefs;

        static Dictionary<string, string> Prefs
        {
            get
            {
                return prefs ??= File.Exists(file)
                    ? File.ReadAllLines(file).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
                    : new Dictionary<string, string>();
            }
        }

        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static int GetInt(string key) { int.TryParse(GetString(key), out int v); return v; }
        public static string GetString(string key) { return Prefs.TryGetValue(key, out string v) ? v : ""; }
        public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
        public static void SetString(string key, string value)
        {
            Prefs[key] = value;
            // Every set rewrites the file at once, whereas Unity writes changes to disk on Save or
            // when the application quits.
            File.WriteAllLines(file, Prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Resources
    {
        /// <summary>The AudioClip of Resources/NAME.wav beside the program, else null.</summary>
        public static Object Load(string name)
        {
            bool found = File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", name + ".wav"));
            return found ? new AudioClip { name = name } : null;
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        /// <summary>
        /// playOnAwake is never read, so nothing plays on its own; Unity plays the clip when the
        /// source wakes with this flag set.
        /// </summary>
        public bool playOnAwake = true;
        public void Play() { if (clip) Engine.Print("sound: " + clip.name); }
    }

    public class Collider : Component { }

    public class GUIText : Behaviour
    {
        public string text = "";
        public Color color = new Color(1, 1, 1, 1);
    }

    public static class Debug
    {
        /// <summary>
        /// A null message throws here; Unity logs "Null".
        /// </summary>
        public static void Log(object message) { Engine.Print(message.ToString()); }
    }

    public class HideInInspector : Attribute { }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = new Color(1, 1, 1, 1);
    }
}
