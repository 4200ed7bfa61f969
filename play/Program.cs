// The host: sets the paths, registers the scenes, starts the main menu and runs typed commands.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        string data = AppContext.BaseDirectory;
        string saves = "saves";
        // Each flag needs a following value. Any other argument, or a flag left at the end, prints
        // usage and exits before anything loads.
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
            else if (args[i] == "--saves" && i + 1 < args.Length) saves = args[++i];
            else
            {
                Console.WriteLine("usage: play [--data DIR] [--saves DIR] < commands");
                return;
            }
        }
        // Paths are made absolute and trailing separators are trimmed, so "saves/" becomes the
        // full saves path without the final slash.
        Application.dataPath = Path.GetFullPath(data).TrimEnd('/', '\\');
        Application.persistentDataPath = Path.GetFullPath(saves).TrimEnd('/', '\\');

        Scenes.Register();
        Engine.LoadScene(0);
        // The main menu runs one frame before the first command is read.
        Engine.Frame();
        string line;
        // The loop ends at the end of input or once a command sets Engine.Quit.
        while (!Engine.Quit && (line = Console.ReadLine()) != null)
            Commands.Run(line);
        if (!Engine.Quit)
            Application.Quit();
    }
}
