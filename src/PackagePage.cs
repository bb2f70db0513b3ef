using UnityEngine;

/// <summary>
/// One page of level slots: its direct children, in order. Reset lays the first
/// packageWidth x packageHeight of them out in rows from the top left, centred on the page.
/// </summary>
public class PackagePage : MonoBehaviour
{
    public Vector2 slotSize = new Vector2(1.2f, 1.2f);

    int slotCount;

    public void Reset(tk2dUIScrollPage scrollPage)
    {
        int width = scrollPage.packageWidth;
        int height = scrollPage.packageHeight;
        float stepX = slotSize.x + scrollPage.iconMargin;
        float stepY = slotSize.y + scrollPage.iconMargin;

        slotCount = Mathf.Min(width * height, transform.childCount);
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform slot = transform.GetChild(i);
            if (i >= slotCount)
            {
                slot.gameObject.SetActive(false);
                continue;
            }
            Vector3 pos = slot.localPosition;
            pos.x = (i % width - (width - 1) * 0.5f) * stepX;
            pos.y = ((height - 1) * 0.5f - i / width) * stepY;
            slot.localPosition = pos;
        }
    }

    /// <summary>
    /// Asks the listener to fill every slot: slot i of page p shows level p * slots per page + i,
    /// and is shown only when the listener enables it.
    /// </summary>
    public void UpdateLevels(tk2dUIScrollPage scrollPage, IScrollLevel listener, int pageIndex)
    {
        int perPage = scrollPage.packageWidth * scrollPage.packageHeight;
        for (int i = 0; i < slotCount; ++i)
        {
            GameObject slot = transform.GetChild(i).gameObject;
            bool enable;
            listener.OnUpdateLevel(scrollPage, slot, pageIndex, pageIndex * perPage + i, out enable);
            slot.SetActive(enable);
        }
    }
}
