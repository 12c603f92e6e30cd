// Stands in for UnityEngine.PlayerPrefs: saved keys in a file, named by the PLAYERPREFS environment variable,
// else playerprefs.txt in the working folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedPath;

        static string FilePath
        {
            // Keys live in a tab-separated text file here, where Unity keeps them in a platform
            // store such as the Windows registry or a macOS plist.
            get { return Environment.GetEnvironmentVariable("PLAYERPREFS") ?? Path.GetFullPath("playerprefs.txt"); }
        }

        // Each line is key, type letter and value, separated by tabs; key and value are escaped.
        static Dictionary<string, object> Values
        {
            get
            {
                // Pointing PLAYERPREFS at another file reloads from it and drops values not yet
                // saved; Unity has no such switch.
                if (values == null || loadedPath != FilePath)
                {
                    loadedPath = FilePath;
                    values = new Dictionary<string, object>();
                    if (File.Exists(loadedPath))
                    {
                        foreach (var line in File.ReadAllLines(loadedPath, Encoding.UTF8))
                        {
                            var parts = line.Split('\t');
                            if (parts.Length != 3)
                            {
                                continue;
                            }
                            var key = Uri.UnescapeDataString(parts[0]);
                            var text = Uri.UnescapeDataString(parts[2]);
                            values[key] = parts[1] == "i" ? int.Parse(text, CultureInfo.InvariantCulture)
                                : (object)text;
                        }
                    }
                }
                return values;
            }
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            var lines = new List<string>();
            foreach (var pair in Values)
            {
                string type = pair.Value is int ? "i" : "s";
                string text = Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                lines.Add(Uri.EscapeDataString(pair.Key) + "\t" + type + "\t" + Uri.EscapeDataString(text));
            }
            File.WriteAllLines(loadedPath, lines, Encoding.UTF8);
        }
    }
}
