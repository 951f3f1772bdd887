// Stand-in for the Unity engine (not Unity itself): only the members that GARTADOR's scripts and the player call.
// Objects, components, the life cycle, frames, coroutines, scenes, animators, box raycasts, input, Resources and
// PlayerPrefs work for real in plain C#; there is no renderer, no real physics and no audio. A frame is 1/60 s.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object o) => o != null && !(o is Component c ? c.gameObject : o).destroyed;

        /// <summary>
        /// The clone takes the original's world position and rotation, whereas Unity's Instantiate
        /// with a parent places it at the original's local position relative to that parent.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent) => Instantiate(original, original.transform.position, original.transform.rotation, parent);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Instantiate(original, position, rotation, null);

        static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var clone = new GameObject(original.name + "(Clone)") { layer = original.layer };
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            clone.transform.SetParent(parent);
            clone.components.AddRange(original.components.Select(c => c.CloneTo(clone)));
            foreach (var child in original.transform.children.ToArray())
                Instantiate(child.gameObject, clone.transform);
            foreach (var c in clone.components)
                Engine.Awake(c);
            return clone;
        }

        // Destroyed at the end of the frame, as in Unity.
        public static void Destroy(Object o) => Engine.destroys.Add((GameObject)o);

        public static T FindObjectOfType<T>() where T : Component => Engine.Live<T>().FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        public int layer;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal Scene scene;
        readonly bool prefab;

        public GameObject(string name = "New Game Object") : this(name, false) { }

        GameObject(string name, bool prefab)
        {
            this.name = name;
            this.prefab = prefab;
            transform = new Transform { gameObject = this };
            if (prefab)
                return;
            scene = SceneManager.building ?? SceneManager.scenes.FirstOrDefault();
            Engine.objects.Add(this);
        }

        // A template, such as a prefab in the project: no life cycle until it is instantiated.
        public static GameObject Prefab(string name) => new GameObject(name, true);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!components.Any(required.type.IsInstanceOfType))
                    AddComponent(required.type);
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            if (!prefab && (SceneManager.building == null || scene != SceneManager.building))
                Engine.Awake(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// The options argument is ignored and every component is asked, so no error is logged when
        /// nothing has the method, unlike Unity under RequireReceiver.
        /// </summary>
        public void SendMessage(string methodName, SendMessageOptions options)
        {
            foreach (var c in components.ToArray())
                Engine.Call(c, methodName);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal bool awoken, started;

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component CloneTo(GameObject owner)
        {
            // A shallow copy: reference fields of the clone still point at the original's objects,
            // whereas Unity's Instantiate remaps references inside the copied hierarchy to the new
            // copies.
            var clone = (Component)MemberwiseClone();
            clone.gameObject = owner;
            clone.awoken = clone.started = false;
            return clone;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine)
        {
            if (Engine.Step(routine))
                Engine.routines.Add((this, routine));
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        Transform parent;
        internal readonly List<Transform> children = new List<Transform>();

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void Rotate(float x, float y, float z) => rotation *= Quaternion.Euler(x, y, z);

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            if (newParent == null)
                return;
            newParent.children.Add(this);
            gameObject.scene = newParent.gameObject.scene;
        }
    }

    // The host's side: the player (and the tests) run frames with Engine.Frame().
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> routines = new List<(MonoBehaviour, IEnumerator)>();
        internal static readonly List<GameObject> destroys = new List<GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static IEnumerable<T> Live<T>() where T : Component => objects.ToArray().SelectMany(o => o.components.ToArray()).OfType<T>().Where(c => c);

        // Start, Update, coroutines, animators, then the destroys of the frame.
        public static void Frame()
        {
            var waiting = routines.ToArray();
            // Start runs here even for a behaviour whose enabled is false, unlike Unity, which
            // calls Start only once the script is enabled.
            foreach (var c in Live<MonoBehaviour>().Where(c => c.awoken && !c.started))
            {
                c.started = true;
                Call(c, "Start");
            }
            foreach (var c in Live<MonoBehaviour>().Where(c => c.started && c.enabled))
                Call(c, "Update");
            foreach (var r in waiting)
                if (!r.owner || !Step(r.routine))
                    routines.Remove(r);
            foreach (var a in Live<Animator>())
                a.Step();
            foreach (var o in destroys.ToArray())
                Destroy(o);
            destroys.Clear();
            Input.Clear();
        }

        internal static void Awake(Component c)
        {
            if (c.awoken)
                return;
            c.awoken = true;
            Call(c, "Awake");
        }

        // A message runs the most derived method of that name, at any access; an exception is printed and play goes on.
        internal static void Call(Component c, string name)
        {
            var type = c.GetType();
            if (!methods.TryGetValue((type, name), out var method))
            {
                for (var t = type; method == null && t != null; t = t.BaseType)
                    method = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                methods[(type, name)] = method;
            }
            try
            {
                method?.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static bool Step(IEnumerator routine)
        {
            if (routine.Current is WaitWhile wait && wait.predicate())
                return true;
            try
            {
                return routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return false;
            }
        }

        internal static void Destroy(GameObject o)
        {
            if (o.destroyed)
                return;
            o.destroyed = true;
            foreach (var child in o.transform.children.ToArray())
                Destroy(child.gameObject);
            foreach (var c in o.components.Where(c => c.awoken))
                Call(c, "OnDestroy");
            o.transform.SetParent(null);
            objects.Remove(o);
        }
    }

    public class WaitWhile
    {
        internal readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate) => this.predicate = predicate;
    }

    public class AsyncOperation
    {
        /// <summary>
        /// Always done, because LoadSceneAsync builds and awakens the whole scene before it
        /// returns, while Unity loads over later frames.
        /// </summary>
        public bool isDone => true;
    }

    // States, transitions on a trigger, on a bool or at the end of the state's clip (clipFrames), one a frame.
    public class Animator : Behaviour
    {
        public string state;
        public int clipFrames = 20;
        int frame;
        readonly List<(string from, string to, string parameter, bool value)> transitions = new List<(string, string, string, bool)>();
        readonly HashSet<string> triggers = new HashSet<string>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public Animator Transition(string from, string to, string parameter = null, bool value = true)
        {
            transitions.Add((from, to, parameter, value));
            return this;
        }

        public void SetTrigger(string name) => triggers.Add(name);

        public void ResetTrigger(string name) => triggers.Remove(name);

        public void SetBool(string name, bool value) => bools[name] = value;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state);

        internal void Step()
        {
            ++frame;
            foreach (var t in transitions.Where(t => t.from == state))
            {
                bool flag = bools.GetValueOrDefault(t.parameter ?? "");
                if (t.parameter == null ? frame >= clipFrames : t.value ? triggers.Remove(t.parameter) || flag : !flag)
                {
                    state = t.to;
                    frame = 0;
                    return;
                }
            }
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;

        public AnimatorStateInfo(string state) => this.state = state;

        /// <summary>
        /// Only the bare state name matches, while Unity's IsName also accepts the layer-qualified
        /// path; the layer index given to GetCurrentAnimatorStateInfo is ignored.
        /// </summary>
        public bool IsName(string name) => name == state;
    }

    public enum KeyCode { Space, X, Z, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, Mouse0, Mouse1, Mouse2 }

    // A press lasts the one frame that the host gives it.
    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static Vector3 mousePosition;

        public static void Press(KeyCode key) => down.Add(key);

        internal static void Clear() => down.Clear();

        public static bool anyKeyDown => down.Count > 0;

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);

        /// <summary>
        /// Reports only the frame of the press, since a held button is not modelled; Unity returns
        /// true on every frame the button is held.
        /// </summary>
        public static bool GetMouseButton(int button) => GetMouseButtonDown(button);
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static readonly Vector3 zero = new Vector3(0, 0, 0);

        public float this[int i] => i == 0 ? x : i == 1 ? y : z;

        /// <summary>
        /// A zero vector gives NaN components here, while Unity returns the zero vector.
        /// </summary>
        public Vector3 normalized => this * (1 / MathF.Sqrt(x * x + y * y + z * z));

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    public record struct Quaternion(float x, float y, float z, float w)
    {
        public static readonly Quaternion identity = new Quaternion(0, 0, 0, 1);

        // Degrees about z, then x, then y, as Unity turns.
        public static Quaternion Euler(float x, float y, float z) => Axis(new Vector3(0, 1, 0), y) * Axis(new Vector3(1, 0, 0), x) * Axis(new Vector3(0, 0, 1), z);

        static Quaternion Axis(Vector3 axis, float degrees)
        {
            float half = degrees * MathF.PI / 360;
            var v = axis * MathF.Sin(half);
            return new Quaternion(v.x, v.y, v.z, MathF.Cos(half));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    }

    public static class Mathf
    {
        public static int Max(int a, int b) => Math.Max(a, b);
    }

    public record struct Ray(Vector3 origin, Vector3 direction);

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public BoxCollider collider;
    }

    // Axis-aligned: the object's rotation and scale are not applied.
    public class BoxCollider : Component
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public static class Physics
    {
        // The nearest box on the mask's layers; a ray that starts inside or on a box (within 1e-4) does not hit it.
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            var o = ray.origin;
            var d = ray.direction.normalized;
            bool found = false;
            foreach (var box in Engine.Live<BoxCollider>().Where(b => (layerMask & (1 << b.gameObject.layer)) != 0))
            {
                var min = box.transform.position + box.center - box.size * 0.5f;
                var max = min + box.size;
                float near = 1e-4f, far = maxDistance;
                int axis = -1;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    if (d[i] == 0)
                    {
                        if (o[i] < min[i] || o[i] > max[i])
                            far = -1;
                        continue;
                    }
                    float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                    if (Math.Min(t1, t2) > near)
                    {
                        near = Math.Min(t1, t2);
                        axis = i;
                    }
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (axis < 0 || near > far || (found && near >= hit.distance))
                    continue;
                var normal = new float[3];
                normal[axis] = -Math.Sign(d[axis]);
                hit = new RaycastHit { point = o + d * near, normal = new Vector3(normal[0], normal[1], normal[2]), distance = near, collider = box };
                found = true;
            }
            return found;
        }
    }

    // Looks straight down: the screen point (x, y) casts from the camera's position + (x, 0, y).
    public class Camera : Behaviour
    {
        public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position + new Vector3(position.x, 0, position.y), new Vector3(0, -1, 0));
    }

    public class MeshRenderer : Component
    {
        public Material material;
    }

    public class Material : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying;

        /// <summary>
        /// Sets a flag only: nothing is heard and isPlaying stays true until changed by hand,
        /// whereas Unity's is read-only and turns false when the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    // Reads the Resources folder beside the program: .wav files are AudioClips, .mat files Materials.
    public static class Resources
    {
        static string Full(string path) => Path.Combine(AppContext.BaseDirectory, "Resources", path);

        static Object Open(string file)
        {
            Object asset = Path.GetExtension(file) == ".mat" ? new Material() : Path.GetExtension(file) == ".wav" ? new AudioClip() : null;
            if (asset != null)
                asset.name = Path.GetFileNameWithoutExtension(file);
            return asset;
        }

        public static Object Load(string path)
        {
            var full = Full(path);
            var folder = Path.GetDirectoryName(full);
            return Directory.Exists(folder) ? Directory.GetFiles(folder).Where(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full)).Select(Open).FirstOrDefault() : null;
        }

        public static Object[] LoadAll(string path, Type type) => Directory.Exists(Full(path)) ? Directory.GetFiles(Full(path), "*", SearchOption.AllDirectories).Select(Open).Where(type.IsInstanceOfType).ToArray() : new Object[0];
    }

    // Kept in PlayerPrefs.txt beside the program, so that the next run reads them back.
    public static class PlayerPrefs
    {
        static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        static readonly Dictionary<string, int> prefs = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();

        public static int GetInt(string key) => prefs.GetValueOrDefault(key);

        public static void SetInt(string key, int value) => prefs[key] = value;

        public static void Save() => File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value));
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Screen
    {
        public static int width, height;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class SerializeField : Attribute { }

    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        internal readonly Type type;

        public RequireComponent(Type type) => this.type = type;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public class Scene
    {
        public string name;
    }

    // Scenes are built by the builders that the host registers under their names; objects made at run time
    // belong to the first scene loaded.
    public static class SceneManager
    {
        public static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<Scene> scenes = new List<Scene>();
        internal static Scene building;

        public static int sceneCount => scenes.Count;

        public static Scene GetSceneAt(int index) => scenes[index];

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!builders.TryGetValue(sceneName, out var build))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var scene = building = new Scene { name = sceneName };
            scenes.Add(scene);
            build();
            building = null;
            foreach (var o in Engine.objects.Where(o => o.scene == scene).ToArray())
                foreach (var c in o.components.ToArray())
                    Engine.Awake(c);
            return new AsyncOperation();
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(scenes.Find(s => s.name == sceneName));

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scenes.Remove(scene))
                return null;
            foreach (var o in Engine.objects.Where(o => o.scene == scene).ToArray())
                Engine.Destroy(o);
            return new AsyncOperation();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}
