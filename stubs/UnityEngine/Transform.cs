// Stand-in for the game engine (UnityEngine): Transform hierarchy, paths and placement, RectTransform; written for this project's callers.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentField;
        internal List<Transform> children = new List<Transform>();
        internal Vector3 localPos = Vector3.zero, localScl = Vector3.one;
        internal Quaternion localRot = Quaternion.identity;

        // Placement: world values are composed from the parents' local values.
        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }
        public Vector3 lossyScale
        {
            get { return parentField == null ? localScl : Vector3.Scale(parentField.lossyScale, localScl); }
        }
        public Vector3 position
        {
            get { return parentField == null ? localPos : parentField.TransformPoint(localPos); }
            set { localPos = parentField == null ? value : parentField.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentField == null ? localRot : parentField.rotation * localRot; }
            set { localRot = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        /// <summary>
        /// Scales each axis by lossyScale and then rotates; Unity applies the full world matrix, so
        /// results differ for a rotated object under a non-uniformly scaled parent.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
        public void Rotate(Vector3 eulerAngles) { localRot = localRot * Quaternion.Euler(eulerAngles); }
        public void LookAt(Vector3 worldPosition)
        {
            var d = worldPosition - position;
            if (d.sqrMagnitude > 0) rotation = Quaternion.LookRotation(d);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }

        // Hierarchy.
        public Transform parent { get { return parentField; } set { SetParent(value, true); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentField) return;
            Vector3 pos = position, scl = lossyScale; Quaternion rot = rotation;
            Engine.ChangeActivation(gameObject, () =>
            {
                if (parentField != null) parentField.children.Remove(this);
                parentField = p;
                if (p != null) p.children.Add(this);
            });
            if (p != null && p.gameObject.isAsset) gameObject.MarkAsset(true);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                var ps = p == null ? Vector3.one : p.lossyScale;
                localScl = new Vector3(ps.x == 0 ? 0 : scl.x / ps.x, ps.y == 0 ? 0 : scl.y / ps.y, ps.z == 0 ? 0 : scl.z / ps.z);
            }
        }

        // "A/B/C" relative to this transform; inactive children are seen too.
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in t.children) if (c.name == part && Alive(c)) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public Transform FindChild(string path) { return Find(path); }

        // The path of an object matches "Name", "A/B" (ends with) or "/A/B" (from the root).
        internal static bool PathMatches(Transform t, string path)
        {
            bool fromRoot = path.StartsWith("/");
            var parts = path.Trim('/').Split('/');
            for (int i = parts.Length - 1; i >= 0; i--, t = t.parentField)
                if (t == null || t.name != parts[i]) return false;
            return !fromRoot || t == null;
        }
    }

    // A plain component here: the UI objects get one next to their Transform.
    public class RectTransform : Component
    {
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; }
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// Computed from sizeDelta and pivot alone; Unity's rect also adds the parent's size
        /// between the anchors, so the two agree only when both anchors coincide.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }
    }
}
