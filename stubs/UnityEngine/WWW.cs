// Stand-in for Unity's WWW download, AssetBundle and Caching. WWW hands the request on to .NET's
// HttpClient; a coroutine that yields it waits until the download is done. A bundle is scene data
// like a prefab: a downloaded bundle is kept in the cache (a folder in the data folder, so it
// outlives the run as in Unity) and taken from there the next time, and holds no asset this
// stand-in can load.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        readonly Task<byte[]> download;
        string errorField;
        readonly string cacheFile;

        public WWW(string url) : this(url, null) { }

        WWW(string url, string cacheFile)
        {
            this.cacheFile = cacheFile;
            if (cacheFile != null && File.Exists(cacheFile)) download = Task.FromResult(File.ReadAllBytes(cacheFile));
            else download = Task.Run(() => Fetch(url));
        }

        async Task<byte[]> Fetch(string url)
        {
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(url).ConfigureAwait(false))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode) errorField = (int)response.StatusCode + " " + response.ReasonPhrase;
                    else if (cacheFile != null) Caching.Store(cacheFile, body);
                    return body;
                }
            }
            catch (Exception e)
            {
                errorField = e.Message;
                return new byte[0];
            }
        }

        public bool isDone { get { return download.IsCompleted; } }

        public override bool keepWaiting { get { return !isDone; } }

        // Null while downloading or when the download went well.
        public string error { get { return isDone ? errorField : null; } }

        public byte[] bytes { get { return isDone ? download.Result : new byte[0]; } }

        // A new texture of the downloaded image each time; data that is no image this stand-in reads
        // gives a blank 8x8 texture, as Unity gives a small placeholder image.
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(8, 8, TextureFormat.RGBA32, false);
                t.LoadImage(bytes);
                return t;
            }
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url, Caching.FileOf(url, version));
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (cacheFile == null || !isDone || error != null) return null;
                return new AssetBundle();
            }
        }

        public void Dispose() { }
    }

    public class AssetBundle : Object
    {
        internal AssetBundle() { }

        public Object LoadAsset(string name) { return null; }

        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public static class Caching
    {
        static string Folder { get { return Path.Combine(Application.persistentDataPath, "UnityCache"); } }

        // One file a URL and version.
        internal static string FileOf(string url, int version) { return Path.Combine(Folder, Uri.EscapeDataString(url) + "@" + version); }

        internal static void Store(string file, byte[] bundle)
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllBytes(file, bundle);
        }

        public static bool IsVersionCached(string url, int version) { return File.Exists(FileOf(url, version)); }

        public static bool CleanCache()
        {
            if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
            return true;
        }
    }
}
