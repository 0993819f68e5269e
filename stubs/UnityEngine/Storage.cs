// Stands in for the game engine (Unity): JsonUtility, parsed by Newtonsoft.Json, and PlayerPrefs,
// kept in a file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Public and [SerializeField] fields only, never properties; an absent key keeps the field's
    /// value; malformed JSON throws ArgumentException.
    /// </summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static T FromJson<T>(string json)
        {
            var value = (T)Activator.CreateInstance(typeof(T), true);
            FromJsonOverwrite(json, value);
            return value;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            try
            {
                JsonConvert.PopulateObject(json, objectToOverwrite, settings);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var fields = new List<MemberInfo>();
                for (var t = objectType; t != null && t != typeof(object); t = t.BaseType)
                {
                    fields.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(Engine.IsSerialized));
                }
                return fields;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }
    }

    /// <summary>
    /// Kept in the file Engine.PrefsFile, so that it lasts to the next launch.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> Read()
        {
            return File.Exists(Engine.PrefsFile)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(Engine.PrefsFile))
                : new Dictionary<string, string>();
        }

        static string Get(string key, string kind)
        {
            return Read().TryGetValue(key, out var value) && value.StartsWith(kind) ? value.Substring(kind.Length) : null;
        }

        static void Set(string key, string value)
        {
            var prefs = Read();
            prefs[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(Engine.PrefsFile)));
            // Each set writes the file at once; Unity keeps prefs in memory and writes them to
            // disk on PlayerPrefs.Save or at quit.
            File.WriteAllText(Engine.PrefsFile, JsonConvert.SerializeObject(prefs, Formatting.Indented));
        }

        public static bool HasKey(string key) { return Read().ContainsKey(key); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return int.TryParse(Get(key, "i:"), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            return float.TryParse(Get(key, "f:"), NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "") { return Get(key, "s:") ?? defaultValue; }

        public static void SetInt(string key, int value) { Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture)); }

        public static void SetFloat(string key, float value) { Set(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture)); }

        public static void SetString(string key, string value) { Set(key, "s:" + value); }

        public static void DeleteAll()
        {
            if (File.Exists(Engine.PrefsFile))
            {
                File.Delete(Engine.PrefsFile);
            }
        }
    }
}
