// Stand-in for the Unity engine (UnityEngine): Texture2D with real pixels (PNG through BigGustave) and TextureFormat.
using System;
using BigGustave;

namespace UnityEngine
{
    /// <summary>
    /// In this stub the mipmap flag of the constructor is ignored and only one level of pixels is
    /// kept, whereas Unity builds a full mip chain when the flag is true.
    /// </summary>
    public enum TextureFormat
    {
        RGB24,
        ARGB32
    }

    // Pixels row by row from the bottom left; one mip level; RGB24 keeps alpha at 1.
    public class Texture2D : Object
    {
        public int width;
        public int height;
        public TextureFormat format;

        private Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) {
            Resize(width, height, format);
        }

        private void Resize(int width, int height, TextureFormat format) {
            this.width = width;
            this.height = height;
            this.format = format;
            pixels = new Color[width * height];
            for (int i = 0; i < pixels.Length; i++) {
                Store(i, new Color(0, 0, 0, 0));
            }
        }

        private void Store(int i, Color c) {
            if (format == TextureFormat.RGB24) {
                c.a = 1;
            }
            pixels[i] = c;
        }

        public Color[] GetPixels(int miplevel = 0) {
            return (Color[])pixels.Clone();
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight) {
            Color[] block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++) {
                // A block that runs past the right edge is not checked here and reads on into the
                // next row, whereas Unity reports an out-of-bounds rectangle.
                Array.Copy(pixels, (y + j) * width + x, block, j * blockWidth, blockWidth);
            }
            return block;
        }

        public void SetPixels(Color[] colors, int miplevel = 0) {
            for (int i = 0; i < pixels.Length; i++) {
                Store(i, colors[i]);
            }
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors) {
            for (int j = 0; j < blockHeight; j++) {
                for (int i = 0; i < blockWidth; i++) {
                    Store((y + j) * width + x + i, colors[j * blockWidth + i]);
                }
            }
        }

        // Bilinear between pixel centres, repeating at the edges.
        public Color GetPixelBilinear(float u, float v) {
            float fx = u * width - 0.5f;
            float fy = v * height - 0.5f;
            int x0 = (int)Math.Floor(fx);
            int y0 = (int)Math.Floor(fy);
            Color bottom = Color.Lerp(Pixel(x0, y0), Pixel(x0 + 1, y0), fx - x0);
            Color top = Color.Lerp(Pixel(x0, y0 + 1), Pixel(x0 + 1, y0 + 1), fx - x0);
            return Color.Lerp(bottom, top, fy - y0);
        }

        private Color Pixel(int x, int y) {
            x = ((x % width) + width) % width;
            y = ((y % height) + height) % height;
            return pixels[y * width + x];
        }

        // Pixels are used as they are set.
        public void Apply() {
        }

        // The screen is never drawn, so what is read is black.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) {
            for (int j = 0; j < (int)source.height && destY + j < height; j++) {
                for (int i = 0; i < (int)source.width && destX + i < width; i++) {
                    Store((destY + j) * width + destX + i, Color.black);
                }
            }
        }

        public byte[] EncodeToPNG() {
            PngBuilder builder = PngBuilder.Create(width, height, format != TextureFormat.RGB24);
            for (int y = 0; y < height; y++) {
                for (int x = 0; x < width; x++) {
                    Color c = pixels[y * width + x];
                    builder.SetPixel(new Pixel(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a), false), x, height - 1 - y);
                }
            }
            return builder.Save(new PngBuilder.SaveOptions());
        }

        private static byte ToByte(float f) {
            return (byte)Math.Round(Math.Clamp(f, 0f, 1f) * 255);
        }

        // The texture takes the image's size, as ARGB32; false when the bytes are not a PNG image.
        public bool LoadImage(byte[] data) {
            Png png;
            try {
                // Unity's LoadImage also accepts JPG data. Here only PNG opens, so JPG bytes
                // return false.
                png = Png.Open(data, (IChunkVisitor)null);
            } catch (Exception) {
                return false;
            }
            Resize(png.Width, png.Height, TextureFormat.ARGB32);
            for (int y = 0; y < height; y++) {
                for (int x = 0; x < width; x++) {
                    Pixel p = png.GetPixel(x, height - 1 - y);
                    pixels[y * width + x] = new Color(p.R / 255f, p.G / 255f, p.B / 255f, p.A / 255f);
                }
            }
            return true;
        }
    }
}
