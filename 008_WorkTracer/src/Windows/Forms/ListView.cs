using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace WorkTracer.Windows.Forms
{
    /// <summary>
    /// An owner-drawn grid: a header of columns over rows of cells. A row is an <see cref="Item"/> whose first
    /// cell is the row itself; each cell has a text, an image, a value and a value type that says how it is
    /// drawn (text, check box, progress bar, password, comment line under the row, tooltip).
    /// Clicks, double clicks, right clicks, check box changes and label edits are raised as events with the cell,
    /// its row and column index and its bounds.
    /// </summary>
    public class ListView : Control
    {
        #region Item

        public class Item
        {
            [Flags]
            public enum ValueTypeEnum : long
            {
                None = 0,
                String = 1L << 0,
                System_String = 1L << 1,
                Object = 1L << 2,
                TextBox = 1L << 3,
                EditString = 1L << 4,
                Value2 = 1L << 5,
                TextAsToolTip = 1L << 6,
                Html = 1L << 7,
                Comment = 1L << 8,
                PasswordValue = 1L << 9,
                ValueAsProgress = 1L << 10,
                Progress = 1L << 11,
                ValueAsCheckBox = 1L << 12,
                CheckBox = 1L << 13,
                Bool = 1L << 14,
                Boolean = 1L << 15,
                VT_BOOL = 1L << 16,
                Icon = 1L << 17,
                Date = 1L << 18,
                System_Uri = 1L << 19,
                DriverPath = 1L << 20,
                DriverFile = 1L << 21,
                CodePrinter = 1L << 22,
                XmlString = 1L << 23,
                XmlAttribute = 1L << 24,
                VT_STRING_LIST = 1L << 25,
                VT_IMAGE = 1L << 26,
                VT_BYTEARRAY = 1L << 27,
                VT_DWORD = 1L << 28,
                vtUint32 = 1L << 29,
                vtMultiString = 1L << 30,
                vtBinary = 1L << 31,
            }

            public enum ItemAlignment
            {
                Left,
                Center,
                Right,
            }

            internal const ValueTypeEnum CheckBoxTypes = ValueTypeEnum.ValueAsCheckBox | ValueTypeEnum.CheckBox
                | ValueTypeEnum.Bool | ValueTypeEnum.Boolean | ValueTypeEnum.VT_BOOL;
            internal const ValueTypeEnum ProgressTypes = ValueTypeEnum.ValueAsProgress | ValueTypeEnum.Progress;
            internal const ValueTypeEnum ToolTipTypes = ValueTypeEnum.TextAsToolTip | ValueTypeEnum.Html;

            private readonly List<Item> cells;
            private string text = "";

            public Item(string[] texts)
            {
                cells = new List<Item>();
                cells.Add(this);
                if (texts != null && texts.Length > 0)
                {
                    text = texts[0] ?? "";
                    for (int i = 1; i < texts.Length; i++)
                        cells.Add(new Item(texts[i]));
                }
            }

            private Item(string text)
            {
                this.text = text ?? "";
            }

            /// <summary>The cell in the given column of this row (column 0 is the row itself).</summary>
            public Item this[int column]
            {
                get
                {
                    if (cells == null)
                        return column == 0 ? this : null;
                    while (cells.Count <= column)
                        cells.Add(new Item(""));
                    return cells[column];
                }
            }

            public string Text
            {
                get { return text; }
                set { text = value ?? ""; }
            }

            public object Value { get; set; }

            public object Value2 { get; set; }

            public ValueTypeEnum ValueType { get; set; }

            public int ImageIndex { get; set; } = -1;

            /// <summary>The text colour; Color.Empty draws in the list's ItemTextColor.</summary>
            public Color Color { get; set; } = Color.Empty;

            public ItemAlignment Alignment { get; set; }

            /// <summary>The kind of entry the row stands for (the caller's node type number).</summary>
            public int Type { get; set; }

            internal bool Is(ValueTypeEnum types)
            {
                return (ValueType & types) != 0;
            }

            public override string ToString()
            {
                return text;
            }
        }

        #endregion

        #region Columns, items, selection

        public class Column
        {
            public string Text = "";
            public int Width = 100;
            public Image Image;
        }

        public class ColumnArrayList : ArrayList
        {
            private readonly ListView owner;

            internal ColumnArrayList(ListView owner)
            {
                this.owner = owner;
            }

            public int Add(string text, int width)
            {
                int index = base.Add(new Column { Text = text ?? "", Width = width });
                owner.UpdateScrollBars();
                return index;
            }

            public void Add(string[] texts)
            {
                foreach (string text in texts)
                    Add(text, 100);
            }

            public new Column this[int index]
            {
                get { return (Column)base[index]; }
            }

            /// <summary>The width of all columns together.</summary>
            public int Width
            {
                get
                {
                    int width = 0;
                    foreach (Column column in this)
                        width += column.Width;
                    return width;
                }
            }
        }

        public class ItemArrayList : ArrayList
        {
            public int Add(string[] texts)
            {
                return base.Add(new Item(texts));
            }

            public int Add(Item item)
            {
                return base.Add(item);
            }

            public new Item this[int index]
            {
                get { return (Item)base[index]; }
            }

            /// <summary>The cell of a row in a column.</summary>
            public Item this[int index, int column]
            {
                get { return ((Item)base[index])[column]; }
            }
        }

        /// <summary>
        /// The selected block of cells: ItemsCount rows from ItemIndex, ColumnsCount columns from ColumnIndex.
        /// </summary>
        public class SelectionInfo
        {
            private readonly ListView owner;
            private int itemIndex = -1;

            internal SelectionInfo(ListView owner)
            {
                this.owner = owner;
            }

            public int ItemIndex
            {
                get { return itemIndex; }
                set
                {
                    itemIndex = value;
                    if (value < 0)
                        ItemsCount = 0;
                    else if (ItemsCount < 1)
                        ItemsCount = 1;
                }
            }

            public int ItemsCount { get; set; }

            public int ColumnIndex { get; set; } = -1;

            public int ColumnsCount { get; set; }

            /// <summary>The first selected row, or null.</summary>
            public Item Item
            {
                get
                {
                    if (ItemsCount <= 0 || itemIndex < 0 || itemIndex >= owner.Items.Count)
                        return null;
                    return owner.Items[itemIndex];
                }
            }

            internal bool Contains(int row, int column)
            {
                if (ItemsCount <= 0 || row < itemIndex || row >= itemIndex + ItemsCount)
                    return false;
                return owner.EnableFullRowSelect || (column >= ColumnIndex && column < ColumnIndex + Math.Max(1, ColumnsCount));
            }
        }

        #endregion

        #region Events

        public delegate void ItemClickHandler(Item item, int ItemIndex, int ColumnIndex, Rectangle bounds);
        public delegate void ItemDoubleClickHandler(Item item, int ItemIndex, int ColumnIndex, Rectangle bounds);
        public delegate void ItemRightClickHandler(Item item, int ItemIndex, int ColumnIndex, Rectangle bounds);
        public delegate void BeforeItemEditHandler(Item item, int ItemIndex, int ColumnIndex, Rectangle bounds, out bool cancel);
        public delegate void AfterItemEditHandler(string oldText, Item item, int ItemIndex, int ColumnIndex);
        public delegate void ItemCheckChangedHandler(Item item, int ItemIndex, int ColumnIndex);

        public event ItemClickHandler ItemClick;
        public event ItemDoubleClickHandler ItemDoubleClick;
        public event ItemRightClickHandler ItemRightClick;
        public event BeforeItemEditHandler BeforeItemEdit;
        public event AfterItemEditHandler AfterItemEdit;
        public event ItemCheckChangedHandler ItemCheckChanged;

        #endregion

        private readonly ItemArrayList items = new ItemArrayList();
        private readonly ColumnArrayList columns;
        private readonly ImageListCollection images = new ImageListCollection();
        private readonly SelectionInfo selection;
        private readonly VScrollBar vScroll = new VScrollBar();
        private readonly HScrollBar hScroll = new HScrollBar();
        private readonly ToolTip toolTip = new ToolTip();
        private TextBox editor;
        private int editRow = -1;
        private int editColumn = -1;
        private int hotRow = -1;
        private int sortColumn = -1;
        private bool sortAscending = true;
        private string toolTipText;

        private ControlThemes theme = ControlThemes.XP;
        private BorderStyle borderStyle = BorderStyle.FixedSingle;
        private Color firstColor = Color.FromArgb(144, 160, 192);
        private Color secondColor = Color.DarkGray;
        private Color hotColor = Color.FromArgb(100, 200, 208, 225);
        private Color selectedColor = Color.FromArgb(200, 200, 208, 225);
        private Color itemTextColor = Color.Black;
        private Color columnTextColor = Color.Black;
        private Font columnFont;
        private int columnHeight = 20;
        private int itemHeight = 18;
        private int commentHeight = 16;
        private Image image;

        public ListView()
        {
            columns = new ColumnArrayList(this);
            selection = new SelectionInfo(this);
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            BackColor = SystemColors.Window;
            vScroll.Dock = DockStyle.Right;
            hScroll.Dock = DockStyle.Bottom;
            vScroll.Visible = false;
            hScroll.Visible = false;
            vScroll.Scroll += delegate { Invalidate(); };
            hScroll.Scroll += delegate { Invalidate(); };
            Controls.Add(vScroll);
            Controls.Add(hScroll);
        }

        #region Properties

        public ItemArrayList Items
        {
            get { return items; }
        }

        public ColumnArrayList Columns
        {
            get { return columns; }
        }

        public ImageListCollection Images
        {
            get { return images; }
        }

        public SelectionInfo Selection
        {
            get { return selection; }
        }

        public ControlThemes Theme
        {
            get { return theme; }
            set { theme = value; Invalidate(); }
        }

        public BorderStyle BorderStyle
        {
            get { return borderStyle; }
            set { borderStyle = value; Invalidate(); }
        }

        /// <summary>The top colour of the column header.</summary>
        public Color FirstColor
        {
            get { return firstColor; }
            set { firstColor = value; Invalidate(); }
        }

        /// <summary>The bottom colour of the column header.</summary>
        public Color SecondColor
        {
            get { return secondColor; }
            set { secondColor = value; Invalidate(); }
        }

        /// <summary>The colour laid over the row under the mouse.</summary>
        public Color HotColor
        {
            get { return hotColor; }
            set { hotColor = value; Invalidate(); }
        }

        public Color SelectedColor
        {
            get { return selectedColor; }
            set { selectedColor = value; Invalidate(); }
        }

        public Color ItemTextColor
        {
            get { return itemTextColor; }
            set { itemTextColor = value; Invalidate(); }
        }

        public Color ColumnTextColor
        {
            get { return columnTextColor; }
            set { columnTextColor = value; Invalidate(); }
        }

        public Font ColumnFont
        {
            get { return columnFont ?? Font; }
            set { columnFont = value; Invalidate(); }
        }

        public int ColumnHeight
        {
            get { return columnHeight; }
            set { columnHeight = value; UpdateScrollBars(); Invalidate(); }
        }

        public int ItemHeight
        {
            get { return itemHeight; }
            set { itemHeight = Math.Max(1, value); UpdateScrollBars(); Invalidate(); }
        }

        /// <summary>The height of the comment line drawn under a row of value type Comment.</summary>
        public int CommentHeight
        {
            get { return commentHeight; }
            set { commentHeight = value; UpdateScrollBars(); Invalidate(); }
        }

        /// <summary>Whether a click on the selected cell, or F2, starts a label edit.</summary>
        public bool Editable { get; set; }

        /// <summary>Whether a click on a column header sorts by that column.</summary>
        public bool EnableCollumnClick { get; set; } = true;

        public bool EnableFullRowSelect { get; set; } = true;

        public bool EnableMultiSelect { get; set; } = true;

        /// <summary>An image drawn in the lower right corner of the list.</summary>
        public Image Image
        {
            get { return image; }
            set { image = value; Invalidate(); }
        }

        #endregion

        #region Methods

        /// <summary>Refreshes the list from any thread.</summary>
        public void RefreshAsynk()
        {
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(Refresh));
            else
                Refresh();
        }

        /// <summary>The index of the first row whose cell in the column has the text, or -1.</summary>
        public int FindByText(string text, int column)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i, column].Text == text)
                    return i;
            }
            return -1;
        }

        /// <summary>The index of the first row whose cell in the column has the value, or -1.</summary>
        public int FindByValue(object value, int column)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (object.Equals(items[i, column].Value, value))
                    return i;
            }
            return -1;
        }

        /// <summary>Scrolls the cell into view, and selects it when select is true.</summary>
        public void ShowItem(int itemIndex, int columnIndex, bool select)
        {
            if (itemIndex < 0 || itemIndex >= items.Count)
                return;
            if (select)
            {
                selection.ItemIndex = itemIndex;
                selection.ItemsCount = 1;
                selection.ColumnIndex = columnIndex;
                selection.ColumnsCount = 1;
            }
            UpdateScrollBars();
            int top = RowTop(itemIndex) - columnHeight;
            int bottom = top + RowHeight(itemIndex);
            int view = ClientSize.Height - columnHeight - (hScroll.Visible ? hScroll.Height : 0);
            if (top < 0)
                SetScroll(vScroll, vScroll.Value + top);
            else if (bottom > view)
                SetScroll(vScroll, vScroll.Value + bottom - view);
            Invalidate();
        }

        /// <summary>
        /// Sorts the rows by the texts of a column (as numbers where both texts are numbers); a column of -1
        /// leaves the order as it is and clears the sort mark.
        /// </summary>
        public void SortByColumn(int column, bool ascending, bool invalidate)
        {
            sortColumn = column;
            sortAscending = ascending;
            if (column >= 0 && items.Count > 1)
            {
                Item selected = selection.Item;
                List<Item> sorted = ascending
                    ? items.Cast<Item>().OrderBy(r => r[column].Text, RowComparer.Instance).ToList()
                    : items.Cast<Item>().OrderByDescending(r => r[column].Text, RowComparer.Instance).ToList();
                items.Clear();
                items.AddRange(sorted);
                if (selected != null)
                {
                    selection.ItemIndex = items.IndexOf(selected);
                    selection.ItemsCount = 1;
                }
            }
            if (invalidate)
                Invalidate();
        }

        public void BeginItemEdit(int itemIndex, int columnIndex)
        {
            if (itemIndex < 0 || itemIndex >= items.Count || columnIndex < 0)
                return;
            BeginItemEdit(items[itemIndex], itemIndex, columnIndex);
        }

        /// <summary>
        /// Opens a text box over the cell, after BeforeItemEdit has let it; Enter or leaving the box keeps the text,
        /// Escape restores it, and either way AfterItemEdit gets the old text.
        /// </summary>
        public void BeginItemEdit(Item item, int itemIndex, int columnIndex)
        {
            EndItemEdit(true);
            if (item == null || itemIndex < 0 || itemIndex >= items.Count || columnIndex < 0)
                return;
            selection.ItemIndex = itemIndex;
            selection.ItemsCount = 1;
            selection.ColumnIndex = columnIndex;
            selection.ColumnsCount = 1;
            ShowItem(itemIndex, columnIndex, false);
            Item cell = items[itemIndex, columnIndex];
            Rectangle bounds = GetCellBounds(itemIndex, columnIndex);
            bool cancel = false;
            if (BeforeItemEdit != null)
                BeforeItemEdit(cell, itemIndex, columnIndex, bounds, out cancel);
            if (cancel)
                return;
            editRow = itemIndex;
            editColumn = columnIndex;
            editor = new TextBox();
            editor.BorderStyle = BorderStyle.FixedSingle;
            editor.Font = Font;
            editor.Text = cell.Text;
            editor.UseSystemPasswordChar = cell.Is(Item.ValueTypeEnum.PasswordValue);
            editor.Bounds = new Rectangle(bounds.X, bounds.Y, Math.Max(bounds.Width, 20), Math.Max(bounds.Height, editor.PreferredHeight));
            editor.KeyDown += OnEditorKeyDown;
            editor.LostFocus += delegate { EndItemEdit(true); };
            Controls.Add(editor);
            editor.Focus();
            editor.SelectAll();
        }

        private void OnEditorKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                EndItemEdit(e.KeyCode == Keys.Enter);
                Focus();
            }
        }

        private void EndItemEdit(bool keep)
        {
            TextBox box = editor;
            if (box == null)
                return;
            editor = null;
            int row = editRow, column = editColumn;
            editRow = editColumn = -1;
            Controls.Remove(box);
            box.Dispose();
            if (row < 0 || row >= items.Count)
                return;
            Item cell = items[row, column];
            string oldText = cell.Text;
            if (keep)
                cell.Text = box.Text;
            if (AfterItemEdit != null)
                AfterItemEdit(oldText, cell, row, column);
            Invalidate();
        }

        #endregion

        #region Layout

        private int RowHeight(int row)
        {
            return itemHeight + (items[row].Is(Item.ValueTypeEnum.Comment) ? commentHeight : 0);
        }

        private int RowTop(int row)
        {
            int y = columnHeight - vScroll.Value;
            for (int i = 0; i < row; i++)
                y += RowHeight(i);
            return y;
        }

        private int ColumnLeft(int column)
        {
            int x = -hScroll.Value;
            for (int i = 0; i < column && i < columns.Count; i++)
                x += columns[i].Width;
            return x;
        }

        /// <summary>The bounds of a cell in client coordinates (without a row's comment line).</summary>
        private Rectangle GetCellBounds(int row, int column)
        {
            int width = column < columns.Count ? columns[column].Width : 0;
            return new Rectangle(ColumnLeft(column), RowTop(row), width, itemHeight);
        }

        private void HitTest(Point p, out int row, out int column)
        {
            row = -1;
            column = -1;
            int x = -hScroll.Value;
            for (int i = 0; i < columns.Count; i++)
            {
                if (p.X >= x && p.X < x + columns[i].Width)
                {
                    column = i;
                    break;
                }
                x += columns[i].Width;
            }
            if (p.Y < columnHeight)
                return;
            int y = columnHeight - vScroll.Value;
            for (int i = 0; i < items.Count; i++)
            {
                int h = RowHeight(i);
                if (p.Y >= y && p.Y < y + h)
                {
                    row = i;
                    return;
                }
                y += h;
            }
        }

        internal void UpdateScrollBars()
        {
            int total = 0;
            for (int i = 0; i < items.Count; i++)
                total += RowHeight(i);
            int width = columns.Width;
            int viewWidth = ClientSize.Width;
            int viewHeight = ClientSize.Height - columnHeight;
            bool v = total > viewHeight;
            bool h = width > viewWidth - (v ? vScroll.Width : 0);
            if (h && !v)
                v = total > viewHeight - hScroll.Height;
            vScroll.Visible = v;
            hScroll.Visible = h;
            vScroll.LargeChange = Math.Max(1, viewHeight - (h ? hScroll.Height : 0));
            vScroll.SmallChange = itemHeight;
            vScroll.Maximum = Math.Max(0, total);
            hScroll.LargeChange = Math.Max(1, viewWidth - (v ? vScroll.Width : 0));
            hScroll.SmallChange = 20;
            hScroll.Maximum = Math.Max(0, width);
            SetScroll(vScroll, v ? vScroll.Value : 0);
            SetScroll(hScroll, h ? hScroll.Value : 0);
        }

        private static void SetScroll(ScrollBar bar, int value)
        {
            int max = Math.Max(0, bar.Maximum - bar.LargeChange + 1);
            bar.Value = Math.Max(0, Math.Min(max, value));
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateScrollBars();
        }

        #endregion

        #region Painting

        protected override void OnPaint(PaintEventArgs e)
        {
            UpdateScrollBars();
            Graphics g = e.Graphics;
            int viewRight = ClientSize.Width - (vScroll.Visible ? vScroll.Width : 0);
            int viewBottom = ClientSize.Height - (hScroll.Visible ? hScroll.Height : 0);
            g.SetClip(new Rectangle(0, columnHeight, viewRight, Math.Max(0, viewBottom - columnHeight)));

            int y = columnHeight - vScroll.Value;
            for (int row = 0; row < items.Count && y < viewBottom; row++)
            {
                int h = RowHeight(row);
                if (y + h > columnHeight)
                    DrawRow(g, row, y, h);
                y += h;
            }
            if (image != null)
                g.DrawImage(image, viewRight - image.Width - 4, viewBottom - image.Height - 4, image.Width, image.Height);

            g.ResetClip();
            DrawHeader(g, viewRight);
            if (borderStyle != BorderStyle.None)
                ControlPaint.DrawBorder(g, ClientRectangle, SystemColors.ControlDark,
                    borderStyle == BorderStyle.Fixed3D ? ButtonBorderStyle.Inset : ButtonBorderStyle.Solid);
        }

        private void DrawHeader(Graphics g, int viewRight)
        {
            if (columnHeight <= 0 || viewRight <= 0)
                return;
            Rectangle header = new Rectangle(0, 0, viewRight, columnHeight);
            if (theme == ControlThemes.Standart || firstColor.IsEmpty || secondColor.IsEmpty)
            {
                g.FillRectangle(SystemBrushes.Control, header);
            }
            else
            {
                using (LinearGradientBrush brush = new LinearGradientBrush(header, ControlPaint.LightLight(firstColor), secondColor, LinearGradientMode.Vertical))
                    g.FillRectangle(brush, header);
            }
            int x = -hScroll.Value;
            for (int i = 0; i < columns.Count; i++)
            {
                Column column = columns[i];
                Rectangle r = new Rectangle(x, 0, column.Width, columnHeight);
                int textLeft = r.Left + 3;
                if (column.Image != null)
                {
                    int size = Math.Min(column.Image.Height, columnHeight - 2);
                    g.DrawImage(column.Image, textLeft, (columnHeight - size) / 2, size, size);
                    textLeft += size + 2;
                }
                Rectangle textBounds = new Rectangle(textLeft, 0, Math.Max(0, r.Right - textLeft - (i == sortColumn ? 12 : 0)), columnHeight);
                TextRenderer.DrawText(g, column.Text, ColumnFont, textBounds, columnTextColor,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
                if (i == sortColumn)
                {
                    int cx = r.Right - 9, cy = columnHeight / 2;
                    Point[] arrow = sortAscending
                        ? new[] { new Point(cx - 4, cy + 2), new Point(cx + 4, cy + 2), new Point(cx, cy - 2) }
                        : new[] { new Point(cx - 4, cy - 2), new Point(cx + 4, cy - 2), new Point(cx, cy + 2) };
                    g.FillPolygon(SystemBrushes.ControlDarkDark, arrow);
                }
                g.DrawLine(SystemPens.ControlDark, r.Right - 1, 2, r.Right - 1, columnHeight - 3);
                x += column.Width;
            }
            g.DrawLine(SystemPens.ControlDark, 0, columnHeight - 1, viewRight, columnHeight - 1);
        }

        private void DrawRow(Graphics g, int row, int y, int height)
        {
            Item item = items[row];
            int x = -hScroll.Value;
            for (int column = 0; column < columns.Count; column++)
            {
                Rectangle bounds = new Rectangle(x, y, columns[column].Width, itemHeight);
                if (selection.Contains(row, column))
                {
                    using (SolidBrush brush = new SolidBrush(selectedColor))
                        g.FillRectangle(brush, bounds);
                }
                else if (row == hotRow)
                {
                    using (SolidBrush brush = new SolidBrush(hotColor))
                        g.FillRectangle(brush, bounds);
                }
                DrawCell(g, item[column], bounds);
                x += columns[column].Width;
            }
            if (item.Is(Item.ValueTypeEnum.Comment) && item.Value != null)
            {
                Rectangle comment = new Rectangle(-hScroll.Value + 20, y + itemHeight, Math.Max(0, columns.Width - 20), commentHeight);
                using (Font font = new Font(Font, FontStyle.Italic))
                    TextRenderer.DrawText(g, item.Value.ToString(), font, comment, SystemColors.GrayText,
                        TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
            }
            using (Pen pen = new Pen(Color.FromArgb(40, SystemColors.ControlDark)))
                g.DrawLine(pen, -hScroll.Value, y + height - 1, columns.Width - hScroll.Value, y + height - 1);
        }

        private void DrawCell(Graphics g, Item cell, Rectangle bounds)
        {
            int left = bounds.Left + 2;
            if (cell.Is(Item.CheckBoxTypes))
            {
                Rectangle box = CheckBoxBounds(bounds);
                ControlPaint.DrawCheckBox(g, box, IsChecked(cell) ? ButtonState.Checked | ButtonState.Flat : ButtonState.Flat);
                left = box.Right + 3;
            }
            if (cell.ImageIndex >= 0 && cell.ImageIndex < images.Count && images[cell.ImageIndex] != null)
            {
                Image img = images[cell.ImageIndex];
                int size = Math.Min(16, bounds.Height - 2);
                g.DrawImage(img, left, bounds.Top + (bounds.Height - size) / 2, size, size);
                left += size + 3;
            }
            Rectangle textBounds = new Rectangle(left, bounds.Top, Math.Max(0, bounds.Right - left - 2), bounds.Height);
            if (cell.Is(Item.ProgressTypes))
            {
                float fraction = ProgressOf(cell);
                Rectangle bar = new Rectangle(textBounds.Left, textBounds.Top + 3, Math.Max(0, textBounds.Width - 2), Math.Max(0, textBounds.Height - 6));
                if (bar.Width > 0 && bar.Height > 0)
                {
                    g.FillRectangle(SystemBrushes.Window, bar);
                    Rectangle done = new Rectangle(bar.Left, bar.Top, (int)(bar.Width * fraction), bar.Height);
                    if (done.Width > 0)
                    {
                        using (LinearGradientBrush brush = new LinearGradientBrush(bar, ControlPaint.LightLight(firstColor), firstColor, LinearGradientMode.Vertical))
                            g.FillRectangle(brush, done);
                    }
                    g.DrawRectangle(SystemPens.ControlDark, bar);
                    TextRenderer.DrawText(g, ((int)(fraction * 100)).ToString(CultureInfo.InvariantCulture) + " %", Font, bar, itemTextColor,
                        TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                }
                return;
            }
            string text = cell.Is(Item.ValueTypeEnum.PasswordValue) ? new string('*', cell.Text.Length) : cell.Text;
            TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine;
            if (cell.Alignment == Item.ItemAlignment.Right)
                flags |= TextFormatFlags.Right;
            else if (cell.Alignment == Item.ItemAlignment.Center)
                flags |= TextFormatFlags.HorizontalCenter;
            TextRenderer.DrawText(g, text, Font, textBounds, cell.Color.IsEmpty ? itemTextColor : cell.Color, flags);
        }

        private static Rectangle CheckBoxBounds(Rectangle cell)
        {
            int size = Math.Min(13, cell.Height - 2);
            return new Rectangle(cell.Left + 2, cell.Top + (cell.Height - size) / 2, size, size);
        }

        private static bool IsChecked(Item cell)
        {
            return cell.Value is bool && (bool)cell.Value;
        }

        private static float ProgressOf(Item cell)
        {
            float fraction = 0;
            try
            {
                if (cell.Value != null)
                    fraction = Convert.ToSingle(cell.Value, CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
            }
            catch (InvalidCastException)
            {
            }
            return Math.Max(0, Math.Min(1, fraction));
        }

        #endregion

        #region Mouse and keyboard

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (!Focused && editor == null)
                Focus();
            int row, column;
            HitTest(e.Location, out row, out column);
            if (e.Y < columnHeight)
            {
                if (e.Button == MouseButtons.Left && EnableCollumnClick && column >= 0)
                    SortByColumn(column, !(sortColumn == column && sortAscending), true);
                return;
            }
            if (row < 0 || column < 0)
            {
                selection.ItemIndex = -1;
                Invalidate();
                if (e.Button == MouseButtons.Right && ItemRightClick != null)
                    ItemRightClick(null, -1, column, Rectangle.Empty);
                return;
            }
            Item cell = items[row, column];
            Rectangle bounds = GetCellBounds(row, column);
            if (e.Button == MouseButtons.Right)
            {
                if (!selection.Contains(row, column))
                    Select(row, column);
                Invalidate();
                if (ItemRightClick != null)
                    ItemRightClick(cell, row, column, bounds);
                return;
            }
            if (e.Button != MouseButtons.Left)
                return;
            bool wasSelected = selection.ItemsCount == 1 && selection.ItemIndex == row && selection.ColumnIndex == column;
            if (EnableMultiSelect && (ModifierKeys & Keys.Shift) != 0 && selection.ItemIndex >= 0)
            {
                int first = Math.Min(selection.ItemIndex, row);
                selection.ItemsCount = Math.Abs(row - selection.ItemIndex) + 1;
                selection.ItemIndex = first;
            }
            else
            {
                Select(row, column);
            }
            Invalidate();
            if (cell.Is(Item.CheckBoxTypes) && CheckBoxBounds(bounds).Contains(e.Location))
            {
                cell.Value = !IsChecked(cell);
                Invalidate();
                if (ItemCheckChanged != null)
                    ItemCheckChanged(cell, row, column);
            }
            if (ItemClick != null)
                ItemClick(cell, row, column, bounds);
            if (Editable && wasSelected && e.Clicks == 1 && !cell.Is(Item.CheckBoxTypes | Item.ProgressTypes))
                BeginItemEdit(row, column);
        }

        private void Select(int row, int column)
        {
            selection.ItemIndex = row;
            selection.ItemsCount = 1;
            selection.ColumnIndex = column;
            selection.ColumnsCount = EnableFullRowSelect ? columns.Count : 1;
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            int row, column;
            HitTest(e.Location, out row, out column);
            if (e.Button == MouseButtons.Left && row >= 0 && column >= 0 && ItemDoubleClick != null)
                ItemDoubleClick(items[row, column], row, column, GetCellBounds(row, column));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            int row, column;
            HitTest(e.Location, out row, out column);
            if (row != hotRow)
            {
                hotRow = row;
                Invalidate();
            }
            string tip = null;
            if (row >= 0 && column >= 0)
            {
                Item cell = items[row, column];
                if (cell.Is(Item.ValueTypeEnum.TextAsToolTip))
                    tip = cell.Text;
                else if (cell.Is(Item.ValueTypeEnum.Html) && cell.Value != null)
                    tip = cell.Value.ToString();
            }
            if (tip != toolTipText)
            {
                toolTipText = tip;
                toolTip.SetToolTip(this, tip);
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (hotRow >= 0)
            {
                hotRow = -1;
                Invalidate();
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (vScroll.Visible)
            {
                SetScroll(vScroll, vScroll.Value - e.Delta / 120 * itemHeight * 3);
                Invalidate();
            }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Home:
                case Keys.End:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled || items.Count == 0)
                return;
            int row = selection.ItemIndex;
            switch (e.KeyCode)
            {
                case Keys.Up: row = Math.Max(0, row - 1); break;
                case Keys.Down: row = Math.Min(items.Count - 1, row + 1); break;
                case Keys.Home: row = 0; break;
                case Keys.End: row = items.Count - 1; break;
                case Keys.F2:
                    if (Editable && row >= 0)
                        BeginItemEdit(row, Math.Max(0, selection.ColumnIndex));
                    return;
                default:
                    return;
            }
            Select(row, Math.Max(0, selection.ColumnIndex));
            ShowItem(row, selection.ColumnIndex, false);
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                toolTip.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>Orders cell texts: as numbers where both are numbers, else by text without regard to case.</summary>
        private class RowComparer : IComparer<string>
        {
            public static readonly RowComparer Instance = new RowComparer();

            public int Compare(string a, string b)
            {
                double x, y;
                if (double.TryParse(a, NumberStyles.Float, CultureInfo.CurrentCulture, out x)
                    && double.TryParse(b, NumberStyles.Float, CultureInfo.CurrentCulture, out y))
                    return x.CompareTo(y);
                return string.Compare(a, b, StringComparison.CurrentCultureIgnoreCase);
            }
        }
    }
}
