/*
 * Converts images in both directions through an in-memory PNG: Image to frozen BitmapImage, and
 * BitmapSource to Bitmap. A null input gives null.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BelraLor.Helpers
{
    /// <summary>
    /// Conversions between Windows Forms images and WPF image sources.
    /// </summary>
    public static class ImageExtension
    {
        public static ImageSource ToImageSource(this Image image)
        {
            if (image == null)
                return null;
            using (var stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                stream.Position = 0;
                var bitmap = new BitmapImage();
                bitmap.BeginInit();
                // OnLoad makes EndInit read the whole stream, so the using block can dispose it
                // while the bitmap stays usable.
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.StreamSource = stream;
                bitmap.EndInit();
                // A frozen bitmap cannot change and can be used from threads other than the one
                // that made it.
                bitmap.Freeze();
                return bitmap;
            }
        }

        public static Image ToImage(this BitmapSource source)
        {
            if (source == null)
                return null;
            // Not disposed here: a GDI+ Bitmap built from a stream needs that stream for its whole
            // life.
            var stream = new MemoryStream();
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(source));
            encoder.Save(stream);
            stream.Position = 0;
            return new Bitmap(stream);
        }
    }
}
