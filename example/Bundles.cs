// The host's bundle building, where the engine's editor would build the asset bundles. The sources are the plain
// files in example/bundles: BundleData.json (each bundle and its entries, named by their Resources path),
// BuildStates.json (each bundle's version) and BMConfiger.json (suffix, download retries). At boot the host writes
// BM.data (a zip of the three texts) under Application.streamingAssetsPath/<platform>, every bundle (a zip of its
// entries: blank PNGs for images, the entry's path for prefabs) under DataDir/bundles/<platform>/<version>, served by
// the local server at /bundles/, and BundleTest's illust.unity3d under Application.dataPath/AssetBundles.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Json;
using UnityEngine;

namespace Host
{
    public static class BundleBuilder
    {
        class Def { public string name { get; set; } public string[] includes { get; set; } }
        class State { public string bundleName { get; set; } public int version { get; set; } }
        class Config { public string bundleSuffix { get; set; } }

        static readonly string[] Tables = { "BundleData", "BuildStates", "BMConfiger" };
        /// <summary>The platform the game runs as (Application.platform is Android).</summary>
        static readonly string Platform = BuildPlatform.Android.ToString();

        static string SourceDir()
        {
            for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
            {
                var p = Path.Combine(d.FullName, "example", "bundles");
                if (File.Exists(Path.Combine(p, "BuildStates.json"))) return p;
            }
            throw new DirectoryNotFoundException("example/bundles not found above " + AppContext.BaseDirectory);
        }

        static T Read<T>(string table) => JsonSerializer.Deserialize<T>(File.ReadAllText(Path.Combine(SourceDir(), table + ".json")));

        static void Zip(string file, IEnumerable<string> entries, Func<string, byte[]> content)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using var zip = new ZipArchive(File.Create(file), ZipArchiveMode.Create);
            foreach (var e in entries)
                using (var s = zip.CreateEntry(e).Open()) { var b = content(e); s.Write(b, 0, b.Length); }
        }

        static byte[] Content(string entry) => entry.EndsWith(".png") ? new Texture2D(4, 4).EncodeToPNG() : Encoding.UTF8.GetBytes(entry);

        /// <summary>The download root of the game's Urls config (this machine), the same in every run.</summary>
        static Uri Root => new Uri(LitJson.JsonMapper.ToObject<BMUrls>(Resources.Load<TextAsset>("Urls").text).GetInterpretedDownloadUrl(BuildPlatform.Android));

        /// <summary>The bundle's URL as AdvancedBundleManager builds it from the download root (also its cache key).</summary>
        static string Url(Uri root, State s, string suffix) => string.Format("{0}%2F{1}%2F{2}.{3}", root.AbsoluteUri, s.version, s.bundleName, suffix);

        /// <summary>Builds BM.data and the bundles into the host's folders and sends the game's download root (the Urls
        /// config's) to this run's local server, so a bundle's URL, and so its cache key, stays the same between runs.</summary>
        public static void Build(GameHost host)
        {
            var src = SourceDir();
            Zip(Path.Combine(Application.streamingAssetsPath, Platform, "BM.data"), Tables, t => File.ReadAllBytes(Path.Combine(src, t + ".json")));
            var defs = Read<Def[]>("BundleData");
            var suffix = Read<Config>("BMConfiger").bundleSuffix;
            var outDir = Path.Combine(host.DataDir, "bundles");
            foreach (var s in Read<State[]>("BuildStates"))
                Zip(Path.Combine(outDir, Platform, s.version.ToString(), s.bundleName + "." + suffix), defs.First(d => d.name == s.bundleName).includes, Content);
            Zip(Path.Combine(Application.dataPath, "AssetBundles", "illust.unity3d"), new[] { "illust/illust_1.png" }, Content);
            host.Server.BundleDir = outDir;
            var root = Root;
            WWW.HostMap[root.Host + ":" + root.Port] = host.Server.BaseUrl;
        }

        /// <summary>Downloads every bundle of BuildStates into the cache (Caching), as an earlier run would have left them.</summary>
        public static void CacheAll(GameHost host)
        {
            var suffix = Read<Config>("BMConfiger").bundleSuffix;
            var root = Root;
            foreach (var s in Read<State[]>("BuildStates"))
                using (var w = WWW.LoadFromCacheOrDownload(Url(root, s, suffix), s.version))
                    if (w.error != null) throw new InvalidOperationException("caching " + s.bundleName + ": " + w.error);
        }
    }
}
