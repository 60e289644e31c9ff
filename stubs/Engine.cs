// Stand-in for the Unity engine, not the engine: the object model, the frame loop, scenes, time,
// input and application calls that the scripts in src/ use, written from those calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The stand-in's player loop. The start registers scenes as builders, starts one and runs
    /// frames; one fixed step a frame.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> routines = new List<(MonoBehaviour, IEnumerator)>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
        internal static bool building;
        internal static string loading;
        public static string sceneName { get; private set; }
        public static bool quit { get; internal set; }

        public static void AddScene(string name, Action build) => scenes.Add((name, build));
        internal static string SceneName(int index) => scenes[index].name;

        /// <summary>Clears everything, the kept objects too, and loads scene <paramref name="index"/>.</summary>
        public static void Start(int index = 0)
        {
            foreach (var g in objects.ToArray()) Kill(g);
            routines.Clear(); doomed.Clear(); Input.Clear(); Physics.touching.Clear(); AudioSource.playedAtPoint.Clear();
            Time.frames = 0; quit = false; loading = null;
            Load(SceneName(index), true);
        }

        /// <summary>A prefab: kept out of the scene and sent no messages until Instantiate copies it.</summary>
        public static GameObject Prefab(string name) => new GameObject(name, false);

        /// <summary>The first object of the scene, active or not, with that name.</summary>
        public static GameObject Find(string name) => objects.FirstOrDefault(g => g.name == name);

        /// <summary>The components of active objects, behaviours only while enabled.</summary>
        public static IEnumerable<T> All<T>() => Live().OfType<T>();

        static List<Component> Live() => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components)
            .Where(c => !(c is Behaviour b) || b.enabled).ToList();

        public static void Frame()
        {
            Input.Begin();
            for (MonoBehaviour b; (b = All<MonoBehaviour>().FirstOrDefault(x => !x.started)) != null;)
            {
                b.started = true;
                Call(b, "Start");
            }
            Broadcast("FixedUpdate");
            Physics.Step();
            Broadcast("Update");
            // Every coroutine step waits exactly one frame, whatever it yields, so waits such as
            // WaitForSeconds are not honoured as in Unity. Routines whose owner is inactive pause
            // here, where Unity stops them.
            foreach (var r in routines.ToArray())
                if (r.owner.destroyed || r.owner.gameObject.activeInHierarchy && !r.routine.MoveNext()) routines.Remove(r);
            Input.End();
            // Destroyed objects and components get no OnDisable or OnDestroy here, unlike Unity.
            foreach (var o in doomed.ToArray()) Remove(o);
            doomed.Clear();
            Time.frames++;
            if (loading != null) { var name = loading; loading = null; Load(name, false); }
        }

        static void Load(string name, bool first)
        {
            foreach (var g in objects.ToArray()) if (!g.transform.root.gameObject.keep) Kill(g);
            int index = scenes.FindIndex(s => s.name == name), from = objects.Count;
            sceneName = name;
            Console.WriteLine("[scene] " + name);
            building = true;
            try { scenes[index].build(); } finally { building = false; }
            foreach (var g in objects.Skip(from).Where(g => g.transform.parent == null).ToArray()) Activate(g);
            if (!first) Broadcast("OnLevelWasLoaded", index, false);
        }

        static void Remove(Object o)
        {
            if (o is GameObject g) Kill(g);
            else if (o is Component c) { c.gameObject.components.Remove(c); c.destroyed = true; }
        }

        static void Kill(GameObject g)
        {
            g.destroyed = true;
            objects.Remove(g);
            foreach (var c in g.components) c.destroyed = true;
            foreach (var t in g.transform.children.ToArray()) Kill(t.gameObject);
        }

        /// <summary>Awake once and OnEnable for every component of an object that has become active.</summary>
        internal static void Activate(GameObject g)
        {
            if (!g.activeInHierarchy) return;
            foreach (var c in g.components.ToArray()) Wake(c);
            foreach (var t in g.transform.children.ToArray()) Activate(t.gameObject);
        }

        internal static void Wake(Component c)
        {
            if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
            if (c is Behaviour b && b.enabled) Call(c, "OnEnable");
        }

        static void Broadcast(string message, object arg = null, bool startedOnly = true)
        {
            foreach (var b in All<MonoBehaviour>().ToArray())
                if ((b.started || !startedOnly) && b.gameObject.activeInHierarchy) Call(b, message, arg);
        }

        internal static void Send(GameObject g, string message, object arg)
        {
            if (g.activeInHierarchy)
                foreach (var b in g.components.OfType<MonoBehaviour>().ToArray()) if (b.enabled) Call(b, message, arg);
        }

        /// <summary>Calls a message by name, private or public, with or without its one parameter.</summary>
        internal static void Call(Component c, string message, object arg = null)
        {
            var key = (c.GetType(), message);
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = c.GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == message && x.GetParameters().Length <= 1);
                methods[key] = m;
            }
            if (m == null) return;
            try { m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
        }

        /// <summary>The fields Unity's serializer keeps: public or [SerializeField], not [NonSerialized].</summary>
        internal static FieldInfo[] Serialized(Type type)
        {
            if (fields.TryGetValue(type, out var found)) return found;
            var list = new List<FieldInfo>();
            for (var t = type; t != typeof(Object); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly));
            return fields[type] = list.ToArray();
        }

        /// <summary>Null arrays become empty and null [Serializable] classes new, as the serializer does.</summary>
        internal static void Fill(Component c)
        {
            foreach (var f in Serialized(c.GetType()))
            {
                var t = f.FieldType;
                if (f.GetValue(c) != null) continue;
                if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsClass && t.IsSerializable && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
                    f.SetValue(c, Activator.CreateInstance(t));
            }
        }

        /// <summary>Copies an object with its children and components into the scene, references within it pointing at the copy.</summary>
        internal static GameObject Copy(GameObject original, Vector3? position, Quaternion? rotation)
        {
            var map = new Dictionary<Object, Object>();
            var copy = Clone(original, map);
            foreach (var pair in map)
                if (pair.Key is Component from)
                    foreach (var f in Serialized(from.GetType())) f.SetValue(pair.Value, CopyValue(f.GetValue(from), map));
            if (position != null) { copy.transform.position = position.Value; copy.transform.rotation = rotation.Value; }
            if (!building) Activate(copy);
            return copy;
        }

        static GameObject Clone(GameObject from, Dictionary<Object, Object> map)
        {
            var to = new GameObject(from.name) { tag = from.tag, layer = from.layer, activeSelf = from.activeSelf };
            map[from] = to;
            foreach (var c in from.components)
                map[c] = c is Transform ? to.transform : to.Adopt((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (var t in from.transform.children) Clone(t.gameObject, map).transform.Attach(to.transform);
            return to;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (!(value is Array a)) return value;
            a = (Array)a.Clone();
            for (int i = 0; i < a.Length; i++) a.SetValue(CopyValue(a.GetValue(i), map), i);
            return a;
        }
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>False for null and for destroyed objects.</summary>
        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) { if (obj != null) Engine.doomed.Add(obj); }

        public static T Instantiate<T>(T original) where T : Object => Engine.Copy(original as GameObject, null, null) as T;

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Engine.Copy(original as GameObject, position, rotation) as T;

        public static T FindObjectOfType<T>() where T : Object => Engine.All<T>().FirstOrDefault();

        public static void DontDestroyOnLoad(Object target) =>
            ((target as Component)?.gameObject ?? (GameObject)target).transform.root.gameObject.keep = true;

        public override string ToString() => name;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool inScene;
        internal bool keep;
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            transform = (Transform)Adopt(new Transform());
            if (inScene) Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal Component Adopt(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        /// <summary>Adds what [RequireComponent] names first; Awake and OnEnable run once the object is active in the scene.</summary>
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!components.Any(r.type.IsInstanceOfType)) AddComponent(r.type);
            var c = Adopt((Component)Activator.CreateInstance(type, true));
            Engine.Fill(c);
            // While a scene is being built, Awake and OnEnable wait for Load to activate the
            // object; Unity runs Awake as soon as a component is added to an active object.
            if (inScene && !Engine.building && activeInHierarchy) Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>
        /// Deactivating sends no OnDisable here, unlike Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            if (value && inScene && !Engine.building) Engine.Activate(this);
        }

        public static GameObject FindGameObjectWithTag(string tag) =>
            Engine.objects.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);

        /// <summary>
        /// A message that no script handles is ignored silently; Unity's SendMessage by default
        /// logs an error when there is no receiver.
        /// </summary>
        public void SendMessage(string methodName, object value) => Engine.Send(this, methodName, value);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal bool awoken;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>This object first, then its children depth first.</summary>
        public T GetComponentInChildren<T>()
        {
            // Inactive children are searched too, unlike Unity's default, which returns only
            // components on active objects.
            var found = GetComponent<T>();
            foreach (var t in transform.children)
                if (found == null) found = t.GetComponentInChildren<T>();
            return found;
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Changing enabled sends no OnEnable or OnDisable here, unlike Unity.
        /// </summary>
        public bool enabled = true;
    }

    public sealed class Coroutine { }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>Runs to the first yield now, then one step a frame after Update.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext()) Engine.routines.Add((this, routine));
            return new Coroutine();
        }

        public void StopAllCoroutines() => Engine.routines.RemoveAll(r => r.owner == this);
    }

    public class Transform : Component
    {
        Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get => m_Parent; set => SetParent(value); }
        internal Transform root => m_Parent == null ? this : m_Parent.root;

        /// <summary>Keeps the world position and rotation.</summary>
        public void SetParent(Transform p)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            m_Parent?.children.Remove(this);
            Attach(p);
            position = pos;
            rotation = rot;
        }

        internal void Attach(Transform p)
        {
            m_Parent = p;
            p?.children.Add(this);
        }

        public Vector3 position
        {
            get => m_Parent == null ? localPosition : m_Parent.position + m_Parent.rotation * localPosition;
            set => localPosition = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * (value - m_Parent.position);
        }

        public Quaternion rotation
        {
            get => m_Parent == null ? localRotation : m_Parent.rotation * localRotation;
            set => localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
    }

    public static class Time
    {
        internal static int frames;
        /// <summary>
        /// Every frame is a fixed step of 0.02 s, so time is frames × 0.02: 100 frames give 2.00.
        /// Unity's deltaTime follows real frame time.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
        public static float time => frames * 0.02f;
        public static float fixedTime => time;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public enum KeyCode { None, LeftShift }

    /// <summary>Reads the state that the start and the tests set for the next frame.</summary>
    public static class Input
    {
        static HashSet<string> down = new HashSet<string>(), next = new HashSet<string>();
        static readonly Dictionary<string, float> held = new Dictionary<string, float>();
        static bool click, nextClick;
        static GameObject nextTarget;
        internal static GameObject pointerTarget;

        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
        public static bool GetKey(KeyCode key) => GetAxis(key.ToString()) != 0;
        public static float GetAxis(string axisName) => held.TryGetValue(axisName, out var v) ? v : 0;
        public static bool GetMouseButtonDown(int button) => button == 0 && click;
        public static Vector3 mousePosition { get; private set; }
        public static bool anyKey => down.Count > 0 || click || held.Any(h => h.Value != 0 && !h.Key.StartsWith("Mouse"));

        /// <summary>A button or key down for the next frame.</summary>
        public static void Press(string name) => next.Add(name);
        /// <summary>An axis or key held from the next frame on.</summary>
        public static void Hold(string name, float value) => held[name] = value;
        /// <summary>A left click at a screen pixel in the next frame.</summary>
        public static void Click(float x, float y) { nextClick = true; mousePosition = new Vector3(x, y, 0); }
        /// <summary>A pointer click on an object, for the scene's EventSystem to deliver in the next frame.</summary>
        public static void PointerClick(GameObject target) => nextTarget = target;

        internal static void Begin()
        {
            (down, next) = (next, new HashSet<string>());
            (click, nextClick) = (nextClick, false);
            (pointerTarget, nextTarget) = (nextTarget, null);
        }

        internal static void End() { down.Clear(); click = false; pointerTarget = null; }

        internal static void Clear() { End(); next.Clear(); held.Clear(); nextClick = false; nextTarget = null; }
    }

    public static class Application
    {
        public static string loadedLevelName => Engine.sceneName;
        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadLevel(string name) => Engine.loading = name;
        public static void LoadLevel(int index) => LoadLevel(Engine.SceneName(index));
        /// <summary>
        /// Returns nothing and loads at the end of the frame like LoadLevel; Unity's returns an
        /// AsyncOperation.
        /// </summary>
        public static void LoadLevelAsync(string name) => LoadLevel(name);
        /// <summary>
        /// Prints and sets Engine.quit, which ends Program's command loop, where Unity's player
        /// would close.
        /// </summary>
        public static void Quit() { Console.WriteLine("[quit]"); Engine.quit = true; }
        /// <summary>There is no browser here: the address is printed.</summary>
        public static void OpenURL(string url) => Console.WriteLine("[url] " + url);
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }

    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}
