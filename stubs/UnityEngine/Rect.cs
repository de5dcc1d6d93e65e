// Stand-in of Unity's Rect (UnityEngine), written for this project's scripts; not Unity's code.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Rect : IEquatable<Rect>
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

        public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y)
        {
        }

        public static Rect zero => new Rect(0f, 0f, 0f, 0f);

        public float x { get => m_x; set => m_x = value; }
        public float y { get => m_y; set => m_y = value; }
        public float width { get => m_width; set => m_width = value; }
        public float height { get => m_height; set => m_height = value; }

        public float xMin
        {
            get => m_x;
            set { float max = xMax; m_x = value; m_width = max - m_x; }
        }

        public float yMin
        {
            get => m_y;
            set { float max = yMax; m_y = value; m_height = max - m_y; }
        }

        public float xMax
        {
            get => m_x + m_width;
            set => m_width = value - m_x;
        }

        public float yMax
        {
            get => m_y + m_height;
            set => m_height = value - m_y;
        }

        public Vector2 position
        {
            get => new Vector2(m_x, m_y);
            set { m_x = value.x; m_y = value.y; }
        }

        public Vector2 size
        {
            get => new Vector2(m_width, m_height);
            set { m_width = value.x; m_height = value.y; }
        }

        public Vector2 center
        {
            get => new Vector2(m_x + m_width / 2f, m_y + m_height / 2f);
            set { m_x = value.x - m_width / 2f; m_y = value.y - m_height / 2f; }
        }

        public Vector2 min => new Vector2(xMin, yMin);
        public Vector2 max => new Vector2(xMax, yMax);

        public bool Contains(Vector2 point) => point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        public bool Contains(Vector3 point) => point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;

        public bool Overlaps(Rect other) => other.xMax > xMin && other.xMin < xMax && other.yMax > yMin && other.yMin < yMax;

        public static bool operator ==(Rect a, Rect b) => a.Equals(b);
        public static bool operator !=(Rect a, Rect b) => !a.Equals(b);

        public bool Equals(Rect other) => m_x.Equals(other.m_x) && m_y.Equals(other.m_y) && m_width.Equals(other.m_width) && m_height.Equals(other.m_height);
        public override bool Equals(object obj) => obj is Rect other && Equals(other);
        public override int GetHashCode() => HashCode.Combine(m_x, m_y, m_width, m_height);

        public override string ToString()
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            return "(x:" + m_x.ToString("F2", c) + ", y:" + m_y.ToString("F2", c) + ", width:" + m_width.ToString("F2", c)
                + ", height:" + m_height.ToString("F2", c) + ")";
        }
    }
}
