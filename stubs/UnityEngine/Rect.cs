// Stand-in for the Unity engine: axis-aligned rectangles.
using System.Globalization;

namespace UnityEngine
{
    public struct Rect
    {
        private float m_x;
        private float m_y;
        private float m_width;
        private float m_height;

        public Rect(float x, float y, float width, float height)
        {
            m_x = x;
            m_y = y;
            m_width = width;
            m_height = height;
        }

        public float x { get { return m_x; } set { m_x = value; } }
        public float y { get { return m_y; } set { m_y = value; } }
        public float width { get { return m_width; } set { m_width = value; } }
        public float height { get { return m_height; } set { m_height = value; } }

        // Moving one edge keeps the opposite edge where it is.
        public float xMin
        {
            get { return m_x; }
            set
            {
                float max = xMax;
                m_x = value;
                m_width = max - m_x;
            }
        }

        public float xMax
        {
            get { return m_x + m_width; }
            set { m_width = value - m_x; }
        }

        public float yMin
        {
            get { return m_y; }
            set
            {
                float max = yMax;
                m_y = value;
                m_height = max - m_y;
            }
        }

        public float yMax
        {
            get { return m_y + m_height; }
            set { m_height = value - m_y; }
        }

        /// <summary>
        /// Read-only in this stub; in Unity, setting center moves the rectangle and keeps its size.
        /// </summary>
        public Vector2 center
        {
            get { return new Vector2(m_x + m_width / 2f, m_y + m_height / 2f); }
        }

        /// <summary>
        /// Read-only in this stub; in Unity, setting size changes width and height and keeps x and
        /// y.
        /// </summary>
        public Vector2 size
        {
            get { return new Vector2(m_width, m_height); }
        }

        public bool Contains(Vector2 point)
        {
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", m_x, m_y, m_width, m_height);
        }
    }
}
