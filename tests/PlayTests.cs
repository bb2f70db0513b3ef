using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Data;
using PriveLio;
using UnityEngine;
using Xunit;

public class PlayTests
{
    static Root Data => DataContainer<Root>.Data;
    static GameManager GM => GameUtils.GM;

    // Opens planet p's level l as the level select does and closes the level's tutorial message.
    static GameRun Open(int p, int l, System.Action setUp = null)
    {
        var run = new GameRun();
        run.Do("wait 3");
        setUp?.Invoke();
        Data.currentPackage = Data.packages[p];
        global::Scene.ChangeTo("PlayScene", Data.packages[p].levels[l]);
        run.Do("wait 3", "tap OK", "wait 0.5");
        return run;
    }

    // The first level from the main screen, past its how-to-play popup.
    static GameRun FirstLevel()
    {
        var run = new GameRun();
        run.Do("wait 3", "tap Play", "wait 5", "tap Close", "wait 1");
        return run;
    }

    static Vector3 Cell(int x, int y) => GM.grid.transform.TransformPoint(Coordinate.PuzzleToWorld(x, y));

    static Bubble At(int x, int y) => GM.grid.GetBubble(x, y);

    static string Aim(int x, int y) => string.Format(CultureInfo.InvariantCulture, "shoot {0} {1}", Cell(x, y).x, Cell(x, y).y);

    // Empties the board but the centre's cells and lays colour bubbles (colour index) on the given cells.
    static void Lay(params (int x, int y, int colour)[] cells)
    {
        foreach (var g in GM.grid.Grid)
            if (!g.IsClearBubble)
                g.ResetGrid();
        foreach (var (x, y, c) in cells)
            GM.grid.Get(x, y).CreateBubble(new Data.Bubble { t = (int)BUBBLE_TYPE.NORMAL, c = c + 2 }, null, 0);
    }

    [Fact]
    public void PlayShowsTheBoardParksPopsScoresTurnsAndSwaps()
    {
        var run = FirstLevel();
        string board = run.Do("board");
        Assert.Contains("row 12: R R C M M", board);
        Assert.Contains("shooter R next R", board);
        Assert.Contains("centre (12,12) at 0 0.54 turned 0,", board);
        Assert.Contains("score 0\nmoves 25\nstars 0\ntarget bbl_red 6", board);

        // A red shot parks next to the mint it hits; the move is spent, the cluster turns.
        board = run.Do(Aim(14, 14), "wait 2", "board");
        Assert.Contains("row 13:  R Y Y M R", board);
        Assert.Contains("moves 24", board);
        Assert.DoesNotContain("turned 0,", board);

        // Swap; the yellow shot pops the yellow group (a target: ten times the score), each gain floating where it was made.
        Assert.Contains("shooter Y next R", run.Do("tap OK", "tap ChangeBubble", "wait 1", "board"));
        var yellows = new[] { (11, 13), (12, 13), (11, 14), (12, 14), (13, 14) }.Select(c => Cell(c.Item1, c.Item2)).ToList();
        run.Do(Aim(12, 14), "wait 0.35");
        var points = BMPool.GetUsingItems("ScorePoint").Select(o => o.GetComponent<ScorePoint>()).ToList();
        Assert.Contains(points, s => s.text.text == "200" && yellows.Any(y => Vector3.Distance(y, s.transform.position) < 0.1f));
        board = run.Do("wait 2", "board");
        Assert.Contains("row 13:  R . . M R", board);
        Assert.DoesNotContain("row 14", board);
        Assert.Contains("score 1100", board);
        Assert.Contains("moves 23", board);
    }

    [Fact]
    public void ClearShowsTheRibbonThenThePopupPaysNewStarsAndUnlocksTheNextLevel()
    {
        var run = FirstLevel();
        // The first red shot pops the red group and shows the first shot's tutorial message; after its OK, the
        // yellow shot pops the yellow group: both targets met clear the level; the 23 moves left pay 500 each.
        Assert.Contains("popup TutorialPopup", run.Do(Aim(10, 12), "wait 2", "show"));
        Assert.DoesNotContain("popup", run.Do("tap OK", "tap ChangeBubble", "wait 1", "show"));
        Assert.Contains("popup ClearRibbonPopup", run.Do(Aim(12, 14), "wait 5", "show"));
        string screen = run.Do("wait 5", "show", "board");
        Assert.Contains("popup ClearPopup", screen);
        Assert.Contains("stageText: Level 1", screen);
        Assert.Contains("scoreText: 15,200", screen);
        Assert.Equal(3, screen.Split("/label: star").Length - 1);
        Assert.Contains("badgeHighScore/label: Best score!", screen);
        Assert.Contains("rewardCoinText: x 10", screen);
        Assert.Contains("stars 3\ntarget bbl_red done", screen);
        Assert.Equal(10, Wallet.GetItemCount("coin"));
        Assert.False(Data.packages[0].levels[1].record.isLock);

        // Retry: no coins for stars already won, no badge for the same score.
        run.Do("tap Retry", "wait 5", "tap Close", "wait 1");
        Assert.Contains("moves 25", run.Do("board"));
        run.Do(Aim(10, 12), "wait 2", "tap OK", "tap ChangeBubble", "wait 1");
        screen = run.Do(Aim(12, 14), "wait 8", "show");
        Assert.Contains("popup ClearPopup", screen);
        Assert.DoesNotContain("Best score!", screen);
        Assert.Equal(10, Wallet.GetItemCount("coin"));
        run.Do("tap Next", "wait 1");
        Assert.Same(Data.packages[0].levels[1], GM.CurrentLevel);

        run.Restart();
        var level = Data.packages[0].levels[0].record;
        Assert.True(level.isClear && level.starCount == 3 && level.bestScore == 15200);
        Assert.False(Data.packages[0].levels[1].record.isLock);
        Assert.Equal(10, Wallet.GetItemCount("coin"));
    }

    [Fact]
    public void OutOfMovesOffersTenMoreForCoinsElseFails()
    {
        var run = FirstLevel();
        GM.MoveCount = 1;
        string screen = run.Do(Aim(14, 14), "wait 1", "show");
        Assert.Contains("popup ContinuePopup", screen);
        Assert.Contains("timerText: 10", screen);
        Assert.Contains("timerText: 7", run.Do("wait 3", "show"));
        Assert.Contains("popup StorePopup", run.Do("tap Continue", "show"));
        run.Do("tap Close");
        Wallet.Gain("coin", 30, "test");
        Assert.Contains("moves 10", run.Do("tap Continue", "wait 2", "board"));
        Assert.Equal(5, Wallet.GetItemCount("coin"));
        Assert.Equal(GAMESTATE.PLAY, GM.State);

        GM.MoveCount = 1;
        Assert.Contains("popup FailPopup\n", run.Do(Aim(14, 14), "wait 1", "tap Close", "wait 1", "show"));
        Assert.Contains("moves 25", run.Do("tap Retry", "wait 1", "board"));
        GM.MoveCount = 1;
        screen = run.Do("wait 5", "tap Close", "wait 1", Aim(14, 14), "wait 1", "tap Close", "wait 1", "tap Close", "wait 1", "show");
        Assert.Contains("scene LevelScene", screen);
    }

    [Fact]
    public void ItemsUnlockOnTheirLevelsAndAHeldOneChangesTheNextShot()
    {
        var run = Open(0, 9);
        Assert.Contains("Rainbow [icon_lock]", run.Do("show"));
        Assert.Contains("title: Super guide", run.Do("tap SuperGuide", "show"));
        Assert.Contains("popup StorePopup", run.Do("tap Item1", "show"));
        run.Do("tap Close", "wait 1");
        Wallet.Gain("coin", 100, "test");
        run.Do("tap Item1", "wait 2");
        Assert.Equal(30, Wallet.GetItemCount("coin"));
        Assert.True(GM.drawLine.isSuperGuideMode);
        run.Do(Aim(12, 16), "wait 2");
        Assert.Equal(0, Wallet.GetItemCount("superguide"));
        run = run.Restart();
        Assert.True(Data.tutorialdata.record.isUnlockSuperGuide && !Data.tutorialdata.record.isUnlockRainbow);

        run = Open(0, 11);
        Wallet.Gain("coin", 160, "test");
        run.Do("tap Bomb", "tap Item3", "wait 2");
        Assert.True(Wallet.GetItemCount("bomb") == 3 && Wallet.GetItemCount("coin") == 0);
        Assert.Equal((int)BUBBLE_TYPE.BOMB, GM.shooter.typeIndex);
        // The bomb parks at (12,16) and clears two rings around it, whatever their colours.
        run.Do("shoot 0 0.5", "wait 2");
        foreach (var (x, y) in new[] { (11, 14), (12, 14), (13, 14), (10, 15), (11, 15), (12, 15), (13, 15) })
            Assert.Null(At(x, y));
        Assert.NotNull(At(10, 14));
        Assert.NotNull(At(14, 14));
        Assert.Equal(2, Wallet.GetItemCount("bomb"));
    }

    [Fact]
    public void AHeldRainbowIsTheNextShotPopsAnyColourAndLeavesTheWallet()
    {
        var run = Open(0, 10);
        Wallet.Gain("rainbow", 1, "test");
        int s = GM.shooter.colorIndex, o = (s + 1) % 4;
        Lay((11, 13, o), (12, 13, o));
        Assert.Contains("shooter W", run.Do("tap Rainbow", "board"));
        // The rainbow parks at (12,14) under a pair of another colour and pops it.
        run.Do("shoot 0 0.5", "wait 2");
        Assert.Null(At(11, 13));
        Assert.Null(At(12, 13));
        Assert.Equal(0, Wallet.GetItemCount("rainbow"));
        Assert.Equal((int)BUBBLE_TYPE.NORMAL, GM.shooter.typeIndex);
    }

    [Fact]
    public void AMatchPopsTheGroupDropsTheCutChainAndOnlyHitsACover()
    {
        var run = Open(1, 0);
        int s = GM.shooter.colorIndex, o = (s + 1) % 4;
        // The shot parks at (12,14) under a pair of its colour that alone holds (11,14) and (10,15);
        // the covered one of its colour at (13,13) holds on through (13,12).
        Lay((11, 13, s), (12, 13, s), (11, 14, o), (10, 15, o), (13, 13, s), (13, 12, o));
        GM.grid.Get(13, 13).CreateCover(new Data.Bubble { t = (int)BUBBLE_TYPE.ICE, s = 1 });
        run.Do("shoot 0 0.5", "wait 2");
        foreach (var (x, y) in new[] { (11, 13), (12, 13), (12, 14), (11, 14), (10, 15) })
            Assert.Null(At(x, y));
        Assert.Equal(s, At(13, 13).colorIndex);
        Assert.Equal(0, GM.grid.Get(13, 13).GetCover().strength);
        Assert.NotNull(At(13, 12));
        Assert.Equal(1, GM.IceCount);
        // 10 for the ring hit at combo 1, then combo 2: 2 x 10 x 2, the ice 100 x 2, the two drops 2 x 20 x 2.
        Assert.Equal(330, GM.Score);
        Assert.Equal(2, GM.ComboCount);

        // No match sets the combo back to 1; it multiplies a gain at most 6 times.
        run.Do(Aim(13, 12), "wait 2");
        Assert.Equal(1, GM.ComboCount);
        int score = GM.Score;
        GM.ComboCount = 9;
        GM.IncreaseScore(10, Cell(5, 5));
        Assert.Equal(score + 60, GM.Score);
    }

    [Fact]
    public void FourColourTargetsAndAnIceGoalStillGetTheirSlotsLaidOutAndLettered()
    {
        // Planet 2 level 2 (ice and collect) asking for four colours: no slot is left for the ice.
        var run = Open(1, 1, () =>
        {
            Data.packages[1].levels[1].collectBubbles = new[] { 3, 3, 3, 3, 0, 0, 0, 0, 0, 0 };
            Data.options.record.isBlindMode = true;
        });
        var slots = UnityEngine.Object.FindObjectOfType<PlaySceneHandler>().mission.multiTargets;
        Assert.Equal(4, slots.Select(t => t.transform.localPosition.x).Distinct().Count());
        Assert.Contains("Mission/Target4/BlindText: D", run.Do("show"));
    }

    [Fact]
    public void OnAnAttackLevelTheWarningComesAShotEarlyAndTheAttackBubblesFlyInOnTheAttackTurn()
    {
        // Planet 1 level 18 sends two attack bubbles every third move.
        var run = Open(0, 17);
        Assert.DoesNotContain("warning", run.Do("shoot 3 5", "wait 2", "board"));
        Assert.Contains("warning: attack bubbles fly in after the next shot", run.Do("shoot 3 5", "wait 2", "board"));
        run.Do("shoot 3 5", "wait 0.4");
        var attacks = BMPool.GetUsingItems("Bubble").Where(b => b.activeSelf && b.name == "Attack").Select(b => b.GetComponent<Bubble>()).ToList();
        Assert.Equal(2, attacks.Count);
        Assert.DoesNotContain("warning", run.Do("wait 2", "board"));
        Assert.All(attacks, a => Assert.Contains(GM.grid.Grid.Cast<Grid>(), g => g.GetBubble() == a));
    }

    [Fact]
    public void MorphBubblesTakeANewColourAndBulbsSwitchOnAQuietTurn()
    {
        // Planet 1 level 16: a morph at (13,10), a bulb at (10,9); no attacks.
        var run = Open(0, 15);
        Bubble bulb = At(10, 9);
        Assert.True(GM.grid.Get(13, 10).HasMorph() && bulb.bulbOn);
        At(13, 10).colorIndex = 9;   // a colour the level does not use
        // The shot parks under the blues on the right and pops nothing.
        string board = run.Do(Aim(14, 14), "wait 2", "board");
        Assert.Contains("score 0\n", board);
        Assert.Contains(At(13, 10).colorIndex, GM.CurrentLevel.colors);
        Assert.False(bulb.bulbOn || bulb.collider.enabled);
        Assert.Contains("Q", board);
    }

    [Fact]
    public void ShootersTakeTheFixedColoursFirstThenNoColourAFourthTimeRunning()
    {
        var run = FirstLevel();
        var seen = new List<string> { run.Do("board") };
        for (int i = 0; i < 3; i++)
            seen.Add(run.Do(Aim(14, 14), "wait 2", "tap OK", "board"));
        Assert.Contains("shooter R next R", seen[0]);
        Assert.Contains("shooter R next Y", seen[1]);
        Assert.Contains("shooter Y next R", seen[2]);
        Assert.Contains("shooter R next M", seen[3]);

        // Planet 1 level 5 asks for mint (2) alone, so a lone mint on the board is the only colour left.
        run = Open(0, 4);
        foreach (var only in new[] { false, true })
        {
            Lay(only ? new[] { (11, 13, 2) } : new[] { (11, 13, 0), (12, 13, 1) });
            var colours = new List<int>();
            for (int i = 0; i < 30; i++)
            {
                GM.AddMove(0);
                run.Do("wait 0.1");
                colours.Add(GM.shooter.colorIndex);
                colours.Add(GM.nextShooter.colorIndex);
            }
            if (only)
                Assert.All(colours, c => Assert.Equal(2, c));
            else
                Assert.DoesNotContain(Enumerable.Range(0, colours.Count - 3), i => colours.Skip(i).Take(4).Distinct().Count() == 1);
        }
    }

    [Fact]
    public void ALowClearOfAPlanetsLastLevelGetsOneStarAndOpensTheNextPlanet()
    {
        var run = Open(0, 19);
        Lay((11, 14, GM.shooter.colorIndex), (13, 14, GM.shooter.colorIndex));
        GM.MoveCount = 1;
        // 50 for the pop and 500 for Debby: under 1000, the one-star line the score is raised to.
        string screen = run.Do("shoot 0 0.5", "wait 8", "show");
        Assert.Contains("clearText: You beat Debby!", screen);
        Assert.Contains("scoreText: 1,000", screen);
        Assert.Equal(1, screen.Split("/label: star").Length - 1);
        Assert.Equal(1, Data.packages[0].levels[19].record.starCount);
        Assert.Equal(2, Wallet.GetItemCount("coin"));
        Assert.True(Data.packages[0].record.isClear);
        Assert.False(Data.packages[1].record.isLock);
        Assert.Contains("scene LevelScene", run.Do("tap Close", "wait 1", "show"));
    }

    // Each goal clears the level on the last move only once it is met; one short, the last move fails.
    [Theory]
    [InlineData(0, 7, true)] [InlineData(0, 7, false)] [InlineData(1, 0, true)] [InlineData(1, 0, false)] // collect, ice
    [InlineData(3, 0, true)] [InlineData(3, 0, false)] [InlineData(0, 19, true)] [InlineData(0, 19, false)] // rock, Debby
    [InlineData(0, 5, true)] [InlineData(0, 5, false)] // carrot
    public void EachGoalClearsWhenMetElseTheLastMoveFails(int p, int l, bool met)
    {
        var run = Open(p, l);
        var level = GM.CurrentLevel;
        int s = GM.shooter.colorIndex;
        // The shot pops a pair of its colour under the centre and leaves no bubble.
        if (GM.grid.Get(12, 13).IsClearBubble)
            Lay((11, 14, s), (13, 14, s));
        else
            Lay((11, 13, s), (12, 13, s));
        // Counted goals are filled to their target (the pop adds 3 of its colour), one short if not met.
        int shortBy = met ? 0 : 1;
        for (int c = 0; c < 10; c++)
            if (level.collectBubbles[c] > 0)
            {
                for (int n = level.collectBubbles[c] - (c == s ? 3 : 0) - shortBy; n > 0; n--)
                    GM.CollectBubble(Vector3.zero, c);
                shortBy = 0;
            }
        GM.CollectIce(Vector3.zero, level.numberOfIce - (met ? 0 : 1));
        for (int n = level.numberOfRock - (met ? 0 : 1); n > 0; n--)
            GM.CollectRock(Vector3.zero);
        if (!met && (level.isDefeatDebby || level.isHarvestTheCarrot))
            GM.grid.Get(12, 10).CreateBubble(new Data.Bubble { t = (int)BUBBLE_TYPE.NORMAL, c = (s + 1) % 3 + 2 }, null, 0);
        GM.MoveCount = 1;
        string screen = run.Do("shoot 0 0.5", "wait 4", "show");
        Assert.Contains(met ? "popup ClearRibbonPopup" : "popup ContinuePopup", screen);
    }
}
