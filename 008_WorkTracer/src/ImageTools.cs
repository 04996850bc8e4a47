using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

namespace WorkTracer
{
	/// <summary>
	/// Image conversions.
	/// </summary>
	public class ImageTools
	{
		/// <summary>A 32-bit copy of the image drawn over the background colour, so that no pixel is transparent.</summary>
		public static Image GetImageWithOutAplha(Image image, Color background)
		{
			Bitmap bitmap = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(Color.FromArgb(255, background));
				g.DrawImage(image, 0, 0, image.Width, image.Height);
			}
			return bitmap;
		}

		/// <summary>The image as the bytes of a BMP file.</summary>
		public static byte[] GetImageBytesAsBmp(Image image)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				image.Save(stream, ImageFormat.Bmp);
				return stream.ToArray();
			}
		}

		/// <summary>The image as an RTF picture group (PNG data in hex), for the rich text a list copies to the clipboard.</summary>
		public static string CovertToRTF(Image image)
		{
			byte[] png;
			using (MemoryStream stream = new MemoryStream())
			{
				image.Save(stream, ImageFormat.Png);
				png = stream.ToArray();
			}
			StringBuilder rtf = new StringBuilder(@"{\pict\pngblip\picw" + image.Width + @"\pich" + image.Height
				+ @"\picwgoal" + image.Width * 15 + @"\pichgoal" + image.Height * 15 + " ");
			foreach (byte b in png)
				rtf.Append(b.ToString("x2"));
			return rtf.Append('}').ToString();
		}
	}
}
