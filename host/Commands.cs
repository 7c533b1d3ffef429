// The typed commands the host reads, one a line; tests run them too.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Commands
{
    const BindingFlags Methods = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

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
                case "call":
                    Call(words[1], words[2], words.Skip(3).ToArray());
                    EngineHost.Frame();
                    return "";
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

    /// <summary>
    /// Calls Component.Method on the active object of that name, as a button press or an animation event would.
    /// </summary>
    public static object Call(string objectName, string target, params string[] args)
    {
        GameObject go = GameObject.Find(objectName);
        if (go == null) throw new ArgumentException("no active object " + objectName);
        int dot = target.LastIndexOf('.');
        string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
        Type type = typeof(GameMgr).Assembly.GetType(typeName) ?? typeof(GameObject).Assembly.GetType("UnityEngine." + typeName);
        if (type == null) throw new ArgumentException("no component type " + typeName);
        Component component = go.GetComponent(type);
        if (component == null) throw new ArgumentException(objectName + " has no " + typeName);
        MethodInfo method = null;
        for (Type t = type; t != null && method == null; t = t.BaseType)
            method = t.GetMethods(Methods).FirstOrDefault(m => m.DeclaringType == t && m.Name == methodName && m.GetParameters().Length == args.Length);
        if (method == null) throw new ArgumentException(typeName + " has no " + methodName + " taking " + args.Length + " arguments");
        object[] values = method.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
        object result = method.Invoke(component, values);
        if (result is IEnumerator routine && component is MonoBehaviour behaviour) behaviour.StartCoroutine(routine);
        return result;
    }

    static object Convert(string text, Type type)
    {
        if (type.IsEnum) return Enum.Parse(type, text);
        if (type == typeof(string)) return text;
        return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    static void Stick(string side, float x, float y)
    {
        PlayerMovCtrl mov = UnityEngine.Object.FindObjectOfType<PlayerMovCtrl>();
        if (mov == null) throw new InvalidOperationException("no robot to steer in this scene");
        Joystick stick = side == "left" ? mov.LeftJoyStick : mov.RightJoyStick;
        stick.Coordinates = new Vector2(x, y);
    }

    /// <summary>
    /// The screen: the active scene, every active text as `object: text`, then the buttons a press reaches now.
    /// </summary>
    public static string Show()
    {
        StringBuilder sb = new StringBuilder("scene: " + EngineHost.CurrentScene);
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            if (text.isActiveAndEnabled && !string.IsNullOrEmpty(text.text))
                sb.Append('\n').Append(text.gameObject.name).Append(": ").Append(text.text.Replace("\n", " / "));
        }
        sb.Append("\nbuttons: ").Append(string.Join(", ", EngineHost.PressableButtons()));
        return sb.ToString();
    }
}
