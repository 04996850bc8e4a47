using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WorkTracer.Windows.Forms
{
    /// <summary>
    /// A combo box that draws its own items (the callers set DrawMode to OwnerDrawFixed): the image at the
    /// left of each item, the item's text, and the selected item on a gradient from FirstColor to SecondColor
    /// in every theme but Standart.
    /// </summary>
    public class ComboBox : System.Windows.Forms.ComboBox
    {
        private ControlThemes theme = ControlThemes.Standart;
        private Color firstColor = Color.Empty;
        private Color secondColor = Color.Empty;
        private Image image;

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

        /// <summary>The image drawn before every item.</summary>
        public Image Image
        {
            get { return image; }
            set { image = value; Invalidate(); }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            bool selected = (e.State & DrawItemState.Selected) != 0;
            if (selected && theme != ControlThemes.Standart && !firstColor.IsEmpty && !secondColor.IsEmpty && e.Bounds.Width > 0 && e.Bounds.Height > 0)
            {
                using (LinearGradientBrush brush = new LinearGradientBrush(e.Bounds, firstColor, secondColor, LinearGradientMode.Vertical))
                {
                    e.Graphics.FillRectangle(brush, e.Bounds);
                }
            }
            else
            {
                e.DrawBackground();
            }
            Rectangle bounds = e.Bounds;
            if (image != null)
            {
                int size = Math.Min(image.Height, bounds.Height);
                e.Graphics.DrawImage(image, bounds.Left + 1, bounds.Top + (bounds.Height - size) / 2, size * image.Width / Math.Max(1, image.Height), size);
                bounds = new Rectangle(bounds.Left + size + 3, bounds.Top, Math.Max(0, bounds.Width - size - 3), bounds.Height);
            }
            if (e.Index >= 0 && e.Index < Items.Count)
            {
                Color color = selected && (theme == ControlThemes.Standart || firstColor.IsEmpty) ? SystemColors.HighlightText : ForeColor;
                TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), Font, bounds, color, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
            }
            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }
    }
}
