// Stand-in for Unity's Texture and Texture2D. A Texture2D keeps its pixels as 8-bit RGBA, row by row
// from the bottom-left corner as Unity orders them; nothing is uploaded or drawn. EncodeToPNG writes
// a real PNG file and LoadImage reads one back (see Png.cs).
using System;

namespace UnityEngine
{
    public enum FilterMode
    {
        Bilinear = 1
    }

    public enum TextureFormat
    {
        RGBA32 = 4,
        ARGB32 = 5
    }

    public class Texture : Object
    {
        internal int widthField;
        internal int heightField;

        protected Texture() { }

        public int width { get { return widthField; } }
        public int height { get { return heightField; } }

        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public int anisoLevel { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        Color32[] pixels;

        // A blank (transparent) texture, as the placeholder Resources.Load gives for art not shipped.
        internal Texture2D() : this(8, 8, TextureFormat.RGBA32, false) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            widthField = Math.Max(width, 0);
            heightField = Math.Max(height, 0);
            pixels = new Color32[widthField * heightField];
        }

        // Uploads the changes to the graphics card in Unity; here the pixels are already in place.
        public void Apply() { }

        public Color[] GetPixels()
        {
            var colors = new Color[pixels.Length];
            for (int i = 0; i < pixels.Length; i++) colors[i] = pixels[i];
            return colors;
        }

        public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }

        public void SetPixels(Color[] colors)
        {
            if (!EnoughPixels(colors == null ? 0 : colors.Length, pixels.Length, "SetPixels")) return;
            for (int i = 0; i < pixels.Length; i++) pixels[i] = colors[i];
        }

        public void SetPixels32(Color32[] colors)
        {
            if (!EnoughPixels(colors == null ? 0 : colors.Length, pixels.Length, "SetPixels32")) return;
            Array.Copy(colors, pixels, pixels.Length);
        }

        // Writes a block of pixels (row by row from its bottom-left corner) at (x, y).
        public void SetPixels32(int x, int y, int blockWidth, int blockHeight, Color32[] colors)
        {
            if (blockWidth < 0 || blockHeight < 0 || x < 0 || y < 0 || x + blockWidth > widthField || y + blockHeight > heightField)
            {
                Debug.LogError("Texture rectangle is out of bounds (" + x + " + " + blockWidth + " > " + widthField
                    + " or " + y + " + " + blockHeight + " > " + heightField + ")");
                return;
            }
            if (!EnoughPixels(colors == null ? 0 : colors.Length, blockWidth * blockHeight, "SetPixels32")) return;
            for (int row = 0; row < blockHeight; row++)
                Array.Copy(colors, row * blockWidth, pixels, (y + row) * widthField + x, blockWidth);
        }

        static bool EnoughPixels(int given, int needed, string method)
        {
            if (given >= needed) return true;
            Debug.LogError(method + " called with invalid number of pixels in the array");
            return false;
        }

        // Changes the size; the pixels are undefined afterwards in Unity, blank here.
        public bool Resize(int width, int height)
        {
            if (width < 0 || height < 0)
            {
                Debug.LogError("Texture has out of range width / height");
                return false;
            }
            widthField = width;
            heightField = height;
            pixels = new Color32[width * height];
            return true;
        }

        public byte[] EncodeToPNG() { return Png.Encode(widthField, heightField, pixels); }

        // Replaces size and pixels with the PNG image's; false (and the texture unchanged) if the
        // data is not a PNG image this stand-in reads.
        public bool LoadImage(byte[] data)
        {
            if (!Png.TryDecode(data, out int w, out int h, out Color32[] decoded)) return false;
            widthField = w;
            heightField = h;
            pixels = decoded;
            return true;
        }
    }
}
