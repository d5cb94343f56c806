// Stand-in for Unity's UnityEngine.Component, Behaviour, MonoBehaviour, ScriptableObject and coroutines (no engine here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.transform;
        /// <summary>
        /// Only a getter is given here, unlike Unity, where Component.tag can also be set.
        /// </summary>
        public string tag { get { return m_GameObject.tag; } }

        internal override string GetName() => m_GameObject != null ? m_GameObject.name : base.GetName();
        internal override void SetName(string value)
        {
            if (m_GameObject != null)
                m_GameObject.name = value;
            else
                base.SetName(value);
        }

        public bool CompareTag(string tag) => m_GameObject.tag == tag;
        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        internal bool awoken, live;

        /// <summary>Setting it sends OnEnable/OnDisable when the object is active; a disabled behaviour gets no Update.</summary>
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                EngineLoop.Sync(this);
            }
        }

        public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;

        /// <summary>Called when the behaviour starts or stops being enabled on an active scene object.</summary>
        internal virtual void OnLiveChanged(bool on) { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal readonly List<Coroutine> routines = new List<Coroutine>();

        internal override void OnLiveChanged(bool on) => EngineLoop.Message(this, on ? "OnEnable" : "OnDisable");

        /// <summary>Runs the routine to its first yield now; EngineLoop.Frame resumes it.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(routine);
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                c.done = true;
                return c;
            }
            routines.Add(c);
            c.Advance();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                routine.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in routines)
                c.done = true;
            routines.Clear();
        }

        internal void StepCoroutines()
        {
            foreach (var c in routines.ToArray())
                c.Step();
            routines.RemoveAll(c => c.done);
        }

        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only this Type overload exists in this stub. Unity also has CreateInstance&lt;T&gt;()
        /// and an overload that takes a class name as a string.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// A running routine: null waits a frame, WaitForSeconds waits on scaled time (timed per yield,
    /// so one instance can be shared), a nested IEnumerator runs to its end first.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool done;
        float m_ResumeAt;
        int m_Frame;

        internal Coroutine(IEnumerator routine) { m_Stack.Push(routine); }

        internal void Step()
        {
            if (done || m_Frame == Time.frameCount || Time.time < m_ResumeAt)
                return;
            Advance();
        }

        internal void Advance()
        {
            m_Frame = Time.frameCount;
            m_ResumeAt = 0;
            try
            {
                while (m_Stack.Count > 0 && !done)
                {
                    var top = m_Stack.Peek();
                    if (!top.MoveNext())
                    {
                        m_Stack.Pop();
                        continue;
                    }
                    switch (top.Current)
                    {
                        case IEnumerator nested:
                            m_Stack.Push(nested);
                            continue;
                        case WaitForSeconds wait:
                            m_ResumeAt = Time.time + wait.seconds;
                            return;
                        // Any other yielded value waits one frame here, including a Coroutine
                        // returned by StartCoroutine. Unity instead waits until a yielded
                        // Coroutine has finished.
                        default:
                            return;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            done = true;
        }
    }
}
