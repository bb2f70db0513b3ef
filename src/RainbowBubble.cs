/// <summary>
/// RainbowBubble.cs
/// 무지개버블에 대한 내용을 관리한다.
/// </summary>
public class RainbowBubble : BubbleDefinition
{
    private string[] spriteNames =
        { 
            "bbl_rainbow"
        };

    public override string[] GetSpriteNames()
    {
        return spriteNames;
    }
}
