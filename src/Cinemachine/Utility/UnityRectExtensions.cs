using UnityEngine;

namespace Cinemachine.Utility
{
    /// <summary>
    /// Unity Rect extensions.
    /// </summary>
    public static class UnityRectExtensions
    {
        /// <summary>Make sure the rect is inflated in all directions by a minimum value in all directions.
        /// Each dimension of the delta will incease the rect width and height by twice it value</summary>
        /// <param name="r">Rect to inflate</param>
        /// <param name="delta">How much each side to inflate by.  This is added to the rect dimensions.</param>
        /// <returns>An inflated copy of r</returns>
        public static Rect Inflated(this Rect r, Vector2 delta)
        {
            // Delta (2, 1) on a 10x10 rect at (0, 0) gives (-2, -1) with size 14x12. A negative
            // delta shrinks the rect.
            return new Rect(
                    r.xMin - delta.x, r.yMin - delta.y,
                    r.width + (delta.x * 2), r.height + (delta.y * 2));
        }
    }
}
