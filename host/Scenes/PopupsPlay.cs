// Builders for the popups opened in play: ReadyRibbonPopup (mission row), HowToPlayPopup (the two looping
// demos), TutorialPopup (message, arrow, finger, masks), ClearRibbonPopup, ClearPopup, ContinuePopup,
// FailPopup and ItemStorePopup (Item1 / Item3).
using UnityEngine;
using PriveLio.UI;

public static partial class Builders
{
    // A bubble sprite of the demos; those named "...Bubble" with a collider stop the traced guide line.
    static GameObject PopBubble(GameObject parent, string name, float x, float y, string color, bool collider = false)
    {
        // The sprite name is "bbl_" plus the colour, for example "bbl_blue", placed at z 0 under
        // the parent.
        var b = SpriteAt(parent, name, new Vector3(x, y, 0), "bbl_" + color).gameObject;
        if (collider)
            b.AddComponent<CircleCollider2D>().radius = 0.35f;
        return b;
    }

    // The launcher with its shot bubble on top, and the finger (its tap ring pulses with AnimateFadeScale).
    static void PopDemoShooter(GameObject parent, float y, out GameObject shooter, out tk2dSprite shootBubble, out tk2dSprite hand, out GameObject handEffect)
    {
        // y places only the launcher. The finger's y of -0.5 is fixed and does not follow it.
        shooter = SpriteAt(parent, "shooter", new Vector3(0, y, 0), "shooter").gameObject;
        // The shot bubble is a child of the shooter, slightly above and in front, so it moves with
        // the launcher.
        shootBubble = SpriteAt(shooter, "shootBubble", new Vector3(0, 0.05f, -0.1f), "bbl_red");
        hand = SpriteAt(parent, "hand", new Vector3(0, -0.5f, -3f), "icn_finger");
        // The tap ring is 0.5 behind the finger.
        var effect = SpriteAt(hand.gameObject, "handEffect", new Vector3(0, 0, 0.5f), "fx_tap");
        var fade = effect.gameObject.AddComponent<AnimateFadeScale>();
        // The tap ring restarts every 0.5 seconds.
        fade.loopType = Holoville.HOTween.LoopType.Restart;
        fade.duration = 0.5f;
        handEffect = effect.gameObject;
    }

    static void RegisterPopupsPlay()
    {
        Scene("ReadyRibbonPopup", () =>
        {
            // Passing false means this popup's form gets no slide-out on close.
            var h = PopRoot<ReadyRibbonPopupHandler>("ReadyRibbonPopup", out var form, false);
            SpriteAt(form, "ribbon", Vector3.zero, "ribbon_ready");
            TextAt(form, "text", new Vector3(0, 1f, -1f), "Ready!");
            h.mission = Build.Child<Mission>(form, "mission");
            // The mission row sits 0.8 below the ribbon's centre, under the "Ready!" text.
            h.mission.transform.localPosition = new Vector3(0, -0.8f, -1f);
            MissionSlots(h.mission, "target", 0.4f);
            Build.Fill(h);
        });

        Scene("HowToPlayPopup", () =>
        {
            var h = PopRoot<HowToPlayPopupHandler>("HowToPlayPopup", out var form);
            Build.Child<tk2dSlicedSprite>(form, "bg");
            TextAt(form, "title", new Vector3(0, 6f, -1f), "How to play");

            // Demo 1: the launcher aims at the finger; a blue shot pops the blue group, a red one the red group.
            var t1 = Build.Child<HowToPlayTutorial1>(form, "tutorial1");
            // Both demos sit at z -1, in front of the bg.
            t1.transform.localPosition = new Vector3(0, 0, -1f);
            h.tutorial1 = t1.gameObject;
            TextAt(t1.gameObject, "text", new Vector3(0, 4.8f, -1f), "Match 3 or more bubbles of the same colour!");
            // Neighbours in the demos are 0.78 apart within a row and rows are 0.66 apart, each
            // row shifted by half a step (0.39). For example, blueBubble3 at x -2.72 is -2.33 -
            // 0.39.
            t1.blueBubbles = new[] { PopBubble(t1.gameObject, "blueBubble1", -2.33f, 3.2f, "blue"), PopBubble(t1.gameObject, "blueBubble2", -1.55f, 3.2f, "blue"),
                PopBubble(t1.gameObject, "blueBubble3", -2.72f, 2.54f, "blue") };
            t1.redBubbles = new[] { PopBubble(t1.gameObject, "redBubble1", -0.78f, 3.2f, "red"), PopBubble(t1.gameObject, "redBubble2", -1.16f, 2.54f, "red"),
                PopBubble(t1.gameObject, "redBubble3", -0.78f, 1.88f, "red") };
            // The yellow pair are stored in no field; they only fill the board.
            PopBubble(t1.gameObject, "yellowBubble1", 0f, 3.2f, "yellow");
            PopBubble(t1.gameObject, "yellowBubble2", -0.39f, 2.54f, "yellow");
            // Where the two shots land: next to the blue group, then next to the red one.
            t1.targetBubble1 = Build.Child(t1.gameObject, "targetBubble1", new Vector3(-1.94f, 2.54f, 0));
            t1.targetBubble2 = Build.Child(t1.gameObject, "targetBubble2", new Vector3(-1.55f, 1.88f, 0));
            // The out arguments write straight into the demo's fields.
            PopDemoShooter(t1.gameObject, -2.5f, out t1.shooter, out t1.shootBubble, out t1.hand, out t1.handEffect);
            // directionRoot is a child of the shooter, so the guide dots follow the launcher.
            t1.directionRoot = Build.Child(t1.shooter, "directionRoot");
            t1.pointers = new tk2dSprite[12];
            for (int i = 0; i < t1.pointers.Length; i++)
                t1.pointers[i] = SpriteAt(t1.directionRoot, "pointer" + i, new Vector3(0, 0.8f + 0.4f * i, 0), "guideline_blue");
            // Each demo has its own Close button, which calls OnClickClose on the popup root, not
            // on the demo.
            t1.btnOK = PopButton(t1.gameObject, "Close", h.gameObject, "OnClickClose", new Vector3(0, -5.5f, -2f)).gameObject;

            // Demo 2: a bank shot; the guide line is traced off the walls (the planes) up to the red group.
            var t2 = Build.Child<HowToPlayTutorial2>(form, "tutorial2");
            t2.transform.localPosition = new Vector3(0, 0, -1f);
            h.tutorial2 = t2.gameObject;
            TextAt(t2.gameObject, "text", new Vector3(0, 4.8f, -1f), "Bounce the bubble off the walls!");
            // Empty marks stand for the four walls: 3.9 to each side, 4.2 up and 4.5 down.
            t2.leftPlane = Build.Child(t2.gameObject, "leftPlane", new Vector3(-3.9f, 0, 0));
            t2.rightPlane = Build.Child(t2.gameObject, "rightPlane", new Vector3(3.9f, 0, 0));
            t2.topPlane = Build.Child(t2.gameObject, "topPlane", new Vector3(0, 4.2f, 0));
            t2.bottomPlane = Build.Child(t2.gameObject, "bottomPlane", new Vector3(0, -4.5f, 0));
            // Unlike demo 1's bubbles, these pass true and get colliders. All three share the top
            // row at y 3.2, 0.78 apart.
            t2.redBubbles = new[] { PopBubble(t2.gameObject, "redBubble1", -0.78f, 3.2f, "red", true), PopBubble(t2.gameObject, "redBubble2", 0f, 3.2f, "red", true),
                PopBubble(t2.gameObject, "redBubble3", 0.78f, 3.2f, "red", true) };
            // The target at (0.39, 2.54) sits in the second row, below and between redBubble2 and
            // redBubble3. Both targetBubble and targetBubble1 hold this same object.
            t2.targetBubble = Build.Child(t2.gameObject, "targetBubble", new Vector3(0.39f, 2.54f, 0));
            t2.targetBubble1 = t2.targetBubble;
            PopDemoShooter(t2.gameObject, -3f, out t2.shooter, out t2.shootBubble, out t2.hand, out t2.handEffect);
            // The single guide sprite sits at the origin and starts hidden.
            t2.pointer = SpriteAt(t2.gameObject, "pointer", Vector3.zero, "guideline_red").gameObject;
            t2.pointer.SetActive(false);
            t2.btnOK = PopButton(t2.gameObject, "Close", h.gameObject, "OnClickClose", new Vector3(0, -5.5f, -2f)).gameObject;
            Build.Fill(h);
        });

        Scene("TutorialPopup", () =>
        {
            // The form gets no slide here; the PopupAnimation goes on the message box instead.
            var h = PopRoot<TutorialPopupHandler>("TutorialPopup", out var form, false);
            var root = h.gameObject;
            // curtainBg at z 5 lies behind everything in the popup, including the curtain at z 0.
            h.curtainBg = SpriteAt(root, "curtainBg", new Vector3(0, 0, 5f)).gameObject;
            h.maskRoot = Build.Child(root, "maskRoot");
            h.arrow = Build.Child(root, "arrow");
            // The picture hangs 2.5 below the arrow's origin.
            h.arrowImg = SpriteAt(h.arrow, "arrowImg", new Vector3(0, -2.5f, 0), "tuto_arrow").gameObject;
            h.finger = Build.Child(root, "finger");
            h.fingerImg = SpriteAt(h.finger, "fingerImg", Vector3.zero, "icn_finger").gameObject;
            var direction = Build.Child<ChangeShine>(root, "direction");
            // ChangeShine gets the two direction arrows, placed 1.2 apart.
            direction.arrow1 = SpriteAt(direction.gameObject, "arrow1", new Vector3(-0.6f, 0, 0), "tuto_direction");
            direction.arrow2 = SpriteAt(direction.gameObject, "arrow2", new Vector3(0.6f, 0, 0), "tuto_direction");
            h.direction = direction.gameObject;

            // The message box; it slides up when a tutorial with a background closes.
            h.small = Build.Child(form, "small");
            h.popupAnimation = h.small.AddComponent<PopupAnimation>();
            h.smallBg = Build.Child<tk2dSlicedSprite>(h.small, "smallBg").gameObject;
            h.smallMessage = TextAt(h.smallBg, "smallMessage", new Vector3(0, 0.3f, -1f));
            // smallBtnDown and smallBtnClick share one spot. The OK button at z -2 sits in front
            // of both and calls Close2 on the root.
            h.smallBtnDown = TextAt(h.smallBg, "smallBtnDown", new Vector3(0, -0.8f, -1f), "Touch to continue").gameObject;
            h.smallBtnClick = SpriteAt(h.smallBg, "smallBtnClick", new Vector3(0, -0.8f, -1f), "btn_ok").gameObject;
            h.okBtn = PopButton(h.smallBg, "OK", root, "Close2", new Vector3(0, -0.8f, -2f)).gameObject;
            Build.Fill(h);
        });

        Scene("ClearRibbonPopup", () =>
        {
            var h = PopRoot<ClearRibbonPopupHandler>("ClearRibbonPopup", out var form, false);
            h.chaAni = Build.Child(form, "chaAni");
            SpriteAt(h.chaAni, "rony", Vector3.zero, "cha_rony");
            h.textAni = Build.Child(form, "textAni", new Vector3(0, 0, -1f));
            h.text = SpriteAt(h.textAni, "text", Vector3.zero, "txt_clear");
            h.particles = new GameObject[4];
            for (int i = 0; i < 4; i++)
                h.particles[i] = Build.Child<ParticleSystem>(form, "particle" + i).gameObject;
            h.particles[0].transform.localPosition = new Vector3(-2.5f, 3f, -2f);
            h.particles[1].transform.localPosition = new Vector3(2.5f, 2f, -2f);
            h.particles[2].transform.localPosition = new Vector3(0, 4f, -2f);
            Build.Fill(h);
        });

        Scene("ClearPopup", () =>
        {
            var h = PopRoot<ClearPopupHandler>("ClearPopup", out var form);
            Build.Child<tk2dSlicedSprite>(form, "bg");
            // The stage text is a child of the title sprite, so it moves with it.
            h.titleBg = SpriteAt(form, "titleBg", new Vector3(0, 5f, -1f), "title_normal");
            h.stageText = TextAt(h.titleBg.gameObject, "stageText", new Vector3(0, 0, -1f));
            h.clearText = TextAt(form, "clearText", new Vector3(0, 3.8f, -1f));

            var starRoot = Build.Child(form, "stars", new Vector3(0, 2f, -1f));
            SpriteAt(starRoot, "shine", new Vector3(0, 0, 1f), "fx_shine").gameObject.AddComponent<AnimateShine>();
            h.stars = new tk2dSprite[3];
            h.particles = new GameObject[3];
            h.rewards = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                // x is (i - 1) × 1.8, giving -1.8, 0 and 1.8. The middle star sits 0.3 higher.
                var pos = new Vector3((i - 1) * 1.8f, i == 1 ? 0.3f : 0f, -1f);
                h.stars[i] = SpriteAt(starRoot, "star" + (i + 1), pos, "star_big");
                TextAt(h.stars[i].gameObject, "label", new Vector3(0, 0, -0.5f), "star");
                h.particles[i] = Build.Child<ParticleSystem>(starRoot, "particle" + (i + 1)).gameObject;
                // Each burst sits one unit in front of its star, and each reward sits 1.2 below
                // its star.
                h.particles[i].transform.localPosition = pos + new Vector3(0, 0, -1f);
                h.rewards[i] = Build.Child(starRoot, "reward" + (i + 1), pos + new Vector3(0, -1.2f, 0));
                SpriteAt(h.rewards[i], "coin", Vector3.zero, "coin2");
                // REWARD_COIN is read at indices 0 to 2, so it must hold at least three values.
                TextAt(h.rewards[i], "count", new Vector3(0.5f, 0, -1f), "+" + ClearPopupHandler.REWARD_COIN[i]);
            }
            var bling = Build.Child<Bling>(starRoot, "twinkle");
            bling.transform.localPosition = new Vector3(1.5f, 1f, -2f);
            bling.bling = SpriteAt(bling.gameObject, "light", Vector3.zero);

            h.scoreRoot = Build.Child(form, "scoreRoot", new Vector3(0, -0.5f, -1f));
            SpriteAt(h.scoreRoot, "scoreLabel", Vector3.zero, "txt_score");
            h.scoreText = TextAt(h.scoreRoot, "scoreText", new Vector3(3.2f, 0, 0));
            // The badge sits at the score's height but further left and in front (z -2).
            h.badgeHighScore = SpriteAt(form, "badgeHighScore", new Vector3(-2.5f, -0.5f, -2f), "badge_highscore");
            TextAt(h.badgeHighScore.gameObject, "label", new Vector3(0, 0, -0.5f), "Best score!");
            var coin = SpriteAt(form, "rewardCoin", new Vector3(-0.5f, -1.8f, -1f), "coin2");
            h.rewardCoinText = TextAt(coin.gameObject, "rewardCoinText", new Vector3(1f, 0, 0));

            h.buttonRoot = Build.Child(form, "buttonRoot");
            // The button row sits 4 below the buttonRoot origin. The Close button is made by hand
            // below, at the top right.
            var buttons = PopButtons(h, h.buttonRoot, -4f, "OnClickClose");
            // Next gets its caption sprite; the lookup throws if ClickButtons made no button named
            // Next.
            h.buttonText = SpriteAt(buttons["Next"], "buttonText", new Vector3(0, 0, -1f), "txt_next");
            h.closeBtn = PopButton(form, "Close", h.gameObject, "OnClickClose", new Vector3(4f, 5.5f, -2f)).gameObject;
            Build.Fill(h);
        });

        Scene("ContinuePopup", () =>
        {
            var h = PopRoot<ContinuePopupHandler>("ContinuePopup", out var form);
            Build.Child<tk2dSlicedSprite>(form, "bg");
            TextAt(form, "title", new Vector3(0, 3.5f, -1f), "Continue? 10 more moves for 25 coins");
            h.timerText = TextAt(form, "timerText", new Vector3(0, 1.5f, -1f));
            // The button row sits 2 below centre.
            var buttons = PopButtons(h, form, -2f);
            // The Coin button leaves the row for the top left. The other buttons keep the slots
            // PopButtons computed with Coin counted, so its slot stays empty.
            buttons["Coin"].transform.localPosition = new Vector3(-2f, 5f, -1f);
            SpriteAt(buttons["Coin"], "coin", Vector3.zero, "coin2");
            h.coinText = TextAt(buttons["Coin"], "coinText", new Vector3(1f, 0, -1f));
            // "25" is fixed text, the same figure the title names.
            TextAt(buttons["Continue"], "price", new Vector3(0, 0, -1f), "25");
            Build.Fill(h);
        });

        Scene("FailPopup", () =>
        {
            var h = PopRoot<FailPopupHandler>("FailPopup", out var form);
            Build.Child<tk2dSlicedSprite>(form, "bg");
            // Both characters share the same spot, 1.5 above centre.
            h.rony = SpriteAt(form, "rony", new Vector3(0, 1.5f, -1f), "cha_rony_fail").gameObject;
            h.debby = SpriteAt(form, "debby", new Vector3(0, 1.5f, -1f), "cha_debby").gameObject;
            h.text = TextAt(form, "text", new Vector3(0, -0.5f, -1f));
            PopButtons(h, form, -2.5f);
            Build.Fill(h);
        });

        Scene("ItemStorePopup", () =>
        {
            var h = PopRoot<ItemStorePopupHandler>("ItemStorePopup", out var form);
            h.bg = SpriteAt(form, "bg", Vector3.zero);
            h.title = TextAt(form, "title", new Vector3(0, 4f, -1f));
            h.icon = SpriteAt(form, "icon", new Vector3(0, 2.5f, -1f));
            h.description = TextAt(form, "description", new Vector3(0, 1f, -1f));
            var buttons = PopButtons(h, form, -4.5f, "OnClickItem");
            // Shop leaves the button row for the top left, the same way Coin does in
            // ContinuePopup.
            buttons["Shop"].transform.localPosition = new Vector3(-2f, 5.5f, -1f);
            h.coinText = TextAt(buttons["Shop"], "coinText", new Vector3(1f, 0, -1f));
            // The packs of 1 and 3; the 3-pack's arrows shine.
            var item1 = PopButton(form, "Item1", h.gameObject, "OnClickItem", new Vector3(-1.8f, -1.5f, -1f)).gameObject;
            h.icon1 = SpriteAt(item1, "icon1", new Vector3(0, 0.4f, -1f));
            h.price1 = TextAt(item1, "price1", new Vector3(0.3f, -0.6f, -1f));
            var item3 = PopButton(form, "Item3", h.gameObject, "OnClickItem", new Vector3(1.8f, -1.5f, -1f)).gameObject;
            h.icon2 = SpriteAt(item3, "icon2", new Vector3(0, 0.4f, -1f));
            h.price3 = TextAt(item3, "price3", new Vector3(0.3f, -0.6f, -1f));
            TextAt(item3, "count", new Vector3(0.6f, 0, -1f), "x3");
            var shine = Build.Child<ChangeShine>(item3, "shine");
            // The two shining arrows sit 2 apart, one unit either side of the 3-pack's centre.
            shine.arrow1 = SpriteAt(shine.gameObject, "arrow1", new Vector3(-1f, 0, -1f), "fx_arrow");
            shine.arrow2 = SpriteAt(shine.gameObject, "arrow2", new Vector3(1f, 0, -1f), "fx_arrow");
            Build.Fill(h);
        });
    }
}
