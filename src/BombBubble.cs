/*
 * Defines the bomb item bubble: one sprite, a 0.6 scale, and a destroy step that plays the bomb
 * sound and then shows an explosion effect. The effect comes from the pool and is parented under
 * the game manager's bubble root.
 */
using UnityEngine;

/// <summary>
/// BombBubble.cs
/// 폭탄버블에 대한 내용을 관리한다.
/// </summary>
public class BombBubble : BubbleDefinition
{
    private string[] spriteNames = 
        { 
            "item_bomb"
        };

    public override string[] GetSpriteNames()
    {
        return spriteNames;
    }

    public override Vector3 GetScale()
    {
        return new Vector3(0.6f, 0.6f, 1f);
    }

    public override void Destroy(BUBBLE_TYPE hitType, Vector3 pos, int strength, int colorIndex)
    {
        BMSoundHelper.Play("item_useBomb", false, 1f);

        // show effect
        ShowDestroyEffect(hitType, pos, strength, colorIndex);
    }

    /// <summary>
    /// Kept apart from Destroy so the explosion can be shown without the sound, as
    /// Grid.DestroyGridByWall does when it calls this directly.
    /// </summary>
    public override void ShowDestroyEffect(BUBBLE_TYPE hitType, Vector3 pos, int strength, int colorIndex)
    {
        // show effect
        Effect effect = BMPool.GetItem<Effect>("Effect", GameUtils.GM.bubbleRoot.transform);
        effect.ShowBombExplosion(pos);
    }
}
