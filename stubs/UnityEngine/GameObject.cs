// Stand-in for the Unity engine: a game object, its components, and look-ups by name and tag.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_keepOnLoad;
        // Prefabs registered by the example are assets: outside the level, and no messages reach them.
        internal bool m_isAsset;
        private string m_tag = "Untagged";
        private Transform m_transform;

        /// <summary>
        /// Any int is kept as the layer here, whereas Unity accepts only layers 0 to 31 and reports
        /// an error for others.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, typeof(Transform))
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Type transformType = components.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
            m_transform = (Transform)Activator.CreateInstance(transformType);
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            Engine.Register(this);
            foreach (Type type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            {
                AddComponent(type);
            }
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                return m_activeSelf && !m_destroyed && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy);
            }
        }

        public string tag
        {
            get { return m_tag; }
            // Any string is stored as the tag in this stub, whereas Unity throws when the tag is
            // not defined in its tag manager.
            set { m_tag = value; }
        }

        public bool CompareTag(string tag)
        {
            // Compares against any string, while Unity logs an error when asked about a tag that
            // is not defined.
            return m_tag == tag;
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            m_activeSelf = value;
            if (wasActive != activeInHierarchy)
            {
                Engine.OnActiveChanged(this, activeInHierarchy);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component component = addComponentUnawake(type);
            Engine.Awaken(this);
            return component;
        }

        // A copy made by Instantiate brings its required components itself (addRequired false).
        internal Component addComponentUnawake(Type type, bool addRequired = true)
        {
            // UI objects are placed by a RectTransform.
            if ((type == typeof(RectTransform) || type.Namespace == "UnityEngine.UI") && !(m_transform is RectTransform))
            {
                RectTransform rect = new RectTransform();
                m_transform.replaceBy(rect);
                m_components[m_components.IndexOf(m_transform)] = rect;
                m_transform = rect;
                if (type == typeof(RectTransform))
                {
                    return rect;
                }
            }
            if (type == typeof(Transform) || type == typeof(RectTransform))
            {
                return m_transform;
            }
            Component component = (Component)Activator.CreateInstance(type);
            component.m_gameObject = this;
            m_components.Add(component);
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (addRequired && GetComponent(require.Type) == null)
                {
                    addComponentUnawake(require.Type);
                }
            }
            return component;
        }

        public Component GetComponent(Type type)
        {
            return m_components.FirstOrDefault(c => !c.m_destroyed && type.IsInstanceOfType(c));
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public T[] GetComponents<T>()
        {
            return m_components.Where(c => !c.m_destroyed && c is T).Cast<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            collect(this, includeInactive, found);
            return found.ToArray();
        }

        private static void collect<T>(GameObject gameObject, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !gameObject.activeInHierarchy)
            {
                return;
            }
            found.AddRange(gameObject.GetComponents<T>());
            foreach (Transform child in gameObject.transform.m_children)
            {
                collect(child.gameObject, includeInactive, found);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null);
        }

        public void SendMessage(string methodName, object value)
        {
            foreach (Component component in m_components.ToArray())
            {
                if (component is MonoBehaviour && !component.m_destroyed && ((Behaviour)component).isActiveAndEnabled)
                {
                    Engine.Call(component, methodName, value);
                }
            }
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] path = name.Trim('/').Split('/');
                foreach (GameObject root in Engine.SceneObjects.Where(g => g.transform.parent == null && g.name == path[0] && g.activeInHierarchy))
                {
                    Transform found = root.transform;
                    for (int i = 1; i < path.Length && found != null; ++i)
                    {
                        found = found.Find(path[i]);
                    }
                    if (found != null && found.gameObject.activeInHierarchy)
                    {
                        return found.gameObject;
                    }
                }
                return null;
            }
            return Engine.SceneObjects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.SceneObjects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }
    }
}
