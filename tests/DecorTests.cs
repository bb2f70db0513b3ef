using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Data;
using UnityEngine;
using Xunit;

public class DecorTests
{
    // What can be seen of an object: position, rotation, scale, and its sprite's colour and name.
    static string Look(Component c)
    {
        var t = c.transform;
        var s = c.GetComponent<tk2dBaseSprite>();
        Vector3 p = t.position, r = t.eulerAngles, k = t.localScale;
        return string.Format(CultureInfo.InvariantCulture, "{0:F3} {1:F3} {2:F3} | {3:F2} | {4:F3} {5:F3} | {6}", p.x, p.y, p.z, r.z, k.x, k.y,
            s == null ? "" : s.color.a.ToString("F3", CultureInfo.InvariantCulture) + " " + s.spriteName);
    }

    // Watches the objects while the host runs `seconds`; every one must change.
    static void AllChange(GameRun run, float seconds, params (string what, Component obj)[] watched)
    {
        var seen = watched.Select(w => new HashSet<string> { Look(w.obj) }).ToList();
        for (float t = 0; t < seconds; t += 0.05f)
        {
            run.Do("wait 0.05");
            for (int i = 0; i < watched.Length; i++)
                seen[i].Add(Look(watched[i].obj));
        }
        Assert.Empty(watched.Where((w, i) => seen[i].Count < 2).Select(w => w.what));
    }

    static T Find<T>(string name = null) where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().First(c => name == null || c.name == name);
    }

    [Fact]
    public void DecorMovesOnTheScreensWhereItSits()
    {
        var run = new GameRun();
        while (UnityEngine.Object.FindObjectOfType<MainSceneHandler>() == null)
            run.Do("wait 0.05");

        // Main screen: the logo pops, the shine turns, stars fall, the spaceship flies in along its
        // path (shown on the path's line), the comet walks its looping spline.
        var main = Find<MainSceneHandler>();
        string Line(string decor) => run.Do("show").Split('\n').Single(l => l.StartsWith("decor " + decor + ":"));
        string path = Line("MainScene/form/path");
        AllChange(run, 1.5f, ("AnimateScaleUpAndDown", main.logo), ("AnimateShine", Find<AnimateShine>()),
            ("AnimateMainStar", Find<AnimateMainStar>("star1")), ("SplineWalker", Find<SplineWalker>()));
        Assert.NotEqual(path, Line("MainScene/form/path"));
        Assert.NotEqual(Line("MainScene/form/shine"), run.Do("wait 0.5") + Line("MainScene/form/shine"));
        Assert.Equal(main.path.GetPoint(1f), main.spaceship.transform.position);

        // A star lifted by a reference object (the logo, 4 up) starts no higher than 9 + 4, however often it restarts.
        var star = Find<AnimateMainStar>("star1");
        star.maxYObject = main.logo.gameObject;
        for (int i = 0; i < 6; i++)
        {
            star.gameObject.SetActive(false);
            star.gameObject.SetActive(true);
            run.Do("wait 0.05");
            Assert.True(star.transform.localPosition.y <= 13f);
        }

        // A popup's form keeps its size on a tall screen; a popup button springs when pressed.
        run.Do("key escape", "wait 1");
        Assert.Equal(Vector3.one, Find<StretcherForm>().form.transform.localScale);
        run.Do("tap Close", "wait 1", "tap Menu", "wait 1", "tap SettingBgm");
        AllChange(run, 1f, ("JellyButtonTween", Find<JellyButtonTween>("SettingBgm").target));
        run.Do("tap Close", "wait 1");

        // Play: the clear effect flies out, also from a clone the pool hands out again (it has no parent
        // then and is kept across scenes); the swap arrows fade, the how-to-play finger's ring pulses.
        run.Do("tap Play", "wait 2");
        Assert.Contains("popup HowToPlayPopup", run.Do("show"));
        BMPool.Abandon(BMPool.GetItem("Effect"));
        BMPool.GetItem<Effect>("Effect").ShowEffectClear(Vector3.zero);
        Assert.NotEqual(Line("Effect/clear"), run.Do("wait 0.5") + Line("Effect/clear"));
        AllChange(run, 6f, ("ChangeShine", Find<ChangeShine>("ChangeArrows").arrow1), ("AnimateFadeScale", Find<AnimateFadeScale>()));

        // Planet map: the planets twinkle, the shooting star runs its line, the trail dots lie along the spline.
        var level = DataContainer<Root>.Data.packages[0].levels[0];
        level.record.isClear = true;
        level.SaveContext();
        run.Do("wait 6", "tap Close", "wait 1", "open MainScene", "wait 2", "tap Play", "wait 2");
        Assert.Contains("scene PackageScene", run.Do("show"));
        AllChange(run, 2f, ("Bling", Find<Bling>().bling), ("LinePoint", Find<LinePoint>()));
        var decorator = Find<SplineDecorator>();
        Assert.Equal(12, decorator.transform.childCount);
        for (int i = 0; i < 12; i++)
            Assert.True(Vector3.Distance(decorator.spline.GetPointByDistance(i / 11f), decorator.transform.GetChild(i).position) < 0.001f);

        // Popup forms shrink on a wide screen (StretcherForm).
        var wide = new GameRun();
        Screen.SetSize(768, 1024);
        wide.Do("wait 3", "key escape", "wait 1");
        Assert.Equal(0.85f, Find<StretcherForm>().form.transform.localScale.x, 3);
    }
}
