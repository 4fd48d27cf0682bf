// Stand-in for the Unity engine (UnityEngine and its UI, Events and SceneManagement namespaces):
// objects and components with their messages, the frame, scene loading, box raycasts, PlayerPrefs,
// JsonUtility and a text screen. It holds what the game's scripts call and what a scene and the
// start need, no more.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using MalbersAnimations.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// The engine's part: the scenes in build order, the live objects, the frame and the screen.
    /// </summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        internal static List<GameObject> doomed = new List<GameObject>();
        internal static HashSet<Type> types = new HashSet<Type>();
        static List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static int? pending;
        internal static bool building;
        static int active;
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Registers the next scene of the build order, with the code that builds its objects.
        /// </summary>
        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        internal static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);

        internal static string SceneName => scenes[active].name;

        /// <summary>
        /// One frame: Start, Update, the coroutines, the destroys, then a pending scene load.
        /// Says whether it loaded a scene.
        /// </summary>
        public static bool Frame()
        {
            foreach (MonoBehaviour c in Running().Where(c => !c.started))
            {
                if (!c.awoken) Wake(c);
                c.started = true;
                Call(c, "Start");
            }
            // A frame sends only Start and Update; FixedUpdate, LateUpdate and Unity's other
            // per-frame messages are never called here.
            foreach (MonoBehaviour c in Running().Where(c => c.started)) Call(c, "Update");
            foreach (Coroutine r in routines.ToArray())
            {
                if (!r.owner.gameObject.activeInHierarchy || r.owner.gameObject.destroyed) routines.Remove(r);
                else if ((r.wait -= Time.deltaTime) <= 0 && !r.Next()) routines.Remove(r);
            }
            foreach (GameObject o in doomed.ToArray()) Kill(o);
            doomed.Clear();
            if (pending == null) return false;
            Load(pending.Value);
            return true;
        }

        /// <summary>
        /// A new play session: every object destroyed, no scenes, time running, and the scripts'
        /// static object fields cleared, as a domain reload clears them.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject o in objects.ToArray()) Kill(o);
            foreach (FieldInfo f in types.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
                if (typeof(Object).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
            scenes.Clear();
            routines.Clear();
            pending = null;
            Time.timeScale = 1;
        }

        /// <summary>
        /// The scene objects (not prefabs) that are active in the hierarchy.
        /// </summary>
        internal static IEnumerable<GameObject> Active => objects.Where(o => !o.asset && o.activeInHierarchy);

        static List<MonoBehaviour> Running() => Active.SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(c => c.enabled).ToList();

        static void Load(int index)
        {
            pending = null;
            foreach (GameObject o in objects.Where(o => !o.asset && !o.transform.root.gameObject.keep).ToList()) Kill(o);
            active = index;
            building = true;
            scenes[index].build();
            building = false;
            foreach (MonoBehaviour c in Running().Where(c => !c.awoken)) Wake(c);
        }

        /// <summary>
        /// Fills what Unity's serializer would (an empty array for a null array field, a new
        /// UnityEvent for a null one), then sends Awake and OnEnable.
        /// </summary>
        internal static void Wake(MonoBehaviour c)
        {
            c.awoken = true;
            foreach (FieldInfo f in Fields(c.GetType()).Where(f => Serialized(f) && f.GetValue(c) == null))
            {
                if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (typeof(UnityEvent).IsAssignableFrom(f.FieldType)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
            Call(c, "Awake");
            Call(c, "OnEnable");
        }

        internal static void Kill(GameObject o)
        {
            if (o.destroyed) return;
            foreach (Transform child in o.transform.children.ToArray()) Kill(child.gameObject);
            if (o.activeInHierarchy)
                foreach (MonoBehaviour c in o.components.OfType<MonoBehaviour>().Where(c => c.awoken && c.enabled)) Call(c, "OnDisable");
            o.destroyed = true;
            o.transform.parent?.children.Remove(o.transform);
            objects.Remove(o);
        }

        static void Call(MonoBehaviour c, string message)
        {
            MethodInfo method = c.GetType().GetMethod(message, All, null, Type.EmptyTypes, null);
            if (method != null) Invoke(() => method.Invoke(c, null));
        }

        /// <summary>
        /// Runs a script's code; an exception is logged and the game goes on, as in Unity.
        /// </summary>
        internal static void Invoke(Action run)
        {
            try { run(); }
            catch (Exception e)
            {
                if (e is TargetInvocationException) e = e.InnerException;
                Console.WriteLine(e.GetType().Name + ": " + e.Message);
            }
        }

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (; type != null; type = type.BaseType)
                foreach (FieldInfo f in type.GetFields(All | BindingFlags.DeclaredOnly)) yield return f;
        }

        internal static bool Serialized(FieldInfo f) => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized;

        /// <summary>
        /// The screen as text: the active objects as an indented tree, each with what it shows.
        /// </summary>
        public static string Render()
        {
            var screen = new StringBuilder("[" + SceneName + "]\n");
            foreach (GameObject o in objects.Where(o => !o.asset && o.transform.parent == null)) Render(o, screen, "");
            return screen.ToString();
        }

        static void Render(GameObject o, StringBuilder screen, string indent)
        {
            if (!o.activeSelf) return;
            screen.Append(indent + o.name);
            foreach (Component c in o.components) screen.Append(c switch
            {
                Text t => $" \"{t.text}\"",
                Button b when !b.interactable => " (cannot be pressed)",
                Image i when i.sprite != null => " sprite " + i.sprite.name,
                RectTransform r => $" {r.sizeDelta.x}x{r.sizeDelta.y}",
                Transform t when !t.position.Equals(Vector3.zero) => " at " + t.position,
                MaterialChanger m => " wears " + string.Join(" ", m.materialList.Select(l => l.materials[l.current])),
                _ => ""
            });
            screen.AppendLine();
            foreach (Transform child in o.transform.children) Render(child.gameObject, screen, indent + "  ");
        }
    }

    public class Object
    {
        public virtual string name { get; set; }

        internal virtual bool Destroyed => false;

        /// <summary>
        /// Copies a GameObject with its children and components; references inside the copy point
        /// at the copy. Outside a scene's building the copy wakes at once.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            var copies = new Dictionary<object, object>();
            // Only a GameObject can be copied here; Unity's Instantiate also takes a component or
            // an asset such as a ScriptableObject.
            GameObject copy = Copy((GameObject)original, copies);
            // Fields are remapped only when they hold an object, an object array or a UnityEvent.
            // Nested serializable instances such as MeshSet, and other arrays and lists, stay
            // shared with the original, whereas Unity gives the copy its own.
            foreach (Component c in copies.Values.OfType<Component>())
                foreach (FieldInfo f in Engine.Fields(c.GetType())) f.SetValue(c, Remap(f.GetValue(c), copies));
            copy.transform.parent = null;
            if (!Engine.building)
                foreach (MonoBehaviour c in copies.Values.OfType<MonoBehaviour>().Where(c => c.gameObject.activeInHierarchy)) Engine.Wake(c);
            return copy;
        }

        static GameObject Copy(GameObject original, Dictionary<object, object> copies)
        {
            var copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf, asset = false };
            copy.components.Clear();
            copies[original] = copy;
            foreach (Component c in original.components)
            {
                var component = (Component)c.MemberwiseClone();
                copies[c] = component;
                copy.components.Add(component);
                if (component is Transform t)
                {
                    copy.transform = t;
                    t.children = new List<Transform>();
                }
            }
            foreach (Transform child in original.transform.children)
                copy.transform.children.Add(Copy(child.gameObject, copies).transform);
            return copy;
        }

        static object Remap(object value, Dictionary<object, object> copies)
        {
            if (value is Object o) return copies.TryGetValue(o, out object copy) ? copy : o;
            if (value is Object[] array)
            {
                var copied = (Object[])array.Clone();
                for (int i = 0; i < copied.Length; i++) copied[i] = (Object)Remap(copied[i], copies);
                return copied;
            }
            if (value is UnityEvent e)
            {
                var copied = new UnityEvent();
                // Listeners added through AddListener are copied and rebound to the copy. Unity
                // copies only listeners set in the inspector, so a prefab's runtime listeners do
                // not carry over there.
                foreach (UnityAction call in e.calls)
                    copied.AddListener(call.Target != null && copies.TryGetValue(call.Target, out object target)
                        ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, call.Method) : call);
                return copied;
            }
            return value;
        }

        /// <summary>
        /// Destroys the object and its children at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj) => Engine.doomed.Add((GameObject)obj);

        /// <summary>
        /// Takes a GameObject only; Unity also accepts a component and keeps that component's
        /// GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).keep = true;

        /// <summary>
        /// A destroyed object equals null, as in Unity.
        /// </summary>
        public static bool operator ==(Object a, Object b) =>
            (a is not null && !a.Destroyed) || (b is not null && !b.Destroyed) ? ReferenceEquals(a, b) : true;

        public static bool operator !=(Object a, Object b) => !(a == b);
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        /// <summary>
        /// Made outside a scene's building: a prefab, which does not run and outlives scenes.
        /// </summary>
        internal bool asset = !Engine.building;
        internal bool keep, destroyed;
        public string tag = "Untagged";

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            AddComponent(typeof(Transform));
            foreach (Type t in types) AddComponent(t);
            Engine.objects.Add(this);
        }

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public Transform transform { get; internal set; }

        internal override bool Destroyed => destroyed;

        /// <summary>
        /// Only the flag changes. Unlike Unity, activating sends no Awake or OnEnable, and
        /// deactivating sends no OnDisable; a script first activated later is woken when the next
        /// frame starts it.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        /// <summary>
        /// Unlike Unity, no Awake or OnEnable is sent when a script is added. The scene load or the
        /// next frame wakes it, and on a prefab it never wakes.
        /// </summary>
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            if (c is Transform t)
            {
                components.Remove(transform);
                transform = t;
            }
            components.Add(c);
            Engine.types.Add(type);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Matches the exact name only; Unity's Find also takes a path of names joined by slashes.
        /// </summary>
        public static GameObject Find(string name) =>
            Engine.Active.FirstOrDefault(o => o.name == name);

        /// <summary>
        /// Calls the method of that name on each script of this object, with the value converted
        /// to its parameter's type.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (MonoBehaviour c in components.OfType<MonoBehaviour>().ToArray())
            {
                MethodInfo method = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == (value == null ? 0 : 1));
                if (method == null) continue;
                received = true;
                // The value is converted to the parameter's type, so the word "3" reaches an int
                // parameter. Unity's SendMessage passes the value unconverted.
                object[] args = value == null ? null
                    : new[] { Convert.ChangeType(value, method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
                Engine.Invoke(() => method.Invoke(c, args));
            }
            if (!received) Console.WriteLine($"SendMessage {methodName} has no receiver!");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        internal override bool Destroyed => gameObject.destroyed;

        public bool CompareTag(string tag) => gameObject.tag == tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Changing enabled sends no OnEnable or OnDisable, unlike Unity; it only decides whether
        /// the frame runs the script.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        /// <summary>
        /// Runs the routine to its first yield; the frame steps it on from there.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            if (coroutine.Next()) Engine.routines.Add(coroutine);
            return coroutine;
        }

        public static void print(object message) => Console.WriteLine(message);
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float wait;

        internal bool Next()
        {
            bool more = false;
            Engine.Invoke(() => more = routine.MoveNext());
            wait = more && routine.Current is WaitForSeconds w ? w.seconds : 0;
            return more;
        }
    }

    /// <summary>
    /// Waits that many seconds of game time, which Time.timeScale scales.
    /// </summary>
    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get; internal set; }

        public Vector3 up => rotation * new Vector3(0, 1, 0);

        public Transform root => parent == null ? this : parent.root;

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform parent)
        {
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Rect rect => new Rect(0, 0, sizeDelta.x, sizeDelta.y);
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0, 0, 0);

        public float this[int i] => i == 0 ? x : i == 1 ? y : z;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

        public override string ToString() => $"({x}, {y}, {z})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        /// <summary>
        /// Rotates the vector: v + 2w(u x v) + 2u x (u x v), u being the vector part.
        /// </summary>
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var u = new Vector3(q.x, q.y, q.z);
            Vector3 t = Vector3.Cross(u, v) * 2;
            return v + t * q.w + Vector3.Cross(u, t);
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Time
    {
        public static float timeScale = 1;

        /// <summary>
        /// The fixed length of a frame: 1/64 s, which adds up exactly.
        /// </summary>
        public static float unscaledDeltaTime => 1 / 64f;

        public static float deltaTime => unscaledDeltaTime * timeScale;
    }

    public class Collider : Component { }

    /// <summary>
    /// A box centred on its object, as large as its scale.
    /// </summary>
    public class BoxCollider : Collider { }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest active box that the ray enters within maxDistance.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            foreach (BoxCollider box in Engine.Active.SelectMany(o => o.components.OfType<BoxCollider>()))
            {
                // Only BoxColliders are tested, as axis-aligned boxes that ignore rotation. A ray
                // starting inside a box hits it at distance 0, while Unity's Raycast does not
                // detect a collider that contains the origin.
                Vector3 low = box.transform.position - box.transform.localScale * 0.5f, high = box.transform.position + box.transform.localScale * 0.5f;
                float near = 0, far = maxDistance;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    if (direction[i] == 0)
                    {
                        if (origin[i] < low[i] || origin[i] > high[i]) far = -1;
                        continue;
                    }
                    float t1 = (low[i] - origin[i]) / direction[i], t2 = (high[i] - origin[i]) / direction[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near > far) continue;
                maxDistance = near;
                hitInfo.collider = box;
            }
            return hitInfo.collider is not null;
        }
    }

    public static class Application
    {
        /// <summary>
        /// The folder in PERSISTENT_DATA_PATH, else one in the system's temporary folder.
        /// </summary>
        public static string persistentDataPath => Directory.CreateDirectory(
            Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "horse-riding")).FullName;

        public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
    }

    /// <summary>
    /// Kept as key=value lines in playerprefs.txt in the data folder, so they last between runs:
    /// read once per data folder, written on each change.
    /// </summary>
    public static class PlayerPrefs
    {
        static string loadedFrom;
        static Dictionary<string, int> prefs;

        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        static Dictionary<string, int> Read()
        {
            if (loadedFrom == FilePath) return prefs;
            loadedFrom = FilePath;
            return prefs = File.Exists(FilePath)
                ? File.ReadAllLines(FilePath).Select(l => l.Split('=')).Where(p => p.Length == 2).ToDictionary(p => p[0].Trim(), p => int.Parse(p[1]))
                : new Dictionary<string, int>();
        }

        public static int GetInt(string key, int defaultValue = 0) => Read().TryGetValue(key, out int value) ? value : defaultValue;

        public static void SetInt(string key, int value)
        {
            Read()[key] = value;
            File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    /// <summary>
    /// Public and [SerializeField] fields as JSON, through Newtonsoft.Json.
    /// </summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new SerializedFields() };

        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, settings);

        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);

        class SerializedFields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type) =>
                Engine.Fields(type).Where(Engine.Serialized).ToList<MemberInfo>();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization serialization)
            {
                JsonProperty property = base.CreateProperty(member, serialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
        public int order;
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only constructs the instance; Unity's CreateInstance also sends Awake and OnEnable to
        /// it.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Sprite : Object { }

    /// <summary>
    /// A device stand-in: Play only marks it playing.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        internal List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
        public bool interactable = true;

        public Image image => GetComponent<Image>();
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>
    /// A load takes effect at the end of the frame.
    /// </summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            if (Engine.SceneIndex(sceneName) < 0) Console.WriteLine($"Scene '{sceneName}' couldn't be loaded");
            else LoadScene(Engine.SceneIndex(sceneName));
        }

        /// <summary>
        /// The index is not checked here: one outside the build order makes the next frame's load
        /// throw, where Unity logs an error and loads nothing.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.pending = sceneBuildIndex;

        public static Scene GetActiveScene() => new Scene { name = Engine.SceneName };
    }
}
