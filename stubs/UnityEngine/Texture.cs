// Stand-in of Unity's Texture, Texture2D, RenderTexture and ImageConversion (UnityEngine), written for this project's scripts; not Unity's code.
using System;
using SkiaSharp;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8, RGB24, RGBA32 }

    public enum RenderTextureFormat { ARGB32 }

    public enum FilterMode { Point, Bilinear }

    public enum TextureWrapMode { Repeat }

    public class Texture : Object
    {
        // Row 0 is the bottom row, as in Unity's texture coordinates.
        internal Color[] pixels;

        protected Texture(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public int width { get; }

        public int height { get; }

        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : base(width, height)
        {
            this.format = format;
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = Store(Color.clear);
        }

        public TextureFormat format { get; }

        // Every format here has 8 bits a channel, so values read back as whole 1/255 steps.
        private Color Store(Color c)
        {
            Color32 q = c;
            if (format == TextureFormat.Alpha8)
                q = new Color32(0, 0, 0, q.a);
            else if (format == TextureFormat.RGB24)
                q.a = 255;
            return q;
        }

        public Color GetPixel(int x, int y)
        {
            // Textures repeat, Unity's default wrap mode.
            x = ((x % width) + width) % width;
            y = ((y % height) + height) % height;
            return pixels[y * width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
                pixels[y * width + x] = Store(color);
        }

        public void SetPixels32(Color32[] colors)
        {
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = Store(colors[i]);
        }

        /// <summary>
        /// Empty, as pixels live only in memory here, while Unity's Apply uploads them to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture from = RenderTexture.active;
            // With no active render texture nothing is read here, where Unity reads from the
            // screen's back buffer.
            if (from == null)
                return;

            int sx = (int)source.x;
            int sy = (int)source.y;
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int fx = sx + x, fy = sy + y, tx = destX + x, ty = destY + y;
                    if (fx >= 0 && fy >= 0 && fx < from.width && fy < from.height && tx >= 0 && ty >= 0 && tx < width && ty < height)
                        pixels[ty * width + tx] = Store(from.pixels[fy * from.width + fx]);
                }
            }
        }

        /// <summary>
        /// Leaves format and pixels unchanged, while Unity's Compress converts the texture to a
        /// compressed format.
        /// </summary>
        public void Compress(bool highQuality)
        {
        }
    }

    public static class ImageConversion
    {
        public static byte[] EncodeToJPG(this Texture2D tex, int quality)
        {
            int w = tex.width, h = tex.height;
            byte[] bytes = new byte[w * h * 4];
            for (int y = 0; y < h; y++)
            {
                // JPEG rows run top-down, the texture's bottom-up.
                int row = (h - 1 - y) * w;
                for (int x = 0; x < w; x++)
                {
                    Color32 c = tex.pixels[row + x];
                    int i = (y * w + x) * 4;
                    bytes[i] = c.r;
                    bytes[i + 1] = c.g;
                    bytes[i + 2] = c.b;
                    bytes[i + 3] = 255;
                }
            }

            SKImageInfo info = new(w, h, SKColorType.Rgba8888, SKAlphaType.Opaque);
            using SKImage image = SKImage.FromPixelCopy(info, bytes);
            using SKData data = image.Encode(SKEncodedImageFormat.Jpeg, Math.Clamp(quality, 1, 100));
            return data.ToArray();
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) : base(width, height)
        {
        }

        public static RenderTexture active { get; set; }

        /// <summary>
        /// A fresh texture on each call that is never reused, where Unity hands out pooled ones
        /// that ReleaseTemporary returns.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depth, RenderTextureFormat format) =>
            new(width, height, depth);

        public static void ReleaseTemporary(RenderTexture temp)
        {
        }
    }

    public struct RenderTextureDescriptor
    {
        /// <summary>
        /// The format argument is dropped here, while Unity's descriptor keeps it as its color
        /// format.
        /// </summary>
        public RenderTextureDescriptor(int width, int height, RenderTextureFormat format, int depthBufferBits)
        {
            this.width = width;
            this.height = height;
            this.depthBufferBits = depthBufferBits;
        }

        public int width { get; }

        public int height { get; }

        public int depthBufferBits { get; set; }
    }
}
