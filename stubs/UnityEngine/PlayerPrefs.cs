// Stand-in for the Unity engine: PlayerPrefs, kept in a JSON file in Engine.DataFolder (written on every change).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static readonly object s_Lock = new object();
        // Values are int, float or string; a key has one type at a time, as in Unity.
        private static Dictionary<string, object> s_Values;

        private static string FilePath => Path.Combine(Engine.DataFolder, "PlayerPrefs.json");

        internal static void Unload()
        {
            lock (s_Lock) s_Values = null;
        }

        /// <summary>Reads the file: {"int":{..},"float":{..},"string":{..}}.</summary>
        internal static void Load()
        {
            lock (s_Lock)
            {
                s_Values = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return;
                try
                {
                    using var doc = JsonDocument.Parse(File.ReadAllText(FilePath));
                    foreach (var group in doc.RootElement.EnumerateObject())
                        foreach (var p in group.Value.EnumerateObject())
                            s_Values[p.Name] = group.Name switch
                            {
                                "int" => p.Value.GetInt32(),
                                "float" => p.Value.ValueKind == JsonValueKind.String ? float.Parse(p.Value.GetString(), System.Globalization.CultureInfo.InvariantCulture) : p.Value.GetSingle(),
                                _ => (object)p.Value.GetString(),
                            };
                }
                catch (JsonException e)
                {
                    Debug.LogWarning("PlayerPrefs file unreadable, starting empty: " + e.Message);
                }
            }
        }

        public static void Save()
        {
            lock (s_Lock)
            {
                if (s_Values == null) return;
                Directory.CreateDirectory(Engine.DataFolder);
                using var stream = new MemoryStream();
                using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                {
                    w.WriteStartObject();
                    foreach (var group in new[] { "int", "float", "string" })
                    {
                        w.WriteStartObject(group);
                        foreach (var kv in s_Values)
                        {
                            if (group == "int" && kv.Value is int i) w.WriteNumber(kv.Key, i);
                            else if (group == "float" && kv.Value is float f)
                            {
                                if (float.IsFinite(f)) w.WriteNumber(kv.Key, f);
                                else w.WriteString(kv.Key, f.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            }
                            else if (group == "string" && kv.Value is string s) w.WriteString(kv.Key, s);
                        }
                        w.WriteEndObject();
                    }
                    w.WriteEndObject();
                }
                File.WriteAllBytes(FilePath, stream.ToArray());
            }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null) Load();
                return s_Values;
            }
        }

        private static void Set(string key, object value)
        {
            lock (s_Lock) Values[key] = value;
            // Each Set rewrites the whole file at once, whereas Unity keeps changes in memory
            // until Save is called or the application quits.
            Save();
        }

        private static T Get<T>(string key, T defaultValue)
        {
            lock (s_Lock) return Values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;
        }

        public static bool HasKey(string key)
        {
            lock (s_Lock) return Values.ContainsKey(key);
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key) => Get(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public static float GetFloat(string key) => Get(key, 0f);
        public static string GetString(string key) => Get(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, defaultValue);
    }
}
