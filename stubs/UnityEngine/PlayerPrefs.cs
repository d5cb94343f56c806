// Stand-in for Unity's UnityEngine.PlayerPrefs (no engine here): values kept in <Folder>/playerprefs.json, written on every change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static string s_Folder = Path.Combine(Path.GetTempPath(), "unity-standin-playerprefs");
        static Store s_Store;

        /// <summary>Host-facing: where the file lives; setting it reads that folder's values on next use.</summary>
        public static string Folder
        {
            get { return s_Folder; }
            set { s_Folder = value; s_Store = null; }
        }

        static string FilePath => Path.Combine(s_Folder, "playerprefs.json");

        static Store Values => s_Store ?? (s_Store = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath)) ?? new Store() : new Store());

        static void Write()
        {
            Directory.CreateDirectory(s_Folder);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }

        static void Remove(string key)
        {
            Values.ints.Remove(key);
            Values.floats.Remove(key);
            Values.strings.Remove(key);
        }

        static void Set<T>(Dictionary<string, T> values, string key, T value)
        {
            Remove(key);
            values[key] = value;
            // Each set writes the file at once. Unity keeps changes in memory until
            // PlayerPrefs.Save is called or the application quits.
            Write();
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.floats.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Set(Values.ints, key, value);
        public static void SetFloat(string key, float value) => Set(Values.floats, key, value);
        public static void SetString(string key, string value) => Set(Values.strings, key, value);
        public static bool HasKey(string key) => Values.ints.ContainsKey(key) || Values.floats.ContainsKey(key) || Values.strings.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            Remove(key);
            Write();
        }
    }
}
