/// <summary>
/// Bubble and cover type indices. Covers (ICE, INVADER) index the BubbleDefinitions on the grid's
/// coverManager; the rest index those on its bubbleManager (2 NormalBubble, 3 RockBubble,
/// 5 BulbBubble, 6 RainbowBubble, 7 BombBubble). COLOR is another name for NORMAL.
/// </summary>
public enum BUBBLE_TYPE
{
    ICE = 0,
    INVADER = 1,
    NORMAL = 2,
    COLOR = 2,
    ROCK = 3,
    BULB = 5,
    RAINBOW = 6,
    BOMB = 7,
}

/// <summary>
/// Bubble colours; a colour index i is value i + 2, and the lowercased name gives the sprite
/// "bbl_" + name.
/// </summary>
public enum BUBBLE_COLOR
{
    RED = 2,
    YELLOW,
    MINT,
    BLUE,
    PURPLE,
    PINK,
    LIGHTGREEN,
    IVORY,
    ORANGE,
    DEEPGREEN,
}

public enum GRID_STATE
{
    EMPTY,
    STAY,
    SHOOT,
    MATCH,
    LINK,
    UNLINK,
}

public enum GAMESTATE
{
    PENDING,
    PLAY,
    PAUSE,
    CHANGE_BUBBLE,
    ATTACK,
    OVER,
}

/// <summary>
/// The item slots 0, 1, 2 follow SUPERGUIDE, RAINBOW, BOMB; the lowercased name is the wallet id.
/// </summary>
public enum BUBBLE_ITEM
{
    NONE,
    SUPERGUIDE,
    RAINBOW,
    BOMB,
}

public enum REWARD_ITEM_TYPE
{
    COIN,
    SUPERGUIDE,
    RAINBOW,
    BOMB,
    GIFTBOX,
}

public enum BOARD_SHAPE
{
    HEXAGON,
    TRIANGLE,
    STAR,
    CIRCLE,
    DIAMOND,
    PARALLELOGRAM,
    RECTANGLE,
}

public enum GRID_COVER_STATUS
{
    NORMAL = 0,
}

public enum ArrowDirection
{
    None,
    Up,
    Down,
    Left,
    Right,
    RightUp,
    RightDown,
}

/// <summary>
/// Once stops at the end, Loop starts over, PingPong turns back.
/// </summary>
public enum SplineWalkerMode
{
    Once,
    Loop,
    PingPong,
}
