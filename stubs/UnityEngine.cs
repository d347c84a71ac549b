// Stand-in for the Unity engine: the members the game calls, run frame by frame by a host program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static T FindObjectOfType<T>() => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() =>
            GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();

        /// <summary>
        /// Casts to GameObject, so passing a component throws here, while Unity keeps the
        /// component's object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

        /// <summary>
        /// Marks the object and its children destroyed without sending OnDestroy, which Unity calls
        /// on each behaviour.
        /// </summary>
        public static void DestroyImmediate(Object target)
        {
            var g = (GameObject)target;
            foreach (var child in GameObject.all.Where(c => c.transform.parent == g.transform).ToList()) DestroyImmediate(child);
            g.destroyed = true;
            GameObject.all.Remove(g);
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool kept, destroyed;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy =>
            !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Matches whole names only; Unity's Find also accepts a path such as Parent/Child.
        /// </summary>
        public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        /// <summary>
        /// Only flips the flag; Unity sends OnEnable on activation and Awake the first time, so an
        /// Awake skipped at AddComponent never runs here.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy) behaviour.Send("Awake");
            return component;
        }

        /// <summary>
        /// A message nobody handles is ignored, where Unity's default logs an error.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList()) behaviour.Send(methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localEulerAngles { get; set; }

        public Transform GetChild(int index) => GameObject.all.Select(g => g.transform).Where(t => t.parent == this).ElementAt(index);
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        internal object Send(string methodName, object value = null)
        {
            var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var args = method?.GetParameters().Length > 0 ? new[] { value } : null;
            return method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Send(methodName));

        public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
    }

    public struct Color { public static readonly Color black; }

    public class Sprite : Object { }

    public class Collider : Component { }

    public class AudioSource : Component
    {
        public float volume = 1;
        /// <summary>
        /// Prints the object's name instead of playing audio.
        /// </summary>
        public void Play() => Console.WriteLine("sound: " + gameObject.name);
    }

    public static class Mathf { public static int CeilToInt(float f) => (int)MathF.Ceiling(f); }

    public static class Debug { public static void Log(object message) => Console.WriteLine(message); }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class AsyncOperation
    {
        internal string sceneName;
        public bool allowSceneActivation = true;
        public bool isDone { get; internal set; }
    }

    public static class Application
    {
        public static string bundleIdentifier;
        public static string loadedLevelName { get; internal set; }

        public static void OpenURL(string url) => Console.WriteLine("open URL " + url);

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            var load = new AsyncOperation { sceneName = levelName };
            Engine.loads.Add(load);
            return load;
        }
    }

    // Saved ints, kept in the file that PLAYERPREFS_FILE names, else PlayerPrefs.txt here.
    public static class PlayerPrefs
    {
        static Dictionary<string, int> ints;
        static string path => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.txt";
        static Dictionary<string, int> Ints => ints ??= File.Exists(path)
            ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key) => Ints.GetValueOrDefault(key);
        public static void SetInt(string key, int value) => Ints[key] = value;
        /// <summary>
        /// Only Save writes the file; Unity also saves on quit.
        /// </summary>
        public static void Save() => File.WriteAllLines(path, Ints.Select(p => p.Key + "=" + p.Value));
    }

    // The player's side, which Unity keeps to itself: the scenes by name, loading one, running a frame.
    public static class Engine
    {
        class Routine { public MonoBehaviour owner; public IEnumerator steps; public int frame; public float until; }

        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static readonly List<Routine> routines = new List<Routine>();
        static int frameCount;
        static float clock;

        internal static void Run(MonoBehaviour owner, IEnumerator steps)
        {
            var routine = new Routine { owner = owner, steps = steps };
            if (Step(routine)) routines.Add(routine);
        }

        static bool Step(Routine routine)
        {
            routine.frame = frameCount;
            if (!routine.steps.MoveNext()) return false;
            routine.until = clock + ((routine.steps.Current as WaitForSeconds)?.seconds ?? 0);
            return true;
        }

        static bool Ready(Routine routine) => routine.frame < frameCount && clock >= routine.until
            && !(routine.steps.Current is AsyncOperation { isDone: false });

        public static void LoadScene(string name)
        {
            foreach (var g in GameObject.all.Where(g => g.transform.parent == null && !g.kept).ToList())
                Object.DestroyImmediate(g);
            Application.loadedLevelName = name;
            scenes[name]();
        }

        public static void Frame(float seconds)
        {
            frameCount++;
            Time.deltaTime = seconds * Time.timeScale;
            clock += Time.deltaTime;
            var behaviours = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (var b in behaviours.Where(b => !b.started && b.gameObject.activeInHierarchy))
            {
                b.started = true;
                b.Send("Start");
            }
            foreach (var b in behaviours.Where(b => b.started && b.gameObject.activeInHierarchy)) b.Send("Update");
            foreach (var routine in routines.ToList())
                if (routine.owner.gameObject.destroyed || Ready(routine) && !Step(routine)) routines.Remove(routine);
            var activated = loads.FirstOrDefault(l => l.allowSceneActivation);
            if (activated == null) return;
            loads.Remove(activated);
            LoadScene(activated.sceneName);
            activated.isDone = true;
        }
    }
}
