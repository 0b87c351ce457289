/*
 * Assembles the game's objects in code, then drives and reads them. Build makes the tile, bear and
 * heart prefabs under one inactive root, wires them into a LevelSpawner and a ShowForDuration, and
 * runs two frames. Hover and Wait then feed the engine mouse events and fixed frames. Board turns
 * the tiles under the spawner's Container, the bears' positions and the hug and heart objects into
 * text, reading each tile's state back by finding its sprite colour in StateColours.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

// The engine's part: the scene and prefabs that Unity would load, its frames and mouse, and the board drawn as text.
public class Scene
{
    public const float Step = 0.02f;

    public LevelSpawner Spawner;
    public ShowForDuration Hug;
    public List<Color> StateColours;

    public static Scene Build() {
        Scene scene = new Scene();
        Transform prefabs = Make("Prefabs", null).transform;
        // With the root inactive, activeInHierarchy is false for every prefab below it, so the
        // engine never runs their Start or Update; copies keep the prefab's own activeSelf of true
        // and run once placed under an active parent.
        prefabs.gameObject.SetActive(false);

        GameObject tile = Make("Tile", prefabs);
        tile.AddComponent<SpriteRenderer>();
        Tile tileComponent = tile.AddComponent<Tile>();
        scene.StateColours = new List<Color> {
            new Color(0.5f, 0.5f, 0.5f, 1),
            new Color(1, 1, 0, 1),
            new Color(0, 1, 0, 1),
            new Color(0, 0, 1, 1),
            new Color(0, 0, 0, 1)
        };
        // The prefab holds this same list object, and Instantiate copies the field as a reference,
        // so every tile shares it with Board.
        tileComponent.StateColours = scene.StateColours;
        tileComponent.ActiveDuration = 10;
        Make("Text", tile.transform).AddComponent<TextMesh>();

        GameObject whiteBear = Make("WhiteBear", prefabs);
        whiteBear.AddComponent<SpriteRenderer>();
        whiteBear.AddComponent<TargetFinder>().MoveSpeed = 0.25f;

        GameObject blueBear = Make("BlueBear", prefabs);
        blueBear.AddComponent<SpriteRenderer>();

        GameObject heart = Make("Heart", prefabs);
        heart.AddComponent<SpriteRenderer>();
        heart.AddComponent<HeartMover>().MovementSpeed = new Vector3(0, 1, 0);

        scene.Spawner = Make("LevelSpawner", null).AddComponent<LevelSpawner>();
        scene.Spawner.TilePrefab = tile;
        scene.Spawner.WhiteBearPrefab = whiteBear;
        scene.Spawner.BlueBearPrefab = blueBear;
        scene.Spawner.Container = Make("Container", null).transform;
        scene.Spawner.YaySounds = new List<AudioSource> {
            Make("yay1", null).AddComponent<AudioSource>(),
            Make("yay2", null).AddComponent<AudioSource>(),
            Make("yay3", null).AddComponent<AudioSource>()
        };

        GameObject hug = Make("Hug", null);
        // Starts fully transparent; Board prints the "hug" line only while this alpha is above
        // zero.
        hug.AddComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        scene.Hug = hug.AddComponent<ShowForDuration>();
        scene.Hug.Duration = 2;
        scene.Hug.HeartPrefab = heart;
        scene.Hug.Canvas = Make("Canvas", null).transform;

        // Two frames give every active behaviour its Start and two Updates before the first board
        // is drawn.
        scene.Wait(2 * Step);
        return scene;
    }

    private static GameObject Make(string name, Transform parent) {
        GameObject made = new GameObject(name);
        made.transform.parent = parent;
        return made;
    }

    public void Wait(float seconds) {
        // The frame count is seconds / Step rounded to the nearest whole number: 0.3 gives 15
        // frames, 4.9 gives 245, and anything under 0.01 gives none.
        for (int frame = 0; frame < Math.Round(seconds / Step); frame++) {
            Engine.RunFrame(Step);
        }
    }

    /// <summary>
    /// Coordinates with no tile do nothing.
    /// </summary>
    public void Hover(int row, int col) {
        foreach (Tile tile in Tiles()) {
            if (tile.Row == row && tile.Column == col) {
                Engine.MouseEnter(tile.gameObject);
            }
        }
    }

    private List<Tile> Tiles() {
        List<Tile> tiles = new List<Tile>();
        foreach (Transform child in Spawner.Container) {
            Tile tile = child.GetComponent<Tile>();
            if (tile != null) {
                tiles.Add(tile);
            }
        }
        return tiles;
    }

    public string Board() {
        List<Tile> tiles = Tiles();
        // The grid spans the highest row and column plus one, so tiles in rows 0 to 2 give three
        // rows; with no tiles it is empty.
        int rowCount = 0, colCount = 0;
        foreach (Tile tile in tiles) {
            rowCount = Math.Max(rowCount, tile.Row + 1);
            colCount = Math.Max(colCount, tile.Column + 1);
        }
        char[,] cells = new char[rowCount, colCount];
        foreach (Tile tile in tiles) {
            // A colour's index in StateColours picks the character one place further on: grey (0)
            // gives '.', yellow (1) '+', green (2) 'S', blue (3) 'E', black (4) '#', and a colour
            // not in the list (-1) a space. A cell no tile covers keeps the default '\0'.
            cells[tile.Row, tile.Column] = " .+SE#"[StateColours.IndexOf(tile.GetComponent<SpriteRenderer>().color) + 1];
        }
        // Bears are drawn over the tiles, the white one last so it wins a cell they share.
        Mark(cells, Spawner.BlueBearInstance, 'B');
        Mark(cells, Spawner.WhiteBearInstance, 'W');

        StringBuilder board = new StringBuilder();
        // Rows are written from the highest down, so row 0 is the last line of the grid.
        for (int row = rowCount - 1; row >= 0; row--) {
            for (int col = 0; col < colCount; col++) {
                board.Append(cells[row, col]);
            }
            board.AppendLine();
        }
        if (Hug.GetComponent<SpriteRenderer>().color.a > 0) {
            board.AppendLine("hug");
        }
        foreach (Transform child in Hug.Canvas) {
            board.AppendLine("heart " + child.position.y.ToString("0.00") + " " + child.GetComponent<SpriteRenderer>().color.a.ToString("0.00"));
        }
        return board.ToString();
    }

    private static void Mark(char[,] cells, GameObject bear, char mark) {
        Vector3 at = bear.transform.localPosition;
        // Local x is the column and y the row, truncated toward zero, so a bear at x 1.5 is drawn
        // in column 1.
        cells[(int)at.y, (int)at.x] = mark;
    }
}
