// Stand-in for the 2D Toolkit's tk2dCamera; plain replacement: ScreenExtents comes from the Camera on the same GameObject.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
    // World-size rectangle the orthographic camera shows, centred on 0.
    public Rect ScreenExtents
    {
        get
        {
            Camera cam = GetComponent<Camera>();
            float height = 2f * cam.orthographicSize;
            float width = height * cam.aspect;
            return new Rect(-width * 0.5f, -height * 0.5f, width, height);
        }
    }
}
