/*
 * Defines the space blocker with one sprite at 1.2 scale; destroying it shows a pooled effect
 * under the bubble root, with no sound and no collection call.
 */
using UnityEngine;

/// <summary>
/// SpaceBubble.cs
/// 우주차버블에 대한 내용을 관리한다.
/// </summary>
public class SpaceBubble : BubbleDefinition
{
    private string[] spriteNames =
        { 
            "blocker_baby_debby"
        };

    public override string[] GetSpriteNames()
    {
        return spriteNames;
    }

    /// <summary>
    /// The z component stays 1, as in the other scale overrides.
    /// </summary>
    public override Vector3 GetScale()
    {
        return new Vector3(1.2f, 1.2f, 1f);
    }

    public override void Destroy(BUBBLE_TYPE hitType, Vector3 pos, int strength, int colorIndex)
    {
        // show effect
        ShowDestroyEffect(hitType, pos, strength, colorIndex);
    }

    public override void ShowDestroyEffect(BUBBLE_TYPE hitType, Vector3 pos, int strength, int colorIndex)
    {
        // show effect
        Effect effect = BMPool.GetItem<Effect>("Effect", GameUtils.GM.bubbleRoot.transform);

        effect.ShowEffectDebby(pos);
    }
}
