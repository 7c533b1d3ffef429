// Part of the stand-in for the Unity engine: Animator and RuntimeAnimatorController. No clip plays;
// parameters, triggers and layer weights are stored and read back.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        HashSet<string> triggers = new HashSet<string>();
        Dictionary<int, float> layerWeights = new Dictionary<int, float>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void SetTrigger(string name) => triggers.Add(name);
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0f;
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => floats[name] = value;
        public void SetLayerWeight(int layerIndex, float weight) => layerWeights[layerIndex] = weight;
        public float GetLayerWeight(int layerIndex) => layerWeights.TryGetValue(layerIndex, out var w) ? w : (layerIndex == 0 ? 1f : 0f);

        internal override void AfterCopy()
        {
            floats = new Dictionary<string, float>(floats);
            bools = new Dictionary<string, bool>(bools);
            triggers = new HashSet<string>(triggers);
            layerWeights = new Dictionary<int, float>(layerWeights);
        }
    }
}
