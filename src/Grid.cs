/*
 * Represents one cell of the bubble board and owns up to three pooled objects on it: the main
 * bubble, a morph bubble and a cover, each placed with its own z offset. The create methods take a
 * pooled Bubble when a slot is empty and reuse the existing object otherwise. They place it at the
 * cell's local position under the game manager's grid. The destroy methods run each object's
 * definition effects and collection calls before returning it to the pool, the reset methods
 * return objects silently, and ShowDrop hands them to their drop animation. GetBubble prefers the
 * main bubble and falls back to the morph.
 */
using UnityEngine;
using Data;
using System;

/// <summary>
/// Grid.cs
/// 그리드에 관련된 내용들을 컨트롤한다.
/// </summary>
public class Grid
{
    // member variable
    GRID_STATE state = GRID_STATE.EMPTY;
    /// <summary>
    /// Main bubble; null when the cell has none.
    /// </summary>
    Bubble bubble;
    /// <summary>
    /// Morph layer at z -0.5, created by CreateMorph; GetBubble returns it only when bubble is
    /// null.
    /// </summary>
    Bubble morph;
    /// <summary>
    /// Cover layer at z -1; it can take several hits before removal, see DestroyCover.
    /// </summary>
    Bubble cover;

    // member property
    public Point PT { get; set; }
    public int X { get { return PT.X; } }
    public int Y { get { return PT.Y; } }
    public bool IsNeedDropCheck { get; set; }
    /// <summary>
    /// Set by CreateBubble for types 0, 1 and 8 and cleared by ResetGrid or by CreateBubble for
    /// other types; ResetBubble leaves it as it is.
    /// </summary>
    public bool IsClearBubble { get; set; }
    /// <summary>
    /// Only the three-argument constructor sets this; the create methods use GameUtils.GM instead.
    /// </summary>
    public GameManager GM { get; private set;}
    public Vector3 LocalPosition { get; private set; }
    public GRID_STATE State
    {
        get
        {
            return state;
        }
        set
        {
            if (state == value)
                return;

            state = value;
        }
    }

    /// <summary>
    /// constructor
    /// </summary>
    /// <param name="pt"></param>
    /// <param name="pos"></param>
    public Grid(Point pt, Vector3 pos)
    {
        PT = pt;
        LocalPosition = pos;
    }
    public Grid(GameManager gm, Point pt, Vector3 pos)
    {
        GM = gm;
        PT = pt;
        LocalPosition = pos;
    }

    /// <summary>
    /// Cover가 있는지 체크한다.
    /// </summary>
    /// <returns></returns>
    public bool HasCover()
    {
        return cover != null;
    }

    public bool HasMorph()
    {
        return morph != null;
    }

    /// <summary>
    /// 버블, 커버, 변신 버블을 삭제하고 해당 객체들을 풀링한다. 
    /// </summary>
    public void ResetGrid()
    {
        // Returns objects to the pool without effects, sounds or collection calls, unlike
        // DestroyGrid.
        if (bubble != null)
        {
            BMPool.Abandon(bubble.gameObject);
            bubble = null;
        }

        if (morph != null)
        {
            BMPool.Abandon(morph.gameObject);
            morph = null;
        }

        if (cover != null)
        {
            BMPool.Abandon(cover.gameObject);
            cover = null;
        }

        IsClearBubble = false;
    }

    /// <summary>
    /// 버블과 변신 버블을 삭제하고 해당 객체들을 풀링한다.
    /// </summary>
    public void ResetBubble()
    {
        if (bubble != null)
        {
            BMPool.Abandon(bubble.gameObject);
            bubble = null;
        }

        if (morph != null)
        {
            BMPool.Abandon(morph.gameObject);
            morph = null;
        }
    }

    /// <summary>
    /// 커버를 삭제하고 해당 객체들을 풀링한다.
    /// </summary>
    public void ResetCover()
    {
        if (cover != null)
        {
            BMPool.Abandon(cover.gameObject);
            cover = null;
        }
    }

    /// <summary>
    /// 겹쳐진 버블, 변신버블, 커버를 제거한 뒤 해당 객체들을 풀링한다.
    /// </summary>
    public void DestroyGrid(BUBBLE_TYPE hitType)
    {
        // A morph alone is enough to enter DestroyBubble, which handles both layers; the cover is
        // hit separately and may survive if it still has strength.
        if (bubble != null || morph != null)
        {
            DestroyBubble(hitType);
        }
        if (cover != null)
        {
            DestroyCover(hitType);
        }
    }

    /// <summary>
    /// Shows only the visual effect for each layer and removes the cover at any strength, so none
    /// of the Destroy overrides run and calls such as CollectBubble and CollectIce are skipped. One
    /// pop sound plays even when the cell was empty.
    /// </summary>
    public void DestroyGridByWall(BUBBLE_TYPE hitType)
    {
        if (bubble != null)
        {
            bubble.bd.ShowDestroyEffect(hitType, bubble.transform.position, bubble.strength, bubble.colorIndex);
            BMPool.Abandon(bubble.gameObject);
            bubble = null;
        }

        if (morph != null)
        {
            morph.bd.ShowDestroyEffect(hitType, morph.transform.position, morph.strength, morph.colorIndex);
            BMPool.Abandon(morph.gameObject);
            morph = null;
        }

        if (cover != null)
        {
            cover.bd.ShowDestroyEffect(hitType, cover.transform.position, cover.strength, cover.colorIndex);
            BMPool.Abandon(cover.gameObject);
            cover = null;
        }
        BMSoundHelper.Play("bubble_pop01", false, 1f);
    }

    /// <summary>
    /// Uses type, color and strength straight from the data, without the color-code mapping that
    /// CreateBubble applies.
    /// </summary>
    public void CreateMorph(Data.Bubble _bubble)
    {
        int type = _bubble.t;
        int color = _bubble.c;
        int strength = _bubble.s;

        if (morph == null)
        {
            morph = BMPool.GetItem<Bubble>("Bubble", null);
            morph.gameObject.name = "Morph[" + X + "," + Y + "]";
        }
        // Reparented on every call so that a reused pooled object always ends up under the current
        // grid.
        morph.transform.SetParent(GameUtils.GM.grid.transform);
        Vector3 pos = LocalPosition;
        pos.z = -0.5f;
        morph.transform.localPosition = pos;
        morph.transform.localScale = Coordinate.GetLocalBubbleScale();
        morph.SetBubble(type, color, strength);
        morph.SetBubble(type, color, strength);
    }

    /// <summary>
    /// 버블을 생성한다.
    /// </summary>
    /// <param name="_bubble"></param>
    /// <param name="colors"></param>
    /// <param name="randomColor"></param>
    public void CreateBubble(Data.Bubble _bubble, int[] colors, int randomColor)
    {
        // Type 4 first creates a morph and then continues as a normal bubble with random color
        // code 0.
        int type = _bubble.t;
        int color = _bubble.c;
        int strength = _bubble.s;

        if (type == 4) // morph
        {
            CreateMorph(_bubble);
            // The stored color still reaches the morph through CreateMorph; the main bubble goes
            // on with code 0 and so gets a random pick from colors.
            type = (int)BUBBLE_TYPE.NORMAL;
            color = 0;
        }

        // Normal bubble color codes: 0 picks from colors, 1 uses the column's randomColor, and n >= 2
        // becomes n - 2. For example, stored 5 gives color index 3.
        if (type == (int)BUBBLE_TYPE.NORMAL)
        {
            // Integer Random.Range excludes its upper bound, so every index of colors can be
            // picked; an empty colors array throws here.
            if (color == 0) // random
            {
                // target event random color
                color = colors[UnityEngine.Random.Range(0, colors.Length)];
            }
            else if (color == 1)
            {
                // column random color
                color = randomColor;
            }
            else
            {
                color = color - 2;
            }
        }
        else if (type == (int)BUBBLE_TYPE.BULB)
        {
            // Bulb bubble color codes: 0 picks from colors, and n >= 1 becomes n - 1. For example, 3
            // gives 2.
            if (color == 0) // random
            {
                // target event random color
                color = colors[UnityEngine.Random.Range(0, colors.Length)];
            }
            else
            {
                color = color - 1;
            }
        }

        
        // create
        if (type == 0 || type == 1 || type == 8)
        {
            // For types 0, 1 and 8, a bubble object is created only at point (12, 12), offset by
            // -2 on z; every other cell with these types gets no new object but is still flagged
            // IsClearBubble, and any bubble it already holds is left untouched.
            if (this.PT == new Point(12, 12))
            {
                if (bubble == null)
                {
                    bubble = BMPool.GetItem<Bubble>("Bubble", null);
                    bubble.gameObject.name = "Bubble[" + X + "," + Y + "]";
                }
                bubble.transform.SetParent(GameUtils.GM.grid.transform);
                Vector3 pos = LocalPosition;
                pos.z -= 2f;
                bubble.transform.localPosition = pos;
                bubble.transform.localScale = Coordinate.GetLocalBubbleScale();
                bubble.SetBubble(type, color, strength);
            }
            IsClearBubble = true;
        }
        else
        {
            // All other types reuse or take a pooled bubble at the cell's own z and clear the
            // flag.
            if (bubble == null)
            {
                bubble = BMPool.GetItem<Bubble>("Bubble", null);
                bubble.gameObject.name = "Bubble[" + X + "," + Y + "]";
            }
            bubble.transform.SetParent(GameUtils.GM.grid.transform);
            bubble.transform.localPosition = LocalPosition;
            bubble.transform.localScale = Coordinate.GetLocalBubbleScale();
            bubble.SetBubble(type, color, strength);
            IsClearBubble = false;
        }
    }

    /// <summary>
    /// The stored color is not read, and SetCover gets only type and strength; the pooled object is
    /// named like a main bubble.
    /// </summary>
    public void CreateCover(Data.Bubble _cover)
    {
        int type = _cover.t;
        int strength = _cover.s;

        if (cover == null)
        {
            cover = BMPool.GetItem<Bubble>("Bubble", null);
            cover.gameObject.name = "Bubble[" + X + "," + Y + "]";
        }

        Vector3 pos = LocalPosition;
        pos.z = -1f;
        cover.transform.SetParent(GameUtils.GM.grid.transform);
        cover.transform.localPosition = pos;
        cover.transform.localScale = Coordinate.GetLocalBubbleScale();
        cover.SetCover(type, strength);
    }

    /// <summary>
    /// 그리드의 버블을 설정한다.
    /// </summary>
    /// <param name="_bubble"></param>
    public void SetBubble(Bubble _bubble)
    {
        bubble = _bubble;
    }

    /// <summary>
    /// 그리드의 커버를 설정한다.
    /// </summary>
    /// <param name="_cover"></param>
    public void SetCover(Bubble _cover)
    {
        cover = _cover;
    }

    /// <summary>
    /// 그리드가 가진 버블을 반환한다.
    /// </summary>
    /// <returns></returns>
    public Bubble GetBubble()
    {
        // Returns the morph only when there is no main bubble, and null when the cell has neither.
        if (bubble != null)
            return bubble;

        return morph;
    }

    /// <summary>
    /// 그리드가 가진 커버버블을 반환한다.
    /// </summary>
    /// <returns></returns>
    public Bubble GetCover()
    {
        return cover;
    }

    private void ShowMonsterClearEffect(Vector3 pos)
    {
        BMSoundHelper.Play("clear_crystal", false, 1f);

        // The effect is scaled to the bubble size, and z is lowered by one before it is shown.
        Effect effect = BMPool.GetItem<Effect>("Effect", null);
        effect.transform.localScale = Coordinate.GetLocalBubbleScale();
        pos.z--;
        effect.ShowEffectMonsterClear(pos);
    }

    /// <summary>
    /// 몬스터 버블 클리어
    /// </summary>
    /// <param name="hitType"></param>
    public void ClearBubble(BUBBLE_TYPE hitType)
    {
        // Requires a main bubble, which is dereferenced without a check. Type 1 stays in the cell
        // and goes to DestroyBoss; any other type runs its definition's Destroy and returns to the
        // pool. The morph and cover are not touched.
        if (bubble.typeIndex == 1)
        {
            ShowMonsterClearEffect(bubble.transform.position);
            bubble.DestroyBoss();
        }
        else if (bubble.typeIndex == 8)
        {
            bubble.bd.Destroy(hitType, bubble.transform.position, bubble.strength, bubble.colorIndex);
            BMPool.Abandon(bubble.gameObject);
            bubble = null;
        }
        else
        {
            bubble.bd.Destroy(hitType, bubble.transform.position, bubble.strength, bubble.colorIndex);
            BMPool.Abandon(bubble.gameObject);
            bubble = null;
        }
    }

    /// <summary>
    /// 그리드가 가진 버블을 제거한다.
    /// </summary>
    public void DestroyBubble(BUBBLE_TYPE hitType)
    {
        // Each layer's Destroy override runs with that layer's position, strength and color before
        // pooling, so effects and collection happen once per layer.
        if (bubble != null)
        {
            bubble.bd.Destroy(hitType, bubble.transform.position, bubble.strength, bubble.colorIndex);
            BMPool.Abandon(bubble.gameObject);
            bubble = null;
        }

        if (morph != null)
        {
            morph.bd.Destroy(hitType, morph.transform.position, morph.strength, morph.colorIndex);
            BMPool.Abandon(morph.gameObject);
            morph = null;
        }
    }

    /// <summary>
    /// 그리드가 가진 커버를 제거한다.
    /// </summary>
    public void DestroyCover(BUBBLE_TYPE hitType)
    {
        if (cover != null)
        {
            // Strength counts the extra hits left: a cover at strength 1 runs Destroy, drops to 0
            // and redraws, and the next hit runs Destroy again and pools it. Destroy runs on every
            // hit, not only on the last one.
            if (cover.strength <= 0)
            {
                cover.bd.Destroy(hitType, cover.transform.position, cover.strength, cover.colorIndex);

                BMPool.Abandon(cover.gameObject);
                cover = null;
            }
            else
            {
                cover.bd.Destroy(hitType, cover.transform.position, cover.strength, cover.colorIndex);

                cover.strength--;
                // Redraws after the decrement so the sprite matches the new strength.
                cover.SetSprite();
            }
        }
    }

    /// <summary>
    /// Hands each object to its own drop animation and clears the reference without pooling it
    /// here.
    /// </summary>
    public void ShowDrop(float aniTime = 1.0f)
    {
        if (bubble != null)
        {
            bubble.ShowDrop(aniTime);
            bubble = null;
        }
        
        if (morph != null)
        {
            morph.ShowDrop(aniTime);
            morph = null;
        }

        if (cover != null)
        {
            cover.ShowDrop(aniTime);
            cover = null;
        }
    }
}
