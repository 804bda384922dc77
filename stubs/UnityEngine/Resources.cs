// Stand-in for the engine's assets: Resources.Load (text files under src/Resources, blank placeholder sprites and
// textures, prefabs from the builders the host registers), prefab instantiation, TextAsset, Sprite, Texture2D (PNG
// through the BigGustave package).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BigGustave;

namespace UnityEngine
{
    /// <summary>The prefabs the host registers: a builder makes the prefab's object tree, once per instance.</summary>
    public static class Prefabs
    {
        static readonly Dictionary<string, Func<GameObject>> builders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> assets = new Dictionary<string, GameObject>();

        public static void Register(string path, Func<GameObject> builder) { builders[path] = builder; assets.Remove(path); }
        public static bool Has(string path) => builders.ContainsKey(path);

        /// <summary>The prefab asset itself: built once, never awake, not part of any scene.</summary>
        public static GameObject Asset(string path)
        {
            if (assets.TryGetValue(path, out var go) && !go.destroyed) return go;
            if (!builders.TryGetValue(path, out var b)) return null;
            go = MakeAsset(b);
            assets[path] = go;
            return go;
        }

        /// <summary>Builds an asset from a builder (a prefab field that the host wires directly).</summary>
        public static GameObject MakeAsset(Func<GameObject> builder)
        {
            EngineLoop.suspend++;
            GameObject go;
            try { go = builder(); }
            finally { EngineLoop.suspend--; }
            go.isAsset = true;
            go.builder = builder;
            return go;
        }

        internal static void Clear() => assets.Clear();

        internal static Object Instantiate(Object original, Transform parent = null)
        {
            var go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null) throw new ArgumentException("Instantiate needs a prefab");
            var root = go.transform.root.gameObject;
            if (root.builder == null) throw new InvalidOperationException("no builder for " + go.name);
            EngineLoop.suspend++;
            GameObject copy;
            try
            {
                copy = root.builder();
                copy.name = go.name + "(Clone)";
                copy.activeSelfValue = root.activeSelfValue;
                if (parent != null) copy.transform.SetParent(parent, false);
            }
            finally { EngineLoop.suspend--; }
            EngineLoop.Refresh(copy);
            if (original is GameObject) return copy;
            int index = Array.IndexOf(go.components.Where(c => c.GetType() == original.GetType()).ToArray(), original);
            return copy.components.Where(c => c.GetType() == original.GetType()).ElementAt(Math.Max(0, index));
        }
    }

    public static class Resources
    {
        /// <summary>The folder that holds the game's Resources (src/Resources); a setting of the host.</summary>
        public static string Root = FindRoot();
        /// <summary>Every path asked for, in order (for the host and tests).</summary>
        public static readonly List<string> Requests = new List<string>();

        static string FindRoot()
        {
            var env = Environment.GetEnvironmentVariable("GAME_RESOURCES");
            if (!string.IsNullOrEmpty(env)) return env;
            for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
            {
                var p = Path.Combine(d.FullName, "src", "Resources");
                if (Directory.Exists(p)) return p;
            }
            return Path.Combine(AppContext.BaseDirectory, "Resources");
        }

        internal static void Reset() => Prefabs.Clear();

        static string FindFile(string path)
        {
            var full = Path.Combine(Root, path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            var name = Path.GetFileName(full);
            return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name);
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            Requests.Add(path);
            if (type == typeof(TextAsset) || (type == typeof(Object) && !Prefabs.Has(path)))
            {
                var f = FindFile(path);
                if (f != null) return new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileNameWithoutExtension(f) };
                if (type == typeof(TextAsset)) return null;
            }
            // Sprite and texture loads give a blank 2×2 placeholder for any path not ending in
            // '/', even with no asset there; Unity returns null when nothing is found.
            if (type == typeof(Sprite)) return path.EndsWith("/") ? null : Sprite.Placeholder(path);
            if (type == typeof(Texture2D) || type == typeof(Texture)) return path.EndsWith("/") ? null : new Texture2D(2, 2) { name = path };
            var go = Prefabs.Asset(path);
            if (go == null) return null;
            if (type == typeof(Object) || type == typeof(GameObject)) return go;
            return go.GetComponent(type);
        }

        /// <summary>
        /// Unloads nothing in this stub; Unity frees assets that are no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; }
        public string text => System.Text.Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
        public TextAsset(byte[] bytes) { this.bytes = bytes; }
        public TextAsset(string text) : this(System.Text.Encoding.UTF8.GetBytes(text)) { }
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height) { Resize(width, height); }
        /// <summary>
        /// Format and mipmap are ignored here; Unity uses them for the texture's storage.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        void Resize(int w, int h) { this.width = w; this.height = h; pixels = new Color[w * h]; }

        public bool LoadImage(byte[] data)
        {
            try
            {
                var png = Png.Open(data);
                Resize(png.Width, png.Height);
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                    {
                        var p = png.GetPixel(x, height - 1 - y);
                        pixels[y * width + x] = new Color(p.R / 255f, p.G / 255f, p.B / 255f, p.A / 255f);
                    }
                return true;
            }
            catch (Exception) { return false; }
        }

        public byte[] EncodeToPNG()
        {
            var b = PngBuilder.Create(width, height, true);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    var c = pixels[y * width + x];
                    b.SetPixel(new Pixel(B(c.r), B(c.g), B(c.b), B(c.a), false), x, height - 1 - y);
                }
            using var ms = new MemoryStream();
            b.Save(ms);
            return ms.ToArray();
        }
        static byte B(float f) => (byte)Math.Round(Math.Clamp(f, 0f, 1f) * 255f);

        public Color[] GetPixels() => (Color[])pixels.Clone();
        public void SetPixels(Color[] colors) => Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));
        public void SetPixels(int x, int y, int w, int h, Color[] colors)
        {
            for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) pixels[(y + j) * width + x + i] = colors[j * w + i];
        }
        /// <summary>
        /// Does nothing here; Unity uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        internal static Sprite Placeholder(string path) =>
            new Sprite { name = path, texture = new Texture2D(2, 2) { name = path }, rect = new Rect(0, 0, 2, 2) };

    }
}
