// Part of the stand-in for the Unity engine: GameObject, a named node of the scene holding components.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool persistent;   // DontDestroyOnLoad
        internal bool prefabRoot;   // made by EngineHost.Prefab
        internal bool madeUp;       // a placeholder the loader made for a serialized field no builder set
        bool _activeSelf = true;
        Transform _transform;

        public GameObject(string name) : this(name, typeof(Transform)) { }
        // A RectTransform among the components becomes the object's transform, as on UI objects.
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Type transformType = components.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
            _transform = (Transform)Activator.CreateInstance(transformType, true);
            EngineHost.objects.Add(this);
            EngineHost.Attach(this, _transform);
            foreach (Type type in components)
                if (!typeof(Transform).IsAssignableFrom(type)) AddComponent(type);
        }

        /// <summary>
        /// Any string is accepted as a tag; Unity throws when an undefined tag is set.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool CompareTag(string tag) => this.tag == tag;
        public Transform transform => _transform;
        public GameObject gameObject => this;

        public bool activeSelf => _activeSelf;
        public bool active { get => activeInHierarchy; set => SetActive(value); }
        public bool activeInHierarchy => _activeSelf && (_transform.parent == null || _transform.parent.go.activeInHierarchy);

        internal Transform Root { get { var t = _transform; while (t.parent != null) t = t.parent; return t; } }
        internal bool IsPrefabPart => Root.go.prefabRoot;

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            EngineHost.ActivationChanged(this, was);
        }

        // ---- components ----
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(_transform, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !t.go.activeInHierarchy) return;
            list.AddRange(t.go.components.OfType<T>());
            foreach (var child in t.children.ToArray()) Collect(child, includeInactive, list);
        }

        public T GetComponentInParent<T>()
        {
            for (var t = _transform; t != null; t = t.parent)
                if (t.go.activeInHierarchy && t.go.GetComponent<T>() is T found && found != null) return found;
            return default;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            foreach (var attr in componentType.GetCustomAttributes(true).Where(a => a.GetType().Name == "RequireComponent"))
                foreach (var f in attr.GetType().GetFields())
                    foreach (var req in f.GetValue(attr) as Type[] ?? new[] { f.GetValue(attr) as Type })
                        if (req != null && GetComponent(req) == null) AddComponent(req);
            var c = (Component)Activator.CreateInstance(componentType, true);
            EngineHost.Attach(this, c);
            EngineHost.WakeComponent(c);
            return c;
        }

        // ---- messages ----
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (var c in components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || c.destroyed) continue;
                var m = EngineHost.FindMethod(c.GetType(), methodName, value == null ? -1 : 1);
                if (m == null) continue;
                received = true;
                EngineHost.Invoke(mb, m, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Console.Error.WriteLine("SendMessage " + methodName + " has no receiver on " + name);
        }

        // ---- finding ----
        // An object the scene holds comes before a placeholder of the same name, which stands for an object no builder made.
        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            var parts = name.Trim('/').Split('/');
            var found = EngineHost.objects.Where(go => !go.destroyed && go.activeInHierarchy && !go.IsPrefabPart
                                                      && PathMatches(go.transform, parts, rooted)).ToList();
            return found.FirstOrDefault(go => !go.madeUp) ?? found.FirstOrDefault();
        }
        internal static bool PathMatches(Transform t, string[] parts, bool rooted)
        {
            for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
                if (t == null || t.go.name != parts[i]) return false;
            return !rooted || t == null;
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        /// <summary>
        /// An undefined tag gives an empty array in this stub; Unity throws for a tag that is not
        /// defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            EngineHost.objects.Where(go => !go.destroyed && go.tag == tag && go.activeInHierarchy && !go.IsPrefabPart).ToArray();
    }
}
