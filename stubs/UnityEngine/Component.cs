// Part of the stand-in for the Unity engine: Component, Behaviour and MonoBehaviour, the pieces that live on a GameObject.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, enableCalled, started;   // life-cycle state (reset on copies)
        internal long addOrder;                         // global order of AddComponent

        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string tag) => go.CompareTag(tag);

        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();

        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
            => go.SendMessage(methodName, value, options);

        // Called on a memberwise copy made by Instantiate (engine components only) so it can un-share its own state.
        internal virtual void AfterCopy() { }

        // The engine's own side of enabling and disabling a component (an animator starts or ends its clips).
        internal virtual void EngineEnable() { }
        internal virtual void EngineDisable() { }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (value) EngineHost.WakeComponent(this);
                else EngineHost.DisableComponent(this);
            }
        }

        public bool isActiveAndEnabled => _enabled && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var m = EngineHost.FindMethod(GetType(), methodName, value == null ? -1 : 1);
            if (m == null) { Console.Error.WriteLine("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { EngineHost.ConvertArg(value, ps[0].ParameterType) };
            return StartCoroutine((IEnumerator)m.Invoke(this, args));
        }

        public void StopAllCoroutines() => EngineHost.StopCoroutines(this);

        /// <summary>
        /// Writes to standard output; in Unity print goes to the engine's log like Debug.Log.
        /// </summary>
        public static void print(object message) => Console.WriteLine(message);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal object waitingFor;
        internal double resumeAt;
        internal long lastFrame;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Only 0 or 1 here; in Unity progress rises in steps while the operation runs.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
    }
}
