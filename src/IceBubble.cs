/*
 * Defines the ice blocker: two sprites, and an ice count reported to the game manager both when
 * the block is popped and when it is dropped.
 */
using UnityEngine;

/// <summary>
/// IceBubble.cs
/// 얼음버블에 대한 내용을 관리한다.
/// </summary>
public class IceBubble : BubbleDefinition
{
    private string[] spriteNames =
        { 
            "blocker_ice_1"
            , "blocker_ice_2"
        };

    public override string[] GetSpriteNames()
    {
        return spriteNames;
    }

    public override void Destroy(BUBBLE_TYPE hitType, Vector3 pos, int strength, int colorIndex)
    {
        // Ice is collected for every hit type before the early return, so a non-normal hit counts
        // the ice but plays no sound and shows no effect.
        GameUtils.GM.CollectIce(pos, 1);

        if (hitType != BUBBLE_TYPE.NORMAL)
            return;

        if (strength == 1)
            BMSoundHelper.Play("bubble_ice02", false, 1f);
        else
            BMSoundHelper.Play("bubble_ice01", false, 1f);

        // show effect
        ShowDestroyEffect(hitType, pos, strength, colorIndex);
    }

    public override void Drop(UnityEngine.Vector3 pos, int strength, int colorIndex)
    {
        // A drop counts strength + 1, so a strength-1 block yields 2 ice when dropped but only 1
        // when popped.
        GameUtils.GM.CollectIce(pos, strength + 1);
    }

    public override void ShowDestroyEffect(BUBBLE_TYPE hitType, Vector3 pos, int strength, int colorIndex)
    {
        // show effect
        Effect effect = BMPool.GetItem<Effect>("Effect", GameUtils.GM.bubbleRoot.transform);

        effect.ShowEffectDestroyIceBubble(pos);
    }
}
