/*
 * Paints ListBox items in owner-draw mode with a menu-like look, taking its colours, font and
 * gradient width from ColorHelper. WinListBox_DrawItem is the DrawItem handler and calls the
 * helpers in a fixed order. First it paints one background: a hot-light fill, else a gradient for
 * a selected item, else the plain menu colour. Then it draws a check box over that background for
 * checked items. Last it draws the text, which can come out as a single line for one marker value.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Torbetra.Windows;

namespace Torbetra.Windows
{
	internal class MenuListOwnerDrawn
	{
		private static Hashtable loadedImages; 

		public static void WinListBox_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
		{
			// get the actual listbox
			ListBox list_box = sender as ListBox;
			// The handler only draws for ListBox senders; any other sender gets nothing painted.
			if (list_box == null)
				return;

			// Hot-light takes priority over selection, so an item that is both hot and selected
			// gets only the hover look.
			if ((e.State & DrawItemState.HotLight) == DrawItemState.HotLight)
			{
				WinListBox_FillM_hoverHotBackground(e, list_box);
			}
			else
			{
				if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
				{
					MenuListBox_PaintM_selectedItemBorder(e, list_box);
				}
				else
				{
					// Each brush and pen is disposed right after use, because DrawItem runs for
					// every visible item on every repaint.
					SolidBrush brush = new SolidBrush(ColorHelper.MenuBgColor);
					e.Graphics.FillRectangle(brush, e.Bounds);
					brush.Dispose();
				}
			}
			// this must be painted after the selected and all that.
			if ((e.State & DrawItemState.Checked) == DrawItemState.Checked)
			{
				WinListBox_PaintM_checkedIcon(e, list_box);
			}
            // The index is -1 when there is no item to draw, for example in an empty list. The
            // background is still painted, but the text is skipped because it would index Items
            // out of range.
            if (e.Index >= 0){
			WinListBox_drawM_text(e, list_box);
			WinListBox_drawM_icon(e, list_box);
            }
		}

		private static void WinListBox_drawM_text(DrawItemEventArgs e, ListBox list_box)
		{
			string txt = list_box.Items[e.Index].ToString();
			// When the item text is exactly this marker, a horizontal line in the light menu
			// colour is drawn instead of text. It starts 3 pixels right of the gradient area and 2
			// pixels below the item top.
			if(txt == "〷")
			{
				e.Graphics.DrawLine(new Pen(ColorHelper.MenuLightColor), e.Bounds.X + ColorHelper.GradientAreaWidth + 3, e.Bounds.Y + 2, e.Bounds.Width, e.Bounds.Y + 2);
				return;
			}

			StringFormat format = new StringFormat();
			// Text is centred vertically within the item height. It starts 2 pixels right of the
			// gradient area, so it clears the check box column.
			format.LineAlignment = StringAlignment.Center;
			// Draw the text
			RectangleF layoutRectangle = new Rectangle(ColorHelper.GradientAreaWidth + 2, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
    
			String tempText = txt;
			Brush tempBrush;
			// A disabled list box draws all its text in the disabled colour, whatever the item's
			// own state.
			if(list_box.Enabled)
				tempBrush = new SolidBrush(ColorHelper.TextColor);
			else
				tempBrush = new SolidBrush(ColorHelper.TextDisabledColor);

			e.Graphics.DrawString(tempText, ColorHelper.menuFont, tempBrush, layoutRectangle, format);
			tempBrush.Dispose();
			format.Dispose();
		}

		private static void WinListBox_FillSelectedItemBackground(DrawItemEventArgs e, ListBox list_box)
		{
			Rectangle rect2 = e.Bounds;
			Rectangle gradient_rect = new Rectangle(rect2.X - 1, rect2.Y, ColorHelper.GradientAreaWidth, rect2.Height);

			Brush brush;
			brush = new LinearGradientBrush(gradient_rect, ColorHelper.MenuDarkColor2, ColorHelper.MenuLightColor2, 180f, false);
			e.Graphics.FillRectangle(brush, gradient_rect);
			brush.Dispose();
		}

		private static Image WinListBox_GetIconForName(string name)
		{
			if(loadedImages == null)
			{
				loadedImages = new Hashtable();
			}

			if(loadedImages.Contains(name))
			{
				return loadedImages[name] as Image;
			}

			System.IO.Stream item_stream = null;
			System.Drawing.Image retvImage = null;

			item_stream = System.Reflection.Assembly.GetCallingAssembly().GetManifestResourceStream(name);

			if (item_stream != null)
			{
				retvImage = System.Drawing.Image.FromStream(item_stream);
			}
			if(retvImage != null)
			{
				loadedImages.Add(name, retvImage);
			}
			return retvImage;
		}

		private static void WinListBox_drawM_icon(DrawItemEventArgs e, ListBox list_box)
		{
			Image item_image = null;

			if (item_image != null)
			{
				int w = (item_image.Width > 16) ? 16 : item_image.Width;
				int h = (item_image.Height > 16) ? 16 : item_image.Height;

				 int x_coord = e.Bounds.X + 2;
				 int y_coord = e.Bounds.Y + (e.Bounds.Height - h) / 2;
				Rectangle r = new  Rectangle(x_coord, y_coord, w, h);

				e.Graphics.DrawImage(item_image, x_coord, y_coord, w,h);
			}
		}

		private static void WinListBox_FillM_hoverHotBackground(DrawItemEventArgs e, ListBox list_box)
		{
			// A disabled list box paints no background at all for a hot item, so whatever was
			// there before stays under the text.
			if(list_box.Enabled == true)
			{
				// fill the full area that is being selected.
				Brush brush1 = new SolidBrush(ColorHelper.SelectionColor);
				e.Graphics.FillRectangle(brush1, e.Bounds);
				brush1.Dispose();
				Pen pen2 = new Pen(ColorHelper.MenuDarkColor);
				e.Graphics.DrawRectangle(pen2, e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 1, e.Bounds.Height - 1);
				pen2.Dispose();
			}
		}

		private static void MenuListBox_PaintM_selectedItemBorder(DrawItemEventArgs e, ListBox list_box)
		{
			// The gradient rectangle starts 10 pixels left of the item and is 10 pixels wider, so
			// its right edge stays at the item's right edge. It is 1 pixel shorter so the bottom
			// border line falls inside the item's bounds.
			Rectangle rect = new Rectangle(e.Bounds.X - 10, e.Bounds.Y, e.Bounds.Width + 10, e.Bounds.Height - 1);

			Brush brush2 = new LinearGradientBrush(rect, ColorHelper.MenuBgColor, ColorHelper.MenuDarkColor2, 180f, false);
			e.Graphics.FillRectangle(brush2, rect);

			// draw border
			Pen borderPen = new Pen(Color.Black);
			e.Graphics.DrawRectangle(borderPen, rect);

			brush2.Dispose();
			borderPen.Dispose();
		}

		private static void WinListBox_FillUnselectedItemBackground(DrawItemEventArgs e, ListBox list_box)
		{
			Rectangle rect2 = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height - 1);
			Rectangle gradient_rect = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height - 1);

			Brush brush2 = new LinearGradientBrush(rect2, ColorHelper.MenuBgColor, ColorHelper.MenuDarkColor2, 180f, false);
			e.Graphics.FillRectangle(brush2, rect2);
			brush2.Dispose();
		}

		private static void WinListBox_PaintM_checkedIcon(DrawItemEventArgs e, ListBox list_box)
		{
			// The box side is the gradient width minus 5, and the box is centred vertically. For
			// example, a width of 24 gives a 19-pixel box, which sits at 1 pixel down in a
			// 21-pixel item.
			int mark_size = ColorHelper.GradientAreaWidth - 5;
			// Anti-aliasing is left on for the rest of this DrawItem call, so the text drawn
			// afterwards is smoothed as well.
			e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;


			Rectangle rect = new Rectangle(e.Bounds.X + 1, e.Bounds.Y + (e.Bounds.Height - mark_size)/2, mark_size, mark_size);
			// The tick uses fixed offsets from the item's top-left corner, not the computed box
			// size, so it lines up with the box only for the sizes those offsets assume.
			Pen checkMarkPen =  new Pen(Color.Black, 1.7f);

			Brush brush;
			// A selected item gets the darker check box fill so the box stays visible against the
			// selection gradient.
			if((e.State & DrawItemState.Selected) == DrawItemState.Selected)
				brush =new SolidBrush(ColorHelper.DarkCheckBoxColor);
			else
				brush =new SolidBrush(ColorHelper.CheckBoxColor);
			e.Graphics.FillRectangle(brush, rect);
			brush.Dispose();

			Pen borderPen = new Pen(ColorHelper.MenuDarkColor);
			e.Graphics.DrawRectangle(borderPen, rect);
			Image m_image=null;
			if(m_image==null)
			{
				//Make a checkMark (tick) sign
				e.Graphics.DrawLine(checkMarkPen, e.Bounds.X + 7, e.Bounds.Y + 10, e.Bounds.X + 10, e.Bounds.Y + 14);
				e.Graphics.DrawLine(checkMarkPen, e.Bounds.X + 10, e.Bounds.Y + 14, e.Bounds.X + 15, e.Bounds.Y + 9);
			}
			checkMarkPen.Dispose();
			borderPen.Dispose();
		}
	}
}
