/*
 * Static helpers that pick random points on a screen edge in viewport space (0 to 1) and convert
 * them to world space at a given depth. They also test whether a point is on screen and give the
 * world rectangle the view covers. Camera arguments default to Camera.main.
 */
using UnityEngine;

public class ScreenTool : MonoBehaviour
{
    public enum Border { Up, Right, Bottom, Left }

    /// <summary>
    /// 获取屏幕边缘Viewport坐标（0~1），offset=0贴边，offset>0屏幕外
    /// </summary>
    public static Vector3 GetViewPointOnBorder(float offset = 0f)
    {
        // The int overload of Random.Range excludes 4, so each of the four sides is picked with
        // equal chance.
        return GetViewPointOnBorder((Border)Random.Range(0, 4), offset);
    }

    /// <summary>
    /// 获取指定方向屏幕边缘Viewport坐标（0~1），offset=0贴边，offset>0屏幕外，offset<0屏幕内
    /// </summary>
    public static Vector3 GetViewPointOnBorder(Border border, float offset = 0f)
    {
        // A positive offset moves the point away from the screen: Right with offset 0.1 gives x =
        // 1.1, and Bottom gives y = -0.1. The other coordinate is random in 0 to 1.
        return border switch
        {
            Border.Up => new Vector3(Random.value, 1f + offset, 0),
            Border.Right => new Vector3(1f + offset, Random.value, 0),
            Border.Bottom => new Vector3(Random.value, 0f - offset, 0),
            Border.Left => new Vector3(0f - offset, Random.value, 0),
            _ => new Vector3(Random.value, 1f + offset, 0),
        };
    }

    /// <summary>
    /// 获取屏幕边缘世界坐标点（offset为负数时位置进入屏幕，为正数时位置处于屏幕外）
    /// </summary>
    public static Vector3 GetWorldPointOnBorder(float offset = 0f, float zDepth = 10f, Camera camera = null)
    {
        if (camera is null) camera = Camera.main;
        var viewPoint = GetViewPointOnBorder(offset);
        return camera.ViewportToWorldPoint(new Vector3(viewPoint.x, viewPoint.y, zDepth));
    }

    /// <summary>
    /// 获取指定方向屏幕边缘世界坐标点（offset为负数时位置进入屏幕，为正数时位置处于屏幕外）
    /// </summary>
    public static Vector3 GetWorldPointOnBorder(Border border, float offset = 0f, float zDepth = 10f, Camera camera = null)
    {
        if (camera is null) camera = Camera.main;
        var viewPoint = GetViewPointOnBorder(border, offset);
        return camera.ViewportToWorldPoint(new Vector3(viewPoint.x, viewPoint.y, zDepth));
    }

    /// <summary>
    /// 判断 Viewport 坐标是否在屏幕外
    /// </summary>
    public static bool IsOutsideViewport(Vector3 viewportPoint, float margin = 0f)
    {
        // The margin widens the accepted range on every side: with margin 0.1, x = 1.05 still
        // counts as inside.
        return viewportPoint.x < -margin || viewportPoint.x > 1f + margin ||
               viewportPoint.y < -margin || viewportPoint.y > 1f + margin;
    }

    /// <summary>
    /// 判断世界坐标是否在屏幕可见范围内
    /// </summary>
    public static bool IsInsideScreen(Vector3 worldPoint, Camera camera = null)
    {
        if (camera is null) camera = Camera.main;
        var viewPoint = camera.WorldToViewportPoint(worldPoint);
        return !IsOutsideViewport(viewPoint);
    }

    /// <summary>
    /// zDepth is the distance in front of the camera. The rectangle spans the viewport corners at
    /// that depth, in world x and y.
    /// </summary>
    public static Rect GetScreenBorderWorldRect(Camera camera = null, float zDepth = 10f)
    {
        if (camera is null) camera = Camera.main;
        var min = camera.ViewportToWorldPoint(new Vector3(0f, 0f, zDepth));
        var max = camera.ViewportToWorldPoint(new Vector3(1f, 1f, zDepth));
        return new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
    }
}
