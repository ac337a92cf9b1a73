// Stand-in for Mono.Android's Android.Graphics and Android.Text: bitmaps decoded from the app's
// drawables (StbImageSharp), paints that measure text, and a canvas that records what is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content.Res;
using StbImageSharp;

namespace Android.Graphics
{
    /// <summary> Pixels as Android's ARGB ints, row 0 at the top. </summary>
    public class Bitmap : Java.Lang.Object, IDisposable
    {
        private int[] _pixels;

        internal Bitmap(int width, int height, int[] pixels)
        {
            Width = width;
            Height = height;
            _pixels = pixels;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }

        /// <summary>
        /// Copies the width x height area at (x, y) into pixels: source row r goes to
        /// pixels[offset + r * stride]; a negative stride writes the rows bottom-up.
        /// </summary>
        public void GetPixels(int[] pixels, int offset, int stride, int x, int y, int width, int height)
        {
            if (_pixels == null)
            {
                throw new InvalidOperationException("Can't call getPixels() on a recycled bitmap");
            }
            if (x < 0 || y < 0 || width < 0 || height < 0 || x + width > Width || y + height > Height)
            {
                throw new ArgumentException("x, y, width and height must lie inside the bitmap");
            }
            if (Math.Abs(stride) < width)
            {
                throw new ArgumentException("abs(stride) must be >= width");
            }
            for (int row = 0; row < height; row++)
            {
                Array.Copy(_pixels, (y + row) * Width + x, pixels, offset + row * stride, width);
            }
        }

        public void Dispose()
        {
            _pixels = null;
        }
    }

    public class BitmapFactory
    {
        public static Bitmap DecodeResource(Resources res, int id)
        {
            using (Stream stream = File.OpenRead(res.FileOf(id, "Drawable")))
            {
                ImageResult image = ImageResult.FromStream(stream, ColorComponents.RedGreenBlueAlpha);
                var pixels = new int[image.Width * image.Height];
                for (int i = 0; i < pixels.Length; i++)
                {
                    byte[] d = image.Data;
                    pixels[i] = (d[4 * i + 3] << 24) | (d[4 * i] << 16) | (d[4 * i + 1] << 8) | d[4 * i + 2];
                }
                return new Bitmap(image.Width, image.Height, pixels);
            }
        }
    }

    /// <summary> Records the texts and drawables drawn on it. </summary>
    public class Canvas : Java.Lang.Object
    {
        internal readonly List<string> Texts = new List<string>();
        internal readonly List<string> Drawables = new List<string>();

        internal Canvas()
        {
        }

        public virtual void DrawText(string text, float x, float y, Paint paint)
        {
            Texts.Add(text);
        }

        internal void DrawDrawable(string name)
        {
            Drawables.Add(name);
        }
    }

    /// <summary>
    /// Text is measured as a bold sans face: each glyph 0.6 of the text size wide (spaces 0.3)
    /// times TextScaleX, capitals 0.72 of the size tall, descenders 0.2 below the baseline.
    /// </summary>
    public class Paint : Java.Lang.Object
    {
        private Typeface _typeface;

        public virtual bool AntiAlias { get; set; }
        public virtual Align TextAlign { get; set; }
        public virtual float TextScaleX { get; set; }
        public virtual float TextSize { get; set; }

        public Paint()
        {
            TextAlign = Align.Left;
            TextScaleX = 1;
            TextSize = 12;
        }

        public void GetTextBounds(string text, int start, int end, Rect bounds)
        {
            float width = 0;
            bool descender = false;
            for (int i = start; i < end; i++)
            {
                width += (text[i] == ' ' ? 0.3f : 0.6f) * TextSize * TextScaleX;
                descender |= "gjpqy,;".IndexOf(text[i]) >= 0;
            }
            bool empty = end <= start;
            bounds.Left = 0;
            bounds.Right = (int)Math.Round(width);
            bounds.Top = empty ? 0 : -(int)Math.Round(0.72f * TextSize);
            bounds.Bottom = descender ? (int)Math.Round(0.2f * TextSize) : 0;
        }

        public virtual Typeface SetTypeface(Typeface typeface)
        {
            _typeface = typeface;
            return _typeface;
        }

        public class Align : Java.Lang.Object
        {
            private readonly string _name;

            private Align(string name)
            {
                _name = name;
            }

            public static Align Center { get; } = new Align("CENTER");
            internal static readonly Align Left = new Align("LEFT");

            public override string ToString()
            {
                return _name;
            }
        }
    }

    public class Rect : Java.Lang.Object
    {
        public Rect()
        {
        }

        public int Left { get; internal set; }
        public int Top { get; internal set; }
        public int Right { get; internal set; }
        public int Bottom { get; internal set; }
    }

    public class Typeface : Java.Lang.Object
    {
        private Typeface()
        {
        }

        public static Typeface DefaultBold { get; } = new Typeface();
    }
}

namespace Android.Text
{
    public class TextPaint : Android.Graphics.Paint
    {
        public TextPaint()
        {
        }
    }
}
