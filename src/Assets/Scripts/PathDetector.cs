/*
 * Wraps each cell's Tile in a PathNode, records the START and END nodes, and finds the traversable
 * cells orthogonally next to a node, in the same way TargetFinder does. The node grid is fixed
 * when SetTiles runs, but each Tile's state is checked whenever it is needed, so the neighbours
 * returned change as tiles change state.
 */
using System.Collections.Generic;
using UnityEngine;

public class PathDetector : MonoBehaviour
{
    private int _rowCount;
    private int _colCount;

    public struct GridRef {
        public int Row;
        public int Col;

        public GridRef(int inRow, int inCol) {
            Row = inRow;
            Col = inCol;
        }

        public override string ToString() {
            return "[" + Row + ", " + Col + "]";
        }
    }
    /// <summary>
    /// Pairs a Tile with its grid cell, copied from the Tile's Row and Column at construction, so
    /// SetPosition must already have run on that tile.
    /// </summary>
    public class PathNode {
        public Tile Tile { get; private set; }
        public GridRef GridPosition;
        public PathNode(Tile inTile) {
            GridPosition =  new GridRef(inTile.Row, inTile.Column);
            Tile = inTile;
        }
    }

    private PathNode[,] _pathNodes;

    private PathNode _startNode;
    private PathNode _endNode;

    /// <summary>
    /// Expects a rectangular grid where each cell's object has a Tile on itself or a child; if
    /// several cells are START or END, the last one in row-major order is kept.
    /// </summary>
    public void SetTiles(GameObject[,] inTiles) {
        _rowCount = inTiles.GetLength(0);
        _colCount = inTiles.GetLength(1);

        _pathNodes = new PathNode[_rowCount, _colCount];
        for (int row = 0; row < _rowCount; row++) {
            for (int col = 0; col < _colCount; col++) {
                PathNode node = new PathNode(inTiles[row, col].GetComponentInChildren<Tile>());
                if (node.Tile.IsStart()) {
                    _startNode = node;
                }
                if (node.Tile.IsEnd()) {
                    _endNode = node;
                }
                _pathNodes[row, col] = node;
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Checks up (row + 1), right, down and left in that order, so the result order is fixed; edge
    /// cells get fewer candidates, and a cell with no traversable neighbours yields an empty list.
    /// </summary>
    private List<PathNode> GetNeighbours(PathNode node) {
        List<PathNode> neighbours = new List<PathNode>();
        int rowCount = _pathNodes.GetLength(0);
        int colCount = _pathNodes.GetLength(1);

        // UP
        if (node.GridPosition.Row + 1 < rowCount) {
            PathNode topNeighbour = _pathNodes[node.GridPosition.Row + 1, node.GridPosition.Col];
            if (topNeighbour.Tile.IsTraversable()) {
                neighbours.Add(topNeighbour);
            }
        }
        // RIGHT
        if (node.GridPosition.Col + 1 < colCount) {
            PathNode rightNeighbour = _pathNodes[node.GridPosition.Row, node.GridPosition.Col + 1];
            if (rightNeighbour.Tile.IsTraversable()) {
                neighbours.Add(rightNeighbour);
            }
        }
        // DOWN
        if (node.GridPosition.Row - 1 >= 0) {
            PathNode bottomNeighbour = _pathNodes[node.GridPosition.Row - 1, node.GridPosition.Col];
            if (bottomNeighbour.Tile.IsTraversable()) {
                neighbours.Add(bottomNeighbour);
            }
        }
        // LEFT
        if (node.GridPosition.Col - 1 >= 0) {
            PathNode leftNeighbour = _pathNodes[node.GridPosition.Row, node.GridPosition.Col - 1];
            if (leftNeighbour.Tile.IsTraversable()) {
                neighbours.Add(leftNeighbour);
            }
        }

        return neighbours;
    }
}
