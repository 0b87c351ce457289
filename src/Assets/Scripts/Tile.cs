/*
 * Holds one grid cell's state and colour. When the mouse enters an INACTIVE cell it becomes
 * ACTIVE, and Update returns it to INACTIVE after ActiveDuration seconds. Pathfinding calls
 * IsTraversable, which accepts ACTIVE, START and, by default, END.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tile : MonoBehaviour
{
    public int Row { get; private set; }
    public int Column { get; private set; }

    public List<Color> StateColours;
    public float ActiveDuration;

    private SpriteRenderer _renderer;

    private float _activationTime;

    public static int INVALID = -1;
    public static int INACTIVE = 0;
    public static int ACTIVE = 1;
    public static int START = 2;
    public static int END = 3;
    public static float SCALE = 1f;

    private int currentState = INVALID;

    public void SetPosition(int row, int col, TextMesh DebugTextMesh) {
        Row = row;
        Column = col;
        DebugTextMesh.text = "[" + Row + ", " + Column + "]";
    }

    /// <summary>
    /// The state is also an index into StateColours, so that list needs an entry for every value a
    /// level uses; before Start the renderer is unset, so Start applies the colour instead.
    /// </summary>
    public void SetState(int newState) {
        currentState = newState;
        Color stateColor = StateColours[newState];
        if (_renderer) {
            _renderer.color = stateColor;
        }
    }

    void Start()
    {
        _renderer = GetComponent<SpriteRenderer>();
        if (currentState > INVALID) {
            SetState(currentState);
        }
        transform.localScale = new Vector3(SCALE, SCALE, 1f);
    }

    void Update() {
        // E.g. with ActiveDuration 2 and activation at 10 s, the tile reverts on the first frame
        // after 12 s.
        if (currentState == ACTIVE && (Time.time - _activationTime) > ActiveDuration) {
            SetState(INACTIVE);
        }
    }

    void OnMouseEnter() {
        if (currentState == INACTIVE) {
            _activationTime = Time.time;

            SetState(ACTIVE);
        }
    }

    public bool IsTraversable(bool includeEnd = true) {
        return (
            currentState == ACTIVE ||
            currentState == START ||
            (includeEnd && currentState == END)
        );
    }

    public bool IsStart() {
        return currentState == START;
    }

    public bool IsEnd() {
        return currentState == END;
    }
}
