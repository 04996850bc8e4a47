using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WorkTracer.Windows.Forms
{
    /// <summary>
    /// A label with an optional text shadow and, in every theme but Standart,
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
            if (enableShadow)
            {
                Rectangle shadow = ClientRectangle;
                shadow.Offset(1, 1);
                TextFormatFlags flags = TextFormatFlags.WordBreak;
                if (TextAlign == ContentAlignment.MiddleLeft || TextAlign == ContentAlignment.MiddleCenter || TextAlign == ContentAlignment.MiddleRight)
                    flags |= TextFormatFlags.VerticalCenter;
                if (TextAlign == ContentAlignment.TopCenter || TextAlign == ContentAlignment.MiddleCenter || TextAlign == ContentAlignment.BottomCenter)
                    flags |= TextFormatFlags.HorizontalCenter;
                if (TextAlign == ContentAlignment.TopRight || TextAlign == ContentAlignment.MiddleRight || TextAlign == ContentAlignment.BottomRight)
                    flags |= TextFormatFlags.Right;
                TextRenderer.DrawText(e.Graphics, Text, Font, shadow, shadowColor, flags);
            }
            base.OnPaint(e);
        }
    }
}
