/*
 * Moves the white bear one grid step at a time toward the end cell, replanning on every step with
 * an A* search over the tiles that are currently traversable. Setup comes from the spawner:
 * SetTiles builds the node grid, SetTargetData picks the start and target nodes from it, and
 * SetPositionOffset supplies the grid's world shift. Update waits until setup is done and steps at
 * most once per MoveSpeed seconds. On reaching the target it raises the hug event, plays a random
 * yay sound and stops moving.
 */
using System.Collections.Generic;
using UnityEngine;

public class TargetFinder : MonoBehaviour
{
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
    /// Search node: gCost is the cost from the start, hCost the Manhattan estimate to the target
    /// and fCost their sum; CameFromNode links back along the best route found so far.
    /// </summary>
    public class PathNode {
        public Tile Tile { get; private set; }
        public GridRef GridPosition;
        public int gCost = int.MaxValue;
        public int hCost;
        public int fCost;
        public PathNode(Tile inTile) {
            GridPosition =  new GridRef(inTile.Row, inTile.Column);

            Tile = inTile;
        }

        public void CalculateFCost() {
            fCost = gCost + hCost;
        }

        public PathNode CameFromNode;
    }

    public List<AudioSource> YaySounds;

    public float MoveSpeed = 100f;
    private PathNode _startNode;
    private PathNode _targetNode;
    private PathNode[,] _pathNodes;

    private float _lastMoveTime;
    private Vector2 _positionOffset;

    private bool _hugging;

    /// <summary>
    /// Rebuilds every node, which drops earlier start and target references, so SetTargetData must
    /// be called afterwards.
    /// </summary>
    public void SetTiles(GameObject[,] inTiles) {
        _pathNodes = new PathNode[inTiles.GetLength(0), inTiles.GetLength(1)];
        for (int i = 0; i < inTiles.GetLength(0); i++) {
            for (int j = 0; j < inTiles.GetLength(1); j++) {
                _pathNodes[i, j] = new PathNode(inTiles[i, j].GetComponentInChildren<Tile>());
            }
        }
    }

    /// <summary>
    /// A* over four-way moves that cost 1 each; returns the nodes from the current start to the
    /// target inclusive, or null when no traversable route exists.
    /// </summary>
    public List<PathNode> FindPath() {
          List<PathNode> openNodes = new List<PathNode>{_startNode};
          List<PathNode> closedNodes = new List<PathNode>();

        int rowCount = _pathNodes.GetLength(0);
        int colCount = _pathNodes.GetLength(1);

        // Reset costs for all nodes
        for (int row = 0; row < rowCount; row++) {
            for (int col = 0; col < colCount; col++) {
                PathNode node = _pathNodes[row, col];
                // Nodes persist between searches, so costs and links are cleared each time; hCost
                // is left as it was and recomputed when a node is reached.
                node.gCost = int.MaxValue;
                node.CalculateFCost();
                node.CameFromNode = null;
            }
        }

        // GetGCost of the start node measured against itself is 0.
        _startNode.gCost = GetGCost(_startNode);
        _startNode.hCost = GetDistanceBetweenNodes(_startNode, _targetNode);

        while (openNodes.Count > 0) {
            PathNode currentNode = GetLowestCostNode(openNodes);

            // The target is checked when it is picked from the open list, not when it is first
            // seen as a neighbour.
            if (currentNode == _targetNode) {
                return CalculatePath(currentNode);
            }

            openNodes.Remove(currentNode);
            closedNodes.Add(currentNode);

            foreach (PathNode neighbour in GetNeighbours(currentNode)) {
                if (closedNodes.Contains(neighbour)) {
                    continue;
                }

                // Neighbours are one orthogonal step away, so this adds 1; <= means a tie also
                // re-links the neighbour to currentNode.
                int travelCost = currentNode.gCost + GetDistanceBetweenNodes(currentNode, neighbour);
                if (travelCost <= neighbour.gCost) {
                    neighbour.CameFromNode = currentNode;
                    neighbour.gCost = travelCost;
                    neighbour.hCost = GetDistanceBetweenNodes(neighbour, _targetNode);
                    neighbour.CalculateFCost();
                }
                // A neighbour is added even when its cost didn't improve, and Contains keeps it
                // from being listed twice.
                if (!openNodes.Contains(neighbour)) {
                    openNodes.Add(neighbour);
                }                
            }            
        }

        return null;
    }

    internal void SetPositionOffset(Vector2 positionOffset)
    {
        _positionOffset = positionOffset;
    }

    internal void SetTargetData(int startRow, int startCol, int endRow, int endCol)
    {
        _startNode = _pathNodes[startRow, startCol];
        _targetNode = _pathNodes[endRow, endCol];
    }

    /// <summary>
    /// Row + 1 is up because rows map to y; END counts as traversable by default, so the target
    /// cell can be entered.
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

    /// <summary>
    /// Follows CameFromNode back from the target, then reverses the list so index 0 is the start;
    /// the start's link is null after the reset, which ends the walk.
    /// </summary>
    private List<PathNode> CalculatePath(PathNode endNode) {
        List<PathNode> path = new List<PathNode>{endNode};
        PathNode currentNode = endNode.CameFromNode;

        while (currentNode != null) {
            path.Add(currentNode);
            currentNode = currentNode.CameFromNode;
        }

        path.Reverse();
        return path;
    }

    /// <summary>
    /// Signed row offset plus column offset from the start node; FindPath calls it for the start
    /// node itself, where it gives 0.
    /// </summary>
    private int GetGCost(PathNode node) {
        return 
            node.GridPosition.Row - _startNode.GridPosition.Row +
            node.GridPosition.Col - _startNode.GridPosition.Col;
    }

    /// <summary>
    /// Manhattan distance; e.g. from [0, 0] to [2, 3] it gives 2 + 3 = 5.
    /// </summary>
    private int GetDistanceBetweenNodes(PathNode fromNode, PathNode toNode) {
        return 
            Mathf.Abs(fromNode.GridPosition.Row - toNode.GridPosition.Row) +
            Mathf.Abs(fromNode.GridPosition.Col - toNode.GridPosition.Col);
    }

    /// <summary>
    /// Returns the first node with the smallest fCost, so ties keep the earlier entry; the list
    /// must be non-empty.
    /// </summary>
    private PathNode GetLowestCostNode(List<PathNode> nodes) {
        PathNode lowestCostNode = nodes[0];
        for (int i = 1; i < nodes.Count; i++) {
            PathNode candidateNode = nodes[i];
            if (candidateNode.fCost < lowestCostNode.fCost) {
                lowestCostNode = candidateNode;
            }
        }
        return lowestCostNode;
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // _hugging is never cleared on this component, so the bear stays in place; the next level
        // spawns a new bear.
        if (_hugging) {
            return;
        }

        if (_startNode == null || _targetNode == null) {
            return;
        }

        // Grid cell taken from the local position, truncated; this works because the bear is a
        // child of Container, so its local (x, y) equals (col, row).
        GridRef currentGridPosition = new GridRef(
            (int)transform.localPosition.y,
            (int)transform.localPosition.x
        );

        // Reaching the target raises the hug event once; ShowForDuration reacts to it and later
        // fires hug-finished, which makes the spawner advance the level.
        if (currentGridPosition.Row == _targetNode.GridPosition.Row && currentGridPosition.Col == _targetNode.GridPosition.Col) {
            _hugging = true;
            EventManager.TriggerHug();

            // With ints, Random.Range excludes the upper bound, so every index of YaySounds can be
            // picked; the list must not be empty.
            AudioSource yay = YaySounds[Random.Range(0, YaySounds.Count)];
            yay.pitch = Random.Range(0.9f, 1.1f);
            yay.Play();
            return;
        }

        // MoveSpeed is used as the number of seconds between steps; e.g. 0.5 allows at most two
        // steps per second.
        if (Time.time - _lastMoveTime < MoveSpeed) {
            return;
        }

        // Replanned on every step because tiles can become active, or revert to inactive, between
        // steps.
        List<PathNode> path = FindPath();
        // No route yet; _lastMoveTime stays unchanged, so the search is retried on the next frame.
        if (path == null) {
            return;
        }
        
        Debug.Log("got a path!");

        // path[0] is the current start node and path[1] the next step; a single-node path leaves
        // the bear where it is.
        PathNode nextTile;
        if (path.Count > 1) {
            nextTile = path[1];
        } else {
            nextTile = path[0];
        }

        // World position is the cell plus the grid offset; z -1 matches where the spawner placed
        // the bear.
        transform.position = new Vector3(nextTile.GridPosition.Col + _positionOffset.x, nextTile.GridPosition.Row + _positionOffset.y, -1f);
        // Moving the start node makes the next search begin from the bear's new cell.
        _startNode = nextTile;
        _lastMoveTime = Time.time;
    }
}
