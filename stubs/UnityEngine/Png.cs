// The stand-in's own PNG writer and reader behind Texture2D.EncodeToPNG and LoadImage (Unity itself
// has no such public type). It writes 8-bit RGBA, non-interlaced images with unfiltered rows, and reads
// back only such images: the PNGs read here are the game's own cache files.
// PNG rows run top to bottom; Unity's pixel rows run bottom to top, so rows are flipped both ways.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    internal static class Png
    {
        static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        static readonly uint[] crcTable = MakeCrcTable();

        static uint[] MakeCrcTable()
        {
            var table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                table[n] = c;
            }
            return table;
        }

        static uint Crc(byte[] data, int offset, int count)
        {
            uint c = 0xFFFFFFFFu;
            for (int i = offset; i < offset + count; i++) c = crcTable[(c ^ data[i]) & 0xFF] ^ (c >> 8);
            return c ^ 0xFFFFFFFFu;
        }

        static void WriteUInt(Stream s, uint value)
        {
            s.WriteByte((byte)(value >> 24));
            s.WriteByte((byte)(value >> 16));
            s.WriteByte((byte)(value >> 8));
            s.WriteByte((byte)value);
        }

        static uint ReadUInt(byte[] data, int offset)
        {
            return (uint)(data[offset] << 24 | data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3]);
        }

        static void WriteChunk(Stream s, string type, byte[] body)
        {
            var typeAndBody = new byte[4 + body.Length];
            Encoding.ASCII.GetBytes(type, 0, 4, typeAndBody, 0);
            Array.Copy(body, 0, typeAndBody, 4, body.Length);
            WriteUInt(s, (uint)body.Length);
            s.Write(typeAndBody, 0, typeAndBody.Length);
            WriteUInt(s, Crc(typeAndBody, 0, typeAndBody.Length));
        }

        // An empty texture has no PNG form: it gives no bytes.
        internal static byte[] Encode(int width, int height, Color32[] pixels)
        {
            if (width <= 0 || height <= 0) return new byte[0];
            var header = new MemoryStream();
            WriteUInt(header, (uint)width);
            WriteUInt(header, (uint)height);
            header.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);

            var raw = new byte[height * (1 + width * 4)];
            int o = 0;
            for (int row = 0; row < height; row++)
            {
                raw[o++] = 0;
                int y = height - 1 - row;
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[y * width + x];
                    raw[o++] = c.r;
                    raw[o++] = c.g;
                    raw[o++] = c.b;
                    raw[o++] = c.a;
                }
            }
            var compressed = new MemoryStream();
            using (var z = new ZLibStream(compressed, CompressionLevel.Optimal, true)) z.Write(raw, 0, raw.Length);

            var png = new MemoryStream();
            png.Write(Signature, 0, Signature.Length);
            WriteChunk(png, "IHDR", header.ToArray());
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        internal static bool TryDecode(byte[] data, out int width, out int height, out Color32[] pixels)
        {
            width = height = 0;
            pixels = null;
            try { return Decode(data, ref width, ref height, ref pixels); }
            catch (Exception e) when (e is InvalidDataException || e is IndexOutOfRangeException || e is ArgumentException || e is OverflowException)
            {
                return false;
            }
        }

        // Reads what Encode writes: 8-bit RGBA, not interlaced, every row unfiltered.
        static bool Decode(byte[] data, ref int width, ref int height, ref Color32[] pixels)
        {
            if (data == null || data.Length < Signature.Length) return false;
            for (int i = 0; i < Signature.Length; i++) if (data[i] != Signature[i]) return false;

            int w = 0, h = 0;
            var idat = new MemoryStream();
            int pos = Signature.Length;
            bool ended = false;
            while (!ended && pos + 12 <= data.Length)
            {
                int length = checked((int)ReadUInt(data, pos));
                string type = Encoding.ASCII.GetString(data, pos + 4, 4);
                int body = pos + 8;
                if (body + length + 4 > data.Length) return false;
                if (Crc(data, pos + 4, length + 4) != ReadUInt(data, body + length)) return false;
                if (type == "IHDR")
                {
                    w = checked((int)ReadUInt(data, body));
                    h = checked((int)ReadUInt(data, body + 4));
                    if (data[body + 8] != 8 || data[body + 9] != 6 || data[body + 12] != 0 || w <= 0 || h <= 0) return false;
                }
                else if (type == "IDAT") idat.Write(data, body, length);
                else if (type == "IEND") ended = true;
                pos = body + length + 4;
            }
            if (w == 0 || (long)w * h * 4 > int.MaxValue) return false;

            int stride = w * 4 + 1;
            var raw = new byte[h * stride];
            idat.Position = 0;
            using (var z = new ZLibStream(idat, CompressionMode.Decompress))
            {
                int read = 0, n;
                while (read < raw.Length && (n = z.Read(raw, read, raw.Length - read)) > 0) read += n;
                if (read < raw.Length) return false;
            }

            var result = new Color32[w * h];
            for (int row = 0; row < h; row++)
            {
                int p = row * stride;
                if (raw[p++] != 0) return false;
                int y = h - 1 - row;
                for (int x = 0; x < w; x++, p += 4) result[y * w + x] = new Color32(raw[p], raw[p + 1], raw[p + 2], raw[p + 3]);
            }
            width = w;
            height = h;
            pixels = result;
            return true;
        }
    }
}
