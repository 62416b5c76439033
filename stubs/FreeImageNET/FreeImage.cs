// Stand-in for the FreeImage .NET wrapper: image handles over System.Drawing bitmaps. Loads the
// formats System.Drawing reads (BMP, PNG, JPEG, GIF, TIFF, ICO); anything else gives a null
// handle. Written from the editor's callers; only the members they use.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace FreeImageAPI
{
    /// <summary>Handle of an image held by FreeImage.</summary>
    public struct FIBITMAP : IEquatable<FIBITMAP>
    {
        internal readonly int Id;

        internal FIBITMAP(int id)
        {
            Id = id;
        }

        public static readonly FIBITMAP Zero = new FIBITMAP(0);

        public bool IsNull => Id == 0;

        public bool Equals(FIBITMAP other) => Id == other.Id;
        public override bool Equals(object obj) => obj is FIBITMAP other && Equals(other);
        public override int GetHashCode() => Id;
        public static bool operator ==(FIBITMAP a, FIBITMAP b) => a.Id == b.Id;
        public static bool operator !=(FIBITMAP a, FIBITMAP b) => a.Id != b.Id;
    }

    public enum FREE_IMAGE_FORMAT
    {
        FIF_UNKNOWN = -1,
        FIF_BMP,
        FIF_ICO,
        FIF_JPEG,
        FIF_PNG,
        FIF_GIF,
        FIF_TIFF
    }

    [Flags]
    public enum FREE_IMAGE_LOAD_FLAGS
    {
        DEFAULT = 0
    }

    public enum FREE_IMAGE_FILTER
    {
        FILTER_CATMULLROM
    }

    public static class FreeImage
    {
        static readonly Dictionary<int, Bitmap> Images = new Dictionary<int, Bitmap>();
        static int _nextId;

        static FIBITMAP Add(Bitmap bitmap)
        {
            lock (Images)
            {
                int id = ++_nextId;
                Images[id] = bitmap;
                return new FIBITMAP(id);
            }
        }

        static Bitmap Get(FIBITMAP dib)
        {
            lock (Images)
            {
                Images.TryGetValue(dib.Id, out Bitmap bitmap);
                return bitmap;
            }
        }

        /// <summary>
        /// Loads an image file. The format found is written to <paramref name="format"/>; a file
        /// that cannot be read gives FIBITMAP.Zero and FIF_UNKNOWN.
        /// </summary>
        public static FIBITMAP LoadEx(string filename, FREE_IMAGE_LOAD_FLAGS flags, ref FREE_IMAGE_FORMAT format)
        {
            try
            {
                // Read through a copy so the file is not kept locked.
                using (FileStream stream = File.OpenRead(filename))
                using (Image image = Image.FromStream(stream))
                {
                    format = FormatOf(image.RawFormat);
                    return Add(new Bitmap(image));
                }
            }
            catch (Exception e) when (e is IOException || e is ArgumentException || e is UnauthorizedAccessException || e is OutOfMemoryException || e is NotSupportedException)
            {
                format = FREE_IMAGE_FORMAT.FIF_UNKNOWN;
                return FIBITMAP.Zero;
            }
        }

        static FREE_IMAGE_FORMAT FormatOf(ImageFormat f)
        {
            if (f.Equals(ImageFormat.Bmp) || f.Equals(ImageFormat.MemoryBmp)) return FREE_IMAGE_FORMAT.FIF_BMP;
            if (f.Equals(ImageFormat.Png)) return FREE_IMAGE_FORMAT.FIF_PNG;
            if (f.Equals(ImageFormat.Jpeg)) return FREE_IMAGE_FORMAT.FIF_JPEG;
            if (f.Equals(ImageFormat.Gif)) return FREE_IMAGE_FORMAT.FIF_GIF;
            if (f.Equals(ImageFormat.Tiff)) return FREE_IMAGE_FORMAT.FIF_TIFF;
            if (f.Equals(ImageFormat.Icon)) return FREE_IMAGE_FORMAT.FIF_ICO;
            return FREE_IMAGE_FORMAT.FIF_UNKNOWN;
        }

        /// <summary>A new transparent image of the given size; the bit depth and masks are not kept apart.</summary>
        public static FIBITMAP Allocate(int width, int height, int bpp, uint red_mask, uint green_mask, uint blue_mask)
        {
            return Add(new Bitmap(width, height, PixelFormat.Format32bppArgb));
        }

        /// <summary>Draws src into dst at left, top; false when either handle is null.</summary>
        public static bool Paste(FIBITMAP dst, FIBITMAP src, int left, int top, int alpha)
        {
            Bitmap target = Get(dst), source = Get(src);
            if (target == null || source == null)
                return false;
            using (Graphics g = Graphics.FromImage(target))
                g.DrawImage(source, left, top, source.Width, source.Height);
            return true;
        }

        /// <summary>A new image of the given size; a null handle gives a null handle.</summary>
        public static FIBITMAP Rescale(FIBITMAP dib, int dst_width, int dst_height, FREE_IMAGE_FILTER filter)
        {
            Bitmap source = Get(dib);
            if (source == null || dst_width <= 0 || dst_height <= 0)
                return FIBITMAP.Zero;
            Bitmap result = new Bitmap(dst_width, dst_height, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(result))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                using (ImageAttributes attributes = new ImageAttributes())
                {
                    attributes.SetWrapMode(WrapMode.TileFlipXY);
                    g.DrawImage(source, new Rectangle(0, 0, dst_width, dst_height), 0, 0, source.Width, source.Height, GraphicsUnit.Pixel, attributes);
                }
            }
            return Add(result);
        }

        /// <summary>A 24-bit RGB copy; a null handle gives a null handle.</summary>
        public static FIBITMAP ConvertTo24Bits(FIBITMAP dib)
        {
            Bitmap source = Get(dib);
            if (source == null)
                return FIBITMAP.Zero;
            Bitmap result = new Bitmap(source.Width, source.Height, PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(result))
                g.DrawImage(source, new Rectangle(0, 0, source.Width, source.Height));
            return Add(result);
        }

        /// <summary>A System.Drawing copy of the image, owned by the caller; null for a null handle.</summary>
        public static Bitmap GetBitmap(FIBITMAP dib)
        {
            Bitmap source = Get(dib);
            return source == null ? null : new Bitmap(source);
        }

        /// <summary>Frees the image and sets the handle to FIBITMAP.Zero.</summary>
        public static void UnloadEx(ref FIBITMAP dib)
        {
            if (dib.IsNull)
                return;
            Bitmap bitmap;
            lock (Images)
            {
                if (Images.TryGetValue(dib.Id, out bitmap))
                    Images.Remove(dib.Id);
            }
            bitmap?.Dispose();
            dib = FIBITMAP.Zero;
        }
    }
}
