// Stand-in for the game engine's player loop: it keeps the objects of the loaded scenes, runs
// their lifecycle methods and coroutines frame by frame, and loads scenes from builders that the
// host registers. It draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GooglePlayGames;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> destroyed = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
        internal static string activeScene = string.Empty;
        static string pendingScene;
        static bool building;
        static int frame;

        /// <summary>True once Application.Quit is called; the host ends its loop.</summary>
        public static bool HasQuit { get; internal set; }

        /// <summary>The objects without a parent, the earliest made first.</summary>
        public static GameObject[] Roots
        {
            get { return objects.Where(o => o.transform.parent == null).ToArray(); }
        }

        /// <summary>Registers the builder that makes a scene's objects when the scene loads.</summary>
        public static void AddScene(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>The key reads as down during the next frame only.</summary>
        public static void PressKey(KeyCode key)
        {
            keysPressed.Add(key);
        }

        /// <summary>Forgets every object, scene and plug-in state, as a new start of the player.</summary>
        public static void Reset()
        {
            objects.Clear();
            destroyed.Clear();
            coroutines.Clear();
            scenes.Clear();
            keysPressed.Clear();
            keysDown.Clear();
            activeScene = string.Empty;
            pendingScene = null;
            frame = 0;
            HasQuit = false;
            Time.time = 0;
            Time.deltaTime = 0;
            GUI.color = new Color(1, 1, 1, 1);
            SceneManager.Clear();
            Social.Active = new Local();
            PlayGamesPlatform.instance = null;
        }

        /// <summary>
        /// Runs one frame: Start for behaviours that have not started, then Update, coroutines,
        /// LateUpdate and OnGUI, each in the order the objects were made; destroys and scene
        /// loads asked for take effect at its end.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            keysDown = keysPressed;
            keysPressed = new HashSet<KeyCode>();

            foreach (var behaviour in Behaviours())
            {
                if (!behaviour.started && IsLive(behaviour))
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            Call("Update");
            foreach (var coroutine in coroutines.ToList())
            {
                if (!coroutine.done && IsLive(coroutine.owner) && frame >= coroutine.resumeFrame
                    && Time.time + 0.0001f >= coroutine.resumeTime)
                    Step(coroutine);
            }
            coroutines.RemoveAll(c => c.done || !IsLive(c.owner));
            Call("LateUpdate");
            Call("OnGUI");
            keysDown.Clear();

            foreach (var target in destroyed.ToList())
                Remove(target);
            destroyed.Clear();
            if (pendingScene != null)
                Load();
        }

        internal static void LoadScene(string name)
        {
            // An unknown name throws here, whereas Unity logs an error and loads nothing.
            if (!scenes.ContainsKey(name))
                throw new ArgumentException("No scene named " + name);
            pendingScene = name;
        }

        internal static void Destroy(Object target)
        {
            destroyed.Add(target);
        }

        internal static void Register(GameObject gameObject)
        {
            objects.Add(gameObject);
        }

        /// <summary>Calls Awake once on each behaviour of an active object, when it is first active.</summary>
        internal static void Awaken(GameObject gameObject)
        {
            // While a scene is being built, Awake is held back until the builder returns. In
            // Unity, AddComponent on an active object runs Awake at once.
            if (building || !gameObject.activeInHierarchy)
                return;
            foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                if (!behaviour.awoken)
                {
                    behaviour.awoken = true;
                    Call(behaviour, "Awake");
                }
            }
            foreach (var child in gameObject.transform.children.ToList())
                Awaken(child.gameObject);
        }

        /// <summary>Coroutines end with their object's deactivation.</summary>
        internal static void EndCoroutines()
        {
            foreach (var coroutine in coroutines)
            {
                if (!IsLive(coroutine.owner))
                    coroutine.done = true;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        static void Step(Coroutine coroutine)
        {
            bool more;
            try
            {
                more = coroutine.routine.MoveNext();
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                more = false;
            }
            coroutine.done = !more;
            coroutine.resumeFrame = frame + 1;
            var wait = more ? coroutine.routine.Current as WaitForSeconds : null;
            coroutine.resumeTime = wait == null ? 0 : Time.time + wait.seconds;
        }

        static void Load()
        {
            var name = pendingScene;
            pendingScene = null;
            foreach (var gameObject in objects.ToList())
            {
                if (!Root(gameObject).persistent)
                    Remove(gameObject);
            }
            activeScene = name;
            var first = objects.Count;
            building = true;
            try
            {
                scenes[name]();
            }
            finally
            {
                building = false;
            }
            foreach (var gameObject in objects.Skip(first).Where(o => o.transform.parent == null).ToList())
                Awaken(gameObject);
            SceneManager.Loaded(name);
        }

        static GameObject Root(GameObject gameObject)
        {
            while (gameObject.transform.parent != null)
                gameObject = gameObject.transform.parent.gameObject;
            return gameObject;
        }

        // OnDestroy is called on each behaviour that was awoken, as it is removed.
        static void Remove(Object target)
        {
            target.destroyed = true;
            var component = target as Component;
            if (component != null)
            {
                component.gameObject.components.Remove(component);
                if (component is MonoBehaviour behaviour && behaviour.awoken)
                    Call(behaviour, "OnDestroy");
                return;
            }
            var gameObject = (GameObject)target;
            foreach (var child in gameObject.transform.children.ToList())
                Remove(child.gameObject);
            foreach (var each in gameObject.components)
            {
                each.destroyed = true;
                if (each is MonoBehaviour behaviour && behaviour.awoken)
                    Call(behaviour, "OnDestroy");
            }
            gameObject.transform.SetParent(null);
            objects.Remove(gameObject);
        }

        static bool IsLive(Component component)
        {
            return !component.destroyed && component.gameObject.activeInHierarchy;
        }

        static List<MonoBehaviour> Behaviours()
        {
            return objects.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }

        static void Call(string method)
        {
            foreach (var behaviour in Behaviours())
            {
                if (behaviour.started && IsLive(behaviour))
                    Call(behaviour, method);
            }
        }

        // The lifecycle methods are found by name, whatever their access.
        static void Call(MonoBehaviour behaviour, string method)
        {
            var type = behaviour.GetType();
            var key = type.FullName + "." + method;
            MethodInfo info;
            if (!methods.TryGetValue(key, out info))
            {
                for (var t = type; info == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    info = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = info;
            }
            if (info == null)
                return;
            try
            {
                info.Invoke(behaviour, null);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public enum KeyCode
    {
        /// <summary>
        /// Only Escape exists here, unlike Unity's full key set.
        /// </summary>
        Escape
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.keysDown.Contains(key);
        }
    }

    public static class Application
    {
        static string dataPath;

        /// <summary>A folder under the user's local data folder, unless set elsewhere.</summary>
        public static string persistentDataPath
        {
            get
            {
                // The path can be set here; Unity's is read-only and chosen per platform.
                return dataPath ?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Taps");
            }
            set { dataPath = value; }
        }

        public static void Quit()
        {
            // Only sets the flag that ends the host loop, whereas Unity closes the player.
            Engine.HasQuit = true;
        }

        public static void OpenURL(string url)
        {
            // Prints the address instead of opening it in a browser as Unity does.
            Console.WriteLine("[Application] Opening " + url);
        }
    }

    /// <summary>A phone's screen held upright.</summary>
    public static class Screen
    {
        /// <summary>
        /// Fixed values here, while Unity reports the device's real screen.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
        public static float dpi { get { return 480f; } }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "Phone"; } }
        /// <summary>
        /// A fixed identifier, where Unity gives one per device.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return "stand-in-device"; } }
    }

    public static class Debug
    {
        /// <summary>
        /// Always false here, whereas Unity gives true in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild { get { return false; } }

        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("Exception: " + exception);
        }
    }
}
