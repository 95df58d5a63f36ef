// Stand-in for the community TextureScale script: rescales a texture's pixels in place.
using System;
using UnityEngine;

public static class TextureScale
{
    // Each new pixel blends the four source pixels around the point it samples (pixel centres line
    // up, edges clamp). A size below one pixel becomes one pixel.
    public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
    {
        newWidth = Math.Max(newWidth, 1);
        newHeight = Math.Max(newHeight, 1);
        int width = tex.width, height = tex.height;
        Color32[] source = tex.GetPixels32();
        var scaled = new Color32[newWidth * newHeight];
        if (width > 0 && height > 0)
        {
            float ratioX = (float)width / newWidth, ratioY = (float)height / newHeight;
            for (int y = 0; y < newHeight; y++)
            {
                float sy = Math.Clamp((y + 0.5f) * ratioY - 0.5f, 0f, height - 1);
                int y0 = (int)sy, y1 = Math.Min(y0 + 1, height - 1);
                float ty = sy - y0;
                for (int x = 0; x < newWidth; x++)
                {
                    float sx = Math.Clamp((x + 0.5f) * ratioX - 0.5f, 0f, width - 1);
                    int x0 = (int)sx, x1 = Math.Min(x0 + 1, width - 1);
                    float tx = sx - x0;
                    Color bottom = Color.Lerp(source[y0 * width + x0], source[y0 * width + x1], tx);
                    Color top = Color.Lerp(source[y1 * width + x0], source[y1 * width + x1], tx);
                    scaled[y * newWidth + x] = Color.Lerp(bottom, top, ty);
                }
            }
        }
        tex.Resize(newWidth, newHeight);
        tex.SetPixels32(scaled);
        tex.Apply();
    }
}
