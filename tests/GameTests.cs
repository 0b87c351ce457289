using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    private static readonly int[,] LitPath = {
        {1, 0}, {1, 1}, {1, 2}, {1, 3}, {1, 4}, {1, 5}, {1, 6}, {2, 6}, {3, 6}, {3, 5}, {3, 4},
        {3, 3}, {3, 2}, {4, 2}, {5, 2}, {5, 3}, {5, 4}, {5, 5}, {6, 5}, {7, 5}, {7, 4}, {7, 3}
    };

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

    private char At(int row, int col) {
        string[] board = Board();
        return board[7 - row][col];
    }

    private void LightPath(int count) {
        for (int i = 0; i < count; i++) {
            _scene.Hover(LitPath[i, 0], LitPath[i, 1]);
        }
    }

    [Fact]
    public void LevelSpawnShowsTheSixthLevel() {
        string[] board = Board();
        Assert.Equal(8, board.Length);
        Assert.Equal("##B...##", board[0]);
        Assert.Equal("W#######", board[7]);
    }

    [Fact]
    public void LightingLastsActiveDurationFromTheFirstHover() {
        _scene.Hover(1, 0);
        Assert.Equal('+', At(1, 0));
        _scene.Wait(5);
        _scene.Hover(1, 0);
        _scene.Wait(4.9f);
        Assert.Equal('+', At(1, 0));
        _scene.Wait(0.2f);
        Assert.Equal('.', At(1, 0));
    }

    [Fact]
    public void HoveringAWallTheStartOrTheEndChangesNothing() {
        string before = _scene.Board();
        _scene.Hover(0, 1);
        _scene.Hover(0, 0);
        _scene.Hover(7, 2);
        _scene.Wait(Scene.Step);
        Assert.Equal(before, _scene.Board());
    }

    [Fact]
    public void WalkingStepsOneTileEachMoveSpeedAlongTheLitPath() {
        LightPath(LitPath.GetLength(0));
        _scene.Wait(0.3f);
        Assert.Equal('W', At(1, 0));
        _scene.Wait(0.26f);
        Assert.Equal('W', At(1, 1));
        Assert.Equal('+', At(1, 0));
    }

    [Fact]
    public void WithNoLitPathTheBearStaysWhereItIs() {
        LightPath(LitPath.GetLength(0) - 1);
        _scene.Wait(1);
        Assert.Equal('W', At(0, 0));
    }

    [Fact]
    public void HugPlaysOneYayShowsTheSpriteAndARisingFadingHeart() {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        LightPath(LitPath.GetLength(0));
        _scene.Wait(6.2f);
        Console.SetOut(console);

        string[] yays = Array.FindAll(output.ToString().Split('\n'), line => line.Contains(" plays at pitch "));
        Assert.Single(yays);
        float pitch = float.Parse(yays[0].Split(' ')[4]);
        Assert.InRange(pitch, 0.9f, 1.1f);
        Assert.Equal('W', At(7, 2));
        string[] board = Board();
        Assert.Equal("hug", board[8]);
        string[] heart = board[9].Split(' ');
        _scene.Wait(1);
        string[] later = Board()[9].Split(' ');
        Assert.True(float.Parse(later[1]) > float.Parse(heart[1]));
        Assert.True(float.Parse(later[2]) < float.Parse(heart[2]));
        _scene.Wait(1.1f);
        Assert.DoesNotContain(Board(), line => line.StartsWith("heart"));
    }

    [Fact]
    public void NextLevelAfterDurationIsTheFirstAfterTheLast() {
        LightPath(LitPath.GetLength(0));
        _scene.Wait(7.9f);
        Assert.Contains("hug", Board());
        _scene.Wait(0.4f);
        Assert.Equal(new[] { "W.....B" }, Board());
    }
}
