using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Data;
using Xunit;

public class EditorTests
{
    [Fact]
    public void EditorPaintsByTheCellRulesAndSavesALevelTheGameThenPlays()
    {
        string data = Path.Combine(AppContext.BaseDirectory, "Resources", "Data.bytes");
        string levels = Path.Combine(AppContext.BaseDirectory, "Levels");
        string json = Path.Combine(levels, "level_1_1.json");
        byte[] original = File.ReadAllBytes(data);
        bool hadLevels = Directory.Exists(levels);
        try
        {
            var run = new GameRun();
            string empty = run.Do("wait 3", "open LevelEditorScene", "show");
            Assert.Contains("scene LevelEditorScene", empty);
            Assert.Contains("board 289 cells, palette 32 bubbles 3 covers", empty);
            Assert.DoesNotContain("\ncell ", empty);

            Assert.Contains("loaded planet1 1: 19 bubbles, 0 covers", run.Do("load 0 0"));
            string loaded = run.Do("show");
            Assert.Equal(19, Regex.Matches(loaded, "\ncell ").Count);
            Assert.Contains("cell 144 (8,8): bubble 0 colour -1 strength 0 cover -1", loaded);

            // A cover needs a bubble and never goes on kinds 0, 1 and 8.
            Assert.Contains("picked 32: COVER 0 colour -1 strength 0", run.Do("pick 32"));
            Assert.Contains("cell 144 (8,8): bubble 0 colour -1 strength 0 cover -1", run.Do("paint 144"));
            Assert.Contains("cell 0 (0,0): bubble -1 colour -1 strength -1 cover -1", run.Do("paint 0"));
            Assert.Contains("cell 126 (7,7): bubble 2 colour 2 strength 0 cover 0 strength 0", run.Do("paint 126"));
            // Painting never overwrites: a rock goes on an empty cell, not on a bubble.
            Assert.Contains("picked 14: BUBBLE 3", run.Do("pick 14"));
            Assert.Contains("cell 93 (8,5): bubble 3 colour -1 strength 0", run.Do("paint 93"));
            Assert.Contains("cell 126 (7,7): bubble 2 colour 2 strength 0 cover 0", run.Do("paint 126"));
            // Erasing with a bubble tool takes the bubble only.
            Assert.Contains("cell 179 (9,10): bubble -1", run.Do("erase 179"));

            Assert.Contains("Saved level_1_1", run.Do("save"));
            string saved = File.ReadAllText(json);
            Assert.Contains("{\"x\":8,\"y\":5,\"t\":3,\"c\":-1,\"s\":0}", saved);
            Assert.Contains("\"covers\":[{\"x\":7,\"y\":7,\"t\":0", saved);

            // Out of the editor the level plays as edited: the rock on top, the ice, the erased bubble gone.
            string board = run.Do("open MainScene", "wait 2", "tap Play", "wait 3", "board");
            Assert.Contains("row  9:  . . S . .", board);
            Assert.Contains("row 11:  R r M M .", board);
            Assert.Contains("row 14: . Y Y . .", board);

            // A new run reads the edited level from the saved Data.bytes.
            run.Restart();
            var level = DataContainer<Root>.Data.packages[0].levels[0];
            Assert.Equal(19, level.bubbles.Length);
            Assert.Contains(level.bubbles, b => b.x == 8 && b.y == 5 && b.t == (int)BUBBLE_TYPE.ROCK);
            Assert.Single(level.covers);
        }
        finally
        {
            File.WriteAllBytes(data, original);
            File.Delete(json);
            if (!hadLevels && Directory.Exists(levels) && !Directory.EnumerateFileSystemEntries(levels).Any())
                Directory.Delete(levels);
        }
    }
}
