/*
 * Builds grid levels from hard-coded integer tables. It spawns one tile per cell plus the two bear
 * instances under Container, then hands the tile grid and the start and end cells to the white
 * bear's TargetFinder. Start subscribes to the hug-finished event, so each finished hug clears
 * Container's children, advances to the next level (wrapping to the first after the last) and
 * spawns it. Cell values go straight to Tile.SetState, and the START and END cells decide where
 * the two bears are placed.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelSpawner : MonoBehaviour
{
    public GameObject TilePrefab;
    public GameObject WhiteBearPrefab;
    public GameObject WhiteBearInstance;
    public GameObject BlueBearPrefab;
    public GameObject BlueBearInstance;

    public Transform Container;

    public List<AudioSource> YaySounds;

    /// <summary>
    /// Wraps one level's cell table, indexed [row, col]; row 0 is spawned at y 0 and later rows sit
    /// higher up.
    /// </summary>
    private struct LevelData {
        public int[,] Definition;

        public LevelData(int[,] inDefinition) {
            Definition = inDefinition;
        }
    }
    private List<LevelData> _levels;
    private int _currentLevel;

    /// <summary>
    /// Tile GameObjects of the level currently spawned, replaced on each SpawnLevel; the start and
    /// end fields hold the last START and END cells found by the scan.
    /// </summary>
    private GameObject[,] Tiles;
    private int startRow, endRow, startCol, endCol;

    /// <summary>
    /// Levels are built in the constructor so _levels is ready before Start calls SpawnLevel; each
    /// table's dimensions set the grid size.
    /// </summary>
    public LevelSpawner() {
        List<LevelData> levels = new List<LevelData>();

        int[,] level1 = new int[,] {
            {2, 0, 0, 0, 0, 0, 3}
        };
        levels.Add(new LevelData(level1));

        int[,] level2 = new int[,] {
            {2, 0, 0, 0, 0},
            {4, 4, 0, 4, 4},
            {0, 0, 0, 0, 3}
        };
        levels.Add(new LevelData(level2));

        int[,] level3 = new int[,] {
            {2, 0, 0, 0, 0, 4, 4, 4},
            {0, 0, 0, 0, 0, 0, 0, 4},
            {4, 4, 4, 4, 4, 4, 0, 4},
            {4, 4, 0, 0, 0, 0, 0, 4},
            {4, 4, 0, 4, 4, 4, 4, 4},
            {4, 4, 0, 0, 0, 0, 4, 4},
            {4, 4, 4, 4, 4, 0, 4, 4},
            {4, 4, 3, 0, 0, 0, 4, 4},
        };
        levels.Add(new LevelData(level3));

        int[,] level4 = new int[,] {
            {2, 0, 0, 0, 0},
            {4, 4, 0, 4, 4},
            {0, 0, 0, 0, 3}
        };
        levels.Add(new LevelData(level4));

        int[,] level5 = new int[,] {
            {2, 0, 0, 0, 4},
            {4, 4, 4, 0, 4},
            {4, 0, 0, 0, 4},
            {4, 0, 4, 4, 4},
            {4, 0, 0, 0, 3}
        };
        levels.Add(new LevelData(level5));

        int[,] level6 = new int[,] {
            {2, 4, 4, 4, 4, 4, 4, 4},
            {0, 0, 0, 0, 0, 0, 0, 4},
            {4, 4, 4, 4, 4, 4, 0, 4},
            {4, 4, 0, 0, 0, 0, 0, 4},
            {4, 4, 0, 4, 4, 4, 4, 4},
            {4, 4, 0, 0, 0, 0, 4, 4},
            {4, 4, 4, 4, 4, 0, 4, 4},
            {4, 4, 3, 0, 0, 0, 4, 4},
        };
        levels.Add(new LevelData(level6));

        _levels = levels;
        _currentLevel = 0;
    }

    void Start()
    {
        EventManager.OnHugFinished += OnHugFinished;

        SpawnLevel();
    }

    /// <summary>
    /// Container is reset to the origin so the new tiles, instantiated at world (col, row), also
    /// have local positions (col, row) before the grid is shifted again.
    /// </summary>
    private void NextLevel() {
        foreach (Transform child in Container) {
            GameObject.Destroy(child.gameObject);
        }
        Container.position = Vector3.zero;
        // Wraps around; e.g. with 6 levels, index 5 becomes (5 + 1) % 6 = 0.
        _currentLevel = (_currentLevel + 1) % _levels.Count;
        SpawnLevel();
    }

    private void SpawnLevel() {
        int[,] currentLevelData = _levels[_currentLevel].Definition;

        int rowCount = currentLevelData.GetLength(0);
        int colCount = currentLevelData.GetLength(1);

        Tiles = new GameObject[rowCount, colCount];

        // Half the grid's extent, used to centre it; e.g. 7 columns with SCALE 1 give 7 * 1 / 2 =
        // 3.5.
        float halfTotalWidth = colCount * Tile.SCALE / 2;
        float halfTotalHeight = rowCount * Tile.SCALE / 2;

        Debug.Log("halfTotalWidth: " + halfTotalWidth + ", halfTotalHeight" + halfTotalHeight);

        // Bears are spawned before the tile scan so that the START and END branches can position
        // them.
        WhiteBearInstance = Instantiate(WhiteBearPrefab, Container);
        BlueBearInstance = Instantiate(BlueBearPrefab, Container);

        for (int row = 0; row < rowCount; row++) {
            for (int col = 0; col < colCount; col++) {
                GameObject spawnedTilePrefab = Instantiate(
                    TilePrefab, 
                    new Vector3(col, row, 0),
                    Quaternion.identity,
                    Container
                );
                
                Tile spawnedTileComponent = spawnedTilePrefab.GetComponentInChildren<Tile>();

                int tileState = currentLevelData[row, col];
                spawnedTileComponent.SetPosition(row, col, spawnedTilePrefab.transform.Find("Text").GetComponent<TextMesh>());
                spawnedTileComponent.SetState(tileState);
                Tiles[row, col] = spawnedTilePrefab; 
                
                // If a level has several START or END cells, the last one in row-major order sets
                // the bear position and the stored cell.
                if (tileState == Tile.START) {
                    // The white bear gets z -1, the same z that TargetFinder uses when it moves
                    // the bear.
                    WhiteBearInstance.transform.position = new Vector3(spawnedTilePrefab.transform.position.x, spawnedTilePrefab.transform.position.y, -1f);
                    startRow = row;
                    startCol = col;
                } else if (tileState == Tile.END) {
                    BlueBearInstance.transform.position = spawnedTilePrefab.transform.position;
                    endRow = row;
                    endCol = col;
                }
            }
        }
        // SetTiles must come before SetTargetData, which indexes the node grid that SetTiles
        // builds; the offset equals the Container shift below, so TargetFinder's world-space moves
        // line up with the tiles.
        TargetFinder targetFinder = WhiteBearInstance.GetComponent<TargetFinder>();
        targetFinder.SetTiles(Tiles);
        targetFinder.SetTargetData(startRow, startCol, endRow, endCol);
        targetFinder.SetPositionOffset(new Vector2(-halfTotalWidth, -halfTotalHeight));
        targetFinder.YaySounds = YaySounds;
        // Shifting Container centres the grid on the origin; e.g. a 7×1 level moves by (-3.5,
        // -0.5), so cell [0, 0] ends up at (-3.5, -0.5).
        Container.position = new Vector3(-halfTotalWidth, -halfTotalHeight, 0);
    }

    private void OnHugFinished() {
        NextLevel();
    }
}
