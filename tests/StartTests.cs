/*
 * Checks the boot path and the first actions from the main screen: loading reaches 100%, planet
 * one is unlocked and stays so after Restart, Play opens the first level, and escape offers to
 * quit.
 */
using Data;
using Xunit;

public class StartTests
{
    [Fact]
    public void BootOpensTheMainScreenAndUnlocksPlanetOne()
    {
        var run = new GameRun();
        // Found before the wait, so the same bar is read once boot has finished.
        var progress = UnityEngine.Object.FindObjectOfType<tk2dProgress>();
        string screen = run.Do("wait 3", "show");

        Assert.Equal(100f, progress.Percent);

        Assert.Contains("scene MainScene", screen);
        Assert.Contains("button MainScene/form/Play", screen);
        Assert.Contains("music bg_mainTheme", screen);
        Assert.True(PriveLio.Context.AdManager.Running);
        Assert.False(DataContainer<Root>.Data.packages[0].record.isLock);

        // Restart reloads the saved data, and planet one stays unlocked.
        run.Restart();
        Assert.False(DataContainer<Root>.Data.packages[0].record.isLock);
    }

    [Fact]
    public void PlayOpensTheFirstLevelAndEscapeAsksToQuit()
    {
        var run = new GameRun();
        run.Do("wait 3");
        Assert.Contains("popup QuitPopup", run.Do("key escape", "wait 1", "show"));
        // While the quit popup is open, Play cannot be tapped and the runner answers with this
        // text.
        Assert.Equal("no button Play\n", run.Do("tap Play"));
        Assert.DoesNotContain("popup QuitPopup", run.Do("tap Close", "wait 1", "show"));

        string play = run.Do("tap Play", "wait 3", "show");
        Assert.Contains("scene PlayScene", play);
        // A fresh save's Play opens planet 1, level 1.
        Assert.Same(DataContainer<Root>.Data.packages[0].levels[0], GameUtils.GM.CurrentLevel);

        var again = new GameRun();
        again.Do("wait 3", "key escape", "wait 1", "tap Quit", "wait 1");
        Assert.True(again.App.Quit);
    }
}
