/*
 * Holds the level editor's editable state and passes each editor command to whichever handler is
 * assigned to the matching delegate. The fields carry the current package and level position plus
 * the conditions of the level being edited: moves, attack settings, board shape and size, colors,
 * star scores and clear goals. Each command method checks its delegate for null and does nothing
 * when none is assigned, so this component does no loading, saving or board work itself. Repaint
 * raises WantRepaint so subscribers can redraw after the state changes.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class EditLevelConditions : MonoBehaviour
{
    // Action
    public delegate void RepaintAction();
    /// <summary>
    /// Raised only through Repaint.
    /// </summary>
    public event RepaintAction WantRepaint;

    /// <summary>
    /// Backs the index overload of LoadPackage, while OnLoadPackageForName backs the name overload.
    /// </summary>
    public System.Action<int> OnLoadPackageForNum;
    public System.Action<string> OnLoadPackageForName;
    public System.Action<int> OnLoadLevel;
    public System.Action<int> OnSaveLevel;
    public System.Action<int> OnSaveNewLevel;
    public Action<int> OnDeleteLevel;
    public Action<int, int> OnChangeLevel;
    public Action<int> OnNew;
    public Action<int> OnAdd;
    public Action<int, int> OnCopyLevel;
    public Action OnChangeClearType;
    public Action OnPorting;
    public Action OnItemCheck;
    public Action OnMakeBoard;
    public Action OnCalIceCount;
    public Action OnCalRockCount;
    public Action OnSetClearBubble;
    public Action OnExportAllLevelScore;

    // state
    [HideInInspector]
    public int levelIndex;
    [HideInInspector]
    public int levelLength;
    [HideInInspector]
    public int packageIndex;
    [HideInInspector]
    public int packageLength;

    // edit condition
    [HideInInspector]
    public int moveCount;
    [HideInInspector]
    public int attackTurn;
    [HideInInspector]
    public int attackBubbleCount;
    [HideInInspector]
    public int bossAttackBubbleCount;
    [HideInInspector]
    public int shapeSize = 1;
    /// <summary>
    /// Matches the four entries that Init puts in colors.
    /// </summary>
    [HideInInspector]
    public int colorCount = 4;
    [HideInInspector]
    public List<int> colors = new List<int>();
    [HideInInspector]
    public float magnification2 = 2.5f;
    [HideInInspector]
    public float magnification3 = 3.5f;
    [HideInInspector]
    public string packageName;
    [HideInInspector]
    public BOARD_SHAPE shape;
    [HideInInspector]
    public bool isAvailableEdit;
    [HideInInspector]
    public int fixedShooterCount;
    [HideInInspector]
    public List<int> fixedShooters = new List<int>();
    [HideInInspector]
    public int itemCount;
    [HideInInspector]
    public string packageTextName;
    [HideInInspector]
    public string portingPackage;
    [HideInInspector]
    public string porting;
    [HideInInspector]
    public int scoreToStar1;
    [HideInInspector]
    public int scoreToStar2;
    [HideInInspector]
    public int scoreToStar3;
    [HideInInspector]
    public bool isHarvestTheCarrot;
    [HideInInspector]
    public bool isDefeatDebby;
    [HideInInspector]
    public bool isCollectIce;
    [HideInInspector]
    public int numberOfIce;
    [HideInInspector]
    public int iceCountOfBoard;
    [HideInInspector]
    public bool isCollectBubble;
    [HideInInspector]
    public int[] collectBubbles = new int[10];
    [HideInInspector]
    public bool isCollectRock;
    [HideInInspector]
    public int numberOfRock;
    [HideInInspector]
    public int rockCountOfBoard;

    // method
    /// <summary>
    /// 화면을 갱신(WantRepaint는 구독자들에게 업데이트를 알린다)
    /// </summary>
    public void Repaint()
    {
        if (WantRepaint != null)
            WantRepaint();
    }

    /// <summary>
    /// package 로드
    /// </summary>
    /// <param name="index"></param>
    public void LoadPackage(int index)
    {
        if (OnLoadPackageForNum != null)
            OnLoadPackageForNum(index);
    }

    public void LoadPackage(string name)
    {
        if (OnLoadPackageForName != null)
            OnLoadPackageForName(name);
    }

    public void LoadLevel(int index)
    {
        if (OnLoadLevel != null)
            OnLoadLevel(index);
            
    }

    public void SaveLevel(int index)
    {
        if (OnSaveLevel != null)
            OnSaveLevel(index);
    }

    /// <summary>
    /// The reload runs only inside the save handler's null check and right after the save, so the
    /// editor loads the level it has just stored at the same index.
    /// </summary>
    public void SaveNewLevel(int index)
    {
        if (OnSaveNewLevel != null)
        {
            OnSaveNewLevel(index);
            OnLoadLevel(index);
        }
    }

    public void MakeBoard()
    {
        if (OnMakeBoard != null)
            OnMakeBoard();
    }

    /// <summary>
    /// Each listed shape has a minimum of 2, and a shape outside the switch falls through and
    /// yields 0.
    /// </summary>
    public int GetMinShapeSize(BOARD_SHAPE _shape)
    {
        int size = 0;
        switch (_shape)
        {
            case BOARD_SHAPE.HEXAGON: size = 2; break;
            case BOARD_SHAPE.TRIANGLE: size = 2; break;
            case BOARD_SHAPE.STAR: size = 2; break;
            case BOARD_SHAPE.CIRCLE: size = 2; break;
            case BOARD_SHAPE.DIAMOND: size = 2; break;
            case BOARD_SHAPE.PARALLELOGRAM: size = 2; break;
            case BOARD_SHAPE.RECTANGLE: size = 2; break;
        }
        return size;
    }

    /// <summary>
    /// Maximums are 8 for hexagon, circle and rectangle, 5 for parallelogram, and 4 for triangle,
    /// star and diamond; unlisted shapes return 0. With GetMinShapeSize this gives a triangle, for
    /// example, a size range of 2 to 4.
    /// </summary>
    public int GetMaxShapeSize(BOARD_SHAPE _shape)
    {
        int size = 0;
        switch (_shape)
        {
            case BOARD_SHAPE.HEXAGON: size = 8; break;
            case BOARD_SHAPE.TRIANGLE: size = 4; break;
            case BOARD_SHAPE.STAR: size = 4; break;
            case BOARD_SHAPE.CIRCLE: size = 8; break;
            case BOARD_SHAPE.DIAMOND: size = 4; break;
            case BOARD_SHAPE.PARALLELOGRAM: size = 5; break;
            case BOARD_SHAPE.RECTANGLE: size = 8; break;
        }
        return size;
    }

    /// <summary>
    /// Replaces both lists with new instances instead of clearing them, so list references taken
    /// earlier keep their old contents; colors goes back to indices 0 to 3.
    /// </summary>
    public void Init()
    {
        colors = new List<int>() { 0, 1, 2, 3 };
        fixedShooters = new List<int>();
    }

    public void ChangeLevel(int index, int index2)
    {
        if (OnChangeLevel != null)
            OnChangeLevel(index, index2);
    }

    public void DeleteLevel(int index)
    {
        if (OnDeleteLevel != null)
            OnDeleteLevel(index);
    }

    public void New(int index)
    {
        if (OnNew != null)
            OnNew(index);
    }

    public void Add(int index)
    {
        if (OnAdd != null)
            OnAdd(index);
    }

    public void CopyLevel(int index, int index2)
    {
        if (OnCopyLevel != null)
            OnCopyLevel(index, index2);
    }

    public void ChangeClearType()
    {
        if (OnChangeClearType != null)
            OnChangeClearType();
    }

    public void Porting()
    {
        if (OnPorting != null)
            OnPorting();
    }

    public void ItemCheck()
    {
        if (OnItemCheck != null)
            OnItemCheck();
    }

    public void ExportAllLevelScore()
    {
        if (OnExportAllLevelScore != null)
            OnExportAllLevelScore();
    }

    /// <summary>
    /// Returns no value; it only triggers OnCalIceCount, so any count has to reach the editor
    /// through that handler.
    /// </summary>
    public void GetIceCount()
    {
        if (OnCalIceCount != null)
            OnCalIceCount();
    }

    /// <summary>
    /// Like GetIceCount, this only triggers its handler and returns nothing.
    /// </summary>
    public void GetRockCount()
    {
        if (OnCalRockCount != null)
            OnCalRockCount();
    }

    public void SetClearBubble()
    {
        if (OnSetClearBubble != null)
            OnSetClearBubble();
    }
}
