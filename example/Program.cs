using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Plays one run of the game from an input file, one command a line: "run N", "hold Y N", "esc",
/// "place TAG X Y". Prints each event with its frame, then the final state.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        var scene = new Scene { print = Console.WriteLine };
        foreach (string line in File.ReadAllLines(args[0]))
        {
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#")) continue;
            switch (w[0])
            {
                case "run": scene.Run(int.Parse(w[1])); break;
                case "hold": scene.Hold(Number(w[1]), int.Parse(w[2])); break;
                case "esc": scene.Step(false, true); break;
                case "place": scene.Place(w[1], Number(w[2]), Number(w[3])); break;
                default: throw new FormatException("unknown command: " + line);
            }
        }
        Console.WriteLine(scene.State());
    }

    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);
}
