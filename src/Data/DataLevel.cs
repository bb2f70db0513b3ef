namespace Data
{
    /// <summary>
    /// One level. Colours are colour indices (0 red .. 9 deep green); collectBubbles holds a target
    /// per colour index. Bubble positions are on the 17x17 level board, (8,8) being the centre.
    /// </summary>
    public class Level : DataContext<LevelRecord>
    {
        public int num;
        public int moveCount;
        public int attackTurn;
        public int attackBubbleCount;
        public int bossAttackBubbleCount;
        public int scoreToStar1;
        public int scoreToStar2;
        public int scoreToStar3;
        public int[] colors;
        public int[] fixedShooters;
        public bool isHarvestTheCarrot;
        public bool isDefeatDebby;
        public bool isCollectIce;
        public int numberOfIce;
        public bool isCollectBubble;
        public int[] collectBubbles;
        public bool isCollectRock;
        public int numberOfRock;
        public Bubble[] bubbles;
        public Bubble[] covers;
    }

    public class LevelRecord
    {
        public bool isLock = true;
        public bool isClear;
        public int starCount;
        public int bestScore;
    }

    /// <summary>
    /// A bubble or cover cell: position x, y, type t, colour code c and strength s.
    /// </summary>
    public class Bubble
    {
        public int x;
        public int y;
        public int t;
        public int c;
        public int s;
    }
}
