// Part of the stand-in for the Unity engine: Animator, RuntimeAnimatorController, AnimationClip and AnimationEvent.
// Parameters, triggers and layer weights are stored and read back. Nothing moves or is drawn, but an animator plays the
// clips its scene builder gives it (AddClip), for their events and switches:
// - a clip is named by what starts it: a trigger, a bool or float parameter, or "" for the default state;
// - a trigger's clip plays once (or, if it isLooping, until the next trigger), from the animator update after SetTrigger,
//   and ends whatever played (its later events don't fire); the trigger is used up. A trigger may lead to another clip
//   by a float parameter, as the controller's transitions do: "TriAttack ValAttType=1" plays instead of "TriAttack"
//   while ValAttType is 1;
// - a bool's clip (or a float's) plays, looping, while its parameter is true (or not 0) and no trigger's clip plays;
// - the default state's clip plays when the animator is enabled, and after a trigger's clip when no parameter holds;
// - disabling the animator (or its object) ends the clip and clears its triggers, as the engine resets it.
// Each due event reaches every MonoBehaviour on the animator's object that has the method, with the parameter its type
// asks for (int, float, string or the event itself); a switch turns an object (type GameObject) or a component's
// `enabled` at a path below the animator's object, as the engine's curves do.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }

    public sealed class AnimationEvent
    {
        public string functionName { get; set; } = "";
        public float time { get; set; }
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public string stringParameter { get; set; } = "";
    }

    public class AnimationClip : Object
    {
        internal sealed class Key
        {
            public float time;
            public AnimationEvent ev;           // an event, or else a switch:
            public string path;
            public Type type;
            public bool value;
        }

        internal readonly List<Key> keys = new List<Key>();

        /// <summary>The clip's length in seconds; at least its last key's time.</summary>
        public float length { get; set; }

        /// <summary>A default state's clip that starts again at its end (a bool's or float's clip always does).</summary>
        public bool isLooping { get; set; }

        public void AddEvent(AnimationEvent evt) => Insert(new Key { time = evt.time, ev = evt });

        /// <summary>Stand-in for a curve: at that time, the object at relativePath ("" = the animator's) is switched on
        /// or off (type GameObject), or its component of that type is enabled or disabled.</summary>
        public void AddSwitch(float time, string relativePath, Type type, bool value) =>
            Insert(new Key { time = time, path = relativePath, type = type, value = value });

        void Insert(Key key)
        {
            int i = keys.FindLastIndex(k => k.time <= key.time);
            keys.Insert(i + 1, key);
            length = Math.Max(length, key.time);
        }
    }

    public class Animator : Behaviour
    {
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        List<string> triggers = new List<string>();   // set and not yet used up, in the order set
        Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();

        // the clip that plays, what started it, its time and the next key to reach
        AnimationClip playing;
        string playingName;
        bool playingTrigger;
        float clipTime;
        int nextKey;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void SetTrigger(string name)
        {
            if (!triggers.Contains(name)) triggers.Add(name);
        }
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0f;
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => floats[name] = value;
        public void SetLayerWeight(int layerIndex, float weight) => layerWeights[layerIndex] = weight;
        public float GetLayerWeight(int layerIndex) => layerWeights.TryGetValue(layerIndex, out var w) ? w : (layerIndex == 0 ? 1f : 0f);

        /// <summary>Stand-in for the animator controller's states: the clip that the trigger, the bool or float
        /// parameter, or ("") the default state of that name plays. Scene builders call it.</summary>
        public AnimationClip AddClip(string name, AnimationClip clip)
        {
            clips[name] = clip;
            return clip;
        }

        internal override void AfterCopy()
        {
            floats = new Dictionary<string, float>(floats);
            bools = new Dictionary<string, bool>(bools);
            triggers = new List<string>(triggers);
            layerWeights = new Dictionary<int, float>(layerWeights);
            playing = null;
        }

        internal override void EngineEnable() => Begin("", false);

        internal override void EngineDisable()
        {
            playing = null;
            triggers.Clear();
        }

        // Every animator of the live scene, once a frame between Update and LateUpdate.
        internal static void PlayAll()
        {
            foreach (var c in EngineHost.components.ToArray())
                if (c is Animator a && a.isActiveAndEnabled && !a.destroyed && !a.go.IsPrefabPart) a.Play(Time.deltaTime);
        }

        void Play(float dt)
        {
            string trigger = PendingTrigger();
            if (trigger != null) Begin(Variant(trigger), true);
            else if (playing == null || !playingTrigger) Settle();
            if (playing == null) return;
            AnimationClip clip = playing;
            clipTime += dt;
            while (playing == clip && isActiveAndEnabled)
            {
                if (nextKey < clip.keys.Count && clip.keys[nextKey].time <= clipTime + 1e-5f)
                {
                    Fire(clip.keys[nextKey++]);
                    if (PendingTrigger() != null) return;     // a new trigger ends this clip at the next update
                    continue;
                }
                if (clipTime < clip.length - 1e-5f) return;
                bool loop = clip.isLooping || (!playingTrigger && playingName != "");
                if (!loop || clip.length <= 0f) { playing = null; return; }
                clipTime -= clip.length;
                nextKey = 0;
            }
        }

        // The last trigger set that has a clip; all of them are used up.
        string PendingTrigger()
        {
            string found = null;
            foreach (var t in triggers.ToArray())
                if (clips.ContainsKey(t)) { found = t; triggers.Remove(t); }
            return found;
        }

        // The trigger's clip for the float parameters' present values.
        string Variant(string trigger)
        {
            foreach (var k in clips.Keys)
            {
                string[] cond = k.StartsWith(trigger + " ") ? k.Substring(trigger.Length + 1).Split('=') : null;
                if (cond != null && Math.Abs(GetFloat(cond[0]) - float.Parse(cond[1], System.Globalization.CultureInfo.InvariantCulture)) < 0.01f) return k;
            }
            return trigger;
        }

        // Without a trigger's clip: the first bool's or float's clip whose parameter holds, else the default state.
        void Settle()
        {
            string state = clips.Keys.FirstOrDefault(k => k != "" && (GetBool(k) || Math.Abs(GetFloat(k)) > 0.01f));
            if (state != null) { if (playingName != state || playing == null) Begin(state, false); }
            else if (playingName != "") Begin("", false);
        }

        void Begin(string name, bool trigger)
        {
            clips.TryGetValue(name, out playing);
            playingName = name;
            playingTrigger = trigger;
            clipTime = 0f;
            nextKey = 0;
        }

        void Fire(AnimationClip.Key key)
        {
            if (key.ev == null) { Switch(key); return; }
            bool received = false;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (mb.destroyed) continue;
                var m = EngineHost.FindMethod(mb.GetType(), key.ev.functionName, -1);
                if (m == null) continue;
                received = true;
                var ps = m.GetParameters();
                object arg = ps.Length == 0 ? null
                    : ps[0].ParameterType == typeof(int) ? key.ev.intParameter
                    : ps[0].ParameterType == typeof(float) ? key.ev.floatParameter
                    : ps[0].ParameterType == typeof(string) ? key.ev.stringParameter
                    : (object)key.ev;
                EngineHost.Invoke(mb, m, arg);
            }
            if (!received) Console.Error.WriteLine("AnimationEvent '" + key.ev.functionName + "' on " + name + " has no receiver");
        }

        void Switch(AnimationClip.Key key)
        {
            var target = key.path == "" ? transform : transform.Find(key.path);
            if (target == null) return;
            if (key.type == typeof(GameObject)) target.gameObject.SetActive(key.value);
            else if (target.GetComponent(key.type) is Behaviour b) b.enabled = key.value;
            else if (target.GetComponent(key.type) is Collider c) c.enabled = key.value;
        }
    }
}
