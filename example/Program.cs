// The start: plays the engine's part. Loads the title scene, then reads typed commands, one a line,
// and after each prints one line of what the screen shows. The first argument names the platform.
using System;
using UnityEngine;

public static class Program
{
    const float step = 1f / 30;

    public static void Main(string[] args)
    {
        Scenes.start(args.Length > 0 ? Enum.Parse<RuntimePlatform>(args[0]) : RuntimePlatform.LinuxPlayer);
        Console.WriteLine(Scenes.describe());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length > 0)
                Console.WriteLine(command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)) ?? Scenes.describe());
        }
    }

    /// <summary>Runs one command; says why when it can't take it, and then changes nothing.</summary>
    static string command(string[] words)
    {
        float x = 0, y = 0;
        if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], out x) && x >= 0)
        {
            Engine.run(x, step);
        }
        else if (words[0] == "tap" && words.Length == 3 && float.TryParse(words[1], out x) && float.TryParse(words[2], out y))
        {
            Engine.click(new Vector2(x, y), false);
            Engine.frame(step);
        }
        else if (words[0] == "press" && words.Length == 2)
        {
            GameObject button = GameObject.Find(words[1]);
            if (button == null || !Scenes.buttons.ContainsKey(words[1]))
                return "no button " + words[1] + " is shown";
            Engine.click(new Vector2(button.transform.position.x, button.transform.position.y), true);
            Scenes.buttons[words[1]]();
            Engine.frame(step);
        }
        else
        {
            return "can't take: " + string.Join(" ", words) + " (wait S, tap X Y, press NAME)";
        }
        return null;
    }
}
