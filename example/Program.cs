/*
 * Runs the scene as a text console. It prints the starting board, then reads lines until input
 * ends. "hover ROW COL" becomes a mouse enter on that tile and "wait SECONDS" becomes engine
 * frames. The board is reprinted after each valid command, while any other line only prints the
 * usage.
 */
using System;
using System.Globalization;

public static class Program
{
    public static void Main() {
        Scene scene = Scene.Build();
        Console.WriteLine(scene.Board());
        string line;
        while ((line = Console.ReadLine()) != null) {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 3 && words[0] == "hover" && int.TryParse(words[1], out int row) && int.TryParse(words[2], out int col)) {
                scene.Hover(row, col);
            } else if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) {
                scene.Wait(seconds);
            } else {
                Console.WriteLine("usage: hover ROW COL | wait SECONDS");
                continue;
            }
            Console.WriteLine(scene.Board());
        }
    }
}
