// The engine's part of the app: boots the first scene, runs frames and turns typed commands into
// touches, keys and app events (the commands README.md lists).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public class HostApp
{
    // World units: 1136 px high at 64 px per unit, the board (about 10 units wide) fits a 640 px width.
    public const float OrthographicSize = 8.875f;
    const int TapFrames = 6;

    static readonly Dictionary<string, (int count, bool numeric, string text)> Usage = new Dictionary<string, (int, bool, string)>
    {
        { "wait", (1, true, "SECONDS") }, { "tap", (1, false, "NAME") }, { "shoot", (2, true, "X Y") },
        { "key", (1, false, "escape") }, { "open", (1, false, "SCENE") }, { "paint", (1, true, "INDEX") },
        { "erase", (1, true, "INDEX") }, { "pick", (1, true, "N") }, { "load", (2, true, "PACKAGE LEVEL") },
    };

    readonly int? seed;
    StringBuilder output;

    public HostApp(int? seed = null)
    {
        this.seed = seed;
    }

    public bool Quit
    {
        get { return Engine.QuitRequested; }
    }

    public void Boot()
    {
        Engine.Reset();
        foreach (var (name, build) in Builders.Scenes)
            SceneManager.RegisterBuilder(name, build);
        foreach (var (name, build) in Builders.Molds)
            Resources.RegisterPrefab(name, build);
        Screen.SetSize(640, 1136);
        UnityEngine.Random.InitState(seed ?? Environment.TickCount);
        SceneManager.LoadScene("Loading");
    }

    public string Execute(string commandLine)
    {
        output = new StringBuilder();
        var a = commandLine.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0)
            return "";
        var args = a.Skip(1).ToArray();
        if (Usage.TryGetValue(a[0], out var usage) && (args.Length < usage.count || (usage.numeric && !args.Take(usage.count).All(x => float.TryParse(x, NumberStyles.Float, CultureInfo.InvariantCulture, out _)))))
            Print("usage: " + a[0] + " " + usage.text);
        else
            Run(a[0], args);
        return output.ToString();
    }

    void Print(string line)
    {
        output.Append(line).Append('\n');
    }

    static float F(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    static int I(string s)
    {
        return (int)F(s);
    }

    static void Frames(int n)
    {
        for (int i = 0; i < n; i++)
            Engine.Frame();
    }

    void Run(string cmd, string[] a)
    {
        switch (cmd)
        {
            case "wait": Engine.Run(F(a[0])); break;
            case "tap": Tap(a[0]); break;
            case "shoot": Shoot(F(a[0]), F(a[1])); break;
            case "key":
                if (a[0] != "escape") { Print("unknown key " + a[0]); break; }
                Input.SetKey(KeyCode.Escape, true);
                Engine.Frame();
                Input.SetKey(KeyCode.Escape, false);
                Frames(TapFrames);
                break;
            case "pause": Engine.Pause(true); Engine.Frame(); break;
            case "resume": Engine.Pause(false); Engine.Frame(); break;
            case "open": global::Scene.ChangeTo(a[0]); Frames(TapFrames); break;
            case "paint": Drag(I(a[0]), 0); break;
            case "erase": Drag(I(a[0]), 1); break;
            case "pick": Pick(I(a[0])); break;
            case "load": LoadLevel(I(a[0]), I(a[1])); break;
            case "save": SaveLevel(); break;
            case "show": Show(); break;
            case "board": Board(); break;
            default: Print("unknown command: " + cmd); break;
        }
    }

    // ---- scenes ----

    // The root object the builder made for a loaded scene, popup or overlay (null when not loaded).
    static GameObject RootOf(string name)
    {
        var s = SceneManager.GetSceneByName(name);
        return s.isLoaded ? s.GetRootGameObjects().LastOrDefault(r => r != null && r.name == name) : null;
    }

    // What is on screen, bottom first: (kind, name, roots) for the scene, the overlays and the popups.
    static List<(string kind, string name, GameObject[] roots)> Screens()
    {
        var list = new List<(string, string, GameObject[])>();
        string scene = global::Scene.CurrentScene().name;
        if (string.IsNullOrEmpty(scene) && SceneManager.GetSceneByName("Loading").isLoaded)
            scene = "Loading";
        if (!string.IsNullOrEmpty(scene))
            list.Add(("scene", scene, SceneManager.GetSceneByName(scene).GetRootGameObjects()));
        foreach (var o in global::Scene.Overlays)
            list.Add(("overlay", o, new[] { RootOf(o) }));
        foreach (var p in global::Scene.Popups)
            list.Add(("popup", p, new[] { RootOf(p) }));
        return list;
    }

    static IEnumerable<T> Live<T>(IEnumerable<GameObject> roots) where T : Component
    {
        return roots.Where(r => r != null && r.activeInHierarchy).SelectMany(r => r.GetComponentsInChildren<T>());
    }

    static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    // ---- commands ----

    void Tap(string name)
    {
        var candidates = new List<tk2dUIItem>();
        var popups = global::Scene.Popups;
        var top = popups.Count > 0 ? RootOf(popups[popups.Count - 1]) : null;
        candidates.AddRange(Live<tk2dUIItem>(new[] { top }));
        // The top popup's curtain covers the rest, but for a tutorial without background, which lets
        // touches through to the play scene (GameManager).
        var tutorial = top != null ? top.GetComponent<TutorialPopupHandler>() : null;
        if (popups.Count == 0 || (tutorial != null && !tutorial.curtainBg.activeSelf))
        {
            candidates.AddRange(Live<tk2dUIItem>(global::Scene.Overlays.Select(RootOf).ToArray()));
            candidates.AddRange(UnityEngine.Object.FindObjectsOfType<tk2dUIItem>().Where(i => i.gameObject.activeInHierarchy));
        }
        var matches = candidates.Where(i => i != null && (i.gameObject.name == name || PathOf(i.transform) == name)).ToList();
        var item = matches.FirstOrDefault(Responds);
        if (item == null)
        {
            Print(matches.Count > 0 ? "button " + name + " is disabled" : "no button " + name);
            return;
        }
        item.SimulateClick();
        Frames(TapFrames);
    }

    // A touch reaches an enabled item whose collider (if any) is enabled.
    static bool Responds(tk2dUIItem item)
    {
        var box = item.GetComponent<BoxCollider>();
        return item.enabled && (box == null || box.enabled);
    }

    void Shoot(float x, float y)
    {
        var cam = Camera.main;
        if (cam == null) { Print("no camera"); return; }
        Input.SetMousePosition(cam.WorldToScreenPoint(new Vector3(x, y, 0)));
        Input.SetMouseButton(0, true);
        Frames(TapFrames);
        Input.SetMouseButton(0, false);
        Engine.Frame();
    }

    // The UI event system's part: the pointer enters cell INDEX while button 0 (paint) or 1 (erase) is held.
    void Drag(int index, int button)
    {
        if (Editor() == null) return;
        var cells = LEHelper.Cells;
        if (cells == null || index < 0 || index >= cells.Count) { Print("no cell " + index); return; }
        var cell = cells[index];
        Input.SetMouseButton(button, true);
        cell.OnPointerEnter();
        Engine.Frame();
        Input.SetMouseButton(button, false);
        Engine.Frame();
        PrintCell(cell);
    }

    void PrintCell(LECell cell)
    {
        Print(string.Format("cell {0} ({1},{2}): bubble {3} colour {4} strength {5} cover {6} strength {7}", cell.Index, cell.X, cell.Y,
            cell.bubbleIndex, cell.bubbleColorIndex, cell.bubbleStrength, cell.coverIndex, cell.coverStrength));
    }

    LevelEditorSceneHandler Editor()
    {
        var le = UnityEngine.Object.FindObjectOfType<LevelEditorSceneHandler>();
        if (le == null)
            Print("the level editor is not open");
        return le;
    }

    // Palette entry N: the bubbles first, then the covers.
    void Pick(int n)
    {
        var le = Editor();
        if (le == null) return;
        var all = le.bubbles.Concat(le.covers).ToList();
        if (n < 0 || n >= all.Count) { Print("no palette entry " + n); return; }
        all[n].OnClick();
        Engine.Frame();
        var cur = LEHelper.CurrentItem;
        Print(cur == null ? "nothing picked" : string.Format("picked {0}: {1} {2} colour {3} strength {4}", n, (LEItem.TYPE)cur.Type, cur.Index, cur.Color, cur.Strength));
    }

    void LoadLevel(int package, int level)
    {
        var le = Editor();
        if (le == null) return;
        var packages = DataContainer<Data.Root>.Data.packages;
        if (package < 0 || package >= packages.Length || level < 0 || level >= packages[package].levels.Length)
        {
            Print(string.Format("no level {0} {1} (package and level indices from 0)", package, level));
            return;
        }
        le.conditions.LoadPackage(package);
        le.conditions.LoadLevel(level);
        Engine.Frame();
        var cells = LEHelper.Cells ?? new List<LECell>();
        Print(string.Format("loaded {0}: {1} bubbles, {2} covers", le.levelInfoLabel.text, cells.Count(c => c.bubbleIndex > -1), cells.Count(c => c.coverIndex > -1)));
    }

    void SaveLevel()
    {
        var le = Editor();
        if (le == null) return;
        if (string.IsNullOrEmpty(le.levelInfoLabel.text)) { Print("no level loaded (load P L first)"); return; }
        le.conditions.SaveLevel(le.conditions.levelIndex);
        Engine.Frame();
        Print(le.modifedLabel.text);
    }

    void Show()
    {
        var screens = Screens();
        foreach (var s in screens)
            Print(s.kind + " " + s.name);
        // Plus what the game made at run time outside any screen: in the active scene (Play), and in the
        // kept-across-scenes set, where a clone that the pool hands out again has no parent.
        var kept = Builders.KeptCamera != null ? Builders.KeptCamera.scene.GetRootGameObjects() : new GameObject[0];
        var roots = screens.SelectMany(s => s.roots).Concat(SceneManager.GetActiveScene().GetRootGameObjects()).Concat(kept).Distinct().ToList();
        foreach (var t in Live<tk2dTextMesh>(roots))
            Print("text " + PathOf(t.transform) + ": " + t.text);
        foreach (var b in Live<tk2dUIItem>(roots))
            Print("button " + PathOf(b.transform) + (Responds(b) ? "" : " (disabled)") + Sprites(b));
        foreach (var p in Live<tk2dProgress>(roots))
            Print(string.Format(CultureInfo.InvariantCulture, "progress {0}: {1:0}%", PathOf(p.transform), p.Percent));
        foreach (var music in UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(m => m.loop && m.isPlaying))
            Print("music " + music.clip.name);
        foreach (var d in Live<MonoBehaviour>(roots).Where(m => m.enabled && Decor.Contains(m.GetType())))
            Print("decor " + PathOf(d.transform) + ": " + Pose(d));
        // The level editor draws with UI images: its labels, then the cells that hold something.
        var le = UnityEngine.Object.FindObjectOfType<LevelEditorSceneHandler>();
        if (le == null || LEHelper.Cells == null)
            return;
        Print(string.Format("board {0} cells, palette {1} bubbles {2} covers", LEHelper.Cells.Count, le.bubbles.Length, le.covers.Length));
        Print("text " + PathOf(le.levelInfoLabel.transform) + ": " + le.levelInfoLabel.text);
        Print("text " + PathOf(le.modifedLabel.transform) + ": " + le.modifedLabel.text);
        foreach (var cell in LEHelper.Cells.Where(c => c.bubbleIndex > -1 || c.coverIndex > -1))
            PrintCell(cell);
    }

    // The decor components, and what each one moves, turns, scales or fades.
    static readonly Type[] Decor = { typeof(BezierSpline), typeof(SplineDecorator), typeof(SplineWalker), typeof(LinePoint), typeof(AnimateShine),
        typeof(Bling), typeof(ChangeShine), typeof(AnimateFadeScale), typeof(AnimateMainStar), typeof(AnimateScaleUpAndDown),
        typeof(JellyButtonTween), typeof(StretcherForm), typeof(EffectClear) };

    static string Pose(MonoBehaviour d)
    {
        var t = d is BezierSpline && UnityEngine.Object.FindObjectOfType<MainSceneHandler>() is MainSceneHandler m && m.path == d ? m.spaceship.transform
            : d is Bling b ? b.bling.transform : d is ChangeShine c ? c.arrow1.transform : d is JellyButtonTween j ? j.target
            : d is StretcherForm f ? f.form.transform : d is EffectClear e ? e.sprites[0].transform : d.transform;
        var sprite = t.GetComponentsInChildren<tk2dBaseSprite>().FirstOrDefault();
        return string.Format(CultureInfo.InvariantCulture, "pos {0:0.##} {1:0.##}, turn {2:0}, scale {3:0.##}, alpha {4:0.##}",
            t.position.x, t.position.y, t.eulerAngles.z, t.localScale.x, sprite != null ? sprite.color.a : 1f);
    }

    // The images the game chose for a button (its active sprites that have a name), e.g. a level slot's
    // background, badge and stars: " [btn_clear_lv icn_star_lvscene ...]".
    static string Sprites(tk2dUIItem button)
    {
        var names = button.GetComponentsInChildren<tk2dBaseSprite>().Select(s => s.spriteName).Where(n => !string.IsNullOrEmpty(n)).ToList();
        return names.Count > 0 ? " [" + string.Join(" ", names) + "]" : "";
    }

    // Colour initials for colour indices 0..9; bubble type letters for the other types (by type index:
    // 0 clear crystal, 1 boss (Debby), 3 rock, 5 bulb (Q while off), 6 rainbow, 7 bomb, 8 carrot, 9 wood).
    // A covered bubble (ice, space) prints in lower case; '+' is a cell of a big centre bubble.
    const string Colours = "RYMBPKLIOD";
    const string Types = "CXNSMUWTVH";

    void Board()
    {
        var gm = GameUtils.GM;
        if (gm == null || gm.grid == null || gm.grid.Grid == null) { Print("no board"); return; }
        var g = gm.grid.Grid;
        int w = g.GetLength(0), h = g.GetLength(1);
        var cells = new char[w, h];
        int minX = w, maxX = -1, minY = h, maxY = -1;
        for (int y = 0; y < h; y++)
            for (int x = 0; x < w; x++)
            {
                char ch = Letter(g[x, y]);
                cells[x, y] = ch;
                if (ch == '.') continue;
                minX = Math.Min(minX, x); maxX = Math.Max(maxX, x);
                minY = Math.Min(minY, y); maxY = Math.Max(maxY, y);
            }
        for (int y = minY; y <= maxY; y++)
        {
            var sb = new StringBuilder(y % 2 == 1 ? " " : "");
            for (int x = minX; x <= maxX; x++)
                sb.Append(x > minX ? " " : "").Append(cells[x, y]);
            Print(string.Format("row {0,2}: {1}", y, sb));
        }
        if (gm.shooter != null)
        {
            var p = gm.shooter.transform.position;
            Print(string.Format(CultureInfo.InvariantCulture, "shooter {0} next {1} at {2:0.##} {3:0.##}", Letter(gm.shooter, false),
                gm.nextShooter != null ? Letter(gm.nextShooter, false) : '.', p.x, p.y));
        }
        // Where to aim: the centre cell's world point and turn; cells lie sizeX apart in a row, rows sizeY
        // apart, odd rows shifted half a cell right (before the turn).
        var centre = gm.bubbleCenter.transform;
        float scale = gm.bubbleRoot.transform.lossyScale.x;
        Print(string.Format(CultureInfo.InvariantCulture, "centre (12,12) at {0:0.##} {1:0.##} turned {2:0}, cells {3:0.###} apart, rows {4:0.###}",
            centre.position.x, centre.position.y, centre.eulerAngles.z, Coordinate.sizeX * scale, Coordinate.sizeY * scale));
        Print("score " + gm.Score);
        Print("moves " + gm.MoveCount);
        // The score bar's lit stars, the mission targets (icon and count left, or done) and the attack warning.
        var hud = UnityEngine.Object.FindObjectOfType<ScoreProgress>();
        if (hud != null)
            Print("stars " + hud.stars.Count(s => s.spriteName == "icn_star_progress"));
        var play = UnityEngine.Object.FindObjectOfType<PlaySceneHandler>();
        if (play == null)
            return;
        foreach (var target in play.mission.multiTargets.Where(t => t.activeSelf))
        {
            var count = target.transform.Find("Count").GetComponent<tk2dTextMesh>();
            Print("target " + target.transform.Find("Icon").GetComponent<tk2dSprite>().spriteName + " " + (count.gameObject.activeSelf ? count.text : "done"));
        }
        if (play.warning.gameObject.activeInHierarchy)
            Print("warning: attack bubbles fly in after the next shot");
    }

    static char Letter(Grid cell)
    {
        var b = cell.GetBubble();
        if (b == null || !b.gameObject.activeInHierarchy)
            return cell.IsClearBubble ? '+' : '.';
        return Letter(b, cell.HasCover());
    }

    static char Letter(Bubble b, bool covered)
    {
        char ch = b.typeIndex == (int)BUBBLE_TYPE.BULB && !b.bulbOn ? 'Q' : b.typeIndex == (int)BUBBLE_TYPE.NORMAL && b.colorIndex >= 0 && b.colorIndex < Colours.Length ? Colours[b.colorIndex]
            : b.typeIndex >= 0 && b.typeIndex < Types.Length ? Types[b.typeIndex] : '?';
        return covered ? char.ToLowerInvariant(ch) : ch;
    }
}
