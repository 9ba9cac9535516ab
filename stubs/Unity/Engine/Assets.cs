// Stand-in for the Unity engine (UnityEngine): assets and where they come from. Resources reads
// Assets/Resources (text files as TextAsset, images as blank Sprites, sounds as silent clips,
// .asset files as ScriptableObjects written in JSON) plus the prefabs the host registers;
// AssetBundle reads a zip of text files; JsonUtility works over public fields.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public class ScriptableObject : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public enum TextureFormat
    {
        RGB24,
        ARGB32
    }

    public enum FilterMode
    {
        Point,
        Bilinear
    }

    // A blank image: only its size is kept.
    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// `format` and `mipChain` are ignored here; in Unity they set the pixel format and whether
        /// mipmaps are made.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height)
        {
        }

        public int width { get; private set; }
        public int height { get; private set; }
        public FilterMode filterMode { get; set; }

        // Takes the size from a PNG header.
        public bool LoadImage(byte[] data)
        {
            // Data that isn't a PNG returns false and leaves the size unchanged, so a JPG loaded
            // through `Resources` stays 1 by 1. Unity's `LoadImage` also decodes JPG and loads the
            // pixels.
            if (data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
            {
                return false;
            }
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }

        /// <summary>
        /// Does nothing, so the texture stays blank. Unity's `ReadPixels` copies the given area of
        /// the active render target into the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }

        // A blank (transparent) PNG of the texture's size.
        public byte[] EncodeToPNG()
        {
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                byte[] row = new byte[1 + width * 4];
                for (int y = 0; y < height; y++)
                {
                    z.Write(row, 0, row.Length);
                }
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            byte[] header = new byte[13];
            BigEndian(header, 0, width);
            BigEndian(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BigEndian(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        static void Chunk(Stream png, string type, byte[] data)
        {
            byte[] typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (byte b in typed)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            byte[] number = new byte[4];
            BigEndian(number, 0, data.Length);
            png.Write(number);
            png.Write(typed);
            BigEndian(number, 0, (int)~crc);
            png.Write(number);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        /// <summary>
        /// Both overloads keep only the texture; `rect`, `pivot` and `pixelsPerUnit` are dropped,
        /// whereas a Unity `Sprite` keeps them.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture };
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return Create(texture, rect, pivot);
        }
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        static string Root
        {
            get { return Path.Combine(Application.dataPath, "Resources"); }
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        static Object Load(string path, Type type)
        {
            if (type.IsAssignableFrom(typeof(GameObject)) && Engine.LoadPrefab(path) is GameObject prefab)
            {
                return prefab;
            }
            string folder = Path.Combine(Root, Path.GetDirectoryName(path));
            if (!Directory.Exists(folder))
            {
                return null;
            }
            foreach (string file in Directory.GetFiles(folder, Path.GetFileName(path) + ".*").OrderBy(f => f, StringComparer.Ordinal))
            {
                Object asset = LoadFile(file, type);
                if (asset != null)
                {
                    return asset;
                }
            }
            return null;
        }

        public static Object[] LoadAll(string path)
        {
            return LoadAll(path, typeof(Object));
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return LoadAll(path, typeof(T)).Cast<T>().ToArray();
        }

        // Every asset of the type in the folder, in name order.
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string folder = Path.Combine(Root, path);
            if (!Directory.Exists(folder))
            {
                return new Object[0];
            }
            return Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => LoadFile(f, systemTypeInstance)).Where(a => a != null).ToArray();
        }

        /// <summary>
        /// Frees nothing, and the cache keeps every loaded asset. Unity's version unloads
        /// unreferenced assets and returns an `AsyncOperation`.
        /// </summary>
        public static void UnloadUnusedAssets()
        {
        }

        static Object LoadFile(string file, Type type)
        {
            if (loaded.TryGetValue((file, type), out Object cached))
            {
                return cached;
            }
            Object asset = null;
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".txt":
                case ".json":
                case ".bytes":
                    asset = new TextAsset(File.ReadAllText(file));
                    break;
                case ".png":
                case ".jpg":
                    Texture2D texture = new Texture2D(1, 1);
                    texture.LoadImage(File.ReadAllBytes(file));
                    asset = type == typeof(Texture2D) ? texture : Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    break;
                case ".wav":
                case ".ogg":
                case ".mp3":
                    asset = new AudioClip();
                    break;
                case ".asset":
                    if (typeof(ScriptableObject).IsAssignableFrom(type))
                    {
                        asset = ReadScriptableObject(File.ReadAllText(file), type);
                    }
                    break;
            }
            if (asset == null || !type.IsInstanceOfType(asset))
            {
                return null;
            }
            asset.name = Path.GetFileNameWithoutExtension(file);
            loaded[(file, type)] = asset;
            return asset;
        }

        // Public fields from JSON; a Sprite is named by its Resources path.
        static Object ReadScriptableObject(string json, Type type)
        {
            Object asset = (Object)Activator.CreateInstance(type, true);
            foreach (JsonProperty property in JsonDocument.Parse(json).RootElement.EnumerateObject())
            {
                FieldInfo field = type.GetField(property.Name);
                if (field == null)
                {
                    continue;
                }
                if (field.FieldType == typeof(Sprite))
                {
                    field.SetValue(asset, Load<Sprite>(property.Value.GetString()));
                }
                else if (field.FieldType == typeof(List<Sprite>))
                {
                    field.SetValue(asset, property.Value.EnumerateArray().Select(p => Load<Sprite>(p.GetString())).ToList());
                }
                else
                {
                    field.SetValue(asset, property.Value.Deserialize(field.FieldType, JsonUtility.options));
                }
            }
            return asset;
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    // A bundle file is a zip of text assets, named by their file names without extension.
    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> loadedBundles = new List<AssetBundle>();
        readonly Dictionary<string, string> texts = new Dictionary<string, string>();
        bool unloaded;

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            // The zip is read at once, so the request is already done when returned; in Unity,
            // `isDone` stays false until a later frame.
            AssetBundleCreateRequest request = new AssetBundleCreateRequest { isDone = true };
            try
            {
                using (ZipArchive zip = ZipFile.OpenRead(path))
                {
                    AssetBundle bundle = new AssetBundle { name = Path.GetFileName(path) };
                    foreach (ZipArchiveEntry entry in zip.Entries)
                    {
                        using (StreamReader reader = new StreamReader(entry.Open()))
                        {
                            bundle.texts[Path.GetFileNameWithoutExtension(entry.Name)] = reader.ReadToEnd();
                        }
                    }
                    loadedBundles.Add(bundle);
                    request.assetBundle = bundle;
                }
            }
            catch (Exception e) when (e is IOException || e is InvalidDataException || e is UnauthorizedAccessException)
            {
                Debug.LogError("Failed to read data for the AssetBundle '" + path + "': " + e.Message);
            }
            return request;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            // Only text comes out of a bundle here: any `T` that can't hold a `TextAsset` gives
            // null. In Unity, a bundle can hold any asset type.
            if (unloaded || !texts.TryGetValue(name, out string text) || !typeof(T).IsAssignableFrom(typeof(TextAsset)))
            {
                return null;
            }
            return (T)(Object)new TextAsset(text) { name = name };
        }

        /// <summary>
        /// `unloadAllObjects` is ignored, so assets already taken from the bundles stay usable;
        /// with true, Unity destroys them too.
        /// </summary>
        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (AssetBundle bundle in loadedBundles)
            {
                bundle.unloaded = true;
            }
            loadedBundles.Clear();
        }
    }

    // Public fields only, as Unity's JsonUtility.
    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json still reads and writes public properties that have setters, and skips
        /// private `SerializeField` fields. Unity's `JsonUtility` does the opposite in both cases.
        /// </summary>
        internal static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, IgnoreReadOnlyProperties = true };

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            foreach (JsonProperty property in JsonDocument.Parse(json).RootElement.EnumerateObject())
            {
                FieldInfo field = objectToOverwrite.GetType().GetField(property.Name);
                if (field != null)
                {
                    field.SetValue(objectToOverwrite, property.Value.Deserialize(field.FieldType, options));
                }
            }
        }
    }
}
