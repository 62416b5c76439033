/*
 * Wraps a WPF WriteableBitmap for direct pixel writes through an int pointer into its back buffer.
 * BeginDraw locks the bitmap and returns a disposable context. The line and clear methods then
 * write 32-bit values. FinishDraw runs from that context or from Dispose; it marks the whole image
 * dirty and unlocks it. Dispose then freezes the bitmap and drops the reference.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Interop;

namespace BelraLor
{
    public class WriteableBitmapEx
                : IDisposable
    {

        private WriteableBitmap bitmap;

        private bool disposed = false;

        private unsafe bool IsLocked
        {
            get
            {
                return backBuffer != null;
            }
        }

        /// <summary>
        /// This pointer is non-null only between BeginDraw and FinishDraw, and it serves as the
        /// lock flag. The drawing methods do not check it.
        /// </summary>
        private unsafe int* backBuffer = null;


        public unsafe WriteableBitmapEx(WriteableBitmap bitmap)
        {
            this.bitmap = bitmap;
        }

        public unsafe WriteableBitmapEx(int pixelWidth, int pixelHeight, double dpiX, double dpiY, PixelFormat pixelFormat)
        {
            this.bitmap = new WriteableBitmap(pixelWidth, pixelHeight, dpiX, dpiY, pixelFormat, null);
        }

        public static implicit operator WriteableBitmap(WriteableBitmapEx bitmap)
        {
            return bitmap.bitmap;
        }

        public unsafe DrawingContext BeginDraw()
        {
            // A nested BeginDraw returns a context with no bitmap, whose Dispose does nothing, so
            // only the outer context unlocks.
            if (this.IsLocked)
                return new DrawingContext(null);

            this.bitmap.Lock();
            this.backBuffer = (int*)this.bitmap.BackBuffer;
            return new DrawingContext(this);
        }

        public unsafe void FinishDraw()
        {
            if (!this.IsLocked)
                return;

            this.bitmap.AddDirtyRect(new Int32Rect(0, 0, this.bitmap.PixelWidth, this.bitmap.PixelHeight));
            this.bitmap.Unlock();
            this.backBuffer = null;
        }

        public unsafe void DrawVerticalLine(int x, int y, int length, int color)
        {
            for (int j = y; j < length; j++)
            {
                // Indexing is row-major: pixel (3, 2) on an image 10 pixels wide is element 23.
                int index = j * bitmap.PixelWidth + x;
                this.backBuffer[index] = color;
            }
        }

        public unsafe void DrawHorizontalLine(int x, int y, int length, int color)
        {
            for (int i = x; i < length; i++)
            {
                int index = y * bitmap.PixelWidth + i;
                this.backBuffer[index] = color;
            }
        }

        public unsafe void Clear(int color)
        {
            // Fills PixelWidth * PixelHeight ints, which assumes rows have no padding.
            int total = this.bitmap.PixelWidth * this.bitmap.PixelHeight;
            for (int i = 0; i < total; i++)
            {
                this.backBuffer[i] = color;
            }
        }

        public void Dispose()
        {
            if (this.disposed)
            {
                return;
            }

            this.FinishDraw();
            // Freezing after the final unlock makes the bitmap read-only and usable across
            // threads.
            this.bitmap.Freeze();
            this.bitmap = null;
            this.disposed = true;
        }

        public struct DrawingContext : IDisposable
        {
            private readonly WriteableBitmapEx bitmap;

            public DrawingContext(WriteableBitmapEx bitmap)
            {
                this.bitmap = bitmap;
            }

            public void Dispose()
            {
                if (this.bitmap == null || this.bitmap.disposed)
                {
                    return;
                }

                this.bitmap.FinishDraw();
            }
        }
    }
}
