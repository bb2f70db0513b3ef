using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// Pages a horizontal tk2dUIScrollableArea. The PackagePage objects under its contentContainer
/// sit pageWidth apart; page p is shown by PackagePage p (modulo their count, so fewer objects
/// are reused for far pages). listener is told of every page change (IScrollPage) and fills the
/// level slots (IScrollLevel).
/// </summary>
public class tk2dUIScrollPage : tk2dUIBaseItemControl
{
    public tk2dUIScrollableArea scrollableArea;
    public MonoBehaviour listener;

    public float pageWidth = 10f;
    public float pageDuration = 0.3f;

    // Level slots on one page, packageWidth columns by packageHeight rows, iconMargin apart.
    public int packageWidth = 4;
    public int packageHeight = 5;
    public float iconMargin = 1f;

    int pageCount = 1;

    public int CurrentPage { get; private set; }

    /// <summary>
    /// Sets the scrollable length to pageCount pages of pageWidth.
    /// </summary>
    public int PageCount
    {
        get { return pageCount; }
        set
        {
            pageCount = value;
            scrollableArea.VisibleAreaLength = pageWidth;
            scrollableArea.ContentLength = pageWidth * Mathf.Max(1, pageCount);
        }
    }

    /// <summary>
    /// Fills the page (and its neighbours) through the listener, scrolls to it (tweened over
    /// duration when animate) and tells the listener OnChangedPage. pageIndex is clamped to the
    /// pages there are.
    /// </summary>
    public void ChangePage(int pageIndex, bool animate = true, float duration = 0.3f)
    {
        pageIndex = Mathf.Clamp(pageIndex, 0, Mathf.Max(0, pageCount - 1));
        CurrentPage = pageIndex;

        PackagePage[] pages = scrollableArea.contentContainer.GetComponentsInChildren<PackagePage>(true);

        // The current page is filled last, so a page object shared with a neighbour shows it.
        for (int p = pageIndex - 1; p <= pageIndex + 1; p += 2)
        {
            if (p >= 0 && p < pageCount)
            {
                UpdatePage(pages[p % pages.Length], p);
            }
        }
        PackagePage page = pages[pageIndex % pages.Length];
        UpdatePage(page, pageIndex);

        float value = pageCount > 1 ? (float)pageIndex / (pageCount - 1) : 0f;
        HOTween.Kill(scrollableArea);
        if (animate && duration > 0f)
        {
            HOTween.To(scrollableArea, duration, new TweenParms().Prop("Value", value).Ease(EaseType.EaseOutQuad));
        }
        else
        {
            scrollableArea.Value = value;
        }

        ((IScrollPage)listener).OnChangedPage(this, page.gameObject, pageIndex);
    }

    void UpdatePage(PackagePage page, int pageIndex)
    {
        Vector3 pos = page.transform.localPosition;
        pos.x = pageIndex * pageWidth;
        page.transform.localPosition = pos;

        ((IScrollPage)listener).OnUpdatePage(this, page.gameObject, pageIndex);
        page.UpdateLevels(this, (IScrollLevel)listener, pageIndex);
    }

    public void GoToPrevPage()
    {
        if (CurrentPage > 0)
        {
            ChangePage(CurrentPage - 1, true, pageDuration);
        }
    }

    public void GoToNextPage()
    {
        if (CurrentPage < pageCount - 1)
        {
            ChangePage(CurrentPage + 1, true, pageDuration);
        }
    }
}
