/// <summary>
/// ClearBossBubble.cs
/// 보스클리어에 대한 내용을 관리한다.
/// </summary>
public class ClearBossBubble : BubbleDefinition
{
    /// <summary>
    /// Only one sprite, so this type has no visual variants.
    /// </summary>
    private string[] spriteNames =
        { 
            "icon_baby"
        };

    public override string[] GetSpriteNames()
    {
        return spriteNames;
    }
}
