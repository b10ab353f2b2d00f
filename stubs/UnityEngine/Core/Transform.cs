// Stand-in for Unity's engine: Transform, the hierarchy and local/world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parent_t;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 lp = Vector3.zero;
        internal Quaternion lr = Quaternion.identity;
        internal Vector3 ls = Vector3.one;

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => parent_t == null ? lp : parent_t.TransformPoint(lp);
            set => lp = parent_t == null ? value : parent_t.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parent_t == null ? lr : parent_t.rotation * lr;
            set => lr = parent_t == null ? value : Quaternion.Inverse(parent_t.rotation) * value;
        }

        /// <summary>
        /// Internal in this stub, while Unity's lossyScale is public.
        /// </summary>
        internal Vector3 lossyScale => parent_t == null ? ls : Vector3.Scale(parent_t.lossyScale, ls);

        public Vector3 forward => rotation * Vector3.forward;

        /// <summary>
        /// Internal here, while Unity's TransformPoint is public.
        /// </summary>
        internal Vector3 TransformPoint(Vector3 p)
        {
            for (Transform t = this; t != null; t = t.parent_t) p = t.lp + t.lr * Vector3.Scale(t.ls, p);
            return p;
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parent_t != null) p = parent_t.InverseTransformPoint(p);
            Vector3 d = Quaternion.Inverse(lr) * (p - lp);
            return new Vector3(div(d.x, ls.x), div(d.y, ls.y), div(d.z, ls.z));
        }

        static float div(float a, float b) => b == 0f ? 0f : a / b;

        // Moves along the transform's own axes.
        public void Translate(Vector3 translation) => position += rotation * translation;

        // ---- hierarchy
        public Transform parent { get => parent_t; set => SetParent(value, true); }
        public Transform root { get { Transform t = this; while (t.parent_t != null) t = t.parent_t; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parent_t)) return;
            for (Transform t = p; t != null; t = t.parent_t)
                if (ReferenceEquals(t, this)) { Debug.LogError("SetParent: a transform cannot be its own ancestor"); return; }
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            bool was_live = EngineLoop.is_live(game_object);
            SceneData scene = root.game_object.scene_data;
            if (parent_t != null) parent_t.children.Remove(this);
            parent_t = p;
            if (p != null) p.children.Add(this);
            else game_object.scene_data = scene;
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 s = p == null ? Vector3.one : p.lossyScale;
                ls = new Vector3(div(ws.x, s.x), div(ws.y, s.y), div(ws.z, s.z));
            }
            if (was_live != EngineLoop.is_live(game_object)) EngineLoop.refresh(game_object);
        }

        // Find by name or path ('/'), inactive children included; on a placeholder missing children are made.
        public Transform Find(string n) => find_path(n, true);

        internal Transform find_path(string path, bool make)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in t.children)
                    if (c.game_object.name == part) { next = c; break; }
                if (next == null)
                {
                    if (!make || !t.game_object.placeholder) return null;
                    var go = new GameObject(part, (SceneData)null) { placeholder = true };
                    go.transform.SetParent(t, false);
                    next = go.transform;
                }
                t = next;
            }
            return t;
        }
    }
}
