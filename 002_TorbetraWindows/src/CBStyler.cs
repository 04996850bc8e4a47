/*
 * Owner-draws the items of a combo box in the same gradient menu style used elsewhere. DrawCombo
 * is the DrawItem handler: it picks one background painter from the item's state flags, may
 * overlay a check box, and then draws the item's text and, for four font names, a shared icon. All
 * brushes, pens, the string format and the icon are static and shared by every combo that uses
 * this handler, and are created once when the class initializes. The icon comes from an embedded
 * resource loaded through a small cache keyed by name.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Torbetra.Windows
{
    class CBStyler
    {
        /// <summary>
        /// The background branches are tested in priority order, so exactly one runs. Hot-tracked
        /// beats selected, and the selected branch applies only to list items, not the edit
        /// portion. The edit portion then splits on whether the combo is enabled. The check overlay
        /// and the text are drawn on top afterwards. A sender that is not a ComboBox is ignored.
        /// </summary>
        public static void DrawCombo(object sender, DrawItemEventArgs e)
        {
            ComboBox combo = sender as ComboBox;
            if (combo == null)
            {
                return;
            }

            if ((e.State & DrawItemState.HotLight) == DrawItemState.HotLight)
            {
                DrawBorder(e, combo);
            }
            else if (((e.State & DrawItemState.Selected) == 
                DrawItemState.Selected) && 
                ((e.State & DrawItemState.ComboBoxEdit) == 0))
            {
                DrawSelection(e, combo);
            }
            else if ((e.State & DrawItemState.ComboBoxEdit) != 0 && combo.Enabled)
            {
                DrawComboEdit(e, combo);
            }
            else if ((e.State & DrawItemState.ComboBoxEdit) != 0 && combo.Enabled == false)
            {
                DrawDisabledEdit(e, combo);
            }
            else
            {
                // Plain list items, and any state not matched above, get the flat menu background.
                e.Graphics.FillRectangle(_controlBrush, e.Bounds);
            }

            if ((e.State & DrawItemState.Checked) == DrawItemState.Checked)
            {
                DrawCheckSelection(e, combo);
            }

            // Index is -1 when there is no item to draw, for example an empty edit portion, so in
            // that case only the background is painted.
            if (e.Index >= 0)
            {
                DrawText(e, combo);
                DrawIcon(e, combo);
            }
        }

        /// <summary>
        /// Text starts after a left margin. The four font names get 20 pixels, leaving room for the
        /// icon DrawIcon places at X+2. Everything else gets GradientAreaWidth+2, which is 24 with
        /// the default of 22.
        /// </summary>
        static void DrawText(DrawItemEventArgs e, ComboBox combo)
        {
            string strItem = combo.Items[e.Index].ToString();

            // An item whose text is exactly "-" is a separator: a line drawn two pixels below its
            // top, starting just past the gradient area, replaces any text.
            if (strItem == "-")
            {
                e.Graphics.DrawLine(_linePen, e.Bounds.X + ColorHelper.GradientAreaWidth + 3, e.Bounds.Y + 2, e.Bounds.Width, e.Bounds.Y + 2);
            }
            else
            {
                // The shared StringFormat is changed here on every call. Only vertical centering
                // is set, so horizontal alignment stays at its default.
                _stringFormat.LineAlignment = StringAlignment.Center;
                RectangleF rect;
                if (strItem == "Arial" || strItem == "Tahoma" || strItem == "Verdana" || strItem == "Courier")
                {
                    rect = new Rectangle(e.Bounds.X + 16 + 4, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
                }
                else
                {
                    rect = new Rectangle(e.Bounds.X + ColorHelper.GradientAreaWidth + 2, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
                }

                string textToDraw = strItem;

                Brush b = null;
                // Disabled combos draw their text in the gray-text system color.
                if (combo.Enabled)
                {
                    b = _iconBrush;
                }
                else
                {
                    b = _disabledicnBrush;
                }

                e.Graphics.DrawString
                (
                    textToDraw,
                    ColorHelper.menuFont,
                    b,
                    rect,
                    _stringFormat
                );
            }
        }

        static void DrawGradient(DrawItemEventArgs e, ComboBox combo)
        {
            Rectangle gradientRect = new Rectangle(e.Bounds.X - 1, e.Bounds.Y, ColorHelper.GradientAreaWidth, e.Bounds.Height);
            Brush b = new LinearGradientBrush(gradientRect, ColorHelper.MenuDarkColor2, ColorHelper.MenuLightColor2, 180);
            e.Graphics.FillRectangle(b, gradientRect);
            b.Dispose();
        }

        /// <summary>
        /// Images are cached by resource name in _resa, which is created on first use. A name with
        /// no resource returns null and is not cached, so it is looked up again on every call.
        /// </summary>
        private static Image GetImageResource(string name)
        {
            if (_resa == null)
                _resa = new Hashtable();

            if (_resa.Contains(name))
            {
                return _resa[name] as Image;
            }
            Stream resStream = null;
            Image img = null;
            resStream = Assembly.GetCallingAssembly().GetManifestResourceStream(name);
            if (resStream != null)
                img = Image.FromStream(resStream);
            if (img != null)
                _resa.Add(name, img);

            return img;
        }

        /// <summary>
        /// Only items whose text is one of the four font names get an image, the shared
        /// _fontShadowed; if that resource failed to load, nothing is drawn. The image is drawn at
        /// its own size and centered vertically: a 16-pixel image in a 20-pixel row lands at Y+2.
        /// </summary>
        static void DrawIcon(DrawItemEventArgs e, ComboBox combo)
        {
            string strItem = combo.Items[e.Index].ToString();
            Image img = null;
            if (strItem == "Arial" || strItem == "Tahoma" || strItem == "Verdana" || strItem == "Courier")
            {
                img = _fontShadowed;
            }
            if (img != null)
            {
                int newWidth = img.Width;
                int newHeight = img.Height;
                int x = e.Bounds.X + 2;
                int y = e.Bounds.Y + (e.Bounds.Height - newHeight) / 2;
                Rectangle rect = new Rectangle(x, y, newWidth, newHeight);

                e.Graphics.DrawImage(img, x, y, newWidth, newHeight);
            }
        }

        /// <summary>
        /// Hot-tracked items are filled with the selection color and outlined. The outline is one
        /// pixel smaller than the bounds because DrawRectangle covers width+1 pixels. When the
        /// combo is disabled nothing is drawn here.
        /// </summary>
        static void DrawBorder(DrawItemEventArgs e, ComboBox combo)
        {
            if (combo.Enabled)
            {
                e.Graphics.FillRectangle(_selectionBrush, e.Bounds);
                e.Graphics.DrawRectangle(_outlinePen, e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 1, e.Bounds.Height - 1);
            }
        }

        /// <summary>
        /// The rectangle starts 10 pixels left of the bounds, so the gradient's left end falls
        /// outside the item. With the 180-degree angle, the gradient runs from the menu background
        /// on the right to the darker color on the left. The height is reduced by one so the black
        /// outline stays inside the row.
        /// </summary>
        static void DrawSelection(DrawItemEventArgs e, ComboBox combo)
        {
            Rectangle selectionRect = new Rectangle(e.Bounds.X - 10, e.Bounds.Y, e.Bounds.Width + 10, e.Bounds.Height - 1);
            Brush b = new LinearGradientBrush(selectionRect, ColorHelper.MenuBgColor, ColorHelper.MenuDarkColor2, 180);
            e.Graphics.FillRectangle(b, selectionRect);
            e.Graphics.DrawRectangle(_selectionPen, selectionRect);
            b.Dispose();
        }

        /// <summary>
        /// Uses the same gradient as a selected list item, but at full height and without an
        /// outline; this is the enabled edit portion.
        /// </summary>
        static void DrawComboEdit(DrawItemEventArgs e, ComboBox combo)
        {
            Rectangle selectionRect = new Rectangle(e.Bounds.X - 10, e.Bounds.Y, e.Bounds.Width + 10, e.Bounds.Height);
            Brush b = new LinearGradientBrush(selectionRect, ColorHelper.MenuBgColor, ColorHelper.MenuDarkColor2, 180);
            e.Graphics.FillRectangle(b, selectionRect);
            b.Dispose();
        }

        /// <summary>
        /// The disabled edit portion uses the grayer MenuDarkColor3. Its rectangle extends 50
        /// pixels left of and 15 pixels below the bounds, which moves the gradient's ends away from
        /// the item area.
        /// </summary>
        static void DrawDisabledEdit(DrawItemEventArgs e, ComboBox combo)
        {
            Rectangle selectionRect = new Rectangle(e.Bounds.X - 50, e.Bounds.Y, e.Bounds.Width + 50, e.Bounds.Height + 15);
            Brush b = new LinearGradientBrush(selectionRect, ColorHelper.MenuBgColor, ColorHelper.MenuDarkColor3, 180);
            e.Graphics.FillRectangle(b, selectionRect);
            b.Dispose();
        }

        /// <summary>
        /// With the default GradientAreaWidth of 22 the box is 17 pixels square, and in a 20-pixel
        /// row its top is at Y+1. It is filled darker when the item is also selected. The check
        /// mark's two strokes use fixed offsets from the corner of the bounds and do not scale with
        /// the box size.
        /// </summary>
        static void DrawCheckSelection(DrawItemEventArgs e, ComboBox combo)
        {
            // the rectangle that will contain the check
            int zDiam = ColorHelper.GradientAreaWidth - 5;
            int left = e.Bounds.X + 1;
            int top = e.Bounds.Y + (e.Bounds.Height - zDiam) / 2;
            // Anti-aliasing stays set on e.Graphics after this method returns, so the text and
            // icon that DrawCombo draws afterwards are smoothed too.
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            Rectangle checkRect = new Rectangle(left, top, zDiam, zDiam);
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                e.Graphics.FillRectangle(_checkSelectBrush, checkRect);
            }
            else
            {
                e.Graphics.FillRectangle(_checkDeselectBrush, checkRect);
            }

            e.Graphics.DrawRectangle(_outlinePen, checkRect);

            //Draw the check mark
            e.Graphics.DrawLine(_checkmarkPen, e.Bounds.X + 7, e.Bounds.Y + 10, e.Bounds.X + 10, e.Bounds.Y + 14);
            e.Graphics.DrawLine(_checkmarkPen, e.Bounds.X + 10, e.Bounds.Y + 14, e.Bounds.X + 15, e.Bounds.Y + 9);
        }

        /// <summary>
        /// These drawing objects are shared by every combo that uses this handler, and take the
        /// colors ColorHelper holds when this type initializes.
        /// </summary>
        static Brush _controlBrush = new SolidBrush(ColorHelper.MenuBgColor);
        static Pen _linePen = new Pen(ColorHelper.MenuLightColor);
        static Brush _iconBrush = new SolidBrush(ColorHelper.TextColor);
        static Brush _disabledicnBrush = new SolidBrush(ColorHelper.TextDisabledColor);
        static StringFormat _stringFormat = new StringFormat();

        /// <summary>
        /// Static initializers run in textual order, so _resa must stay above _fontShadowed.
        /// GetImageResource fills _resa while _fontShadowed is initialized, and a later "_resa =
        /// null" would throw that cache away.
        /// </summary>
        static Hashtable _resa = null;
        static Image _fontShadowed = GetImageResource(Resources3.fontShadowed.Name);

        static Brush _selectionBrush = new SolidBrush(ColorHelper.SelectionColor);
        static Pen _outlinePen = new Pen(ColorHelper.MenuDarkColor);
        static Pen _selectionPen = new Pen(Color.Black);
        static Pen _checkmarkPen = new Pen(Color.Black, 1.7f);
        static Brush _checkSelectBrush = new SolidBrush(ColorHelper.DarkCheckBoxColor);
        static Brush _checkDeselectBrush = new SolidBrush(ColorHelper.CheckBoxColor);
    }
}
