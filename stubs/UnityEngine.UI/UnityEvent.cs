// Stand-in for UnityEngine.Events (UnityEvent, UnityAction): runtime listeners only, nothing serialized.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            m_Calls.Add(call);
        }

        /// <summary>Calls the listeners present when invoked, in the order they were added.</summary>
        public void Invoke()
        {
            foreach (var call in m_Calls.ToArray())
                call();
        }
    }
}
