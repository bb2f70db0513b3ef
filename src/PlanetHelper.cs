/*
 * Shows one package as a planet and supplies the spaceship's flight waypoints. SetPlanet draws the
 * planet in one of two states from the package's seen-animation flag. If the animation is unseen,
 * the planet is greyed out and covered by a cloud with its collider off; otherwise it is in full
 * color with its title and star count. ShowHideCloud switches to the full-color state and plays
 * the cloud animation once as the reveal. A click forwards the stored package to
 * PackageSceneHandler. PlanetHelper returns a fixed list of ten local positions for each planet
 * index.
 */
using UnityEngine;

public class Planet : MonoBehaviour
{
    public tk2dSprite image;
    public tk2dSprite[] decos;
    public GameObject title;
    public GameObject starForm;
    public tk2dTextMesh starCount;
    public GameObject cloud;
    public Spine.Unity.SkeletonAnimation cloudSkeletonAnimator;

    BoxCollider col;
    /// <summary>
    /// Set by SetPlanet. ShowHideCloud and the click both read it, so SetPlanet must run before
    /// either.
    /// </summary>
    Data.Package package;

    private void Awake()
    {
        col = this.GetComponent<BoxCollider>();
    }

    public void SetPlanet(Data.Package _package)
    {
        package = _package;
        if (package.record.isSeeOpenAni == false)
        {
            // With the collider off, the covered planet does not take clicks until it is revealed.
            col.enabled = false;
            image.color = new Color(0.69f, 0.69f, 0.69f, 1);
            for (int i = 0, cnt = decos.Length; i < cnt; ++i)
            {
                decos[i].color = new Color(0.69f, 0.69f, 0.69f, 1);
            }
            title.SetActive(false);
            starForm.SetActive(false);
            cloud.SetActive(true);
        }
        else
        {
            col.enabled = true;
            image.color = Color.white;
            for (int i = 0, cnt = decos.Length; i < cnt; ++i)
            {
                decos[i].color = Color.white;
            }
            title.SetActive(true);
            cloud.SetActive(false);
            starForm.SetActive(true);
            starCount.text = package.StarCount().ToString();
            starCount.Commit();
        }

        // The reveal animation object is hidden in both states; only ShowHideCloud shows it.
        cloudSkeletonAnimator.gameObject.SetActive(false);
    }

    /// <summary>
    /// Applies the same visuals as the revealed branch of SetPlanet and also plays "blind_cloud"
    /// once, with no looping.
    /// </summary>
    public void ShowHideCloud()
    {
        cloudSkeletonAnimator.gameObject.SetActive(true);
        cloudSkeletonAnimator.state.SetAnimation(0, "blind_cloud", false);
        col.enabled = true;
        image.color = Color.white;
        for (int i = 0, cnt = decos.Length; i < cnt; ++i)
        {
            decos[i].color = Color.white;
        }
        title.SetActive(true);
        cloud.SetActive(false);
        starForm.SetActive(true);
        starCount.text = package.StarCount().ToString();
        starCount.Commit();
    }

    void OnClickPackage(tk2dUIItem item)
    {
        // The clicked item is ignored; the package stored by SetPlanet is what gets sent.
        Scene.SendMessage<PackageSceneHandler>("OnClickPackage", package);
    }
}

public static class PlanetHelper
{
    /// <summary>
    /// Each case lists ten waypoints climbing in y from planet i toward planet i + 1. The first is
    /// the ship's resting spot, and the first two set its heading through Rotate. Any index other
    /// than 0 to 4 returns an empty array.
    /// </summary>
    public static Vector2[] GetSpaceshipPosition(int planetIndex)
    {
        Vector2[] sp = new Vector2[] { };
        switch (planetIndex)
        {
            case 0:
                sp = new Vector2[] {
					new Vector2(1.81f, 5.69f),
					new Vector2(2.63f, 6.01f),
					new Vector2(3.08f, 6.32f),
					new Vector2(3.4f, 6.63f),
					new Vector2(3.65f, 6.96f),
					new Vector2(3.85f, 7.32f),
					new Vector2(4.01f, 7.7f),
					new Vector2(4.12f, 8.15f),
					new Vector2(4.18f, 8.7f),
					new Vector2(3.92f, 10.15f)
				};
                break;
            case 1:
                sp = new Vector2[] {
					new Vector2(-0.78f, 14.14f),
					new Vector2(-1.14f, 14.31f),
					new Vector2(-1.61f, 14.57f),
					new Vector2(-2.06f, 14.89f),
					new Vector2(-2.48f, 15.28f),
					new Vector2(-2.83f, 15.72f),
					new Vector2(-3.1f, 16.22f),
					new Vector2(-3.28f, 16.75f),
					new Vector2(-3.35f, 17.29f),
					new Vector2(-3.27f, 18.26f)
				};
                break;
            case 2:
                sp = new Vector2[] {
					new Vector2(1.49f, 22.22f),
					new Vector2(1.78f, 22.34f),
					new Vector2(2.28f, 22.6f),
					new Vector2(2.75f, 22.9f),
					new Vector2(3.18f, 23.26f),
					new Vector2(3.55f, 23.68f),
					new Vector2(3.85f, 24.16f),
					new Vector2(4.05f, 24.67f),
					new Vector2(4.13f, 25.21f),
					new Vector2(4.06f, 26.03f)
				};
                break;
            case 3:
                sp = new Vector2[] {
					new Vector2(-1.41f, 30.81f),
					new Vector2(-1.66f, 30.95f),
					new Vector2(-2.15f, 31.27f),
					new Vector2(-2.61f, 31.64f),
					new Vector2(-3.02f, 32.06f),
					new Vector2(-3.33f, 32.54f),
					new Vector2(-3.53f, 33.07f),
					new Vector2(-3.6f, 33.61f),
					new Vector2(-3.57f, 34.15f),
					new Vector2(-3.38f, 34.98f)
				};
                break;
            case 4:
                sp = new Vector2[] {
					new Vector2(1.19f, 39.06f),
					new Vector2(1.49f, 39.2f),
					new Vector2(2.01f, 39.5f),
					new Vector2(2.49f, 39.85f),
					new Vector2(2.93f, 40.26f),
					new Vector2(3.3f, 40.73f),
					new Vector2(3.58f, 41.24f),
					new Vector2(3.77f, 41.8f),
					new Vector2(3.84f, 42.37f),
					new Vector2(3.78f, 43.26f)
				};
                break;
        }

        return sp;
    }
}
