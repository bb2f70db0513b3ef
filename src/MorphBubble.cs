/*
 * Defines the morph bubble with a single sprite and a GetScale of (1, 1, 1).
 */
using UnityEngine;

/// <summary>
/// MorphBubble.cs
/// 변신버블에 대한 내용을 관리한다.
/// </summary>
public class MorphBubble : BubbleDefinition
{
    private string[] spriteNames = 
        { 
            "bbl_morph"
        };

    public override string[] GetSpriteNames()
    {
        return spriteNames;
    }

    public Vector3 GetScale()
    {
        return new Vector3(1f, 1f, 1f);
    }
}
