// Stand-in for the Unity engine: the base of every engine object, with Unity's null comparison,
// Instantiate (a copy of the whole hierarchy) and deferred Destroy.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        private string m_name = "";

        // Set once the object has been destroyed at the end of a frame: it then compares equal to null.
        internal bool m_destroyed;

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object obj)
        {
            return !IsNull(obj);
        }

        private static bool IsNull(Object obj)
        {
            return ReferenceEquals(obj, null) || obj.m_destroyed;
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return IsNull(this);
            }
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        /// <summary>
        /// The runtime hash is not guaranteed to differ between live objects, whereas Unity's
        /// instance ID is unique for each one.
        /// </summary>
        public int GetInstanceID()
        {
            return GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static Object Instantiate(Object original)
        {
            return Instantiate(original, null, false, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Instantiate(original, position, true, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate(original, null, false, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate(original, position, true, rotation);
        }

        private static Object Instantiate(Object original, Vector3? position, bool placed, Quaternion? rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = Engine.DeferAwake(() =>
            {
                GameObject made = copyHierarchy(source, null, map);
                Engine.Awaken(made);
                return made;
            });
            copy.name = source.name + "(Clone)";
            if (placed)
            {
                copy.transform.position = position.Value;
                // A rotation of all zeros (default(Quaternion)) counts as none.
                Quaternion q = rotation.Value;
                if (q.x != 0 || q.y != 0 || q.z != 0 || q.w != 0)
                {
                    copy.transform.rotation = q;
                }
            }
            return map[original];
        }

        private static GameObject copyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            // First every object and component, then the fields, so references inside the hierarchy find their copies.
            GameObject copy = createCopies(source, parent, map);
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    copyFields(pair.Key, pair.Value, map);
                }
            }
            return copy;
        }

        private static GameObject createCopies(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, source.transform.GetType());
            map[source] = copy;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.m_activeSelf = source.activeSelf;
            source.transform.copyTo(copy.transform);
            map[source.transform] = copy.transform;
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            foreach (Component component in source.m_components)
            {
                if (component is Transform)
                {
                    continue;
                }
                map[component] = copy.addComponentUnawake(component.GetType(), false);
            }
            foreach (Transform child in source.transform.m_children.ToArray())
            {
                createCopies(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        private static void copyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            bool engineType = false;
            for (Type type = from.GetType(); type != null && type != typeof(Object); type = type.BaseType)
            {
                engineType = type.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField), false);
                    // Public readonly fields are copied too, while Unity's serialization leaves
                    // readonly fields out of a copy.
                    if (field.IsDefined(typeof(NonSerializedAttribute), false) || (!engineType && !serialized) || field.Name == "m_gameObject")
                    {
                        continue;
                    }
                    field.SetValue(to, copyValue(field.GetValue(from), map));
                }
            }
        }

        private static object copyValue(object value, Dictionary<Object, Object> map)
        {
            Object obj = value as Object;
            if (!ReferenceEquals(obj, null))
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : value;
            }
            UnityEventBase unityEvent = value as UnityEventBase;
            if (unityEvent != null)
            {
                var copy = (UnityEventBase)Activator.CreateInstance(value.GetType());
                foreach (Delegate call in unityEvent.m_listeners)
                {
                    Object target = call.Target as Object;
                    Object mapped;
                    if (target != null && map.TryGetValue(target, out mapped))
                    {
                        copy.m_listeners.Add(Delegate.CreateDelegate(call.GetType(), mapped, call.Method));
                    }
                    else
                    {
                        copy.m_listeners.Add(call);
                    }
                }
                return copy;
            }
            if (value is Array && !(value is byte[]))
            {
                Array array = (Array)((Array)value).Clone();
                for (int i = 0; i < array.Length; ++i)
                {
                    array.SetValue(copyValue(array.GetValue(i), map), i);
                }
                return array;
            }
            if (value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (System.Collections.IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (System.Collections.IList)value)
                {
                    list.Add(copyValue(item, map));
                }
                return list;
            }
            // Byte arrays, dictionaries and plain class objects come back as the same reference,
            // so the copy shares them with the original; Unity gives a copy its own byte array and
            // its own instance of a serializable class, and leaves out types it cannot serialize,
            // such as dictionaries.
            return value;
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!ReferenceEquals(obj, null))
            {
                Engine.ScheduleDestroy(obj, t);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject gameObject = target is Component ? ((Component)target).gameObject : target as GameObject;
            if (gameObject != null)
            {
                gameObject.transform.root.gameObject.m_keepOnLoad = true;
            }
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject gameObject in Engine.SceneObjects)
            {
                if (!gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsAssignableFrom(typeof(GameObject)))
                {
                    found.Add(gameObject);
                }
                foreach (Component component in gameObject.m_components)
                {
                    if (type.IsInstanceOfType(component))
                    {
                        found.Add(component);
                    }
                }
            }
            return found.ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }
    }
}
