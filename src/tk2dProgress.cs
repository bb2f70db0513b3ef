using UnityEngine;

/// <summary>
/// A progress bar: Percent (0..100) sets the bar's share of its full width. A sliced sprite
/// changes its dimensions.x, any other sprite its scale.x. The full width is the one the bar has
/// when Percent is first set.
/// </summary>
public class tk2dProgress : MonoBehaviour
{
    public tk2dBaseSprite bar;

    float percent;
    float fullWidth = -1f;

    public float Percent
    {
        get { return percent; }
        set
        {
            percent = Mathf.Clamp(value, 0f, 100f);

            tk2dSlicedSprite sliced = bar as tk2dSlicedSprite;
            if (fullWidth < 0f)
            {
                fullWidth = sliced != null ? sliced.dimensions.x : bar.scale.x;
            }

            float width = fullWidth * percent / 100f;
            if (sliced != null)
            {
                sliced.dimensions = new Vector2(width, sliced.dimensions.y);
            }
            else
            {
                bar.scale = new Vector3(width, bar.scale.y, bar.scale.z);
            }
        }
    }
}
