/*
 * Draws a caption strip into an off-screen bitmap and then copies that bitmap onto the control.
 * Resizing the control or setting Title calls RenderBuffer. RenderBuffer clears the bitmap and
 * draws a gray gradient band, a dark rule and the centred title. PresentBuffer then copies the
 * bitmap straight onto the window handle, while the Paint handler only redraws the existing
 * bitmap.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Torbetra.Windows.Forms
{
	internal class CaptionBar : Control
	{
		/// <summary>
		/// Off-screen image kept at the client size and replaced whenever that size changes.
		/// </summary>
		private Bitmap buffer;
		/// <summary>
		/// Shared pen and brush whose Color is reassigned before every use, so each drawing step
		/// must set the color it needs first.
		/// </summary>
		private Pen pen;
		private SolidBrush brush;
		private string title = "";

		internal CaptionBar()
		{
			this.pen = new Pen(Color.Empty);
			this.brush = new SolidBrush(Color.Empty);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserMouse, true);
			SetStyle(ControlStyles.ResizeRedraw, false);
			SetStyle(ControlStyles.Opaque, true);
			base.Resize += new EventHandler(this.OnResized);
			base.Paint += new PaintEventHandler(this.OnPainted);
		}

		private void OnResized(object sender, EventArgs e)
		{
			RenderBuffer();
		}

		private void OnPainted(object sender, PaintEventArgs e)
		{
			e.Graphics.DrawImage(buffer, 0, 0);
		}

		private void RenderBuffer()
		{
			// With a zero-sized client area nothing is drawn and any earlier bitmap is kept.
			if (this.ClientRectangle.Width < 1 ||
				this.ClientRectangle.Height < 1)
			{
				return;
			}

			if (this.buffer == null ||
				this.buffer.Height != this.ClientRectangle.Height ||
				this.buffer.Width != this.ClientRectangle.Width)
			{
				if (this.buffer != null)
				{
					this.buffer.Dispose();
				}
				this.buffer = new Bitmap(
								this.ClientRectangle.Width,
								this.ClientRectangle.Height);
			}

			Graphics a = Graphics.FromImage(this.buffer);
			// Because of the Opaque style no background is erased for this control, so every pixel
			// is cleared here before drawing.
			a.Clear(Color.White);
			this.DrawHeader(a);
			a.Dispose();
			this.PresentBuffer();
		}

		private void PresentBuffer()
		{
			if (this.buffer == null ||
				this.buffer.Height != this.ClientRectangle.Height ||
				this.buffer.Width != this.ClientRectangle.Width)
			{
				// RenderBuffer has just sized the bitmap to match before calling here, so this
				// branch does not bounce back and forth.
				this.RenderBuffer();
				return;
			}

			if (this.ClientRectangle.Width < 1 ||
				this.ClientRectangle.Height < 1)
			{
				return;
			}

			Graphics graphics = Graphics.FromHwnd(this.Handle);
			graphics.DrawImage(this.buffer, 0, 0);
			graphics.Dispose();
		}

		private void FillVerticalGradient(Graphics g_, Rectangle rect1, Color color1,
									  Color color2)
		{
			int red, green, blue;
			for (int i = 0; i < rect1.Height; i++)
			{
				// Integer linear blend from color1 on the top row to color2 on the bottom row;
				// with height 15, row 0 gives 139 + 14*94/14 = 233 and row 14 gives 139.
				red = color2.R + (rect1.Height - 1 - i) * (color1.R - color2.R) / (rect1.Height - 1);
				green = color2.G + (rect1.Height - 1 - i) * (color1.G - color2.G) / (rect1.Height - 1);
				blue = color2.B + (rect1.Height - 1 - i) * (color1.B - color2.B) / (rect1.Height - 1);
				this.pen.Color = Color.FromArgb(255, red, green, blue);
				g_.DrawLine(this.pen, rect1.Left, rect1.Top + i, rect1.Right - 1, rect1.Top + i);
			}
		}

		private void DrawHeader(Graphics g)
		{
			// Fixed 15-pixel band at the top, with the rule drawn on row 15 just beneath it.
			Rectangle a = new Rectangle(0, 0, this.ClientRectangle.Width, 15);
			this.FillVerticalGradient(g, a,
				Color.FromArgb(255, 233, 233, 233),
				Color.FromArgb(255, 139, 139, 139));

			this.pen.Color = Color.FromArgb(255, 102, 102, 102);
			g.DrawLine(this.pen, 0, 15, this.ClientRectangle.Width, 15);

			Font b = new Font(儸.兢.嚛(""), 8f, FontStyle.Bold);
			StringFormat c = new StringFormat();
			c.Alignment = StringAlignment.Center;

			// A white copy drawn one pixel left and down sits under the black text and shows as a
			// shadow.
			this.brush.Color = Color.FromArgb(255, 255, 255, 255);
			g.DrawString(this.title, b, this.brush,
				(float)(this.ClientRectangle.Width / 2 - 1),
				(float)((this.ClientRectangle.Height - b.Height) / 2 + 1), c);

			this.brush.Color = Color.FromArgb(255, 0, 0, 0);
			g.DrawString(this.title, b, this.brush,
				(float)(this.ClientRectangle.Width / 2),
				(float)((this.ClientRectangle.Height - b.Height) / 2), c);

			b.Dispose();
			c.Dispose();
		}

		public String Title
		{
			get
			{
				return this.title;
			}
			set
			{
				this.title = value;
				// Redraws and presents at once rather than waiting for a Paint event.
				this.RenderBuffer();
			}
		}
	}
}
