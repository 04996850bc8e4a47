/*
 * Draws a small owner-painted button. Every state change redraws a 16-pixel-high gradient strip
 * with borders and a black glyph into an off-screen bitmap. That bitmap is copied straight to the
 * window and is also what Paint draws. Mouse handlers track a left press (buttonDown) and whether
 * the pointer is still inside (_areaDown); the pressed blue colours show only while both hold, and
 * releasing inside raises Click. Resize rebuilds the bitmap to match the client area.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Torbetra.Windows.Forms
{
    internal class ToggleButton : Control
    {
        /// <summary>
        /// Off-screen image matching the client size; rebuilt on resize and on every state change,
        /// and the only thing Paint draws.
        /// </summary>
        private Bitmap buffering;

        /// <summary>
        /// A single pen reused for every line; its colour is changed before each use.
        /// </summary>
        private Pen lpen;

        /// <summary>
        /// Glyph selector: 1 draws a triangle with its point at the top, 2 a diamond and 3 a
        /// triangle with its point at the bottom; any other value draws no glyph.
        /// </summary>
        private int typeButton;

        /// <summary>
        /// True from a left press on this control until the left button is released.
        /// </summary>
        private bool buttonDown;

        /// <summary>
        /// True while the pointer is inside the client area during a press; together with
        /// buttonDown it selects the pressed look and allows Click.
        /// </summary>
        private bool _areaDown;

        /// <summary>
        /// Hides the inherited Control.Click; subscribers through a ToggleButton reference get this
        /// event, which is raised only by OnClick.
        /// </summary>
        public event EventHandler Click;

        /// <summary>
        /// Sets opaque, double-buffered user painting with no background erase, since the bitmap
        /// covers the whole client area. ResizeRedraw is off because the Resize handler rebuilds
        /// and draws the bitmap itself.
        /// </summary>
        internal ToggleButton()
        {
            this.lpen = new Pen(Color.Empty);
            base.SetStyle(ControlStyles.DoubleBuffer, true);
            base.SetStyle(ControlStyles.UserPaint, true);
            base.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            base.SetStyle(ControlStyles.UserMouse, true);
            base.SetStyle(ControlStyles.ResizeRedraw, false);
            base.SetStyle(ControlStyles.Opaque, true);
            this.Init();
            this.Resize += new EventHandler(this.TglButton_Resize);
            this.Paint += new PaintEventHandler(this.TglButton_Paint);
        }

        private void Init()
        {
            this.Name = Torbetra.Web.StringDecoder.Decode("");
            this.MouseUp += new MouseEventHandler(this.TglButton_MouseUp);
            this.MouseMove += new MouseEventHandler(this.TglButton_MouseMove);
            this.MouseDown += new MouseEventHandler(this.TglButton_MouseDown);
        }

        private void TglButton_Resize(object sender, EventArgs e)
        {
            this.CreateBitmap();
        }

        private void TglButton_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.DrawImage(this.buffering, 0, 0);
        }

        /// <summary>
        /// Skips empty client areas. The bitmap is reallocated only when the size has changed, then
        /// cleared to white, drawn and pushed to the screen.
        /// </summary>
        private void CreateBitmap()
        {
            if (base.ClientRectangle.Width < 1 || base.ClientRectangle.Height < 1)
            {
                return;
            }
            if (this.buffering == null || this.buffering.Height != base.ClientRectangle.Height || this.buffering.Width != base.ClientRectangle.Width)
            {
                if (this.buffering != null)
                {
                    this.buffering.Dispose();
                }
                this.buffering = new Bitmap(base.ClientRectangle.Width, base.ClientRectangle.Height);
            }
            Graphics gq = Graphics.FromImage(this.buffering);
            gq.Clear(Color.White);
            this.Draw(gq);
            gq.Dispose();
            this.DisplayButton();
        }

        /// <summary>
        /// Copies the bitmap to the window at once through a Graphics on the handle, without
        /// waiting for WM_PAINT. A missing or mis-sized bitmap is rebuilt first, and CreateBitmap
        /// then calls back here with matching sizes.
        /// </summary>
        private void DisplayButton()
        {
            if (this.buffering == null || this.buffering.Height != base.ClientRectangle.Height || this.buffering.Width != base.ClientRectangle.Width)
            {
                this.CreateBitmap();
                return;
            }
            if (base.ClientRectangle.Width < 1 || base.ClientRectangle.Height < 1)
            {
                return;
            }
            IntPtr handle;
            Graphics g = Graphics.FromHwnd(handle = base.Handle);
            g.DrawImage(this.buffering, 0, 0);
            g.Dispose();
        }

        /// <summary>
        /// Draws a vertical gradient, one line per row, from color1 on the top row to color2 on the
        /// bottom row: with height 8 and reds 255 and 233, row 3 gets 233 + 4 × 22 / 7 = 245. The
        /// divisor is height − 1, and Draw passes only heights 8 and 9.
        /// </summary>
        private void FillBackGround(Graphics g_, Rectangle rect1, Color color1, Color color2)
        {
            for (int yc = 0; yc < rect1.Height; yc++)
            {
                int red = color2.R + (rect1.Height - 1 - yc) * (color1.R - color2.R) / (rect1.Height - 1);
                int green = color2.G + (rect1.Height - 1 - yc) * (color1.G - color2.G) / (rect1.Height - 1);
                int blue = color2.B + (rect1.Height - 1 - yc) * (color1.B - color2.B) / (rect1.Height - 1);
                this.lpen.Color = Color.FromArgb(255, red, green, blue);
                g_.DrawLine(this.lpen, rect1.Left, rect1.Top + yc, rect1.Right - 1, rect1.Top + yc);
            }
        }

        private void Draw(Graphics g)
        {
            // The two bands, rows 0 to 7 and rows 7 to 15, overlap on row 7, and the later band
            // wins there. Border lines then run down the right edge and across row 16.
            Rectangle r_head = new Rectangle(0, 0, base.ClientRectangle.Width, 8);
            if (this._areaDown && this.buttonDown)
            {
                this.FillBackGround(g, r_head, Color.FromArgb(255, 208, 226, 245), Color.FromArgb(255, 104, 169, 234));
            }
            else
            {
                this.FillBackGround(g, r_head, Color.FromArgb(255, 255, 255, 255), Color.FromArgb(255, 233, 233, 233));
            }
            r_head = new Rectangle(0, 7, base.ClientRectangle.Width, 9);
            if (this._areaDown && this.buttonDown)
            {
                this.FillBackGround(g, r_head, Color.FromArgb(255, 104, 169, 234), Color.FromArgb(255, 187, 252, 255));
            }
            else
            {
                this.FillBackGround(g, r_head, Color.FromArgb(255, 233, 233, 233), Color.FromArgb(255, 255, 255, 255));
            }
            if (this._areaDown && this.buttonDown)
            {
                this.lpen.Color = Color.FromArgb(255, 102, 147, 192);
            }
            else
            {
                this.lpen.Color = Color.FromArgb(255, 178, 178, 178);
            }
            g.DrawLine(this.lpen, base.ClientRectangle.Width - 1, 0, base.ClientRectangle.Width - 1, 15);
            g.DrawLine(this.lpen, 0, 16, base.ClientRectangle.Width, 16);
            this.lpen.Color = Color.FromArgb(255, 0, 0, 0);
            int half = base.ClientRectangle.Width / 2;
            // Glyph lines are centred on half the client width and span rows 5 to 11.
            switch (this.typeButton)
            {
            case 1:
                g.DrawLine(this.lpen, half, 6, half, 7);
                g.DrawLine(this.lpen, half - 1, 7, half + 1, 7);
                g.DrawLine(this.lpen, half - 2, 8, half + 2, 8);
                g.DrawLine(this.lpen, half - 3, 9, half + 3, 9);
                g.DrawLine(this.lpen, half - 4, 10, half + 4, 10);
                break;
            case 2:
                g.DrawLine(this.lpen, half, 5, half, 6);
                g.DrawLine(this.lpen, half - 1, 6, half + 1, 6);
                g.DrawLine(this.lpen, half - 2, 7, half + 2, 7);
                g.DrawLine(this.lpen, half - 3, 8, half + 3, 8);
                g.DrawLine(this.lpen, half - 2, 9, half + 2, 9);
                g.DrawLine(this.lpen, half - 1, 10, half + 1, 10);
                g.DrawLine(this.lpen, half, 11, half, 10);
                break;
            case 3:
                g.DrawLine(this.lpen, half, 10, half, 9);
                g.DrawLine(this.lpen, half - 1, 9, half + 1, 9);
                g.DrawLine(this.lpen, half - 2, 8, half + 2, 8);
                g.DrawLine(this.lpen, half - 3, 7, half + 3, 7);
                g.DrawLine(this.lpen, half - 4, 6, half + 4, 6);
                break;
            }
        }

        public int TypeButton
        {
            get
            {
                return this.typeButton;
            }
            // Changing the glyph redraws the button at once.
            set
            {
                this.typeButton = value;
                this.CreateBitmap();
            }
        }

        /// <summary>
        /// Only the left button starts a press.
        /// </summary>
        private void TglButton_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.buttonDown = true;
                this._areaDown = true;
                this.CreateBitmap();
            }
        }

        /// <summary>
        /// Click fires only if the press started here and the pointer is still inside. _areaDown is
        /// left set, but without buttonDown the normal look is drawn.
        /// </summary>
        private void TglButton_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (this.buttonDown && this._areaDown)
                {
                    this.OnClick();
                }
                this.buttonDown = false;
                this.CreateBitmap();
            }
        }

        /// <summary>
        /// The bounds include Width and Height, one pixel past the last column and row. The bitmap
        /// is redrawn only when the inside/outside state changes.
        /// </summary>
        private void TglButton_MouseMove(object sender, MouseEventArgs e)
        {
            if (!this.buttonDown)
            {
                return;
            }
            if (e.X >= 0 && e.Y >= 0 && e.Y <= base.ClientRectangle.Height && e.X <= base.ClientRectangle.Width)
            {
                if (!this._areaDown)
                {
                    this._areaDown = true;
                    this.CreateBitmap();
                }
                return;
            }
            if (this._areaDown)
            {
                this._areaDown = false;
                this.CreateBitmap();
            }
        }

        /// <summary>
        /// Parameterless and separate from Control.OnClick(EventArgs); a derived class can override
        /// it to act before raising Click or in its place.
        /// </summary>
        protected virtual void OnClick()
        {
            if (this.Click != null)
            {
                this.Click(this, EventArgs.Empty);
            }
        }
    }
}
