// Part of the stand-in for the Unity engine: the UI components (texts, images, buttons, canvases) and UnityEvent.
// Nothing is drawn; each component stores what is set so the game can read it back. A button's onClick holds the
// handlers its scene gives it, as the inspector's On Click list does; the host's press runs them in order.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);
        internal int Count => calls.Count;

        /// <summary>Runs the handlers in order; an exception ends the run, as in the engine.</summary>
        public void Invoke()
        {
            foreach (var call in calls.ToArray()) call();
        }
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }

    /// <summary>The transform of a UI object; it places nothing beyond what Transform does.</summary>
    public class RectTransform : Transform
    {
        internal RectTransform() { }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        string _text = "";

        /// <summary>Never null: setting null stores "".</summary>
        public string text
        {
            get => _text;
            set => _text = value ?? "";
        }

        public int fontSize { get; set; } = 14;
    }

    public class Image : Graphic
    {
        float _fillAmount = 1f;

        public Sprite sprite { get; set; }

        /// <summary>Kept in 0..1, as in Unity.</summary>
        public float fillAmount
        {
            get => _fillAmount;
            set => _fillAmount = Mathf.Clamp01(value);
        }
    }

    public class Mask : Behaviour
    {
    }

    public struct SpriteState
    {
        public Sprite pressedSprite { get; set; }
    }

    public class Selectable : Behaviour
    {
        public SpriteState spriteState { get; set; }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }
}
