/*
 * Shows a fixed-size dialog that lists report plugins in a two-column list view, one checkable row
 * per plugin, with two option check boxes and two buttons. The constructor builds the controls and
 * then passes column headers and captions through Tools.Translate. After construction the caller
 * fills the list with one of the two Init overloads. The print button closes the dialog with OK,
 * and the export button closes it with Cancel and also answers Escape. The list and both check
 * boxes are public, so the caller can read them after the dialog closes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using WorkTracer.Windows.Forms;

namespace WorkTracer.Reporting
{
	public class DlgCustomReport : System.Windows.Forms.Form
	{
		public WorkTracer.Windows.Forms.ListView listView;
		private WorkTracer.Windows.Forms.Button cmdPrint;
		private WorkTracer.Windows.Forms.Button cmdExport;
		public System.Windows.Forms.CheckBox ch_Rescan;
		public System.Windows.Forms.CheckBox checkBox_Detail;
		private System.ComponentModel.Container components = null;

		public DlgCustomReport()
		{
			InitializeComponent();

			// This must run after InitializeComponent, because it adds columns to the list view
			// created there and rewrites the captions set there.
			CustomInitialize();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DlgCustomReport));
			this.listView = new WorkTracer.Windows.Forms.ListView();
			this.cmdExport = new WorkTracer.Windows.Forms.Button();
			this.cmdPrint = new WorkTracer.Windows.Forms.Button();
			this.ch_Rescan = new System.Windows.Forms.CheckBox();
			this.checkBox_Detail = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// listView
			// 
			this.listView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.listView.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.listView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.listView.ColumnFont = new System.Drawing.Font("", 10F);
			this.listView.ColumnHeight = 22;
			this.listView.ColumnTextColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.listView.CommentHeight = 24;
			this.listView.Editable = false;
			this.listView.EnableMultiSelect = false;
			this.listView.Enabled = true;
			this.listView.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.listView.HotColor = System.Drawing.Color.FromArgb(((System.Byte)(100)), ((System.Byte)(200)), ((System.Byte)(208)), ((System.Byte)(225)));
			this.listView.Image = null;
			this.listView.ItemHeight = 18;
			this.listView.ItemTextColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.listView.Location = new System.Drawing.Point(8, 8);
			this.listView.Name = "";
			this.listView.SecondColor = System.Drawing.Color.DarkGray;
			this.listView.SelectedColor = System.Drawing.Color.FromArgb(((System.Byte)(200)), ((System.Byte)(208)), ((System.Byte)(225)));
			this.listView.Size = new System.Drawing.Size(446, 240);
			this.listView.TabIndex = 0;
			this.listView.Text = "";
			this.listView.Theme = WorkTracer.Windows.Forms.ControlThemes.XP;
			this.listView.ItemCheckChanged += new WorkTracer.Windows.Forms.ListView.ItemCheckChangedHandler(this.listView_ItemCheckChanged);
			// 
			// cmdExport
			// 
			this.cmdExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdExport.BackColor = System.Drawing.SystemColors.Control;
			this.cmdExport.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("")));
			this.cmdExport.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdExport.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.cmdExport.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.cmdExport.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.cmdExport.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.cmdExport.Location = new System.Drawing.Point(374, 270);
			this.cmdExport.Name = "";
			this.cmdExport.SecondColor = System.Drawing.Color.DarkGray;
			this.cmdExport.Size = new System.Drawing.Size(80, 22);
			this.cmdExport.TabIndex = 2;
			this.cmdExport.Text = "";
			// 
			// cmdPrint
			// 
			this.cmdPrint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdPrint.BackColor = System.Drawing.SystemColors.Control;
			this.cmdPrint.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("")));
			this.cmdPrint.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.cmdPrint.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.cmdPrint.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.cmdPrint.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.cmdPrint.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.cmdPrint.Location = new System.Drawing.Point(288, 270);
			this.cmdPrint.Name = "";
			this.cmdPrint.SecondColor = System.Drawing.Color.DarkGray;
			this.cmdPrint.Size = new System.Drawing.Size(80, 22);
			this.cmdPrint.TabIndex = 2;
			this.cmdPrint.Text = "";
			this.cmdPrint.Click += new System.EventHandler(this.cmdPrint_Click);
			// 
			// ch_Rescan
			// 
			this.ch_Rescan.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.ch_Rescan.BackColor = System.Drawing.SystemColors.Control;
			this.ch_Rescan.Location = new System.Drawing.Point(12, 256);
			this.ch_Rescan.Name = "";
			this.ch_Rescan.Size = new System.Drawing.Size(236, 16);
			this.ch_Rescan.TabIndex = 3;
			this.ch_Rescan.Text = "";
			// 
			// checkBox_Detail
			// 
			this.checkBox_Detail.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.checkBox_Detail.BackColor = System.Drawing.SystemColors.Control;
			this.checkBox_Detail.Location = new System.Drawing.Point(12, 272);
			this.checkBox_Detail.Name = "";
			this.checkBox_Detail.Size = new System.Drawing.Size(236, 20);
			this.checkBox_Detail.TabIndex = 3;
			this.checkBox_Detail.Text = "";
			// 
			// DlgCustomReport
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cmdExport;
			this.ClientSize = new System.Drawing.Size(462, 299);
			this.Controls.Add(this.ch_Rescan);
			this.Controls.Add(this.cmdExport);
			this.Controls.Add(this.listView);
			this.Controls.Add(this.cmdPrint);
			this.Controls.Add(this.checkBox_Detail);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("")));
			this.Name = "";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "";
			this.ResumeLayout(false);

		}
		#endregion

		protected void CustomInitialize()
		{
			// The two column widths add up to 400 (170 + 230), which fits inside the list view's
			// width of 446.
			listView.Columns.Add(Tools.Translate(""),170);
			listView.Columns.Add(Tools.Translate(""),230);

			// Each caption is translated in place, so a second call would send already translated
			// text to Tools.Translate again.
			Text = Tools.Translate(Text);
			cmdPrint.Text = Tools.Translate(cmdPrint.Text);
			cmdExport.Text = Tools.Translate(cmdExport.Text);
			listView.Text = Tools.Translate(listView.Text);
			ch_Rescan.Text = Tools.Translate(ch_Rescan.Text);
			checkBox_Detail.Text = Tools.Translate(checkBox_Detail.Text);
		}

		/// <summary>
		/// Returns false on null and leaves the list untouched. Otherwise it appends one row per
		/// plugin and returns true, even for an empty array. Rows are added to any that are already
		/// there, so calling Init twice, or calling both overloads, stacks the rows.
		/// </summary>
		public bool Init( WorkTracer.Plugin.WSReportPlugin[] sr)
		{
			if(sr == null) return false;

			for(int i = 0; i < sr.Length; i++)
			{
				int k = listView.Items.Add(new string[] { sr[i].DisplayName, sr[i].Description });
				// The index returned by Images.Add is stored on the row, which links row k to that
				// plugin's image.
				int l = listView.Images.Add(sr[i].Image);
				listView.Items[k].ImageIndex = l;
				// Each row starts with the value true and is marked to show that value as a check
				// box.
				listView.Items[k].Value = true;
				listView.Items[k].ValueType = WorkTracer.Windows.Forms.ListView.Item.ValueTypeEnum.ValueAsCheckBox;
			
			}
			listView.Refresh();
			return true;
		}

		/// <summary>
		/// Works like the other overload, but takes employee report plugins.
		/// </summary>
		public bool Init( WorkTracer.Plugin.EmpReportPlugin[] er)
		{
			if(er == null) return false;

			for(int i = 0; i < er.Length; i++)
			{
				int k = listView.Items.Add(new string[] { er[i].DisplayName, er[i].Description });
				int l = listView.Images.Add(er[i].Image);
				listView.Items[k].ImageIndex = l;
				listView.Items[k].Value = true;
				listView.Items[k].ValueType = WorkTracer.Windows.Forms.ListView.Item.ValueTypeEnum.ValueAsCheckBox;
			
			}
			listView.Refresh();
			return true;
		}

		private void listView_ItemCheckChanged(WorkTracer.Windows.Forms.ListView.Item sender, int RowIndex, int ColumnIndex)
		{
		}

		private void cmdPrint_Click(object sender, System.EventArgs e)
		{
		}
	}
}
