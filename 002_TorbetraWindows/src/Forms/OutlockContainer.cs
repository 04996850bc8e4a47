/*
 * Builds a vertical accordion-style menu. Each item is a flat toggle-button CheckBoxEx, optionally
 * followed by a hosted control that is shown only while its button is checked, and then a thin
 * separator label. Items go straight into a one-column TableLayoutPanel, or, between BeginUpdate
 * and EndUpdate, into a pending list that EndUpdate lays out row by row. Every button carries a
 * five-slot object[] Tag of index, hosted control, hidden separator, click handler and key, which
 * the selection and check handlers read back. Click makes one button the only checked one, and
 * CheckStateChanged sizes the opened control and raises the item's handler. A separate collapse
 * button toggles the width of the control or its parent between a narrow strip and the last saved
 * width.
 */
namespace Torbetra.Windows.Forms
{
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using CyviRix.Properties;
    using Torbetra;

    /// <summary>
    /// Keeps selection, update mode and collapse state in fields shared by the add, select and
    /// event-handler methods below.
    /// </summary>
    public class OutlockContainer : UserControl
    {
        /// <summary>
        /// Pending controls, held in final layout order, while _isUpdating is true; EndUpdate
        /// empties it.
        /// </summary>
        private List<Control> _list_controls = new List<Control>();
        /// <summary>
        /// Lower bound for a button's height; the ItemMinHeight getter lowers it to _maxheight
        /// whenever it is larger.
        /// </summary>
        private int _minheight = 20;
        /// <summary>
        /// Upper bound for an image button's height, and also the base of the collapsed width
        /// (value plus 8).
        /// </summary>
        private int _maxheight = 42;
        /// <summary>
        /// Applied to each item button when it is created, so changing it later does not restyle
        /// existing buttons.
        /// </summary>
        private TextImageRelation _textimage_relation = TextImageRelation.ImageBeforeText;
        /// <summary>
        /// Counted over CheckBoxes in the panel's Controls order, collapse button included; -1
        /// means nothing is selected.
        /// </summary>
        private int _SelectedIndex = -1;
        private IContainer components;
        private TableLayoutPanel layoutContainer;
        /// <summary>
        /// Width of the resize target saved just before collapsing and restored on the next expand;
        /// 100 if no collapse happened yet.
        /// </summary>
        private int old_width = 100;
        private ToolTip toolTip1;
        /// <summary>
        /// Chooses whether the add and insert methods write to _list_controls or directly into
        /// layoutContainer.
        /// </summary>
        private bool _isUpdating;
        /// <summary>
        /// The most recent button made by InserItemCollaps; EndUpdate checks for it and the width
        /// toggle swaps its image.
        /// </summary>
        private CheckBoxEx _collapseButton;

        public OutlockContainer()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Copies the panel's current controls onto the end of the pending list without removing
        /// them from the panel, so existing items keep their place ahead of those queued later and
        /// stay findable by the select methods until EndUpdate.
        /// </summary>
        public void BeginUpdate()
        {
            this._isUpdating = true;
            for (int i = 0; i < this.layoutContainer.Controls.Count; i++)
            {
                this._list_controls.Add(this.layoutContainer.Controls[i]);
            }
        }

        #region disposer
        /// <summary>
        /// Disposes the component container that owns the tooltip; the base call handles the child
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Rebuilds the panel from the pending list; call it after BeginUpdate so the list holds
        /// the existing controls as well as the new ones.
        /// </summary>
        public void EndUpdate()
        {
            this.layoutContainer.Controls.Clear();
            // A collapse button is created only when the list does not already hold the current
            // one, so a panel copied by BeginUpdate does not get a second one. While _isUpdating
            // is still true, it and its separator go to list positions 0 and 1.
            if (!this._list_controls.Contains(this._collapseButton))
            {
                this.InserItemCollaps("", Resources.ExpandLeft16, new EventHandler(this.TransButtonContainer_CheckMoreChanged));
            }
            // List index i goes to row i + 1 because row 0 is styled with an absolute height of
            // zero.
            for (int i = 0; i < this._list_controls.Count; i++)
            {
                this.layoutContainer.Controls.Add(this._list_controls[i], 0, i + 1);
            }
            this._list_controls.Clear();
            this._isUpdating = false;
        }

        /// <summary>
        /// Removes every item from the list and the panel without changing _isUpdating or
        /// _collapseButton, so the next EndUpdate builds a new collapse button.
        /// </summary>
        public void ClearItems()
        {
            this._list_controls.Clear();
            this.layoutContainer.Controls.Clear();
        }

        /// <summary>
        /// Inserts an item before the button at zero-based position ind_item among CheckBoxes, or
        /// at the start when ind_item is negative. It returns the position where the button was
        /// placed: a list index while updating, otherwise a panel row.
        /// </summary>
        public int InserItem(int ind_item, object key, string text, Image image, Control control, EventHandler click)
        {
            int num2;
            int num3;
            int num=this.layoutContainer.Controls.Count+1;
            // While updating, the position is found in the pending list; Insert shifts the later
            // entries down, so each part of the item lands right after the previous one.
            if (this._isUpdating)
            {
                num = 0;
                num3 = 0;
                // Counts every control up to the ind_item-th CheckBox. For a list [A, sepA, B,
                // hidB, ctlB, sepB] and ind_item 1, the count is 2, which is just before B; an
                // ind_item past the last button gives the list's length.
                if (ind_item >= 0)
                {
                    foreach (Control control2 in this._list_controls)
                    {
                        if (!(control2 is CheckBox))
                        {
                            num++;
                        }
                        else
                        {
                            if (num3 == ind_item)
                            {
                                break;
                            }
                            num3++;
                            num++;
                        }
                    }
                }
            }
            else
            {
                // Same scan over the panel's Controls collection, whose order is the order of
                // insertion. The collapse button and its separator are counted as items too.
                num = 0;
                num2 = 0;
                if (ind_item >= 0)
                {
                    foreach (Control control3 in this.layoutContainer.Controls)
                    {
                        if (!(control3 is CheckBox))
                        {
                            num++;
                        }
                        else
                        {
                            if (num2 == ind_item)
                            {
                                break;
                            }
                            num2++;
                            num++;
                        }
                    }
                }
            }



            {
                Label label1;
                CheckBoxEx checkBox = new CheckBoxEx();
                checkBox.Appearance = Appearance.Button;
                checkBox.FlatAppearance.BorderColor = SystemColors.ControlDark;
                checkBox.FlatAppearance.CheckedBackColor = Color.WhiteSmoke;
                checkBox.FlatAppearance.MouseDownBackColor = Color.WhiteSmoke;
                checkBox.FlatAppearance.MouseOverBackColor = Color.WhiteSmoke;
                checkBox.FlatAppearance.BorderSize = 0;
                checkBox.FlatStyle = FlatStyle.Flat;
                checkBox.ImageAlign = ContentAlignment.MiddleLeft;
                checkBox.TextImageRelation = this.TextImageRelation;
                checkBox.UseVisualStyleBackColor = true;
                this.toolTip1.SetToolTip(checkBox, text);
                checkBox.Text = text;
                // An image button is its image's height plus 2, kept within ItemMinHeight and
                // ItemMaxHeight. With the defaults 20 and 42, a 16-pixel image gives 20 and a
                // 48-pixel image gives 42.
                if (image == null)
                {
                    checkBox.Size = new Size(100, this.ItemMinHeight);
                }
                else
                {
                    checkBox.Image = image;
                    int num4 = image.Height + 2;
                    if (num4 < this.ItemMinHeight)
                    {
                        num4 = this.ItemMinHeight;
                    }
                    if (num4 > this.ItemMaxHeight)
                    {
                        num4 = this.ItemMaxHeight;
                    }
                    checkBox.Size = new Size(100, num4);
                }
                checkBox.Location = new Point(0, -10);
                checkBox.Padding = new Padding(0);
                checkBox.Margin = new Padding(0);
                checkBox.Dock = DockStyle.Top;
                checkBox.Click += new EventHandler(this.TransButtonContainer_Click);
                checkBox.CheckStateChanged += new EventHandler(this.TransButtonContainer_CheckChanged);
                // The name is built from an empty start, a separator character, the key control's
                // name when the key is a Control, then the separator and the text.
                checkBox.Name = "";
                if (key is Control)
                {
                    CheckBoxEx ex2 = checkBox;
                    ex2.Name = ex2.Name + "ᚋ" + ((Control)key).Name;
                }
                CheckBoxEx ex3 = checkBox;
                ex3.Name = ex3.Name + "ᚋ" + text;
                int row = num;
                if (this._isUpdating)
                {
                    this._list_controls.Insert(row++, checkBox);
                }
                else
                {
                    this.layoutContainer.Controls.Add(checkBox, 0, row++);
                }
                int num6 = -1;
                {
                    Label label = null;
                    // With a hosted control, a hidden separator and the control itself follow the
                    // button. Both stay invisible until TransButtonContainer_CheckChanged shows
                    // them.
                    if (control != null)
                    {
                        label = new Label();
                        label.Text = "";
                        label.AutoSize = false;
                        label.Height = 2;
                        label.Width = 100;
                        label.BorderStyle = BorderStyle.Fixed3D;
                        label.Margin = new Padding(1);
                        label.Dock = DockStyle.Top;
                        label.Visible = false;
                        if (this._isUpdating)
                        {
                            this._list_controls.Insert(row++, label);
                        }
                        else
                        {
                            this.layoutContainer.Controls.Add(label, 0, row++);
                        }
                        control.Dock = DockStyle.Fill;
                        control.Margin = new Padding(0);
                        control.Visible = false;
                        if (this._isUpdating)
                        {
                            this._list_controls.Insert(row++, control);
                        }
                        else
                        {
                            this.layoutContainer.Controls.Add(control, 0, row++);
                        }
                    }
                    // Tag slots: 0 is always -1, 1 is the hosted control or null, 2 is its hidden
                    // separator or null, 3 is the click handler, 4 is the key. The select and
                    // check handlers depend on this order.
                    checkBox.Tag = new object[] { num6, control, label, click, key };
                    // Every item ends with an always-visible 2-pixel sunken label that serves as
                    // its divider.
                    label1 = new Label();
                    label1.Text = "";
                    label1.AutoSize = false;
                    label1.Height = 2;
                    label1.Width = 100;
                    label1.BorderStyle = BorderStyle.Fixed3D;
                    label1.Margin = new Padding(1);
                    label1.Dock = DockStyle.Top;
                    label1.Location = new Point(0, 0);
                    label1.Visible = true;
                    label1.Name = "";
                    if (this._isUpdating)
                    {
                        this._list_controls.Insert(row++, label1);
                    }
                    else
                    {
                        this.layoutContainer.Controls.Add(label1, 0, row++);
                    }
                    return num;
             }
            }
        }

        /// <summary>
        /// Creates the collapse button and its divider at position 0 of the list or panel and
        /// always returns 0. Its Tag has no hosted control, so checking it only raises the handler,
        /// which EndUpdate sets to the width toggle.
        /// </summary>
        public int InserItemCollaps(string text, Image image, EventHandler click)
        {
            // The key is a string, so the Control-name branch below never applies and the name
            // ends up as the separator plus the text.
            object key = "";
            int rows = 0;
            CheckBoxEx ex = new CheckBoxEx();
            this._collapseButton = ex;
            ex.Text = text;
            ex.Appearance = Appearance.Button;
            ex.FlatAppearance.BorderColor = SystemColors.ControlDark;
            ex.FlatAppearance.CheckedBackColor = Color.WhiteSmoke;
            ex.FlatAppearance.MouseDownBackColor = Color.WhiteSmoke;
            ex.FlatAppearance.MouseOverBackColor = Color.WhiteSmoke;
            ex.FlatAppearance.BorderSize = 0;
            ex.FlatStyle = FlatStyle.Flat;
            ex.ImageAlign = ContentAlignment.MiddleRight;
            ex.TextImageRelation = TextImageRelation.TextBeforeImage;
            ex.UseVisualStyleBackColor = true;
            if (image == null)
            {
                ex.Size = new Size(100, this.ItemMinHeight);
            }
            else
            {
                ex.Image = image;
                // With an image, the button is a fixed 16 pixels high and shows a hand cursor,
                // regardless of ItemMinHeight and ItemMaxHeight; without one it uses
                // ItemMinHeight.
                int num3 = 16;
                ex.Size = new Size(100, num3);
                ex.Cursor = Cursors.Hand;
            }
            ex.Location = new Point(0, -10);
            ex.Padding = new Padding(0);
            ex.Margin = new Padding(0);
            ex.Dock = DockStyle.Top;
            ex.Click += new EventHandler(this.TransButtonContainer_Click);
            ex.CheckStateChanged += new EventHandler(this.TransButtonContainer_CheckChanged);
            ex.Name = "";
            if (key is Control)
            {
                CheckBoxEx ex2 = ex;
                ex2.Name = ex2.Name + "ᚋ" + ((Control)key).Name;
            }
            CheckBoxEx ex3 = ex;
            ex3.Name = ex3.Name + "ᚋ" + text;
            int row = rows;
            if (this._isUpdating)
            {
                this._list_controls.Insert(row++, ex);
            }
            else
            {
                this.layoutContainer.Controls.Add(ex, 0, row++);
            }
            {
                Label label = null;
                ex.Tag = new object[] { -1, null, null, click, key };
                label = new Label();
                label.Text = "";
                label.AutoSize = false;
                label.Height = 2;
                label.Width = 100;
                label.BorderStyle = BorderStyle.Fixed3D;
                label.Margin = new Padding(1);
                label.Dock = DockStyle.Top;
                label.Location = new Point(0, 0);
                label.Visible = true;
                label.Name = "";
                if (this._isUpdating)
                {
                    this._list_controls.Insert(row++, label);
                }
                else
                {
                    this.layoutContainer.Controls.Add(label, 0, row++);
                }
                return rows;
            }
        }

        /// <summary>
        /// Appends an item after everything already present, using the same button, hosted-control
        /// and divider layout as InserItem.
        /// </summary>
        public int AddItem(object key, string text, Image image, Control control, EventHandler click)
        {
            CheckBoxEx ex = new CheckBoxEx();
            ex.Appearance = Appearance.Button;
            ex.FlatAppearance.BorderColor = SystemColors.ControlDark;
            ex.FlatAppearance.CheckedBackColor = Color.WhiteSmoke;
            ex.FlatAppearance.MouseDownBackColor = Color.WhiteSmoke;
            ex.FlatAppearance.MouseOverBackColor = Color.WhiteSmoke;
            ex.FlatAppearance.BorderSize = 0;
            ex.FlatStyle = FlatStyle.Flat;
            ex.ImageAlign = ContentAlignment.MiddleLeft;
            ex.TextImageRelation = this.TextImageRelation;
            ex.UseVisualStyleBackColor = true;
            this.toolTip1.SetToolTip(ex, text);
            ex.Text = text;
            if (image == null)
            {
                ex.Size = new Size(100, this.ItemMinHeight);
            }
            else
            {
                ex.Image = image;
                int num2 = image.Height + 2;
                if (num2 < this.ItemMinHeight)
                {
                    num2 = this.ItemMinHeight;
                }
                if (num2 > this.ItemMaxHeight)
                {
                    num2 = this.ItemMaxHeight;
                }
                ex.Size = new Size(100, num2);
            }
            ex.Location = new Point(0, -10);
            ex.Padding = new Padding(0);
            ex.Margin = new Padding(0);
            ex.Dock = DockStyle.Top;
            ex.Click += new EventHandler(this.TransButtonContainer_Click);
            ex.CheckStateChanged += new EventHandler(this.TransButtonContainer_CheckChanged);
            ex.Name = "";
            if (key is Control)
            {
                CheckBoxEx ex2 = ex;
                ex2.Name = ex2.Name + "ᚋ" + ((Control)key).Name;
            }
            CheckBoxEx ex3 = ex;
            ex3.Name = ex3.Name + "ᚋ" + text;
            // While updating, row is the button's list index and is not advanced by the later
            // Adds. Otherwise it starts at the panel's control count plus 1 to match EndUpdate's
            // offset of one row.
            int row = 0;
            if (this._isUpdating)
            {
                row = this._list_controls.Count;
                this._list_controls.Add(ex);
            }
            else
            {
                row = this.layoutContainer.Controls.Count + 1;
                this.layoutContainer.Controls.Add(ex, 0, row++);
            }
            int num3 = -1;
            Label label = null;
            if (control != null)
            {
                label = new Label();
                label.Text = "";
                label.AutoSize = false;
                label.Height = 2;
                label.Width = 100;
                label.BorderStyle = BorderStyle.Fixed3D;
                label.Margin = new Padding(1);
                label.Dock = DockStyle.Top;
                label.Visible = false;
                if (this._isUpdating)
                {
                    this._list_controls.Add(label);
                }
                else
                {
                    this.layoutContainer.Controls.Add(label, 0, row++);
                }
                control.Dock = DockStyle.Fill;
                control.Margin = new Padding(0);
                control.Visible = false;
                if (this._isUpdating)
                {
                    this._list_controls.Add(control);
                }
                else
                {
                    this.layoutContainer.Controls.Add(control, 0, row++);
                }
            }
            // Same five-slot Tag layout as in InserItem; TransButtonContainer_CheckChanged casts
            // slot 2 to Label whenever slot 1 is set.
            ex.Tag = new object[] { num3, control, label, click, key };
            Label label2 = new Label();
            label2.Text = "";
            label2.AutoSize = false;
            label2.Height = 2;
            label2.Width = 100;
            label2.BorderStyle = BorderStyle.Fixed3D;
            label2.Margin = new Padding(1);
            label2.Dock = DockStyle.Top;
            label2.Location = new Point(0, 0);
            label2.Visible = true;
            label2.Name = "";
            if (this._isUpdating)
            {
                this._list_controls.Add(label2);
            }
            else
            {
                this.layoutContainer.Controls.Add(label2, 0, row++);
            }
            // Without updating this is the next free row. From an empty panel, button 1, hidden
            // separator 2, control 3 and divider 4 give 5, or 3 without a hosted control. While
            // updating it is the button's list index.
            return row;
        }

        /// <summary>
        /// Adds one pixel of height to the last control, which after AddItem is the item's divider.
        /// It does nothing when there are no controls or ItemMaxHeight is 24 (0x18) or less.
        /// </summary>
        public void AddSeparator()
        {
            if (this._isUpdating)
            {
                if (this._list_controls.Count > 0)
                {
                    if (this.ItemMaxHeight > 0x18)
                    {
                        List<Control> list;
                        List<Control> list2 = list = this._list_controls;
                        int index = list.Count - 1;
                        list[index].Height = list2[index].Height + 1;
                    }
                }
            }
            else
            {
                TableLayoutControlCollection controls = this.layoutContainer.Controls;
                if ((controls.Count > 0) && (this.ItemMaxHeight > 0x18))
                {
                    TableLayoutControlCollection controls2 = this.layoutContainer.Controls;
                    TableLayoutControlCollection controls3 = this.layoutContainer.Controls;
                    int index = controls3.Count - 1;
                    controls3[index].Height = controls2[index].Height + 1;
                }
            }
        }

        /// <summary>
        /// Sets up a docked, single-column TableLayoutPanel with RowCount 100, whose first row has
        /// absolute height zero and the rest default styles. It also creates a tooltip that starts
        /// inactive and is switched on only while the strip is collapsed.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.layoutContainer = new TableLayoutPanel();
            this.toolTip1 = new ToolTip(this.components);
            base.SuspendLayout();
            this.layoutContainer.ColumnCount = 1;
            this.layoutContainer.ColumnStyles.Add(new ColumnStyle());
            this.layoutContainer.Dock = DockStyle.Fill;
            this.layoutContainer.Location = new Point(0, 0);
            this.layoutContainer.Name = "";
            this.layoutContainer.RowCount = 100;
            this.layoutContainer.RowStyles.Add(new RowStyle(SizeType.Absolute, 0f));
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.RowStyles.Add(new RowStyle());
            this.layoutContainer.Size = new Size(0x1ab, 0x1c8);
            this.layoutContainer.TabIndex = 0;
            this.toolTip1.Active = false;
            this.toolTip1.AutomaticDelay = 50;
            this.toolTip1.AutoPopDelay = 0x1388;
            this.toolTip1.InitialDelay = 50;
            this.toolTip1.ReshowDelay = 10;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.layoutContainer);
            this.Name = "";
            base.Size = new Size(0x1ab, 0x1c8);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Reading the value also writes it back into _minheight when it exceeds ItemMaxHeight.
        /// After setting min 50 with max 42, the getter returns 42 and keeps 42.
        /// </summary>
        public int ItemMinHeight
        {
            get
            {
                if (this._minheight > this._maxheight)
                {
                    this._minheight = this._maxheight;
                }
                return this._minheight;
            }
            set
            {
                this._minheight = value;
            }
        }

        public int ItemMaxHeight
        {
            get
            {
                return this._maxheight;
            }
            set
            {
                this._maxheight = value;
            }
        }

        /// <summary>
        /// Used for the buttons of InserItem and AddItem only; the collapse button sets its own
        /// relation.
        /// </summary>
        public TextImageRelation TextImageRelation
        {
            get
            {
                return this._textimage_relation;
            }
            set
            {
                this._textimage_relation = value;
            }
        }

        /// <summary>
        /// The setter stores the value and then selects through SelectByIndex, whose click path
        /// overwrites it with the found position or with -1 for a negative value. An index with no
        /// matching button leaves the stored value while nothing changes.
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public int SelectedIndex
        {
            get
            {
                return this._SelectedIndex;
            }
            set
            {
                this._SelectedIndex = value;
                this.SelectByIndex(value);
            }
        }

        /// <summary>
        /// A null key unchecks every button. Otherwise it clicks the first button whose Tag slot 4
        /// is the same object as select_key, since == on object compares references. Only controls
        /// already in the panel are searched, not ones still pending before EndUpdate.
        /// </summary>
        public void SelectByKey(object select_key)
        {
            if (select_key == null)
            {
                this.TransButtonContainer_Click(null, EventArgs.Empty);
            }
            else
            {
                using (ControlUpdate.Lock(this))
                {
                    foreach (Control control in this.layoutContainer.Controls)
                    {
                        if (control is CheckBox)
                        {
                            object obj2 = (((CheckBox)control).Tag as object[])[4];
                            if ((obj2 != null) && (obj2 == select_key))
                            {
                                this.TransButtonContainer_Click(control, EventArgs.Empty);
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A negative index unchecks everything, and the loop that follows then matches nothing.
        /// Otherwise the index counts CheckBoxes in the panel's Controls order, collapse button
        /// included, and an index past the last one does nothing.
        /// </summary>
        public void SelectByIndex(int index)
        {
            if (index < 0)
            {
                this.TransButtonContainer_Click(null, EventArgs.Empty);
            }
            using (ControlUpdate.Lock(this))
            {
                int num = 0;
                foreach (Control control in this.layoutContainer.Controls)
                {
                    if (control is CheckBox)
                    {
                        object obj2 = (((CheckBox)control).Tag as object[])[4];
                        if (num == index)
                        {
                            this.TransButtonContainer_Click(control, EventArgs.Empty);
                            return;
                        }
                        num++;
                    }
                }
            }
        }

        /// <summary>
        /// Finds the first button whose key is the same object as select_key and replaces its text.
        /// The tooltip set at creation keeps the old text, and a null key does nothing.
        /// </summary>
        public void SetTextByKey(object select_key, string text)
        {
            if (select_key != null)
            {
                using (ControlUpdate.Lock(this))
                {
                    foreach (Control control in this.layoutContainer.Controls)
                    {
                        // Checking Tag for null lets this search pass over CheckBoxes that have no
                        // Tag array.
                        if ((control is CheckBox) && (((CheckBox)control).Tag != null))
                        {
                            object obj2 = (((CheckBox)control).Tag as object[])[4];
                            if ((obj2 != null) && (obj2 == select_key))
                            {
                                ((CheckBox)control).Text = text;
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same reference-equality search as SetTextByKey, but replaces the button's image; the
        /// button's height is not recalculated.
        /// </summary>
        public void SetImageByKey(object select_key, Image image)
        {
            if (select_key != null)
            {
                using (ControlUpdate.Lock(this))
                {
                    foreach (Control control in this.layoutContainer.Controls)
                    {
                        if ((control is CheckBox) && (((CheckBox)control).Tag != null))
                        {
                            object obj2 = (((CheckBox)control).Tag as object[])[4];
                            if ((obj2 != null) && (obj2 == select_key))
                            {
                                ((CheckBox)control).Image = image;
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs on every check-state change of an item or collapse button, including the unchecking
        /// of other buttons done by the click handler. It reads the hosted control, separator,
        /// handler and key back from the Tag array.
        /// </summary>
        private void TransButtonContainer_CheckChanged(object sender, EventArgs e)
        {
            Control control2;
            using (ControlUpdate.Lock(this))
            {
                CheckBox ex = sender as CheckBox;
                if (ex == null)
                {
                    return;
                }
                object[] tag = ex.Tag as object[];
                int num2 = (int)tag[0];
                control2 = (Control)tag[1];
                Label label = (Label)tag[2];
                EventHandler handler = (EventHandler)tag[3];
                object obj2 = tag[4];
                // The hosted control and its hidden separator follow the button's state, so
                // unchecking an item hides its content again.
                if (control2 != null)
                {
                    control2.Visible = ex.Checked;
                    label.Visible = ex.Checked;
                    if (ex.Checked)
                    {
                        int num3 = 0;
                        // Sums the height plus top and bottom margins of each other visible
                        // control that passes the name test, including the separator that was just
                        // made visible.
                        foreach (Control control3 in this.layoutContainer.Controls)
                        {
                            if ((control3.Visible && (control3 != control2)) && ((control3.Name != null) && control3.Name.StartsWith("")))
                            {
                                num3 += control3.Height;
                                num3 += control3.Margin.Top + control3.Margin.Bottom;
                            }
                        }
                        // Gives the opened control the container height left over plus 3, with a
                        // minimum of 100. For a height of 400 and 150 used by the other controls
                        // this is 253, while 350 used would give 53 and is raised to 100.
                        control2.Height = (base.Height - num3) + 3;
                        if (control2.Height < 100)
                        {
                            control2.Height = 100;
                        }
                        control2.Width = (this.layoutContainer.Width - this.layoutContainer.Padding.Left) - this.layoutContainer.Padding.Right;
                    }
                }
                // The item's handler is raised only on the transition to checked, with the item's
                // key as sender.
                if (ex.Checked && (handler != null))
                {
                    handler(obj2, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// With a null sender, it unchecks every button and clears the selection. For an item
        /// button, it unchecks all other CheckBoxes and ensures this one ends checked. For the
        /// collapse button, it only re-checks that button.
        /// </summary>
        private void TransButtonContainer_Click(object sender, EventArgs e)
        {
            using (ControlUpdate.Lock(this))
            {
                CheckBox ex = sender as CheckBox;
                if (ex != null && ex == this._collapseButton)
                {
                    // the collapse button changes the width alone; the open item stays open
                    ex.Checked = true;
                }
                else if (ex == null)
                {
                    // Reached through SelectByKey(null) and SelectByIndex with a negative index.
                    this._SelectedIndex = -1;
                    foreach (Control control in this.layoutContainer.Controls)
                    {
                        if ((control is CheckBox) && ((CheckBox)control).Checked)
                        {
                            ((CheckBox)control).Checked = false;
                        }
                    }
                }
                else
                {
                    int num = 0;
                    // The selected index is the number of CheckBoxes before the clicked one. The
                    // collapse button is also unchecked here, but its handler runs only on
                    // checking, so the width is left alone.
                    foreach (Control control2 in this.layoutContainer.Controls)
                    {
                        if (control2 is CheckBox)
                        {
                            if (control2 == ex)
                            {
                                this._SelectedIndex = num;
                            }
                            else
                            {
                                num++;
                                if (((CheckBox)control2).Checked)
                                {
                                    ((CheckBox)control2).Checked = false;
                                }
                            }
                        }
                    }
                    // A standard CheckBox flips its state before Click is raised, so a click on an
                    // open item first unchecks it and then checks it again here, and its handler
                    // is raised once more.
                    if (!ex.Checked)
                    {
                        ex.Checked = true;
                    }
                }
            }
        }

        /// <summary>
        /// Collapses or expands the strip. It is reached through the collapse button's Tag handler
        /// and ignores both arguments.
        /// </summary>
        private void TransButtonContainer_CheckMoreChanged(object sender, EventArgs e)
        {
            // The collapsed width is ItemMaxHeight plus 8, which is 50 with the default maximum of
            // 42.
            int num = this.ItemMaxHeight + 8;
            Control dgtarget = this;
            // When this control fills its parent, the parent is resized instead, since the docked
            // control takes its width from the parent.
            if ((this.Dock == DockStyle.Fill) && (this.Parent != null))
            {
                dgtarget = this.Parent;
            }
            // The test uses this control's own width even when the parent is resized. Collapsing
            // saves the target's width, narrows it, turns the tooltip on so the hidden button
            // texts can still be read, and flips the arrow image.
            if (this.Width > num)
            {
                this.toolTip1.Active = true;
                this.old_width = dgtarget.Width;
                dgtarget.Width = num;
                this._collapseButton.Image = Resources.ExpandRight16;
                this._collapseButton.TextImageRelation = TextImageRelation.ImageBeforeText;
                this._collapseButton.ImageAlign = ContentAlignment.MiddleLeft;
            }
            else
            {
                // Expanding restores the saved width, or 100 if nothing was saved, turns the
                // tooltip off and puts back the left arrow with text before the image.
                this.toolTip1.Active = false;
                dgtarget.Width = this.old_width;
                this._collapseButton.Image = Resources.ExpandLeft16;
                this._collapseButton.TextImageRelation = TextImageRelation.TextBeforeImage;
                this._collapseButton.ImageAlign = ContentAlignment.MiddleRight;
            }
        }
    }
}
