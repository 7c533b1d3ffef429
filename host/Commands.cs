// The typed commands the host reads, one a line; tests run them too.
using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Commands
{
    /// <summary>
    /// Runs one command and gives back what it prints.
    /// </summary>
    public static string Execute(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        try
        {
            switch (words[0])
            {
                case "press":
                    string refused = EngineHost.Press(line.Trim().Substring(6).Trim());
                    EngineHost.Frame();
                    return refused.Length > 0 ? "refused: " + refused : "";
                case "wait":
                    EngineHost.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    return "";
                case "key":
                    EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                    EngineHost.Frame();
                    return "";
                case "button":
                    EngineHost.PressButton(words[1]);
                    EngineHost.Frame();
                    return "";
                case "stick":
                    Stick(words[1], float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture));
                    EngineHost.Frame();
                    return "";
                case "drag":
                    Drag(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture));
                    return "";
                case "show":
                    return Show();
                default:
                    return "unknown command: " + words[0];
            }
        }
        catch (Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            return "error: " + e.GetType().Name + ": " + e.Message;
        }
    }

    static void Stick(string side, float x, float y)
    {
        PlayerMovCtrl mov = UnityEngine.Object.FindObjectOfType<PlayerMovCtrl>();
        if (mov == null) throw new InvalidOperationException("no robot to steer in this scene");
        Joystick stick = side == "left" ? mov.LeftJoyStick : mov.RightJoyStick;
        stick.Coordinates = new Vector2(x, y);
    }

    /// <summary>
    /// One finger at screen point (x, y) for half a second (15 frames), moving by dx in all, an equal share each frame.
    /// </summary>
    static void Drag(float x, float y, float dx)
    {
        const int frames = 15;
        for (int i = 0; i < frames; i++)
        {
            EngineHost.Touch(new Vector2(x, y), new Vector2(dx / frames, 0));
            EngineHost.Frame();
        }
    }

    /// <summary>
    /// The screen: the active scene, every text it shows as `object: text`, then the buttons a press reaches now.
    /// </summary>
    public static string Show()
    {
        StringBuilder sb = new StringBuilder("scene: " + EngineHost.CurrentScene);
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            if (text.isActiveAndEnabled && EngineHost.Shown(text.gameObject) && !string.IsNullOrEmpty(text.text))
                sb.Append('\n').Append(text.gameObject.name).Append(": ").Append(text.text.Replace("\n", " / "));
        }
        sb.Append("\nbuttons: ").Append(string.Join(", ", EngineHost.PressableButtons()));
        return sb.ToString();
    }
}
