// Part of the stand-in for the Unity engine: Random, Debug, inspector attributes, Screen and small enums.
using System;

namespace UnityEngine
{
    /// <summary>Game randomness; the host or a test makes it repeatable with EngineHost.Seed.</summary>
    public static class Random
    {
        static System.Random rng = new System.Random();

        /// <summary>Restarts the sequence from a seed (called by EngineHost.Seed).</summary>
        public static void SetSeed(int seed) { rng = new System.Random(seed); }

        // A float in [0, 1], both ends included.
        static float Next01() => rng.Next(0, (1 << 24) + 1) / (float)(1 << 24);

        /// <summary>A float between min and max, both included.</summary>
        public static float Range(float min, float max) => min + (max - min) * Next01();

        /// <summary>An int from min up to max, max excluded; min itself when the range is empty.</summary>
        public static int Range(int min, int max) =>
            min < max ? rng.Next(min, max) : min > max ? rng.Next(max + 1, min + 1) : min;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type[] Required;
        public RequireComponent(Type requiredComponent) { Required = new[] { requiredComponent }; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { Required = new[] { requiredComponent, requiredComponent2 }; }
    }

    /// <summary>A desktop screen; sleepTimeout only stores what is set.</summary>
    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum Space { World, Self }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public enum RuntimePlatform
    {
        OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor
    }

    /// <summary>Device languages; the game stores their names (ToString) in its save.</summary>
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public enum TextureFormat { RGB24, ARGB32 }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}

namespace UnityEngine.EventSystems
{
    // The scripts import this namespace but use nothing from it.
    internal static class Placeholder { }
}
