using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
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
    /// Runs a host command and fails on an error or a refused press.
    /// </summary>
    protected string Run(string line)
    {
        string output = Commands.Execute(line);
        Assert.DoesNotContain("error:", output);
        Assert.DoesNotContain("refused:", output);
        return output;
    }

    /// <summary>
    /// What the game wrote to the log so far.
    /// </summary>
    protected string Log
    {
        get { return log.ToString(); }
    }

    /// <summary>
    /// Quits and launches the game again on the same save folder: what was not saved is gone.
    /// </summary>
    protected void Restart()
    {
        EngineHost.Reset();
        EngineHost.PersistentDataPath = dataPath;
        Boot();
    }

    /// <summary>
    /// Boots, waits out the title's intro, then START and its fade to the world map. With spot > 0 the game is first
    /// launched once to save progress up to that spot (the earlier ones cleared on NORMAL), so its map button is open.
    /// </summary>
    protected void ToMap(int spot = 0)
    {
        Boot();
        if (spot > 0)
        {
            Data.spotDatas[0].clearDifficulty = 2;
            for (int id = 1; id <= spot; id++)
                Data.spotDatas.Add(new DataInfo.SpotData { id = id, clearDifficulty = id < spot ? 2 : 0 });
            GameMgr.instance.Save();
            Restart();
        }
        Run("wait 11.5");
        Run("press Btn_Start");
        Run("wait 3");
    }

    /// <summary>
    /// From the title through the world map and the briefing of spot N into its stage, just loaded.
    /// </summary>
    protected void Battle(int spot)
    {
        ToMap(spot);
        Run("press Spot_" + spot.ToString("00"));
        StartBattle(spot);
    }

    /// <summary>
    /// START BATTLE in spot N's open briefing, then the wait until its stage is loaded.
    /// </summary>
    protected void StartBattle(int spot)
    {
        Run("press Btn_BattleStart");
        Run("wait 3");
        Assert.Equal(spot == 0 ? "StageFix_Tutorial" : "StageFix_" + spot.ToString("00"), EngineHost.CurrentScene);
    }

    /// <summary>
    /// Runs frame by frame until done holds, for the given game seconds at the most.
    /// </summary>
    protected void WaitFor(Func<bool> done, float seconds, string what = null)
    {
        for (int i = 0; i < seconds * 30 && !done(); i++) EngineHost.Frame();
        if (done()) return;
        string tail = Log.Length > 3000 ? Log.Substring(Log.Length - 3000) : Log;
        Assert.Fail((what ?? "the condition") + ": not within " + seconds + " s; the log ends:\n" + tail);
    }

    protected static DataInfo.GameData Data => RobotMgr.instance.gameData;

    protected static WaveMaker Waves => UnityEngine.Object.FindObjectOfType<WaveMaker>();

    protected static T Get<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

    protected static string TextOf(string name) => Get<Text>(name).text;

    /// <summary>
    /// Whether a trigger was set on the animator and not yet used up (a trigger that starts a clip is used up).
    /// </summary>
    protected static bool Triggered(Animator anim, string trigger) => Triggers(anim).Contains(trigger);

    /// <summary>
    /// The animator has played what it was asked so far: its triggers are used up.
    /// </summary>
    protected static void Consume(Animator anim) => Triggers(anim).Clear();

    static List<string> Triggers(Animator anim)
    {
        FieldInfo field = typeof(Animator).GetField("triggers", BindingFlags.Instance | BindingFlags.NonPublic);
        return (List<string>)field.GetValue(anim);
    }

    public void Dispose()
    {
        EngineHost.Reset();
        Console.SetOut(stdout);
        Directory.Delete(dataPath, true);
    }
}
