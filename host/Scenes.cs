// The scenes the scripts load, registered in the engine stand-in in build order. Each builder creates only what the
// scene's scripts look up by name, tag or type; the stand-in fills every other scene reference with a placeholder.
using System;
using UnityEngine;

public static class Scenes
{
    public static void RegisterAll()
    {
        EngineHost.RegisterScene("Start", StartScene.Build);
        EngineHost.RegisterScene("Main", MainScene.Build);
        EngineHost.RegisterScene("UI", UIScene.Build);
        EngineHost.RegisterScene("StageFix_Tutorial", () => StageScene.Build(0));
        for (int i = 1; i <= 20; i++)
        {
            int stage = i;
            EngineHost.RegisterScene(string.Format("StageFix_{0:00}", stage), () => StageScene.Build(stage));
        }
        EngineHost.RegisterScene("StageFix_ArenaC", ArenaScene.Build);
        EngineHost.RegisterScene("EndingScene", EndingScene.Build);
    }

    /// <summary>
    /// Loads "Start" and runs frames while the splash clip plays; its events load "Main".
    /// </summary>
    public static void Boot()
    {
        EngineHost.LoadScene("Start");
        for (int i = 0; i < 300 && EngineHost.CurrentScene != "Main"; i++) EngineHost.Frame();
        EngineHost.Run(2 * EngineHost.FrameSeconds);
    }
}
