// Stand-in for Unity's Transform and RectTransform: the hierarchy (parent, children, sibling order)
// and the local/world position, rotation and scale, kept as state; nothing is laid out or drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps each transform's parent, ordered child list and local position, rotation and scale,
    /// and works out world values from the parent chain on every read; a change of parent can keep
    /// the world pose and tells the engine when the object's active state in the hierarchy flips.
    /// </summary>
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component
    {
        internal Transform mParent;
        internal readonly List<Transform> mChildren = new List<Transform>();
        [SerializeField] Vector3 m_LocalPosition = Vector3.zero;
        [SerializeField] Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] Vector3 m_LocalScale = Vector3.one;

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

        public Vector3 lossyScale { get { return mParent == null ? m_LocalScale : Vector3.Scale(mParent.lossyScale, m_LocalScale); } }
        public Quaternion rotation
        {
            get { return mParent == null ? m_LocalRotation : mParent.rotation * m_LocalRotation; }
            set { m_LocalRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }
        public Vector3 position
        {
            get { return mParent == null ? m_LocalPosition : mParent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
        }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale;
            var v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x != 0 ? v.x / s.x : 0, s.y != 0 ? v.y / s.y : 0, s.z != 0 ? v.z / s.z : 0);
        }
        public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position); }
        public void Translate(float x, float y, float z, Space relativeTo = Space.Self)
        {
            var v = new Vector3(x, y, z);
            position += relativeTo == Space.Self ? rotation * v : v;
        }

        public Transform parent { get { return mParent; } set { SetParent(value, true); } }
        public int childCount { get { return mChildren.Count; } }
        public Transform GetChild(int index) { return mChildren[index]; }
        public void SetSiblingIndex(int index)
        {
            // A transform with no parent is left where it is in this stub, whereas Unity also
            // reorders root transforms among the scene's roots.
            if (mParent == null) return;
            mParent.mChildren.Remove(this);
            mParent.mChildren.Insert(System.Math.Max(0, System.Math.Min(index, mParent.mChildren.Count)), this);
        }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        /// <summary>A child by name, or a path of names separated by '/'.</summary>
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.mChildren)
                    if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == this || mParent == p) return;
            bool before = mGameObject.activeInHierarchy;
            Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
            if (mParent != null) mParent.mChildren.Remove(this);
            mParent = p;
            if (p != null) p.mChildren.Add(this);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                var ps = p == null ? Vector3.one : p.lossyScale;
                m_LocalScale = new Vector3(ps.x != 0 ? scale.x / ps.x : 0, ps.y != 0 ? scale.y / ps.y : 0, ps.z != 0 ? scale.z / ps.z : 0);
            }
            bool after = mGameObject.activeInHierarchy;
            if (before != after) Engine.HierarchyActiveChanged(this, after);
        }

        /// <summary>Puts another transform in this one's place (a RectTransform replacing a Transform).</summary>
        internal void ReplaceWith(Transform other)
        {
            var go = mGameObject;
            other.mGameObject = go;
            go.mComponents[go.mComponents.IndexOf(this)] = other;
            go.mTransform = other;
            other.m_LocalPosition = m_LocalPosition; other.m_LocalRotation = m_LocalRotation; other.m_LocalScale = m_LocalScale;
            if (mParent != null) mParent.mChildren[mParent.mChildren.IndexOf(this)] = other;
            other.mParent = mParent;
            foreach (var c in mChildren) { c.mParent = other; other.mChildren.Add(c); }
            mChildren.Clear();
            mDestroyed = true;
        }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }
        public Vector2 size { get { return new Vector2(width, height); } }
    }

    public sealed class RectTransform : Transform
    {
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }
        [SerializeField] Vector2 m_AnchoredPosition = Vector2.zero;
        [SerializeField] Vector2 m_SizeDelta = new Vector2(100, 100);
        [SerializeField] Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition { get { return m_AnchoredPosition; } set { m_AnchoredPosition = value; localPosition = new Vector3(value.x, value.y, localPosition.z); } }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
        public Rect rect { get { return new Rect(-m_Pivot.x * m_SizeDelta.x, -m_Pivot.y * m_SizeDelta.y, m_SizeDelta.x, m_SizeDelta.y); } }

        /// <summary>Places the rect at an inset from one edge of its parent, with the given size along that axis.</summary>
        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            bool horizontal = edge == Edge.Left || edge == Edge.Right;
            var p = mParent as RectTransform;
            float parentSize = p == null ? 0 : horizontal ? p.m_SizeDelta.x : p.m_SizeDelta.y;
            float piv = horizontal ? m_Pivot.x : m_Pivot.y;
            bool far = edge == Edge.Right || edge == Edge.Top;
            float from = far ? parentSize - inset - size : inset;
            // In this stub the position is measured from the parent's centre and no anchors are
            // set, whereas Unity moves both anchors to the chosen edge; for example, a parent 200
            // wide with edge Left, inset 10, size 50 and pivot 0.5 gives 10 + 25 - 100 = -65.
            float pos = from + piv * size - parentSize / 2;
            if (horizontal) { m_SizeDelta.x = size; anchoredPosition = new Vector2(pos, m_AnchoredPosition.y); }
            else { m_SizeDelta.y = size; anchoredPosition = new Vector2(m_AnchoredPosition.x, pos); }
        }
    }
}
