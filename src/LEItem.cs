using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A level-editor palette entry: a bubble (Index = bubble kind, Color, Strength) or a cover
/// (Index = cover kind, Strength), drawn by icon. Clicking it makes it the current tool.
/// </summary>
public class LEItem : MonoBehaviour
{
    public enum TYPE
    {
        BUBBLE,
        COVER,
    }

    public TYPE type;
    public int index;
    public int color = -1;
    public int strength = -1;
    public Image icon;

    public int Type { get { return (int)type; } }
    public int Index { get { return index; } }
    public int Color { get { return color; } }
    public int Strength { get { return strength; } }
    public Image Icon { get { return icon; } }

    public void OnClick()
    {
        LEHelper.CurrentItem = this;
    }
}
