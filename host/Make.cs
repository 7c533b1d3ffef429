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
    /// A new object carrying a Text.
    /// </summary>
    public static Text Txt(string name, GameObject parent)
    {
        return Add<Text>(name, parent);
    }
}
