/*
 * Runs one cell of a level editor grid, which holds an optional bubble layer and an optional cover
 * layer. Each layer is kept as a few index fields plus an Image. Init places the cell on a
 * 17-column grid and clears it. Dragging over the cell with the left mouse button paints the item
 * chosen in LEHelper, and the right button erases it. UpdateForLoadedLevelData rebuilds the
 * sprites from stored indices by looking them up in the scene handler's bubbles and covers lists.
 * Most changes end with UpdateImageActive, which shows an image only while it has a sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using PriveLio.Diagnostics;

public class LECell : MonoBehaviour
{
    public Image coverImg;
    public Image bubbleImg;
    public Image selectionImg;

    public Text text;

    /// <summary>
    /// -1 means the cell has no bubble. UpdateCell paints a bubble only while this is -1, so an
    /// occupied cell has to be erased before it can take a different bubble.
    /// </summary>
    public int bubbleIndex = -1;
    public int bubbleColorIndex = -1;
    public int bubbleStrength = -1;
    
    /// <summary>
    /// Uses the same -1 meaning for "no cover". UpdateCell only adds a cover while this is -1.
    /// </summary>
    public int coverIndex = -1;
    public int coverStrength = -1;

    private Point pt;
    private LevelEditorSceneHandler leScene;


    public int Index
    {
        get;
        private set;
    }

    public Point PT
    {
        get { return pt; }
        // Setting the point also rewrites the debug label, so a cell at column 3, row 2 shows
        // "3,2".
        private set { pt = value; text.text = (this.X + "," + this.Y); }
    }

    public int X
    {
        get { return PT.X; }
    }

    public int Y
    {
        get { return PT.Y; }
    }


    /// <summary>
    /// Left button held paints, right button held erases, and entering with no button held changes
    /// nothing. This lets the user paint or erase many cells in one drag.
    /// </summary>
    public void OnPointerEnter()
    {
        if (Input.GetKey(KeyCode.Mouse0))
        {
            UpdateCell();
        }
        else if (Input.GetKey(KeyCode.Mouse1))
        {
            Remove();
        }
    }

    public void OnPointerExit()
    {
    }

    /// <summary>
    /// Turns the stored bubble kind, color and strength into one flat index into leScene.bubbles.
    /// For example, kind 2 with color 3 gives 5, kind 4 gives 15, kind 5 with color 2 gives 18, and
    /// kind 9 with strength 1 gives 31. Any other kind asserts and falls back to 0.
    /// </summary>
    private int GetLEItemBubbleIndex()
    {
        var index = 0;
        switch (bubbleIndex)
        {
            case 0:
            case 1:
                index = bubbleIndex;
                break;
            case 2:
                index = 2 + bubbleColorIndex;
                break;
            case 3:
            case 4:
                index = 11 + bubbleIndex;
                break;
            case 5:
                index = 16 + bubbleColorIndex;
                break;
            case 6:
                index = 27;
                break;
            case 7:
                index = 28;
                break;
            case 8:
                index = 29;
                break;
            case 9:
                index = 30 + bubbleStrength;
                break;
            default:
                Debugger.Assert(false, "LEITEM을 추가하세요");
                break;
        }
        return index;
    }

    /// <summary>
    /// Cover kind 0 uses its strength directly as the index into leScene.covers, and kind 1 always
    /// maps to 2. Other kinds assert and give 0.
    /// </summary>
    private int GetLEItemCoverIndex()
    {
        var index = 0;
        switch (coverIndex)
        {
            case 0:
                index = coverStrength;   
                break;
            case 1:
                index = 2;   
                break;
            default:
                Debugger.Assert(false, "LEITEM을 추가하세요");
                break;
        }
        return index;
    }

    /// <summary>
    /// Used when only the index fields were filled in from level data. The scene handler is fetched
    /// on first use.
    /// </summary>
    public void UpdateForLoadedLevelData()
    {
        if (leScene == null)
        {
            leScene = LevelEditorSceneHandler.Instance;
        }

        if (bubbleIndex > -1){
            var index = GetLEItemBubbleIndex();
            // Copies sprite, color and rotation from the palette icon, so a loaded cell looks the
            // same as a hand-painted one.
            bubbleImg.sprite = leScene.bubbles[index].icon.sprite;
            bubbleImg.color = leScene.bubbles[index].icon.color;
            bubbleImg.transform.rotation = leScene.bubbles[index].icon.transform.rotation;
        }
        else
        {
            bubbleImg.sprite = null;
        }

        if (coverIndex > -1){
            var index = GetLEItemCoverIndex();
            coverImg.sprite = leScene.covers[index].icon.sprite;
            coverImg.color = leScene.covers[index].icon.color;
            coverImg.transform.rotation = leScene.covers[index].icon.transform.rotation;
        }
        else
        {
            coverImg.sprite = null;

        }

        UpdateImageActive();

    }

    public void ActiveSelection(bool active)
    {
        selectionImg.gameObject.SetActive(active);
    }
    public void UpdateCell()
    {
        // With no item selected nothing happens. A layer that is already filled is left as it is.
        if (LEHelper.CurrentItem == null) return;
        switch (LEHelper.CurrentItem.Type)
        {
            case (int)LEItem.TYPE.BUBBLE:
                if (bubbleIndex == -1)
                {
                    UpdateBubble(LEHelper.CurrentItem);
                }
                break;

            case (int)LEItem.TYPE.COVER:
                if (coverIndex == -1)
                {
                    UpdateCover(LEHelper.CurrentItem);
                }
                break;

            default:
                break;
        }
    }

    public void Init(int index)
    {
        Index = index;
        // Uses row-major order with 17 columns, so index 40 becomes (40 % 17, 40 / 17) = (6, 2).
        PT = new Point(index % 17, index / 17);
        bubbleIndex = -1;
        bubbleColorIndex = -1;
        bubbleStrength = -1;       
        coverIndex = -1;
        coverStrength = -1;
        ResetAllImages();
    }

    /// <summary>
    /// Stores the item's index, color and strength, then copies its icon's look.
    /// </summary>
    public void UpdateBubble(LEItem item)
    {
        bubbleIndex = item.Index;
        bubbleColorIndex = item.Color;
        bubbleStrength = item.Strength;
        bubbleImg.sprite = item.Icon.sprite;
        bubbleImg.transform.rotation = item.Icon.transform.rotation;
        bubbleImg.color = item.Icon.color;
        UpdateImageActive();
    }

    void UpdateCover(LEItem item)
    {
        // A cover needs a bubble sprite already in the cell. Bubble kinds 0, 1 and 8 never accept
        // a cover.
        if (bubbleImg.sprite == null) return;
        if (bubbleIndex == 0 || bubbleIndex == 1 || bubbleIndex == 8) return;

        coverIndex = item.Index;
        coverStrength = item.Strength;
        coverImg.sprite = item.Icon.sprite;
        coverImg.transform.rotation = item.Icon.transform.rotation;
        coverImg.color = item.Icon.color;
        UpdateImageActive();
    }

    /// <summary>
    /// Erases only the layer that matches the current item's type. Removing a bubble leaves any
    /// cover data and sprite in place.
    /// </summary>
    public void Remove()
    {
        if (LEHelper.CurrentItem == null) return;
        switch (LEHelper.CurrentItem.Type)
        {
            case (int)LEItem.TYPE.BUBBLE:   
                RemoveBubble();
                break;

            case (int)LEItem.TYPE.COVER:    
                RemoveCover();
                break;
            default:
                break;
        }
        UpdateImageActive();
    }

    public void ResetAll()
    {
        ResetAllData();
        ResetAllImages();
    }

    /// <summary>
    /// Unlike RemoveBubble, this also resets the color to white and hides the image directly.
    /// </summary>
    void ResetBubble()
    {
        bubbleIndex = -1;
        bubbleColorIndex = -1;
        bubbleStrength = -1;

        bubbleImg.sprite = null;
        bubbleImg.color = Color.white;
        bubbleImg.gameObject.SetActive(false);
        bubbleImg.transform.rotation = Quaternion.identity;
    }

    void ResetAllData()
    {
        bubbleIndex = -1;
        bubbleColorIndex = -1;
        bubbleStrength = -1;        
        coverIndex = -1;     
        coverStrength = -1;       
    }

    void ResetAllImages()
    {
        coverImg.sprite = null;
        bubbleImg.sprite = null;
        bubbleImg.transform.rotation = Quaternion.identity;
        coverImg.gameObject.SetActive(false);
        bubbleImg.gameObject.SetActive(false);
    }


    public void RemoveAll()
    {
        RemoveBubble();
        RemoveCover();
        UpdateImageActive();
    }

    /// <summary>
    /// Does not change visibility itself. Callers run UpdateImageActive afterwards so the emptied
    /// image gets hidden.
    /// </summary>
    public void RemoveBubble()
    {
        bubbleIndex = -1;
        bubbleColorIndex = -1;
        bubbleStrength = -1;
        bubbleImg.sprite = null;
        bubbleImg.transform.rotation = Quaternion.identity;
    }

    void RemoveCover()
    {
        coverIndex = -1;
        coverImg.sprite = null;
    }

    /// <summary>
    /// An image is active exactly when it has a sprite, so clearing a sprite and then calling this
    /// hides that layer.
    /// </summary>
    void UpdateImageActive()
    {
        coverImg.gameObject.SetActive(coverImg.sprite != null ? true : false);
        bubbleImg.gameObject.SetActive(bubbleImg.sprite != null ? true : false);
    }

    /// <summary>
    /// Writes only the bubble index and strength, without touching any sprite. Visibility therefore
    /// follows whatever bubble sprite is already set.
    /// </summary>
    public void Set2X2PanelData(Image image, int index, int strength, string infoString="")
    {
        bubbleIndex = index;
        bubbleStrength = strength;

        UpdateImageActive();
    }
}
