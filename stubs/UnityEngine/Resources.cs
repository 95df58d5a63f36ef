// Stand-in for Unity's Resources: text assets are read from the Resources folder copied beside the
// program (<path>.json, .txt or .bytes). Prefabs are scene data that is not shipped, so a prefab path
// gives null as Unity does for a path it lacks; art that is not shipped gives a blank placeholder of
// the asked type. Only a test may put an asset at a path (TestAssets): a prefab it built by hand, or
// a text asset.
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

        // Test hook: nothing in the program sets it. Emptied at each start of the scene.
        public static readonly Dictionary<string, Object> TestAssets = new Dictionary<string, Object>();

        static TextAsset LoadText(string path)
        {
            foreach (string ext in textExtensions)
            {
                string file = Path.Combine(Root, path + ext);
                if (File.Exists(file)) return TextAsset.Read(file);
            }
            return null;
        }

        public static Object Load(string path) { return TestAssets.TryGetValue(path, out Object asset) ? asset : LoadText(path); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (TestAssets.TryGetValue(path, out Object asset) && systemTypeInstance.IsInstanceOfType(asset)) return asset;
            if (systemTypeInstance == typeof(TextAsset)) return LoadText(path);
            if (systemTypeInstance == typeof(Object)) return LoadText(path);
            if (typeof(GameObject).IsAssignableFrom(systemTypeInstance) || typeof(Component).IsAssignableFrom(systemTypeInstance)) return null;
            Object placeholder = (Object)Activator.CreateInstance(systemTypeInstance, true);
            placeholder.name = Path.GetFileName(path);
            return placeholder;
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static void UnloadAsset(Object assetToUnload) { }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }
}
