// Stand-in for Unity's UnityEngine player loop (no engine here): lifecycle messages by name, frames, coroutines, tweens, audio time, triggers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>What the Unity player does between the scripts; the host drives it.</summary>
    public static class EngineLoop
    {
        /// <summary>Root transforms in sibling order, scene objects and assets alike.</summary>
        internal static readonly List<Transform> Roots = new List<Transform>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<Type, bool> s_EditMode = new Dictionary<Type, bool>();
        /// <summary>Messages invoked so far; when it moves, scripts ran and may have changed the scene.</summary>
        static int s_Sent;

        /// <summary>Live scene root objects (assets left out).</summary>
        public static IEnumerable<GameObject> SceneRoots => Roots.Select(t => t.gameObject).Where(g => !g.assetRoot && !g.destroyed).ToArray();

        /// <summary>
        /// One frame: pending Awake/OnEnable, Start, Update, coroutines, DOTween, audio time, LateUpdate,
        /// trigger checks; then this frame's input is cleared.
        /// </summary>
        public static void Frame(float dt = 1f / 60f)
        {
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            // Objects switched on (or off) by an Awake or OnEnable in this pass were synced as it happened;
            // the list is taken again so they start this frame. No message sent, nothing can have changed.
            var all = Behaviours();
            int sent = s_Sent;
            foreach (var b in all)
                Sync(b);
            if (s_Sent != sent)
                all = Behaviours();
            var scripts = all.OfType<MonoBehaviour>().ToArray();
            foreach (var b in scripts)
            {
                if (b.live && !b.started)
                {
                    b.started = true;
                    Message(b, "Start");
                }
            }
            foreach (var b in scripts)
            {
                if (b.live && b.started)
                    Message(b, "Update");
            }
            foreach (var b in scripts)
                b.StepCoroutines();
            DG.Tweening.DOTween.Tick(Time.deltaTime);
            foreach (var source in all.OfType<AudioSource>())
            {
                if (source.live)
                    source.Advance(dt);
            }
            foreach (var b in scripts)
            {
                if (b.live && b.started)
                    Message(b, "LateUpdate");
            }
            Triggers.Check();
            Input.EndFrame();
        }

        static Behaviour[] Behaviours() => FindAll<Behaviour>().ToArray();

        /// <summary>Calls a parameterless message on every script in the tree, inactive ones and assets included (the editor's OnDrawGizmos pass).</summary>
        public static void Send(GameObject root, string message)
        {
            foreach (var b in root.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (!b.destroyed)
                    Message(b, message);
            }
        }

        /// <summary>Makes the tree a prefab asset: out of the scene, no messages; Instantiate gives scene copies.</summary>
        public static void MakeAsset(GameObject root)
        {
            root.assetRoot = true;
            SyncTree(root);
        }

        /// <summary>Active scene objects (when T is GameObject) or their components of type T, depth first.</summary>
        internal static IEnumerable<T> FindAll<T>()
        {
            foreach (var go in SceneRoots.SelectMany(g => g.Tree(false)))
            {
                if (go is T g)
                    yield return g;
                var components = go.components;
                for (int i = 0; i < components.Count; i++)
                {
                    if (components[i] is T t && !components[i].destroyed)
                        yield return t;
                }
            }
        }

        internal static void SyncTree(GameObject go)
        {
            foreach (var b in go.GetComponentsInChildren<Behaviour>(true))
                Sync(b);
        }

        /// <summary>
        /// Brings a behaviour in line with its object: Awake on the first activation, then OnEnable/OnDisable
        /// as it becomes (in)active. While Application.isPlaying is false only [ExecuteInEditMode] scripts
        /// change; the next Frame catches the rest up, as entering play mode does.
        /// </summary>
        internal static void Sync(Behaviour b)
        {
            if (b.destroyed || !Runs(b.GetType()))
                return;
            var go = b.gameObject;
            bool active = go.activeInHierarchy && !go.IsAsset;
            if (active && !b.awoken)
            {
                b.awoken = true;
                if (b is MonoBehaviour awake)
                    Message(awake, "Awake");
                if (b.destroyed)
                    return;
                active = go.activeInHierarchy && !go.IsAsset;
            }
            bool on = active && b.enabled;
            if (on != b.live)
            {
                b.live = on;
                b.OnLiveChanged(on);
            }
            if (!go.activeInHierarchy && b is MonoBehaviour script)
                script.StopAllCoroutines();
        }

        internal static void Disable(Behaviour b)
        {
            if (b.live)
            {
                b.live = false;
                b.OnLiveChanged(false);
            }
        }

        internal static void Kill(Behaviour b)
        {
            if (b is MonoBehaviour script)
            {
                script.StopAllCoroutines();
                if (script.awoken)
                    Message(script, "OnDestroy");
            }
            b.awoken = false;
        }

        static bool Runs(Type type)
        {
            if (Application.isPlaying)
                return true;
            if (!s_EditMode.TryGetValue(type, out var runs))
                s_EditMode[type] = runs = type.IsDefined(typeof(ExecuteInEditMode), true);
            return runs;
        }

        /// <summary>Invokes a message by name: private or inherited, the most-derived declaration; exceptions are logged.</summary>
        internal static void Message(MonoBehaviour b, string name, object arg = null)
        {
            var type = b.GetType();
            if (!s_Methods.TryGetValue((type, name), out var method))
            {
                int count = arg == null ? 0 : 1;
                for (var t = type; t != typeof(Component) && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == count);
                }
                s_Methods[(type, name)] = method;
            }
            if (method == null)
                return;
            s_Sent++;
            try
            {
                if (method.Invoke(b, arg == null ? null : new[] { arg }) is System.Collections.IEnumerator routine)
                    b.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }
}
