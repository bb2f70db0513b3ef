/// <summary>
/// RockBubble.cs
/// 돌버블에 대한 내용을 관리한다.
/// </summary>
public class RockBubble : BubbleDefinition
{
    private string[] spriteNames =
        { 
            "blocker_stone"
        };

    public override string[] GetSpriteNames()
    {
        return spriteNames;
    }

    /// <summary>
    /// Rocks are counted only through Drop, since this class does not override Destroy.
    /// </summary>
    public override void Drop(UnityEngine.Vector3 pos, int strength, int colorIndex)
    {
        GameUtils.GM.CollectRock(pos);
    }
}
