/*
 * Shows a modal warning dialog with Yes, No and Cancel buttons, whose result comes from the
 * button's DialogResult. Callers normally go through ShowModal, which builds the dialog from a
 * message and caption. Each ShowDialog overload returns Abort when Win32.IsWindow rejects the
 * owner's handle. The Load handler copies Caption and Message into the window and label, then
 * grows the form to fit the message.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace WorkTracer.Windows.Forms
{
	public class DlgYesNoCancel : Form
	{
		private string message;
		private Button buttonOK;
		private Label lbExplain;
		private Button lb;
		private PictureBox picture;
		private System.ComponentModel.Container components = null;
		private Button buttonCancel;

		public string Message {
			get { return message; }
			set { message = value; }
		}

		private ShowDialogHandler showDialogHandler;

		private string caption = "";

		public string Caption {
			get { return caption; }
			set { caption = value; }
		}

		/// <summary>
		/// An owner that fails Win32.IsWindow is dropped to null rather than aborting. The dialog
		/// then opens unowned through the ShowDialog(Control) overload.
		/// </summary>
		public static DialogResult ShowModal(Control o, string k, string j)
		{
			if (o != null && !Win32.IsWindow(o.Handle)) {
				o = null;
			}
			DlgYesNoCancel d = new DlgYesNoCancel(k, j);
			return d.ShowDialog(o);
		}

		public new DialogResult ShowDialog(IWin32Window o)
		{
			if (o != null && !Win32.IsWindow(o.Handle)) {
				return DialogResult.Abort;
			}
			return base.ShowDialog(o);
		}

		/// <summary>
		/// With a null owner the dialog opens unowned on the calling thread. Otherwise the call is
		/// marshalled through the owner's Invoke, so it runs on that control's thread. The delegate
		/// is created on first use and reused.
		/// </summary>
		public DialogResult ShowDialog(Control o)
		{
			if (o != null && !Win32.IsWindow(o.Handle)) {
				return DialogResult.Abort;
			}
			if (showDialogHandler == null)
				showDialogHandler = new ShowDialogHandler(ShowDialogInternal);
			if (o == null)
				return base.ShowDialog();
			// ShowDialogInternal checks the handle again on the owner's thread before the base
			// dialog is shown.
			return (DialogResult)o.Invoke(showDialogHandler, new object[] { o });
		}

		private DialogResult ShowDialogInternal(IWin32Window o)
		{
			if (o != null && !Win32.IsWindow(o.Handle)) {
				return DialogResult.Abort;
			}
			return base.ShowDialog(o);
		}

		public DlgYesNoCancel(string message, string caption)
		{
			this.Caption = caption;

			this.Message = message;
			InitializeComponent();
			buttonOK.Text = Tools.毳("");
			lb.Text = Tools.毳("no");
			buttonCancel.Text = Tools.毳("cancel");
		}

		public DlgYesNoCancel()
		{
			InitializeComponent();
			buttonOK.Text = Tools.毳("");
			lb.Text = Tools.毳("no");
			buttonCancel.Text = Tools.毳("cancel");
		}

		private void DlgYesNoCancel_Load(object sender, System.EventArgs e)
		{
			picture.Image = Tools.毫("warning");
			this.Text = Caption;
			lbExplain.Text = Message;

			// The estimate counts newline pieces, at most 10 because of Split's count, plus one
			// extra line per 50 characters. A 120-character message with one newline gives 2 + 2 =
			// 4 lines.
			int explainCnt = 0;
			string[] lines = lbExplain.Text.Split(new char[] { '\n' }, 10);
			if (lines != null)
				explainCnt = lines.Length;
			explainCnt += lbExplain.Text.Length / 50;

			// The base height 156 is kept when explainCnt is zero, and each estimated line adds
			// one font height.
			this.Size = new Size(288, 156 + (int)(explainCnt * lbExplain.Font.Height));
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.buttonOK = new Button();
			this.picture = new PictureBox();
			this.lbExplain = new Label();
			this.lb = new Button();
			this.buttonCancel = new Button();
			this.SuspendLayout();

			this.buttonOK.Anchor = ((AnchorStyles)(AnchorStyles.Bottom));
			this.buttonOK.DialogResult = DialogResult.Yes;
			this.buttonOK.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
			this.buttonOK.FlatStyle = FlatStyle.Popup;
			this.buttonOK.Location = new System.Drawing.Point(26, 116);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.SecondColor = Color.DarkGray;
			this.buttonOK.Size = new System.Drawing.Size(75, 20);
			this.buttonOK.TabIndex = 4;
			this.buttonOK.Text = "";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);

			this.picture.BorderStyle = BorderStyle.Fixed3D;
			this.picture.Dock = DockStyle.Top;
			this.picture.Location = new System.Drawing.Point(0, 0);
			this.picture.Name = "picture";
			this.picture.Size = new System.Drawing.Size(282, 74);
			this.picture.SizeMode = PictureBoxSizeMode.CenterImage;
			this.picture.TabIndex = 6;
			this.picture.TabStop = false;

			this.lbExplain.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
				| AnchorStyles.Left)
				| AnchorStyles.Right)));
			this.lbExplain.FlatStyle = FlatStyle.Popup;
			this.lbExplain.Location = new System.Drawing.Point(4, 78);
			this.lbExplain.Name = "lbExplain";
			this.lbExplain.Size = new System.Drawing.Size(274, 33);
			this.lbExplain.TabIndex = 0;
			this.lbExplain.Text = "";
			this.lbExplain.TextAlign = ContentAlignment.MiddleCenter;

			this.lb.Anchor = ((AnchorStyles)(AnchorStyles.Bottom));
			this.lb.DialogResult = DialogResult.No;
			this.lb.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
			this.lb.FlatStyle = FlatStyle.Popup;
			this.lb.Location = new System.Drawing.Point(104, 116);
			this.lb.Name = "button2";
			this.lb.SecondColor = Color.DarkGray;
			this.lb.Size = new System.Drawing.Size(75, 20);
			this.lb.TabIndex = 4;
			this.lb.Text = "no";

			this.buttonCancel.Anchor = ((AnchorStyles)(AnchorStyles.Bottom));
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
			this.buttonCancel.FlatStyle = FlatStyle.Popup;
			this.buttonCancel.Location = new System.Drawing.Point(182, 116);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.SecondColor = Color.DarkGray;
			this.buttonCancel.Size = new System.Drawing.Size(75, 20);
			this.buttonCancel.TabIndex = 4;
			this.buttonCancel.Text = "";

			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(282, 146);
			this.Controls.Add(this.picture);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.lbExplain);
			this.Controls.Add(this.lb);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgYesNoCancel";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "WorkTracer";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.DlgYesNoCancel_Load);
			this.ResumeLayout(false);
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
		}

		private delegate DialogResult ShowDialogHandler(IWin32Window o);
	}
}
