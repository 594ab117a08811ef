// Stand-in for Unity: QualitySettings, Cursor and RectTransformUtility.
using System;

namespace UnityEngine
{
    public static class QualitySettings
    {
        private static int level = 3;
        public static int antiAliasing { get; set; }
        public static int vSyncCount { get; set; } = 1;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = index;
        public static int GetQualityLevel() => level;
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class RectTransformUtility
    {
        /// <summary>The rect is centred on the transform's position, sized sizeDelta * lossyScale.</summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            if (rect == null) return false;
            // Pivot and rotation are ignored here, while Unity tests against the rect's actual
            // corners, which depend on both.
            Vector3 p = rect.position, s = rect.lossyScale;
            Vector2 size = rect.sizeDelta;
            return Math.Abs(screenPoint.x - p.x) <= Math.Abs(size.x * s.x) * 0.5f &&
                   Math.Abs(screenPoint.y - p.y) <= Math.Abs(size.y * s.y) * 0.5f;
        }
    }
}
