using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WorkTracer.Windows.Forms
{
    /// <summary>
    /// A panel that fills its background with a gradient from FirstColor to SecondColor
    /// in every theme but Standart.
    /// </summary>
    public class Panel : System.Windows.Forms.Panel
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
    }
}
