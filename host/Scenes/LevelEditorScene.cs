// Builder for LevelEditorScene: the cell container and the cell mold (a prefab "LECell" with its
// images and label), the palette (32 bubble entries in the order LECell indexes them, then 3 covers),
// the EditLevelConditions window and the labels. The editor's body builds the 17x17 cells on enter.
using UnityEngine;
using UnityEngine.UI;

public static partial class Builders
{
    static LEItem PaletteItem(GameObject parent, string name, LEItem.TYPE type, int index, int color, int strength)
    {
        var item = Build.Child<LEItem>(parent, name);
        item.type = type;
        item.index = index;
        item.color = color;
        item.strength = strength;
        item.icon = Build.Child<Image>(item.gameObject, "icon");
        item.icon.sprite = new Sprite(name);
        return item;
    }

    static void RegisterLevelEditorScene()
    {
        Mold("LECell", () =>
        {
            var go = Build.Root("LECell");
            var cell = go.AddComponent<LECell>();
            cell.coverImg = Build.Child<Image>(go, "coverImg");
            cell.bubbleImg = Build.Child<Image>(go, "bubbleImg");
            cell.selectionImg = Build.Child<Image>(go, "selectionImg");
            cell.text = Build.Child<Text>(go, "text");
            return go;
        });

        Scene("LevelEditorScene", () =>
        {
            var root = Build.Root("LevelEditorScene");
            var h = root.AddComponent<LevelEditorSceneHandler>();
            h.cellContainer = Build.Child(root, "cellContainer").transform;
            h.cellMold = Resources.Load<GameObject>("LECell").GetComponent<LECell>();

            // Bubble kinds by LECell's palette index: 0 clear, 1 boss, 2-13 normal (colour codes 0-11),
            // 14 rock, 15 morph, 16-26 bulb (colour codes 0-10), 27 rainbow, 28 bomb, 29 carrot, 30-31 wood.
            var palette = Build.Child(root, "palette");
            var bubbles = new System.Collections.Generic.List<LEItem>();
            void Add(int index, int color, int strength) =>
                bubbles.Add(PaletteItem(palette, "Bubble" + bubbles.Count, LEItem.TYPE.BUBBLE, index, color, strength));
            Add(0, -1, 0);
            Add(1, -1, 0);
            for (int c = 0; c < 12; c++) Add(2, c, -1);
            Add(3, -1, 0);
            Add(4, -1, 0);
            for (int c = 0; c < 11; c++) Add(5, c, -1);
            Add(6, -1, 0);
            Add(7, -1, 0);
            Add(8, -1, 0);
            Add(9, -1, 0);
            Add(9, -1, 1);
            h.bubbles = bubbles.ToArray();
            h.covers = new[]
            {
                PaletteItem(palette, "Cover0", LEItem.TYPE.COVER, 0, -1, 0),
                PaletteItem(palette, "Cover1", LEItem.TYPE.COVER, 0, -1, 1),
                PaletteItem(palette, "Cover2", LEItem.TYPE.COVER, 1, -1, 0),
            };

            Build.Fill(h);
        });
    }
}
