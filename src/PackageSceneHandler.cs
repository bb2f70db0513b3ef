/*
 * Runs the package-selection scene, where packages appear as planets on a vertical scroll and a
 * spaceship marks progress. On entering, it takes a bool parameter, refreshes the planets from
 * package data, starts the spaceship coroutine from index 0, shows the overlays with the total
 * star count and sizes the scroll area. CoNextPlanet walks forward through unlocked packages whose
 * opening animation is unseen. It either reveals them at once or flies the ship along
 * PlanetHelper's waypoints, saving the seen flag for each. A planet click unlocks it, opens a
 * not-enough-stars popup, or changes to LevelScene.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using PriveLio;
using PriveLio.Diagnostics;
using PriveLio.Fading;
using Holoville.HOTween;
using Spine.Unity;
using Data;

public class PackageSceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
    [SerializeField]
    Camera cam;

    [SerializeField]
    GameObject curtain;
    /// <summary>
    /// Number of packages this scene handles. The loops below index both planets and the package
    /// data up to this count, so both arrays must have at least this many entries.
    /// </summary>
    public static int lastPackage = 5;
    public Planet[] planets;
    public GameObject commingsoon;

    public GameObject banner;
    public tk2dUIScrollableArea scroll;
    public tk2dUIScrollableArea scrollBg;
    public tk2dUIScrollableArea scrollStar;
    public tk2dUIScrollableArea scrollPlanetPieces;

    public SkeletonAnimation spaceshipSkeletonAnimator;
    public Animation spaceshipAnimator;
    public Spaceship spaceship;

    bool isOpenNewPackage = false;

    tk2dCamera tk2dCam;
    Sequence seq;

    public void DoDataExchange()
    {
    }

    public void OnEnterScene(object param)
    {
        // The cast on the next line needs a boxed bool; any other parameter would fail there.
        Debugger.Assert(param is bool, "PackageSceneHandler.param is null");
        isOpenNewPackage = (bool) param;

        // Also refreshes every planet before the coroutine starts.
        MoveSpaceship(0);
        Scene.ShowOverlay("TopOverlay", new object[] { StarCount() });
        Scene.ShowOverlay("BottomOverlay", null);

        SetScroll();
    }

    public void OnLeaveScene()
    {
        Scene.CloseOverlay("TopOverlay");
        Scene.CloseOverlay("BottomOverlay");
    }

    private void OnEscape()
    {
        BMSoundHelper.Play("common_btn");
        Scene.ChangeTo("MainScene");
    }

    private void Awake()
    {
        tk2dCam = Camera.main.GetComponent<tk2dCamera>();
    }

    /// <summary>
    /// Recomputed on every call by summing the stars of the first lastPackage packages.
    /// </summary>
    private int StarCount()
    {
        int result = 0;
        for (int i = 0, cnt = lastPackage; i < cnt; ++i)
        {
            result += DataContainer<Data.Root>.Data.packages[i].StarCount();
        }
        return result;
    }

    private void SetScroll()
    {
        // Without IsRich, the ad banner's pixel height is converted to world units. The banner
        // anchor is raised by that amount and the visible scroll length shrinks by it.
        float bannerLength = 0;
        if (!Store.UncleBill.IsRich)
        {
            int bannerHeight = AdManagerV3.GetBannerHeightInPixel();
            bannerLength = BMTool.ConvertPixelToWorldLength(Camera.main, bannerHeight);
        }
        banner.transform.localPosition = new Vector3(0, bannerLength, 0);
        float screenLength = tk2dCam.ScreenExtents.height - bannerLength;

        // Each planet adds 8 units to a 7.18 base. With five planets the content is 47.18, the
        // scroll length 52.48, and the coming-soon marker sits at 47.18. This uses planets.Length,
        // not lastPackage.
        float contentLength = 7.18f + 8 * planets.Length;
        scroll.ContentLength = contentLength + 5.3f;
        scroll.VisibleAreaLength = screenLength;
        commingsoon.SetActive(true);
        commingsoon.transform.localPosition = new Vector3(0, contentLength, -2);
    }

    private void SetPackage()
    {
        for (int i = 0, cnt = lastPackage; i < cnt; ++i)
        {
            planets[i].SetPlanet(DataContainer<Data.Root>.Data.packages[i]);
        }
    }

    /// <summary>
    /// Copies the main scroll's normalized value to the three layered areas so they move together.
    /// </summary>
    private void OnScroll(tk2dUIScrollableArea _scroll)
    {
        scrollBg.Value = scroll.Value;
        scrollStar.Value = scroll.Value;
        scrollPlanetPieces.Value = scroll.Value;
    }

    static System.Action acn;

    public void OnClickPackage(Data.Package package)
    {
        BMSoundHelper.Play("common_btn");
        // A locked package that now has enough stars is only unlocked and saved here. The same
        // click does not enter it; that takes another click.
        if (package.record.isLock)
        {
            if (package.unLockStarCount <= StarCount())
            {
                package.record.isLock = false;
                package.SaveContext();
            }
            return;
        }
        if (package.levels[0].record.isLock && package.unLockStarCount > StarCount())
        {
            // The popup's result arrives as a boxed bool. When it is true, the package becomes
            // current and the ship animation runs from num - 1 before changing to LevelScene.
            Scene.QueuePopup("NotEnoughStarPopup", new object[] { package, StarCount() }, (object isOpen) =>
            {
                if ((bool)isOpen)
                {
                    DataContainer<Data.Root>.Data.currentPackage = package;
                    OpenPlanet(DataContainer<Data.Root>.Data.currentPackage.num - 1);
                }
            });
            return;
        }
        DataContainer<Data.Root>.Data.currentPackage = package;
        Scene.ChangeTo("LevelScene");
    }

    /// <summary>
    /// Returns the highest index below lastPackage whose package is unlocked, or 0 when none is.
    /// For example, with packages 0 to 2 unlocked it returns 2.
    /// </summary>
    private int GetLastOpenedPackage()
    {
        Package[] packages = DataContainer<Data.Root>.Data.packages;
        for (int i = lastPackage - 1; i >= 0; --i)
        {
            if (packages[i].record.isLock == false) return i;
        }
        return 0;
    }

    private void OpenPlanet(int startIndex)
    {
        MoveSpaceship(startIndex, () =>
            {
                Scene.ChangeTo("LevelScene");
            });
    }

    private void MoveSpaceship(int startIndex, System.Action callback = null)
    {
        SetPackage();
        StartCoroutine(CoNextPlanet(startIndex, callback));
    }

    private IEnumerator CoNextPlanet(int startIndex, System.Action callback)
    {
        int curIndex = GetLastOpenedPackage();
        Package[] packages = DataContainer<Data.Root>.Data.packages;

        bool isSawOpenAni = false;
        // Each pass looks at package i + 1. The walk stops at the first locked one.
        for (int i = startIndex; i < lastPackage - 1; i++)
        {
            if (packages[i + 1].record.isLock) break;

            if (packages[i + 1].record.isSeeOpenAni == false)
            {
                isSawOpenAni = true;
                SetAnimation("cha_spaceship_fly", true);
                Planet toPlanet = planets[i + 1];
                if (seq != null)
                    seq.Kill();

                // A package before the last opened one is revealed without a flight. For example,
                // with curIndex 3, packages 1 and 2 come from i = 0 and i = 1 and are revealed at
                // once, while only the flight toward package 3, from i = 2, is animated.
                if (curIndex - 1 > i)
                {
                    packages[i + 1].record.isSeeOpenAni = true;
                    packages[i + 1].SaveContext();
                    toPlanet.ShowHideCloud();
                    yield return new WaitForSeconds(0.5f);
                }
                else
                {
                    Vector2[] spaceshipPositions = PlanetHelper.GetSpaceshipPosition(i);
                    this.spaceship.transform.localPosition = spaceshipPositions[0];
                    // Scrolls so the ship is in view: its distance from y = 3 is divided by the
                    // scrollable range to give a normalized value.
                    float spaceshipPosY = Mathf.Abs(this.spaceship.transform.localPosition.y - 3);
                    scroll.Value = spaceshipPosY / (scroll.ContentLength - scroll.VisibleAreaLength);
                    this.spaceship.Rotate(spaceshipPositions[0], spaceshipPositions[1]);
                    yield return new WaitForSeconds(0.2f);
                    float time = 0;
                    for (int j = 1, cnt = spaceshipPositions.Length; j < cnt; ++j)
                    {
                        Vector3 pos = spaceshipPositions[j];
                        pos.z = -7;
                        this.spaceship.transform.localPosition = pos;
                        this.spaceship.Rotate(spaceshipPositions[j - 1], spaceshipPositions[j]);

                        // Waypoint j is held until the accumulated time reaches j / 20 seconds.
                        // Ten waypoints therefore take about 0.45 seconds, plus a frame per point.
                        while (time < (j / 20f))
                        {
                            time += Time.deltaTime;
                            yield return null;
                        }
                        time += Time.deltaTime;
                    }
                    packages[i + 1].record.isSeeOpenAni = true;
                    packages[i + 1].SaveContext();
                    // The ship then tweens over 0.3 seconds to the first waypoint of the next
                    // planet's path. The 0.5-second wait below covers the tween.
                    spaceshipPositions = PlanetHelper.GetSpaceshipPosition(i + 1);
                    toPlanet.ShowHideCloud();
                    Vector3 spPosition = spaceshipPositions[0];
                    spPosition.z = -7;
                    HOTween.To(spaceship.transform, 0.3f, "localPosition", spPosition);
                    this.spaceship.Rotate(spaceshipPositions[0], spaceshipPositions[1]);
                    yield return new WaitForSeconds(0.5f);
                }
            }
        }

        // Whatever was animated, the ship ends at the first waypoint of the last opened package.
        Vector2[] finalSpaceshipPositions = PlanetHelper.GetSpaceshipPosition(curIndex);
        Vector3 spaceshipPos = finalSpaceshipPositions[0];
        spaceshipPos.z = -7;
        this.spaceship.transform.localPosition = spaceshipPos;
        this.spaceship.Rotate(finalSpaceshipPositions[0], finalSpaceshipPositions[1]);

        // Auto-scroll to the ship, offset by 7, happens only when no reveal played and no package
        // is current yet.
        if (isSawOpenAni == false && DataContainer<Data.Root>.Data.currentPackage == null)
        {
            float spaceshipPosY = Mathf.Abs(this.spaceship.transform.localPosition.y - 7);
            scroll.Value = spaceshipPosY / (scroll.ContentLength - scroll.VisibleAreaLength);
        }

        // The callback runs last, after the ship is back in its idle animation.
        SetAnimation("cha_spaceship_idle", true);
        if (callback != null)
            callback();
    }

    public void SetAnimation(string animationName, bool isLoop)
    {
        spaceshipSkeletonAnimator.state.SetAnimation(0, animationName, isLoop);
    }
}
