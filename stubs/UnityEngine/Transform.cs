// Stand-in for Unity's UnityEngine.Transform and RectTransform (no engine here): hierarchy and positions; of rotation only the parents' z turn is applied (to child positions), scale is stored, not applied.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [SerializeField] Vector3 m_LocalPosition;
        [SerializeField] Vector3 m_LocalEulerAngles;
        [SerializeField] Vector3 m_LocalScale = Vector3.one;
        Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }

        /// <summary>World position: the parent's world position plus localPosition turned by the parents' z rotation.</summary>
        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.position + TurnZ(m_LocalPosition, m_Parent.eulerAngles.z); }
            set { m_LocalPosition = m_Parent == null ? value : TurnZ(value - m_Parent.position, -m_Parent.eulerAngles.z); }
        }

        static Vector3 TurnZ(Vector3 v, float degrees)
        {
            float cos = Mathf.Cos(degrees * Mathf.Deg2Rad), sin = Mathf.Sin(degrees * Mathf.Deg2Rad);
            return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
        }

        public Vector3 localEulerAngles { get { return m_LocalEulerAngles; } set { m_LocalEulerAngles = value; } }

        public Vector3 eulerAngles
        {
            get { return m_Parent == null ? m_LocalEulerAngles : m_Parent.eulerAngles + m_LocalEulerAngles; }
            set { m_LocalEulerAngles = m_Parent == null ? value : value - m_Parent.eulerAngles; }
        }

        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

        public Transform parent { get { return m_Parent; } }

        public Transform root
        {
            get
            {
                var t = this;
                while (t.m_Parent != null)
                    t = t.m_Parent;
                return t;
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>A direct child by name; "a/b" descends.</summary>
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null)
                    return null;
            }
            return t;
        }

        public void SetParent(Transform p) => SetParent(p, true);

        /// <summary>worldPositionStays keeps the world position (Unity's default); false keeps the local values.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_Parent))
                return;
            for (var t = p; t != null; t = t.m_Parent)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("Can't parent " + name + " under its own child " + p.name + ".");
                    return;
                }
            }
            var world = position;
            var worldEuler = eulerAngles;
            Reparent(p);
            if (worldPositionStays)
            {
                position = world;
                eulerAngles = worldEuler;
            }
            EngineLoop.SyncTree(gameObject);
        }

        /// <summary>Moves in the hierarchy without touching values or sending messages.</summary>
        internal void Reparent(Transform p)
        {
            Siblings.Remove(this);
            m_Parent = p;
            Siblings.Add(this);
        }

        internal void Detach()
        {
            Siblings.Remove(this);
            m_Parent = null;
        }

        /// <summary>Hands place, values and children to a replacement transform (Transform to RectTransform).</summary>
        internal void MoveTo(Transform to)
        {
            var siblings = Siblings;
            siblings[siblings.IndexOf(this)] = to;
            to.m_Parent = m_Parent;
            to.m_LocalPosition = m_LocalPosition;
            to.m_LocalEulerAngles = m_LocalEulerAngles;
            to.m_LocalScale = m_LocalScale;
            to.children.AddRange(children);
            foreach (var c in children)
                c.m_Parent = to;
            children.Clear();
        }

        List<Transform> Siblings => m_Parent != null ? m_Parent.children : EngineLoop.Roots;

        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public void SetSiblingIndex(int index)
        {
            var siblings = Siblings;
            siblings.Remove(this);
            siblings.Insert(Mathf.Clamp(index, 0, siblings.Count), this);
        }

        /// <summary>Offsets only: rotation and scale are not applied.</summary>
        public Vector3 TransformPoint(Vector3 localPoint) => position + localPoint;
        public Vector3 InverseTransformPoint(Vector3 worldPoint) => worldPoint - position;

        /// <summary>Enumerates a copy of the children, so the loop body may reparent or destroy them.</summary>
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    public sealed class RectTransform : Transform
    {
        [SerializeField] Vector2 m_SizeDelta = new Vector2(100, 100);

        internal RectTransform() { }

        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }

        /// <summary>Maps to localPosition x and y (anchors are not modelled).</summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
