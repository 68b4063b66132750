// Stand-in for UnityEngine.Resources and the assets it gives: TextAsset (files under Resources/), blank Sprites and Textures, placeholder prefabs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static void ClearCache()
        {
            foreach (var p in prefabs.Values) p.destroyed = true;
            prefabs.Clear();
            assets.Clear();
        }

        // The file at path with any extension (Unity drops the extension), or null.
        internal static string FindFile(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            var full = Path.Combine(Root, path.Replace('\\', '/'));
            var dir = Path.GetDirectoryName(full);
            var stem = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            if (File.Exists(full) && !full.EndsWith(".meta")) return full;
            return Directory.EnumerateFiles(dir)
                .Where(f => Path.GetFileNameWithoutExtension(f) == stem && !f.EndsWith(".meta"))
                .OrderBy(f => f, StringComparer.Ordinal)
                .FirstOrDefault();
        }

        static string LastPart(string path)
        {
            path = path.Replace('\\', '/').TrimEnd('/');
            return path.Substring(path.LastIndexOf('/') + 1);
        }

        public static Object Load(string path) => Load(path, typeof(GameObject));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            var t = systemTypeInstance ?? typeof(GameObject);
            if (t == typeof(TextAsset)) return LoadText(path);
            // A path with no file still gives a blank 100 x 100 sprite here; Unity returns null
            // when no asset is at the path.
            if (t == typeof(Sprite)) return Cached("sprite:" + path, () => Sprite.Blank(LastPart(path), FindFile(path)));
            // A texture is always a blank 100 x 100 one, whether or not a file exists, and no file
            // is read; Unity returns null for a missing asset and loads the real image otherwise.
            if (t == typeof(Texture2D) || t == typeof(Texture)) return Cached("texture:" + path, () => new Texture2D(100, 100) { name = LastPart(path) });
            if (t == typeof(GameObject) || t == typeof(Object)) return Prefab(path);
            if (typeof(Component).IsAssignableFrom(t)) return Prefab(path).GetComponent(t);
            // Any other Object type gets a fresh instance whether or not a file exists, and null
            // only if construction throws; Unity returns null when no asset of that type is at the
            // path.
            return Cached(t.FullName + ":" + path, () =>
            {
                try
                {
                    var o = (Object)Activator.CreateInstance(t, true);
                    o.name = LastPart(path);
                    return o;
                }
                catch { return null; }
            });
        }

        static Object Cached(string key, Func<Object> make)
        {
            if (assets.TryGetValue(key, out var o) && Object.IsAlive(o)) return o;
            o = make();
            if (o != null) assets[key] = o;
            return o;
        }

        static TextAsset LoadText(string path)
        {
            var file = FindFile(path);
            if (file == null) return null;
            return (TextAsset)Cached("text:" + path, () => new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) });
        }

        static GameObject Prefab(string path)
        {
            if (prefabs.TryGetValue(path, out var go) && !go.destroyed) return go;
            go = Placeholders.Prefab(path);
            prefabs[path] = go;
            return go;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();

        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));

        // A blank sprite (or a TextAsset) for each file in the folder at path (and below it).
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var dir = Path.Combine(Root, (path ?? "").Replace('\\', '/'));
            var files = new List<string>();
            if (Directory.Exists(dir))
                files.AddRange(Directory.EnumerateFiles(dir, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal));
            else
            {
                var single = FindFile(path);
                if (single != null) files.Add(single);
            }
            var result = new List<Object>();
            foreach (var f in files)
            {
                var rel = Path.GetRelativePath(Root, f).Replace('\\', '/');
                rel = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
                // Only sprites and text assets are produced, so asking for other types such as
                // GameObject gives an empty array here; Unity loads every asset of the requested
                // type in the folder.
                if (systemTypeInstance == typeof(Sprite)) result.Add(Load(rel, typeof(Sprite)));
                else if (systemTypeInstance == typeof(TextAsset) || systemTypeInstance == typeof(Object)) result.Add(LoadText(rel));
            }
            return result.Where(o => o != null).ToArray();
        }

        // Every live object of the type, inactive ones and loaded prefabs too.
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => FindObjectsOfTypeAll(typeof(T)).Cast<T>().ToArray();

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            var list = Engine.SceneObjects(type, true).ToList();
            foreach (var p in prefabs.Values.Where(p => !p.destroyed))
                foreach (var go in GameObject.Descendants(p, true))
                {
                    if (type.IsInstanceOfType(go)) list.Add(go);
                    else list.AddRange(go.components.Where(c => !c.destroyed && type.IsInstanceOfType(c)));
                }
            list.AddRange(assets.Values.Where(a => Object.IsAlive(a) && type.IsInstanceOfType(a)));
            return list.ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded and the caches are kept; Unity frees assets that nothing
            // references.
            var op = new AsyncOperation();
            op.Finish();
            return op;
        }

    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        public TextAsset() : this("") { }

        public TextAsset(string text)
        {
            m_Bytes = Encoding.UTF8.GetBytes(text ?? "");
        }

        internal TextAsset(byte[] bytes)
        {
            m_Bytes = bytes;
        }

        public string text
        {
            get
            {
                var b = m_Bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }

        public byte[] bytes => (byte[])m_Bytes.Clone();

        public override string ToString() => text;
    }

    public class Texture : Object
    {
        internal int m_Width, m_Height;

        public virtual int width
        {
            get => m_Width;
            set => m_Width = value;
        }

        public virtual int height
        {
            get => m_Height;
            set => m_Height = value;
        }
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        ARGB4444 = 2,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        RGB565 = 7
    }

    // Keeps its pixels as colours; nothing is drawn, so ReadPixels reads the blank screen.
    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Height = height;
            pixels = new Color[Math.Max(0, width * height)];
        }

        /// <summary>
        /// The format and mip chain arguments are ignored; Unity stores the pixels in the given
        /// format and makes mipmaps when asked.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height)
        {
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, Color.black);
        }

        public void Apply() { }

        public void SetPixel(int x, int y, Color c)
        {
            if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) pixels[y * m_Width + x] = c;
        }

        // A small JPEG-framed byte block (start and end markers around the size); there are no real pixels to encode.
        public byte[] EncodeToJPG() => EncodeToJPG(75);

        public byte[] EncodeToJPG(int quality)
        {
            var b = new List<byte> { 0xFF, 0xD8 };
            b.AddRange(BitConverter.GetBytes(m_Width));
            b.AddRange(BitConverter.GetBytes(m_Height));
            b.Add((byte)quality);
            b.AddRange(new byte[] { 0xFF, 0xD9 });
            return b.ToArray();
        }
    }

    public class Sprite : Object
    {
        Texture2D m_Texture;
        Rect m_Rect;
        Vector2 m_Pivot;
        float m_PixelsPerUnit = 100f;

        protected Sprite() { }

        // 100 x 100 pixels, or the width and height in the header of the PNG file given.
        internal static Sprite Blank(string name, string file = null)
        {
            int w = 100, h = 100;
            var head = new byte[24];
            if (file != null)
                using (var fs = File.OpenRead(file))
                    if (fs.Read(head, 0, 24) == 24 && head[1] == 'P' && head[2] == 'N' && head[3] == 'G')
                    {
                        w = head[16] << 24 | head[17] << 16 | head[18] << 8 | head[19];
                        h = head[20] << 24 | head[21] << 16 | head[22] << 8 | head[23];
                    }
            var s = Create(new Texture2D(w, h) { name = name }, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
            s.name = name;
            return s;
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite
            {
                m_Texture = texture,
                m_Rect = rect,
                m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                m_PixelsPerUnit = pixelsPerUnit <= 0 ? 100f : pixelsPerUnit,
                name = texture != null ? texture.name : ""
            };
        }

        public Texture2D texture => m_Texture;
        public Rect rect => m_Rect;

        // In world units, around the pivot.
        public Bounds bounds
        {
            get
            {
                var size = new Vector3(m_Rect.width / m_PixelsPerUnit, m_Rect.height / m_PixelsPerUnit, 0);
                var center = new Vector3((m_Rect.width / 2f - m_Pivot.x) / m_PixelsPerUnit, (m_Rect.height / 2f - m_Pivot.y) / m_PixelsPerUnit, 0);
                return new Bounds(center, size);
            }
        }
    }
}

namespace UnityEngine
{
    // A named clip; nothing is played.
    public class AudioClip : Object
    {
        /// <summary>
        /// Settable here; in Unity, length is read-only and comes from the clip's audio data.
        /// </summary>
        public float length { get; set; }
    }
}
