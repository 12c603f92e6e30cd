// Stands in for UnityEngine.Rect (the engine's 2D axis-aligned rectangle), written from the documented behaviour.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>Rectangle given by its minimum corner (x, y) and its width and height.</summary>
    [Serializable]
    public struct Rect
    {
        float m_X, m_Y, m_Width, m_Height;

        public Rect(float x, float y, float width, float height)
        {
            m_X = x; m_Y = y; m_Width = width; m_Height = height;
        }

        public float x { get => m_X; set => m_X = value; }
        public float y { get => m_Y; set => m_Y = value; }
        public float width { get => m_Width; set => m_Width = value; }
        public float height { get => m_Height; set => m_Height = value; }

        public Vector2 position => new Vector2(m_X, m_Y);
        public Vector2 size => new Vector2(m_Width, m_Height);
        public Vector2 center => new Vector2(m_X + m_Width / 2f, m_Y + m_Height / 2f);
        public Vector2 min => new Vector2(xMin, yMin);
        public Vector2 max => new Vector2(xMax, yMax);

        // With a negative width or height, x + width lies below x, so min/max pick the right sides.
        public float xMin => Math.Min(m_X, m_X + m_Width);
        public float xMax => Math.Max(m_X, m_X + m_Width);
        public float yMin => Math.Min(m_Y, m_Y + m_Height);
        public float yMax => Math.Max(m_Y, m_Y + m_Height);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture,
            "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", m_X, m_Y, m_Width, m_Height);
    }
}
