// Stand-in for the engine's player loop and scene manager, driven by a host (example/, tests/):
// Register scenes by build index and name, Open or load one, then call Frame or Run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object obj, double at)> destroyQueue = new List<(Object, double)>();
        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int? pendingScene;
        internal static bool building;
        internal static int frame;
        internal static int sceneIndex = -1;
        internal static string sceneName = "";

        public static void Register(int buildIndex, string name, Action build) { scenes[buildIndex] = (name, build); }

        // Registers the scene and loads it at once.
        public static void Open(Action build, string name = "Test", int buildIndex = 0)
        {
            Register(buildIndex, name, build);
            Load(buildIndex);
        }

        // Back to a fresh start: no scene objects, scenes, prefs, logs or input; time at zero.
        public static void Reset()
        {
            Clear();
            scenes.Clear();
            pendingScene = null;
            sceneIndex = -1;
            sceneName = "";
            PlayerPrefs.DeleteAll();
            Debug.history.Clear();
            Input.Clear();
            Time.Reset();
            Cursor.visible = true;
        }

        public static void Run(float seconds, float deltaTime = 0.02f)
        {
            for (double t = 0; t < seconds - 1e-6; t += deltaTime) Frame(deltaTime);
        }

        public static void Frame(float deltaTime = 0.02f)
        {
            frame++;
            Time.Advance(deltaTime);
            Input.NextFrame();
            foreach (MonoBehaviour m in Behaviours(true))
                if (!m.started && m.gameObject.activeInHierarchy && m.enabled)
                {
                    m.started = true;
                    Call(m, "Start", null);
                }
            // FixedUpdate runs exactly once per Frame whatever the step, whereas Unity runs it as
            // many times as whole fixedDeltaTime steps fit into the elapsed scaled time, which can
            // be zero or several times in one frame.
            if (Time.timeScale > 0) Phase("FixedUpdate");
            Phase("Update");
            StepRoutines(false);
            foreach (MonoBehaviour m in Behaviours(false))
                if (m.GetComponent<Animator>() != null) Call(m, "OnAnimatorMove", null);
            Phase("LateUpdate");
            StepRoutines(true);
            foreach (var d in destroyQueue.ToArray())
                if (d.at <= Time.timeD + 1e-6)
                {
                    destroyQueue.Remove(d);
                    if (d.obj) d.obj.DestroyNow();
                }
            if (pendingScene.HasValue) Load(pendingScene.Value);
        }

        internal static void RequestLoad(int buildIndex)
        {
            if (scenes.ContainsKey(buildIndex)) pendingScene = buildIndex;
            else Debug.LogError("Scene with build index " + buildIndex + " couldn't be loaded because it has not been added to the build settings.");
        }

        internal static void RequestLoad(string name)
        {
            foreach (var s in scenes)
                if (s.Value.name == name)
                {
                    pendingScene = s.Key;
                    return;
                }
            Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
        }

        static void Load(int buildIndex)
        {
            pendingScene = null;
            Clear();
            sceneIndex = buildIndex;
            sceneName = scenes[buildIndex].name;
            Debug.Log("Scene loaded: " + buildIndex + " " + sceneName);
            building = true;
            scenes[buildIndex].build();
            building = false;
            foreach (GameObject go in objects.ToArray())
                if (go.activeInHierarchy && go.transform.parent == null) Wake(go);
        }

        // Destroys the scene's objects; prefabs, with their children, stay.
        static void Clear()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.transform.root.gameObject.isAsset) go.DestroyNow();
            destroyQueue.Clear();
        }

        // Makes the object a prefab asset: out of the scene, copied by Instantiate.
        public static GameObject Prefab(GameObject go)
        {
            go.isAsset = true;
            objects.Remove(go);
            return go;
        }

        // Awake (once) and OnEnable for the object and its active children.
        internal static void Wake(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) Wake(c);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeInHierarchy) Wake(child.gameObject);
        }

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour m) || m.destroyed || !c.gameObject.activeInHierarchy) return;
            if (!m.awoken)
            {
                m.awoken = true;
                Call(m, "Awake", null);
            }
            if (m.enabled && c.gameObject.activeInHierarchy) Call(m, "OnEnable", null);
        }

        internal static void StopRoutines(GameObject go)
        {
            foreach (Component c in go.components)
                if (c is MonoBehaviour m) Stop(m);
            foreach (Transform child in go.transform.children) StopRoutines(child.gameObject);
        }

        internal static void Stop(MonoBehaviour m)
        {
            foreach (Coroutine c in m.routines) c.done = true;
            m.routines.Clear();
        }

        static List<MonoBehaviour> Behaviours(bool includeDisabled)
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is MonoBehaviour m && (includeDisabled || m.enabled)) list.Add(m);
            return list;
        }

        static void Phase(string message)
        {
            foreach (MonoBehaviour m in Behaviours(false))
                if (!m.destroyed && m.enabled && m.gameObject.activeInHierarchy) Call(m, message, null);
        }

        static void StepRoutines(bool endOfFrame)
        {
            foreach (MonoBehaviour m in Behaviours(true))
            {
                foreach (Coroutine c in m.routines.ToArray())
                    if (!c.done && m.gameObject.activeInHierarchy && c.Ready(endOfFrame)) c.Step();
                m.routines.RemoveAll(c => c.done);
            }
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1) found = m;
            return methods[(type, name)] = found;
        }

        // Calls the named method of the component, private or inherited, with the value if it takes
        // one; a method that returns an IEnumerator, such as IEnumerator Start, runs as a coroutine.
        internal static bool Call(Component c, string name, object value)
        {
            MethodInfo m = Method(c.GetType(), name);
            if (m == null) return false;
            ParameterInfo[] p = m.GetParameters();
            object[] args = p.Length == 0 ? null : new[] { value == null || p[0].ParameterType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, p[0].ParameterType) };
            try
            {
                if (m.Invoke(c, args) is IEnumerator e) ((MonoBehaviour)c).StartCoroutine(e);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            return true;
        }
    }

    public static class Time
    {
        internal static double timeD, realD;
        public static float time { get { return (float)timeD; } }
        /// <summary>
        /// This stays the frame step even while FixedUpdate runs, where Unity returns
        /// fixedDeltaTime instead.
        /// </summary>
        public static float deltaTime { get; private set; }
        /// <summary>
        /// This is fixed at 0.02 and read-only, whereas Unity lets scripts set it.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float timeScale = 1f;
        /// <summary>
        /// This advances only by the simulated frame steps passed to Frame, not by wall-clock time
        /// as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)realD; } }

        internal static void Advance(float dt)
        {
            realD += dt;
            deltaTime = dt * timeScale;
            timeD += deltaTime;
        }

        internal static void Reset()
        {
            timeD = realD = 0;
            deltaTime = 0;
            timeScale = 1f;
        }
    }

    public static class Application
    {
        public static int loadedLevel { get { return Engine.sceneIndex; } }
        public static string loadedLevelName { get { return Engine.sceneName; } }
        public static void LoadLevel(int index) { Engine.RequestLoad(index); }
        public static void LoadLevel(string name) { Engine.RequestLoad(name); }
        /// <summary>
        /// The load is queued for the end of the current Frame and nothing is returned, whereas
        /// Unity loads in the background and returns an AsyncOperation.
        /// </summary>
        public static void LoadLevelAsync(string name) { Engine.RequestLoad(name); }
        /// <summary>
        /// This only logs the URL, where Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
        public static void Quit() { Debug.Log("Quit"); }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Only int values are kept, and only in memory, so nothing outlasts the process as Unity's
        /// stored prefs do.
        /// </summary>
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static void SetInt(string key, int value) { ints[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static void DeleteAll() { ints.Clear(); }
    }

    public static class Debug
    {
        // Every line logged since the last Engine.Reset, for the host to read.
        public static readonly List<string> history = new List<string>();

        public static void Log(object message)
        {
            history.Add(message + "");
            Console.WriteLine(message);
        }

        public static void LogWarning(object message) { Log("Warning: " + message); }
        public static void LogError(object message) { Log("Error: " + message); }
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) { return random.Next(min, max); }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        // The project's resource prefabs, built once on first load.
        public static Object Load(string path)
        {
            if (!loaded.TryGetValue(path, out Object o) && path == "TopDownCursor") loaded[path] = o = Invector.TopDownCursor.Prefab();
            return o;
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    public class HideInInspector : Attribute { }

    public class RequireComponent : Attribute
    {
        internal readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }
}
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// As with LoadLevelAsync, the scene loads at the end of the current Frame and no
        /// AsyncOperation is returned, unlike Unity.
        /// </summary>
        public static void LoadSceneAsync(int sceneBuildIndex) { Engine.RequestLoad(sceneBuildIndex); }
    }
}
