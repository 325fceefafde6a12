// Stand-in for UnityEngine's PlayerPrefs (Unity engine is not available here).
// Values live in "PlayerPrefs.json" under Application.persistentDataPath and are written through on
// every change, so they outlive the process. When persistentDataPath changes, the file under the new
// path is read on the next access.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        public const string FileName = "PlayerPrefs.json";
        private static string loadedFrom;
        private static Dictionary<string, string> values = new Dictionary<string, string>();

        /// <summary>The file that holds the values for the current persistentDataPath.</summary>
        public static string FilePath => Path.Combine(Application.persistentDataPath ?? "", FileName);

        private static Dictionary<string, string> Values
        {
            get
            {
                var path = Path.GetFullPath(FilePath);
                if (path != loadedFrom)
                {
                    loadedFrom = path;
                    values = File.Exists(path)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>()
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static void SetString(string key, string value) { Values[key] = value ?? ""; Save(); }
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out var v) ? v : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);

        /// <summary>Writes the values to the file (changes are also written as they are made).</summary>
        public static void Save()
        {
            var v = Values;
            Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
            File.WriteAllText(loadedFrom, JsonSerializer.Serialize(v, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}
