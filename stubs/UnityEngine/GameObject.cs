// Stand-in for Unity's UnityEngine.GameObject (no engine here): components, activation with lifecycle messages, tags.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        Transform m_Transform;
        bool m_ActiveSelf = true;
        internal bool assetRoot, dying;

        public GameObject(string name) : this(name, Type.EmptyTypes) { }

        /// <summary>typeof(RectTransform) among the types makes the transform a RectTransform.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Attach(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
            EngineLoop.Roots.Add(m_Transform);
            foreach (var type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type))
                    AddComponent(type);
            }
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag in this stub, while Unity throws when a tag that is not
        /// defined in the project is assigned.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => m_ActiveSelf && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy);

        /// <summary>Part of a tree marked by EngineLoop.MakeAsset: not in the scene, never sent messages.</summary>
        internal bool IsAsset
        {
            get
            {
                for (var t = m_Transform; t != null; t = t.parent)
                {
                    if (t.gameObject.assetRoot)
                        return true;
                }
                return false;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || destroyed)
                return;
            m_ActiveSelf = value;
            EngineLoop.SyncTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>On an active scene object Awake and OnEnable run before this returns.</summary>
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && !(m_Transform is RectTransform))
            {
                var rect = new RectTransform();
                m_Transform.MoveTo(rect);
                components[0] = rect;
                rect.m_GameObject = this;
                m_Transform.destroyed = true;
                m_Transform = rect;
                return rect;
            }
            if (typeof(Transform).IsAssignableFrom(type))
                return null;
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is Behaviour b)
                EngineLoop.Sync(b);
            return c;
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            components.Add(c);
            if (c is Transform t)
                m_Transform = t;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
            {
                if (c is T t && !c.destroyed)
                    return t;
            }
            return default;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);

        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            foreach (var go in Tree(includeInactive))
            {
                var c = go.GetComponent<T>();
                if (c != null)
                    return c;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(go => go.components).Where(c => !c.destroyed).OfType<T>().ToArray();

        public T GetComponentInParent<T>()
        {
            for (var t = m_Transform; t != null; t = t.parent)
            {
                var c = t.gameObject.activeInHierarchy ? t.gameObject.GetComponent<T>() : default;
                if (c != null)
                    return c;
            }
            return default;
        }

        /// <summary>This object and its descendants, depth first; inactive branches are left out unless asked for.</summary>
        internal List<GameObject> Tree(bool includeInactive)
        {
            var list = new List<GameObject>();
            if (includeInactive || activeInHierarchy)
                AddTree(list, includeInactive);
            return list;
        }

        void AddTree(List<GameObject> list, bool includeInactive)
        {
            list.Add(this);
            foreach (var child in m_Transform.children)
            {
                if (includeInactive || child.gameObject.m_ActiveSelf)
                    child.gameObject.AddTree(list, includeInactive);
            }
        }

        /// <summary>New objects and components for the tree (no messages yet); fields are copied by the caller.</summary>
        internal static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(source.name, source.m_Transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.m_ActiveSelf = source.m_ActiveSelf;
            copy.tag = source.tag;
            map[source] = copy;
            foreach (var c in source.components.Where(c => !c.destroyed))
            {
                var to = c is Transform ? copy.m_Transform : (Component)Activator.CreateInstance(c.GetType(), true);
                if (!(c is Transform))
                    copy.Attach(to);
                map[c] = to;
                pairs.Add((c, to));
            }
            foreach (var child in source.m_Transform.children)
                CloneTree(child.gameObject, map, pairs).m_Transform.Reparent(copy.m_Transform);
            return copy;
        }
    }
}
