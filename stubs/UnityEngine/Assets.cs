// Stand-in for Unity's downloads, asset bundles, cache and yield instructions. A download reads a
// file:// or http:// address; an asset bundle is a text file naming its assets, one a line, and
// loading a named asset gives a new GameObject of that name.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
    }

    public sealed class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public sealed class AssetBundle : Object
    {
        private string[] _assetNames;

        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object
        {
            return new AssetBundleRequest { asset = _assetNames.Contains(name) ? new GameObject(name, false) : null };
        }

        internal static AssetBundle FromText(string text)
        {
            var names = text.Split('\n').Select(line => line.Trim()).Where(line => line.Length > 0);
            return new AssetBundle { _assetNames = names.ToArray() };
        }
    }

    /// <summary>
    /// A finished download: the bundle it read, or the reason it failed.
    /// </summary>
    public sealed class WWW
    {
        private static readonly HttpClient http = new HttpClient();

        public string error { get; private set; }

        public AssetBundle assetBundle { get; private set; }

        /// <summary>
        /// Reads the bundle at url; the cache version is taken and not kept, as nothing is cached.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            var www = new WWW();
            try
            {
                var uri = new Uri(url);
                var text = uri.IsFile ? File.ReadAllText(uri.LocalPath) : http.GetStringAsync(uri).GetAwaiter().GetResult();
                www.assetBundle = AssetBundle.FromText(text);
            }
            catch (Exception e)
            {
                www.error = e.Message;
            }
            return www;
        }
    }

    public static class Caching
    {
        private static readonly Cache defaultCache = new Cache();

        public static int cacheCount
        {
            get { return 1; }
        }

        public static Cache GetCacheAt(int cacheIndex)
        {
            return defaultCache;
        }
    }

    public sealed class Cache
    {
        public bool valid
        {
            get { return true; }
        }

        public int expirationDelay { get; set; }
    }
}
