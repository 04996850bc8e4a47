using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WorkTracer.Windows.Forms
{
    /// <summary>
    /// A label with an optional image at its left, a text shadow, and, in every theme but Standart,
    /// a background gradient from FirstColor to SecondColor.
    /// </summary>
    public class Label : System.Windows.Forms.Label
    {
        private ControlThemes theme = ControlThemes.Standart;
        private Color firstColor = Color.Empty;
        private Color secondColor = Color.Empty;
        private Color shadowColor = Color.White;
        private bool enableShadow;

        public ControlThemes Theme
        {
            get { return theme; }
            set { theme = value; Invalidate(); }
        }

        public Color FirstColor
        {
            get { return firstColor; }
            set { firstColor = value; Invalidate(); }
        }

        public Color SecondColor
        {
            get { return secondColor; }
            set { secondColor = value; Invalidate(); }
        }

        public bool EnableShadow
        {
            get { return enableShadow; }
            set { enableShadow = value; Invalidate(); }
        }

        public Color ShadowColor
        {
            get { return shadowColor; }
            set { shadowColor = value; Invalidate(); }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (theme == ControlThemes.Standart || firstColor.IsEmpty || secondColor.IsEmpty || Width <= 0 || Height <= 0)
            {
                base.OnPaintBackground(e);
                return;
            }
            using (LinearGradientBrush brush = new LinearGradientBrush(ClientRectangle, firstColor, secondColor, LinearGradientMode.Vertical))
            {
                e.Graphics.FillRectangle(brush, ClientRectangle);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle bounds = ClientRectangle;
            if (Image != null)
            {
                e.Graphics.DrawImage(Image, bounds.Left + 2, bounds.Top + (bounds.Height - Image.Height) / 2, Image.Width, Image.Height);
                bounds = new Rectangle(bounds.Left + Image.Width + 4, bounds.Top, Math.Max(0, bounds.Width - Image.Width - 4), bounds.Height);
            }
            TextFormatFlags flags = TextFormatFlags.WordBreak;
            switch (TextAlign)
            {
                case ContentAlignment.TopCenter: flags |= TextFormatFlags.HorizontalCenter; break;
                case ContentAlignment.TopRight: flags |= TextFormatFlags.Right; break;
                case ContentAlignment.MiddleLeft: flags |= TextFormatFlags.VerticalCenter; break;
                case ContentAlignment.MiddleCenter: flags |= TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter; break;
                case ContentAlignment.MiddleRight: flags |= TextFormatFlags.VerticalCenter | TextFormatFlags.Right; break;
                case ContentAlignment.BottomLeft: flags |= TextFormatFlags.Bottom; break;
                case ContentAlignment.BottomCenter: flags |= TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter; break;
                case ContentAlignment.BottomRight: flags |= TextFormatFlags.Bottom | TextFormatFlags.Right; break;
            }
            if (enableShadow)
            {
                Rectangle shadow = bounds;
                shadow.Offset(1, 1);
                TextRenderer.DrawText(e.Graphics, Text, Font, shadow, shadowColor, flags);
            }
            TextRenderer.DrawText(e.Graphics, Text, Font, bounds, Enabled ? ForeColor : SystemColors.GrayText, flags);
        }
    }
}
