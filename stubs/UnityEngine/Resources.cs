// Stand-in for Unity's UnityEngine.Resources and TextAsset (no engine here): registered prefabs plus the files under <app>/Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string m_Text;

        public TextAsset(string text) { m_Text = text ?? ""; }

        public string text => m_Text;
    }

    /// <summary>
    /// Paths are case-insensitive and have no extension. Files: X.asset (ScriptableObject as JSON with
    /// "m_Script"), X.png (Sprite), X.wav (AudioClip), X.skel.txt (Spine skin names), X.csv/.txt/.json (TextAsset).
    /// Each file is loaded once; later loads return the same object.
    /// </summary>
    public static class Resources
    {
        static readonly string[] s_Kinds = { ".asset", ".png", ".wav", ".skel.txt", ".csv", ".txt", ".json" };
        static readonly Dictionary<string, Object> s_Registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
        static Dictionary<string, List<string>> s_Files;

        /// <summary>Host-facing: makes an asset loadable under a path; a GameObject becomes a prefab asset.</summary>
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go && !go.IsAsset)
                EngineLoop.MakeAsset(go);
            s_Registered[Normal(path)] = asset;
        }

        public static Object Load(string path) => Candidates(path).FirstOrDefault();
        public static T Load<T>(string path) where T : Object => (T)LoadAs(path, typeof(T));

        /// <summary>Everything under the folder (subfolders too) that is or has a T, in path order.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var folder = Normal(path);
            bool Under(string p) => folder.Length == 0 || p.Equals(folder, StringComparison.OrdinalIgnoreCase) || p.StartsWith(folder + "/", StringComparison.OrdinalIgnoreCase);
            return s_Registered.Keys.Concat(Files.Keys).Where(Under).Distinct(StringComparer.OrdinalIgnoreCase)
                .OrderBy(p => p, StringComparer.OrdinalIgnoreCase)
                .SelectMany(p => Candidates(p).Select(o => (T)As(o, typeof(T))).Where(o => o != null)).Distinct().ToArray();
        }

        internal static Object LoadAs(string path, Type type) => Candidates(path).Select(o => As(o, type)).FirstOrDefault(o => o != null);

        static Object As(Object o, Type type)
        {
            if (type.IsInstanceOfType(o))
                return o;
            return o is GameObject go && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
        }

        static string Normal(string path) => (path ?? "").Replace('\\', '/').Trim('/');

        static IEnumerable<Object> Candidates(string path)
        {
            path = Normal(path);
            if (s_Registered.TryGetValue(path, out var registered) && registered != null)
                yield return registered;
            if (Files.TryGetValue(path.ToLowerInvariant(), out var files))
            {
                foreach (var file in files)
                {
                    var o = LoadFile(file);
                    if (o != null)
                        yield return o;
                }
            }
        }

        /// <summary>Resource path (lower case) to its files, in s_Kinds order.</summary>
        static Dictionary<string, List<string>> Files
        {
            get
            {
                if (s_Files != null)
                    return s_Files;
                s_Files = new Dictionary<string, List<string>>();
                var root = Path.Combine(AppContext.BaseDirectory, "Resources");
                if (!Directory.Exists(root))
                    return s_Files;
                var found = Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories)
                    .Select(f => (file: f, kind: Array.FindIndex(s_Kinds, k => f.EndsWith(k, StringComparison.OrdinalIgnoreCase))))
                    .Where(x => x.kind >= 0).OrderBy(x => x.kind);
                foreach (var (file, kind) in found)
                {
                    var rel = Path.GetRelativePath(root, file).Replace('\\', '/');
                    var key = rel.Substring(0, rel.Length - s_Kinds[kind].Length).ToLowerInvariant();
                    if (!s_Files.TryGetValue(key, out var list))
                        s_Files[key] = list = new List<string>();
                    list.Add(file);
                }
                return s_Files;
            }
        }

        static Object LoadFile(string file)
        {
            if (s_Loaded.TryGetValue(file, out var loaded))
                return loaded;
            var lower = file.ToLowerInvariant();
            var name = Path.GetFileName(file);
            name = name.Substring(0, name.Length - s_Kinds.First(k => lower.EndsWith(k)).Length);
            Object o;
            if (lower.EndsWith(".asset"))
            {
                // Here an .asset file is JSON that JsonUtility.FromJsonOverwrite reads, and its
                // m_Script holds a type name. Unity's own .asset files are serialized YAML that
                // refer to their script by GUID.
                var json = File.ReadAllText(file);
                var script = (string)JObject.Parse(json)["m_Script"];
                var type = FindType(script);
                if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type))
                {
                    Debug.LogError("Resources: no ScriptableObject class '" + script + "' for " + file);
                    return s_Loaded[file] = null;
                }
                o = ScriptableObject.CreateInstance(type);
                o.name = name;
                s_Loaded[file] = o; // before reading, so assets may refer to each other
                JsonUtility.FromJsonOverwrite(json, o);
                return o;
            }
            if (lower.EndsWith(".png"))
            {
                var head = new byte[24];
                using (var s = File.OpenRead(file))
                    s.ReadExactly(head, 0, 24);
                // Only the width and height from the PNG header are read, and no pixels. The
                // sprite then counts one world unit per pixel, where Unity's default sprite import
                // uses 100 pixels per unit.
                o = new Sprite(name, new Vector2(BigEndian(head, 16), BigEndian(head, 20)));
            }
            else if (lower.EndsWith(".wav"))
                o = new AudioClip(name, WavLength(file));
            else if (lower.EndsWith(".skel.txt"))
            {
                var type = FindType("Spine.Unity.SkeletonDataAsset");
                o = ScriptableObject.CreateInstance(type);
                o.name = name;
                var skins = File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
                type.GetField("skinNames").SetValue(o, skins);
            }
            else
                o = new TextAsset(File.ReadAllText(file)) { name = name };
            return s_Loaded[file] = o;
        }

        static int BigEndian(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];

        /// <summary>Seconds of sound: the data chunk's size over the fmt chunk's byte rate.</summary>
        static float WavLength(string file)
        {
            using (var r = new BinaryReader(File.OpenRead(file)))
            {
                r.BaseStream.Position = 12;
                int byteRate = 0;
                while (r.BaseStream.Position + 8 <= r.BaseStream.Length)
                {
                    var id = Encoding.ASCII.GetString(r.ReadBytes(4));
                    int size = r.ReadInt32();
                    if (id == "data")
                        return byteRate > 0 ? (float)size / byteRate : 0f;
                    var chunk = r.ReadBytes(size + (size & 1));
                    if (id == "fmt ")
                        byteRate = BitConverter.ToInt32(chunk, 8);
                }
                return 0f;
            }
        }

        /// <summary>A loaded type by full name, or by short name (the "m_Script" of an asset).</summary>
        static Type FindType(string name)
        {
            if (name == null)
                return null;
            if (!s_Types.TryGetValue(name, out var type))
            {
                var types = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
                {
                    try { return a.GetTypes(); }
                    catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
                }).ToArray();
                type = types.FirstOrDefault(t => t.FullName == name) ?? types.FirstOrDefault(t => t.Name == name);
                if (type != null)
                    s_Types[name] = type;
            }
            return type;
        }
    }
}
