// The host's part: loads the scene as Unity would, then reads one device event a line from
// standard input and runs the frames it takes, until the input ends or the game quits.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Scene.Build(Environment.TickCount);
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Play(line);
        }
    }

    /// <summary>
    /// One device event: "mouse X Y", "down", "up", "key NAME [S]" or "wait S"; it then runs one
    /// frame, or the frames of S seconds.
    /// </summary>
    public static void Play(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        int frames = 1;
        KeyCode? key = null;
        switch (words[0])
        {
            case "mouse":
                Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
                break;
            case "down":
                Input.SetMouseButton(true);
                break;
            case "up":
                Input.SetMouseButton(false);
                break;
            case "key":
                key = Enum.Parse<KeyCode>(words[1]);
                Input.SetKey(key.Value, true);
                if (words.Length > 2) frames = Frames(words[2]);
                break;
            case "wait":
                frames = Frames(words[1]);
                break;
            default:
                Console.WriteLine("Unknown event: " + line);
                return;
        }
        for (int i = 0; i < frames && !Engine.QuitRequested; i++)
        {
            Engine.RunFrame();
        }
        if (key.HasValue) Input.SetKey(key.Value, false);
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static int Frames(string seconds) => Math.Max(1, (int)MathF.Round(Number(seconds) / Time.deltaTime));
}
