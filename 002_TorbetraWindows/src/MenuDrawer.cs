/*
 * Paints top-level menu-bar items: one of three backgrounds chosen by the item's state, then the
 * caption centered over the whole item. The gradient colors come from MenuItem.GetFirstColor and
 * MenuItem.GetSecondColor for the item. Every GDI+ object is created and disposed within each
 * call.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace Torbetra.Windows
{
    class MenuDrawer
    {
        public static void DrawMenu(DrawItemEventArgs e, System.Windows.Forms.MenuItem mi)
        {
            // Hot-tracking is checked before selection, so an item with both flags gets the
            // hot-tracked look. Items with neither flag get the system Control color.
            if ((e.State & DrawItemState.HotLight) == DrawItemState.HotLight)
            {
                // selected highlight
                DrawSelectedBorder(e, mi);
            }
            else if (((e.State & DrawItemState.Selected) == DrawItemState.Selected))
            {
                // selected backcolor
                DrawSelectedBack(e, mi);
            }
            else
            {
                // draw default background area
                Rectangle rect = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height - 1);
                using (Brush brush = new SolidBrush(Color.FromKnownColor(KnownColor.Control)))
                using (Pen pen = new Pen(Color.FromKnownColor(KnownColor.Control), 1))
                {
                    e.Graphics.FillRectangle(brush, rect);
                    e.Graphics.DrawRectangle(pen, rect);
                }
            }

            using (Brush brush = new SolidBrush(Color.Black))
            using (StringFormat format = new StringFormat())
            {
                // center-align the string
                format.LineAlignment = StringAlignment.Center;
                format.Alignment = StringAlignment.Center;
                // Every '&' is removed, so mnemonic characters are drawn without an underline.
                string strCaption = mi.Text.Replace("&", "");
                e.Graphics.DrawString(strCaption, ColorHelper.menuFont, brush, e.Bounds, format);
                int shIndex = mi.Text.IndexOf("&");
            }
        }

        static void DrawSelectedBorder(DrawItemEventArgs e, System.Windows.Forms.MenuItem mi)
        {
            // The rectangle is inset one pixel at the top and bottom of the bounds. The vertical
            // gradient runs from white at the top to the item's second color.
            Rectangle rect = new Rectangle(e.Bounds.X, e.Bounds.Y + 1, e.Bounds.Width, e.Bounds.Height - 2);

            using (Pen pen = new Pen(Color.Black))
            using (Brush brush = new LinearGradientBrush(rect, Color.White, MenuItem.GetSecondColor(mi), LinearGradientMode.Vertical))
            {
                e.Graphics.FillRectangle(brush, rect);
                e.Graphics.DrawRectangle(pen, rect);
            }
        }

        static void DrawSelectedBack(DrawItemEventArgs e, System.Windows.Forms.MenuItem mi)
        {
            // This has the same shape as the hot-tracked look, but the gradient ends in the item's
            // first color.
            Rectangle rect = new Rectangle(e.Bounds.X, e.Bounds.Y + 1, e.Bounds.Width, e.Bounds.Height - 2);

            using (Pen pen = new Pen(Color.Black))
            using (Brush brush = new LinearGradientBrush(rect, Color.White, MenuItem.GetFirstColor(mi), LinearGradientMode.Vertical))
            {
                e.Graphics.FillRectangle(brush, rect);
                e.Graphics.DrawRectangle(pen, rect);
            }
        }
    }
}
