// Stand-in for the Unity engine: GameObject, a named holder of components whose transform is
// always a RectTransform. A new GameObject is a root of the loaded scene; a prefab (Host.Prefab)
// is not in the scene, so it is never active in the hierarchy.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene;
        internal bool destroyed;
        private bool active = true;

        public Transform transform { get; }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = new RectTransform();
            Add(transform);
            if (inScene)
                transform.Attach(null);
        }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && !destroyed
            && (transform.parent != null ? transform.parent.gameObject.activeInHierarchy : inScene);

        public void SetActive(bool value)
        {
            active = value;
            if (value)
                Host.Awaken(this);
            else
                Host.StopInactiveCoroutines();
        }

        internal void SetActiveSelf(bool value)
        {
            active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Add(component);
            Host.Awaken(this);
            return component;
        }

        internal void Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                    return found;
            }
            return default(T);
        }
    }
}
