// Part of the stand-in for the Unity engine: Application and SceneManager. Scenes are the builders
// registered with EngineHost.RegisterScene; a load asked for during a frame happens at its end.
using System;

namespace UnityEngine
{
    public static class Application
    {
        public static void LoadLevel(int index) => LoadLevel(EngineHost.SceneName(index) ?? ("#" + index));
        public static void LoadLevel(string name) => EngineHost.RequestLoad(name, false);
        public static AsyncOperation LoadLevelAsync(string name) => EngineHost.RequestLoad(name, false);
        public static void LoadLevelAdditive(string name) => EngineHost.RequestLoad(name, true);
        public static int loadedLevel => EngineHost.CurrentSceneIndex;
        public static string persistentDataPath => EngineHost.PersistentDataPath;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static int targetFrameRate { get; set; } = -1;
        public static void Quit() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = EngineHost.CurrentScene };
    }
}
