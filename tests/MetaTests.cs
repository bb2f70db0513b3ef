/*
 * Drives a GameRun through text commands (tap, wait, show, key, pause, shoot) and checks the meta
 * screens two ways: by matching the text that "show" prints, and by reading static game state
 * (Data, Wallet, Scene, Alarm, BMSoundHelper). Helpers edit saved records directly and call
 * SaveContext, so a later Restart reads the edits back while a new GameRun starts from fresh data.
 * Each test builds its own run first and only then touches Data, because the data exists only once
 * a run has booted.
 */
using System;
using System.IO;
using System.Linq;
using Data;
using PriveLio;
using UnityEngine;
using Xunit;

/// <summary>Store, menu, tutorials, daily reward, notifications, progress and the popup queue.</summary>
public class MetaTests
{
    /// <summary>
    /// Read anew on every use, so after Restart or a new GameRun it returns the data that run
    /// loaded.
    /// </summary>
    static Root Data => DataContainer<Root>.Data;

    /// <summary>
    /// Returns the first active object of type T, or null when there is none.
    /// </summary>
    static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    /// <summary>
    /// Drops z so that masks, arrows and bubbles are compared by on-screen position only.
    /// </summary>
    static Vector2 XY(Component c) => c.transform.position;

    // A planet opened and its reveal seen, as the planet map saves it.
    static void Open(Data.Package p)
    {
        p.record.isLock = false;
        p.record.isSeeOpenAni = true;
        // Saving lets a Restart read the opened planet back; the progress test checks this for
        // planet 2.
        p.SaveContext();
    }

    // A fresh run whose planet 1 level 1 is cleared with 3 stars (as a clear saves it): Play leads to the planets.
    static GameRun ClearedRun()
    {
        var run = new GameRun();
        // The three-second wait lets boot finish loading Data before the level record is edited.
        run.Do("wait 3");
        var level = Data.packages[0].levels[0];
        level.record.isLock = false;
        level.record.isClear = true;
        // Three stars are what the planet map later shows as "starCount: 3" for Planet1.
        level.record.starCount = 3;
        level.SaveContext();
        return run;
    }

    // What the game logs to standard error while the commands run.
    static string Logged(GameRun run, params string[] commands)
    {
        var saved = Console.Error;
        var log = new StringWriter();
        Console.SetError(log);
        // The finally block puts the previous writer back even when a command throws, so later
        // output is not lost in this writer.
        try { run.Do(commands); }
        finally { Console.SetError(saved); }
        return log.ToString();
    }

    [Fact]
    public void StoreListsThePacksAndAnUnpaidPurchaseGrantsNothing()
    {
        var run = ClearedRun();
        // With level 1 cleared, Play leads to the planet map, where Coin opens the store.
        string store = run.Do("tap Play", "wait 3", "tap Coin", "wait 1", "show");
        for (int i = 1; i <= 5; i++)
            Assert.Contains("button StorePopup/form/scroll/content/Pack" + i, store);

        // No purchase answer is set, so buying Pack2 (coin550, consumable) comes back unpaid while
        // the scene stays locked.
        string buy = Logged(run, "tap Pack2", "wait 2");
        Assert.Contains("Scene.Lock", buy);
        Assert.Contains("UncleBill.AskForBuy coin550 (consumable): unpaid", buy);
        Assert.Contains("UncleBill.RestoreAllPurchases", Logged(run, "tap Restore", "wait 1"));
        // After the unpaid answer the lock is released and the store stays open.
        Assert.True(!Scene.IsLocked && Scene.IsPopupOpen("StorePopup"));
        // A sum of 0 means neither coins nor noads were granted.
        Assert.Equal(0, Wallet.GetItemCount("coin") + Wallet.GetItemCount("noads"));
    }

    [Fact]
    public void APaidNonConsumableIsGrantedThenHiddenFromTheStore()
    {
        var run = ClearedRun();
        run.Do("tap Play", "wait 3", "tap Coin", "wait 1");
        // Answers every product id as paid; it is static, so the finally block clears it before
        // other tests run.
        PriveLio.Store.UncleBill.TestPurchaseAnswer = id => true;
        try { run.Do("tap Pack5", "wait 2"); }
        finally { PriveLio.Store.UncleBill.TestPurchaseAnswer = null; }

        // The grant of noads also closes the store.
        Assert.True(Wallet.GetItemCount("noads") == 1 && !Scene.IsPopupOpen("StorePopup"));
        string store = run.Do("tap Coin", "wait 1", "show");
        Assert.Contains("StorePopup/form/scroll/content/Pack4", store);
        // Pack4 is still listed but Pack5 is gone, so a non-consumable that is already owned is no
        // longer offered.
        Assert.DoesNotContain("Pack5", store);
    }

    [Fact]
    public void MenuTogglesAreSavedColourBlindLettersShowAndExitGoesBack()
    {
        var run = new GameRun();
        // On the main screen the menu has SettingNotice but no Exit.
        string menu = run.Do("wait 3", "tap Menu", "wait 1", "show");
        Assert.Contains("MenuPopup/bottomUI/SettingNotice", menu);
        Assert.DoesNotContain("MenuPopup/bottomUI/Exit", menu);
        Assert.True(BMSoundHelper.IsPlaying("bg_mainTheme"));

        run.Do("tap SettingBgm", "tap SettingSfx");
        // Turning both toggles off stops the main theme as well as clearing both flags.
        Assert.False(BMSoundHelper.IsPlaying("bg_mainTheme") || BMSoundHelper.EnableBGM || BMSoundHelper.EnableSFX);
        Assert.Contains("Share.SendFeedback", Logged(run, "tap FeedBack", "wait 1"));
        Assert.False(Scene.IsPopupOpen("MenuPopup"));

        // In play: colour-blind letters on the bubbles and the mission target; Exit goes back to the levels.
        run.Do("tap Play", "wait 6", "tap Close", "wait 1", "tap Menu", "wait 1", "tap BlindMode", "wait 1");
        string play = run.Do("show");
        // Each bubble and the mission target carry a letter from A to J.
        Assert.Matches(@"Bubble\[\d+,\d+\]/blindText: [A-J]", play);
        Assert.Matches(@"Mission/Target1/BlindText: [A-J]", play);
        Assert.Contains("scene LevelScene", run.Do("tap Menu", "wait 1", "tap Exit", "wait 2", "show"));
    }

    [Fact]
    public void PauseAndQuitRegisterTheSevenDayAlarmOnlyWhileNoticesAreOn()
    {
        var run = new GameRun();
        // A pause/resume cycle with notices on registers exactly one alarm.
        run.Do("wait 3", "pause", "resume");
        var alarm = Assert.Single(Alarm.Registered);
        // Both sides are formatted with DateTime.ToString, so the comparison holds in any culture;
        // the alarm fires at 18:00 today.
        Assert.Equal("SevenDaily at " + DateTime.Today.AddHours(18), alarm.key + " at " + alarm.fireTime);
        Assert.EndsWith("It has just started!", alarm.message);

        // Notices off: saved, the alarm cleared, and neither pause nor quitting registers one.
        run.Do("tap Menu", "wait 1", "tap SettingNotice", "tap Close", "wait 1", "pause", "resume");
        Assert.False(Data.options.record.isNotice);
        Assert.Empty(Alarm.Registered);
        // Escape opens the quit popup; quitting with notices off registers nothing.
        run.Do("key escape", "wait 1", "tap Quit");
        Assert.True(run.App.Quit && Alarm.Registered.Count == 0);

        // Restart keeps the saved "notices off", so one tap turns them back on.
        run = run.Restart();
        run.Do("wait 3", "tap Menu", "wait 1", "tap SettingNotice", "wait 1");
        Assert.True(Data.options.record.isNotice);
        Assert.Single(Alarm.Registered);
        run.Do("key escape", "wait 1", "tap Quit");
        // Quitting with notices on keeps a single alarm rather than adding a second one.
        Assert.Single(Alarm.Registered);
    }

    [Fact]
    public void HowToPlayOpensOnTheFirstTwoLevelsAndItsDemoLoops()
    {
        var run = new GameRun();
        run.Do("wait 3", "tap Play", "wait 1");
        var demo = Find<HowToPlayTutorial1>();
        Assert.True(demo.gameObject.activeInHierarchy);
        // The demo opened about one second ago; three seconds later its blue bubbles are hidden.
        run.Do("wait 3");
        Assert.False(demo.blueBubbles[0].activeSelf);
        run.Do("wait 2");
        // The red bubbles are hidden two seconds after that.
        Assert.False(demo.redBubbles[0].activeSelf);
        run.Do("wait 1");
        // One more second brings both back, showing that the demo loops.
        Assert.True(demo.blueBubbles[0].activeSelf && demo.redBubbles[0].activeSelf);
        run.Do("tap Close", "wait 1");
        Assert.False(Scene.IsPopupOpen());
        Assert.Equal(GAMESTATE.PLAY, GameUtils.GM.State);

        // Unlocked in memory only; this same run needs Level2 to be tappable.
        Data.packages[0].levels[1].record.isLock = false;
        run.Do("tap Menu", "wait 1", "tap Exit", "wait 2", "tap Level2", "wait 1");
        var demo2 = Find<HowToPlayTutorial2>();
        Assert.True(demo2.gameObject.activeInHierarchy);
        // The second demo hides its red bubble by 2.5 s and shows it again by 4 s.
        run.Do("wait 2.5");
        Assert.False(demo2.redBubbles[0].activeSelf);
        run.Do("wait 1.5");
        Assert.True(demo2.redBubbles[0].activeSelf);
    }

    [Fact]
    public void EveryTutorialInfoEntryOpensOnItsLevelAndStepAndPlayResumesWhenItCloses()
    {
        var run = ClearedRun();
        foreach (var p in Data.packages)
        {
            // Open also marks the reveal as seen, so no reveal animation blocks the planet taps.
            Open(p);
            foreach (var l in p.levels)
                l.record.isLock = false;
        }
        // The first visit to Planet1 shows the daily-reward popup; Get and then OK clear it.
        run.Do("tap Play", "wait 1", "tap Planet1", "wait 1", "tap Get", "wait 1", "tap OK", "wait 1");

        foreach (var t in TutorialInfo.tutorials)
        {
            string where = t.package + "-" + t.level + "-" + t.step;
            // currentPackage.num counts from 0 and t.package from 1; for example, entry package 2
            // while on planet 1 (num 0) goes Back, then taps Planet2.
            if (Data.currentPackage.num + 1 != t.package)
                run.Do("tap Back", "wait 0.5", "tap Planet" + t.package, "wait 0.5");
            run.Do("tap Level" + t.level, "wait 1.1");
            // Step-2 entries appear only as play goes on: escape first, then up to eight shots at
            // 0 0 one second apart, stopping once the popup opens.
            if (t.step == 2)
            {
                run.Do("key escape", "wait 0.8");
                for (int shot = 0; shot < 8 && !Scene.IsPopupOpen("TutorialPopup"); shot++)
                    run.Do("shoot 0 0", "wait 1");
            }
            Assert.True(Scene.IsPopupOpen("TutorialPopup"), where);
            var h = Find<TutorialPopupHandler>();
            Assert.Equal(t.message, h.smallMessage.text);
            // The arrow shows exactly when a direction is set.
            Assert.Equal(t.arrowDirection != ArrowDirection.None, h.arrow.activeSelf);

            // Masks sit on the targets (the bubbles at its points, else one object); the arrow on the first.
            var masks = h.maskRoot.GetComponentsInChildren<Transform>().Where(m => m.parent == h.maskRoot.transform && m.gameObject.activeSelf).ToList();
            // Null when the entry has no points; points with no bubble are dropped.
            var bubbles = t.point?.Select(pt => GameUtils.GM.grid.GetBubble(pt)).Where(b => b != null).ToList();
            // No mask gives 0, a mask without points gives 1, otherwise one per found bubble; for
            // example, 3 points with 2 bubbles present expect 2 masks.
            Assert.Equal(!t.isMask ? 0 : bubbles == null ? 1 : bubbles.Count, masks.Count);
            if (bubbles != null && t.isMask)
                Assert.All(bubbles, b => Assert.Contains(masks, m => Vector2.Distance(XY(m), XY(b)) < 0.01f));
            if (h.arrow.activeSelf)
                Assert.True(Vector2.Distance(XY(h.arrow.transform), bubbles != null ? XY(bubbles[0]) : XY(masks[0])) < 0.01f, where);

            // Entries that show a background close with OK; the rest close by taking a shot.
            run.Do(t.isShowBg ? "tap OK" : "shoot 0 0", "wait 0.8");
            Assert.False(Scene.IsPopupOpen("TutorialPopup"), where);
            Assert.True(GameUtils.GM.State == GAMESTATE.PLAY, where);
            run.Do("tap Menu", "tap Exit", "wait 0.3");
        }
    }

    [Fact]
    public void SevenDaysGrantsTodaysRewardOnceAndMarksTheDays()
    {
        var run = ClearedRun();
        string popup = run.Do("tap Play", "wait 3", "tap Planet1", "wait 3", "show");
        Assert.Contains("SevenDaysPopup/form/calendar/Day1/dayText: Today", popup);
        Assert.Contains("Day2/dayText: Day2", popup);
        // The 15 coins are already held before Get is tapped, so the grant happens when the popup
        // opens.
        Assert.Equal(15, Wallet.GetItemCount("coin"));
        var h = Find<SevenDaysPopupHandler>();
        Assert.Equal(1f, h.days[0].icon.color.a);
        // Today's icon is fully opaque and later days are at half alpha.
        Assert.Equal(0.5f, h.days[1].icon.color.a);

        string reward = run.Do("tap Get", "wait 1", "show");
        Assert.Contains("rewardCount: 15", reward);
        Assert.Contains("rewardText: Coins.", reward);
        Assert.True(h.coloredPaper.activeSelf);
        run.Do("tap OK", "wait 1");
        Assert.False(Scene.IsPopupOpen());

        // A second visit the same day, in this run or the next, opens nothing and grants nothing.
        run.Do("tap Back", "wait 2", "tap Planet1", "wait 3");
        Assert.False(Scene.IsPopupOpen());
        run = run.Restart();
        run.Do("wait 3", "tap Play", "wait 3", "tap Planet1", "wait 3");
        Assert.False(Scene.IsPopupOpen());
        // Across both visits and the restart, the coin count is still the single day-one grant.
        Assert.Equal(15, Wallet.GetItemCount("coin"));

        // A device clock set back before the first date opens nothing, and nothing throws.
        PlayerPrefs.SetString("dailyRewardFirstDate", DateTime.Today.AddDays(1).ToString());
        Assert.DoesNotContain("Exception", Logged(run, "tap Back", "wait 2", "tap Planet1", "wait 3"));
        Assert.False(Scene.IsPopupOpen());
    }

    [Fact]
    public void ASecondRunOnTheSameFileShowsTheSameProgressAndSettingsAndAnotherFileStartsAfresh()
    {
        var run = ClearedRun();
        Wallet.Gain("coin", 120, "test");
        Wallet.Gain("bomb", 3, "test");
        // Three gained minus one used leaves 2, as checked after the restart.
        Wallet.Use("bomb", 1);
        Data.packages[1].record.page = 1;
        Open(Data.packages[1]);
        Data.packages[2].levels[1].record.bestScore = 4321;
        Data.packages[2].levels[1].SaveContext();
        Data.tutorialdata.record.isUnlockRainbow = true;
        Data.tutorialdata.SaveContext();
        // Music and notices are switched off through the menu, so they are saved as settings.
        run.Do("tap Menu", "wait 1", "tap SettingBgm", "tap SettingNotice", "wait 1");

        run = run.Restart();
        string screen = run.Do("wait 3", "tap Play", "wait 3", "show");
        Assert.Contains("scene PackageScene", screen);
        Assert.Contains("Coin/coinCount: 120", screen);
        Assert.Contains("Planet1/starForm/starCount: 3", screen);
        // Planet2 is enabled because Open saved it; Planet3 was never opened.
        Assert.DoesNotContain("Planet2 (disabled)", screen);
        Assert.Contains("Planet3 (disabled)", screen);
        Assert.Equal(2, Wallet.GetItemCount("bomb"));
        Assert.Equal(1, Data.packages[1].record.page);
        Assert.Equal(4321, Data.packages[2].levels[1].record.bestScore);
        Assert.True(Data.tutorialdata.record.isUnlockRainbow);
        Assert.False(BMSoundHelper.EnableBGM || Data.options.record.isNotice);

        // Another file: levels and planets locked (but the first), notices and music on, nothing held.
        new GameRun().Do("wait 3");
        // Unlike Restart, a new GameRun does not see the records saved above.
        Assert.True(Data.packages[1].record.isLock && Data.packages[2].levels[1].record.isLock && !Data.tutorialdata.record.isUnlockRainbow);
        Assert.True(Data.options.record.isNotice && BMSoundHelper.EnableBGM);
        // A sum of 0 means both the bombs and the best score were reset.
        Assert.Equal(0, Wallet.GetItemCount("bomb") + Data.packages[2].levels[1].record.bestScore);
    }

    [Fact]
    public void AQueuedPopupOpensOnlyAfterTheOpenOneClosesAndEachCallbackGetsItsResult()
    {
        var run = ClearedRun();
        run.Do("tap Play", "wait 3");
        var results = new System.Collections.Generic.List<object>();
        // Only the first popup opens now; the other two wait in the queue in order.
        Scene.QueuePopup("QuitPopup", null, r => results.Add(r));
        Scene.QueuePopup("StorePopup", null, r => results.Add(r ?? "store"));
        Scene.QueuePopup("QuitPopup", null, r => results.Add(r));
        Assert.Equal(new[] { "QuitPopup" }, Scene.Popups);

        run.Do("tap Quit");
        Assert.Empty(Scene.Popups);
        // Tapping Quit closes the popup, but neither its callback nor the next popup has run yet;
        // both come after the wait.
        Assert.Empty(results);
        run.Do("wait 1");
        Assert.Equal(new[] { "StorePopup" }, Scene.Popups);
        run.Do("tap Close", "wait 1");
        Assert.Equal(new[] { "QuitPopup" }, Scene.Popups);
        run.Do("tap Close", "wait 1");
        Assert.Empty(Scene.Popups);
        // Results follow queue order: Quit gave true, the store gave null (mapped to "store"), and
        // closing the second quit popup gave false.
        Assert.Equal(new object[] { true, "store", false }, results);
    }
}
