/*
 * Shows a small fixed dialog that asks for a new password twice and checks that both entries are
 * the same. The constructor builds the controls and then fills in their localized captions and the
 * lock image. OK closes the dialog with a result of OK when both boxes match. On a mismatch it
 * sets the result to Cancel and shows a warning instead. Cancel always closes the dialog with
 * Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WorkTracerPlugins.Workstation.Dialogs
{
	public class DlgNewPassword : System.Windows.Forms.Form
	{
		private WorkTracer.Windows.Forms.Button button_cancel;
		private WorkTracer.Windows.Forms.Button button_ok;
		private System.Windows.Forms.Label label_password;
		/// <summary>
		/// This box and the confirm box are public so code outside the form can read what was typed
		/// once the dialog returns.
		/// </summary>
		public System.Windows.Forms.TextBox ed_Password;
		public System.Windows.Forms.TextBox ed_PasswordConfirm;
		private System.Windows.Forms.Label label_passwordcheck;
		private System.Windows.Forms.PictureBox pictureBox1;


		private System.ComponentModel.Container components = null;

		public DlgNewPassword()
		{
			//
			// Windows Form 디자이너 지원에 필요합니다.
			//
			InitializeComponent();

			// This has to run after InitializeComponent, which creates the controls and leaves
			// their captions empty.
			CustomInitialize();

		}

		/// <summary>
		/// 사용 중인 모든 리소스를 정리합니다.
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
		/// 디자이너 지원에 필요한 메서드입니다. 
		/// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
		/// </summary>
		private void InitializeComponent()
		{
			this.button_cancel = new WorkTracer.Windows.Forms.Button();
			this.button_ok = new WorkTracer.Windows.Forms.Button();
			this.label_password = new System.Windows.Forms.Label();
			this.ed_Password = new System.Windows.Forms.TextBox();
			this.ed_PasswordConfirm = new System.Windows.Forms.TextBox();
			this.label_passwordcheck = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// button_cancel
			// 
			this.button_cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button_cancel.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.button_cancel.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.button_cancel.Location = new System.Drawing.Point(244, 68);
			this.button_cancel.Name = "button_cancel";
			this.button_cancel.SecondColor = System.Drawing.Color.DarkGray;
			this.button_cancel.TabIndex = 3;
			this.button_cancel.Text = "";
			this.button_cancel.Click += new System.EventHandler(this.button_cancel_Click);
			// 
			// button_ok
			// 
			this.button_ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.button_ok.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.button_ok.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.button_ok.Location = new System.Drawing.Point(164, 68);
			this.button_ok.Name = "button_ok";
			this.button_ok.SecondColor = System.Drawing.Color.DarkGray;
			this.button_ok.TabIndex = 2;
			this.button_ok.Text = "";
			this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
			// 
			// label_password
			// 
			this.label_password.Location = new System.Drawing.Point(16, 16);
			this.label_password.Name = "label_password";
			this.label_password.Size = new System.Drawing.Size(96, 20);
			this.label_password.TabIndex = 4;
			this.label_password.Text = "";
			this.label_password.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// ed_Password
			// 
			this.ed_Password.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.ed_Password.Location = new System.Drawing.Point(116, 16);
			this.ed_Password.MaxLength = 256;
			this.ed_Password.Name = "ed_Password";
			this.ed_Password.PasswordChar = '*';
			this.ed_Password.Size = new System.Drawing.Size(204, 20);
			this.ed_Password.TabIndex = 0;
			this.ed_Password.Text = "";
			// 
			// ed_PasswordConfirm
			// 
			this.ed_PasswordConfirm.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.ed_PasswordConfirm.Location = new System.Drawing.Point(116, 40);
			this.ed_PasswordConfirm.MaxLength = 256;
			this.ed_PasswordConfirm.Name = "ed_PasswordConfirm";
			this.ed_PasswordConfirm.PasswordChar = '*';
			this.ed_PasswordConfirm.Size = new System.Drawing.Size(204, 20);
			this.ed_PasswordConfirm.TabIndex = 1;
			this.ed_PasswordConfirm.Text = "";
			// 
			// label_passwordcheck
			// 
			this.label_passwordcheck.Location = new System.Drawing.Point(16, 40);
			this.label_passwordcheck.Name = "label_passwordcheck";
			this.label_passwordcheck.Size = new System.Drawing.Size(96, 20);
			this.label_passwordcheck.TabIndex = 4;
			this.label_passwordcheck.Text = "";
			this.label_passwordcheck.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Location = new System.Drawing.Point(4, 44);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(48, 48);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox1.TabIndex = 6;
			this.pictureBox1.TabStop = false;
			// 
			// DlgNewPassword
			// 
			this.AcceptButton = this.button_ok;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.button_cancel;
			this.ClientSize = new System.Drawing.Size(330, 99);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.ed_Password);
			this.Controls.Add(this.ed_PasswordConfirm);
			this.Controls.Add(this.label_password);
			this.Controls.Add(this.button_cancel);
			this.Controls.Add(this.button_ok);
			this.Controls.Add(this.label_passwordcheck);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "";
			this.ResumeLayout(false);

		}
		#endregion


		protected void CustomInitialize()
		{
			button_cancel.Text		= Language.LanguageManager.GetMessage("CANCEL");
			button_ok.Text			= Language.LanguageManager.GetMessage("OK");
			label_password.Text		= Language.LanguageManager.GetMessage("PASSWORD");
			label_passwordcheck.Text= Language.LanguageManager.GetMessage("NEW_PASSWORD_CONFIRM");
			this.Text = Language.LanguageManager.GetMessage("NEW_PASSWORD");

			pictureBox1.Image		= Language.LanguageManager.GetImage("Lock_Object.png");
		}

		private void button_ok_Click(object sender, System.EventArgs e)
		{
			// The comparison is exact and case-sensitive, and two empty boxes count as equal, so
			// an empty password still gives OK.
			if(this.ed_Password.Text != this.ed_PasswordConfirm.Text)
			{
				// The warning is shown after DialogResult is set, so the caller sees Cancel, not
				// OK, when the two entries differ.
				this.DialogResult = DialogResult.Cancel;
				WorkTracer.Windows.Forms.DlgMessage.Show(this,
					Language.LanguageManager.GetMessage("NONMATCH_PASSWORD"),
					Language.LanguageManager.GetMessage("COMMON_DIALOG_WARNING"));
				return;
			}
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void button_cancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}
	}
}
