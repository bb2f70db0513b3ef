using System;
using System.Collections.Generic;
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
    public static List<LECell> Cells { get; set; }
    public static LECell SelectedCell { get; set; }
}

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

    Level level;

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
    }

    private string CustomSerialize(Level lv)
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
