using UnityEngine;

namespace Models
{
    /// <summary> Canvas helpers. </summary>
    public static class CanvasExtensions
    {
        /// <summary> Position in the canvas (anchored position from its pivot) of a world point seen by the camera. </summary>
        public static Vector2 WorldToCanvas(this Canvas canvas, Vector3 worldPosition, Camera camera)
        {
            if (camera == null)
            {
                camera = Camera.main;
            }
            Vector3 viewportPosition = camera.WorldToViewportPoint(worldPosition);
            RectTransform canvasRect = canvas.GetComponent<RectTransform>();

            Vector2 size = canvasRect.sizeDelta;
            Vector2 pivot = canvasRect.pivot;
            return new Vector2(viewportPosition.x * size.x - size.x * pivot.x,
                               viewportPosition.y * size.y - size.y * pivot.y);
        }
    }
}
