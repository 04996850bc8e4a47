/*
 * Gives raw pointer access to a Bitmap's pixels. LockBits locks the whole bitmap as 24-bit or
 * 32-bit, depending on bytesPerPixel, and keeps the BitmapData, a byte pointer and the stride.
 * SetPixel and GetPixel compute addresses from these, so they are only valid between LockBits and
 * Release, and Data() exposes the locked BitmapData for bulk copies. Release unlocks and clears
 * the pointer, and IsLocked reports the current state.
 */
#region

using System;
using System.Drawing;
using System.Drawing.Imaging;

#endregion

namespace Torbetra.Drawing
{
    public class FastBitmap
    {
        #region Structures

        /// <summary>
        /// Field order follows GDI+ little-endian pixel memory: blue, green, red, then alpha. In
        /// 24-bit mode only the first three bytes of each pixel belong to it.
        /// </summary>
        public struct PixelData
        {
            public byte blue;
            public byte green;
            public byte red;
            public byte alpha;
        }

        #endregion

        #region Copy/Past methods from Bitmap Class

        private Bitmap SubjectBitmap;
        private int rowLength;
        private BitmapData SubjectBitmapData;
        private bool SubjectBitmapLocked;
        private int bytesPerPixel;

        #endregion

        #region Changeable Properties

        public unsafe FastBitmap(Bitmap SubjectBitmap, int bytesPerPixel)
        {
            this.SubjectBitmap = SubjectBitmap;
            this.bytesPerPixel = bytesPerPixel;
        }

        public void Release()
        {
            try
            {
                UnlockBits();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public Bitmap Bitmap
        {
            get { return SubjectBitmap; }
        }

        #endregion

        #region Read-only Properties

        #endregion

        #region Unsafe Method Calls

        private unsafe byte* Pixels = null;

        public unsafe void SetPixel(int X, int Y, Color Colour)
        {
            try
            {
                var PixelPointer = PixelAt(X, Y);
                PixelPointer->red = Colour.R;
                PixelPointer->green = Colour.G;
                PixelPointer->blue = Colour.B;
                // A 24-bit pixel has no alpha byte, and writing one would overwrite the next
                // pixel's blue.
                if (bytesPerPixel != 3)
                    PixelPointer->alpha = Colour.A;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public unsafe Color GetPixel(int X, int Y)
        {
            try
            {
                var PixelPointer = PixelAt(X, Y);
                // In 24-bit mode alpha is reported as opaque (255).
                return Color.FromArgb(
                    bytesPerPixel == 3 ? 255 : PixelPointer->alpha,
                    PixelPointer->red,
                    PixelPointer->green,
                    PixelPointer->blue);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public int Width()
        {
            return SubjectBitmap.Width;
        }

        public int Height()
        {
            return SubjectBitmap.Height;
        }

        public bool IsLocked()
        {
            return SubjectBitmapLocked;
        }

        public BitmapData Data()
        {
            return SubjectBitmapData;
        }

        /// <summary>
        /// A second call while already locked returns without locking again. The rectangle covers
        /// the bitmap's full bounds in pixels.
        /// </summary>
        public unsafe void LockBits()
        {
            if (SubjectBitmapLocked)
                return;
            try
            {
                var _UnitOfMeasure = GraphicsUnit.Pixel;
                var _Bounds = SubjectBitmap.GetBounds(ref _UnitOfMeasure);
                var _Rectangle = new Rectangle((int) _Bounds.X, (int) _Bounds.Y, (int) _Bounds.Width, (int) _Bounds.Height);

                if (bytesPerPixel == 3)
                {
                    SubjectBitmapData = SubjectBitmap.LockBits(_Rectangle,
                        ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
                }
                else
                {
                    SubjectBitmapData = SubjectBitmap.LockBits(_Rectangle,
                        ImageLockMode.ReadWrite, PixelFormat.Format32bppRgb);
                }
                Pixels = (byte*) SubjectBitmapData.Scan0.ToPointer();
                // The stride is stored as the row length because rows can be padded beyond width ×
                // bytes per pixel.
                rowLength = SubjectBitmapData.Stride;
            }
            finally
            {
                SubjectBitmapLocked = true;
            }
        }

        /// <summary>
        /// The address is Pixels + y × stride + x × step, where step is 3 for 24-bit and 4
        /// otherwise. For stride 1200 at 32-bit, (10, 2) sits at byte 2440. Nothing checks the
        /// coordinates, so callers must keep them inside the bitmap.
        /// </summary>
        private unsafe PixelData* PixelAt(int x, int y)
        {
            return (PixelData*) (Pixels + y*rowLength + x*(bytesPerPixel == 3 ? bytesPerPixel : sizeof (PixelData)));
        }

        /// <summary>
        /// Does nothing when no data is locked, so calling Release twice is harmless.
        /// </summary>
        private unsafe void UnlockBits()
        {
            if (SubjectBitmapData == null)
                return;
            SubjectBitmap.UnlockBits(SubjectBitmapData);
            SubjectBitmapData = null;
            Pixels = null;
            SubjectBitmapLocked = false;
        }

        #endregion
    }
}
