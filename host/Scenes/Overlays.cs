// Builders for the overlays: TopOverlay (back, coin count and store, star count) and BottomOverlay (menu).
using UnityEngine;

public static partial class Builders
{
    static void RegisterOverlays()
    {
        Scene("TopOverlay", () =>
        {
            var root = Build.Root("TopOverlay");
            // The top overlay sits on the top edge of the view at z -5, behind the popups at
            // PopupZ -6.
            root.transform.localPosition = new Vector3(0, HostApp.OrthographicSize, -5f);
            var h = root.AddComponent<TopOverlayHandler>();
            // The row sits 0.8 below the top edge, so it stays inside the screen.
            h.topUI = Build.Child(root, "topUI", new Vector3(0, -0.8f, 0));
            Build.Button(h.topUI, "Back", root, "OnClickBack").transform.localPosition = new Vector3(-4f, 0, 0);
            var coin = Build.Button(h.topUI, "Coin", root, "OnClickCoin");
            coin.transform.localPosition = new Vector3(2.5f, 0, 0);
            h.coinCount = Build.Child<tk2dTextMesh>(coin.gameObject, "coinCount");
            // The star count has no button; it is a plain child 1 unit left of centre.
            var star = Build.Child(h.topUI, "star", new Vector3(-1f, 0, 0));
            h.starCount = Build.Child<tk2dTextMesh>(star, "starCount");
            Build.Fill(h);
        });

        Scene("BottomOverlay", () =>
        {
            var root = Build.Root("BottomOverlay");
            // The bottom overlay sits on the bottom edge. Its Menu button, 4 left and 0.8 up, is
            // the same spot where MenuPopup stacks its own buttons.
            root.transform.localPosition = new Vector3(0, -HostApp.OrthographicSize, -5f);
            var h = root.AddComponent<BottomOverlayHandler>();
            h.bottomUI = Build.Child(root, "bottomUI");
            Build.Button(h.bottomUI, "Menu", root, "OnClickMenu").transform.localPosition = new Vector3(-4f, 0.8f, 0);
            Build.Fill(h);
        });
    }
}
