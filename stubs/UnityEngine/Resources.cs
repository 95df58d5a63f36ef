// Stand-in for Unity's Resources: text assets are read from the Resources folder copied beside the
// program (<path>.json, .txt or .bytes). Prefabs are scene data that is not shipped, so a prefab path
// gives null as Unity does for a path it lacks, unless a test has shipped there an asset it built by
// hand (Ship: a prefab, or a text asset); art that is not shipped gives a blank placeholder of the
// asked type.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; private set; } = "";

        public override string ToString() { return text; }

        internal static TextAsset Read(string file)
        {
            return new TextAsset(System.Text.Encoding.UTF8.GetString(File.ReadAllBytes(file))) { name = Path.GetFileNameWithoutExtension(file) };
        }
    }

    public class AsyncOperation : YieldInstruction
    {
    }

    public static class Resources
    {
        static readonly string[] textExtensions = { ".json", ".txt", ".bytes" };
        static readonly Dictionary<string, Object> shipped = new Dictionary<string, Object>();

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

        // The stand-in's own, for tests: ships at a path an asset built by hand. A prefab (an inactive
        // object with its components and fields set) leaves the scene and is active, so its clones come
        // alive. It is shipped until the next start (Engine.Reset).
        public static void Ship(string path, Object asset)
        {
            GameObject prefab = asset as GameObject;
            if (prefab != null)
            {
                foreach (Transform t in prefab.GetComponentsInChildren<Transform>(true)) Engine.Unregister(t.gameObject);
                prefab.activeSelfField = true;
            }
            shipped[path] = asset;
        }

        internal static void Reset() { shipped.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset;
            if (shipped.TryGetValue(path, out asset) && systemTypeInstance.IsInstanceOfType(asset)) return asset;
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
