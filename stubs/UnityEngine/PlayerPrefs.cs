// Plain stand-in for Unity's PlayerPrefs: ints and strings kept in a plain text file whose path the host sets.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static string filePath;
        static Dictionary<string, string> values;

        /// <summary>Where the values are kept, one "int|string TAB key TAB value" a line; null keeps them in memory.</summary>
        public static string FilePath
        {
            get => filePath;
            set { filePath = value; values = null; }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (filePath != null && File.Exists(filePath))
                    foreach (string line in File.ReadAllLines(filePath))
                    {
                        string[] parts = line.Split('\t', 3);
                        if (parts.Length == 3) values[parts[0] + "\t" + parts[1]] = parts[2];
                    }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue) => Values.TryGetValue("int\t" + key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        public static string GetString(string key, string defaultValue) => Values.TryGetValue("string\t" + key, out string v) ? v : defaultValue;
        public static void SetInt(string key, int value) { Set("int\t" + key, value.ToString()); }
        public static void SetString(string key, string value) { Set("string\t" + key, value); }

        static void Set(string key, string value)
        {
            Values[key] = value;
            if (filePath == null) return;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in values) lines.Add(pair.Key + "\t" + pair.Value);
            File.WriteAllLines(filePath, lines);
        }
    }
}
