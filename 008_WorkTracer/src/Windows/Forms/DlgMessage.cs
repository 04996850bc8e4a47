/*
 * Shows a fixed-width modal message box with an info picture, the message text and a single OK
 * button. The static Show skips the dialog when the owner's handle fails the Win32.IsWindow check.
 * Otherwise ShowDialog(Control) runs the dialog on the owner's thread through Control.Invoke.
 * Title and message are kept in Caption and Message and applied only in the Load handler, which
 * also grows the height with the number of lines.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace WorkTracer.Windows.Forms
{
	/// <summary>
	/// ShowDialog with Message
	/// </summary>
	public class DlgMessage : Form
	{
		public static void Show(Control owner, string text, string caption)
		{
			if (owner != null)
			{
				if (!Win32.IsWindow(owner.Handle))
					return;
			}
			DlgMessage dlg = new DlgMessage(text, caption);
			dlg.ShowDialog(owner);
		}
		
		
        private ShowDialogDelegate m_showDialogDelegate;
		private delegate DialogResult ShowDialogDelegate(IWin32Window owner);
		/// <summary>
		/// Returns Abort instead of showing the dialog when the owner's handle fails the
		/// Win32.IsWindow check.
		/// </summary>
		public DialogResult ShowDialog(IWin32Window owner)
		{
			if (owner != null && !Win32.IsWindow(owner.Handle))
				return DialogResult.Abort;
			return base.ShowDialog(owner);
		}
		/// <summary>
		/// With an owner, the call is marshalled through Control.Invoke so that the dialog runs on
		/// the thread that owns the owner's handle; the delegate is created once and cached.
		/// </summary>
		public DialogResult ShowDialog(Control owner)
        {
			if (owner != null && !Win32.IsWindow(owner.Handle))
				return System.Windows.Forms.DialogResult.Abort;
			if (m_showDialogDelegate == null)
				m_showDialogDelegate = new ShowDialogDelegate(this.ShowDialogInternal);
			if (owner == null)
				return base.ShowDialog();
            return (DialogResult)owner.Invoke(m_showDialogDelegate, new Object[] { owner });
		}
		private DialogResult ShowDialogInternal(IWin32Window owner)
		{
			if (owner != null && !Win32.IsWindow(owner.Handle))
				return DialogResult.Abort;
			// A missing or hidden owner gives CenterParent nothing visible to center on, so the
			// dialog is centered on the screen instead.
			if (owner == null || !Win32.IsWindowVisible(owner.Handle))
				StartPosition = FormStartPosition.CenterScreen;
			return base.ShowDialog(owner);
		}
		private string m_strCaption = "";
        public string Caption
        {
            get
            {
                return m_strCaption;
            }
            set
            {
                m_strCaption = value;
            }
        }
        
        private string m_strMessage;
        public string Message
        {
            get
            {
                return m_strMessage;
            }
            set
            {
                m_strMessage = value;
            }
        }

#region COUNSTRUCTOR
		/// <summary>
		/// The Text set here is replaced by InitializeComponent and then by Caption in the Load
		/// handler, so Caption decides the title.
		/// </summary>
		public DlgMessage(string strText, string caption)
        {
            Text = Tools.getString("Message");
            Caption = caption;
            Message = strText;
            InitializeComponent();
            OK.Text = Tools.getString("확인");
        }

        /// <summary>
        /// Default
        /// </summary>
        public DlgMessage() : base()
        {
            InitializeComponent();
            Text = Tools.getString("Message");
            OK.Text = Tools.getString("확인");
        }
#endregion

		#region Event
        private void DlgMessage_Load(object sender, System.EventArgs e)
        {
            this.pictureBox1.Image = Tools.getImage("Info.bmp");
            this.Text = Caption;
            this.label1.Text = Message;

            // Find the size of the message depending on the number of lines
            string[] vs = label1.Text.Split(new char[] { '\n' }, 10);
            int l = 0;
            if (vs != null)
            {
                l = vs.Length;
            }

            // Add for longer message
            l += label1.Text.Length / 50;

            // Height is 155 plus one font height per counted line, and the split stops at 10
            // pieces; e.g. a single 120-character line counts 1 + 120/50 = 3 lines, which with a
            // 13-pixel font gives 155 + 39 = 194.
            Size = new System.Drawing.Size(288, 155 + (int)((float)l * (float)label1.Font.Height));
        }
		#endregion

		#region · Component Designer Generated Code ·
        /// <summary>Required designer variable.</summary>
		private System.ComponentModel.Container components = null;
        private Button OK;
		private System.Windows.Forms.Label label1;
        private System.Windows.Forms.PictureBox pictureBox1;

		#region Dispose
		protected override void Dispose(bool disposing)
		{
		    if(disposing && components != null)
		    {
		        components.Dispose();
		    }
		    base.Dispose(disposing);
		}
		#endregion

		#region Initailize
		/// <summary>
		/// OK is both AcceptButton and CancelButton, so Enter and Escape both close the dialog
		/// through it.
		/// </summary>
		private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DlgMessage));
            this.OK = new Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // OK
            // 
            this.OK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.OK.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.ButtonBackgroundImage")));
            this.OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OK.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            this.OK.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.OK.Location = new System.Drawing.Point(105, 122);
			this.OK.Name = "OK";
            this.OK.SecondColor = System.Drawing.Color.DarkGray;
			this.OK.Size = new System.Drawing.Size(75, 20);
			this.OK.TabIndex = 4;
            this.OK.Text = "확인";
            this.OK.Click += new EventHandler(this.OnClickOK);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(284, 76);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 6;
            this.pictureBox1.TabStop = false;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.label1.Location = new System.Drawing.Point(4, 82);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(276, 38);
			this.label1.TabIndex = 0;
            this.label1.TextAlign = ContentAlignment.MiddleCenter;
            // 
			// DlgMessage
			// 
            this.AcceptButton = this.OK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.OK;
			this.ClientSize = new System.Drawing.Size(284, 149);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.OK);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgMessageWindow";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Message";
            this.TopMost = true;
            Load += new System.EventHandler(this.DlgMessage_Load);
            this.ResumeLayout(false);

        }
		#endregion

        private void OnClickOK(object sender, System.EventArgs e)
        {
            // Setting DialogResult closes the modal dialog and is the value that ShowDialog
            // returns.
            DialogResult = System.Windows.Forms.DialogResult.OK;
        }

		#endregion
	}
}
