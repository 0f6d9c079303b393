// Stand-in for PreviewLabs PlayerPrefs (a file-backed PlayerPrefs): string, int and float values by key, kept in playerprefs.txt under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace PreviewLabs
{
    // The file holds one value a line: its type (s, i or f), a tab, the escaped key, a tab, the escaped value.
    public static class PlayerPrefs
    {
        private const string FileName = "playerprefs.txt";
        private static Dictionary<string, object> values;
        private static string readFrom;
        private static DateTime readFileTime;

        public static string GetString(string key, string defaultValue = "")
        {
            object value;
            return Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0.0f)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is float ? (float)value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value ?? string.Empty;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = value;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        // Writes at once, so no save is ever in progress.
        public static void Save()
        {
            StringBuilder builder = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in Values) {
                builder.Append(TypeCode(pair.Value)).Append('\t').Append(Escape(pair.Key)).Append('\t');
                builder.Append(Escape(Format(pair.Value))).Append('\n');
            }
            string path = FilePath(readFrom);
            File.WriteAllText(path, builder.ToString());
            readFileTime = File.GetLastWriteTimeUtc(path);
        }

        public static bool IsSaveInProgress()
        {
            return false;
        }

        /// <summary>
        /// The body is empty because Save has written the file before it returns; PreviewLabs
        /// PlayerPrefs saves on a background thread, and this is the method that waits for that
        /// thread.
        /// </summary>
        public static void WaitForSaveToFinish()
        {
        }

        // The values of the file under the current persistentDataPath, read again when that folder
        // changes or the file was changed by someone else.
        private static Dictionary<string, object> Values {
            get {
                string folder = UnityEngine.Application.persistentDataPath;
                if (values == null || folder != readFrom || File.GetLastWriteTimeUtc(FilePath(folder)) != readFileTime) {
                    values = Read(folder);
                    readFrom = folder;
                }
                return values;
            }
        }

        private static string FilePath(string folder)
        {
            return Path.Combine(folder, FileName);
        }

        private static Dictionary<string, object> Read(string folder)
        {
            Dictionary<string, object> read = new Dictionary<string, object>();
            string path = FilePath(folder);
            readFileTime = File.GetLastWriteTimeUtc(path);
            if (!File.Exists(path)) {
                return read;
            }
            foreach (string line in File.ReadAllLines(path)) {
                string[] parts = line.Split('\t');
                string key = Unescape(parts[1]);
                string text = Unescape(parts[2]);
                if (parts[0] == "s") {
                    read[key] = text;
                } else if (parts[0] == "i") {
                    read[key] = int.Parse(text, CultureInfo.InvariantCulture);
                } else {
                    read[key] = float.Parse(text, CultureInfo.InvariantCulture);
                }
            }
            return read;
        }

        private static string TypeCode(object value)
        {
            return value is int ? "i" : value is float ? "f" : "s";
        }

        private static string Format(object value)
        {
            if (value is float) {
                return ((float)value).ToString("R", CultureInfo.InvariantCulture);
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static string Escape(string text)
        {
            return text.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        private static string Unescape(string text)
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < text.Length; i++) {
                char c = text[i];
                if (c == '\\' && i + 1 < text.Length) {
                    i++;
                    c = text[i] == 't' ? '\t' : text[i] == 'n' ? '\n' : text[i] == 'r' ? '\r' : text[i];
                }
                builder.Append(c);
            }
            return builder.ToString();
        }
    }
}
