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
        internal Quaternion localRotation { get => _localRotation; set => _localRotation = value; }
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
            get => _parent == null ? _localRotation : TMath.Mul(_parent.rotation, _localRotation);
            set => _localRotation = _parent == null ? value : TMath.Mul(TMath.Inverse(_parent.rotation), value);
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value.x, value.y, value.z); }
        internal Vector3 lossyScale
        {
            get
            {
                var s = _localScale;
                for (var p = _parent; p != null; p = p._parent) s = TMath.Scale(s, p._localScale);
                return s;
            }
        }

        public Vector3 forward => TMath.Rotate(rotation, new Vector3(0f, 0f, 1f));
        public Vector3 right => TMath.Rotate(rotation, new Vector3(1f, 0f, 0f));
        public Vector3 up => TMath.Rotate(rotation, new Vector3(0f, 1f, 0f));

        // ---- conversions ----
        internal Vector3 TransformPoint(Vector3 p)
        {
            var local = TMath.Add(_localPosition, TMath.Rotate(_localRotation, TMath.Scale(_localScale, p)));
            return _parent == null ? local : _parent.TransformPoint(local);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (_parent != null) p = _parent.InverseTransformPoint(p);
            var v = TMath.Rotate(TMath.Inverse(_localRotation), TMath.Sub(p, _localPosition));
            return new Vector3(Div(v.x, _localScale.x), Div(v.y, _localScale.y), Div(v.z, _localScale.z));
        }
        static float Div(float a, float b) => b == 0f ? 0f : a / b;
        public Vector3 TransformVector(float x, float y, float z) => TransformVector(new Vector3(x, y, z));
        internal Vector3 TransformVector(Vector3 v) => TMath.Sub(TransformPoint(v), TransformPoint(new Vector3(0f, 0f, 0f)));
        internal Vector3 TransformDirection(Vector3 v) => TMath.Rotate(rotation, v);

        // ---- movement ----
        public void Translate(Vector3 translation) => Translate(translation, Space.Self);
        public void Translate(Vector3 translation, Space relativeTo) =>
            position = TMath.Add(position, relativeTo == Space.World ? translation : TransformDirection(translation));

        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z), Space.Self);
        internal void Rotate(Vector3 eulers, Space relativeTo)
        {
            var q = Quaternion.Euler(eulers.x, eulers.y, eulers.z);
            if (relativeTo == Space.Self) _localRotation = TMath.Mul(_localRotation, q);
            else rotation = TMath.Mul(q, rotation);
        }

        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 worldPosition)
        {
            var dir = TMath.Sub(worldPosition, position);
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
    internal static class TMath
    {
        public static Vector3 Add(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 Sub(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Mul(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
        public static float Length(Vector3 a) => (float)Math.Sqrt(Dot(a, a));

        public static Quaternion Mul(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Quaternion Inverse(Quaternion q)
        {
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            if (n == 0f) return new Quaternion(0f, 0f, 0f, 1f);
            return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }

        public static Vector3 Rotate(Quaternion q, Vector3 v)
        {
            // v' = v + 2w(u x v) + 2u x (u x v)
            float ux = q.x, uy = q.y, uz = q.z;
            float cx = uy * v.z - uz * v.y, cy = uz * v.x - ux * v.z, cz = ux * v.y - uy * v.x;
            float ccx = uy * cz - uz * cy, ccy = uz * cx - ux * cz, ccz = ux * cy - uy * cx;
            return new Vector3(v.x + 2f * (q.w * cx + ccx), v.y + 2f * (q.w * cy + ccy), v.z + 2f * (q.w * cz + ccz));
        }
    }
}
