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

        public float x { get => m_X; }
        public float y { get => m_Y; }
        public float width { get => m_Width; }
        public float height { get => m_Height; }

        // With a negative width or height, x + width lies below x, so min picks the right side.
        public float xMin => Math.Min(m_X, m_X + m_Width);
        public float yMin => Math.Min(m_Y, m_Y + m_Height);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture,
            "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", m_X, m_Y, m_Width, m_Height);
    }
}
