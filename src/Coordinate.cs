using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 좌표계 변환
/// </summary>
public class Coordinate
{
    /// <summary> 게임보드에서 버블의 최대가로갯수</summary>
	public static int colCount = 24;
    /// <summary> 게임보드에서 버블의 최대세로갯수</summary>
    public static int rowCount = 24;

    /// <summary> 좌표 타일의 한 칸 너비 </summary>
    public static float sizeX = 0.775f;
    /// <summary> 좌표 타일의 한 칸 높이 </summary>
    public static float sizeY = 0.664f;

    public static float ratio = 1f;

    /// <summary> imageindex값에서 x,y 값 구하기</summary>
    public static Point IndexToPuzzle(int index)
    {
        Point pt;
        pt.x = index % colCount;
        // Integer division gives the row; for example, index 50 with 24 columns gives x = 2 and y
        // = 2.
        pt.y = index / colCount;	// 인덱스 0부터 시작 고려됨.
        return pt;
    }

    /// <summary> x,y 값에서 imageindex값 구하</summary>
    public static int PuzzleToIndex(int x, int y)
    {
        return (x) + (y * colCount);
    }

    /// <summary> x,y 값에서 imageindex값 구하</summary>
    public static int PuzzleToIndex(Point point)
    {
        return PuzzleToIndex(point.x, point.y);
    }

    /// <summary> 게임보드 위치를 사용위치로 변환 </summary>
    public static Point WorldToPuzzle(Vector3 position)
    {
        Point pt;
        // Rows go downward, so world y is negated; y = -1.328 gives row 2.
        pt.y = -(int)Mathf.Round(position.y / sizeY);
        // Odd rows are shifted right by half a cell, the same offset that PuzzleToWorld applies; a
        // negative odd row index gives a negative remainder and is read as an even row.
        pt.x = (pt.y % 2 == 0) ? (int)(Mathf.Round(position.x / sizeX)) : (int)(Mathf.Round((position.x - (sizeX / 2f)) / sizeX));

        return pt;
    }

    /// <summary> 게임보드 좌표를 사용할 수 있는 좌표로 변환</summary>
    public static Vector3 PuzzleToWorld(Point point)
    {
        return PuzzleToWorld(point.x, point.y);
    }

    /// <summary> 게임보드 좌표를 사용할 수 있는 좌표로 변환</summary>
    public static Vector3 PuzzleToWorld(int x, int y)
    {
        Vector3 vPosition = Vector3.zero;
        vPosition.y = -(y * sizeY);
        // For example, (2,1) gives x = 2.5 × 0.775 = 1.9375 and y = -0.664.
        vPosition.x = (y % 2 == 0) ? x * sizeX : (x + 0.5f) * sizeX;
        vPosition.z = 0F;
        return vPosition;
    }

    /// <summary> 대상 point와 인접한 point를 리턴</summary>
    public static List<Point> GetNeighborPoints(Point point)
    {
        List<Point> lstNeighborPoints = new List<Point>();
        lstNeighborPoints.Add(new Point(point.x - 1, point.y));
        lstNeighborPoints.Add(new Point(point.x + 1, point.y));
        // Offset rows mean that neighbours above and below lie at x-1 and x on even rows, and at x
        // and x+1 on odd rows. Points off the board may be returned.
        if (point.y % 2 == 0)
        {
            lstNeighborPoints.Add(new Point(point.x - 1, point.y + 1));
            lstNeighborPoints.Add(new Point(point.x, point.y + 1));
            lstNeighborPoints.Add(new Point(point.x - 1, point.y - 1));
            lstNeighborPoints.Add(new Point(point.x, point.y - 1));
        }
        else
        {
            lstNeighborPoints.Add(new Point(point.x, point.y + 1));
            lstNeighborPoints.Add(new Point(point.x + 1, point.y + 1));
            lstNeighborPoints.Add(new Point(point.x, point.y - 1));
            lstNeighborPoints.Add(new Point(point.x + 1, point.y - 1));
        }

        return lstNeighborPoints;
    }

    /// <summary>
    /// Grows the neighbour ring count times. The list can include the starting point itself and
    /// points off the board.
    /// </summary>
    public static List<Point> GetNeighbor2Points(Point point, int count = 1)
    {
        List<Point> result = GetNeighborPoints(point);
        for (int i = 1; i < count; i++)
        {
            // The count is fixed before the inner loop, so points added in this pass are not
            // expanded until the next pass, although earlier points are expanded again on each
            // pass.
            for (int j = result.Count, k = 0; k < j; ++k)
            {
                List<Point> neighbor2 = GetNeighborPoints(result[k]);
                for (int p = 0; p < neighbor2.Count; p++)
                {
                    if (result.FindIndex(item => item == neighbor2[p]) < 0)
                        result.Add(neighbor2[p]);
                }
            }
        }
        return result;
    }

    public static float GetDistancePointToLine(Vector2 vPoint, Vector2 vStart, Vector2 vEnd)
    {
        float len = (vEnd - vStart).magnitude;
        //기본 백터의 길이랑 비교하는 값
        //내적/ 기본 백터의 길이는 기본 백터 정사영간의 길이 / 기본 벡터 하나의 길이
        float u = (((vPoint.x - vStart.x) * (vEnd.x - vStart.x)) + ((vPoint.y - vStart.y) * (vEnd.y - vStart.y))) / (len * len);

        //현재 벡터와 기본 백터의 내적 / 기본 벡터와 기본벡터 내적 = u

        if (u < 0.0f || u > 1.0f)
            return 999f; // u가 0보다 작거나 1보다 크면 선분 밖에 있다

        Vector2 vIntersect = new Vector2(vStart.x + u * (vEnd.x - vStart.x), vStart.y + u * (vEnd.y - vStart.y));
        return ((vIntersect - vPoint).magnitude);
    }

    public static Vector3 GetIntersectPoint(Vector2 AP1, Vector2 AP2, Vector2 BP1, Vector2 BP2)
    {
        float U, V;
        float d = (BP2.y - BP1.y) * (AP2.x - AP1.x) - (BP2.x - BP1.x) * (AP2.y - AP1.y);

		// Parallel or collinear segments, and segments that do not cross, all return Vector3.zero,
		// which cannot be told apart from a real crossing at the origin.
		if (d == 0)
        {
            return Vector3.zero;
        }

        float n_a = (BP2.x - BP1.x) * (AP1.y - BP1.y) - (BP2.y - BP1.y) * (AP1.x - BP1.x);
        float n_b = (AP2.x - AP1.x) * (AP1.y - BP1.y) - (AP2.y - AP1.y) * (AP1.x - BP1.x);

        U = n_a / d;
        V = n_b / d;

        if (U < 0.0d || U > 1.0d || V < 0.0d || V > 1.0d)
            return Vector3.zero;

        if (n_a == 0 && n_b == 0) return Vector3.zero;

        return new Vector3(AP1.x + U * (AP2.x - AP1.x), AP1.y + U * (AP2.y - AP1.y), 0f);
    }

    public static Vector3 GetLocalBubbleScale()
    {
        // Bubbles are drawn 1.26 times the cell width, so they overlap a little.
        return new Vector3(1.26f, 1.26f, 1f) * sizeX;
    }

    public static Vector3 GetGlobalBubbleScale()
    {
        return new Vector3(1.26f, 1.26f, 1f) * sizeX * Coordinate.ratio;
    }
}
