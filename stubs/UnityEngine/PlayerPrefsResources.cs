// Stand-in for the game engine (UnityEngine): PlayerPrefs kept in a file, Resources (.txt files from the output folder, prefabs registered by the host); written for this project's callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        /// <summary>The file the values are kept in (set by the host); null keeps them in memory only.</summary>
        public static string FilePath;
        static Dictionary<string, string> values;
        static string loadedFrom;

        // One line per key: key TAB value, with backslash, tab and line breaks escaped.
        static Dictionary<string, string> Values
        {
            get
            {
                // Read on first use, and again when the host points FilePath at another file.
                if (values != null && loadedFrom == FilePath) return values;
                values = new Dictionary<string, string>();
                loadedFrom = FilePath;
                if (FilePath != null && File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                    }
                return values;
            }
        }
        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        public static string GetString(string key) { string v; return Values.TryGetValue(key, out v) ? v : ""; }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; Save(); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void Save()
        {
            if (FilePath == null) return;
            var sb = new StringBuilder();
            foreach (var kv in Values) sb.Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value)).Append('\n');
            File.WriteAllText(FilePath, sb.ToString());
        }
        // Forgets the values in memory; the file (if any) is read again on next use.
        internal static void Reset() { values = null; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        /// <summary>
        /// Host side: makes a GameObject built in code an asset loadable at that path (it leaves the scene
        /// and its parent). Build it under an inactive holder object so that its scripts never wake.
        /// </summary>
        public static void Register(string path, GameObject prefab)
        {
            prefab.MarkAsset(true);
            var t = prefab.transform;
            if (t.parentField != null) { t.parentField.children.Remove(t); t.parentField = null; }
            prefabs[path] = prefab;
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            GameObject go;
            if (prefabs.TryGetValue(path, out go) && Object.Alive(go) && systemTypeInstance.IsInstanceOfType(go)) return go;
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } : null;
        }
    }
}
