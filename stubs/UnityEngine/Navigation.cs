// Part of the stand-in for the Unity engine: NavMeshAgent, without a navigation mesh. The agent walks
// its transform straight toward `destination` at `speed` every frame unless stopped.
using System;
using System.Linq;

namespace UnityEngine
{
    public class NavMeshAgent : Behaviour
    {
        Vector3 _destination;
        bool hasDestination, stopped;

        public Vector3 destination
        {
            get => hasDestination ? _destination : transform.position;
            set { _destination = value; hasDestination = true; }
        }
        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float stoppingDistance { get; set; }

        public void Stop() => stopped = true;
        public void Resume() => stopped = false;

        internal static void MoveAll()
        {
            foreach (var a in EngineHost.components.OfType<NavMeshAgent>().ToArray())
                if (!a.destroyed && a.isActiveAndEnabled && !a.go.IsPrefabPart && a.hasDestination && !a.stopped) a.Step(Time.deltaTime);
        }

        void Step(float dt)
        {
            var pos = transform.position;
            var to = _destination - pos;
            float dist = to.magnitude;
            if (dist <= stoppingDistance || dist < 1e-4f) return;
            float move = Math.Min(speed * dt, dist - stoppingDistance);
            transform.position = pos + to * (move / dist);
            var flat = new Vector3(to.x, 0f, to.z);
            // Facing snaps to the move direction at once and angularSpeed is ignored, whereas
            // Unity turns the agent at that many degrees per second.
            if (flat.magnitude > 1e-4f) transform.rotation = Quaternion.LookRotation(flat);
        }
    }
}
