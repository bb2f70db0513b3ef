// The pooled molds the game loads by name through BMPool (Resources): Bubble, Effect (its clear child
// runs EffectClear), WordEffect, ScorePoint, CircleMask, and the Spine skeletons BossBubble and CarrotBubble.
using UnityEngine;
using Spine.Unity;

public static partial class Builders
{
    /// <summary>
    /// Each Mold call pairs a name with a factory that builds the object from scratch. Every
    /// factory returns its root.
    /// </summary>
    static void RegisterMolds()
    {
        // A bubble or cover of any type (Bubble.SetBubble/SetCover take the look from the grid's
        // definitions). Its collider radius 0.4 is what Bubble.Reset sets back.
        Mold("Bubble", () =>
        {
            var go = Build.Root("Bubble");
            var b = go.AddComponent<Bubble>();
            b.collider = go.AddComponent<CircleCollider2D>();
            b.collider.radius = 0.4f;
            // The layers stack by z: bgSprite 0.1 behind, sprite at 0, fgSprite 0.1 in front.
            // blindText at -0.2 is in front of all three.
            b.bgSprite = SpriteAt(go, "bgSprite", new Vector3(0, 0, 0.1f), "crystal_bottom");
            b.sprite = SpriteAt(go, "sprite", Vector3.zero, "bbl_red");
            b.fgSprite = SpriteAt(go, "fgSprite", new Vector3(0, 0, -0.1f), "crystal_top");
            // Only the colour sprite starts visible; the crystal layers, the animator child and
            // blindText all start switched off.
            b.bgSprite.gameObject.SetActive(false);
            b.fgSprite.gameObject.SetActive(false);
            b.puddingAni = b.sprite.gameObject.AddComponent<PuddingAnimation>();
            // PuddingAnimation is added to the colour sprite but disabled, so it does nothing
            // until something enables it.
            b.puddingAni.enabled = false;
            b.tk2dAnimator = Build.Child<tk2dSpriteAnimator>(go, "tk2dAnimator");
            Build.Add(b.tk2dAnimator.gameObject, typeof(tk2dSprite));
            b.tk2dAnimator.gameObject.SetActive(false);
            b.blindText = TextAt(go, "blindText", new Vector3(0, 0, -0.2f));
            b.blindText.gameObject.SetActive(false);
            return go;
        });

        Mold("Effect", () =>
        {
            var go = Build.Root("Effect");
            var e = go.AddComponent<Effect>();
            // There are ten materials, indexed 0 to 9, each created from the name fx_bubble_ plus
            // its index.
            e.bubbleMaterials = new Material[10];
            for (int i = 0; i < e.bubbleMaterials.Length; i++)
                e.bubbleMaterials[i] = new Material("fx_bubble_" + i);
            e.cloud = SpriteAt(go, "cloud", Vector3.zero, "fx_cloud").gameObject;
            e.debby = SpriteAt(go, "debby", Vector3.zero, "fx_debbie").gameObject;
            e.clear = Build.Child(go, "clear");
            var clear = e.clear.AddComponent<EffectClear>();
            clear.sprites = new tk2dSprite[4];
            for (int i = 0; i < clear.sprites.Length; i++)
            {
                // The angles step by a quarter turn starting from an eighth turn: 45°, 135°, 225°
                // and 315°. At radius 1.2, piece1 sits at about (0.85, 0.85, 0), and the others
                // sit in the other three diagonal corners.
                float a = Mathf.PI * 0.5f * i + Mathf.PI * 0.25f;
                clear.sprites[i] = SpriteAt(e.clear, "piece" + (i + 1), new Vector3(Mathf.Cos(a), Mathf.Sin(a), 0) * 1.2f, "fx_crystal_piece");
            }
            clear.animation = Build.Child<SkeletonAnimation>(e.clear, "animation");
            e.monsterClear = SpriteAt(go, "monsterClear", Vector3.zero, "fx_monster_clear").gameObject;
            e.shoot = SpriteAt(go, "shoot", Vector3.zero, "fx_shoot").gameObject;
            e.destroyIceBubble = SpriteAt(go, "destroyIceBubble", Vector3.zero, "fx_ice").gameObject;
            e.destroyNormalBubble = Build.Child(go, "destroyNormalBubble");
            e.particleBubble = Build.Child<ParticleSystem>(e.destroyNormalBubble, "particleBubble");
            e.particleBubble.gameObject.AddComponent<Renderer>();
            e.tk2dAnimator = Build.Child<tk2dSpriteAnimator>(go, "tk2dAnimator");
            Build.Add(e.tk2dAnimator.gameObject, typeof(tk2dSprite));
            // Every effect child starts inactive, while the Effect root itself stays active.
            foreach (var child in new[] { e.cloud, e.debby, e.clear, e.monsterClear, e.shoot, e.destroyIceBubble, e.destroyNormalBubble, e.tk2dAnimator.gameObject })
                child.SetActive(false);
            return go;
        });

        Mold("WordEffect", () =>
        {
            var go = Build.Root("WordEffect");
            // At z -8 the word sits well in front of bubbles and effects built at z 0.
            go.AddComponent<WordEffect>().image = SpriteAt(go, "image", new Vector3(0, 0, -8f), "txtfx_Great");
            return go;
        });

        Mold("ScorePoint", () =>
        {
            var go = Build.Root("ScorePoint");
            // The text is nudged 0.04 left and placed at z -15, in front of the word effects at
            // -8.
            go.AddComponent<ScorePoint>().text = TextAt(go, "text", new Vector3(-0.04f, 0f, -15f));
            return go;
        });

        Mold("CircleMask", () =>
        {
            var go = Build.Root("CircleMask");
            Build.Add(go, typeof(tk2dSprite));
            go.GetComponent<tk2dSprite>().spriteName = "circle_mask";
            return go;
        });

        // BossBubble is the bare skeleton base with no component of its own. CarrotBubble builds
        // on the same base and adds its component and a glow.
        Mold("BossBubble", () => Skeleton("BossBubble"));

        Mold("CarrotBubble", () =>
        {
            var go = Skeleton("CarrotBubble");
            var carrot = go.AddComponent<CarrotBubble>();
            // The glow is behind the skeleton (z 0.2) and starts hidden.
            carrot.glow = SpriteAt(go, "glow", new Vector3(0, 0, 0.2f), "fx_glow").gameObject;
            carrot.glow.SetActive(false);
            return go;
        });
    }

    // A Spine character Bubble.GetAnimator hangs on a bubble, with the legacy Animation it plays on defeat.
    static GameObject Skeleton(string name)
    {
        // Nothing on the two components is set here; callers add whatever else the mold needs.
        var go = Build.Root(name);
        go.AddComponent<SkeletonAnimation>();
        go.AddComponent<Animation>();
        return go;
    }
}
