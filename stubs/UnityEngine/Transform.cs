// Part of the stand-in for the Unity engine: Transform, position, rotation and scale in a parent/child hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 _localPosition = new Vector3(0f, 0f, 0f);
        Quaternion _localRotation = new Quaternion(0f, 0f, 0f, 1f);
        Vector3 _localScale = new Vector3(1f, 1f, 1f);

        protected Transform() { }

        // ---- local ----
        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Vector3 localScale { get => _localScale; set => _localScale = value; }
        public Vector3 localEulerAngles { get => _localRotation.eulerAngles; set => _localRotation = Quaternion.Euler(value.x, value.y, value.z); }

        // ---- world ----
        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
            set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value.x, value.y, value.z); }
        /// <summary>
        /// Multiplies the local scales axis by axis and ignores rotation; Unity's lossyScale is
        /// taken from the world matrix, so rotated parents can swap axes there.
        /// </summary>
        internal Vector3 lossyScale
        {
            get
            {
                var s = _localScale;
                for (var p = _parent; p != null; p = p._parent) s = Vector3.Scale(s, p._localScale);
                return s;
            }
        }

        public Vector3 forward => rotation * new Vector3(0f, 0f, 1f);
        public Vector3 right => rotation * new Vector3(1f, 0f, 0f);
        public Vector3 up => rotation * new Vector3(0f, 1f, 0f);

        // ---- conversions ----
        internal Vector3 TransformPoint(Vector3 p)
        {
            var local = _localPosition + _localRotation * Vector3.Scale(_localScale, p);
            return _parent == null ? local : _parent.TransformPoint(local);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (_parent != null) p = _parent.InverseTransformPoint(p);
            var v = Quaternion.Inverse(_localRotation) * (p - _localPosition);
            return new Vector3(Div(v.x, _localScale.x), Div(v.y, _localScale.y), Div(v.z, _localScale.z));
        }
        static float Div(float a, float b) => b == 0f ? 0f : a / b;
        public Vector3 TransformVector(float x, float y, float z) => TransformVector(new Vector3(x, y, z));
        internal Vector3 TransformVector(Vector3 v) => TransformPoint(v) - TransformPoint(new Vector3(0f, 0f, 0f));
        internal Vector3 TransformDirection(Vector3 v) => rotation * v;

        // ---- movement ----
        public void Translate(Vector3 translation) => Translate(translation, Space.Self);
        public void Translate(Vector3 translation, Space relativeTo) =>
            position = position + (relativeTo == Space.World ? translation : TransformDirection(translation));

        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z), Space.Self);
        internal void Rotate(Vector3 eulers, Space relativeTo)
        {
            var q = Quaternion.Euler(eulers.x, eulers.y, eulers.z);
            if (relativeTo == Space.Self) _localRotation = _localRotation * q;
            else rotation = q * rotation;
        }

        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 worldPosition)
        {
            var dir = worldPosition - position;
            if (dir.x * dir.x + dir.y * dir.y + dir.z * dir.z < 1e-12f) return;
            rotation = Quaternion.LookRotation(dir);
        }

        // ---- hierarchy ----
        public Transform parent { get => _parent; set => SetParent(value, true); }
        public void SetParent(Transform newParent) => SetParent(newParent, true);
        internal void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == _parent) return;
            for (var p = newParent; p != null; p = p._parent) if (p == this) return;   // no cycles
            Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
            bool wasActive = go.activeInHierarchy;
            _parent?.children.Remove(this);
            _parent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                var ps = newParent == null ? new Vector3(1f, 1f, 1f) : newParent.lossyScale;
                _localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (newParent != null) go.persistent = false;
            EngineHost.ActivationChanged(go, wasActive);
        }

        public int GetChildCount() => children.Count;
        /// <summary>
        /// An out-of-range index throws List's ArgumentOutOfRangeException here, where Unity throws
        /// a UnityException.
        /// </summary>
        public Transform GetChild(int index) => children[index];

        // Direct children by name, or a path "A/B" below this transform; inactive children too.
        public Transform Find(string name)
        {
            var t = this;
            foreach (var part in name.Split('/'))
            {
                t = t.children.Find(c => c.go.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public Transform FindChild(string name) => Find(name);
    }

    // Quaternion and vector arithmetic on the raw fields, for the transform math.
}
