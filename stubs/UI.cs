// Stand-in for the game engine's UI components and events. Nothing is drawn; a host clicks a
// button by invoking its onClick.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        public void Invoke()
        {
            foreach (var listener in listeners.ToArray())
                listener();
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Component
    {
        public Color color = new Color(1, 1, 1, 1);

        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
    }

    public class Button : Component
    {
        /// <summary>
        /// Invoking onClick here always runs the listeners; Unity's Button raises it only for a
        /// click while it is active and interactable.
        /// </summary>
        public UnityEvent onClick = new UnityEvent();
    }

    public class InputField : Component
    {
        public string text = string.Empty;
    }
}

namespace UnityEngine.SceneManagement
{
    using UnityEngine.Events;

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode
    {
        Single
    }

    /// <summary>Loads happen at the end of the frame, from the builders registered with Engine.AddScene.</summary>
    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName)
        {
            Engine.LoadScene(sceneName);
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.activeScene };
        }

        internal static void Loaded(string name)
        {
            if (sceneLoaded != null)
                sceneLoaded(new Scene { name = name }, LoadSceneMode.Single);
        }

        internal static void Clear()
        {
            sceneLoaded = null;
        }
    }
}
