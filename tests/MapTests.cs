/*
 * Drives the game through GameRun text commands (wait, tap, key, show) and checks the planet map
 * and the level select in the dump that show returns. Progress is seeded by writing level and
 * planet records directly, each followed by SaveContext, before Play is tapped. Restart checks
 * that what was saved is still there in a new run. Coins are read from and granted through Wallet
 * under the item "coin".
 */
using Data;
using PriveLio;
using Xunit;

// The planet map and the level select, reached from the main screen's Play once planet 1 level 1 is cleared.
public class MapTests
{
    /// <summary>
    /// Path prefixes as they appear in show lines, e.g. "text " + Map +
    /// "Planet1/starForm/starCount: 20".
    /// </summary>
    const string Map = "PackageScene/banner/screen/scroll/content/";
    const string Page = "LevelScene/scroll/content/page/";

    /// <summary>
    /// Read through DataContainer on every use, so after Restart it gives whatever the container
    /// holds then.
    /// </summary>
    static Root Data
    {
        get { return DataContainer<Root>.Data; }
    }

    // Records a clear the way PlaySceneHandler.SaveData does: the level, then the next level or,
    // after the last one, the planet and the next planet.
    static void Clear(int planet, int level, int stars)
    {
        var p = Data.packages[planet - 1];
        var l = p.levels[level - 1];
        l.record.isLock = false;
        l.record.isClear = true;
        l.record.starCount = stars;
        l.SaveContext();
        // Levels are 1-based, so p.levels[level] is the next level. Clear(1, 2, s) unlocks level
        // 3. On the last level (20 of 20), the planet is marked clear and the next planet is
        // unlocked instead.
        if (level < p.levels.Length)
        {
            p.levels[level].record.isLock = false;
            p.levels[level].SaveContext();
            return;
        }
        p.record.isClear = true;
        p.SaveContext();
        if (planet < Data.packages.Length)
        {
            Data.packages[planet].record.isLock = false;
            Data.packages[planet].SaveContext();
        }
    }

    static void ClearPlanet(int planet, int stars)
    {
        // Every level gets the same star count, so planet 1's 20 levels at one star each give the
        // 20 stars asserted below.
        for (int l = 1; l <= Data.packages[planet - 1].levels.Length; l++)
            Clear(planet, l, stars);
    }

    static int Coins
    {
        get { return Wallet.GetItemCount("coin"); }
    }

    [Fact]
    public void PlayOpensTheMapWhichRevealsNewPlanetsAndGoesBack()
    {
        var run = new GameRun();
        run.Do("wait 3");
        ClearPlanet(1, 1);

        string map = run.Do("tap Play", "show");
        Assert.Contains("scene PackageScene", map);
        // 20 levels × 1 star gives 20 on both the planet badge and the top bar, and no coins have
        // been gained yet.
        Assert.Contains("text " + Map + "Planet1/starForm/starCount: 20", map);
        Assert.Contains("text TopOverlay/topUI/star/starCount: 20", map);
        Assert.Contains("text TopOverlay/topUI/Coin/coinCount: 0", map);
        // Right after arrival, planet 2 is still disabled under its cloud.
        Assert.Contains("button " + Map + "Planet2 (disabled)", map);
        Assert.Contains("text " + Map + "Planet2/cloud/text: Clouds", map);

        // Two seconds later, planet 2 is enabled, planet 3 stays disabled, and the reveal is
        // recorded in isSeeOpenAni.
        map = run.Do("wait 2", "show");
        Assert.Contains("text " + Map + "Planet2/starForm/starCount: 0", map);
        Assert.DoesNotContain("Planet2 (disabled)", map);
        Assert.Contains("button " + Map + "Planet3 (disabled)", map);
        Assert.True(Data.packages[1].record.isSeeOpenAni);

        // Exactly the 20 stars planet 2 asks for: it opens, its first level unlocked and saved.
        string levels = run.Do("tap Planet2", "wait 1", "show");
        Assert.Contains("scene LevelScene", levels);
        Assert.Contains("text LevelScene/title/titleText: " + Data.packages[1].display, levels);
        Assert.Contains("button " + Page + "Level1 [btn_now_lv", levels);
        // The first escape only closes this popup and leaves LevelScene; the next two step back to
        // PackageScene, then to MainScene.
        Assert.Contains("popup SevenDaysPopup", levels);
        Assert.Contains("scene LevelScene", run.Do("key escape", "wait 1", "show"));
        Assert.Contains("scene PackageScene", run.Do("key escape", "wait 1", "show"));
        Assert.Contains("scene MainScene", run.Do("key escape", "wait 1", "show"));

        // After Restart, the level unlock has persisted and Planet2 shows enabled. The Back
        // buttons walk the same path that escape did.
        run = run.Restart();
        Assert.False(Data.packages[1].levels[0].record.isLock);
        map = run.Do("wait 3", "tap Play", "show");
        Assert.Contains("button " + Map + "Planet2", map);
        Assert.DoesNotContain("Planet2 (disabled)", map);
        Assert.Contains("scene LevelScene", run.Do("tap Planet2", "wait 1", "show"));
        Assert.Contains("scene PackageScene", run.Do("tap Back", "wait 1", "show"));
        Assert.Contains("scene MainScene", run.Do("tap Back", "wait 1", "show"));
    }

    [Fact]
    public void LevelSelectShowsEachLevelsStateAndOpensUnlockedOnes()
    {
        var run = new GameRun();
        run.Do("wait 3");
        Clear(1, 1, 3);
        Clear(1, 2, 1);

        // The escape after entering dismisses the popup, so the page is shown with no popup.
        string page = run.Do("tap Play", "wait 3", "tap Planet1", "wait 1", "key escape", "wait 1", "show");
        Assert.Contains("scene LevelScene", page);
        Assert.DoesNotContain("popup", page);
        Assert.Contains("text LevelScene/title/titleText: Bunny Planet", page);
        // 1 + 2 stars from the two Clear calls give 4, out of 60 (20 levels × 3).
        Assert.Contains("text TopOverlay/topUI/star/starCount: 4/60", page);
        Assert.Contains("text " + Page + "Level20/num: 20", page);
        Assert.Contains("button " + Page + "Level1 [btn_clear_lv icn_star_lvscene icn_star_lvscene icn_star_lvscene]", page);
        Assert.Contains("button " + Page + "Level2 [btn_clear_lv icn_star_lvscene icn_empty_star_lvscene icn_empty_star_lvscene]", page);
        // Clearing level 2 unlocked level 3, which shows as the current level. Level 4 and later
        // stay locked, and Level20 also carries the hard icon.
        Assert.Contains("button " + Page + "Level3 [btn_now_lv icn_empty_star_lvscene", page);
        Assert.Contains("button " + Page + "Level4 (disabled) [btn_lock_lv]", page);
        Assert.Contains("button " + Page + "Level20 (disabled) [btn_lock_lv icn_hard_lv]", page);
        Assert.DoesNotContain("buttons/NextPage", page);   // one page: no page buttons
        Assert.DoesNotContain("buttons/PrevPage", page);

        Assert.Contains("button Level4 is disabled", run.Do("tap Level4"));
        Assert.Contains("scene PlayScene", run.Do("tap Level3", "wait 2", "show"));
        // Entering a level makes that exact Level object the game's current level.
        Assert.Same(Data.packages[0].levels[2], GameUtils.GM.CurrentLevel);
    }

    [Fact]
    public void ShortOfStarsTheCoinUnlockSpendsCoinsOrOpensTheStore()
    {
        var run = new GameRun();
        run.Do("wait 3");
        ClearPlanet(1, 1);
        ClearPlanet(2, 1);   // 23 stars, planet 3 asks for 30

        string popup = run.Do("tap Play", "wait 5", "tap Planet3", "wait 1", "show");
        Assert.Contains("popup NotEnoughStarPopup", popup);
        // The popup shows the shortfall: 30 asked for − 23 held = 7.
        Assert.Contains("requireStarCountText: 7", popup);
        Assert.Contains("UnlockNow/price: " + Data.packages[2].unLockCoinCount, popup);
        Assert.DoesNotContain("popup NotEnoughStarPopup", run.Do("tap Close", "wait 1", "show"));

        string store = run.Do("tap Planet3", "wait 1", "tap UnlockNow", "wait 1", "show");
        // With no coins, UnlockNow stacks the store on top of the star popup, and planet 3 stays
        // locked.
        Assert.Contains("popup NotEnoughStarPopup\npopup StorePopup", store);
        Assert.True(Data.packages[2].levels[0].record.isLock);

        // Planet 1's reward and the day's gift first, so that only the unlock moves the coins.
        run.Do("tap Close", "wait 1", "tap Close", "wait 1", "tap Planet1", "wait 1", "tap OK", "wait 1", "key escape", "wait 1");
        // Added after the other coin sources have paid out, so the difference measured below is
        // the unlock price alone.
        Wallet.Gain("coin", 200, "test");
        int coins = Coins;
        string levels = run.Do("tap Planet3", "wait 1", "tap UnlockNow", "wait 2", "show");
        Assert.Contains("scene LevelScene", levels);
        Assert.Contains("text LevelScene/title/titleText: " + Data.packages[2].display, levels);
        // Exactly unLockCoinCount is taken, and the same balance after Restart shows the spend and
        // the unlock were saved.
        Assert.Equal(coins - Data.packages[2].unLockCoinCount, Coins);
        run = run.Restart();
        Assert.False(Data.packages[2].levels[0].record.isLock);
        Assert.Equal(coins - Data.packages[2].unLockCoinCount, Coins);
    }

    [Fact]
    public void APlanetsRewardIsPaidOnce()
    {
        var run = new GameRun();
        run.Do("wait 3");
        ClearPlanet(1, 3);
        int reward = Data.packages[0].rewardCoin;

        string popup = run.Do("tap Play", "wait 3", "tap Planet1", "wait 1", "show");
        Assert.Contains("popup RewardPopup", popup);
        Assert.Contains("text RewardPopup/form/coinCount: " + reward + " coins", popup);
        // The balance equals the reward, so entering the cleared planet paid it into an empty
        // wallet.
        Assert.Equal(reward, Coins);
        Assert.Contains("popup SevenDaysPopup", run.Do("tap OK", "wait 1", "show"));
        // Taken once both popups have appeared; re-entering and Restart must leave it unchanged.
        int coins = Coins;
        Assert.Contains("scene PackageScene", run.Do("key escape", "wait 1", "show"));

        Assert.DoesNotContain("RewardPopup", run.Do("tap Planet1", "wait 1", "show"));
        run = run.Restart();
        string again = run.Do("wait 3", "tap Play", "wait 3", "tap Planet1", "wait 1", "show");
        Assert.Contains("scene LevelScene", again);
        Assert.DoesNotContain("RewardPopup", again);
        Assert.Equal(coins, Coins);
    }

    [Fact]
    public void TheLevelPageIsSavedAndRestored()
    {
        // Planet 3 holds 25 levels: two pages. Planets 1 and 2 cleared with two stars each give the 30 stars it asks for.
        var run = new GameRun();
        run.Do("wait 3");
        ClearPlanet(1, 2);
        ClearPlanet(2, 2);

        string first = run.Do("tap Play", "wait 5", "tap Planet3", "wait 1", "key escape", "wait 1", "show");
        Assert.Contains("text LevelScene/title/titleText: Candy Planet", first);
        Assert.DoesNotContain("popup", first);
        Assert.Contains("text " + Page + "Level20/num: 20", first);
        // The first page lists Levels 1 to 20 and offers only NextPage.
        Assert.Contains("button LevelScene/buttons/NextPage", first);
        Assert.DoesNotContain("PrevPage", first);

        string second = run.Do("tap NextPage", "wait 1", "show");
        // The second page reuses the slot objects Level1..Level5 for levels 21 to 25 and has no
        // sixth slot.
        Assert.Contains("text " + Page + "Level1/num: 21", second);
        Assert.Contains("text " + Page + "Level5/num: 25", second);
        Assert.DoesNotContain(Page + "Level6", second);
        Assert.Contains("button LevelScene/buttons/PrevPage", second);
        Assert.DoesNotContain("NextPage", second);
        // Turning the page stores it in the planet record, so after Restart the planet opens
        // straight on page 1.
        Assert.Equal(1, Data.packages[2].record.page);

        run = run.Restart();
        string restored = run.Do("wait 3", "tap Play", "wait 3", "tap Planet3", "wait 1", "show");
        Assert.DoesNotContain("popup", restored);
        Assert.Contains("text " + Page + "Level1/num: 21", restored);
        Assert.Contains("text " + Page + "Level1/num: 1", run.Do("tap PrevPage", "wait 1", "show"));
        // PrevPage stores page 0 again.
        Assert.Equal(0, Data.packages[2].record.page);
    }
}
