// Stand-in for Unity's Resources: text assets are read from the Resources folder copied beside the
// program (<path>.json, .txt or .bytes). Prefabs are scene data that is not shipped, so a prefab path
// gives null as Unity does for a path it lacks, unless a test has placed there one it built by hand;
// art that is not shipped gives a blank placeholder of the asked type.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }

        public string text { get; private set; } = "";

        public override string ToString() { return text; }
        public byte[] bytes { get; private set; } = new byte[0];

        internal static TextAsset Read(string file)
        {
            byte[] data = File.ReadAllBytes(file);
            return new TextAsset(System.Text.Encoding.UTF8.GetString(data))
            {
                bytes = data,
                name = Path.GetFileNameWithoutExtension(file)
            };
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get { return true; } }
    }

    public static class Resources
    {
        static readonly string[] textExtensions = { ".json", ".txt", ".bytes" };

        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        static TextAsset LoadText(string path)
        {
            foreach (string ext in textExtensions)
            {
                string file = Path.Combine(Root, path + ext);
                if (File.Exists(file)) return TextAsset.Read(file);
            }
            return null;
        }

        static readonly Dictionary<string, GameObject> placed = new Dictionary<string, GameObject>();

        // Not Unity's: a test places a prefab it built by hand (kept under an inactive object, so it does
        // not run); it is given back for its path until the scene is emptied.
        public static void Place(string path, GameObject prefab) { placed[path] = prefab; }

        static GameObject LoadPlaced(string path)
        {
            GameObject prefab;
            return placed.TryGetValue(path, out prefab) && prefab != null ? prefab : null;
        }

        public static Object Load(string path) { return (Object)LoadPlaced(path) ?? LoadText(path); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance == typeof(TextAsset)) return LoadText(path);
            if (systemTypeInstance == typeof(Object)) return Load(path);
            if (systemTypeInstance == typeof(GameObject)) return LoadPlaced(path);
            if (typeof(Component).IsAssignableFrom(systemTypeInstance)) return null;
            Object placeholder = (Object)Activator.CreateInstance(systemTypeInstance, true);
            placeholder.name = Path.GetFileName(path);
            return placeholder;
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static void UnloadAsset(Object assetToUnload) { }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }
}
