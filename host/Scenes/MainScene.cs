// Builder for MainScene: the title screen with the logo, the Play button, the spaceship flying in along
// its spline, and the decor (falling stars, the logo shine, a comet on a looping spline).
using UnityEngine;

public static partial class Builders
{
    static void RegisterMainScene()
    {
        Scene("MainScene", () =>
        {
            var root = Build.Root("MainScene");
            var h = root.AddComponent<MainSceneHandler>();
            h.form = Build.Child(root, "form");
            var bg = Build.Child<tk2dSprite>(h.form, "bg");
            // The background is 10 by 17.75 units, the same size PopCurtain gives the popup
            // curtains.
            bg.SpriteSize = new Vector2(10f, 17.75f);
            // The handler keeps the background's Renderer, not the sprite component.
            h.bg = bg.GetComponent<Renderer>();

            var shine = Build.Child<tk2dSprite>(h.form, "shine");
            // Shine and logo share the point (0, 4); the shine at z 1 lies behind the logo at z
            // -1.
            shine.transform.localPosition = new Vector3(0, 4f, 1f);
            shine.gameObject.AddComponent<AnimateShine>();
            h.logo = Build.Child<AnimateScaleUpAndDown>(h.form, "logo");
            h.logo.transform.localPosition = new Vector3(0, 4f, -1f);
            Build.Child<tk2dSprite>(h.logo.gameObject, "image");

            for (int i = 0; i < 2; i++)
            {
                // Both stars use the same alpha and the same Y range of -2 to 9. initDelay is the
                // loop index, so star1 starts with delay 0 and star2 with delay 1.
                var star = Build.Child<AnimateMainStar>(h.form, "star" + (i + 1));
                star.sprite = Build.Child<tk2dSprite>(star.gameObject, "sprite");
                star.maxAlpha = 0.8f;
                star.minY = -2f;
                star.maxY = 9f;
                star.initDelay = i;
            }

            h.spaceship = Build.Child<Spaceship>(h.form, "spaceship");
            Build.Child<tk2dSprite>(h.spaceship.gameObject, "image");
            h.path = Build.Child<BezierSpline>(h.form, "path");
            // The ship's path has four control points, all at z -2, running from the upper right
            // (6, 3) down to (-1, -1).
            h.path.points = new[] { new Vector3(6f, 3f, -2f), new Vector3(4f, 5f, -2f), new Vector3(1f, 2f, -2f), new Vector3(-1f, -1f, -2f) };

            var orbit = Build.Child<BezierSpline>(h.form, "orbit");
            // The orbit has seven points, and the first and last are both (-3, -4, 0), so the path
            // already closes on itself before Loop is set. The comet takes 8 (its duration) per
            // lap in Loop mode.
            orbit.points = new[] { new Vector3(-3f, -4f, 0f), new Vector3(-3f, -7f, 0f), new Vector3(3f, -7f, 0f), new Vector3(3f, -4f, 0f),
                new Vector3(3f, -1f, 0f), new Vector3(-3f, -1f, 0f), new Vector3(-3f, -4f, 0f) };
            orbit.Loop = true;
            var comet = Build.Child<SplineWalker>(h.form, "comet");
            comet.spline = orbit;
            comet.duration = 8f;
            comet.mode = SplineWalkerMode.Loop;
            Build.Child<tk2dSprite>(comet.gameObject, "image");

            // The click goes to the root, where MainSceneHandler sits.
            var play = Build.Button(h.form, "Play", root, "OnClickPlay");
            play.transform.localPosition = new Vector3(0, -3f, -1f);
            // This is the same springy setup as PopJelly in Popups, written out here: the tween
            // drives the child "image", not the button itself.
            var jelly = play.gameObject.AddComponent<JellyButtonTween>();
            jelly.uiItem = play;
            jelly.mode = JellyButtonTween.TWEEN_MODE.CHILD;
            jelly.target = Build.Child<tk2dSprite>(play.gameObject, "image").transform;

            Build.Fill(h);
        });
    }
}
