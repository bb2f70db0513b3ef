/*
 * Checks the level data format. One test round-trips a hand-built Root, with every field set,
 * through DataBuilder. The other reads Resources/Data.bytes directly and compares it with what
 * DataContainer serves once a GameRun exists.
 */
using System.IO;
using Data;
using Xunit;

public class DataTests
{
    [Fact]
    public void DataBuilderWritesAndReadsBackEveryField()
    {
        var root = new Root
        {
            packages = new[]
            {
                new Data.Package
                {
                    key = "p", num = 3, name = "n", display = "d", icon = "i", unLockStarCount = 4, unLockCoinCount = 5, rewardCoin = 6,
                    levels = new[]
                    {
                        new Data.Level
                        {
                            key = "l", num = 2, moveCount = 20, attackTurn = 3, attackBubbleCount = 2, bossAttackBubbleCount = 1,
                            scoreToStar1 = 10, scoreToStar2 = 20, scoreToStar3 = 30, colors = new[] { 2, 3 }, fixedShooters = new[] { 1, 0 },
                            isHarvestTheCarrot = true, isDefeatDebby = true, isCollectIce = true, numberOfIce = 7, isCollectBubble = true,
                            collectBubbles = new[] { 1, 0, 2 }, isCollectRock = true, numberOfRock = 8,
                            bubbles = new[] { new Data.Bubble { x = 8, y = 9, t = 2, c = 4, s = 1 } },
                            covers = new[] { new Data.Bubble { x = 7, y = 6, t = 0, c = 0, s = 2 } },
                        },
                    },
                },
            },
            achievements = new[] { new Achievement { key = "a", title = "t", successmethod = "m", successtarget = "g", successcount = 9, achievementkey = "k" } },
        };

        var stream = new MemoryStream();
        new DataBuilder().Serialize(stream, root);
        // Serialize leaves the MemoryStream at its end, so it must be rewound or Deserialize would
        // read nothing.
        stream.Position = 0;
        var back = (Root)new DataBuilder().Deserialize(stream, null, typeof(Root));

        // Comparing Newtonsoft dumps of both graphs checks every serialized field at once. The
        // next two asserts name two nested fields directly, so a failure there points at them.
        Assert.Equal(Newtonsoft.Json.JsonConvert.SerializeObject(root), Newtonsoft.Json.JsonConvert.SerializeObject(back));
        Assert.Equal(8, back.packages[0].levels[0].numberOfRock);
        Assert.Equal(2, back.packages[0].levels[0].covers[0].s);
    }

    [Fact]
    public void DataContainerServesThePackagesOfDataBytes()
    {
        // The instance is discarded; the test only needs it constructed before
        // DataContainer<Root>.Data is read.
        new GameRun();
        var stream = new MemoryStream(File.ReadAllBytes(Path.Combine(System.AppContext.BaseDirectory, "Resources", "Data.bytes")));
        var file = (Root)new DataBuilder().Deserialize(stream, null, typeof(Root));

        Root served = DataContainer<Root>.Data;
        // These counts are tied to the shipped Data.bytes: 5 packages, the first with 20 levels.
        Assert.Equal(5, served.packages.Length);
        Assert.Equal(20, served.packages[0].levels.Length);
        // Per package, only the key, the level count and the first level's moveCount are compared
        // with the file.
        for (int p = 0; p < file.packages.Length; p++)
        {
            Assert.Equal(file.packages[p].key, served.packages[p].key);
            Assert.Equal(file.packages[p].levels.Length, served.packages[p].levels.Length);
            Assert.Equal(file.packages[p].levels[0].moveCount, served.packages[p].levels[0].moveCount);
        }
    }
}
