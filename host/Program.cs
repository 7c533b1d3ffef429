// The start of the game on this machine: it plays the engine's part of loading the first scene and running frames,
// then reads one typed command a line from standard input (see Commands).
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        EngineHost.PersistentDataPath = args.Length > 0 ? Path.GetFullPath(args[0]) : Path.Combine(AppContext.BaseDirectory, "save");
        Directory.CreateDirectory(EngineHost.PersistentDataPath);
        Scenes.RegisterAll();
        Scenes.Boot();
        Console.WriteLine(Commands.Execute("show"));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit") break;
            string output = Commands.Execute(line);
            if (output.Length > 0) Console.WriteLine(output);
        }
        return 0;
    }
}
