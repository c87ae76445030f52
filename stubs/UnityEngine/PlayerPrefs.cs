// Stand-in for Unity's UnityEngine.PlayerPrefs: a real store kept in memory and saved to PlayerPrefs.json under Application.persistentDataPath (on each change).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class PlayerPrefsException : Exception
    {
        public PlayerPrefsException(string error) : base(error) { }
    }

    public static class PlayerPrefs
    {
        // key -> [type ("i", "f" or "s"), value]
        static Dictionary<string, string[]> store;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string[]> Store
        {
            get
            {
                if (store != null) return store;
                store = new Dictionary<string, string[]>();
                try
                {
                    if (File.Exists(FilePath))
                        store = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)) ?? store;
                }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs: cannot read " + FilePath + ": " + e.Message); }
                return store;
            }
        }

        internal static void DataPathChanged() { store = null; }

        static void Set(string key, string type, string value)
        {
            Store[key] = new[] { type, value };
            // Every set writes the whole store to the file straight away, unlike Unity, which
            // writes preferences to disk only on quit or when Save is called.
            Save();
        }
        static string Get(string key, string type)
        {
            string[] v;
            return Store.TryGetValue(key, out v) && v.Length == 2 && v[0] == type ? v[1] : null;
        }

        public static void SetInt(string key, int value) { Set(key, "i", value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, "f", value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "s", value ?? ""); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            var s = Get(key, "i");
            return s != null ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            var s = Get(key, "f");
            return s != null ? float.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, "s") ?? defaultValue; }

        public static bool HasKey(string key) { return Store.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Store.Remove(key)) Save(); }
        public static void DeleteAll() { Store.Clear(); Save(); }

        public static void Save()
        {
            try { File.WriteAllText(FilePath, JsonSerializer.Serialize(Store)); }
            catch (Exception e) { Debug.LogWarning("PlayerPrefs: cannot write " + FilePath + ": " + e.Message); }
        }
    }
}
