// Builders for the popups opened outside play: QuitPopup, StorePopup (packs Pack1..Pack5), MenuPopup,
// NotEnoughStarPopup, RewardPopup, SevenDaysPopup; plus the helpers every popup builder shares (root with
// handler and curtain, a form that stretches and slides out, jelly buttons, texts).
using System.Linq;
using UnityEngine;
using PriveLio.UI;

public static partial class Builders
{
    // Popups sit in front of the scene (z 0) and the overlays (z -5).
    const float PopupZ = -6f;

    // The root "name" with its handler T and the curtain; a form under it that StretcherForm scales and,
    // when slide, PopupAnimation moves up when the popup closes.
    static T PopRoot<T>(string name, out GameObject form, bool slide = true) where T : Component
    {
        // The root is placed at PopupZ, in front of the scene and the overlays.
        var root = Build.Root(name);
        root.transform.localPosition = new Vector3(0, 0, PopupZ);
        var h = root.AddComponent<T>();
        // The curtain is at the root's origin and z 0, one unit behind the form at -1.
        PopCurtain(h, SpriteAt(root, "curtain", Vector3.zero).gameObject);
        form = Build.Child(root, "form", new Vector3(0, 0, -1f));
        // StretcherForm sits on the root and is told which child to scale.
        root.AddComponent<StretcherForm>().form = form;
        // ReadyRibbonPopup, TutorialPopup and ClearRibbonPopup pass false and get no
        // PopupAnimation on their form.
        if (slide)
        {
            var anim = form.AddComponent<PopupAnimation>();
            anim.CloseDirection = DIRECTION.UP;
            // On close, the form slides upward over 0.3 seconds.
            anim.CloseDuration = 0.3f;
        }
        return h;
    }

    // The screen-wide sprite that stops touches behind the popup, in the handler's private curtain field if any.
    static void PopCurtain(Component h, GameObject curtain)
    {
        // The curtain is sized to 10 by 17.75 units, the same size as the MainScene background.
        curtain.GetComponent<tk2dSprite>().SpriteSize = new Vector2(10f, 17.75f);
        // GetField with NonPublic finds private fields declared on the handler's own type, not
        // private fields declared only in a base class. When no such field exists, nothing is
        // stored and no error is raised.
        var field = h.GetType().GetField("curtain", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        if (field != null)
            field.SetValue(h, curtain);
    }

    // A button whose image springs on press (JellyButtonTween on its child image).
    static tk2dUIItem PopJelly(tk2dUIItem item)
    {
        var jelly = item.gameObject.AddComponent<JellyButtonTween>();
        jelly.uiItem = item;
        jelly.mode = JellyButtonTween.TWEEN_MODE.CHILD;
        // Build.Child creates the "image" child here, and the tween targets its transform. Later
        // lookups of "image" rely on this name.
        jelly.target = Build.Child<tk2dSprite>(item.gameObject, "image").transform;
        return item;
    }

    static tk2dUIItem PopButton(GameObject parent, string name, GameObject target, string method, Vector3 pos)
    {
        var item = Build.Button(parent, name, target, method);
        // The position is set after the button is made; the same item comes back wrapped by
        // PopJelly.
        item.transform.localPosition = pos;
        return PopJelly(item);
    }

    // ClickButtons under parent, each a jelly button laid out in a row at y; returns the buttons by name.
    static System.Collections.Generic.Dictionary<string, GameObject> PopButtons(Component h, GameObject parent, float y, params string[] skip)
    {
        // Children are counted before and after ClickButtons, so only the buttons it added are
        // taken. This relies on new children going to the end of the sibling list, which is where
        // Unity puts a newly parented child.
        int before = parent.transform.childCount;
        ClickButtons(h, parent, skip);
        var made = Enumerable.Range(before, parent.transform.childCount - before).Select(i => parent.transform.GetChild(i).gameObject).ToList();
        for (int i = 0; i < made.Count; i++)
        {
            // The row is centred on 0 with 2.5 between buttons. With three buttons, x is -2.5, 0
            // and 2.5; with two, -1.25 and 1.25; a single button sits at 0.
            made[i].transform.localPosition = new Vector3((i - (made.Count - 1) * 0.5f) * 2.5f, y, -1f);
            PopJelly(made[i].GetComponent<tk2dUIItem>());
        }
        // Keys are the GameObject names, so two buttons with the same name make ToDictionary
        // throw.
        return made.ToDictionary(g => g.name);
    }

    static void RegisterPopups()
    {
        Scene("QuitPopup", () =>
        {
            // The form comes back through the out parameter, and the builder fills it.
            var h = PopRoot<QuitPopupHandler>("QuitPopup", out var form);
            Build.Child<tk2dSlicedSprite>(form, "bg");
            TextAt(form, "message", new Vector3(0, 1f, -1f), "Do you want to quit?");
            PopButtons(h, form, -1.5f);
            Build.Fill(h);
        });

        Scene("StorePopup", () =>
        {
            var h = PopRoot<StorePopupHandler>("StorePopup", out var form);
            Build.Child<tk2dSlicedSprite>(form, "bg");
            TextAt(form, "title", new Vector3(0, 6f, -1f), "Store");
            var coin = SpriteAt(form, "coin", new Vector3(-1f, 4.8f, -1f), "coin2");
            h.coinCount = TextAt(coin.gameObject, "coinCount", new Vector3(1f, 0, 0));
            h.scroll = Build.Child<tk2dUIScrollableArea>(form, "scroll");
            h.scroll.transform.localPosition = new Vector3(0, 4f, -1f);
            h.scroll.contentContainer = Build.Child(h.scroll.gameObject, "content");
            // The scroll starts 4 above centre and shows 8 units of content.
            h.scroll.VisibleAreaLength = 8f;
            // The packs in the order of the shop-item file: the coin packs, then the non-consumable.
            string[] iaps = { "coin100", "coin550", "coin1200", "coin2500", "noads" };
            h.storeItems = new StoreItem[iaps.Length];
            for (int i = 0; i < iaps.Length; i++)
            {
                var item = PopJelly(Build.Button(h.scroll.contentContainer, "Pack" + (i + 1), null, "CoOnClickItem"));
                // The button had no target at creation; this points its message at the pack's own
                // object, where StoreItem is added next.
                item.sendMessageTarget = item.gameObject;
                h.storeItems[i] = item.gameObject.AddComponent<StoreItem>();
                h.storeItems[i].iap = iaps[i];
                // The label shows the product id itself.
                TextAt(item.gameObject, "label", new Vector3(0, 0, -1f), iaps[i]);
            }
            // The button row sits 6.5 below centre, under the scroll.
            PopButtons(h, form, -6.5f);
            Build.Fill(h);
        });

        Scene("MenuPopup", () =>
        {
            var root = Build.Root("MenuPopup");
            // The root sits on the bottom edge so bottomUI lines up with BottomOverlay. bg and
            // curtain are raised by the same amount, back to screen centre.
            root.transform.localPosition = new Vector3(0, -HostApp.OrthographicSize, PopupZ);
            var h = root.AddComponent<MenuPopupHandler>();
            h.bg = SpriteAt(root, "bg", new Vector3(0, HostApp.OrthographicSize, 1f)).gameObject;
            PopCurtain(h, SpriteAt(root, "curtain", new Vector3(0, HostApp.OrthographicSize, -20f)).gameObject);
            h.bottomUI = Build.Child(root, "bottomUI");
            // The menu button (where the bottom overlay's is) closes; the others fan out from it.
            var buttons = PopButtons(h, h.bottomUI, 0.8f);
            foreach (var b in buttons.Values)
                b.transform.localPosition = new Vector3(-4f, 0.8f, 1f);
            // Each lookup throws KeyNotFoundException if ClickButtons made no button of that name.
            h.menu = buttons["Close"];
            h.bgm = buttons["SettingBgm"];
            h.sfx = buttons["SettingSfx"];
            h.notice = buttons["SettingNotice"];
            h.feedback = buttons["FeedBack"];
            h.gamecenter = buttons["Achievement"];
            h.colorBlind = buttons["BlindMode"];
            h.exit = buttons["Exit"];
            // Each icon is the "image" child PopJelly created, so these lookups depend on
            // PopButtons having run first.
            h.bgmIcon = h.bgm.transform.Find("image").GetComponent<tk2dSprite>();
            h.sfxIcon = h.sfx.transform.Find("image").GetComponent<tk2dSprite>();
            h.noticeIcon = h.notice.transform.Find("image").GetComponent<tk2dSprite>();
            h.gamecenterIcon = h.gamecenter.transform.Find("image").GetComponent<tk2dSprite>();
            h.colorBlindIcon = h.colorBlind.transform.Find("image").GetComponent<tk2dSprite>();
            Build.Fill(h);
        });

        Scene("NotEnoughStarPopup", () =>
        {
            var h = PopRoot<NotEnoughStarPopupHandler>("NotEnoughStarPopup", out var form);
            Build.Child<tk2dSlicedSprite>(form, "bg");
            TextAt(form, "title", new Vector3(0, 3f, -1f), "Not enough stars");
            h.textRoot = Build.Child(form, "textRoot").transform;
            // The star sits 3.5 right of the text root, and the required count sits beside it at
            // 4.32.
            var star = SpriteAt(h.textRoot.gameObject, "star", new Vector3(3.5f, 0, 0), "star");
            star.gameObject.AddComponent<AnimateScaleUpAndDown>();
            h.requireStarCountText = TextAt(h.textRoot.gameObject, "requireStarCountText", new Vector3(4.32f, 0, 0));
            h.text = TextAt(h.textRoot.gameObject, "text", Vector3.zero, "more stars needed");
            var buttons = PopButtons(h, form, -2.5f);
            // The price and coin are children of the UnlockNow button, so they move with it.
            h.price = TextAt(buttons["UnlockNow"], "price", new Vector3(0.3f, 0, -1f));
            SpriteAt(buttons["UnlockNow"], "coin", new Vector3(-0.6f, 0, -1f), "coin2");
            Build.Fill(h);
        });

        Scene("RewardPopup", () =>
        {
            var h = PopRoot<RewardPopupHandler>("RewardPopup", out var form);
            Build.Child<tk2dSlicedSprite>(form, "bg");
            TextAt(form, "title", new Vector3(0, 3f, -1f), "Planet cleared!");
            SpriteAt(form, "shine", new Vector3(0, 1f, -0.5f), "fx_shine").gameObject.AddComponent<AnimateShine>();
            SpriteAt(form, "coin", new Vector3(0, 1f, -1f), "coin2").gameObject.AddComponent<AnimateScaleUpAndDown>();
            h.coinCount = TextAt(form, "coinCount", new Vector3(0, -0.5f, -1f));
            PopButtons(h, form, -2.5f);
            Build.Fill(h);
        });

        Scene("SevenDaysPopup", () =>
        {
            var h = PopRoot<SevenDaysPopupHandler>("SevenDaysPopup", out var form);
            Build.Child<tk2dSlicedSprite>(form, "bg");
            TextAt(form, "title", new Vector3(0, 6f, -1f), "7 days reward");
            var calendar = Build.Child(form, "calendar", new Vector3(0, 2f, -1f));
            h.days = new RewardItem[7];
            for (int i = 0; i < 7; i++)
            {
                var day = h.days[i] = Build.Child<RewardItem>(calendar, "Day" + (i + 1));
                // Days 1 to 6 fill a 3-by-2 grid, and day 7 sits alone below. i % 3 gives the
                // column x of -2.6, 0 or 2.6. i / 3 is integer division and picks the row, so Day5
                // (i = 4) lands at (0, -0.6) and Day7 at (0, -3.2).
                day.transform.localPosition = i < 6 ? new Vector3((i % 3 - 1) * 2.6f, 2f - i / 3 * 2.6f, 0) : new Vector3(0, -3.2f, 0);
                day.bg = Build.Child<tk2dSlicedSprite>(day.gameObject, "bg");
                day.fg = Build.Child<tk2dSlicedSprite>(day.gameObject, "fg");
                // The gift box day shows the box where the others show their item icon.
                if (i < 6)
                    day.icon = SpriteAt(day.gameObject, "icon", new Vector3(0, 0.2f, -1f));
                else
                    day.box = (Spine.Unity.SkeletonAnimation)Build.Add(Build.Child(day.gameObject, "box", new Vector3(0, 0.2f, -1f)), typeof(Spine.Unity.SkeletonAnimation));
                // The check mark at z -2 lies in front of the icon or box at -1.
                day.check = SpriteAt(day.gameObject, "check", new Vector3(0, 0.2f, -2f), "icon_check");
                day.countRoot = SpriteAt(day.gameObject, "countRoot", new Vector3(0, -0.6f, -1f));
                day.countText = TextAt(day.countRoot.gameObject, "countText", Vector3.zero);
                day.dayText = TextAt(day.gameObject, "dayText", new Vector3(0, 0.9f, -1f));
            }
            var buttons = PopButtons(h, form, -6.5f);

            // Today's reward, shown by Get: the item (or the gift box bursting), its count, the paper and OK.
            h.rewardRoot = Build.Child(form, "rewardRoot", new Vector3(0, 0, -3f));
            h.rewardAni = Build.Child(h.rewardRoot, "rewardAni");
            SpriteAt(h.rewardAni, "shine", new Vector3(0, 0.5f, 0.5f), "fx_shine").gameObject.AddComponent<AnimateShine>();
            h.rewardIcon = SpriteAt(h.rewardAni, "rewardIcon", new Vector3(0, 0, -3f));
            h.rewardBox = (Spine.Unity.SkeletonAnimation)Build.Add(Build.Child(h.rewardAni, "rewardBox"), typeof(Spine.Unity.SkeletonAnimation));
            h.rewardTextRoot = Build.Child(h.rewardAni, "rewardTextRoot").transform;
            SpriteAt(h.rewardTextRoot.gameObject, "get", Vector3.zero, "txt_get");
            h.rewardCount = TextAt(h.rewardTextRoot.gameObject, "rewardCount", new Vector3(3.15f, 0, -1f));
            h.rewardText = TextAt(h.rewardTextRoot.gameObject, "rewardText", new Vector3(4f, 0, -1f));
            h.coloredPaper = Build.Child(h.rewardRoot, "coloredPaper", new Vector3(0, 2f, -1f));
            var bling = Build.Child<Bling>(h.coloredPaper, "twinkle");
            bling.bling = SpriteAt(bling.gameObject, "light", Vector3.zero);
            h.btnOK = buttons["OK"];
            // With worldPositionStays false, local values are kept, and the next line places OK 4
            // below rewardRoot. From here on the button is shown and hidden with rewardRoot
            // instead of sitting in the bottom row.
            h.btnOK.transform.SetParent(h.rewardRoot.transform, false);
            h.btnOK.transform.localPosition = new Vector3(0, -4f, -1f);
            Build.Fill(h);
        });
    }
}
