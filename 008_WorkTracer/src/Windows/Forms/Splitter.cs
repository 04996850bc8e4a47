using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WorkTracer.Windows.Forms
{
    /// <summary>
    /// A splitter drawn as a gradient from FirstColor to SecondColor in every theme but Standart.
    /// </summary>
    public class Splitter : System.Windows.Forms.Splitter
    {
        private ControlThemes theme = ControlThemes.Standart;
        private Color firstColor = Color.Empty;
        private Color secondColor = Color.Empty;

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

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (theme == ControlThemes.Standart || firstColor.IsEmpty || secondColor.IsEmpty || Width <= 0 || Height <= 0)
                return;
            LinearGradientMode mode = Dock == DockStyle.Left || Dock == DockStyle.Right ? LinearGradientMode.Horizontal : LinearGradientMode.Vertical;
            using (LinearGradientBrush brush = new LinearGradientBrush(ClientRectangle, firstColor, secondColor, mode))
            {
                e.Graphics.FillRectangle(brush, ClientRectangle);
            }
        }
    }
}
