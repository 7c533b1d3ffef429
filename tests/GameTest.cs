using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game afresh, as the host does, with its own save folder.
/// </summary>
public abstract class GameTest : IDisposable
{
    static bool registered;
    protected readonly string dataPath;
    readonly StringWriter log = new StringWriter();
    readonly TextWriter stdout = Console.Out;

    protected GameTest()
    {
        if (!registered)
        {
            Scenes.RegisterAll();
            registered = true;
        }
        EngineHost.Reset();
        dataPath = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataPath);
        EngineHost.PersistentDataPath = dataPath;
        EngineHost.Seed(1);
        // The robot's flags are static: a new process starts with them clear, whatever the last test left.
        Player.isDie = false;
        Player.isEmergency = false;
        Player.inBattle = false;
        Console.SetOut(log);
    }

    /// <summary>
    /// Loads "Start" and plays the splash, which loads "Main".
    /// </summary>
    protected void Boot()
    {
        Scenes.Boot();
    }

    /// <summary>
    /// Runs a host command and fails on an error.
    /// </summary>
    protected string Run(string line)
    {
        string output = Commands.Execute(line);
        Assert.DoesNotContain("error:", output);
        return output;
    }

    /// <summary>
    /// What the game wrote to the log so far.
    /// </summary>
    protected string Log
    {
        get { return log.ToString(); }
    }

    public void Dispose()
    {
        EngineHost.Reset();
        Console.SetOut(stdout);
        Directory.Delete(dataPath, true);
    }
}
