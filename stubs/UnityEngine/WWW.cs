// Stand-in for Unity's WWW download, AssetBundle and Caching. WWW hands the request on to .NET's
// HttpClient; a coroutine that yields it waits until the download is done. A bundle is scene data
// like a prefab: a downloaded bundle is remembered in the cache, and holds no asset this stand-in
// can load.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        readonly Task<byte[]> download;
        string errorField;
        string bundleKey;

        public WWW(string url)
        {
            download = Task.Run(() => Fetch(url));
        }

        async Task<byte[]> Fetch(string url)
        {
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(url).ConfigureAwait(false))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode) errorField = (int)response.StatusCode + " " + response.ReasonPhrase;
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

        public string text { get { return Encoding.UTF8.GetString(bytes); } }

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
            return new WWW(url) { bundleKey = Caching.Key(url, version) };
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (bundleKey == null || !isDone || error != null) return null;
                Caching.cached.Add(bundleKey);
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
        internal static readonly System.Collections.Generic.HashSet<string> cached = new System.Collections.Generic.HashSet<string>();

        internal static string Key(string url, int version) { return url + "#" + version; }

        public static bool IsVersionCached(string url, int version) { return cached.Contains(Key(url, version)); }

        public static bool CleanCache() { cached.Clear(); return true; }
    }
}
