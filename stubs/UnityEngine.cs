// Stand-in for the Unity engine (UnityEngine): only the members the mod uses. Game objects form a
// tree of transforms by name; there are no scenes, positions or rendering.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class GameObject
    {
        private readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform(this);
        }

        public string name { get; set; }
        public Transform transform { get; }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
    }

    public class MonoBehaviour : Component
    {
    }

    public class Transform
    {
        private readonly List<Transform> children = new List<Transform>();
        private Transform parent;

        internal Transform(GameObject gameObject)
        {
            this.gameObject = gameObject;
        }

        public GameObject gameObject { get; }

        // Nothing here has a position, so worldPositionStays changes nothing.
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
        }

        public Transform Find(string name)
        {
            return children.FirstOrDefault(child => child.gameObject.name == name);
        }
    }

    public static class Input
    {
        // The loader sets the keys that are down in the current frame.
        internal static HashSet<string> keysDown = new HashSet<string>();

        public static bool GetKeyDown(string name)
        {
            return keysDown.Contains(name);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
