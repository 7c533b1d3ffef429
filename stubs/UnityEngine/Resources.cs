// Part of the stand-in for the Unity engine: Resources.Load and TextAsset. Assets are files under
// Resources/ beside the program: .xml and .txt give a TextAsset, .controller a RuntimeAnimatorController.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; } = "";
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            if (loaded.TryGetValue(path, out var asset) && asset) return asset;
            string baseName = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            foreach (var ext in new[] { ".xml", ".txt" })
                if (File.Exists(baseName + ext))
                    return loaded[path] = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(baseName + ext) };
            if (File.Exists(baseName + ".controller"))
                return loaded[path] = new RuntimeAnimatorController { name = Path.GetFileName(path) };
            return null;
        }
    }
}
