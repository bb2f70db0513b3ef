// Builder for PlayScene: the handler with its GameManager, the board and the HUD.
// World layout (camera at 0, 10 x 17.75 units): the top HUD (score bar, moves, mission) hangs from the
// screen top; PlaySceneHandler.Awake puts the GameManager (shooter, next bubble, bunny, guide line) on the
// screen bottom and BubbleRoot so that its TopPlane sits 1.54 below the top backdrop. BubbleRoot holds the
// walls (BoxCollider2D "...Plane" whose inner faces are the play bounds), the attack start points, and
// BubbleCenter (turns) > BubbleParent (centres cell (12,12) on BubbleRoot) > Grid (BubbleGrid; bubbles
// live here). BubbleRoot's BoxCollider "BubbleRoot" is the touch area GameManager aims from.
using UnityEngine;
using Spine.Unity;

public static partial class Builders
{
    static tk2dSprite SpriteAt(GameObject parent, string name, Vector3 pos, string sprite = null)
    {
        var s = Build.Child<tk2dSprite>(parent, name);
        s.transform.localPosition = pos;
        if (sprite != null)
            s.spriteName = sprite;
        return s;
    }

    static tk2dTextMesh TextAt(GameObject parent, string name, Vector3 pos, string text = "")
    {
        var t = Build.Child<tk2dTextMesh>(parent, name);
        t.transform.localPosition = pos;
        t.text = text;
        return t;
    }

    // The four mission target slots, with the children Mission finds by name.
    static void MissionSlots(Mission mission, string name, float countOffset)
    {
        mission.multiTargets = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            var slot = Build.Child(mission.gameObject, name + (i + 1));
            SpriteAt(slot, "Icon", Vector3.zero);
            TextAt(slot, "Count", new Vector3(countOffset, -countOffset, -1f));
            SpriteAt(slot, "CompleteIcon", new Vector3(countOffset, -countOffset, -1f), "icon_check");
            SpriteAt(slot, "Shadow", new Vector3(-0.07f, -0.3f, 0.1f), "shadow");
            TextAt(slot, "BlindText", new Vector3(0, 0, -0.5f));
            mission.multiTargets[i] = slot;
        }
    }

    // A wall: its inner face lies on the object's position, the box extends outwards by `outward`.
    static GameObject Wall(GameObject parent, string name, Vector3 pos, Vector2 outward, bool solid = true)
    {
        var go = Build.Child(parent, name, pos);
        if (solid)
        {
            var box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(outward.x != 0 ? 2f : 40f, outward.y != 0 ? 2f : 40f);
            box.offset = outward;
        }
        return go;
    }

    static void RegisterPlayScene()
    {
        Scene("PlayScene", () =>
        {
            var root = Build.Root("PlayScene");
            var h = root.AddComponent<PlaySceneHandler>();
            float half = HostApp.OrthographicSize;

            // The game manager first: it sets GameUtils.GM in Awake, before anything reads it.
            var gm = Build.Child<GameManager>(root, "GameManager");
            h.gameManager = gm;
            gm.cam = Build.MainCamera(root);

            // Backdrops: sky behind everything, ground and prop on the screen bottom.
            h.bg = SpriteAt(root, "bg", new Vector3(0, 0, 20f), "bg_sky_green");
            h.bg.SpriteSize = new Vector2(10f, 2f * half);
            var bottom = Build.Child(root, "bottom", new Vector3(0, -half, 0));
            h.ground = SpriteAt(bottom, "ground", new Vector3(0, -0.1f, 1f), "bg_ground_forest");
            h.bgObj = SpriteAt(root, "bgObj", new Vector3(3f, -4f, 15f), "obj_carrot");
            h.bgObjCheesemoon = Build.Child(root, "bgObjCheesemoon", new Vector3(-3f, 5f, 15f));
            h.bgObjTerra = Build.Child(root, "bgObjTerra", new Vector3(-3f, 5f, 15f));
            h.bgObjCampIsland = Build.Child(root, "bgObjCampIsland", new Vector3(-3f, 5f, 15f));

            // The board.
            var br = Build.Child(root, "BubbleRoot");
            h.bubbleRoot = gm.bubbleRoot = br;
            var touch = br.AddComponent<BoxCollider>();
            touch.size = new Vector3(10f, 2f * half, 0.1f);
            touch.center = new Vector3(0, -0.5f, 0);
            gm.bubbleCenter = Build.Child(br, "BubbleCenter");
            gm.bubbleParent = Build.Child(gm.bubbleCenter, "BubbleParent");
            gm.grid = Build.Child<BubbleGrid>(gm.bubbleParent, "Grid");
            gm.topPlane = Wall(br, "TopPlane", new Vector3(0, 5.6f, 0), new Vector2(0, 1f));
            gm.bottomPlane = Wall(br, "BottomPlane", new Vector3(0, -5.55f, 0), new Vector2(0, -1f));
            gm.leftPlane = h.leftPlane = Wall(br, "LeftPlane", new Vector3(-5f, 0, 0), new Vector2(-1f, 0));
            gm.rightPlane = h.rightPlane = Wall(br, "RightPlane", new Vector3(5f, 0, 0), new Vector2(1f, 0));
            gm.reflectBottomPlane = Wall(br, "ReflectBottomPlane", new Vector3(0, -7.05f, 0), Vector2.zero, false);
            var attack = new[] { new Vector3(-4f, 4.8f), new Vector3(4f, 4.8f), new Vector3(-4f, -4.6f), new Vector3(4f, -4.6f) };
            gm.attackPos = new GameObject[attack.Length];
            for (int i = 0; i < attack.Length; i++)
                gm.attackPos[i] = Build.Child(br, "AttackPos" + (i + 1), attack[i]);

            // Bubble kinds: the order of the definitions is the type index (Bubble.typeIndex, the BUBBLE_TYPE values).
            var kinds = Build.Child(root, "BubbleKinds");
            gm.grid.bubbleManager = Build.Child(kinds, "BubbleManager");
            gm.grid.coverManager = Build.Child(kinds, "CoverManager");
            Define<ClearBubble>(gm.grid.bubbleManager, 500, 0);
            Define<ClearBossBubble>(gm.grid.bubbleManager, 500, 0);
            Define<NormalBubble>(gm.grid.bubbleManager, 10, 20);
            Define<RockBubble>(gm.grid.bubbleManager, 50, 50);
            Define<MorphBubble>(gm.grid.bubbleManager, 10, 20);
            Define<BulbBubble>(gm.grid.bubbleManager, 10, 20);
            Define<RainbowBubble>(gm.grid.bubbleManager, 10, 20);
            Define<BombBubble>(gm.grid.bubbleManager, 10, 20);
            Define<ClearCarrotBubble>(gm.grid.bubbleManager, 500, 0);
            Define<WoodBubble>(gm.grid.bubbleManager, 20, 40);
            Define<IceBubble>(gm.grid.coverManager, 30, 30);
            Define<SpaceBubble>(gm.grid.coverManager, 50, 50);

            // The shooter on the screen bottom (GameManager's children; Awake moves it to the bottom edge).
            var g = gm.gameObject;
            gm.curShooterPos = Build.Child(g, "CurShooterPos", new Vector3(0, 2.7f, -1f));
            gm.nextShooterPos = Build.Child(g, "NextShooterPos", new Vector3(-1.6f, 2.2f, -1f));
            gm.nextShooterPos.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 0.1f);
            gm.changeAniPos = Build.Child(g, "ChangeAniPos", new Vector3(-0.9f, 1.7f, -1f));
            // The swap arrows between the next and the current bubble fade in and out (ChangeShine).
            var changeArrows = Build.Child<ChangeShine>(gm.changeAniPos, "ChangeArrows");
            changeArrows.arrow1 = SpriteAt(changeArrows.gameObject, "arrow1", new Vector3(-0.3f, 0.3f, 0), "change_arrow");
            changeArrows.arrow2 = SpriteAt(changeArrows.gameObject, "arrow2", new Vector3(0.3f, -0.3f, 0), "change_arrow");
            gm.minShooterPos = Build.Child(g, "MinShooterPos", new Vector3(0, 3.4f, 0));
            gm.shooterObj = h.objShooter = SpriteAt(g, "Shooter", new Vector3(0, 2.7f, -0.5f), "shooter").gameObject;
            gm.bunny = Build.Child<SkeletonAnimation>(g, "Bunny");
            gm.bunny.transform.localPosition = new Vector3(-3f, 2.4f, -1f);
            gm.drawLine = Build.Child<DrawLine>(g, "DrawLine");
            gm.drawLine.cam = gm.cam;
            gm.drawLine.pointer = SpriteAt(gm.drawLine.gameObject, "pointer", Vector3.zero, "guideline_ivory").gameObject;
            gm.drawLine.pointer.SetActive(false);
            // One tk2d item on the next bubble sends the down, up and click messages.
            var change = Build.Button(gm.nextShooterPos, "ChangeBubble", root, "OnClickChangeBubble");
            change.OnDown += () => root.SendMessage("OnClickDownChangeBubble");
            change.OnUp += () => root.SendMessage("OnClickUpChangeBubble");

            // Top HUD: backdrop, score bar with stars and moves, mission targets, attack warning.
            h.topUI = Build.Child(root, "TopUI", new Vector3(0, half, -5f));
            var topBG = SpriteAt(h.topUI, "TopBG", new Vector3(0, -1.2f, 1f), "bg_top");
            topBG.SpriteSize = new Vector2(10f, 2.4f);
            h.topBG = topBG.GetComponent<Renderer>();
            var sp = Build.Child<ScoreProgress>(h.topUI, "ScoreProgress");
            sp.transform.localPosition = new Vector3(-2.2f, -0.8f, 0);
            h.scoreProgress = sp.gameObject;
            sp.scoreText = TextAt(sp.gameObject, "ScoreText", new Vector3(0, 0.4f, -1f), "0");
            sp.moveText = TextAt(h.topUI, "MoveText", new Vector3(0.3f, -0.9f, -1f));
            sp.progressFg = Build.Child<tk2dSlicedSprite>(sp.gameObject, "ProgressFg");
            sp.progressFg.transform.localPosition = new Vector3(-2.1f, -0.2f, -0.5f);
            sp.stars = new tk2dSprite[3];
            sp.aniStars = new SkeletonAnimation[3];
            sp.particles = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                sp.stars[i] = SpriteAt(sp.gameObject, "Star" + (i + 1), new Vector3(2.25f, -0.2f, -1f), "icn_star_empty_progress");
                sp.aniStars[i] = Build.Child<SkeletonAnimation>(sp.stars[i].gameObject, "AniStar");
                sp.aniStars[i].gameObject.SetActive(false);
                sp.particles[i] = Build.Child(sp.stars[i].gameObject, "Particle");
                sp.particles[i].SetActive(false);
            }
            h.mission = sp.mission = Build.Child<Mission>(h.topUI, "Mission");
            h.mission.transform.localPosition = new Vector3(2.8f, -1.1f, -1f);
            MissionSlots(h.mission, "Target", 0.3f);
            foreach (var slot in h.mission.multiTargets)
                slot.SetActive(false);
            h.warning = SpriteAt(h.topUI, "Warning", new Vector3(0, -3f, -1f), "icn_warning").gameObject.AddComponent<PuddingAnimation>();
            h.tutoWarningPos = Build.Child(h.topUI, "TutoWarningPos", new Vector3(0, -3f, -1f));

            // Bottom HUD (lifted above the banner by the handler): the three items.
            h.bottomUI = Build.Child(bottom, "BottomUI");
            var menu = Build.Button(h.bottomUI, "Menu", root, "OnClickMenu");
            menu.transform.localPosition = new Vector3(-4.2f, 0.7f, 0);
            var types = new[] { BUBBLE_ITEM.SUPERGUIDE, BUBBLE_ITEM.RAINBOW, BUBBLE_ITEM.BOMB };
            var names = new[] { "SuperGuide", "Rainbow", "Bomb" };
            h.items = new PlayItem[3];
            h.itemSelectEffects = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                var button = Build.Button(h.bottomUI, names[i], root, "OnClickItem");
                button.transform.localPosition = new Vector3(1.8f + 1.2f * i, 0.7f, 0);
                var item = button.gameObject.AddComponent<PlayItem>();
                item.type = types[i];
                item.icon = SpriteAt(item.gameObject, "icon", Vector3.zero, "icon_lock");
                item.countBg = SpriteAt(item.gameObject, "countBg", new Vector3(0.35f, -0.35f, -0.1f), "item_count_bg");
                item.countText = TextAt(item.countBg.gameObject, "countText", new Vector3(0, 0, -0.1f));
                item.plus = SpriteAt(item.countBg.gameObject, "plus", new Vector3(0, 0, -0.1f), "item_plus").gameObject;
                h.items[i] = item;
                h.itemSelectEffects[i] = SpriteAt(item.gameObject, "selectEffect", new Vector3(0, 0, 0.1f), "item_select").gameObject;
            }

            Build.Fill(h);
        });
    }

    static void Define<T>(GameObject manager, int destroyScore, int dropScore) where T : BubbleDefinition
    {
        var d = manager.AddComponent<T>();
        d.destroyScore = destroyScore;
        d.dropScore = dropScore;
    }
}
