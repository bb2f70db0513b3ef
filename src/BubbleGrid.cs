/*
 * Holds the game board as a grid of Grid cells and answers board queries for the rest of the game.
 * Awake reads bubble and cover definitions from two manager objects, indexes them by class name,
 * and builds one Grid per cell, placed at Coordinate.PuzzleToWorld. Reset then fills the cells
 * from the current level and marks every cell LINK. During play each cell's GRID_STATE is shared
 * state: SetBubble writes it, GetUnLinkGrid floods LINK through neighbours to find unattached
 * bubbles, and ResetState, IsAllBoardStable and HasState reset or read it. Other methods count
 * bubbles and colours, report progress and pick cells for special effects.
 */
using Data;
using System.Collections.Generic;
using PriveLio.Diagnostics;
using UnityEngine;
using System.Linq;

/// <summary>
/// 보드 매니저
/// </summary>
public class BubbleGrid : MonoBehaviour
{
    /// <summary> 버블 매니저 </summary>
    public GameObject bubbleManager;
    /// <summary> 커버 매니저 </summary>
    public GameObject coverManager;
    /// <summary> 버블 종류 배열 </summary>
    public BubbleDefinition[] BubbleTypes { get; private set; }
    /// <summary> 커버 종류 배열 </summary>
    public BubbleDefinition[] CoverTypes { get; private set; }
    /// <summary> 게임보드 버블 및 커버의 좌표와 이동가능여부 배열 </summary>
    public Grid[,] Grid
    {
        get { return grid; }
    }
    /// <summary>
    /// Indexed [x, y], column first, and built in Awake, so every other method depends on Awake
    /// having run.
    /// </summary>
    private Grid[,] grid;
    /// <summary> 버블 타입의 딕셔너리 정보 </summary>
    private Dictionary<string, MonoBehaviour> typeDict = new Dictionary<string, MonoBehaviour>();
    /// <summary> 잘라서 클리어인지 확인하기 위한 버블스프라이트의 맞닿는 비율</summary>
    private float collisionRate = 0.59f;

    /// <summary> 버블초기화를 한다. </summary>
    void Awake()
    {
        // 버블 타입에 맞는 버블 정보를 가져온다.
        BubbleTypes = bubbleManager.GetComponents<BubbleDefinition>();
        // Both arrays come from GetComponents, so their order is the order of the components on
        // each manager object.
        CoverTypes = coverManager.GetComponents<BubbleDefinition>();
        // This must run after both arrays are set. Keys are runtime class names, so two components
        // of the same class, or a bubble and a cover sharing a class name, make Dictionary.Add
        // throw.
        InitTypeDictionary();
        // 버블 그리드의 갯수를 정한다.
        grid = new Grid[Coordinate.colCount, Coordinate.rowCount];

        // The outer loop walks rows and the inner loop walks columns, but the array is indexed
        // [column, row].
        for (int i = 0; i < Coordinate.rowCount; i++)
        {
            for (int j = 0; j < Coordinate.colCount; j++)
            {
                // 그리드를 위치에 맞게 생성한다.
                this.Grid[j, i] = new Grid(new Point(j, i), Coordinate.PuzzleToWorld(new Point(j, i)));
            }
        }
    }

    void InitTypeDictionary()
    {
        for (int i = 0; i < BubbleTypes.Length; i++)
        {
            typeDict.Add(BubbleTypes[i].GetType().Name, BubbleTypes[i]);
        }
        for (int i = 0; i < CoverTypes.Length; i++)
        {
            typeDict.Add(CoverTypes[i].GetType().Name, CoverTypes[i]);
        }
    }
    /// <summary>
    /// The lookup uses only typeof(T).Name. If execution continues past a failed assert, the
    /// indexer throws KeyNotFoundException. If the name matches a component of another type, the
    /// "as" cast returns null.
    /// </summary>
    public T GetBubbleType<T>() where T : BubbleDefinition
    {
        System.Type type = typeof(T);
        Debugger.Assert(typeDict.ContainsKey(type.Name));
        return typeDict[type.Name] as T;
    }
    /// <summary>
    /// This reads the same dictionary as GetBubbleType, so bubble and cover definitions share one
    /// key space and either method can return either kind.
    /// </summary>
    public T GetCoverType<T>() where T : BubbleDefinition
    {
        System.Type type = typeof(T);
        Debugger.Assert(typeDict.ContainsKey(type.Name));
        return typeDict[type.Name] as T;
    }
    /// <summary> 버블들을 정리</summary>
    public void Init()
    {
        for (int i = 0; i < Coordinate.rowCount; i++)
        {
            for (int j = 0; j < Coordinate.colCount; j++)
            {
                // Init clears the existing cells and does not recreate them.
                this.Grid[j, i].ResetGrid();
            }
        }
    }

    /// <summary>
    /// 레벨 데이터에 맞게 버블과 커버를 생성한다.
    /// </summary>
    public void Reset()
    {
        Data.Level level = GameUtils.GM.CurrentLevel;

        // 레벨에 지정된 색 중 하나를 무작위로 고른다.
        int randomColor = level.colors[Random.Range(0, level.colors.Length)];
        // This is the same array as level.colors. The single randomColor picked above is passed to
        // every CreateBubble call in this Reset.
        int[] colors = GameUtils.GM.CurrentLevel.colors;

        Data.Bubble[] bubbles = level.bubbles;
        for (int i = 0; i < bubbles.Length; i++)
        {
            // Level coordinates are shifted by 4 on both axes; for example, a bubble at (-4, 0)
            // goes into cell [0, 4]. There is no bounds check here, so a level coordinate outside
            // -4 to colCount-5 throws IndexOutOfRangeException.
            this.Grid[bubbles[i].x + 4, bubbles[i].y + 4].CreateBubble(bubbles[i], colors, randomColor);
        }
        // Covers are optional in level data, but bubbles are not null-checked.
        if (level.covers != null)
        {
            Data.Bubble[] covers = level.covers;
            for (int i = 0; i < covers.Length; i++)
            {
                // Covers use the same offset and are created after all bubbles.
                this.Grid[covers[i].x + 4, covers[i].y + 4].CreateCover(covers[i]);
            }
        }

        // Every cell, empty or not, ends up LINK, so IsAllBoardStable stays false until ResetState
        // runs.
        ResetGridState();
    }

    /// <summary>
    /// Only occupied cells are changed.
    /// </summary>
    public void SetBlindMode()
    {
        for (int i = 0; i < Coordinate.rowCount; i++)
        {
            for (int j = 0; j < Coordinate.colCount; j++)
            {
                var bubble = Get(j, i).GetBubble();
                if (bubble != null)
                {
                    bubble.SetBlindText();
                }
            }
        }
    }

    /// <summary>
    /// 게임보드에 버블을 배치시킨다.
    /// </summary>
    /// <param name="point"></param>
    /// <param name="_bubble"></param>
    /// <param name="_state"></param>
    public void SetBubble(Point point, Bubble _bubble, GRID_STATE _state = GRID_STATE.STAY)
    {
        // Off-board points are ignored without any error.
        if (!IsValidPoint(point))
            return;

        Grid currGrid = this.Grid[point.x, point.y];
        Bubble bubble = currGrid.GetBubble();
        // A different bubble already in the cell is reset first; placing the same bubble again
        // keeps it.
        if (bubble != null && bubble != _bubble)
            currGrid.ResetBubble();

        // 게임 보드 하위로 버블을 넣는다.
        _bubble.transform.SetParent(transform);
        // The position is local because the bubble was just parented to the board. The name
        // records the cell, for example "Bubble[3,5]".
        _bubble.transform.localPosition = Coordinate.PuzzleToWorld(point);
        _bubble.name = "Bubble[" + point.x + "," + point.y + "]";

        currGrid.SetBubble(_bubble);
        // The state defaults to STAY unless the caller passes another one.
        currGrid.State = _state;
    }

    /// <summary> 버블의 상태를 정상적으로 처라되기 이전에 배치시킨다. </summary>
    public void PrevSet(Point point, Bubble bubble)
    {
        // This only records the bubble in the cell; parent, position, name and state are left
        // unchanged.
        if (!IsValidPoint(point))
            return;

        this.Grid[point.x, point.y].SetBubble(bubble);
    }

    /// <summary> 버블을 게임보드에 초기화 한다. </summary>
    public void ResetBubble(Point point)
    {
        // This and the next three methods do not validate the point, so an off-board point throws
        // IndexOutOfRangeException.
        this.Grid[point.x, point.y].ResetBubble();
    }

    /// <summary> 버블의 커버를 게임보드에 초기화 한다. </summary>
    public void ResetCover(Point point)
    {
        this.Grid[point.x, point.y].ResetCover();
    }

    /// <summary> 버블 파괴</summary>
    public void DestroyBubble(Point point, BUBBLE_TYPE hitType)
    {
        this.Grid[point.x, point.y].DestroyBubble(hitType);
    }

    /// <summary> 커버 파괴</summary>
    public void DestroyCover(Point point, BUBBLE_TYPE hitType)
    {
        this.Grid[point.x, point.y].DestroyCover(hitType);
    }

    /// <summary>
    /// Returns distinct colours in the order they are first met in a row-by-row scan, limited to
    /// the level's colours. When the level is a collect level, it then appends collect-goal colours
    /// that are still short.
    /// </summary>
    public List<int> GetRemainColor()
    {
        List<int> levelColors = new List<int>(GameUtils.GM.CurrentLevel.colors);
        List<int> remain = new List<int>();
        for (int i = 0; i < Coordinate.rowCount; i++)
        {
            for (int j = 0; j < Coordinate.colCount; j++)
            {
                Bubble bubble = GetBubble(j, i);
                // Only normal bubbles give a remaining colour, and each colour is added once.
                if (bubble != null && bubble.typeIndex == (int)BUBBLE_TYPE.NORMAL && !remain.Contains(bubble.colorIndex) &&
                    levelColors.Contains(bubble.colorIndex))
                {
                    remain.Add(bubble.colorIndex);
                }
            }
        }

        if (GameUtils.GM.CurrentLevel.isCollectBubble)
        {
            for (int i = 0; i < GameUtils.GM.BubbleCounts.Length; i++)
            {
                // Here i is used both as an index into BubbleCounts and as a colour value, and a
                // colour the level does not ask for is skipped.
                if (GameUtils.GM.CurrentLevel.collectBubbles[i] <= 0 || !levelColors.Contains(i))
                    continue;

                // For example, collectBubbles[2] = 10 and BubbleCounts[2] = 7 give require = 3, so
                // colour 2 is added if it is not already present.
                int require = GameUtils.GM.CurrentLevel.collectBubbles[i] - GameUtils.GM.BubbleCounts[i];
                if (require > 0 && !remain.Contains(i))
                {
                    remain.Add(i);
                }
            }
        }

        return remain;
    }

    /// <summary>
    /// Both counts use IsBubble, so they filter the same types. For example, total 40 and remain 10
    /// give 0.75. Max clamps the result to 0 when more bubbles remain than the level started with.
    /// </summary>
    public float GetProgress()
    {
        int total = GetInitBubbleCount();
        int remain = GetRemainBubbleCount();
        if (remain == 0) return 1f;
        return Mathf.Max(0, 1f - (float)remain / total);
    }

    /// <summary>
    /// This returns false for ROCK and for typeIndex values 0, 1 and 8, and true for all others.
    /// Progress and AttackableGrid both use it.
    /// </summary>
    public bool IsBubble(int typeIndex)
    {
        return !(typeIndex == (int)BUBBLE_TYPE.ROCK || typeIndex == 0 || typeIndex == 1 || typeIndex == 8);
    }

    public int GetInitBubbleCount()
    {
        int count = 0;
        // This counts from level data (field t), not from the live board, so the total stays fixed
        // during play.
        Data.Bubble[] initBubbles = GameUtils.GM.CurrentLevel.bubbles;
        for (int i = 0, size = initBubbles.Length; i < size; i++)
        {
            if (IsBubble(initBubbles[i].t))
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Unlike GetRemainBubbleCount, this includes every occupied cell, whatever its type. The check
    /// uses Unity's implicit bool, which is false for both null and destroyed objects.
    /// </summary>
    public List<Grid> GetRemainBubbles()
    {
        var result = new List<Grid>();
        for (int i = 0; i < Coordinate.rowCount; i++)
        {
            for (int j = 0; j < Coordinate.colCount; j++)
            {
                Bubble bubble = GetBubble(j, i);
                if (bubble)
                {
                    result.Add(Get(j, i));
                }
            }
        }
        return result;
    }

    public int GetRemainBubbleCount()
    {
        int count = 0;
        for (int i = 0; i < Coordinate.rowCount; i++)
        {
            for (int j = 0; j < Coordinate.colCount; j++)
            {
                Bubble bubble = GetBubble(j, i);
                if (bubble != null && IsBubble(bubble.typeIndex))
                {
                    count++;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Returns null off-board. The full-board loops in this class call members on the result
    /// directly, relying on every in-range cell existing.
    /// </summary>
    public Grid Get(int x, int y)
    {
        if (IsValidPoint(x, y)) return Grid[x, y];
        return null;
    }

    public Grid Get(Point point)
    {
        if (IsValidPoint(point)) return Grid[point.x, point.y];
        return null;
    }

    public Bubble GetBubble(int x, int y)
    {
        if (IsValidPoint(x, y))
        {
            return Get(x, y).GetBubble();
        }
        return null;
    }

    public Bubble GetBubble(Point point)
    {
        if (IsValidPoint(point))
        {
            return Get(point).GetBubble();
        }
        return null;
    }

    /// <summary>
    /// Valid ranges are 0 to colCount-1 for x and 0 to rowCount-1 for y.
    /// </summary>
    public bool IsValidPoint(int x, int y)
    {
        if (x < 0 || y < 0 || x >= Coordinate.colCount || y >= Coordinate.rowCount)
        {
            return false;
        }
        return true;
    }

    public bool IsValidPoint(Point point)
    {
        return IsValidPoint(point.x, point.y);
    }

    /// <summary>
    /// Sets every cell to LINK, whereas ResetState sets every cell to STAY.
    /// </summary>
    public void ResetGridState()
    {
        for (int i = 0; i < Coordinate.rowCount; i++)
        {
            for (int j = 0; j < Coordinate.colCount; j++)
            {
                Get(j, i).State = GRID_STATE.LINK;
            }
        }
    }

    /// <summary>
    /// This works in three phases. First, cells flagged IsClearBubble become LINK and seed the
    /// search, and other occupied cells become UNLINK unless they are MATCH; empty non-clear cells
    /// keep their state. Second, a wave search follows only UNLINK neighbours. Third, occupied
    /// cells still UNLINK are returned, so MATCH cells are neither crossed nor returned.
    /// </summary>
    public List<Grid> GetUnLinkGrid()
    {
        List<Grid> LinkGrids = new List<Grid>();
        Grid grid;
        //비교하기 쉽게 리스트에 넣는다.
        for (int i = 0; i < Coordinate.rowCount; i++)
        {
            for (int j = 0; j < Coordinate.colCount; j++)
            {
                grid = Get(j, i);
                Bubble bubble = grid.GetBubble();
                if (grid.IsClearBubble)
                {
                    LinkGrids.Add(grid);
                    grid.State = GRID_STATE.LINK;
                }
                else if (bubble != null)
                {
                    if (grid.State == GRID_STATE.MATCH)
                        continue;

                    grid.State = GRID_STATE.UNLINK;
                }
            }
        }

        // With no seed cells, the error is logged and every occupied non-MATCH cell is returned.
        if (LinkGrids.Count == 0)
        {
            Debug.LogError("gameOver");
        }

        while (LinkGrids.Count > 0)
        {
            List<Grid> temp = new List<Grid>(LinkGrids);
            LinkGrids.Clear();

            for (int i = 0; i < temp.Count; i++)
            {
                // Neighbour points can lie off-board; Get returns null for them, and the check
                // below filters them out.
                List<Point> points = Coordinate.GetNeighborPoints(temp[i].PT);
                for (int j = 0; j < points.Count; j++)
                {
                    Grid g = Get(points[j]);
                    if (g != null && g.GetBubble() != null && g.State == GRID_STATE.UNLINK)
                    {
                        // A cell is flipped to LINK before it is queued, so each cell enters the
                        // queue at most once and the loop ends.
                        g.State = GRID_STATE.LINK;
                        LinkGrids.Add(g);
                    }
                }
            }
        }

        List<Grid> result = new List<Grid>();
        for (int i = 0; i < Coordinate.rowCount; i++)
        {
            for (int j = 0; j < Coordinate.colCount; j++)
            {
                grid = Get(j, i);
                if (grid.GetBubble() != null && grid.State == GRID_STATE.UNLINK)
                {
                    result.Add(grid);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Every cell, empty cells included, must be STAY for this to return true.
    /// </summary>
    public bool IsAllBoardStable()
    {
        for (int i = 0; i < Coordinate.rowCount; i++)
        {
            for (int j = 0; j < Coordinate.colCount; j++)
            {
                if (Get(j, i).State != GRID_STATE.STAY)
                    return false;
            }
        }
        return true;
    }

    public bool HasState(GRID_STATE _state)
    {
        for (int i = 0; i < Coordinate.rowCount; i++)
        {
            for (int j = 0; j < Coordinate.colCount; j++)
            {
                if (Get(j, i).State == _state) return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first SHOOT cell in row-major order, or null if there is none.
    /// </summary>
    public Grid GetShootGrid()
    {
        for (int i = 0; i < Coordinate.rowCount; i++)
        {
            for (int j = 0; j < Coordinate.colCount; j++)
            {
                if (Get(j, i).State == GRID_STATE.SHOOT) return Get(j, i);
            }
        }
        return null;
    }

    public void ResetState()
    {
        for (int i = 0; i < Coordinate.rowCount; i++)
        {
            for (int j = 0; j < Coordinate.colCount; j++)
            {
                Get(j, i).State = GRID_STATE.STAY;
            }
        }
    }

    /// <summary>
    /// Each morph cell gets a random level colour, which can be its current one; SetSprite then
    /// refreshes its look.
    /// </summary>
    public void ActionMorph()
    {
        int[] colors = GameUtils.GM.CurrentLevel.colors;
        for (int i = 0; i < Coordinate.rowCount; i++)
        {
            for (int j = 0; j < Coordinate.colCount; j++)
            {
                Grid grid = Get(j, i);
                if (grid.HasMorph())
                {
                    Bubble bubble = grid.GetBubble();
                    bubble.colorIndex = colors[Random.Range(0, colors.Length)];
                    bubble.SetSprite();
                }
            }
        }
    }

    public void ActionBulb()
    {
        for (int i = 0; i < Coordinate.rowCount; i++)
        {
            for (int j = 0; j < Coordinate.colCount; j++)
            {
                Bubble bubble = Get(j, i).GetBubble();
                if (bubble != null && bubble.typeIndex == (int)BUBBLE_TYPE.BULB)
                {
                    bubble.SetBulb();
                }
            }
        }
    }

    /// <summary>
    /// A cell is attackable when it has a bubble that passes IsBubble and has no cover.
    /// </summary>
    public List<Grid> AttackableGrid()
    {
        List<Grid> attackableGrid = new List<Grid>();

        for (int i = 0; i < Coordinate.rowCount; i++)
        {
            for (int j = 0; j < Coordinate.colCount; j++)
            {
                Grid grid = Get(j, i);
                Bubble bubble = grid.GetBubble();
                Bubble cover = grid.GetCover();

                if (bubble != null && cover == null && IsBubble(bubble.typeIndex))
                {
                    attackableGrid.Add(grid);
                }
            }
        }

        return attackableGrid;
    }

    /// <summary>
    /// Off-board and IsClearBubble cells reject parking, and an empty cell accepts it.
    /// </summary>
    public bool AvailablePark(Point pt)
    {
        if (!IsValidPoint(pt)) return false;
        if (Get(pt).IsClearBubble) return false;

        Bubble bubble = GetBubble(pt);
        if (bubble == null) return true;
        // A bulb bubble lets a bubble park on it only while its bulb is off.
        if (bubble.typeIndex == (int)BUBBLE_TYPE.BULB && !bubble.bulbOn) return true;

        return false;
    }

    /// <summary>
    /// Returns matching cells in row-major order; the list is empty if none match.
    /// </summary>
    public List<Grid> GetGridByCoverType(int typeIndex)
    {
        var vaultList = new List<Grid>();
        for (int i = 0; i < Coordinate.rowCount; i++)
        {
            for (int j = 0; j < Coordinate.colCount; j++)
            {
                Grid grid = Get(j, i);
                Bubble cover = grid.GetCover();

                if (cover != null && cover.typeIndex == typeIndex)
                {
                    vaultList.Add(grid);
                }
            }
        }

        return vaultList;
    }

    public Grid GetGridForCreateSpaceBubble()
    {
        // Cells whose cover is an invader are searched.
        var vaultGridList = GetGridByCoverType((int)BUBBLE_TYPE.INVADER);

        // 보물상자를 등지고 있는 버블이 보물상자에서 나올 것이다.
        List<Point> lstNeighborPoints = new List<Point>();
        // Invader cells are tried in random order without repeats. For each one, its neighbours
        // are checked in GetNeighborPoints order, and the first uncovered NORMAL bubble is
        // returned. A cell with no such neighbour is dropped from the list, and null is returned
        // once the list is empty.
        while (vaultGridList.Count > 0)
        {
            int index = Random.Range(0, vaultGridList.Count);
            lstNeighborPoints = Coordinate.GetNeighborPoints(vaultGridList[index].PT);
            for (int i = 0; i < lstNeighborPoints.Count; i++)
            {
                Grid g = Get(lstNeighborPoints[i]);
                Bubble bubble = g.GetBubble();
                Bubble cover = g.GetCover();

                if (bubble != null && cover == null && bubble.typeIndex == (int)BUBBLE_TYPE.NORMAL)
                {
                    return g;
                }
            }
            vaultGridList.RemoveAt(index);
        }

        return null;
    }

    public List<Grid> GetDangerBubbles()
    {
        var result = new List<Grid>();
        // This needs a bubble in cell (12, 12); distances below are measured from its world
        // position.
        Vector3 center = Get(12, 12).GetBubble().transform.position;

        for (int i = 0; i < Coordinate.rowCount; i++)
        {
            for (int j = 0; j < Coordinate.colCount; j++)
            {
                // 중앙 영역은 제외한다.
                if (6 < j && j < 18 && 6 < i && i < 18)
                    continue;

                // Cells with both j and i in 7 to 17 are skipped above. Any other bubble whose
                // world distance from the centre exceeds 6 units is returned.
                Grid grid = Get(j, i);
                Bubble bubble = grid.GetBubble();
                if (bubble != null)
                {
                    float distance = Vector3.Distance(bubble.transform.position, center);
                    if (distance > 6f)
                    {
                        result.Add(grid);
                    }
                }
            }
        }
        return result;
    }
}
