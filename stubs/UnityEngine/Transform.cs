// Stand-in for the Unity engine: positions, rotations and scales in a hierarchy of objects.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 m_localPosition = Vector3.zero;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;
        internal Transform m_parent;
        internal List<Transform> m_children = new List<Transform>();

        public Vector3 localPosition
        {
            get { return m_localPosition; }
            set { m_localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_localRotation; }
            set { m_localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_localRotation.eulerAngles; }
            set { m_localRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        /// <summary>
        /// Multiplies local scales up the parent chain component-wise, ignoring rotation; Unity's
        /// lossyScale is skewed when parents are rotated.
        /// </summary>
        public Vector3 lossyScale
        {
            get
            {
                Vector3 scale = m_localScale;
                for (Transform t = m_parent; t != null; t = t.m_parent)
                {
                    scale = Vector3.Scale(scale, t.m_localScale);
                }
                return scale;
            }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return m_parent == null ? this : m_parent.root; }
        }

        public int childCount
        {
            get { return m_children.Count; }
        }

        public Transform GetChild(int index)
        {
            return m_children[index];
        }

        /// <summary>
        /// Matches only a direct child by exact name; Unity's Find also accepts paths such as
        /// "a/b".
        /// </summary>
        public Transform Find(string name)
        {
            return m_children.FirstOrDefault(c => c.name == name);
        }

        /// <summary>
        /// Enumerates a copy of the child list, so children reparented during the loop are still
        /// visited; Unity's enumerator reads the live children by index.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return m_children.ToList().GetEnumerator();
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
            }
            m_parent = parent;
            if (parent != null)
            {
                parent.m_children.Add(this);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = parent == null ? Vector3.one : parent.lossyScale;
                m_localScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
            }
            if (wasActive != gameObject.activeInHierarchy)
            {
                Engine.OnActiveChanged(gameObject, gameObject.activeInHierarchy);
            }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 local = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, point);
            return m_parent == null ? local : m_parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 inParent = m_parent == null ? point : m_parent.InverseTransformPoint(point);
            Vector3 unrotated = Quaternion.Inverse(m_localRotation) * (inParent - m_localPosition);
            return new Vector3(unrotated.x / m_localScale.x, unrotated.y / m_localScale.y, unrotated.z / m_localScale.z);
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        public void Translate(Vector3 translation)
        {
            Translate(translation, Space.Self);
        }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.Self ? rotation * translation : translation;
        }

        internal virtual void copyTo(Transform other)
        {
            other.m_localPosition = m_localPosition;
            other.m_localRotation = m_localRotation;
            other.m_localScale = m_localScale;
        }

        // Hands this transform's place in the hierarchy to another, as when a UI object gets a RectTransform.
        internal void replaceBy(Transform other)
        {
            copyTo(other);
            other.m_gameObject = m_gameObject;
            other.m_parent = m_parent;
            if (m_parent != null)
            {
                m_parent.m_children[m_parent.m_children.IndexOf(this)] = other;
            }
            other.m_children = m_children;
            foreach (Transform child in m_children)
            {
                child.m_parent = other;
            }
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        private Vector2 m_sizeDelta = new Vector2(100, 100);
        private Vector2 m_pivot = new Vector2(0.5f, 0.5f);

        // Anchors are not modelled: the anchored position is the local position.
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 sizeDelta
        {
            get { return m_sizeDelta; }
            set { m_sizeDelta = value; }
        }

        public Vector2 pivot
        {
            get { return m_pivot; }
            set { m_pivot = value; }
        }

        public Rect rect
        {
            get { return new Rect(-m_pivot.x * m_sizeDelta.x, -m_pivot.y * m_sizeDelta.y, m_sizeDelta.x, m_sizeDelta.y); }
        }

        /// <summary>
        /// Sets sizeDelta directly, which is what Unity does only when both anchors on that axis
        /// coincide.
        /// </summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal)
            {
                m_sizeDelta.x = size;
            }
            else
            {
                m_sizeDelta.y = size;
            }
        }

        internal override void copyTo(Transform other)
        {
            base.copyTo(other);
            RectTransform rect = other as RectTransform;
            if (rect != null)
            {
                rect.m_sizeDelta = m_sizeDelta;
                rect.m_pivot = m_pivot;
            }
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera camera, Vector3 worldPoint)
        {
            return camera == null ? (Vector2)worldPoint : (Vector2)camera.WorldToScreenPoint(worldPoint);
        }
    }
}
