// Stand-in for Unity's PlayerPrefs: typed keys kept in playerprefs.txt under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    /// <summary>
    /// Unity's PlayerPrefs also has float values and DeleteKey; this stub stores only ints and
    /// strings.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;
        static string file;

        // Loaded on first use and again whenever the data folder changes.
        static Dictionary<string, object> Data
        {
            get
            {
                var f = Path.Combine(Application.persistentDataPath, "playerprefs.txt");
                if (data != null && f == file) return data;
                // Rebuilding from the file whenever the data folder changes drops values that were
                // set but not saved, whereas Unity keeps one store.
                data = new Dictionary<string, object>();
                file = f;
                if (File.Exists(f))
                    foreach (var line in File.ReadAllLines(f))
                    {
                        var p = line.Split('\t');
                        if (p.Length != 3) continue;
                        var v = Regex.Unescape(p[2]);
                        data[Regex.Unescape(p[1])] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                    }
                return data;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Data[key] = value;
        public static void SetString(string key, string value) => Data[key] = value;
        public static bool HasKey(string key) => Data.ContainsKey(key);

        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var kv in Data)
                sb.Append(kv.Value is int ? "i" : "s").Append('\t').Append(Escape(kv.Key)).Append('\t')
                  .Append(Escape(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))).Append('\n');
            // Only Save writes the file here, while Unity also writes prefs on quit without a Save
            // call.
            File.WriteAllText(file, sb.ToString());
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
    }
}
