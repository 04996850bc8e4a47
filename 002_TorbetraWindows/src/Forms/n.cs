/*
 * A borderless popup form with no taskbar entry, holding a check-box tree and a 3-by-3 button
 * placed just outside the client area. Key presses on the form, the tree or that button go to
 * Form_KeyDown, which hides the form on Escape or Enter, and deactivating or leaving the form also
 * hides it. Setting the public IsLock flag suppresses both kinds of hiding. The flag is cleared
 * every time the form becomes invisible, so a lock lasts for one showing only. Each paint adds a
 * layered border drawn with five pens.
 */
namespace Torbetra.Windows.Forms
{
    using Torbetra;
    using Torbetra.Windows.Forms;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Resources;
    using System.Windows.Forms;

    internal class n : Form
    {
        /// <summary>
        /// While true, deactivation and Escape or Enter keep the form open; OnVisibleChanged resets
        /// it to false on hide.
        /// </summary>
        public bool IsLock;
        private System.ComponentModel.Container components;
        private Button focusButton;
        public TreeView treeView;

        public n()
        {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The tree is anchored on all four sides, so it resizes with the form, and the Manual
        /// start position leaves placement to the caller.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(n));
            this.focusButton = new Button();
            this.treeView = new TreeView();
            base.SuspendLayout();
            this.focusButton.BackColor = Color.OliveDrab;
            this.focusButton.BackgroundImage = (Image) resources.GetObject(儸.兢.嚛("㗰㔧⸵⣴㘷㍤⨱⯲⋳⒴⑵⡶⢷㠸⋹㘺㭻㈼⻽"));
            this.focusButton.FlatStyle = FlatStyle.Popup;
            this.focusButton.Location = new Point(-3, -3);
            this.focusButton.Name = 儸.兢.嚛("㙿㈾⥿⢀㜺⑼⮹Ⓐ⿀㔨⒨℩⋨Ⓐⓨⳤ⒤Ⓕ");
            this.focusButton.Size = new Size(3, 3);
            this.focusButton.TabIndex = 20;
            this.focusButton.TabStop = false;
            this.focusButton.Text = 儸.兢.嚛("");
            this.focusButton.UseVisualStyleBackColor = false;
            this.focusButton.KeyDown += new KeyEventHandler(this.Form_KeyDown);
            this.treeView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.treeView.BorderStyle = BorderStyle.None;
            this.treeView.CheckBoxes = true;
            this.treeView.HideSelection = false;
            this.treeView.Location = new Point(2, 2);
            this.treeView.Name = 儸.兢.嚛("㛀⎽㛍㜾㙿㎼㒻⯺");
            this.treeView.Size = new Size(0x15d, 270);
            this.treeView.TabIndex = 0x15;
            this.treeView.KeyDown += new KeyEventHandler(this.Form_KeyDown);
            base.AutoScaleBaseSize = new Size(5, 13);
            this.BackColor = SystemColors.Control;
            base.ClientSize = new Size(0x161, 0x112);
            base.ControlBox = false;
            base.Controls.Add(this.treeView);
            base.Controls.Add(this.focusButton);
            base.FormBorderStyle = FormBorderStyle.None;
            base.Name = 儸.兢.嚛("㧬㓯㍮㓱㘲㚳㘱㐵㐵㐳㐳㚲㤰㛲㡵");
            base.ShowInTaskbar = false;
            base.SizeGripStyle = SizeGripStyle.Show;
            base.StartPosition = FormStartPosition.Manual;
            this.Text = 儸.兢.嚛("");
            base.Deactivate += new EventHandler(this.Form_Deactivate);
            base.KeyDown += new KeyEventHandler(this.Form_KeyDown);
            base.Leave += new EventHandler(this.Form_Deactivate);
            base.Load += new EventHandler(this.Form_Load);
            base.ResumeLayout(false);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
        }

        private void Form_Deactivate(object sender, EventArgs e)
        {
            if (!this.IsLock)
            {
                base.Hide();
            }
        }

        private void Form_KeyDown(object sender, KeyEventArgs e)
        {
            if (this.IsLock)
            {
                return;
            }
            if ((e.KeyData == Keys.Escape) || (e.KeyData == Keys.Return))
            {
                this.Hide();
            }
        }

        private void Form_Load(object sender, EventArgs e)
        {
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (!base.Visible)
            {
                this.IsLock = false;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The form's full Size is used, which matches the client area because the form has no
            // border style.
            this.DrawBorder(e.Graphics, new Rectangle(0, 0, base.Size.Width, base.Size.Height));
        }

        /// <summary>
        /// Insets the bounds by one pixel and stacks several outlines, including translucent light
        /// and dark ones shifted one pixel diagonally. It then draws an opaque frame and a separate
        /// right-edge line, with colors taken from ColorHelper.GetDeltaColor and the system colors.
        /// </summary>
        private void DrawBorder(Graphics gr, RectangleF rectd)
        {
            Rectangle rectangle = new Rectangle(((int) rectd.X) + 1, ((int) rectd.Y) + 1, ((int) rectd.Width) - 2, ((int) rectd.Height) - 2);
            using (Pen pen = new Pen(Torbetra.Windows.ColorHelper.GetDeltaColor(SystemColors.ControlDark, -10)))
            {
                using (Pen pen2 = new Pen(Torbetra.Windows.ColorHelper.GetDeltaColor(SystemColors.ControlDarkDark, 20)))
                {
                    using (Pen pen3 = new Pen(SystemColors.Control, 3f))
                    {
                        using (Pen pen4 = new Pen(Color.FromArgb(100, SystemColors.ControlDark)))
                        {
                            using (Pen pen5 = new Pen(Color.FromArgb(100, SystemColors.ControlLightLight)))
                            {
                                gr.DrawRectangle(pen3, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
                                gr.DrawRectangle(pen5, rectangle.X - 1, rectangle.Y - 1, rectangle.Width, rectangle.Height);
                                gr.DrawRectangle(pen4, rectangle.X + 1, rectangle.Y + 1, rectangle.Width, rectangle.Height);
                                gr.DrawRectangle(pen5, rectangle.X + 1, rectangle.Y + 1, rectangle.Width - 2, rectangle.Height - 2);
                                gr.DrawRectangle(pen, rectangle);
                                gr.DrawLine(pen2, rectangle.Right, rectangle.Top, rectangle.Right, rectangle.Bottom);
                            }
                        }
                    }
                }
            }
        }
    }
}
