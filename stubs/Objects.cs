// Stand-in for the game engine's objects: a tree of GameObjects whose transforms are
// RectTransforms, the components on them, and the coroutines of behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string ownName;

        public virtual string name
        {
            get { return ownName; }
            set { ownName = value; }
        }

        // False for null and for an object already destroyed.
        public static implicit operator bool(Object target)
        {
            // Unlike Unity, this stub has no overloaded ==, so target == null stays false for a
            // destroyed object; only this conversion treats it as gone.
            return (object)target != null && !target.destroyed;
        }

        /// <summary>The object goes at the end of the frame.</summary>
        public static void Destroy(Object target)
        {
            Engine.Destroy(target);
        }

        /// <summary>The object's root stays when another scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            // Unity applies this only to root objects and ignores a child with a warning, but this
            // stub walks up and keeps the child's root.
            var gameObject = target as GameObject ?? ((Component)target).gameObject;
            while (gameObject.transform.parent != null)
                gameObject = gameObject.transform.parent.gameObject;
            gameObject.persistent = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool persistent;

        /// <summary>
        /// Starts as null here, whereas in Unity an untagged object's tag reads "Untagged".
        /// </summary>
        public string tag;

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            // Every object gets a RectTransform here, while a new Unity GameObject gets a plain
            // Transform.
            transform = Attach(new RectTransform());
            Engine.Register(this);
        }

        public Transform transform { get; private set; }

        public bool activeSelf { get; private set; }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value)
                return;
            activeSelf = value;
            if (value)
                Engine.Awaken(this);
            else
                Engine.EndCoroutines();
        }

        /// <summary>Awake runs at once on an active object, and after the builder in a scene load.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = Attach(new T());
            Engine.Awaken(this);
            return component;
        }

        T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Descendants(includeInactive).SelectMany(o => o.components.OfType<T>()).ToArray();
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            return Descendants(includeInactive).SelectMany(o => o.components.Where(type.IsInstanceOfType)).ToArray();
        }

        // This object and those below it, depth first; those switched off are left out unless asked for.
        IEnumerable<GameObject> Descendants(bool includeInactive)
        {
            if (!includeInactive && !activeSelf)
                yield break;
            yield return this;
            foreach (var child in transform.children.ToList())
            {
                foreach (var each in child.gameObject.Descendants(includeInactive))
                    yield return each;
            }
        }

        /// <summary>
        /// The earliest made active object of that name; "Parent/Child" names its parents too.
        /// </summary>
        public static GameObject Find(string name)
        {
            var path = name.Split('/').Reverse().ToList();
            return Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.HasPath(path));
        }

        bool HasPath(List<string> path)
        {
            var gameObject = this;
            foreach (var part in path)
            {
                if (gameObject == null || gameObject.name != part)
                    return false;
                gameObject = gameObject.transform.parent == null ? null : gameObject.transform.parent.gameObject;
            }
            return true;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // An undefined tag just matches nothing here, while Unity throws for a tag it does not
            // define.
            return Engine.objects.Where(o => o.activeInHierarchy && o.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get; private set; }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent)
        {
            // This only relinks the transform; Unity's SetParent also changes local position,
            // rotation and scale to keep the world ones.
            if (parent != null)
                parent.children.Remove(this);
            parent = newParent;
            if (parent != null)
                parent.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 offsetMin;
        public Vector2 offsetMax;
        public Rect rect;
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;

        /// <summary>Runs the routine to its first yield at once; the rest runs in later frames.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int resumeFrame;
        internal float resumeTime;
        internal bool done;
    }

    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // Resumes in the next frame.
    public class WaitForEndOfFrame : YieldInstruction
    {
    }
}
