/*
 * Defines the normal colored bubble: ten color sprites, and a pop or drop that reports its color
 * index to the game manager's bubble collection. A pop also shows an effect chosen by the type of
 * the hit.
 */
using UnityEngine;

/// <summary>
/// NormalBubble.cs
/// 일반버블에 대한 내용을 관리한다.
/// </summary>
public class NormalBubble : BubbleDefinition
{
    /// <summary>
    /// Ten entries; Grid.CreateBubble turns a stored normal color n &gt;= 2 into n - 2, so 2 gives
    /// index 0.
    /// </summary>
    private string[] spriteNames = 
        { 
            "bbl_red"
            , "bbl_yellow"
            , "bbl_mint"
            , "bbl_blue"
            , "bbl_purple"
            , "bbl_pink"
            , "bbl_lightgreen"
            , "bbl_ivory"
            , "bbl_orange"
            , "bbl_deepgreen"
        };

    public override string[] GetSpriteNames()
    {
        return spriteNames;
    }

    public override void Destroy(BUBBLE_TYPE hitType, Vector3 pos, int strength, int colorIndex)
    {
        GameUtils.GM.CollectBubble(pos, colorIndex);
        ShowDestroyEffect(hitType, pos, strength, colorIndex);
    }

    /// <summary>
    /// A drop collects the bubble but shows no effect, unlike Destroy.
    /// </summary>
    public override void Drop(Vector3 pos, int strength, int colorIndex)
    {
        GameUtils.GM.CollectBubble(pos, colorIndex);
    }

    public override void ShowDestroyEffect(BUBBLE_TYPE hitType, UnityEngine.Vector3 pos, int strength, int colorIndex)
    {
        Effect effect = BMPool.GetItem<Effect>("Effect", GameUtils.GM.bubbleRoot.transform);
        // A bomb hit gets the bomb-pop effect, and every other hit type gets the effect for the
        // bubble's color.
        if (hitType == BUBBLE_TYPE.BOMB)
            effect.ShowDestroyBubbleBomb(pos);
        else
            effect.ShowEffectDestroyNormalBubble(pos, colorIndex);
    }
}
