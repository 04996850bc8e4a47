/*
 * Draws a scrolling list of checkable, colored items as a custom control, with in-place renaming.
 * RenderBuffer sizes an off-screen bitmap and calls DrawItems to paint every row into it.
 * PaintBuffer and the Paint handler then copy that bitmap onto the window, shifted up by topIndex
 * rows, and fill any uncovered bottom strip with white. Mouse clicks are mapped back to rows to
 * toggle a check box, change the selection or start editing in an overlaid TextBox, and EndEdit
 * commits the text. The position field is shared scratch: it holds a row's top during drawing or
 * hit testing, and the total list height after DrawItems.
 */
using System.Windows.Forms;
using Torbetra;
using System.Reflection;
using System.IO;
using System.ComponentModel;
using Torbetra.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace Torbetra.Windows.Forms
{
    internal class CalendarListViewList : Control
    {
        /// <summary>
        /// Off-screen image of the whole list, as wide as the client area and as tall as the larger
        /// of the client height and position; it is recreated whenever either size changes.
        /// </summary>
        private Bitmap buffer;
        /// <summary>
        /// The pen and brush are reused everywhere, and their colors are reassigned before each
        /// draw call, so no drawing step may rely on a color left by an earlier one.
        /// </summary>
        private Pen pen;
        private SolidBrush brush;
        /// <summary>
        /// The check glyphs come from embedded resources, and the unchecked image's size also sets
        /// the swatch and border geometry of every row.
        /// </summary>
        private Image checkedImage;
        private Image uncheckedImage;
        /// <summary>
        /// The highlighted row, compared by reference against items during drawing, hit testing and
        /// BeginEdit.
        /// </summary>
        private CalendarListViewItem selectedItem;
        private List<CalendarListViewItem> items;
        private int position;
        /// <summary>
        /// Row height in pixels, recomputed on each DrawItems call as the font height plus 4.
        /// </summary>
        private int itemHeight;
        /// <summary>
        /// Index of the first visible row; the view is scrolled by exactly topIndex * itemHeight
        /// pixels.
        /// </summary>
        private int topIndex;
        /// <summary>
        /// Selects the blue highlight palette when true and the gray one when false.
        /// </summary>
        private bool active = true;
        private TextBox editBox;
        private EventHandler selectedItemChanged;
        private ItemHandler itemRenamed;
        private ItemHandler itemCheckedChanged;
        /// <summary>
        /// Key code of the most recent KeyDown in editBox, which EditBox_KeyPress reads because it
        /// receives only a character.
        /// </summary>
        private Keys lastKey;

        internal CalendarListViewList()
        {
            // Opaque together with AllPaintingInWmPaint skips background erasing, since each paint
            // covers the whole client area from the buffer or with white.
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserMouse, true);
            // Resizes do not invalidate the control automatically; HandleResize re-renders
            // instead.
            SetStyle(ControlStyles.ResizeRedraw, false);
            SetStyle(ControlStyles.Opaque, true);

            // A single hidden borderless TextBox is reused for every rename, and BeginEdit
            // repositions it over the edited row.
            editBox = new TextBox();
            editBox.AutoSize = false;
            editBox.BorderStyle = BorderStyle.None;
            editBox.Font = new Font("宋体", 8.0f);
            editBox.Location = new System.Drawing.Point(40, 48);
            editBox.Multiline = true;
            editBox.Name = "Edit1";
            editBox.Size = new System.Drawing.Size(80, 64);
            editBox.TabIndex = 0;
            editBox.Text = "";
            editBox.Visible = false;
            editBox.KeyDown += new KeyEventHandler(EditBox_KeyDown);
            editBox.KeyPress += new KeyPressEventHandler(EditBox_KeyPress);
            editBox.Leave += new EventHandler(EditBox_Leave);
            Controls.Add(editBox);

            Resize += new EventHandler(HandleResize);
            Paint += new PaintEventHandler(HandlePaint);
            MouseDown += new MouseEventHandler(HandleMouseDown);

            pen = new Pen(Color.Empty);
            brush = new SolidBrush(Color.Empty);
            items = new List<CalendarListViewItem>();

            checkedImage = LoadImage("Ext_ListView.bmp_checked.bmp");
            uncheckedImage = LoadImage("Ext_ListView.bmp_noncheck.bmp");
        }

        private Image LoadImage(string name)
        {
            // The stream is handed to Image.FromStream and left open, since GDI+ needs the stream
            // for the image's lifetime.
            Assembly ass = Assembly.GetCallingAssembly();
            Stream stream = ass.GetManifestResourceStream("Torbetra.Windows.Forms/Resources/" + name);
            return Image.FromStream(stream);
        }

        private void HandleResize(object sender, EventArgs e)
        {
            // Editing ends first because the edit box's width and position were computed for the
            // old size; the buffer is then redrawn at the new width.
            EndEdit();
            RenderBuffer();
        }
        /// <summary>
        /// Returns the taller of the client height and position, so the buffer always covers the
        /// visible area even when the list is short. Example: 5 rows of 16 pixels (position 80) in
        /// a 200-pixel-high client give 200.
        /// </summary>
        private int GetBufferHeight()
        {
            if (ClientRectangle.Height > position)
            {
                return ClientRectangle.Height;
            }
            else
            {
                return position;
            }
        }
        private void RenderBuffer()
        {
            // A Bitmap cannot have a zero dimension, so a zero-sized or minimized control draws
            // nothing.
            if (ClientRectangle.Width < 1 || ClientRectangle.Height < 1)
            {
                return;
            }
            // The size uses position from the previous render. If DrawItems changes the list
            // height, PaintBuffer sees the mismatch and calls RenderBuffer once more to
            // reallocate.
            if (buffer == null || buffer.Height != GetBufferHeight() || buffer.Width != ClientRectangle.Width)
            {
                if (buffer != null)
                {
                    buffer.Dispose();
                }
                buffer = new Bitmap(ClientRectangle.Width, GetBufferHeight());
            }
            Graphics g = Graphics.FromImage(buffer);
            // The whole buffer is cleared to white, so rows no longer in the list disappear.
            g.Clear(Color.White);
            DrawItems(g);
            g.Dispose();
            // Copies the new image to the screen at once instead of waiting for a paint message.
            PaintBuffer();
        }
        /// <summary>
        /// Paints immediately through a Graphics for the window handle. A buffer of the wrong size
        /// is first rebuilt through RenderBuffer, which ends by calling back here.
        /// </summary>
        private void PaintBuffer()
        {
            if (buffer == null || buffer.Height != GetBufferHeight() || buffer.Width != ClientRectangle.Width)
            {
                RenderBuffer();
                return;
            }
            if (ClientRectangle.Width < 1 || ClientRectangle.Height < 1)
            {
                return;
            }
            IntPtr hdc = default(IntPtr);
            hdc = Handle;
            Graphics g = Graphics.FromHwnd(hdc);
            g.DrawImage(buffer, 0, -(topIndex * itemHeight));
            // Example: topIndex 3 and itemHeight 16 draw the buffer at y = -48. A 160-pixel buffer
            // then ends at 112, and in a 200-pixel client the strip from 112 to 200 is filled
            // white.
            if (-(topIndex * itemHeight) + buffer.Height < ClientRectangle.Height)
            {
                brush.Color = Color.FromArgb(255, 255, 255, 255);
                g.FillRectangle(brush, new Rectangle(0, -(topIndex * itemHeight) + buffer.Height, ClientRectangle.Width, ClientRectangle.Height - (-(topIndex * itemHeight) + buffer.Height)));
            }
            g.Dispose();
        }
        private void HandlePaint(object sender, PaintEventArgs e)
        {
            // Answers system paint requests with the same copy-and-fill as PaintBuffer, but on the
            // supplied Graphics and without checking the buffer's size.
            e.Graphics.DrawImage(buffer, 0, -(topIndex * itemHeight));
            if (-(topIndex * itemHeight) + buffer.Height < ClientRectangle.Height)
            {
                brush.Color = Color.FromArgb(255, 255, 255, 255);
                e.Graphics.FillRectangle(brush, new Rectangle(0, -(topIndex * itemHeight) + buffer.Height, ClientRectangle.Width, ClientRectangle.Height - (-(topIndex * itemHeight) + buffer.Height)));
            }
        }
        /// <summary>
        /// Draws one horizontal line per pixel row and interpolates each ARGB channel linearly,
        /// from color1 on the top row to color2 on the bottom row. Example: a 3-row rectangle with
        /// red going from 89 to 31 gives rows of 89, 60 and 31, because rest runs 2, 1, 0 and red =
        /// 31 + rest * 58 / 2.
        /// </summary>
        private void FillGradient(Graphics g_, Rectangle rect1, Color color1, Color color2)
        {
            for (int i = 0; i < rect1.Height; i++)
            {
                int rest = rect1.Height - 1 - i;
                int alpha = color2.A + (rest * (color1.A - color2.A)) / (rect1.Height - 1);
                int red = color2.R + (rest * (color1.R - color2.R)) / (rect1.Height - 1);
                int green = color2.G + (rest * (color1.G - color2.G)) / (rect1.Height - 1);
                int blue = color2.B + (rest * (color1.B - color2.B)) / (rect1.Height - 1);
                pen.Color = Color.FromArgb(alpha, red, green, blue);
                g_.DrawLine(pen, rect1.Left, rect1.Top + i, rect1.Right - 1, rect1.Top + i);
            }
        }
        /// <summary>
        /// Lays out rows top to bottom at itemHeight intervals. For each row it draws the selection
        /// highlight, a color swatch with a check glyph in a 23-pixel-wide left column, and the
        /// text starting at x = 21.
        /// </summary>
        private void DrawItems(Graphics g)
        {
            Font font = new Font("宋体", 8.0f);
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Near;
            int num = 0;
            bool flag = false;
            // Row height follows the font and overrides any value set through ItemHeight.
            itemHeight = font.Height + 4;
            foreach (CalendarListViewItem item in items)
            {
                // Row top in list coordinates; scrolling is applied only when the buffer is copied
                // to the screen.
                position = itemHeight * num;
                if (item == selectedItem)
                {
                    flag = true;
                    // The gradient starts one pixel below the row top, which leaves room for the
                    // line drawn at position.
                    Rectangle rect = new Rectangle(0, position + 1, ClientRectangle.Width, itemHeight - 1);
                    if (active)
                    {
                        pen.Color = Color.FromArgb(255, 61, 123, 218);
                        g.DrawLine(pen, 0, position, ClientRectangle.Width, position);
                        FillGradient(g, rect, Color.FromArgb(255, 89, 153, 229), Color.FromArgb(255, 31, 92, 207));
                    }
                    else
                    {
                        pen.Color = Color.FromArgb(255, 139, 139, 139);
                        g.DrawLine(pen, 0, position, ClientRectangle.Width, position);
                        FillGradient(g, rect, Color.FromArgb(255, 159, 159, 159), Color.FromArgb(255, 119, 119, 119));
                    }
                }
                // The swatch is centered in the 23-pixel column and inset by one pixel on each
                // side, so the border lines drawn later sit outside it. Example: a 13-pixel image
                // gives x = 1 + 5 = 6 and a width of 11.
                Rectangle rect1 = new Rectangle(1 + (23 - uncheckedImage.Width) / 2, 1 + position + (itemHeight - uncheckedImage.Height) / 2, uncheckedImage.Width - 2, uncheckedImage.Height - 2);
                brush.Color = item.Color;
                g.FillRectangle(brush, rect1);
                Rectangle rect2 = new Rectangle((23 - uncheckedImage.Width) / 2, position + (itemHeight - uncheckedImage.Height) / 2, uncheckedImage.Width, uncheckedImage.Height);
                // Semi-transparent white gradients lighten the upper and lower parts of the
                // swatch. Example with a 13-pixel image: rect3 covers rows 1 to 4 and rect4 rows 6
                // to 11, leaving rows 0, 5 and 12 untouched.
                Rectangle rect3 = rect2;
                rect3.Y = rect2.Y + 1;
                rect3.Height = rect2.Height / 2 - 2;
                FillGradient(g, rect3, Color.FromArgb(183, 255, 255, 255), Color.FromArgb(80, 255, 255, 255));
                Rectangle rect4 = rect3;
                rect4.Y = rect3.Bottom + 1;
                rect4.Height = rect2.Height - rect3.Height - 3;
                FillGradient(g, rect4, Color.FromArgb(80, 255, 255, 255), Color.FromArgb(177, 255, 255, 255));
                pen.Color = item.Color;
                // The four border edges stop one pixel short of each corner, so the corner pixels
                // stay undrawn.
                g.DrawLine(pen, rect2.Left + 1, rect2.Top, rect2.Right - 2, rect2.Top);
                g.DrawLine(pen, rect2.Left + 1, rect2.Bottom - 1, rect2.Right - 2, rect2.Bottom - 1);
                g.DrawLine(pen, rect2.Left, rect2.Top + 1, rect2.Left, rect2.Bottom - 2);
                g.DrawLine(pen, rect2.Right - 1, rect2.Top + 1, rect2.Right - 1, rect2.Bottom - 2);
                ImageAttributes imageAtt = new ImageAttributes();
                // Tile wrap mode makes GDI+ sample edge pixels from the image itself rather than
                // from outside it.
                imageAtt.SetWrapMode(WrapMode.Tile);
                rect1 = new Rectangle((23 - checkedImage.Width) / 2, position + (itemHeight - checkedImage.Height) / 2, checkedImage.Width, checkedImage.Height);
                if (item.Checked)
                {
                    g.DrawImage(checkedImage, rect1, 0, 0, checkedImage.Width, checkedImage.Height, GraphicsUnit.Pixel, imageAtt);
                }
                else
                {
                    g.DrawImage(uncheckedImage, rect1, 0, 0, uncheckedImage.Width, uncheckedImage.Height, GraphicsUnit.Pixel, imageAtt);
                }
                imageAtt.Dispose();
                // Text is white on the highlighted row and black elsewhere.
                if (item == selectedItem)
                {
                    brush.Color = Color.FromArgb(255, 255, 255, 255);
                }
                else
                {
                    brush.Color = Color.FromArgb(255, 0, 0, 0);
                }
                g.DrawString(item.Text, font, brush, 21f, (float)(position + 2), format);
                num++;
            }
            // After the loop, position holds the full list height, which GetBufferHeight uses to
            // size the next buffer.
            position = items.Count * itemHeight;
            font.Dispose();
            format.Dispose();
            // When items exist but none of them is selectedItem, the first item is selected; that
            // setter itself re-renders and raises SelectedItemChanged.
            if (!flag && items.Count > 0)
            {
                SelectedItem = items[0];
            }
        }

        public int ItemTop
        {
            // Exposes the shared position field, so its value depends on the last draw or hit
            // test.
            get { return position; }
            set { position = value; }
        }

        public int ListHeight
        {
            // Computed from the current count and the last row height, so unlike ItemTop it does
            // not depend on the last loop.
            get { return items.Count * itemHeight; }
        }

        public int ItemHeight
        {
            get { return itemHeight; }
            set { itemHeight = value; }
        }

        /// <summary>
        /// Callers may change or replace this list directly, and no redraw follows until
        /// RefreshItems or another render.
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public List<CalendarListViewItem> Items
        {
            get { return items; }
            set { items = value; }
        }

        public int TopIndex
        {
            get { return topIndex; }
            set
            {
                // Any edit ends first, because the edit box was placed for the old scroll offset;
                // the list is then redrawn at the new offset.
                EndEdit();
                topIndex = value;
                RenderBuffer();
            }
        }

        public CalendarListViewItem SelectedItem
        {
            get { return selectedItem; }
            set
            {
                // Assigning the current item again neither redraws nor raises the event.
                if (selectedItem != value)
                {
                    selectedItem = value;
                    RenderBuffer();
                    RaiseSelectedItemChanged(this, null);
                }
            }
        }

        /// <summary>
        /// Converts the click to list coordinates and tests every row. Example: itemHeight 16,
        /// topIndex 2 and a click at y = 5 give 37, which falls in row 2 (32 to 47). A click left
        /// of x = 23 flips that row's check box and leaves the selection alone; elsewhere it
        /// selects the row, and a double click starts renaming.
        /// </summary>
        private void HandleMouseDown(object sender, MouseEventArgs e)
        {
            EndEdit();
            int num = 0;
            int num1 = e.Y + topIndex * itemHeight;
            foreach (Object obj in items)
            {
                CalendarListViewItem item = obj as CalendarListViewItem;
                position = itemHeight * num;
                if (num1 >= ItemTop && num1 < ItemTop + itemHeight)
                {
                    if (e.X < 23)
                    {
                        item.Checked = !item.Checked;
                        RaiseItemCheckedChanged(item);
                    }
                    else
                    {
                        // The field is written directly, so SelectedItemChanged is raised even
                        // when the same row is clicked again.
                        selectedItem = item;
                        RaiseSelectedItemChanged(this, null);
                        if (e.Clicks == 2)
                        {
                            BeginEdit();
                        }
                    }
                    // Rendering inside the loop makes DrawItems reset position, and the next
                    // iteration overwrites it again before testing.
                    RenderBuffer();
                }
                num += 1;
            }
        }

        /// <summary>
        /// Changes the selection without redrawing or raising SelectedItemChanged; call
        /// RefreshItems afterwards to show the change.
        /// </summary>
        public void SetSelectedItem(CalendarListViewItem item)
        {
            selectedItem = item;
        }

        public void RefreshItems()
        {
            RenderBuffer();
        }

        public bool Active
        {
            get { return active; }
            set
            {
                // Each assignment redraws, so the highlight switches between the blue and gray
                // palettes.
                active = value;
                RenderBuffer();
            }
        }

        /// <summary>
        /// Each Raise method invokes its handlers only when at least one is attached.
        /// </summary>
        public void RaiseItemCheckedChanged(CalendarListViewItem item)
        {
            if (itemCheckedChanged != null)
            {
                itemCheckedChanged(item);
            }
        }

        public void RaiseItemRenamed(CalendarListViewItem item)
        {
            if (itemRenamed != null)
            {
                itemRenamed(item);
            }
        }

        public void RaiseSelectedItemChanged(object o, EventArgs e)
        {
            if (selectedItemChanged != null)
            {
                selectedItemChanged(o, e);
            }
        }

        public event EventHandler SelectedItemChanged
        {
            add { selectedItemChanged += value; }
            remove { selectedItemChanged -= value; }
        }

        public event ItemHandler ItemRenamed
        {
            add { itemRenamed += value; }
            remove { itemRenamed -= value; }
        }

        public event ItemHandler ItemCheckedChanged
        {
            add { itemCheckedChanged += value; }
            remove { itemCheckedChanged -= value; }
        }

        /// <summary>
        /// Does nothing unless the edit box is showing. Changed text is copied into the selected
        /// item and ItemRenamed fires, while identical text fires nothing. The box is then hidden
        /// and the list redrawn.
        /// </summary>
        private void EndEdit()
        {
            if (!editBox.Visible)
            {
                return;
            }
            if (SelectedItem.Text != editBox.Text)
            {
                SelectedItem.Text = editBox.Text;
                RaiseItemRenamed(selectedItem);
            }
            this.editBox.Visible = false;
            RenderBuffer();
        }

        /// <summary>
        /// Finds the selected item's index by reference, then lays the edit box over that row just
        /// right of the check column. If the item is not in the list, num equals the item count and
        /// the box lands below the last row. Example: row 5 with topIndex 2 and itemHeight 16 gives
        /// a top of (5 - 2) * 16 + 1 = 49.
        /// </summary>
        public void BeginEdit()
        {
            int num = 0;
            foreach (CalendarListViewItem item in items)
            {
                if (item == this.selectedItem)
                {
                    break;
                }
                num++;
            }
            this.editBox.Left = 23;
            this.editBox.Top = ((num * this.itemHeight) - (this.topIndex * this.itemHeight)) + 1;
            // Together with the +1 on Top, this leaves a one-pixel margin above and below the box
            // within the row.
            this.editBox.Height = this.itemHeight - 2;
            // The width is the client width less 24, which clears the 23-pixel check column.
            this.editBox.Width = this.ClientRectangle.Width - 0x18;
            this.editBox.Visible = true;
            // The current name is loaded and fully selected, so typing replaces the whole name.
            this.editBox.Text = this.selectedItem.Text;
            this.editBox.SelectAll();
            this.editBox.Focus();
        }

        private void EditBox_Leave(object sender, EventArgs e)
        {
            // Moving focus elsewhere commits the edit, the same as pressing Enter.
            this.EndEdit();
        }

        private void EditBox_KeyDown(object sender, KeyEventArgs e)
        {
            this.lastKey = e.KeyCode;
        }

        private void EditBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            switch (this.lastKey)
            {
                case Keys.Return:
                    this.EndEdit();
                    // Handled stops the text box from also processing the key's character.
                    e.Handled = true;
                    return;

                case Keys.Escape:
                    // Restoring the original text before EndEdit means the comparison finds no
                    // change, so ItemRenamed is not raised.
                    this.editBox.Text = this.SelectedItem.Text;
                    this.EndEdit();
                    e.Handled = true;
                    return;
            }
        }
    }
}
