// Stand-in for the Unity engine (headless): PlayerPrefs, kept in playerprefs.json in Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        /// <summary>int, float or string per key; null until first used (then read from the file).</summary>
        static Dictionary<string, object> s_Values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                {
                    try
                    {
                        using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath));
                        foreach (JsonProperty section in doc.RootElement.EnumerateObject())
                            foreach (JsonProperty p in section.Value.EnumerateObject())
                                s_Values[p.Name] = section.Name == "ints" ? p.Value.GetInt32() : section.Name == "floats" ? (object)p.Value.GetSingle() : p.Value.GetString();
                    }
                    catch (System.Exception e) { Debug.LogException(e); }
                }
                return s_Values;
            }
        }

        /// <summary>
        /// In this stub every setter, like DeleteKey and DeleteAll, writes the whole file at once
        /// through Save, unlike Unity, which keeps changes in memory and writes them to disk only
        /// on Save or when the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Values[key] = value; Save(); }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; Save(); }
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }

        public static void Save()
        {
            using var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            {
                w.WriteStartObject();
                foreach (string section in new[] { "ints", "floats", "strings" })
                {
                    w.WriteStartObject(section);
                    foreach (var kv in Values)
                    {
                        if (section == "ints" && kv.Value is int i) w.WriteNumber(kv.Key, i);
                        else if (section == "floats" && kv.Value is float f) w.WriteNumber(kv.Key, f);
                        else if (section == "strings" && kv.Value is string s) w.WriteString(kv.Key, s);
                    }
                    w.WriteEndObject();
                }
                w.WriteEndObject();
            }
            File.WriteAllBytes(FilePath, stream.ToArray());
        }

        internal static void ResetCache() => s_Values = null;
    }
}
