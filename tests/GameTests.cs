/*
 * Checks the game through the text board, with a fresh scene per test. Each test resets the
 * engine's static lists and clock, clears the private static fields OnHugged and OnHugFinished on
 * EventManager by reflection, and builds the scene again, so nothing carries over. Tests run one
 * at a time because this state is shared, and they only hover tiles, wait and read Board lines.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    private readonly Scene _scene;

    public GameTests() {
        Engine.Reset();
        typeof(EventManager).GetField("OnHugged", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        typeof(EventManager).GetField("OnHugFinished", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        _scene = Scene.Build();
    }

    private string[] Board() {
        return _scene.Board().Split('\n', StringSplitOptions.RemoveEmptyEntries);
    }

    /// <summary>
    /// The top line, which on a one-row level is row 0.
    /// </summary>
    private char OnTheFirstLevelAt(int col) {
        return Board()[0][col];
    }

    /// <summary>
    /// An 8 by 8 sweep reaches every tile of any level no larger than that; Hover ignores
    /// coordinates without a tile.
    /// </summary>
    private void LightEveryFloorTile() {
        for (int row = 0; row < 8; row++) {
            for (int col = 0; col < 8; col++) {
                _scene.Hover(row, col);
            }
        }
    }

    [Fact]
    public void LevelSpawnShowsTheFirstLevel() {
        Assert.Equal(new[] { "W.....B" }, Board());
    }

    [Fact]
    public void LightingLastsActiveDurationFromTheFirstHover() {
        _scene.Hover(0, 1);
        Assert.Equal('+', OnTheFirstLevelAt(1));
        // The second hover at 5 s does not restart the time: the tile is still lit 9.9 s after the
        // first hover and dark at 10.1 s, matching the prefab's ActiveDuration of 10.
        _scene.Wait(5);
        _scene.Hover(0, 1);
        _scene.Wait(4.9f);
        Assert.Equal('+', OnTheFirstLevelAt(1));
        _scene.Wait(0.2f);
        Assert.Equal('.', OnTheFirstLevelAt(1));
    }

    [Fact]
    public void HoveringAWallTheStartOrTheEndChangesNothing() {
        LightEveryFloorTile();
        // After 3.9 s the second level is shown, where (1,0) is a wall, (0,0) the start W and
        // (2,4) the end B.
        _scene.Wait(3.9f);
        string before = _scene.Board();
        _scene.Hover(1, 0);
        _scene.Hover(0, 0);
        _scene.Hover(2, 4);
        _scene.Wait(Scene.Step);
        Assert.Equal(before, _scene.Board());
    }

    [Fact]
    public void WalkingStepsOneTileEachMoveSpeedAlongTheLitPath() {
        LightEveryFloorTile();
        _scene.Wait(0.3f);
        Assert.Equal('W', OnTheFirstLevelAt(1));
        _scene.Wait(0.26f);
        Assert.Equal('W', OnTheFirstLevelAt(2));
        Assert.Equal('+', OnTheFirstLevelAt(1));
    }

    [Fact]
    public void WithNoLitPathTheBearStaysWhereItIs() {
        // Columns 1 to 4 are lit, but column 5, between them and B at column 6, stays dark.
        for (int col = 1; col < 5; col++) {
            _scene.Hover(0, col);
        }
        _scene.Wait(1);
        Assert.Equal('W', OnTheFirstLevelAt(0));
    }

    [Fact]
    public void HugPlaysOneYayShowsTheSpriteAndARisingFadingHeart() {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        LightEveryFloorTile();
        _scene.Wait(1.8f);
        Console.SetOut(console);

        string[] yays = Array.FindAll(output.ToString().Split('\n'), line => line.Contains(" plays at pitch "));
        Assert.Single(yays);
        // A line reads "yayN plays at pitch P", so the pitch is the fifth word.
        float pitch = float.Parse(yays[0].Split(' ')[4]);
        Assert.InRange(pitch, 0.9f, 1.1f);
        Assert.Equal('W', OnTheFirstLevelAt(6));
        string[] board = Board();
        // Board entry 0 is the level row, entry 1 "hug" and entry 2 "heart Y ALPHA"; a second
        // later the heart is higher and fainter.
        Assert.Equal("hug", board[1]);
        string[] heart = board[2].Split(' ');
        _scene.Wait(1);
        string[] later = Board()[2].Split(' ');
        Assert.True(float.Parse(later[1]) > float.Parse(heart[1]));
        Assert.True(float.Parse(later[2]) < float.Parse(heart[2]));
        _scene.Wait(1.1f);
        Assert.DoesNotContain(Board(), line => line.StartsWith("heart"));
    }

    [Fact]
    public void NextLevelAfterDurationIsTheSecond() {
        LightEveryFloorTile();
        _scene.Wait(3.5f);
        Assert.Contains("hug", Board());
        _scene.Wait(0.4f);
        // Printed from the top row down, so "W...." is row 0.
        Assert.Equal(new[] { "....B", "##.##", "W...." }, Board());
    }

    [Fact]
    public void TheLevelAfterTheLastIsTheFirst() {
        // Six rounds of lighting and nine seconds end back on the first level.
        for (int level = 0; level < 6; level++) {
            LightEveryFloorTile();
            _scene.Wait(9);
        }
        Assert.Equal(new[] { "W.....B" }, Board());
    }
}
