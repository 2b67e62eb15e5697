// Stand-in for UnityEngine.PlayerPrefs (the Unity engine is not available here): saved values kept in a
// plain text file, one "key<TAB>type<TAB>value" line each (tabs, newlines and backslashes escaped), at
// the path in the CROSSBAR_PREFS environment variable (default "crossbar.prefs"). Every change is
// written at once; the file is read on first use and on EngineHost.Reset().
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, (char type, string value)> values;
        static string path;

        // Not in Unity: every saved key with its value, for the host's "prefs" command.
        public static IEnumerable<KeyValuePair<string, string>> All
        {
            get
            {
                Ensure();
                foreach (KeyValuePair<string, (char type, string value)> pair in values)
                {
                    yield return new KeyValuePair<string, string>(pair.Key, pair.Value.value);
                }
            }
        }

        static void Ensure()
        {
            if (values == null)
            {
                Load();
            }
        }

        internal static void Load()
        {
            values = new Dictionary<string, (char, string)>();
            path = Environment.GetEnvironmentVariable("CROSSBAR_PREFS");
            if (string.IsNullOrEmpty(path))
            {
                path = "crossbar.prefs";
            }
            if (!File.Exists(path))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                string[] parts = line.Split('\t');
                // Unity keeps PlayerPrefs in platform storage, not in this text file. A line here
                // is silently skipped unless it has exactly three tab-separated fields and a
                // one-character type. A later line for the same key replaces an earlier one.
                if (parts.Length != 3 || parts[1].Length != 1)
                {
                    continue;
                }
                values[Unescape(parts[0])] = (parts[1][0], Unescape(parts[2]));
            }
        }

        static void Write()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, (char type, string value)> pair in values)
            {
                sb.Append(Escape(pair.Key)).Append('\t').Append(pair.Value.type).Append('\t').Append(Escape(pair.Value.value)).Append('\n');
            }
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!string.IsNullOrEmpty(dir))
            {
                Directory.CreateDirectory(dir);
            }
            File.WriteAllText(path, sb.ToString(), new UTF8Encoding(false));
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    // In this file format a backslash followed by t, n or r becomes a tab, newline
                    // or carriage return, and one followed by any other character yields that
                    // character alone. A backslash at the very end of the text is kept as it is.
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        static void Set(string key, char type, string value)
        {
            Ensure();
            values[key] = (type, value);
            Write();
        }

        static bool TryGet(string key, char type, out string value)
        {
            Ensure();
            if (values.TryGetValue(key, out (char type, string value) entry) && entry.type == type)
            {
                value = entry.value;
                return true;
            }
            value = null;
            return false;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return TryGet(key, 'i', out string s) ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return TryGet(key, 'f', out string s) ? float.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, 's', value ?? "");
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            return TryGet(key, 's', out string s) ? s : defaultValue;
        }

        public static bool HasKey(string key)
        {
            Ensure();
            return values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Ensure();
            if (values.Remove(key))
            {
                Write();
            }
        }

        public static void DeleteAll()
        {
            Ensure();
            values.Clear();
            Write();
        }

        public static void Save()
        {
            Ensure();
            Write();
        }
    }
}
