// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement), not Unity itself: only
// the members that the game's scripts, the example host and the tests call. It draws nothing; it makes objects,
// sends the engine's messages by name, runs coroutines and loads scenes, one frame each time the host calls
// Engine.Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        public static T FindObjectOfType<T>() where T : Component => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Component =>
            Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
        /// <summary>
        /// Gives a new, empty GameObject named after the original with (Clone) added, copying no
        /// components or children, unlike Unity, which copies both.
        /// </summary>
        public static GameObject Instantiate(GameObject original) => new GameObject(original.name + "(Clone)");
        /// <summary>
        /// Destroys at once and sends OnDestroy immediately, unlike Unity, which destroys the
        /// object only after the current frame's update loop.
        /// </summary>
        public static void Destroy(GameObject obj) => Engine.Destroy(obj);
        public static void DontDestroyOnLoad(GameObject target) => target.kept = true;
    }

    public class Component : Object
    {
        internal bool started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public class Transform : Component
    {
        public Transform parent { get; private set; }
        /// <summary>
        /// Always the identity, unlike Unity, where this matrix follows the object's position,
        /// rotation and scale.
        /// </summary>
        public Matrix4x4 localToWorldMatrix => Matrix4x4.identity;
        public void SetParent(Transform p) => parent = p;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept, destroyed;
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        /// <summary>
        /// Matches the name alone, unlike Unity, which also accepts a path of names separated by
        /// slashes.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!components.Any(required.type.IsInstanceOfType)) AddComponent(required.type);
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            component.name = name;
            components.Add(component);
            Engine.Added(component);
            return component;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute
    {
        internal readonly Type type;
        public RequireComponent(Type requiredComponent) => type = requiredComponent;
    }

    public class ExecuteInEditMode : Attribute { }

    /// <summary>
    /// Not Unity's: the host's handle on this stand-in, doing the player loop's part.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static double now;
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static List<Component> loading;

        class Routine { public Component owner; public IEnumerator body; public double until; }

        /// <summary>Ends every object there is and starts an empty world whose persistent data lives in dataPath.</summary>
        public static void Reset(string dataPath)
        {
            foreach (GameObject o in objects.ToArray()) Destroy(o);
            routines.Clear();
            now = 0;
            SceneManager.sceneLoaded = null;
            SceneManager.next = null;
            Application.persistentDataPath = dataPath;
        }

        /// <summary>A prefab: made as any object is, but kept out of the scene, as an editor's asset is.</summary>
        public static GameObject Asset(string name)
        {
            var asset = new GameObject(name);
            objects.Remove(asset);
            return asset;
        }

        /// <summary>One frame of 1/60 s: Start, Update, coroutines, OnRenderObject, then a scene load asked for.</summary>
        public static void Frame()
        {
            Time.deltaTime = 1 / 60f;
            now += Time.deltaTime;
            foreach (Component c in Live().Where(c => !c.started))
            {
                c.started = true;
                Send(c, "Start");
            }
            foreach (Component c in Live().Where(c => c.started)) Send(c, "Update");
            foreach (Routine r in routines.ToArray())
                if (r.owner.gameObject.destroyed || now >= r.until && !Step(r)) routines.Remove(r);
            foreach (Component c in Live().Where(c => c.started)) Send(c, "OnRenderObject");
            Input.touches = new Touch[0];
            Input.mouseDown = Input.mouseUp = false;
            if (SceneManager.next != null) Load();
        }

        static List<Component> Live() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToList();

        static void Load()
        {
            string scene = SceneManager.next;
            SceneManager.next = null;
            foreach (GameObject o in objects.Where(o => !o.kept).ToArray()) Destroy(o);
            loading = new List<Component>();
            SceneManager.sceneLoaded?.Invoke(scene);
            List<Component> made = loading;
            loading = null;
            foreach (Component c in made) Send(c, "Awake");
        }

        internal static void Added(Component c)
        {
            if (loading != null) loading.Add(c);
            else Send(c, "Awake");
        }

        internal static void Destroy(GameObject o)
        {
            if (!objects.Remove(o)) return;
            foreach (GameObject child in objects.Where(c => c.transform.parent == o.transform).ToArray()) Destroy(child);
            foreach (Component c in o.components) Send(c, "OnDestroy");
            o.destroyed = true;
        }

        internal static void StartCoroutine(Component owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            if (Step(routine)) routines.Add(routine);
        }

        // Runs a coroutine to its next yield: WaitForSeconds resumes it once that time has passed, anything else
        // in the next frame.
        static bool Step(Routine r)
        {
            if (!r.body.MoveNext()) return false;
            r.until = now + (r.body.Current is WaitForSeconds wait ? wait.seconds - 1e-4 : 1e-3);
            return true;
        }

        static void Send(Component c, string message)
        {
            if (c.gameObject.destroyed) return;
            var key = (c.GetType(), message);
            if (!methods.TryGetValue(key, out MethodInfo method))
                methods[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            method?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public enum RuntimePlatform { LinuxPlayer, IPhonePlayer }

    public enum SystemLanguage { Chinese, English, Japanese, Unknown }

    public static class Application
    {
        static string dataPath;
        public static string persistentDataPath
        {
            get => Directory.CreateDirectory(dataPath).FullName;
            set => dataPath = value;
        }
        public static RuntimePlatform platform =>
            Enum.TryParse(Environment.GetEnvironmentVariable("RUNTIME_PLATFORM"), out RuntimePlatform p) ? p : RuntimePlatform.LinuxPlayer;
        public static bool isPlaying => true;
        public static SystemLanguage systemLanguage => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName switch
        {
            "ja" => SystemLanguage.Japanese, "en" => SystemLanguage.English, "zh" => SystemLanguage.Chinese, _ => SystemLanguage.Unknown
        };
        public static event Action quitting;
        /// <summary>
        /// Only raises quitting and then returns, unlike a Unity player, which closes afterwards.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
        public static void LoadLevel(string name) => SceneManager.LoadScene(name);
    }

    public enum TouchPhase { Began, Moved, Ended }

    public struct Touch { public TouchPhase phase; }

    public static class Input
    {
        // Set by the host for one frame, cleared at its end.
        public static Touch[] touches = new Touch[0];
        public static bool mouseDown, mouseUp;
        public static int touchCount => touches.Length;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
    }

    public static class Time
    {
        public static float deltaTime;
        public static float time => (float)Engine.now;
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) => random = new System.Random(seed);
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Mathf
    {
        public static float Log10(float f) => (float)Math.Log10(f);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public struct Matrix4x4
    {
        float[,] m;

        public static Matrix4x4 identity => Scaled(1, 1, 1, 0, 0, 0);

        public static Matrix4x4 Ortho(float left, float right, float bottom, float top, float zNear, float zFar) =>
            Scaled(2 / (right - left), 2 / (top - bottom), -2 / (zFar - zNear),
                -(right + left) / (right - left), -(top + bottom) / (top - bottom), -(zFar + zNear) / (zFar - zNear));

        static Matrix4x4 Scaled(float x, float y, float z, float tx, float ty, float tz) =>
            new Matrix4x4 { m = new float[,] { { x, 0, 0, tx }, { 0, y, 0, ty }, { 0, 0, z, tz }, { 0, 0, 0, 1 } } };

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            var product = new float[4, 4];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    for (int k = 0; k < 4; k++) product[i, j] += a.m[i, k] * b.m[k, j];
            return new Matrix4x4 { m = product };
        }
    }

    public class TextAsset : Object
    {
        public byte[] bytes;
        public string text => Encoding.UTF8.GetString(bytes);
    }

    public class Sprite : Object { }

    public class Texture2D : Object { }

    public class AudioSource : Component
    {
        public void Play() => Console.WriteLine("Sound: " + name + " plays");
    }

    public class ResourceRequest
    {
        /// <summary>
        /// LoadAsync loads at once and isDone is always true, unlike Unity, where the request may
        /// finish in a later frame.
        /// </summary>
        public bool isDone => true;
        public Object asset;
    }

    public static class Resources
    {
        // PATH.* under Resources beside the build: any file for a TextAsset, a .png for a Sprite or a Texture2D.
        public static T Load<T>(string path) where T : Object
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*")
                .FirstOrDefault(f => typeof(T) == typeof(TextAsset) || f.EndsWith(".png")) : null;
            if (file == null) return null;
            var asset = (T)Activator.CreateInstance(typeof(T));
            asset.name = Path.GetFileName(path);
            if (asset is TextAsset text) text.bytes = File.ReadAllBytes(file);
            return asset;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest { asset = Load<T>(path) };
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static string next;
        /// <summary>Raised with the scene's name once the old scene's objects are gone, for the host to make the new.</summary>
        public static Action<string> sceneLoaded;
        public static void LoadScene(string sceneName) => next = sceneName;
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        public Sprite sprite;
        public float alpha = 1;
        /// <summary>
        /// Sets alpha at once, ignoring duration and ignoreTimeScale, unlike Unity, which fades
        /// over the duration. Alpha is a field of this stub only.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => this.alpha = alpha;
    }

    public class Button : Component
    {
        public bool interactable = true;
        public readonly ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            event Action calls;
            public void AddListener(Action call) => calls += call;
            public void Invoke() => calls?.Invoke();
        }
    }
}
