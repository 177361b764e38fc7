// Stand-in for UnityEngine.Resources (files under EngineHost.ResourcesPath), TextAsset and the textures.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        internal static void ClearCache() { lock (cache) cache.Clear(); }

        static Object LoadFile(string file)
        {
            lock (cache)
            {
                if (cache.TryGetValue(file, out var o)) return o;
                string ext = Path.GetExtension(file).ToLowerInvariant(), name = Path.GetFileNameWithoutExtension(file);
                if (ext == ".prefab") o = Prefab.Load(file);
                else if (ext == ".png" || ext == ".jpg" || ext == ".jpeg")
                {
                    var t = new Texture2D(2, 2);
                    t.LoadImage(File.ReadAllBytes(file));
                    o = t;
                }
                else o = new TextAsset(File.ReadAllBytes(file));
                o.name = name;
                return cache[file] = o;
            }
        }

        static bool Fits(string file, Type type) => type == null || type == typeof(Object) ||
            Path.GetExtension(file).ToLowerInvariant() switch
            {
                ".prefab" => type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type),
                ".png" or ".jpg" or ".jpeg" => type.IsAssignableFrom(typeof(Texture2D)),
                _ => type.IsAssignableFrom(typeof(TextAsset)),
            };

        static Object As(Object o, Type type) =>
            type != null && typeof(Component).IsAssignableFrom(type) ? (o as GameObject)?.GetComponent(type) : o;

        static IEnumerable<string> Candidates(string path)
        {
            var full = Path.Combine(EngineHost.ResourcesPath, path.Replace('\\', '/'));
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return Enumerable.Empty<string>();
            var name = Path.GetFileName(full);
            return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta") && (Path.GetFileName(f) == name || Path.GetFileNameWithoutExtension(f) == name)).OrderBy(f => f, StringComparer.Ordinal);
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path)) return null;
            foreach (var f in Candidates(path))
                if (Fits(f, systemTypeInstance))
                {
                    var o = As(LoadFile(f), systemTypeInstance);
                    if (o != null) return o;
                }
            return null;
        }
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var dir = Path.Combine(EngineHost.ResourcesPath, path ?? "");
            var result = new List<Object>();
            var files = Directory.Exists(dir)
                ? Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal)
                : Candidates(path ?? "");
            foreach (var f in files)
                if (Fits(f, systemTypeInstance) && As(LoadFile(f), systemTypeInstance) is Object o) result.Add(o);
            var arr = Array.CreateInstance(systemTypeInstance ?? typeof(Object), result.Count);
            for (int i = 0; i < result.Count; i++) arr.SetValue(result[i], i);
            return (Object[])arr;
        }
        public static T[] LoadAll<T>(string path) where T : Object => (T[])LoadAll(path, typeof(T));

        /// <summary>
        /// This clears every cached asset whether or not it is still used, so a later Load builds a
        /// new object. Unity frees only the assets that nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { ClearCache(); return new AsyncOperation(); }
        public static void UnloadAsset(Object assetToUnload)
        {
            lock (cache) foreach (var k in cache.Where(p => ReferenceEquals(p.Value, assetToUnload)).Select(p => p.Key).ToList()) cache.Remove(k);
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this(Array.Empty<byte>()) { }
        internal TextAsset(byte[] data) { this.data = data; }
        public byte[] bytes => data;
        public string text => new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF');
        public override string ToString() => text;
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public int anisoLevel { get; set; } = 1;
    }

    /// Pixels are kept in memory; images read from files are blank placeholders of the image's size.
    public class Texture2D : Texture
    {
        Color[] pixels;
        byte[] encoded;
        public TextureFormat format { get; private set; }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// The mipmap argument is ignored and no mip levels exist, unlike Unity, which allocates a
        /// mip chain when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width; this.height = height; this.format = format;
            pixels = new Color[width * height];
        }

        public void Resize(int w, int h) { width = w; height = h; pixels = new Color[w * h]; encoded = null; }
        /// <summary>
        /// Out-of-range coordinates are always clamped here, whatever wrapMode is. Unity clamps or
        /// repeats them according to the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) => pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) { pixels[y * width + x] = c; encoded = null; } }
        public Color[] GetPixels() => (Color[])pixels.Clone();
        public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); encoded = null; }
        public Color32[] GetPixels32() => pixels.Select(c => (Color32)c).ToArray();
        public void SetPixels32(Color32[] colors) => SetPixels(colors.Select(c => (Color)c).ToArray());
        /// <summary>
        /// Apply does nothing in this stub, because the pixels live only in this array. In Unity,
        /// Apply uploads pending pixel changes to the GPU.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        /// <summary>
        /// Compress leaves the pixels and format unchanged, unlike Unity, which converts the
        /// texture to a compressed format.
        /// </summary>
        public void Compress(bool highQuality) { }

        /// Reads the size from a PNG or JPEG header; the pixels stay blank.
        public bool LoadImage(byte[] data)
        {
            if (!ImageSize(data, out int w, out int h)) return false;
            Resize(w, h);
            encoded = data.Length > 8 && data[0] == 0x89 && data[1] == 'P' ? data : null;
            return true;
        }

        internal static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 24) return false;
            if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return true;
            }
            if (d[0] == 0xFF && d[1] == 0xD8)
            {
                for (int i = 2; i + 9 < d.Length;)
                {
                    if (d[i] != 0xFF) { i++; continue; }
                    byte m = d[i + 1];
                    if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                    {
                        h = (d[i + 5] << 8) | d[i + 6];
                        w = (d[i + 7] << 8) | d[i + 8];
                        return true;
                    }
                    i += 2 + ((d[i + 2] << 8) | d[i + 3]);
                }
            }
            return false;
        }

        public byte[] EncodeToPNG()
        {
            if (encoded != null) return encoded;
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++) { Color32 c = pixels[y * width + x]; raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a); }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var ihdr = new byte[13];
            Be(ihdr, 0, width); Be(ihdr, 4, height); ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", z.ToArray()); Chunk(png, "IEND", Array.Empty<byte>());
            return encoded = png.ToArray();
        }
        static void Be(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var len = new byte[4]; Be(len, 0, data.Length); s.Write(len);
            var body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (var b in body) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1; }
            var c = new byte[4]; Be(c, 0, (int)~crc); s.Write(c);
        }
    }

    public class RenderTexture : Texture
    {
        public int depth { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public bool Create() => true;
        public void Release() { }
        public static RenderTexture active { get; set; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// The pivot is dropped and the sprite keeps no pivot, unlike Unity's Sprite.Create, which
        /// stores it.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }
}
