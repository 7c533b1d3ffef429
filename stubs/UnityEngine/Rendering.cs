// Part of the stand-in for the Unity engine: renderers, materials, textures, particles, lights and
// immediate-mode GUI. Nothing is drawn; each object stores what is set. Texture2D.EncodeToPNG
// gives a real PNG of the texture's blank (all-zero) pixels.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        readonly TextureFormat format;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            this.format = format;
        }

        /// <summary>Would copy screen pixels; the pixels stay blank.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { }

        public void Apply() { }

        /// <summary>An 8-bit PNG (RGB for RGB24, RGBA otherwise) of all-zero pixels.</summary>
        public byte[] EncodeToPNG()
        {
            int channels = format == TextureFormat.RGB24 ? 3 : 4;
            int rowBytes = 1 + width * channels; // filter byte 0, then zero pixels
            var raw = new byte[rowBytes * height];
            var compressed = new MemoryStream();
            using (var z = new ZLibStream(compressed, CompressionLevel.Optimal, leaveOpen: true))
                z.Write(raw, 0, raw.Length);

            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A });
            var header = new byte[13];
            PutBigEndian(header, 0, (uint)width);
            PutBigEndian(header, 4, (uint)height);
            header[8] = 8;                                // bit depth
            header[9] = (byte)(channels == 3 ? 2 : 6);    // colour type: truecolour / with alpha
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteChunk(Stream s, string type, byte[] data)
        {
            var buf = new byte[12 + data.Length];
            PutBigEndian(buf, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) buf[4 + i] = (byte)type[i];
            Array.Copy(data, 0, buf, 8, data.Length);
            PutBigEndian(buf, 8 + data.Length, Crc32(buf, 4, 4 + data.Length)); // over type and data
            s.Write(buf, 0, buf.Length);
        }

        static void PutBigEndian(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static uint Crc32(byte[] b, int start, int count)
        {
            uint crc = 0xFFFFFFFF;
            for (int i = start; i < start + count; i++)
            {
                crc ^= b[i];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return ~crc;
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>The render target that ReadPixels would read; only stored.</summary>
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
    }

    /// <summary>Stores colours, floats and textures by shader property name; color is "_Color", mainTexture "_MainTex".</summary>
    public class Material : Object
    {
        Dictionary<string, object> values = new Dictionary<string, object>();
        internal Renderer owner; // the renderer whose own copy this is (kept off the renderer so Instantiate does not remap it)

        public Material() { }

        /// <summary>A copy with its own property values.</summary>
        public Material(Material source)
        {
            values = new Dictionary<string, object>(source.values);
            name = source.name;
        }

        public Color color
        {
            get => values.TryGetValue("_Color", out var c) ? (Color)c : Color.white;
            set => SetColor("_Color", value);
        }

        public Texture mainTexture
        {
            get => values.TryGetValue("_MainTex", out var t) ? (Texture)t : null;
            set => SetTexture("_MainTex", value);
        }

        public void SetColor(string propertyName, Color value) { values[propertyName] = value; }
        public void SetFloat(string propertyName, float value) { values[propertyName] = value; }
        public void SetTexture(string propertyName, Texture value) { values[propertyName] = value; }
    }

    public class Renderer : Component
    {
        Material mat;

        public bool enabled { get; set; } = true;

        /// <summary>
        /// This renderer's own material: the first read (after creation, Instantiate or a set) makes a copy,
        /// so changing it leaves other renderers alone, as in Unity.
        /// </summary>
        public Material material
        {
            get
            {
                if (mat == null || mat.owner != this)
                {
                    mat = mat != null ? new Material(mat) : new Material();
                    mat.owner = this;
                }
                return mat;
            }
            set { mat = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    /// <summary>Draws nothing; its settings are ignored.</summary>
    public class LineRenderer : Renderer
    {
        public bool useWorldSpace { get; set; } = true;
        public void SetPosition(int index, Vector3 position) { }
        public void SetWidth(float start, float end) { }
    }

    public class ParticleSystem : Component
    {
        bool playing;
        bool emissionEnabled = true;
        internal float due;   // the particles owed since the last one that flew (Physics.Step sends them)

        public float emissionRate { get; set; } = 10f;
        public float startLifetime { get; set; } = 5f;
        public bool isPlaying => playing;

        /// <summary>A handle on this system's emission settings: setting enabled through a copy changes the system.</summary>
        public EmissionModule emission => new EmissionModule(this);

        public void Play() { playing = true; }
        public void Stop() { playing = false; }

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public bool enabled
            {
                get => system.emissionEnabled;
                set => system.emissionEnabled = value;
            }
        }
    }

    public class Light : Behaviour
    {
    }

    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style) { }
    }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }
}
