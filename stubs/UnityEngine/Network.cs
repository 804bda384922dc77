// Stand-in for the engine's networking and bundles: WWW and WWWForm over real HTTP (HttpClient), with a setting that
// maps the server hosts the scripts name to the local stand-in server; Caching (a folder keyed by URL and version);
// AssetBundle as a zip archive of its entries.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));
        public Dictionary<string, string> headers => new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        /// <summary>Server hosts named by the scripts, mapped to the local stand-in server ("host" → "http://127.0.0.1:port").</summary>
        public static readonly Dictionary<string, string> HostMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>When false every request fails at once, as with no network.</summary>
        public static bool NetworkUp = true;
        /// <summary>Every URL requested (after mapping), in order.</summary>
        public static readonly List<string> Requests = new List<string>();

        readonly Task task;
        byte[] data;
        long received, length;
        string err;
        AssetBundle bundle;
        Texture2D tex;
        public string url { get; }
        public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            task = Track(Task.Run(() => Fetch(Map(url), postData, headers)));
        }
        WWW(string url, Func<WWW, Task> work) { this.url = url; task = Track(Task.Run(() => work(this))); }

        static readonly List<Task> pending = new List<Task>();
        static Task Track(Task t) { lock (pending) pending.Add(t); return t; }

        /// <summary>Waits (in real time, bounded) for the requests in flight, so a frame sees them answered: simulated
        /// time does not race the local server.</summary>
        internal static void Settle()
        {
            Task[] tasks;
            lock (pending) { pending.RemoveAll(t => t.IsCompleted); tasks = pending.ToArray(); }
            if (tasks.Length > 0) Task.WaitAll(tasks, TimeSpan.FromSeconds(10));
        }

        /// <summary>The address a request really goes to: mapped hosts go to the local server; nothing else leaves this machine.</summary>
        public static string Map(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out var u) || u.IsFile) return url;
            if (HostMap.TryGetValue(u.Host, out var to) || HostMap.TryGetValue(u.Host + ":" + u.Port, out to))
                return to.TrimEnd('/') + u.PathAndQuery;
            return url;
        }

        static bool IsLocal(Uri u) => u.IsLoopback;

        async Task Fetch(string target, byte[] post, Dictionary<string, string> headers)
        {
            lock (Requests) Requests.Add(target);
            try
            {
                if (!Uri.TryCreate(target, UriKind.Absolute, out var u) || u.IsFile)
                {
                    var path = u != null && u.IsFile ? u.LocalPath : target;
                    data = File.ReadAllBytes(path);
                    responseHeaders["STATUS"] = "HTTP/1.1 200 OK";
                    return;
                }
                if (!NetworkUp) throw new HttpRequestException("Cannot resolve destination host");
                // Only loopback addresses are reached here, so an unmapped host fails as a
                // connection error; Unity's WWW would contact any host.
                if (!IsLocal(u)) throw new HttpRequestException("Cannot connect to destination host (only this machine is reachable)");
                var request = new HttpRequestMessage(post != null ? HttpMethod.Post : HttpMethod.Get, u);
                if (post != null)
                {
                    request.Content = new ByteArrayContent(post);
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", headers != null && headers.TryGetValue("Content-Type", out var ct) ? ct : "application/x-www-form-urlencoded");
                }
                var resp = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
                length = resp.Content.Headers.ContentLength ?? 0;
                using (var body = await resp.Content.ReadAsStreamAsync())
                {
                    var got = new MemoryStream();
                    var buffer = new byte[16384];
                    for (int n; (n = await body.ReadAsync(buffer)) > 0; received += n) got.Write(buffer, 0, n);
                    data = got.ToArray();
                }
                responseHeaders["STATUS"] = $"HTTP/1.1 {(int)resp.StatusCode} {resp.ReasonPhrase}";
                foreach (var h in resp.Headers.Concat(resp.Content.Headers)) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                if (!resp.IsSuccessStatusCode) err = $"{(int)resp.StatusCode} {resp.ReasonPhrase}";
            }
            catch (Exception e) { err = e.InnerException?.Message ?? e.Message; }
        }

        public bool isDone => task.IsCompleted;
        /// <summary>The bytes received against the response's length; 1 once the request ends.</summary>
        public float progress => isDone ? 1f : length > 0 ? (float)received / length : 0f;
        public string error { get { Wait(); return err; } }
        public byte[] bytes { get { Wait(); return data ?? new byte[0]; } }
        public string text { get { Wait(); return data == null ? "" : Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }
        public Texture2D texture
        {
            get
            {
                Wait();
                if (tex == null) { tex = new Texture2D(2, 2) { name = url }; if (data != null) tex.LoadImage(data); }
                return tex;
            }
        }
        public AssetBundle assetBundle { get { Wait(); if (bundle == null && data != null && err == null) bundle = AssetBundle.FromBytes(data, url); return bundle; } }
        void Wait() { if (!task.IsCompleted) task.Wait(); }
        public void Dispose() { }


        /// <summary>The bundle from the cache when that version is there, else downloaded and cached.</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc = 0)
        {
            // The crc argument is ignored here; Unity checks a nonzero crc against the downloaded
            // bundle and fails on a mismatch.
            return new WWW(url, async w =>
            {
                var cached = Caching.PathFor(url, version);
                if (File.Exists(cached)) { w.data = File.ReadAllBytes(cached); w.responseHeaders["STATUS"] = "HTTP/1.1 200 OK"; return; }
                await w.Fetch(Map(url), null, null);
                if (w.err == null && w.data != null)
                {
                    if (!AssetBundle.IsBundle(w.data)) { w.err = "not an asset bundle: " + url; w.data = null; return; }
                    Directory.CreateDirectory(Path.GetDirectoryName(cached));
                    File.WriteAllBytes(cached, w.data);
                }
            });
        }
    }

    public static class Caching
    {
        /// <summary>The cache folder (a setting; by default under Application.temporaryCachePath).</summary>
        public static string Root;
        static string Folder => Root ?? Path.Combine(Application.temporaryCachePath, "bundles");
        internal static string PathFor(string url, int version)
        {
            var key = Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(Encoding.UTF8.GetBytes(url)));
            return Path.Combine(Folder, key + "_" + version);
        }
        public static bool IsVersionCached(string url, int version) => File.Exists(PathFor(url, version));
    }

    public class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>();
        bool unloaded;

        /// <summary>
        /// Here a bundle is any zip archive, known by its leading PK bytes, not Unity's own bundle
        /// format.
        /// </summary>
        internal static bool IsBundle(byte[] data) => data.Length > 4 && data[0] == 'P' && data[1] == 'K';

        public static AssetBundle FromBytes(byte[] data, string name)
        {
            var b = new AssetBundle { name = name };
            using (var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
                foreach (var e in zip.Entries)
                {
                    using var s = e.Open();
                    using var ms = new MemoryStream();
                    s.CopyTo(ms);
                    b.entries[e.FullName] = ms.ToArray();
                }
            return b;
        }

        string Key(string name) => entries.ContainsKey(name) ? name
            : entries.Keys.FirstOrDefault(e => Path.GetFileNameWithoutExtension(e) == name || Path.GetFileName(e) == name);


        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;
        public Object LoadAsset(string name, Type type)
        {
            if (unloaded) return null;
            var key = Key(name);
            if (key == null) return null;
            var d = entries[key];
            if (type == typeof(TextAsset)) return new TextAsset(d) { name = Path.GetFileNameWithoutExtension(name) };
            // an entry is known by its path in the bundle: "bg/X.png" gives a placeholder named "bg/X" (as Resources names
            // it), "illust/X.prefab" builds the prefab registered as "illust/X"
            var path = Path.ChangeExtension(key, null);
            if (type == typeof(Sprite)) return Sprite.Placeholder(path);
            if (type == typeof(Texture2D)) { var t = new Texture2D(2, 2) { name = name }; t.LoadImage(d); return t; }
            var prefab = Prefabs.Asset(path) ?? Prefabs.Asset(Path.GetFileNameWithoutExtension(name));
            if (type == typeof(GameObject) || type == typeof(Object)) return prefab;
            return prefab?.GetComponent(type);
        }

        /// <summary>
        /// Only blocks later loads; unloadAllLoadedObjects is ignored, whereas Unity with true also
        /// destroys the objects already loaded from the bundle.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            unloaded = true;
        }
    }
}
