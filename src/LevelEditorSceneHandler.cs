/*
 * Builds a 17x17 grid of editor cells and hands the conditions panel three callbacks, so that
 * panel drives loading a package, loading a level and saving it. LoadPackage has to run first,
 * because LoadLevel and SaveLevel both read the package it selects. Loading copies a level's
 * fields into conditions and its bubbles and covers into the cells. Saving reverses that copy,
 * then writes the level as JSON and the whole data root as binary. Cells reach the same cell list
 * through LEHelper.
 */
using System;
using System.Collections.Generic;
using System.IO;
using JsonFx.Json;
using UnityEngine;
using UnityEngine.UI;
using PriveLio.Diagnostics;
using Data;

/// <summary>
/// Editor state shared statically so cells can read the current tool without holding a scene
/// reference.
/// </summary>
public static class LEHelper
{
    public static LEItem CurrentItem { get; set; }
    /// <summary>
    /// Filled once in OnEnterScene with the scene's cell list, the same instance the handler uses.
    /// </summary>
    public static List<LECell> Cells { get; set; }
    public static LECell SelectedCell { get; set; }
}

/// <summary>
/// All board edits live in the cells and conditions until SaveLevel writes them back.
/// </summary>
public class LevelEditorSceneHandler : SingletonMonoBehaviour<LevelEditorSceneHandler>, IHandlerBase, IGameScene
{
    const float CELL_GAP_DISTANCE = 40f;

    [SerializeField] Camera cam;
    [SerializeField] GameObject curtain;

    public Transform cellContainer;
    public LECell cellMold;


    Package[] packages;
    Package editPackage;
    int packageIdx;

    Data.Level level;

    public LEItem[] bubbles;
    public LEItem[] covers;

    public EditLevelConditions conditions;

    List<LECell> cells = new List<LECell>();
    List<LEItem> tools = new List<LEItem>();

    readonly Point boardSize = new Point(17, 17);



    public Text levelInfoLabel;
    public Text modifedLabel;

    int levelIdx;
    bool isClicked;

    /// <summary>
    /// The setter keeps conditions.levelIndex in step with the edited level.
    /// </summary>
    int LevelIdx
    {
        get { return this.levelIdx; }
        set
        {
            this.levelIdx = value;
            conditions.levelIndex = this.levelIdx;
            Debug.Log("LevelIdx : " + value);
        }
    }


    public void DoDataExchange()
    {
    }

    float inputHoldSec;
    const float KEYBOARD_INPUT_DELAY = 0.4f;

    public void OnEnterScene(object param)
    {
        // The board is built row by row, so a cell's index is y * 17 + x as LECell.Init expects.
        for (int i = 0; i < boardSize.X * boardSize.Y; i++)
        {
            LECell cell = Instantiate(cellMold, cellContainer);
            // Cell 20 lands at column 3 and row 1, so its local position is (120, -40, 0); rows
            // grow downward.
            cell.transform.localPosition = new Vector3(i % boardSize.X, -(i / boardSize.X), 0f) * CELL_GAP_DISTANCE;
            cell.Init(i);
            cells.Add(cell);
        }
        LEHelper.Cells = cells;
        tools.AddRange(bubbles);
        tools.AddRange(covers);

        // The callbacks are the only way the conditions panel triggers loading and saving here.
        packages = DataContainer<Root>.Data.packages;
        conditions.packageLength = packages.Length;
        conditions.OnLoadPackageForNum = LoadPackage;
        conditions.OnLoadLevel = LoadLevel;
        conditions.OnSaveLevel = SaveLevel;
    }

    void LoadPackage(int index)
    {
        packageIdx = index;
        editPackage = packages[index];
        conditions.packageIndex = index;
        conditions.packageName = editPackage.name;
        conditions.levelLength = editPackage.levels.Length;
    }

    void LoadLevel(int index)
    {
        // editPackage is null until LoadPackage runs, so a level cannot be loaded before a package
        // is.
        level = editPackage.levels[index];
        LevelIdx = index;

        conditions.moveCount = level.moveCount;
        conditions.attackTurn = level.attackTurn;
        conditions.attackBubbleCount = level.attackBubbleCount;
        conditions.bossAttackBubbleCount = level.bossAttackBubbleCount;
        conditions.scoreToStar1 = level.scoreToStar1;
        conditions.scoreToStar2 = level.scoreToStar2;
        conditions.scoreToStar3 = level.scoreToStar3;
        // A missing color or shooter array becomes an empty list, so the counts read 0.
        conditions.colors = new List<int>(level.colors ?? new int[0]);
        conditions.colorCount = conditions.colors.Count;
        conditions.fixedShooters = new List<int>(level.fixedShooters ?? new int[0]);
        conditions.fixedShooterCount = conditions.fixedShooters.Count;
        conditions.isHarvestTheCarrot = level.isHarvestTheCarrot;
        conditions.isDefeatDebby = level.isDefeatDebby;
        conditions.isCollectIce = level.isCollectIce;
        conditions.numberOfIce = level.numberOfIce;
        conditions.isCollectBubble = level.isCollectBubble;
        // Clearing first keeps collect targets from the previous level when this level has none or
        // fewer.
        Array.Clear(conditions.collectBubbles, 0, conditions.collectBubbles.Length);
        if (level.collectBubbles != null)
            level.collectBubbles.CopyTo(conditions.collectBubbles, 0);
        conditions.isCollectRock = level.isCollectRock;
        conditions.numberOfRock = level.numberOfRock;

        // Every cell is reset before placement, so nothing from the previous level survives on
        // empty cells.
        foreach (LECell cell in cells)
            cell.ResetAll();
        foreach (Data.Bubble b in level.bubbles ?? new Data.Bubble[0])
        {
            // Coordinates map to the row-major index, so a bubble at x 2, y 3 goes to cell 53.
            LECell cell = cells[b.y * boardSize.X + b.x];
            cell.bubbleIndex = b.t;
            cell.bubbleColorIndex = b.c;
            cell.bubbleStrength = b.s;
        }
        foreach (Data.Bubble b in level.covers ?? new Data.Bubble[0])
        {
            LECell cell = cells[b.y * boardSize.X + b.x];
            cell.coverIndex = b.t;
            cell.coverStrength = b.s;
        }
        // Visuals refresh only after bubbles and covers are both assigned, since one cell can hold
        // both.
        foreach (LECell cell in cells)
            cell.UpdateForLoadedLevelData();

        // The label shows the level number counting from 1, so index 0 reads as level 1.
        levelInfoLabel.text = editPackage.name + " " + (index + 1);
        modifedLabel.text = string.Empty;
    }

    /// <summary>
    /// Writes the cells and conditions into the level, the level as JSON beside the game, and every
    /// package back into Resources/Data.bytes.
    /// </summary>
    void SaveLevel(int index)
    {
        // The level object is edited in place, so the loaded data root already holds the changes
        // when it is serialized below.
        Data.Level lv = editPackage.levels[index];
        lv.moveCount = conditions.moveCount;
        lv.attackTurn = conditions.attackTurn;
        lv.attackBubbleCount = conditions.attackBubbleCount;
        lv.bossAttackBubbleCount = conditions.bossAttackBubbleCount;
        lv.scoreToStar1 = conditions.scoreToStar1;
        lv.scoreToStar2 = conditions.scoreToStar2;
        lv.scoreToStar3 = conditions.scoreToStar3;
        lv.colors = conditions.colors.ToArray();
        lv.fixedShooters = conditions.fixedShooters.ToArray();
        lv.isHarvestTheCarrot = conditions.isHarvestTheCarrot;
        lv.isDefeatDebby = conditions.isDefeatDebby;
        lv.isCollectIce = conditions.isCollectIce;
        lv.numberOfIce = conditions.numberOfIce;
        lv.isCollectBubble = conditions.isCollectBubble;
        // Cloning keeps later edits in the conditions panel from changing the stored level before
        // the next save.
        lv.collectBubbles = (int[])conditions.collectBubbles.Clone();
        lv.isCollectRock = conditions.isCollectRock;
        lv.numberOfRock = conditions.numberOfRock;

        List<Data.Bubble> bubbleList = new List<Data.Bubble>();
        List<Data.Bubble> coverList = new List<Data.Bubble>();
        foreach (LECell cell in cells)
        {
            // An index of -1 marks an empty slot; covers store no color.
            if (cell.bubbleIndex > -1)
                bubbleList.Add(new Data.Bubble { x = cell.X, y = cell.Y, t = cell.bubbleIndex, c = cell.bubbleColorIndex, s = cell.bubbleStrength });
            if (cell.coverIndex > -1)
                coverList.Add(new Data.Bubble { x = cell.X, y = cell.Y, t = cell.coverIndex, s = cell.coverStrength });
        }
        lv.bubbles = bubbleList.ToArray();
        lv.covers = coverList.ToArray();

        string levelDir = Path.Combine(Application.dataPath, "Levels");
        // CreateDirectory does nothing if the folder exists, so the first save also works.
        Directory.CreateDirectory(levelDir);
        File.WriteAllText(Path.Combine(levelDir, lv.key + ".json"), CustomSerialize(lv));
        // File.Create truncates the existing file, and the whole root is written again, so one
        // save also stores unsaved edits made to other levels.
        using (FileStream stream = File.Create(Path.Combine(Application.dataPath, "Resources", "Data.bytes")))
        {
            new DataBuilder().Serialize(stream, DataContainer<Root>.Data);
        }
        modifedLabel.text = "Saved " + lv.key;
    }

    private string CustomSerialize(Data.Level lv)
    {
        // Removes the two-character escape sequences \n and \t from the JSON text, so line breaks
        // and tabs inside string values are dropped.
        var serializedData = JsonFx.Json.JsonWriter.Serialize(lv);
        
        serializedData=serializedData.Replace("\\n", string.Empty);
        serializedData=serializedData.Replace("\\t", string.Empty);
        return serializedData;
    }

    public void OnLeaveScene()
    {
    }
}
