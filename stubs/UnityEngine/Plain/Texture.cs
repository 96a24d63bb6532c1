// Stand-in for the Unity engine: Texture, Texture2D and RenderTexture. Plain: a Texture2D keeps its
// pixels in memory and encodes/decodes PNG; nothing is uploaded or drawn.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    /// <summary>
    /// Texture2D keeps a Color32 array, indexed y * width + x with row 0 at the bottom, whatever
    /// format it is given. It writes that array as an RGBA PNG in a single IDAT chunk and reads
    /// 8-bit PNGs back through a small zlib and row-filter decoder. RenderTexture only holds its
    /// settings and the active target, and nothing is created on a GPU as Unity does.
    /// </summary>
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        Color32[] m_Pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
        {
            name = "";
            this.format = format;
            mipmapCount = mipmap ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(width, height)), 2)) : 1;
            Alloc(width, height);
        }

        public TextureFormat format { get; private set; }
        public int mipmapCount { get; private set; }
        public override int width { get { return base.width; } set { } }
        public override int height { get { return base.height; } set { } }

        void Alloc(int w, int h)
        {
            base.width = Math.Max(0, w);
            base.height = Math.Max(0, h);
            m_Pixels = new Color32[base.width * base.height];
        }

        void Fill(Color c)
        {
            Color32 p = c;
            for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = p;
        }
        /// <summary>
        /// Does nothing here, whereas Unity's Apply uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        public void SetPixel(int x, int y, Color color)
        {
            // Coordinates outside the texture are dropped here, while Unity clamps or repeats them
            // by the texture's wrap mode.
            if (x >= 0 && y >= 0 && x < width && y < height) m_Pixels[y * width + x] = color;
        }

        // Copies from the active render target: nothing is rendered here, so the area becomes clear.
        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++)
                    SetPixel(destX + i, destY + j, new Color(0f, 0f, 0f, 0f));
        }

        public byte[] EncodeToPNG() { return Png.Encode(width, height, m_Pixels); }

        // JPEG is not encoded here: the bytes are the PNG of the texture, which LoadImage reads back.
        public byte[] EncodeToJPG() { return EncodeToPNG(); }

        /// <summary>
        /// Only PNG is decoded. For a JPEG, just its frame size is read and the texture is filled
        /// grey, where Unity decodes the image. Any other data gives an 8x8 magenta texture and
        /// false.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            int w, h;
            Color32[] px = Png.Decode(data, out w, out h);
            if (px == null)
            {
                if (!Png.JpegSize(data, out w, out h)) { Alloc(8, 8); Fill(new Color(1f, 0f, 1f, 1f)); return false; }
                Alloc(w, h);
                Fill(Color.gray);
                return true;
            }
            Alloc(w, h);
            m_Pixels = px;
            return true;
        }

        static class Png
        {
            static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
            static uint[] s_Crc;

            static uint Crc(byte[] b, int off, int len)
            {
                if (s_Crc == null)
                {
                    uint[] t = new uint[256];
                    for (uint n = 0; n < 256; n++)
                    {
                        uint c = n;
                        for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                        t[n] = c;
                    }
                    s_Crc = t;
                }
                uint r = 0xFFFFFFFFu;
                for (int i = off; i < off + len; i++) r = s_Crc[(r ^ b[i]) & 0xFF] ^ (r >> 8);
                return r ^ 0xFFFFFFFFu;
            }

            static void Chunk(Stream s, string type, byte[] data)
            {
                byte[] buf = new byte[data.Length + 4];
                for (int i = 0; i < 4; i++) buf[i] = (byte)type[i];
                Array.Copy(data, 0, buf, 4, data.Length);
                WriteBE(s, (uint)data.Length);
                s.Write(buf, 0, buf.Length);
                WriteBE(s, Crc(buf, 0, buf.Length));
            }

            static void WriteBE(Stream s, uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
            static int ReadBE(byte[] b, int o) { return (b[o] << 24) | (b[o + 1] << 16) | (b[o + 2] << 8) | b[o + 3]; }

            // Unity's rows run bottom-up; PNG rows run top-down.
            public static byte[] Encode(int w, int h, Color32[] px)
            {
                MemoryStream raw = new MemoryStream();
                using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true))
                {
                    byte[] row = new byte[1 + w * 4];
                    for (int y = h - 1; y >= 0; y--)
                    {
                        for (int x = 0; x < w; x++)
                        {
                            Color32 c = px[y * w + x];
                            row[1 + x * 4] = c.r; row[2 + x * 4] = c.g; row[3 + x * 4] = c.b; row[4 + x * 4] = c.a;
                        }
                        z.Write(row, 0, row.Length);
                    }
                }
                MemoryStream ms = new MemoryStream();
                ms.Write(Signature, 0, 8);
                MemoryStream ihdr = new MemoryStream();
                WriteBE(ihdr, (uint)w); WriteBE(ihdr, (uint)h);
                ihdr.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
                Chunk(ms, "IHDR", ihdr.ToArray());
                Chunk(ms, "IDAT", raw.ToArray());
                Chunk(ms, "IEND", new byte[0]);
                return ms.ToArray();
            }

            // Reads 8-bit grey, RGB, grey+alpha and RGBA PNGs without interlacing; anything else is null.
            public static Color32[] Decode(byte[] d, out int w, out int h)
            {
                w = h = 0;
                if (d == null || d.Length < 33) return null;
                for (int i = 0; i < 8; i++) if (d[i] != Signature[i]) return null;
                w = ReadBE(d, 16); h = ReadBE(d, 20);
                int depth = d[24], type = d[25], interlace = d[28];
                int bpp = type == 0 ? 1 : type == 2 ? 3 : type == 4 ? 2 : type == 6 ? 4 : 0;
                if (depth != 8 || bpp == 0 || interlace != 0 || w <= 0 || h <= 0) return null;
                MemoryStream idat = new MemoryStream();
                for (int p = 8; p + 8 <= d.Length;)
                {
                    int len = ReadBE(d, p);
                    string t = System.Text.Encoding.ASCII.GetString(d, p + 4, 4);
                    if (t == "IDAT") idat.Write(d, p + 8, len);
                    if (t == "IEND") break;
                    p += 12 + len;
                }
                idat.Position = 0;
                int stride = w * bpp;
                byte[] data = new byte[(stride + 1) * h];
                using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress))
                {
                    int read = 0, n;
                    while (read < data.Length && (n = z.Read(data, read, data.Length - read)) > 0) read += n;
                }
                Color32[] px = new Color32[w * h];
                byte[] prev = new byte[stride], cur = new byte[stride];
                for (int y = 0; y < h; y++)
                {
                    int f = data[y * (stride + 1)];
                    Array.Copy(data, y * (stride + 1) + 1, cur, 0, stride);
                    for (int i = 0; i < stride; i++)
                    {
                        int a = i >= bpp ? cur[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
                        int pred = f == 1 ? a : f == 2 ? b : f == 3 ? (a + b) / 2 : f == 4 ? Paeth(a, b, c) : 0;
                        cur[i] = (byte)(cur[i] + pred);
                    }
                    for (int x = 0; x < w; x++)
                    {
                        int o = x * bpp;
                        Color32 col = bpp == 1 ? new Color32(cur[o], cur[o], cur[o], 255) : bpp == 2 ? new Color32(cur[o], cur[o], cur[o], cur[o + 1])
                            : bpp == 3 ? new Color32(cur[o], cur[o + 1], cur[o + 2], 255) : new Color32(cur[o], cur[o + 1], cur[o + 2], cur[o + 3]);
                        px[(h - 1 - y) * w + x] = col;
                    }
                    byte[] t = prev; prev = cur; cur = t;
                }
                return px;
            }

            static int Paeth(int a, int b, int c)
            {
                int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
                return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
            }

            public static bool JpegSize(byte[] d, out int w, out int h)
            {
                w = h = 0;
                if (d == null || d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return false;
                for (int p = 2; p + 9 < d.Length;)
                {
                    if (d[p] != 0xFF) return false;
                    int m = d[p + 1], len = (d[p + 2] << 8) | d[p + 3];
                    if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                    {
                        h = (d[p + 5] << 8) | d[p + 6];
                        w = (d[p + 7] << 8) | d[p + 8];
                        return w > 0 && h > 0;
                    }
                    p += 2 + len;
                }
                return false;
            }
        }
    }

    public class RenderTexture : Texture
    {
        static RenderTexture s_Active;
        bool m_Created;

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth, format, RenderTextureReadWrite.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            name = "";
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }

        public static RenderTexture active { get { return s_Active; } set { s_Active = value; } }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public int antiAliasing { get; set; } = 1;
        public bool useMipMap { get; set; }
        public void Release() { m_Created = false; }
    }

    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum AnisotropicFiltering { Disable, Enable, ForceEnable }
    public enum RenderTextureReadWrite { Default, Linear, sRGB }

    public enum TextureFormat
    {
        Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14,
        PVRTC_RGB2 = 30, PVRTC_RGBA2 = 31, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33, ETC_RGB4 = 34, ATC_RGB4 = 35, ATC_RGBA8 = 36
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, ARGB2101010 = 8,
        DefaultHDR = 9, ARGBFloat = 11, RGFloat = 12, RGHalf = 13, RFloat = 14, RHalf = 15, R8 = 16, ARGBInt = 17, RGInt = 18, RInt = 19, BGRA32 = 20
    }
}
