using UnityEngine;

namespace PriveLio
{
    public static class BMTool
    {
        /// <summary>
        /// World length of a screen length for an orthographic camera: the screen height covers
        /// 2 * orthographicSize. For example 100 pixels on a 1136-pixel screen with size 5 give 0.88.
        /// </summary>
        public static float ConvertPixelToWorldLength(this Camera camera, int pixels)
        {
            return pixels * 2f * camera.orthographicSize / Screen.height;
        }
    }
}
