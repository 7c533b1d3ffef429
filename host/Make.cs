// Small helpers the scene builders share.
using UnityEngine;
using UnityEngine.UI;

public static class Make
{
    /// <summary>
    /// A new scene object, under parent when one is given, with a tag when one is given.
    /// </summary>
    public static GameObject Obj(string name, GameObject parent = null, string tag = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        if (tag != null) go.tag = tag;
        return go;
    }

    /// <summary>
    /// A new object carrying the component T.
    /// </summary>
    public static T Add<T>(string name, GameObject parent = null, string tag = null) where T : Component
    {
        return Obj(name, parent, tag).AddComponent<T>();
    }

    /// <summary>
    /// Gives the animator the clip that the trigger, the bool or float parameter, or ("") the default state of that name
    /// plays: length seconds long, with its events. Times are placeholders, in the order the scripts expect.
    /// </summary>
    public static AnimationClip Clip(Animator anim, string state, float length, params AnimationEvent[] events)
    {
        AnimationClip clip = new AnimationClip { name = state, length = length };
        foreach (AnimationEvent e in events) clip.AddEvent(e);
        return anim.AddClip(state, clip);
    }

    /// <summary>
    /// An animation event: the method called at that time of the clip, with an int, float or string argument.
    /// </summary>
    public static AnimationEvent Ev(float time, string method, object arg = null)
    {
        AnimationEvent e = new AnimationEvent { time = time, functionName = method };
        if (arg is int i) { e.intParameter = i; e.floatParameter = i; }
        else if (arg is float f) e.floatParameter = f;
        else if (arg is string s) e.stringParameter = s;
        return e;
    }

    /// <summary>
    /// A new object carrying a Text.
    /// </summary>
    public static Text Txt(string name, GameObject parent)
    {
        return Add<Text>(name, parent);
    }

    /// <summary>
    /// A text under parent for each of the owner's Text fields of those names, named after its field: the screen shows
    /// what the owner writes there (a window's message or title, a button's label) while parent shows.
    /// </summary>
    public static void Texts(Component owner, GameObject parent, params string[] fields)
    {
        foreach (string field in fields) owner.GetType().GetField(field).SetValue(owner, Txt(field, parent));
    }
}
