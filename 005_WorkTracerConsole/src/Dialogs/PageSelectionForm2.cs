/*
 * Shows a list of named entries from an EmployeeEditorControl, each with an icon, a description
 * and a boolean value, and writes every change to a value straight back to that control. Callers
 * construct the dialog, call ShowPages with the control and show the dialog only if it returns
 * true. The check handler uses the stored control, so ShowPages must run before any item can
 * change. The single button closes the dialog with DialogResult.OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using WorkTracer;
using WorkTracer.Windows.Forms;

namespace Dialogs
{
	internal class PageSelectionForm2 : System.Windows.Forms.Form
	{
        private App.Scanning.EmployeeEditorControl employeePage;

		private WorkTracer.Windows.Forms.ListView listView;
		private WorkTracer.Windows.Forms.Button okButton;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;

		public PageSelectionForm2()
		{
			InitializeComponent();
			// Runs after InitializeComponent because it reads and changes okButton and listView,
			// which only exist once that has run.
			TranslateTexts();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PageSelectionForm2));
			this.listView = new WorkTracer.Windows.Forms.ListView();
			this.okButton = new WorkTracer.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// listView
			// 
			this.listView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.listView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.listView.ColumnFont = new System.Drawing.Font(儻.凓.曓(""), 10F);
			this.listView.ColumnHeight = 22;
			this.listView.ColumnTextColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.listView.CommentHeight = 0;
			this.listView.Editable = false;
			this.listView.EnableMultiSelect = false;
			this.listView.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.listView.HotColor = System.Drawing.Color.FromArgb(((System.Byte)(100)), ((System.Byte)(200)), ((System.Byte)(208)), ((System.Byte)(225)));
			this.listView.Image = null;
			this.listView.ItemHeight = 18;
			this.listView.ItemTextColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.listView.Location = new System.Drawing.Point(8, 8);
			this.listView.Name = "listView";
			this.listView.SecondColor = System.Drawing.Color.DarkGray;
			this.listView.SelectedColor = System.Drawing.Color.FromArgb(((System.Byte)(200)), ((System.Byte)(208)), ((System.Byte)(225)));
			this.listView.Size = new System.Drawing.Size(446, 242);
			this.listView.TabIndex = 0;
			this.listView.Theme = WorkTracer.Windows.Forms.ControlThemes.ColorBook;
			this.listView.ItemCheckChanged += new WorkTracer.Windows.Forms.ListView.ItemCheckChangedHandler(this.listView_ItemCheckChanged);
			// 
			// ok_btn
			// 
			this.okButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.okButton.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.okButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.okButton.Location = new System.Drawing.Point(374, 254);
			this.okButton.Name = "ok_btn";
			this.okButton.SecondColor = System.Drawing.Color.DarkGray;
			this.okButton.Size = new System.Drawing.Size(80, 22);
			this.okButton.TabIndex = 2;
			this.okButton.Text = "确定";
			this.okButton.Click += new System.EventHandler(this.ok_btn_Click);
			// 
			// emptyMainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.okButton;
			this.ClientSize = new System.Drawing.Size(462, 283);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.listView);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "emptyMainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "提取设置";
			this.ResumeLayout(false);
		}
		#endregion

		protected void TranslateTexts()
		{
			okButton.Text = WorkTracerConsole.凃.掎(okButton.Text);
			this.Text = WorkTracerConsole.凃.掎(this.Text);

			// The two column widths, 170 + 250 = 420, fit inside the 446-pixel list.
			listView.Columns.Add(WorkTracerConsole.凃.掎("列表"), 170);
			listView.Columns.Add(WorkTracerConsole.凃.掎("描述"), 250);
			this.Text = WorkTracerConsole.凃.掎("提取设置");
		}

		public bool ShowPages(App.Scanning.EmployeeEditorControl emp_page)
		{
			employeePage = emp_page;
			// The control is stored before this check, and on false the caller should not show the
			// dialog.
			if (emp_page == null)
			{
				return false;
			}

			string[] RowFilter = null;
			string[] RowText = null;
			Image[] RowImage = null;
			bool[] RowValue = null;
			emp_page.GetPluginsInfo(out RowFilter,out RowText,out RowImage,out RowValue);

			// Only RowFilter is checked, so RowText, RowImage and RowValue must be non-null and at
			// least as long, because the loop indexes all four with the same i.
			if (RowFilter == null)
			{
				return false;
			}

			for (int i = 0; i < RowFilter.Length; i++)
			{
				int localIter = listView.Items.Add(new string[]{RowFilter[i],RowText[i]});
				// Each row gets its own entry in the image list, and its index is linked to the
				// row just added.
				int localIndex = listView.Images.Add(RowImage[i]);
				listView.Items[localIter].ImageIndex = localIndex;
				listView.Items[localIter].Value = RowValue[i];
				// Marking the value as Boolean goes with the handler below, which casts item.Value
				// to bool.
				listView.Items[localIter].ValueType = WorkTracer.Windows.Forms.ListView.Item.ValueTypeEnum.Boolean;
			}

			listView.Refresh();
			return true;
		}

		private void listView_ItemCheckChanged(WorkTracer.Windows.Forms.ListView.Item item,int ItemIndex,int ColumnIndex)
		{
			// Passes item.Text and the new value to the control at once, so there is no pending
			// state to save when the dialog closes.
			employeePage.setPluginState(item.Text,(bool)item.Value);
		}

		private void ok_btn_Click(object sender, System.EventArgs e)
		{
			// The button's own DialogResult is Cancel, so this handler sets OK explicitly before
			// closing.
			DialogResult = System.Windows.Forms.DialogResult.OK;
			Close();
		}
	}
}
