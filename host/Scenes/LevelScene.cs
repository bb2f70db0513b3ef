// Builder for LevelScene: the title, one PackagePage of level slots Level1..Level20 (Level with its
// collider and button) on a horizontal scroll paged by tk2dUIScrollPage, and the page buttons.
using UnityEngine;

public static partial class Builders
{
    static void RegisterLevelScene()
    {
        // Each Scene call pairs a scene name with the lambda that builds it from scratch, starting
        // from a new root.
        Scene("LevelScene", () =>
        {
            var root = Build.Root("LevelScene");
            // The handler sits on the root, and every reference built below ends up in one of its
            // fields.
            var h = root.AddComponent<LevelSceneHandler>();
            h.title = Build.Child(root, "title", new Vector3(0, 6f, -1f));
            h.titleIcon = Build.Child<tk2dSprite>(h.title, "titleIcon");
            h.titleText = Build.Child<tk2dTextMesh>(h.title, "titleText");

            h.scroll = Build.Child<tk2dUIScrollableArea>(root, "scroll");
            // The scroll is limited to the X axis, so content moves only sideways.
            h.scroll.scrollAxes = tk2dUIScrollableArea.Axes.XAxis;
            h.scroll.contentContainer = Build.Child(h.scroll.gameObject, "content");
            var page = Build.Child<PackagePage>(h.scroll.contentContainer, "page");
            // The index runs from 1 to width*height inclusive, so the first slot is Level1 and the
            // slot count equals the product of the two constants.
            for (int i = 1; i <= LevelSceneHandler.width * LevelSceneHandler.height; i++)
            {
                var item = Build.Button(page.gameObject, "Level" + i, null, "OnClickLevel");
                // The click message goes to the slot's own object, where its Level component sits,
                // instead of to a scene-wide target (null above).
                item.sendMessageTarget = item.gameObject;
                var level = item.gameObject.AddComponent<Level>();
                level.collider = item.GetComponent<BoxCollider>();
                level.bg = Build.Child<tk2dSprite>(level.gameObject, "bg");
                level.num = Build.Child<tk2dTextMesh>(level.gameObject, "num");
                level.badge = Build.Child<tk2dSprite>(level.gameObject, "badge");
                // The three stars, star1 to star3, sit under a shared "stars" child 0.5 below the
                // slot centre and 0.1 in front of it.
                var stars = Build.Child(level.gameObject, "stars", new Vector3(0, -0.5f, -0.1f));
                level.stars = new tk2dSprite[3];
                for (int s = 0; s < 3; s++)
                    level.stars[s] = Build.Child<tk2dSprite>(stars, "star" + (s + 1));
            }

            h.scrollPage = Build.Child<tk2dUIScrollPage>(root, "scrollPage");
            h.scrollPage.scrollableArea = h.scroll;
            // The handler is also the page listener, so page changes reach the same object that
            // holds prevPage and nextPage.
            h.scrollPage.listener = h;

            var buttons = Build.Child(root, "buttons", new Vector3(0, -6f, -1f));
            ClickButtons(h, buttons, "OnClickClear");
            // These lookups depend on ClickButtons having created children named PrevPage and
            // NextPage under "buttons". Otherwise Transform.Find returns null and the .gameObject
            // access throws.
            h.prevPage = buttons.transform.Find("PrevPage").gameObject;
            h.nextPage = buttons.transform.Find("NextPage").gameObject;
            // The two page buttons sit 4 units either side of centre, replacing wherever
            // ClickButtons put them.
            h.prevPage.transform.localPosition = new Vector3(-4f, 0, 0);
            h.nextPage.transform.localPosition = new Vector3(4f, 0, 0);

            Build.Fill(h);
        });
    }
}
