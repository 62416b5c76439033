/*
 * Builds the minimap tab's image. The constructor first asks the shared helper to load its stored
 * minimap data, then loads the texture from the path the helper returns. LoadImage decodes one
 * frame from a pak file stream and copies its pixels into a new bitmap. It returns null for an
 * empty path, an invalid stream or any exception.
 */
using EoCPlugin;
using BelraLor;
using DortaLor;
using LSFrameworkPluginCSharp;
using System;
using System.Windows.Media.Imaging;

namespace EoCUI.TEAnalyzer.MVVM.ViewModels
{
    internal class MinimapViewModel : AbstractViewModel
    {
        public TEAnalyzerHelper Helper { get; }

        public BitmapSource Minimap { get; }

        public MinimapViewModel(TEAnalyzerHelper helper)
        {
            Helper = helper;

            // Load the stored minimap 
            Helper.LoadMinimapData();
            // Load the actual minimap data file
            Minimap = LoadImage(Helper.GetMinimapTexturePath());
        }
        private BitmapSource LoadImage(string filename, int frameIndex = 0)
        {
            if (String.IsNullOrEmpty(filename))
            {
                return null;
            }

            try
            {
                using (MPakFileStreamReader importStream = new MPakFileStreamReader(filename))
                {
                    if (!((IPakFileStream)importStream).IsValid) return null;

                    BitmapFrame frame = BitmapDecoder.Create(importStream, BitmapCreateOptions.None, BitmapCacheOption.None).Frames[frameIndex];

                    // Stride is the number of bytes in one row: a 256-pixel-wide frame at 32 bits
                    // per pixel gives 256 × 4 = 1024 bytes, and the buffer holds height × stride
                    // bytes.
                    int stride = frame.PixelWidth * (frame.Format.BitsPerPixel / 8);
                    byte[] array = new byte[frame.PixelHeight * stride];

                    // Copying the pixels into a separate array gives a bitmap that no longer reads
                    // from the stream, which is closed when the using block ends.
                    frame.CopyPixels(array, stride, 0);
                    return BitmapSource.Create(frame.PixelWidth, frame.PixelHeight, frame.DpiX, frame.DpiY, frame.Format,
                        frame.Palette, array, stride);
                }

            }
            catch
            {
                // Any read or decode failure, including a frameIndex past the last frame, yields
                // null and never an exception.
                return null;
            }
        }

    }
}
