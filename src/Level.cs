/*
 * Shows one level button on the level-select page. SetData chooses the collider state, star row,
 * badge and background sprite from the level's lock and clear state and isDefeatDebby, then writes
 * the level number. A click forwards the stored Data.Level to LevelSceneHandler.OnClickLevel
 * through Scene.SendMessage.
 */
using UnityEngine;
using Data;

public class Level : MonoBehaviour
{
    public tk2dSprite bg;
    public tk2dSprite badge;
    public tk2dSprite[] stars;
    public tk2dTextMesh num;
    public BoxCollider collider;

    Data.Level level;

    public void SetData(Data.Level _level)
    {
        level = _level;

        // Disabling the collider makes a locked button ignore clicks.
        if (level.record.isLock)
        {
            collider.enabled = false;
        } else
        {
            collider.enabled = true;
        }
        var isDefeatDebby = level.isDefeatDebby;
        if (level.record.isLock)
        {
            // Hides the star row for locked levels. SetStar turns it back on for the other states.
            stars[0].transform.parent.gameObject.SetActive(false);
            
            if (isDefeatDebby)
            {
                badge.gameObject.SetActive(true);
                badge.spriteName = "icn_hard_lv";
                
            }
            else
            {
                badge.gameObject.SetActive(false);
            }
            
            bg.spriteName = "btn_lock_lv";
        }
        else if (level.record.isClear)
        {
            SetStar(level.record.starCount);
            badge.gameObject.SetActive(false);
            if (isDefeatDebby)
            {
                bg.spriteName = "btn_hard_lv";
            }
            else
            {
                bg.spriteName = "btn_clear_lv";
            }
        }
        else
        {
            SetStar(0);
            badge.gameObject.SetActive(false);
            if (isDefeatDebby)
            {
                bg.spriteName = "btn_hard_lv";
            }
            else
            {
                bg.spriteName = "btn_now_lv";
            }
        }
        // num is zero-based and the label is one-based, so num 0 shows "1". Commit rebuilds the
        // tk2d text mesh with the new text.
        num.text = string.Format("{0}", level.num + 1);
        num.Commit();
    }



    private void SetStar(int starCount)
    {
        stars[0].transform.parent.gameObject.SetActive(true);
        // Fills the first starCount of the three stars. A count of 2 gives filled, filled, empty,
        // and any count of 3 or more fills all three.
        for (int i = 0; i < 3; ++i)
        {
            if (i < starCount)
                stars[i].spriteName = "icn_star_lvscene";
            else
                stars[i].spriteName = "icn_empty_star_lvscene";
        }
    }

    void OnClickLevel(tk2dUIItem item)
    {
        Scene.SendMessage<LevelSceneHandler>("OnClickLevel", level);
    }


}
