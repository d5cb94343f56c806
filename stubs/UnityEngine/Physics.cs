// Stand-in for Unity's UnityEngine colliders (no engine here): BoxCollider boxes and the OnTriggerEnter pass run by EngineLoop.Frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_IsTrigger;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public sealed class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] Vector3 m_Size = Vector3.one;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }

        /// <summary>World box: transform position plus center, of the given size (scale and rotation not applied).</summary>
        public override Bounds bounds => new Bounds(transform.position + m_Center, m_Size);
    }

    /// <summary>Sends OnTriggerEnter(Collider other) to both objects when two enabled boxes start to overlap.</summary>
    static class Triggers
    {
        static HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

        internal static void Check()
        {
            // Only enabled BoxColliders take part, and neither isTrigger nor a Rigidbody is
            // checked. In Unity, OnTriggerEnter needs at least one trigger collider and a
            // Rigidbody in the pair.
            var boxes = EngineLoop.FindAll<BoxCollider>().Where(c => c.enabled)
                .Select(c => (collider: c, box: c.bounds)).OrderBy(x => x.box.min.x).ToArray();
            var touching = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider, Collider)>();
            for (int i = 0; i < boxes.Length; i++)
            {
                for (int j = i + 1; j < boxes.Length && boxes[j].box.min.x <= boxes[i].box.max.x; j++)
                {
                    Collider a = boxes[i].collider, b = boxes[j].collider;
                    if (a.gameObject == b.gameObject || !boxes[i].box.Intersects(boxes[j].box))
                        continue;
                    var pair = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
                    touching.Add(pair);
                    if (!s_Touching.Contains(pair))
                        entered.Add(pair);
                }
            }
            s_Touching = touching;
            foreach (var (a, b) in entered)
            {
                Enter(a, b);
                Enter(b, a);
            }
        }

        /// <summary>Like Unity, disabled scripts get trigger messages too.</summary>
        static void Enter(Collider self, Collider other)
        {
            if (self == null || other == null)
                return;
            foreach (var script in self.gameObject.GetComponents<MonoBehaviour>())
            {
                if (script.awoken)
                    EngineLoop.Message(script, "OnTriggerEnter", other);
            }
        }
    }
}
