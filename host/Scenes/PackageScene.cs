// Builder for PackageScene: the planet map. Planets Planet1..Planet5 (each a Planet with its own
// button and collider) sit on the scrolling content with the spaceship; the background layers scroll
// along; decor: twinkles on the planets, a dotted trail built along a spline, a shooting star.
using UnityEngine;

public static partial class Builders
{
    /// <summary>
    /// Every layer gets a "content" child as its contentContainer; anything that should scroll goes
    /// under it.
    /// </summary>
    static tk2dUIScrollableArea ScrollArea(GameObject parent, string name)
    {
        var area = Build.Child<tk2dUIScrollableArea>(parent, name);
        area.contentContainer = Build.Child(area.gameObject, "content");
        return area;
    }

    static void RegisterPackageScene()
    {
        Scene("PackageScene", () =>
        {
            var root = Build.Root("PackageScene");
            var h = root.AddComponent<PackageSceneHandler>();
            h.banner = Build.Child(root, "banner");
            // The screen is lowered by the orthographic size, so all four layers start at the
            // bottom edge of the view.
            var screen = Build.Child(h.banner, "screen", new Vector3(0, -HostApp.OrthographicSize, 0));
            h.scrollBg = ScrollArea(screen, "scrollBg");
            h.scrollStar = ScrollArea(screen, "scrollStar");
            h.scrollPlanetPieces = ScrollArea(screen, "scrollPlanetPieces");
            h.scroll = ScrollArea(screen, "scroll");
            // Only the main scroll gets a message target: it sends OnScroll to the root, where
            // PackageSceneHandler sits. The other three layers are given none here.
            h.scroll.sendMessageTarget = root;
            h.scroll.SendMessageOnScrollMethodName = "OnScroll";
            var content = h.scroll.contentContainer;

            // There is one Planet per package, so lastPackage sets both the array length and the
            // number of planet buttons.
            h.planets = new Planet[PackageSceneHandler.lastPackage];
            for (int i = 0; i < h.planets.Length; i++)
            {
                var item = Build.Button(content, "Planet" + (i + 1), null, "OnClickPackage");
                // Clicks go to the planet's own object, where the Planet component is added below.
                item.sendMessageTarget = item.gameObject;
                // Even indices go left (x -1.5) and odd ones right (x 2), each 8 higher than the
                // last. Planet1 is at (-1.5, 3.5), Planet2 at (2, 11.5) and Planet3 at (-1.5,
                // 19.5).
                item.transform.localPosition = new Vector3(i % 2 == 0 ? -1.5f : 2f, 3.5f + 8f * i, -1f);
                var p = h.planets[i] = item.gameObject.AddComponent<Planet>();
                p.starForm = Build.Child(p.gameObject, "starForm", new Vector3(0, -2f, -1f));
                p.starCount = Build.Child<tk2dTextMesh>(p.starForm, "starCount");
                p.title = Build.Child(p.gameObject, "title", new Vector3(0, -1.5f, -1f));
                Build.Child<tk2dTextMesh>(p.title, "text").text = "Planet " + (i + 1);
                p.cloud = Build.Child(p.gameObject, "cloud", new Vector3(0, 0, -2f));
                Build.Child<tk2dTextMesh>(p.cloud, "text").text = "Clouds";
                Build.Fill(p, ("decos", 2));
                // Beside the planet's button rather than in it, so `show` lists the button without the twinkle.
                var bling = Build.Child<Bling>(content, "twinkle" + (i + 1));
                // The twinkle sits one unit up, one unit right and one unit in front of its
                // planet.
                bling.transform.localPosition = item.transform.localPosition + new Vector3(1f, 1f, -1f);
                bling.bling = Build.Child<tk2dSprite>(bling.gameObject, "light");
            }

            h.commingsoon = Build.Child(content, "commingsoon");
            Build.Child<tk2dTextMesh>(h.commingsoon, "text").text = "Coming soon";
            // The ship is on the content, so it scrolls with the planets; z -7 puts it in front of
            // them.
            var ship = Build.Child(content, "spaceship", new Vector3(0, 0, -7f));
            h.spaceship = ship.AddComponent<Spaceship>();
            h.spaceshipSkeletonAnimator = (Spine.Unity.SkeletonAnimation)Build.Add(ship, typeof(Spine.Unity.SkeletonAnimation));
            h.spaceshipAnimator = ship.AddComponent<Animation>();

            // The dotted trail between the planets: a spline through them, dots placed along it.
            var trail = Build.Child<BezierSpline>(content, "trail");
            // All trail points are at z 1, behind the planets. The first, fourth and last points
            // equal the positions of Planet1, Planet2 and Planet3, so the dots run through them.
            trail.points = new[] { new Vector3(-1.5f, 3.5f, 1f), new Vector3(3f, 6f, 1f), new Vector3(4f, 9f, 1f), new Vector3(2f, 11.5f, 1f),
                new Vector3(0f, 14f, 1f), new Vector3(-3.5f, 16f, 1f), new Vector3(-1.5f, 19.5f, 1f) };
            var dot = Build.Child<tk2dSprite>(content, "dot");
            var decorator = trail.gameObject.AddComponent<SplineDecorator>();
            decorator.spline = trail;
            decorator.frequency = 12;
            decorator.items = new[] { dot.transform };
            // Build runs while the template dot is still active; only afterwards is the dot itself
            // hidden.
            decorator.Build();
            dot.gameObject.SetActive(false);

            // The shooting star hangs under the root, not the content, so it does not scroll with
            // the map.
            var shootingStar = Build.Child<LinePoint>(root, "shootingStar");
            shootingStar.startPoint = new Vector2(-4f, 7f);
            shootingStar.nextPoint = new Vector2(4f, 3f);
            // Assigning a Vector2 to position sets z to 0. The Line gets the same two end points.
            shootingStar.transform.position = shootingStar.startPoint;
            var line = shootingStar.gameObject.AddComponent<Line>();
            line.p0 = shootingStar.startPoint;
            line.p1 = shootingStar.nextPoint;
            Build.Child<tk2dSprite>(shootingStar.gameObject, "image");

            Build.Fill(h);
        });
    }
}
