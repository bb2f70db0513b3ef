/// <summary>
/// ClearBubble.cs
/// 나사돌리기에 대한 내용을 관리한다.
/// </summary>
public class ClearBubble : BubbleDefinition
{
    /// <summary>
    /// Only one sprite, so this type has no visual variants.
    /// </summary>
    private string[] spriteNames =
        { 
            "center_screw"
        };

    public override string[] GetSpriteNames()
    {
        return spriteNames;
    }
}
