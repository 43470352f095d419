// Stand-in for Unity's rendering types (UnityEngine): Renderer, MeshRenderer, SpriteRenderer, Material, Shader,
// Mesh, MeshFilter, Texture, Texture2D, RenderTexture. Nothing is drawn: they keep their values; Texture2D keeps
// pixels and encodes real PNG files.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material _sharedMaterial;
        [NonSerialized] private bool _instanced;

        public Material sharedMaterial
        {
            get { return _sharedMaterial; }
            set
            {
                _sharedMaterial = value;
                _instanced = false;
            }
        }

        // Reading material gives this renderer its own copy of the shared material, once.
        public Material material
        {
            get
            {
                if (!_instanced && _sharedMaterial != null)
                {
                    _sharedMaterial = new Material(_sharedMaterial);
                    _instanced = true;
                }
                return _sharedMaterial;
            }
            set
            {
                _sharedMaterial = value;
                _instanced = true;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader here, even one that is never defined, but Unity's
        /// Shader.Find returns null for a shader it can't find.
        /// </summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        private Dictionary<string, object> _values = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            renderQueue = source.renderQueue;
            _values = new Dictionary<string, object>(source._values);
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;

        public Color color
        {
            get { return Get("_Color", Color.white); }
            set { _values["_Color"] = value; }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        private T Get<T>(string key, T fallback)
        {
            return _values.TryGetValue(key, out var v) && v is T t ? t : fallback;
        }

        public void SetFloat(string name, float value) { _values[name] = value; }
        public float GetFloat(string name) { return Get(name, 0f); }
        public void SetTextureOffset(string name, Vector2 value) { _values[name + "_ST.offset"] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(name + "_ST.offset", Vector2.zero); }
        public void SetTextureScale(string name, Vector2 value) { _values[name + "_ST.scale"] = value; }
        public Vector2 GetTextureScale(string name) { return Get(name + "_ST.scale", Vector2.one); }

        internal override Object CloneAsset(Cloner cloner)
        {
            return new Material(this);
        }
    }

    public class Mesh : Object
    {
        private Vector3[] _vertices = new Vector3[0];

        public Vector3[] vertices
        {
            get { return (Vector3[])_vertices.Clone(); }
            set
            {
                _vertices = (Vector3[])value.Clone();
                RecalculateBounds();
            }
        }

        /// <summary>
        /// Any index array is accepted here. Unity rejects triangle indices that point past the
        /// vertex count.
        /// </summary>
        public int[] triangles { get; set; } = new int[0];
        public Bounds bounds { get; set; }

        public void RecalculateBounds()
        {
            if (_vertices.Length == 0)
            {
                bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            var b = new Bounds(_vertices[0], Vector3.zero);
            foreach (var v in _vertices) b.Encapsulate(v);
            bounds = b;
        }

        internal override Object CloneAsset(Cloner cloner)
        {
            var m = new Mesh { name = name, triangles = (int[])triangles.Clone() };
            m.vertices = _vertices;
            return m;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }

        // Unity creates an empty mesh when none is assigned.
        public Mesh mesh
        {
            // With a mesh assigned, this returns that same shared mesh. Unity copies it on the
            // first read, so that edits reach only this filter.
            get { return sharedMesh ?? (sharedMesh = new Mesh()); }
            set { sharedMesh = value; }
        }
    }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class Texture2D : Texture
    {
        private Color[] _pixels;

        public Texture2D(int width, int height)
        {
            base.width = width;
            base.height = height;
            _pixels = new Color[width * height];
        }

        /// <summary>
        /// Empty here, but Unity uploads pixel changes to the GPU. In this stub, ReadPixels and
        /// EncodeToPNG work on the same pixel array, so nothing needs applying.
        /// </summary>
        public void Apply()
        {
        }

        // Copies a rectangle of RenderTexture.active (blank when none) to (destX, destY).
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var rt = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
                    // Pixels outside either texture are skipped or filled with black, with no
                    // error, but Unity reports reading pixels out of bounds.
                    if (dx < 0 || dy < 0 || dx >= width || dy >= height) continue;
                    _pixels[dy * width + dx] = rt != null && sx >= 0 && sy >= 0 && sx < rt.width && sy < rt.height
                        ? rt._pixels[sy * rt.width + sx] : Color.black;
                }
            }
        }

        // A real PNG (8-bit RGBA, rows top to bottom).
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    var c = _pixels[y * width + x];
                    raw.WriteByte(ToByte(c.r));
                    raw.WriteByte(ToByte(c.g));
                    raw.WriteByte(ToByte(c.b));
                    raw.WriteByte(ToByte(c.a));
                }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true))
            {
                raw.Position = 0;
                raw.CopyTo(zs);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new byte[13];
            BigEndian(ihdr, 0, width);
            BigEndian(ihdr, 4, height);
            ihdr[8] = 8;
            ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static byte ToByte(float v)
        {
            return (byte)Math.Round(Math.Max(0f, Math.Min(1f, v)) * 255f);
        }

        private static void BigEndian(byte[] b, int at, int value)
        {
            b[at] = (byte)(value >> 24);
            b[at + 1] = (byte)(value >> 16);
            b[at + 2] = (byte)(value >> 8);
            b[at + 3] = (byte)value;
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[4];
            BigEndian(head, 0, data.Length);
            s.Write(head, 0, 4);
            var body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
            Array.Copy(data, 0, body, 4, data.Length);
            s.Write(body, 0, body.Length);
            BigEndian(head, 0, (int)Crc32.Compute(body));
            s.Write(head, 0, 4);
        }
    }

    public class RenderTexture : Texture
    {
        internal Color[] _pixels;

        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth)
        {
            base.width = width;
            base.height = height;
            _pixels = new Color[width * height];
        }
    }

    internal static class Crc32
    {
        internal static uint Compute(byte[] data)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return ~crc;
        }
    }
}
