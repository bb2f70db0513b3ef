/// <summary>
/// ClearCarrotBubble.cs
/// 당근뽑기에 대한 내용을 관리한다.
/// </summary>
public class ClearCarrotBubble : BubbleDefinition
{
    /// <summary>
    /// Only one sprite, so this type has no visual variants.
    /// </summary>
    private string[] spriteNames =
        { 
            "mission_carrot"
        };

    public override string[] GetSpriteNames()
    {
        return spriteNames;
    }
}
