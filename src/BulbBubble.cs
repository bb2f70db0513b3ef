/*
 * Defines the bulb bubble's seven color sprites and its 0.65 scale.
 */
using UnityEngine;

/// <summary>
/// BulbBubble.cs
/// 전구버블에 대한 내용을 관리한다.
/// </summary>
public class BulbBubble : BubbleDefinition
{
    /// <summary>
    /// Seven entries; Grid.CreateBubble turns a stored bulb color n &gt;= 1 into n - 1, so code 1
    /// gives index 0.
    /// </summary>
    private string[] spriteNames = 
        { 
            "ball_bulb_red"
            , "ball_bulb_yellow"
            , "ball_bulb_green"
            , "ball_bulb_blue"
            , "ball_bulb_violet"
            , "ball_bulb_pink"
            , "ball_bulb_orange"
        };

    public override string[] GetSpriteNames()
    {
        return spriteNames;
    }

    public override Vector3 GetScale()
    {
        return new Vector3(0.65f, 0.65f, 1f);
    }
}
