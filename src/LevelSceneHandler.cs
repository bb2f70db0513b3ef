/*
 * Drives the level-select scene for the current package. On entry it picks a 5x4 or 4x5 page
 * layout from the screen ratio and scales the pages. It also unlocks the package's first level,
 * shows the overlays, lays out the title and restores the saved page. It may then queue the reward
 * or seven-days popup. The scroll page calls back into OnUpdateLevel to fill each Level button and
 * into OnChangedPage to save the page and update the arrows. All of these read and write
 * DataContainer<Root>.Data.currentPackage.
 */
using UnityEngine;

using PriveLio.Diagnostics;
using Data;
using System;

public class LevelSceneHandler : MonoBehaviour, IScrollPage, IScrollLevel, IHandlerBase, IGameScene
{
    [SerializeField] Camera cam;
    [SerializeField] GameObject curtain;

    public tk2dUIScrollPage scrollPage;
    public tk2dUIScrollableArea scroll;

    public GameObject title;
    public tk2dSprite titleIcon;
    public tk2dTextMesh titleText;

    public static int width = 4;
    public static int height = 5;
    public GameObject nextPage;
    public GameObject prevPage;

    int pageCount;

    float titleBaseWidth;

    bool initialized;

    tk2dCamera tk2dCam;

    void Awake()
    {
        tk2dCam = cam.GetComponent<tk2dCamera>();
    }

    public void DoDataExchange()
    {
    }
    
    int cheatCount;

    public void OnEnterScene(object param)
    {
        cheatCount = 0;

        float ratio = Coordinate.ratio;
        // Narrow screens get 5 columns by 4 rows and pages scaled by 0.9 of the ratio, so ratio
        // 0.8 scales pages to 0.72. Ratios between 0.9 and 1 use 4x5 shrunk by 0.95, so 0.95 gives
        // 0.9025. Ratios of 1 or more keep scale 1.
        if (ratio <= 0.9f)
        {
            scrollPage.packageWidth = 5;
            scrollPage.packageHeight = 4;
            scroll.transform.localPosition = new Vector3(0, -0.5f, -1);
            scrollPage.iconMargin = 0;
            ratio *= 0.9f;
        }
        else
        {
            scrollPage.packageWidth = 4;
            scrollPage.packageHeight = 5;
            scroll.transform.localPosition = new Vector3(0, 0, -1);
            scrollPage.iconMargin = 1;

            if (ratio < 1f)
            {
                ratio *= 0.95f;
            }
        }

        foreach (var page in scroll.contentContainer.GetComponentsInChildren<PackagePage>())
        {
            page.Reset(scrollPage);
            if (ratio < 1f)
            {
                page.transform.localScale = new Vector3(ratio, ratio, 1);
            }
            else
            {
                page.transform.localScale = Vector3.one;
            }
        }

        // Makes sure the first level of the package can always be played, and saves that change.
        if (DataContainer<Root>.Data.currentPackage.levels[0].record.isLock)
        {
            DataContainer<Root>.Data.currentPackage.levels[0].record.isLock = false;
            DataContainer<Root>.Data.currentPackage.levels[0].SaveContext();
        }

        // The top overlay gets the stars earned and the maximum possible, three per level.
        Scene.ShowOverlay("TopOverlay", DataContainer<Root>.Data.currentPackage.StarCount(), DataContainer<Root>.Data.currentPackage.levels.Length * 3);
        Scene.ShowOverlay("BottomOverlay");

        SetUI();

        // Twenty levels fit on a page, rounded up, so 45 levels give 2 + 1 = 3 pages. PageCount
        // must be set before ChangePage and SetPageButton read it.
        pageCount = DataContainer<Root>.Data.currentPackage.levels.Length / 20;

        if (DataContainer<Root>.Data.currentPackage.levels.Length % 20 > 0)
            ++pageCount;

        scrollPage.PageCount = pageCount;


        scrollPage.ChangePage(DataContainer<Root>.Data.currentPackage.record.page, false, 0.5f);

        SetPageButton(DataContainer<Root>.Data.currentPackage.record.page);

        // A cleared package with an unclaimed reward shows the reward popup first. When it closes,
        // the seven-days popup or a return to PackageScene follows. Otherwise only the seven-days
        // popup can appear, and the scene stays put.
        if (DataContainer<Root>.Data.currentPackage.record.isClear && !DataContainer<Root>.Data.currentPackage.record.isGainReward)
        {
            Scene.QueuePopup("RewardPopup", DataContainer<Root>.Data.currentPackage, (close) =>
            {
                if (IsOpenSevenDaysPopup())
                {
                    ShowSevenDaysPopup(true);
                }
                else
                {
                    Scene.ChangeTo("PackageScene", true);
                }
            });
        } else if (IsOpenSevenDaysPopup())
        {
            ShowSevenDaysPopup(false);
        }
    }

    public void OnLeaveScene()
    {
        Scene.CloseOverlay("TopOverlay");
        Scene.CloseOverlay("BottomOverlay");
    }

    void OnEscape()
    {
        BMSoundHelper.Play("common_btn");
        Scene.ChangeTo("PackageScene", false);
    }

    void SetUI()
    {
        string iconName = "icn_title_" + DataContainer<Root>.Data.currentPackage.display.Replace(" ", string.Empty).ToLower(); ;
        titleIcon.spriteName = DataContainer<Root>.Data.currentPackage.icon;
        titleText.text = DataContainer<Root>.Data.currentPackage.display;
        titleText.Commit();

        // Text is placed 0.169 to the right of the icon, and the whole title moves left by half
        // the combined width. An icon 1 wide with text 3 wide puts the text at 1.169 and the title
        // at -2.0845. The Commit above runs first so the text bounds match the new string.
        var iconWidth = titleIcon.GetComponent<Renderer>().bounds.size.x;

        var textWidth = titleText.GetComponent<Renderer>().bounds.size.x;

        var iconTitle_Margin = 0.169f;

        var nextX = iconWidth + iconTitle_Margin;

        var transText = titleText.transform.localPosition;
        transText.x = nextX;

        titleText.transform.localPosition = transText;

        var transTitle = title.transform.localPosition;
        transTitle.x = (textWidth + nextX) * -0.5f;
        title.transform.localPosition = transTitle;
    }

    bool IsOpenSevenDaysPopup() {
        // Offered only after the first level of the first package is cleared.
        // SevenDaysPopupHandler makes the rest of the decision.
        if (!DataContainer<Root>.Data.packages[0].levels[0].record.isClear) return false;
        if (SevenDaysPopupHandler.IsOpenSevenDaysPopup())
        {
            return true;
        }
        return false;
    }

    void ShowSevenDaysPopup(bool isChangePackageScene) {
        Scene.QueuePopup("SevenDaysPopup", null, (close) =>
        {
            if (isChangePackageScene)
            {
                Scene.ChangeTo("PackageScene", true);
            }
        });
    }

    void SetPageButton(int pageIndex)
    {
        // Hides the previous arrow on the first page and the next arrow on the last. With a single
        // page both are hidden.
        if (pageIndex == 0)
            prevPage.SetActive(false);
        else
            prevPage.SetActive(true);


        if (pageIndex == scrollPage.PageCount - 1)
            nextPage.SetActive(false);
        else
            nextPage.SetActive(true);
    }

    public void OnChangedPage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex)
    {
        // Saves the page on every change so the next visit reopens the same page.
        DataContainer<Root>.Data.currentPackage.record.page = pageIndex;
        DataContainer<Root>.Data.currentPackage.SaveContext();

        SetPageButton(pageIndex);
    }

    public void OnUpdatePage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex)
    {
    }

    public void OnUpdateLevel(tk2dUIScrollPage scrollPage, GameObject _level, int pageIndex, int levelIndex, out bool enable)
    {
        // Slots past the last level of a partly filled page are disabled instead of bound.
        if (levelIndex >= DataContainer<Root>.Data.currentPackage.levels.Length)
        {
            enable = false;
            return;
        }
        enable = true;
        var level = _level.GetComponent<Level>();
        level.SetData(DataContainer<Root>.Data.currentPackage.levels[levelIndex]);
    }

    public void OnClickLevel(Data.Level level)
    {
        // Locked levels are ignored. Otherwise a click sound plays and PlayScene starts with this
        // level as its parameter.
        if (level.record.isLock) return;

        BMSoundHelper.Play("common_btn");

        if (level.record.isLock)
        {
            level.record.isLock = false;
            level.SaveContext();
        }
        Scene.ChangeTo("PlayScene", level);
    }

    void OnClickPrevPage(tk2dUIItem item)
    {
        BMSoundHelper.Play("common_btn");
        scrollPage.GoToPrevPage();
    }

    void OnClickNextPage(tk2dUIItem item)
    {
        BMSoundHelper.Play("common_btn");
        scrollPage.GoToNextPage();
    }

    void OnClickClear(tk2dUIItem item)
    {
    }
}
