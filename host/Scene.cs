using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SYLELIX;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// Does Unity's part: builds what the scene and the prefab files would hold, runs the editor
    /// pass over them (Application.isPlaying false) and enters play.
    /// </summary>
    public static partial class Scene
    {
        /// <summary>One frame step, in seconds.</summary>
        public const float Step = 1f / 60f;

        /// <summary>What the last editor pass made: section lists, sprites, pools and assets.</summary>
        public static string EditorReport { get; private set; }

        /// <summary>The prefab assets, in the order the editor pass visits them.</summary>
        static readonly List<GameObject> prefabs = new List<GameObject>();

        /// <summary>
        /// Builds the scene and prefabs, runs the editor pass, enters play and runs the first two
        /// frames (the scene wakes in the first; UILoader restores the views' states in them).
        /// PlayerPrefs live in saveFolder. Calling it again replaces the scene: a restart.
        /// </summary>
        public static App Build(string saveFolder)
        {
            // Like loading a scene anew: what the last one left goes, and the game starts afresh.
            foreach (var old in EngineLoop.SceneRoots.ToList())
                Object.DestroyImmediate(old);
            Time.timeScale = 1;
            Application.quitRequested = false;
            PlayerPrefs.Folder = saveFolder;
            Application.isPlaying = false;
            prefabs.Clear();
            BuildPrefabs();
            var root = BuildScene();
            EditorPass(root);
            ReloadDomain();
            Application.isPlaying = true;
            EngineLoop.Frame(Step);
            EngineLoop.Frame(Step);
            return App.Instance;
        }

        /// <summary>
        /// What the Unity editor does before play: the designer's buttons that fill the assets, then
        /// gizmo repaints over the scene and the prefabs until every calibration has settled.
        /// </summary>
        static void EditorPass(GameObject scene)
        {
            SingletonSO<BRShopConfig>.Instance.DefaultSetup();
            SingletonSO<BRGiftConfig>.Instance.Import();
            SingletonSO<BRCostumeConfig>.Instance.DefaultSetup();
            SingletonSO<BRStageConfig>.Instance.DefaultSetup();
            SingletonSO<BRConfig>.Instance.CalibrateSprites();

            var manager = scene.GetComponentInChildren<BR_ObstacleManager>(true);
            var sections = prefabs.Select(p => p.GetComponent<BR_FieldSection>()).Where(s => s != null).ToList();

            // The manager's first repaint lists the obstacle prefabs and sprites; the sections'
            // inspector buttons tidy them; two prefab repaints fill the groups and calibrate what
            // they spawned; with its processing box ticked again, the manager sorts the finished
            // sections.
            EngineLoop.Send(scene, "OnDrawGizmos");
            foreach (var section in sections)
            {
                section.FIX_NAME();
                section.FIX_CENTERING();
                section.RESPAWN_GROUPS();
                section.RESPAWN_SOLO_UNITS();
                section.FIX_SORTING();
                section.SAVE_PREFAB();
            }
            for (int i = 0; i < 2; i++)
                foreach (var prefab in prefabs.OrderBy(p => p.GetComponent<BR_FieldSection>() == null))
                    EngineLoop.Send(prefab, "OnDrawGizmos");
            Set(manager, "EnableProcessing", true);
            EngineLoop.Send(scene, "OnDrawGizmos");

            var animations = scene.GetComponentInChildren<BR_AnimationManager>(true);
            var consumables = scene.GetComponentInChildren<BR_ConsumableManager>(true);
            EditorReport = string.Join("\n",
                "Editor pass:",
                "  " + manager.sectionPrefabs.Count + " sections: " + string.Join(", ", manager.sectionsByMechanic.Where(d => d.Sections.Count > 0).Select(d => d.Name))
                    + "; with snacks " + manager.sectionsByFood.Count(o => o.foodCount > 0) + ", with coins " + manager.sectionsByCoin.Count(o => o.coinCount > 0),
                "  obstacle sprites: " + string.Join(", ", manager.obstacleSprites.Select(d => d.Color + " " + d.Sprites.Length))
                    + "; animations: " + string.Join(", ", animations.prefabs.Select(o => o.Prefab.name))
                    + "; consumables: " + string.Join(", ", consumables.food_prefabs.Select(o => o.name).Concat(consumables.currency_prefabs.Select(o => o.name))),
                "  assets: " + SingletonSO<BRShopConfig>.Instance.shopItems.Count + " coin packs, " + SingletonSO<BRGiftConfig>.Instance.giftItems.Count + " gifts, "
                    + SingletonSO<BRCostumeConfig>.Instance.costumeItems.Count + " costumes, " + SingletonSO<BRConfig>.Instance.trophySprites.Count + " trophy sprites, stages: "
                    + string.Join(" ", SingletonSO<BRStageConfig>.Instance.StageConfigs.Select(c => c.Mechanic)));

            // Anything the editor code put into the scene by itself is not part of the saved scene.
            foreach (var stray in EngineLoop.SceneRoots.Where(o => o != scene).ToList())
            {
                Debug.LogWarning("[Host] edit-mode leftover removed: " + stray.name);
                Object.DestroyImmediate(stray);
            }
        }

        /// <summary>
        /// Entering play reloads the scripts, so static singleton state from edit mode is gone.
        /// </summary>
        static void ReloadDomain()
        {
            foreach (var type in typeof(App).Assembly.GetTypes())
                for (var t = type.BaseType; t != null; t = t.BaseType)
                    if (t.IsGenericType && !t.ContainsGenericParameters &&
                        (t.GetGenericTypeDefinition() == typeof(SingletonMono<>) || t.GetGenericTypeDefinition() == typeof(Singleton<>)))
                    {
                        SetStatic(t, "_instance", null);
                        SetStatic(t, "hasBeenInit", false);
                    }
        }

        #region Helpers

        /// <summary>
        /// A new object under parent with the given components, at x, y; under a RectTransform (or
        /// with a Canvas) it gets a RectTransform.
        /// </summary>
        static GameObject Obj(string name, GameObject parent, float x, float y, params Type[] components)
        {
            var ui = parent.transform is RectTransform || components.Contains(typeof(Canvas));
            var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            foreach (var c in components) go.AddComponent(c);
            return go;
        }

        static GameObject Obj(string name, GameObject parent, params Type[] components)
        {
            return Obj(name, parent, 0, 0, components);
        }

        /// <summary>A prefab asset's root: out of the scene, never sent messages.</summary>
        static GameObject Asset(string name, bool ui = false)
        {
            var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            EngineLoop.MakeAsset(go);
            return go;
        }

        /// <summary>A prefab asset registered under its Resources path (the last part is its name).</summary>
        static GameObject Prefab(string path)
        {
            var go = Asset(path.Substring(path.LastIndexOf('/') + 1));
            Resources.Register(path, go);
            prefabs.Add(go);
            return go;
        }

        /// <summary>Adds T and sets its fields from name/value pairs.</summary>
        static T Add<T>(GameObject go, params object[] fields) where T : Component
        {
            var c = go.AddComponent<T>();
            Fields(c, fields);
            return c;
        }

        /// <summary>Sets fields of c from name/value pairs.</summary>
        static void Fields(Component c, params object[] fields)
        {
            for (int i = 0; i < fields.Length; i += 2)
                Set(c, (string)fields[i], fields[i + 1]);
        }

        /// <summary>
        /// Sets a field (public or [SerializeField] private, declared anywhere up the hierarchy), as
        /// the inspector would; arrays and lists convert into each other.
        /// </summary>
        public static void Set(object target, string name, object value)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, flags);
                if (f != null) { f.SetValue(target, Convert(value, f.FieldType)); return; }
            }
            throw new MissingMemberException(target.GetType().Name, name);
        }

        static void SetStatic(Type type, string name, object value)
        {
            var f = type.GetField(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null) f.SetValue(null, value);
        }

        static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value) || !(value is System.Collections.IEnumerable items) || value is string)
                return value;
            var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            var list = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
            foreach (var item in items) list.Add(item);
            if (!type.IsArray) return list;
            var array = Array.CreateInstance(element, list.Count);
            list.CopyTo(array, 0);
            return array;
        }

        static Sprite Spr(string path)
        {
            return Resources.Load<Sprite>(path);
        }

        static Text Txt(string name, GameObject parent, string text = "")
        {
            var t = Obj(name, parent, typeof(Text)).GetComponent<Text>();
            t.text = text;
            return t;
        }

        static Image Img(string name, GameObject parent, Sprite sprite = null)
        {
            var i = Obj(name, parent, typeof(Image)).GetComponent<Image>();
            i.sprite = sprite;
            return i;
        }

        /// <summary>A button (with a label when given) whose onClick runs action.</summary>
        static Button Btn(string name, GameObject parent, Action action, string label = null)
        {
            var go = Obj(name, parent, typeof(Image), typeof(Button));
            if (label != null) Txt("Label", go, label);
            var b = go.GetComponent<Button>();
            if (action != null) b.onClick.AddListener(() => action());
            return b;
        }

        /// <summary>
        /// One button per "Method" or "Method:LABEL", named after a public method of target and wired
        /// to it, as a scene's persistent onClick call names its method.
        /// </summary>
        static void Buttons(GameObject parent, Component target, params string[] methods)
        {
            foreach (var entry in methods)
            {
                var parts = entry.Split(':');
                Btn(parts[0], parent, (Action)Delegate.CreateDelegate(typeof(Action), target, parts[0]), parts.Length > 1 ? parts[1] : null);
            }
        }

        static SpriteRenderer Sprite(GameObject go, Sprite sprite)
        {
            var sr = go.AddComponent<SpriteRenderer>();
            sr.sprite = sprite;
            return sr;
        }

        static BoxCollider Box(GameObject go, Vector3 size)
        {
            var c = go.AddComponent<BoxCollider>();
            c.isTrigger = true;
            c.size = size;
            return c;
        }

        #endregion
    }
}
