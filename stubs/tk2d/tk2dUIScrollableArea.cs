// Stand-in for the 2D Toolkit's tk2dUIScrollableArea; plain replacement: no swiping, Value moves contentContainer
// along the scroll axis by Value * (ContentLength - VisibleAreaLength) (Y: up, X: left, as tk2d does).
using UnityEngine;

/// <summary>
/// Value is clamped to 0..1, and only a change moves contentContainer and sends the scroll message.
/// Setting either length moves the content without sending it.
/// </summary>
public class tk2dUIScrollableArea : MonoBehaviour
{
    public enum Axes { XAxis, YAxis }

    public Axes scrollAxes = Axes.YAxis;
    public GameObject contentContainer;
    public GameObject sendMessageTarget;
    public string SendMessageOnScrollMethodName = "";

    float contentLength = 1f, visibleAreaLength = 1f, percent;

    public float ContentLength { get { return contentLength; } set { contentLength = value; UpdateContentPosition(); } }
    public float VisibleAreaLength { get { return visibleAreaLength; } set { visibleAreaLength = value; UpdateContentPosition(); } }

    public float Value
    {
        get { return percent; }
        set
        {
            value = Mathf.Clamp01(value);
            if (value == percent)
                return;
            percent = value;
            UpdateContentPosition();
            if (sendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnScrollMethodName))
                sendMessageTarget.SendMessage(SendMessageOnScrollMethodName, this, SendMessageOptions.DontRequireReceiver);
        }
    }

    void UpdateContentPosition()
    {
        if (contentContainer == null)
            return;
        float offset = percent * Mathf.Max(0f, contentLength - visibleAreaLength);
        Vector3 pos = contentContainer.transform.localPosition;
        if (scrollAxes == Axes.XAxis)
            pos.x = -offset;
        else
            pos.y = offset;
        contentContainer.transform.localPosition = pos;
    }
}
