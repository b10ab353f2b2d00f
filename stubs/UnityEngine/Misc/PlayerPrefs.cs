// Stand-in for Unity's engine: PlayerPrefs, kept in one JSON file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Only float and string keys are kept here; Unity's PlayerPrefs also has integer keys through
    /// SetInt and GetInt.
    /// </summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static readonly object gate = new object();
        static Store store;
        static string loaded_path;

        static PlayerPrefs()
        {
            // Unity writes the keys out when the player quits.
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Save();
        }

        static string file_path => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        // Loads the file on first use, and again when the data path setting has moved it.
        static Store Keys()
        {
            string path = file_path;
            // When the path changes, unsaved keys in memory are dropped and the file at the new
            // path is read instead.
            if (store == null || path != loaded_path)
            {
                store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
                loaded_path = path;
            }
            return store;
        }

        static void Remove(Store s, string key)
        {
            s.floats.Remove(key);
            s.strings.Remove(key);
        }

        public static void SetFloat(string key, float value) { lock (gate) { var s = Keys(); Remove(s, key); s.floats[key] = value; } }
        public static void SetString(string key, string value) { lock (gate) { var s = Keys(); Remove(s, key); s.strings[key] = value; } }

        public static float GetFloat(string key, float defaultValue = 0f) { lock (gate) return Keys().floats.TryGetValue(key, out var v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { lock (gate) return Keys().strings.TryGetValue(key, out var v) ? v : defaultValue; }

        public static bool HasKey(string key)
        {
            lock (gate)
            {
                var s = Keys();
                return s.floats.ContainsKey(key) || s.strings.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key) { lock (gate) Remove(Keys(), key); }

        public static void DeleteAll() { lock (gate) { Keys(); store = new Store(); } }

        public static void Save()
        {
            lock (gate)
            {
                if (store == null) return;
                File.WriteAllText(loaded_path, JsonSerializer.Serialize(store, new JsonSerializerOptions { WriteIndented = true }));
            }
        }
    }
}
