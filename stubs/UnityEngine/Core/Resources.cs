// Stand-in for UnityEngine's Resources and the assets it gives: prefabs (inactive templates), TextAsset,
// Sprite/Texture2D (blank placeholders), AudioClip (length from the WAV header) and SpriteAtlas (sprite name lists).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        static readonly string[] textExtensions = { ".txt", ".json", ".html", ".htm", ".xml", ".csv", ".bytes", ".md" };
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        /// <summary>
        /// The asset is loaded at once, before the request is returned, while Unity loads it over
        /// later frames.
        /// </summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest { loaded = Load(path, typeof(T)) };

        public static Object Load(string path, Type type)
        {
            if (cache.TryGetValue((path, type), out Object cached) && cached) return cached;
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? ""), name = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == name).OrderBy(f => f))
            {
                Object asset = LoadFile(file, type);
                if (asset != null && type.IsInstanceOfType(asset)) { asset.name = name; return cache[(path, type)] = asset; }
            }
            return null;
        }

        static Object LoadFile(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            if (ext == ".prefab") return SceneReader.LoadPrefab(file);
            if (textExtensions.Contains(ext)) return new TextAsset(File.ReadAllBytes(file));
            if (ext == ".png" || ext == ".jpg")
                return type.IsAssignableFrom(typeof(Texture2D)) ? new Texture2D(2, 2) : new Sprite();
            if (ext == ".wav") return AudioClip.FromWav(File.ReadAllBytes(file));
            if (ext == ".spriteatlas")
                return new U2D.SpriteAtlas(File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")).ToArray());
            return null;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] data) { this.data = data; }
        public string text => System.Text.Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
    }

    public class Texture : Object { }

    // Blank: no pixels are decoded.
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }
        /// <summary>
        /// No image is decoded here: any array longer than 8 bytes gives true and the size is not
        /// changed, while Unity decodes PNG or JPG data and returns false on bad data.
        /// </summary>
        public bool LoadImage(byte[] data) => data != null && data.Length > 8;
    }

    public class Sprite : Object
    {
        internal Sprite Copy() => new Sprite { name = name + "(Clone)" };
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        internal static AudioClip FromWav(byte[] d)
        {
            var clip = new AudioClip();
            if (d.Length < 44) return clip;
            int channels = BitConverter.ToInt16(d, 22), rate = BitConverter.ToInt32(d, 24), bits = BitConverter.ToInt16(d, 34);
            for (int i = 12; i + 8 <= d.Length; i += 8 + BitConverter.ToInt32(d, i + 4))
                if (d[i] == 'd' && d[i + 1] == 'a' && d[i + 2] == 't' && d[i + 3] == 'a')
                {
                    int size = Math.Min(BitConverter.ToInt32(d, i + 4), d.Length - i - 8);
                    if (channels > 0 && rate > 0 && bits > 0) clip.length = size / (float)(rate * channels * bits / 8);
                    break;
                }
            return clip;
        }
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        readonly Sprite[] sprites;
        internal SpriteAtlas(string[] names) { sprites = names.Select(n => new Sprite { name = n }).ToArray(); }
        public int spriteCount => sprites.Length;
        public Sprite GetSprite(string name) => sprites.FirstOrDefault(s => s.name == name)?.Copy();
        public int GetSprites(Sprite[] result)
        {
            int n = Math.Min(result.Length, sprites.Length);
            for (int i = 0; i < n; i++) result[i] = sprites[i].Copy();
            return n;
        }
    }
}
