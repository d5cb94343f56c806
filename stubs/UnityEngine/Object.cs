// Stand-in for Unity's UnityEngine.Object (no engine here): names, fake null after Destroy, Instantiate as a deep clone, Destroy, Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        readonly int m_Id = ++s_NextId;
        string m_Name = "";
        internal bool destroyed;

        public string name { get { return GetName(); } set { SetName(value); } }

        internal virtual string GetName() => m_Name;
        internal virtual void SetName(string value) => m_Name = value ?? "";

        public int GetInstanceID() => m_Id;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        /// <summary>A destroyed object equals null, as in Unity.</summary>
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => m_Id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, true);

        /// <summary>
        /// Destroy acts at once here, just like DestroyImmediate. Unity's Destroy waits until after
        /// the current Update loop, so the object still exists for the rest of that frame.
        /// </summary>
        public static void Destroy(Object obj) => DestroyNow(obj);
        public static void DestroyImmediate(Object obj) => DestroyNow(obj);
        /// <summary>
        /// allowDestroyingAssets is ignored here. Unity refuses to destroy an asset through
        /// DestroyImmediate unless this argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => DestroyNow(obj);
        /// <summary>
        /// This does nothing here. In Unity, the target survives later scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        /// <summary>Searches active scene objects only, never assets.</summary>
        public static T FindObjectOfType<T>() where T : Object => EngineLoop.FindAll<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => EngineLoop.FindAll<T>().ToArray();

        /// <summary>Copies a GameObject tree (or a lone asset): serialized fields are copied, references into the tree point at the copies.</summary>
        static Object Clone(Object original, Transform parent, bool withParent)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                Serialization.CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var pairs = new List<(Component from, Component to)>();
            var root = GameObject.CloneTree(source, map, pairs);
            foreach (var (from, to) in pairs)
                Serialization.CopyFields(from, to, map);
            root.name = source.name + "(Clone)";
            if (withParent)
                root.transform.SetParent(parent, false);
            else
            {
                root.transform.localPosition = source.transform.position;
                root.transform.localEulerAngles = source.transform.eulerAngles;
            }
            EngineLoop.SyncTree(root);
            return (Object)map[original];
        }

        /// <summary>Destroys at once: OnDisable and OnDestroy run, the object leaves the scene and compares equal to null.</summary>
        static void DestroyNow(Object obj)
        {
            if (obj == null)
                return;
            switch (obj)
            {
                case Transform t:
                    Debug.LogError("Can't destroy Transform component of '" + t.name + "'. Destroy the game object instead.");
                    return;
                case Component c:
                    if (c is Behaviour behaviour)
                    {
                        EngineLoop.Disable(behaviour);
                        EngineLoop.Kill(behaviour);
                    }
                    c.gameObject.components.Remove(c);
                    c.destroyed = true;
                    return;
                case GameObject go:
                    if (go.dying)
                        return;
                    go.dying = true;
                    var tree = go.Tree(true);
                    var behaviours = tree.SelectMany(g => g.components).OfType<Behaviour>().ToArray();
                    foreach (var b in behaviours)
                        EngineLoop.Disable(b);
                    foreach (var b in behaviours)
                        EngineLoop.Kill(b);
                    go.transform.Detach();
                    foreach (var g in tree)
                    {
                        g.destroyed = true;
                        foreach (var c in g.components)
                            c.destroyed = true;
                    }
                    return;
                default:
                    obj.destroyed = true;
                    return;
            }
        }
    }
}
