/*
 * Shows a fixed-size form with text boxes for a name and a description, plus OK and Cancel
 * buttons. The constructor builds the controls, then swaps each label, button and caption text for
 * the result of WorkTracerConsole.凃.掎. On load, focus goes to the name box; either button sets
 * DialogResult and closes the form, and both text boxes are public fields.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using WorkTracer;
using System.Resources;

namespace Dialogs
{
	 class EntryEditDialog : System.Windows.Forms.Form
	 {
		 private WorkTracer.Windows.Forms.Button btn_Cancel;
		 private WorkTracer.Windows.Forms.Button btn_OK;
		 private System.Windows.Forms.Label lbl_Description;
		 public System.Windows.Forms.TextBox ed_Description;
		 private System.Windows.Forms.Label lbl_Name;
		 public System.Windows.Forms.TextBox ed_Name;
		 private System.ComponentModel.Container components;
		 public EntryEditDialog()
		 {
			 InitializeComponent();
			 // Must follow InitializeComponent, which creates the controls whose texts Localize
			 // reads.
			 Localize();
		 }
		 private void EntryEditDialog_Load(object sender,System.EventArgs e)
		 {
			WorkTracer.Win32.SetFocus(ed_Name.Handle);
			WorkTracer.Win32.SetForegroundWindow(ed_Name.Handle);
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
		 private void InitializeComponent()
		 {
			ResourceManager resources = new ResourceManager(typeof(EntryEditDialog));
			ed_Name = new System.Windows.Forms.TextBox();
			ed_Description = new System.Windows.Forms.TextBox();
			lbl_Description = new System.Windows.Forms.Label();
			lbl_Name = new System.Windows.Forms.Label();
			btn_Cancel = new WorkTracer.Windows.Forms.Button();
			btn_OK = new WorkTracer.Windows.Forms.Button();
			SuspendLayout();
			ed_Name.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
			ed_Name.BackColor = Color.White;
			ed_Name.Location = new Point(116, 16);
			ed_Name.MaxLength = 256;
			ed_Name.Name = String.Empty;
			ed_Name.Size = new Size(204, 20);
			ed_Name.TabIndex = 0;
			ed_Name.Text = String.Empty;
			ed_Description.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
			ed_Description.Location = new Point(116, 40);
			ed_Description.MaxLength = 1024;
			ed_Description.Name = String.Empty;
			ed_Description.Size = new Size(204, 20);
			ed_Description.TabIndex = 2;
			ed_Description.Text = String.Empty;
			lbl_Description.Location = new Point(12, 40);
			lbl_Description.Name = String.Empty;
			lbl_Description.Size = new Size(100, 20);
			lbl_Description.TabIndex = 3;
			lbl_Description.Text = String.Empty;
			lbl_Description.TextAlign = ContentAlignment.MiddleRight;
			lbl_Name.Location = new Point(8, 16);
			lbl_Name.Name = String.Empty;
			lbl_Name.Size = new Size(104, 20);
			lbl_Name.TabIndex = 3;
			lbl_Name.Text = String.Empty;
			lbl_Name.TextAlign = ContentAlignment.MiddleRight;
			btn_Cancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			btn_Cancel.DialogResult = DialogResult.Cancel;
			btn_Cancel.FirstColor = Color.FromArgb(144, 160, 192);
			btn_Cancel.FlatStyle = FlatStyle.Popup;
			btn_Cancel.Location = new Point(246, 68);
			btn_Cancel.Name = String.Empty;
			btn_Cancel.SecondColor = Color.DarkGray;
			btn_Cancel.TabIndex = 7;
			btn_Cancel.Text = String.Empty;
			btn_Cancel.Click += new EventHandler(btn_Cancel_Click);
			btn_OK.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			btn_OK.FirstColor = Color.FromArgb(144, 160, 192);
			btn_OK.FlatStyle = FlatStyle.Popup;
			btn_OK.Location = new Point(166, 68);
			btn_OK.Name = String.Empty;
			btn_OK.SecondColor = Color.DarkGray;
			btn_OK.TabIndex = 6;
			btn_OK.Text = String.Empty;
			btn_OK.Click += new EventHandler(btn_OK_Click);
			AcceptButton = btn_OK;
			AutoScaleBaseSize = new Size(5, 13);
			CancelButton = btn_Cancel;
			ClientSize = new Size(332, 97);
			Controls.Add(btn_Cancel);
			Controls.Add(btn_OK);
			Controls.Add(lbl_Name);
			Controls.Add(ed_Name);
			Controls.Add(ed_Description);
			Controls.Add(lbl_Description);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			Icon = ((Icon)(resources.GetObject(String.Empty)));
			MaximizeBox = false;
			MinimizeBox = false;
			Name = String.Empty;
			StartPosition = FormStartPosition.CenterParent;
			Text = String.Empty;
			Load += new EventHandler(EntryEditDialog_Load);
			ResumeLayout(false);
		 }
		 protected void Localize()
		 {
			 lbl_Description.Text = WorkTracerConsole.凃.掎(lbl_Description.Text);
			 lbl_Name.Text = WorkTracerConsole.凃.掎(lbl_Name.Text);
			 btn_Cancel.Text = WorkTracerConsole.凃.掎(btn_Cancel.Text);
			 btn_OK.Text = WorkTracerConsole.凃.掎(btn_OK.Text);
			 Text = WorkTracerConsole.凃.掎(Text);
		 }
		 private void btn_OK_Click(object sender,EventArgs e)
		 {
			 // Unlike btn_Cancel, btn_OK gets no DialogResult in InitializeComponent, so this line
			 // is what reports OK.
			 DialogResult = DialogResult.OK;
			 Close();
		 }
		 private void btn_Cancel_Click(object sender,EventArgs e)
		 {
			 DialogResult = DialogResult.Cancel;
			 Close();
		 }
	 }
}
