/*
 * Wraps a System.Drawing.Bitmap so its pixels can be reached through raw pointers. LockBits locks
 * the whole image for reading and writing as 24bpp or 32bpp and caches the first-row pointer and
 * the stride. Release unlocks it again. SetPixel and GetPixel work out each pixel's address from
 * those cached values, so they only work between those two calls. Data exposes the locked
 * BitmapData so callers can bulk-copy through its Scan0.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace WorkTracer.Drawing
{
	public class FastBitmap
	{
		private System.Drawing.Bitmap bitmap;
		private int rowLength;
		private BitmapData bmpData = null;
		private bool isLocked = false;
		private int bytesPerPixel;
		/// <summary>
		/// Points at the first row while locked and is null otherwise.
		/// </summary>
		private unsafe byte* scan0 = null;

		[StructLayout(LayoutKind.Sequential)]
		public struct PixelData
		{
			public byte blue;
			public byte green;
			public byte red;
			public byte alpha;
		}

		/// <summary>
		/// 3 bytes per pixel selects a 24bpp lock, and any other value selects 32bpp.
		/// </summary>
		public unsafe FastBitmap( Bitmap bitmap, int bytesPerPixel )
		{
			this.bitmap = bitmap;
			this.bytesPerPixel = bytesPerPixel;
		}

		public void Release()
		{
			try
			{
				UnlockBits();
			}
			catch( Exception ex )
			{
				throw ex;
			}
		}

		public Bitmap Bitmap
		{
			get
			{
				return bitmap;
			}
		}

		public unsafe void SetPixel( int x, int y, Color color )
		{
			try
			{
				PixelData* data = PixelAt( x, y );

				( *data ).red = color.R;
				( *data ).green = color.G;
				( *data ).blue = color.B;
				// A 24bpp pixel has no fourth byte, so writing alpha there would overwrite the
				// blue byte of the next pixel.
				if ( bytesPerPixel != 3 )
					( *data ).alpha = color.A;
			}
			catch ( Exception ex )
			{
				throw ex;
			}
		}

		public unsafe Color GetPixel( int x, int y )
		{
			try
			{
				PixelData* data = PixelAt( x, y );

				// 24bpp data carries no alpha byte, so reads report the pixel as fully opaque.
				int alpha = bytesPerPixel == 3 ? 255 : ( *data ).alpha;

				return Color.FromArgb( alpha, ( *data ).red, ( *data ).green, ( *data ).blue);
			}
			catch ( Exception ex )
			{
				throw ex;
			}
		}

		public int Width()
		{
			return bitmap.Width;
		}

		public int Height()
		{
			return bitmap.Height;
		}

		public bool IsLocked()
		{
			return isLocked;
		}

		public BitmapData Data()
		{
			return bmpData;
		}
		
		public unsafe void LockBits()
		{
			// A repeated call returns early, so calling LockBits again before Release does not
			// lock the bitmap twice.
			if ( isLocked )
			{
				return;
			}

			try
			{
				//Define the lock rectangle

				GraphicsUnit lockUnits = GraphicsUnit.Pixel;

				RectangleF lockRect = bitmap.GetBounds( ref lockUnits );

				Rectangle newLockRect;

				newLockRect = new Rectangle( (int)lockRect.X, (int)lockRect.Y, (int)lockRect.Width, (int)lockRect.Height );

				//Locking

				if ( bytesPerPixel == 3 )
				{
					bmpData = bitmap.LockBits(
						newLockRect,
						ImageLockMode.ReadWrite,
						PixelFormat.Format24bppRgb );
				}
				else
				{
					bmpData = bitmap.LockBits(
						newLockRect,
						ImageLockMode.ReadWrite,
						PixelFormat.Format32bppRgb );
				}

				scan0 = (byte*)bmpData.Scan0.ToPointer();
				rowLength = bmpData.Stride;
			}
			finally
			{
				// The flag is set in finally, so it becomes true even when the lock call throws.
				isLocked = true;
			}
		}

		private unsafe PixelData* PixelAt( int x, int y )
		{
			// Address is the row start plus the column times the pixel size. For example, x=2, y=1
			// with a stride of 400 at 4 bytes per pixel gives offset 400 + 8 = 408.
			return (PixelData*)( scan0 + y * rowLength + x * ( bytesPerPixel == 3 ? bytesPerPixel : sizeof( PixelData ) ) );
		}

		private unsafe void UnlockBits()
		{
			// Unlocking when nothing is locked returns without touching the bitmap or isLocked.
			if ( bmpData == null )
			{
				return;
			}

			bitmap.UnlockBits( bmpData );
			bmpData = null;

			scan0 = null;

			isLocked = false;
		}
	}
}
