// Stand-in for the 2D Toolkit's tk2dCamera; plain replacement: ScreenExtents comes from the Camera on the same GameObject.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
    // Width and height of what the orthographic camera shows, in world units.
    public Rect ScreenExtents
    {
        get
        {
            Camera cam = GetComponent<Camera>();
            float height = 2f * cam.orthographicSize;
            float width = height * cam.aspect;
            return new Rect { width = width, height = height };
        }
    }
}
