/// <summary>
/// WoodBubble.cs
/// 우드버블에 대한 내용을 관리한다.
/// </summary>
public class WoodBubble : BubbleDefinition
{
    /// <summary>
    /// Three variants in a fixed order.
    /// </summary>
    private string[] spriteNames = 
        { 
            "ball_wood01"
            , "ball_wood02"
            , "ball_wood03"
        };

    public override string[] GetSpriteNames()
    {
        return spriteNames;
    }
}
