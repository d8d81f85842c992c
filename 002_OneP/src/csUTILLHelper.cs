using UnityEngine;

/// <summary>
/// Conversions between world points and the screen-sized UI canvas.
/// </summary>
public class csUTILLHelper
{
    /// <summary>
    /// Anchored position on the canvas (origin at its centre) of a world point seen by the camera.
    /// </summary>
    public static Vector2 WorldToCanvasPosition(RectTransform _canvas, Camera _camera, Vector3 _worldPos)
    {
        Vector3 tScreen = _camera.WorldToScreenPoint(_worldPos);
        return new Vector2(tScreen.x - Screen.width * 0.5f, tScreen.y - Screen.height * 0.5f);
    }

    /// <summary>
    /// World position under a screen point.
    /// </summary>
    public static Vector3 CanasToWorldPosition(RectTransform _canvas, Camera _camera, Vector3 _screenPos)
    {
        return _camera.ScreenToWorldPoint(_screenPos);
    }
}
