/*
 * Draws the shooter's aiming guide as a trail of pooled dot sprites that follow the aim, bouncing
 * off the side limits and the top and bottom limits. ShowShooter and HideShooter gate Update.
 * While the guide is shown, Update rebuilds the trail only on frames where the shooter's direction
 * differs from the previous frame, hiding the old dots first. The path is walked in fixed-length
 * steps. A dot goes on every other step once four steps have passed, and on each bounce point. The
 * walk stops at a grid cell holding a bubble, at five bounces, or, outside super-guide mode, a few
 * steps after the first bounce.
 */
using UnityEngine;
using System.Collections.Generic;

public class DrawLine : MonoBehaviour
{
    public Camera cam;
    public bool isSuperGuideMode = false;

    public GameObject pointer;

    private List<GameObject> pointers = new List<GameObject>();
    private bool directionUnchanged;
    private bool availableShow;


    Vector3 lastDirection;
    string guidelineName;

    /// <summary>
    /// Indexed by the shooter's colorIndex, so that index must stay within 0 to 9. A colorIndex of
    /// -1 uses entry 7.
    /// </summary>
    string[] guidelineNames = {
		"guideline_red",		// 0
		"guideline_yellow",		// 1
		"guideline_mint",		// 2
		"guideline_blue",		// 3
		"guideline_purple",		// 4
		"guideline_pink",		// 5
		"guideline_lightgreen",	// 6
		"guideline_ivory",		// 7
		"guideline_orange",		// 8
		"guideline_deepgreen"	// 9
	};

    public void ShowShooter()
    {
        availableShow = true;
    }

    public void HideShooter()
    {
        availableShow = false;
        HidePoints();
        // Forgets the aim, so showing the guide again redraws the hidden dots even for the same direction.
        lastDirection = Vector3.zero;
    }

    void HidePoints()
    {
        for (int i = 0, cnt = pointers.Count; i < cnt; ++i)
        {
            pointers[i].SetActive(false);
        }
    }

    /// <summary>
    /// The pool grows by only one instance per call, so index may be at most the current count.
    /// Update meets this by handing out k in order from 0. Every call moves, recolors and shows the
    /// dot, so a reused dot picks up the current color.
    /// </summary>
    void SetPoint(int index, Vector3 pos)
    {
        if (pointers.Count <= index)
        {
            GameObject tempPointer = Instantiate(pointer, transform.position, transform.rotation);
            tempPointer.transform.parent = transform;
            pointers.Add(tempPointer);
        }

        pointers[index].transform.position = pos;

        pointers[index].GetComponent<tk2dSprite>().spriteName = guidelineName;
        pointers[index].SetActive(true);
    }

    void Update()
    {
        if (availableShow == false) return;


        // 두번 고정시 피격 예상
        Vector3 currentDirection = GameUtils.GM.shooterDirection;
        // An unchanged direction keeps last frame's dots as they are, so the path is not re-walked
        // every frame.
        if (lastDirection == currentDirection)
            directionUnchanged = true;
        else
        {
            HidePoints();
            directionUnchanged = false;
        }
        lastDirection = currentDirection;

        Vector3 prevPoint = GameUtils.GM.shooter.transform.position;

        if (directionUnchanged == false)
        {
            int reboundCount = 0;
            int stepsAfterRebound = 0;   // 반사 되고 그 다음이 충돌하는 버그 수정용 ㅜㅅㅜ
            Vector3 start = GameUtils.GM.shooter.transform.position;
            start.z = 0;
            // guidelineName is read by SetPoint, so it must be set before any dot is placed in
            // this pass.
            guidelineName = GameUtils.GM.shooter.colorIndex == -1 ? guidelineNames[7] : guidelineNames[GameUtils.GM.shooter.colorIndex];
            int cnt = 0;
            int k = 0;
            while (true)
            {
                // The first four steps get no dot, which keeps dots off the shooter itself. From
                // there only even steps get one, for example steps 4, 6 and 8. After a bounce cnt
                // is set to 4 and then incremented to 5, so the next dot falls two steps past the
                // wall.
                if (cnt >= 4)
                {
                    if (cnt % 2 == 0)
                    {
                        SetPoint(k, start);
                        k++;
                    }
                }

                // Each step is 0.375 of Coordinate.sizeY long.
                Vector3 end = start + currentDirection * Coordinate.sizeY * 0.375f;

                if (end.x <= GameUtils.GM.minX || end.x >= GameUtils.GM.maxX)
                {
                    if (end.x <= GameUtils.GM.minX)
                    {
                        // Finds where the segment crosses the wall by linear interpolation. For
                        // example, start (0,0), end (-1,2) and minX -0.5 give a slope of -2, so y
                        // is -2 × -0.5 = 1, and end becomes (-0.5, 1).
                        float y = (end.y - start.y) / (end.x - start.x) * (GameUtils.GM.minX - start.x) + start.y;
                        end = new Vector3(GameUtils.GM.minX, y, start.z);
                    }
                    else
                    {
                        float y = (end.y - start.y) / (end.x - start.x) * (GameUtils.GM.maxX - start.x) + start.y;
                        end = new Vector3(GameUtils.GM.maxX, y, start.z);
                    }
                    // A normal of (1,0,0) flips the x component, which mirrors the aim off a side
                    // wall.
                    currentDirection = Vector3.Reflect(currentDirection, new Vector3(1, 0, 0).normalized);
                    ++reboundCount;
                    SetPoint(k, end);
                    k++;
                    cnt = 4;
                    // The next step starts one step past the wall along the new direction, so it
                    // begins inside the play area again.
                    start = end + currentDirection * Coordinate.sizeY * 0.375f;
                }
                else if (end.y <= GameUtils.GM.reflectMinY || end.y >= GameUtils.GM.maxY)
                {
                    if (end.y <= GameUtils.GM.reflectMinY)
                    {
                        // The same interpolation solved for x where the segment meets the lower or
                        // upper y limit.
                        float x = (GameUtils.GM.reflectMinY - start.y) * (end.x - start.x) / (end.y - start.y) + start.x;
                        end = new Vector3(x, GameUtils.GM.reflectMinY, start.z);
                    }
                    else
                    {
                        float x = (GameUtils.GM.maxY - start.y) * (end.x - start.x) / (end.y - start.y) + start.x;
                        end = new Vector3(x, GameUtils.GM.maxY, start.z);
                    }
                    currentDirection = Vector3.Reflect(currentDirection, new Vector3(0, 1, 0).normalized);
                    ++reboundCount;
                    SetPoint(k, end);
                    k++;
                    cnt = 4;
                    start = end + currentDirection * Coordinate.sizeY * 0.375f;
                }
                else
                {
                    start = end;
                }

                // On a plain step start already equals end here, so both arguments are the same
                // point. After a bounce, start is the point one step past the wall.
                Grid grid = GameUtils.GM.GetCollideBubble(start, end, 0.1f);
                Bubble bubble = grid == null ? null : grid.GetBubble();
                if (bubble != null)
                {
                    break;
                }

                if (reboundCount >= 5)
                {
                    break;
                }

                // Counting from the bounce iteration itself, stepsAfterRebound goes 0 to 5, so the
                // walk ends on the sixth check unless a bubble is reached first.
                if (!isSuperGuideMode)
                {
                    if (reboundCount > 0)
                    {
                        if (stepsAfterRebound > 4)
                            break;

                        stepsAfterRebound += 1;
                    }
                }

                ++cnt;
            }
        }
    }
}
