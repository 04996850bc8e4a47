/*
 * Collects the details for a new user account: a name, a full name, a description, a password
 * typed twice, four account-option checkboxes and a groups list. The constructor builds the
 * controls and then replaces their captions, and on load the focus goes to the name box. The
 * checkbox handlers keep the "pwdLastSet" option and the other two password options from both
 * being switched on, by toggling Enabled. The OK handler closes with DialogResult.OK only when
 * both password boxes hold the same text, after which the caller reads the public fields.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using LibD = l;
using Win32 = WorkTracer.Win32;

namespace WorkTracerPlugins.Workstation.Dialogs
{
	public class DlgNewUser : System.Windows.Forms.Form
	{
		private WorkTracer.Windows.Forms.TabControl tabControl;
		private WorkTracer.Windows.Forms.Button button_cancel;
		private WorkTracer.Windows.Forms.Button button_ok;
		private WorkTracer.Windows.Forms.TabPageEx tabPage_user;
		private WorkTracer.Windows.Forms.TabPageEx tabPage_groups;
		private System.Windows.Forms.PictureBox pictureBox_user;
		private System.Windows.Forms.GroupBox groupBox_user;
		private System.Windows.Forms.Label label_userfullname;
		private System.Windows.Forms.Label label_usercomment;
		/// <summary>
		/// These controls are public so the code that shows the dialog can read the typed values
		/// and checkbox states once it returns.
		/// </summary>
		public System.Windows.Forms.CheckBox ch_pwdLastSet;
		public System.Windows.Forms.CheckBox ch_PasswordNeverExpires;
		public System.Windows.Forms.CheckBox ch_AccountDisabled;
		public System.Windows.Forms.TextBox ed_FullName;
		public System.Windows.Forms.TextBox ed_Description;
		public WorkTracer.Windows.Forms.ListView listView_Groups;
		private System.Windows.Forms.GroupBox groupBox_password;
		public System.Windows.Forms.CheckBox ch_CannotChangePassword;
		private System.Windows.Forms.Label label_userconfirm;
		private System.Windows.Forms.Label label_username;
		private System.Windows.Forms.Label label_password;
		private System.Windows.Forms.GroupBox groupBox_user_40;
		public System.Windows.Forms.TextBox ed_Password;
		public System.Windows.Forms.TextBox ed_PasswordConfirm;
		public System.Windows.Forms.TextBox ed_Name;

		/// <summary>
		/// 필수 디자이너 변수입니다.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public DlgNewUser()
		{
			//
			// Windows Form 디자이너 지원에 필요합니다.
			//
			InitializeComponent();

			// This must run after InitializeComponent, because it writes to controls that
			// InitializeComponent creates; called earlier, it would hit null fields.
			CustomInitialize();
		}

		private void OnLoad(object sender, System.EventArgs e)
		{
			// Passes the name box's window handle to both calls so typing starts in the name field
			// as soon as the dialog appears.
			Win32.SetFocus(this.ed_Name.Handle);
			Win32.SetForegroundWindow(this.ed_Name.Handle);
		}

		/// <summary>
		/// 사용 중인 모든 리소스를 정리합니다.
		/// </summary>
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

		#region Windows Form 디자이너에서 생성한 코드
		/// <summary>
		/// 디자이너 지원에 필요한 메서드입니다.
		/// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DlgNewUser));
			this.tabControl = new WorkTracer.Windows.Forms.TabControl();
			this.tabPage_user = new WorkTracer.Windows.Forms.TabPageEx();
			this.ed_Name = new System.Windows.Forms.TextBox();
			this.pictureBox_user = new System.Windows.Forms.PictureBox();
			this.ch_pwdLastSet = new System.Windows.Forms.CheckBox();
			this.ed_FullName = new System.Windows.Forms.TextBox();
			this.label_userfullname = new System.Windows.Forms.Label();
			this.groupBox_user = new System.Windows.Forms.GroupBox();
			this.ed_Description = new System.Windows.Forms.TextBox();
			this.label_usercomment = new System.Windows.Forms.Label();
			this.ch_CannotChangePassword = new System.Windows.Forms.CheckBox();
			this.ch_PasswordNeverExpires = new System.Windows.Forms.CheckBox();
			this.ch_AccountDisabled = new System.Windows.Forms.CheckBox();
			this.groupBox_password = new System.Windows.Forms.GroupBox();
			this.label_userconfirm = new System.Windows.Forms.Label();
			this.ed_PasswordConfirm = new System.Windows.Forms.TextBox();
			this.label_username = new System.Windows.Forms.Label();
			this.ed_Password = new System.Windows.Forms.TextBox();
			this.label_password = new System.Windows.Forms.Label();
			this.groupBox_user_40 = new System.Windows.Forms.GroupBox();
			this.tabPage_groups = new WorkTracer.Windows.Forms.TabPageEx();
			this.listView_Groups = new WorkTracer.Windows.Forms.ListView();
			this.button_cancel = new WorkTracer.Windows.Forms.Button();
			this.button_ok = new WorkTracer.Windows.Forms.Button();
			this.tabControl.SuspendLayout();
			this.tabPage_user.SuspendLayout();
			this.tabPage_groups.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.tabControl.Controls.Add(this.tabPage_user);
			this.tabControl.Controls.Add(this.tabPage_groups);
			this.tabControl.EnableShowTabText = true;
			this.tabControl.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.tabControl.Location = new System.Drawing.Point(8, 4);
			this.tabControl.Name = "tabControl";
			this.tabControl.SecondColor = System.Drawing.Color.DarkGray;
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(404, 304);
			this.tabControl.TabIndex = 8;
			this.tabControl.Theme = WorkTracer.Windows.Forms.ControlThemes.Custom;
			// 
			// tabPage_user
			// 
			this.tabPage_user.Controls.Add(this.ed_Name);
			this.tabPage_user.Controls.Add(this.pictureBox_user);
			this.tabPage_user.Controls.Add(this.ch_pwdLastSet);
			this.tabPage_user.Controls.Add(this.ed_FullName);
			this.tabPage_user.Controls.Add(this.label_userfullname);
			this.tabPage_user.Controls.Add(this.groupBox_user);
			this.tabPage_user.Controls.Add(this.ed_Description);
			this.tabPage_user.Controls.Add(this.label_usercomment);
			this.tabPage_user.Controls.Add(this.ch_CannotChangePassword);
			this.tabPage_user.Controls.Add(this.ch_PasswordNeverExpires);
			this.tabPage_user.Controls.Add(this.ch_AccountDisabled);
			this.tabPage_user.Controls.Add(this.groupBox_password);
			this.tabPage_user.Controls.Add(this.label_userconfirm);
			this.tabPage_user.Controls.Add(this.ed_PasswordConfirm);
			this.tabPage_user.Controls.Add(this.label_username);
			this.tabPage_user.Controls.Add(this.ed_Password);
			this.tabPage_user.Controls.Add(this.label_password);
			this.tabPage_user.Controls.Add(this.groupBox_user_40);
			this.tabPage_user.Image = ((System.Drawing.Image)(resources.GetObject(ProjectData.SecStrings.SecStringTable[5])));
			this.tabPage_user.Location = new System.Drawing.Point(4, 25);
			this.tabPage_user.Name = ProjectData.SecStrings.SecStringTable[5];
			this.tabPage_user.Size = new System.Drawing.Size(396, 275);
			this.tabPage_user.TabIndex = 0;
			this.tabPage_user.Text = ProjectData.SecStrings.SecStringTable[6];
			// 
			// ed_Name
			// 
			this.ed_Name.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ed_Name.BackColor = System.Drawing.Color.White;
			this.ed_Name.Location = new System.Drawing.Point(124, 12);
			this.ed_Name.MaxLength = 256;
			this.ed_Name.Name = ProjectData.SecStrings.SecStringTable[7];
			this.ed_Name.Size = new System.Drawing.Size(256, 20);
			this.ed_Name.TabIndex = 0;
			this.ed_Name.Text = "";
			// 
			// pictureBox_user
			// 
			this.pictureBox_user.Image = ((System.Drawing.Image)(resources.GetObject(ProjectData.SecStrings.SecStringTable[8])));
			this.pictureBox_user.Location = new System.Drawing.Point(16, 8);
			this.pictureBox_user.Name = ProjectData.SecStrings.SecStringTable[9];
			this.pictureBox_user.Size = new System.Drawing.Size(32, 32);
			this.pictureBox_user.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox_user.TabIndex = 0;
			this.pictureBox_user.TabStop = false;
			// 
			// ch_pwdLastSet
			// 
			this.ch_pwdLastSet.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ch_pwdLastSet.Location = new System.Drawing.Point(20, 180);
			this.ch_pwdLastSet.Name = ProjectData.SecStrings.SecStringTable[10];
			this.ch_pwdLastSet.Size = new System.Drawing.Size(362, 20);
			this.ch_pwdLastSet.TabIndex = 5;
			this.ch_pwdLastSet.Text = ProjectData.SecStrings.SecStringTable[11];
			this.ch_pwdLastSet.CheckedChanged += new System.EventHandler(this.ch_pwdLastSet_CheckedChanged);
			// 
			// ed_FullName
			// 
			this.ed_FullName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ed_FullName.Location = new System.Drawing.Point(124, 56);
			this.ed_FullName.MaxLength = 256;
			this.ed_FullName.Name = ProjectData.SecStrings.SecStringTable[12];
			this.ed_FullName.Size = new System.Drawing.Size(256, 20);
			this.ed_FullName.TabIndex = 1;
			this.ed_FullName.Text = "";
			// 
			// label_userfullname
			// 
			this.label_userfullname.Location = new System.Drawing.Point(24, 56);
			this.label_userfullname.Name = ProjectData.SecStrings.SecStringTable[13];
			this.label_userfullname.Size = new System.Drawing.Size(100, 20);
			this.label_userfullname.TabIndex = 3;
			this.label_userfullname.Text = ProjectData.SecStrings.SecStringTable[14];
			this.label_userfullname.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// groupBox_user
			// 
			this.groupBox_user.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox_user.Location = new System.Drawing.Point(12, 168);
			this.groupBox_user.Name = ProjectData.SecStrings.SecStringTable[15];
			this.groupBox_user.Size = new System.Drawing.Size(372, 4);
			this.groupBox_user.TabIndex = 2;
			this.groupBox_user.TabStop = false;
			// 
			// ed_Description
			// 
			this.ed_Description.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ed_Description.Location = new System.Drawing.Point(124, 80);
			this.ed_Description.MaxLength = 1024;
			this.ed_Description.Name = ProjectData.SecStrings.SecStringTable[16];
			this.ed_Description.Size = new System.Drawing.Size(256, 20);
			this.ed_Description.TabIndex = 2;
			this.ed_Description.Text = "";
			// 
			// label_usercomment
			// 
			this.label_usercomment.Location = new System.Drawing.Point(24, 80);
			this.label_usercomment.Name = ProjectData.SecStrings.SecStringTable[17];
			this.label_usercomment.Size = new System.Drawing.Size(100, 20);
			this.label_usercomment.TabIndex = 3;
			this.label_usercomment.Text = ProjectData.SecStrings.SecStringTable[18];
			this.label_usercomment.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// ch_CannotChangePassword
			// 
			this.ch_CannotChangePassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ch_CannotChangePassword.Location = new System.Drawing.Point(20, 200);
			this.ch_CannotChangePassword.Name = ProjectData.SecStrings.SecStringTable[19];
			this.ch_CannotChangePassword.Size = new System.Drawing.Size(362, 20);
			this.ch_CannotChangePassword.TabIndex = 5;
			this.ch_CannotChangePassword.Text = ProjectData.SecStrings.SecStringTable[20];
			this.ch_CannotChangePassword.CheckedChanged += new System.EventHandler(this.ch_CannotChangePassword_CheckedChanged);
			// 
			// ch_PasswordNeverExpires
			// 
			this.ch_PasswordNeverExpires.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ch_PasswordNeverExpires.Location = new System.Drawing.Point(20, 220);
			this.ch_PasswordNeverExpires.Name = ProjectData.SecStrings.SecStringTable[21];
			this.ch_PasswordNeverExpires.Size = new System.Drawing.Size(362, 20);
			this.ch_PasswordNeverExpires.TabIndex = 5;
			this.ch_PasswordNeverExpires.Text = ProjectData.SecStrings.SecStringTable[22];
			this.ch_PasswordNeverExpires.CheckedChanged += new System.EventHandler(this.ch_PasswordNeverExpires_CheckedChanged);
			// 
			// ch_AccountDisabled
			// 
			this.ch_AccountDisabled.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ch_AccountDisabled.Location = new System.Drawing.Point(20, 240);
			this.ch_AccountDisabled.Name = ProjectData.SecStrings.SecStringTable[23];
			this.ch_AccountDisabled.Size = new System.Drawing.Size(362, 20);
			this.ch_AccountDisabled.TabIndex = 5;
			this.ch_AccountDisabled.Text = ProjectData.SecStrings.SecStringTable[24];
			// 
			// groupBox_password
			// 
			this.groupBox_password.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox_password.Location = new System.Drawing.Point(12, 108);
			this.groupBox_password.Name = ProjectData.SecStrings.SecStringTable[25];
			this.groupBox_password.Size = new System.Drawing.Size(372, 4);
			this.groupBox_password.TabIndex = 2;
			this.groupBox_password.TabStop = false;
			// 
			// label_userconfirm
			// 
			this.label_userconfirm.Location = new System.Drawing.Point(52, 12);
			this.label_userconfirm.Name = ProjectData.SecStrings.SecStringTable[26];
			this.label_userconfirm.Size = new System.Drawing.Size(72, 20);
			this.label_userconfirm.TabIndex = 3;
			this.label_userconfirm.Text = ProjectData.SecStrings.SecStringTable[27];
			this.label_userconfirm.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// ed_PasswordConfirm
			// 
			this.ed_PasswordConfirm.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ed_PasswordConfirm.Location = new System.Drawing.Point(124, 144);
			this.ed_PasswordConfirm.MaxLength = 256;
			this.ed_PasswordConfirm.Name = ProjectData.SecStrings.SecStringTable[28];
			this.ed_PasswordConfirm.PasswordChar = '*';
			this.ed_PasswordConfirm.Size = new System.Drawing.Size(256, 20);
			this.ed_PasswordConfirm.TabIndex = 4;
			this.ed_PasswordConfirm.Text = "";
			this.ed_PasswordConfirm.TextChanged += new System.EventHandler(this.ed_PasswordConfirm_TextChanged);
			// 
			// label_username
			// 
			this.label_username.Location = new System.Drawing.Point(24, 144);
			this.label_username.Name = ProjectData.SecStrings.SecStringTable[29];
			this.label_username.Size = new System.Drawing.Size(100, 20);
			this.label_username.TabIndex = 3;
			this.label_username.Text = ProjectData.SecStrings.SecStringTable[30];
			this.label_username.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// ed_Password
			// 
			this.ed_Password.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ed_Password.Location = new System.Drawing.Point(124, 120);
			this.ed_Password.MaxLength = 256;
			this.ed_Password.Name = ProjectData.SecStrings.SecStringTable[31];
			this.ed_Password.PasswordChar = '*';
			this.ed_Password.Size = new System.Drawing.Size(256, 20);
			this.ed_Password.TabIndex = 3;
			this.ed_Password.Text = "";
			// 
			// label_password
			// 
			this.label_password.Location = new System.Drawing.Point(24, 120);
			this.label_password.Name = ProjectData.SecStrings.SecStringTable[32];
			this.label_password.Size = new System.Drawing.Size(100, 20);
			this.label_password.TabIndex = 3;
			this.label_password.Text = ProjectData.SecStrings.SecStringTable[33];
			this.label_password.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// groupBox_user_40
			// 
			this.groupBox_user_40.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox_user_40.Location = new System.Drawing.Point(12, 40);
			this.groupBox_user_40.Name = ProjectData.SecStrings.SecStringTable[34];
			this.groupBox_user_40.Size = new System.Drawing.Size(372, 4);
			this.groupBox_user_40.TabIndex = 2;
			this.groupBox_user_40.TabStop = false;
			// 
			// tabPage_groups
			// 
			this.tabPage_groups.Controls.Add(this.listView_Groups);
			this.tabPage_groups.Image = ((System.Drawing.Image)(resources.GetObject(ProjectData.SecStrings.SecStringTable[35])));
			this.tabPage_groups.Location = new System.Drawing.Point(4, 25);
			this.tabPage_groups.Name = ProjectData.SecStrings.SecStringTable[36];
			this.tabPage_groups.Size = new System.Drawing.Size(192, 71);
			this.tabPage_groups.TabIndex = 1;
			this.tabPage_groups.Text = ProjectData.SecStrings.SecStringTable[37];
			// 
			// listView_Groups
			// 
			this.listView_Groups.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.listView_Groups.ColumnFont = new System.Drawing.Font(ProjectData.SecStrings.SecStringTable[38], 10F);
			this.listView_Groups.ColumnHeight = 22;
			this.listView_Groups.ColumnTextColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.listView_Groups.CommentHeight = 0;
			this.listView_Groups.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listView_Groups.Editable = false;
			this.listView_Groups.EnableMultiSelect = false;
			this.listView_Groups.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.listView_Groups.HotColor = System.Drawing.Color.FromArgb(((System.Byte)(100)), ((System.Byte)(200)), ((System.Byte)(208)), ((System.Byte)(225)));
			this.listView_Groups.Image = null;
			this.listView_Groups.ItemHeight = 18;
			this.listView_Groups.ItemTextColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.listView_Groups.Location = new System.Drawing.Point(0, 0);
			this.listView_Groups.Name = ProjectData.SecStrings.SecStringTable[39];
			this.listView_Groups.SecondColor = System.Drawing.Color.DarkGray;
			this.listView_Groups.SelectedColor = System.Drawing.Color.FromArgb(((System.Byte)(200)), ((System.Byte)(208)), ((System.Byte)(225)));
			this.listView_Groups.Size = new System.Drawing.Size(192, 71);
			this.listView_Groups.TabIndex = 0;
			this.listView_Groups.Text = ProjectData.SecStrings.SecStringTable[40];
			this.listView_Groups.Theme = WorkTracer.Windows.Forms.ControlThemes.Custom;
			// 
			// button_cancel
			// 
			this.button_cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button_cancel.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.button_cancel.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.button_cancel.Location = new System.Drawing.Point(334, 316);
			this.button_cancel.Name = ProjectData.SecStrings.SecStringTable[41];
			this.button_cancel.SecondColor = System.Drawing.Color.DarkGray;
			this.button_cancel.TabIndex = 7;
			this.button_cancel.Text = ProjectData.SecStrings.SecStringTable[42];
			this.button_cancel.Click += new System.EventHandler(this.button_cancel_Click);
			// 
			// button_ok
			// 
			this.button_ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.button_ok.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.button_ok.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.button_ok.Location = new System.Drawing.Point(254, 316);
			this.button_ok.Name = ProjectData.SecStrings.SecStringTable[43];
			this.button_ok.SecondColor = System.Drawing.Color.DarkGray;
			this.button_ok.TabIndex = 6;
			this.button_ok.Text = ProjectData.SecStrings.SecStringTable[44];
			this.button_ok.Click += new System.EventHandler(this.button_okxit_Click);
			// 
			// DlgNewUser
			// 
			this.AcceptButton = this.button_ok;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.button_cancel;
			this.ClientSize = new System.Drawing.Size(420, 345);
			this.Controls.Add(this.button_cancel);
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.button_ok);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject(ProjectData.SecStrings.SecStringTable[45])));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = ProjectData.SecStrings.SecStringTable[46];
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = ProjectData.SecStrings.SecStringTable[47];
			this.Load += new System.EventHandler(this.OnLoad);
			this.tabControl.ResumeLayout(false);
			this.tabPage_user.ResumeLayout(false);
			this.tabPage_groups.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		protected void CustomInitialize()
		{
			// These captions replace the ones InitializeComponent assigned, because this runs
			// afterwards.
			this.tabPage_user.Text = LibD.冼.徝(ProjectData.SecStrings.SecStringTable[48]);
			this.ch_pwdLastSet.Text = LibD.冼.徝(ProjectData.SecStrings.SecStringTable[49]);
			this.label_userfullname.Text = LibD.冼.徝(ProjectData.SecStrings.SecStringTable[50]);
			this.label_usercomment.Text = LibD.冼.徝(ProjectData.SecStrings.SecStringTable[51]);
			this.ch_CannotChangePassword.Text = LibD.冼.徝(ProjectData.SecStrings.SecStringTable[52]);
			this.ch_PasswordNeverExpires.Text = LibD.冼.徝(ProjectData.SecStrings.SecStringTable[53]);
			this.ch_AccountDisabled.Text = LibD.冼.徝(ProjectData.SecStrings.SecStringTable[54]);
			this.label_userconfirm.Text = LibD.冼.徝(ProjectData.SecStrings.SecStringTable[55]);
			this.label_username.Text = LibD.冼.徝(ProjectData.SecStrings.SecStringTable[56]);
			this.label_password.Text = LibD.冼.徝(ProjectData.SecStrings.SecStringTable[57]);
			this.tabPage_groups.Text = LibD.冼.徝(ProjectData.SecStrings.SecStringTable[58]);
			this.listView_Groups.Text = LibD.冼.徝(ProjectData.SecStrings.SecStringTable[59]);
			this.button_cancel.Text = LibD.冼.徝(ProjectData.SecStrings.SecStringTable[60]);
			this.button_ok.Text = LibD.冼.徝(ProjectData.SecStrings.SecStringTable[61]);

			this.Text = LibD.冼.徝(ProjectData.SecStrings.SecStringTable[62]);
			// Gives the groups list a single column, 300 pixels wide.
			this.listView_Groups.Columns.Add(LibD.冼.徝(ProjectData.SecStrings.SecStringTable[63]), 300);
			this.listView_Groups.Images.Add(LibD.冼.徘(ProjectData.SecStrings.SecStringTable[64]));
		}

		private void ch_pwdLastSet_CheckedChanged(object sender, System.EventArgs e)
		{
			// Checking this box disables both other password options, and unchecking it re-enables
			// both of them.
			if (this.ch_pwdLastSet.Checked)
			{
				this.ch_CannotChangePassword.Enabled = false;
				this.ch_PasswordNeverExpires.Enabled = false;
			}
			else
			{
				this.ch_CannotChangePassword.Enabled = true;
				this.ch_PasswordNeverExpires.Enabled = true;
			}
		}

		private void ch_CannotChangePassword_CheckedChanged(object sender, System.EventArgs e)
		{
			// The box is re-enabled only when neither of the other two options is checked. For
			// example, with both checked, unchecking this one leaves ch_pwdLastSet disabled
			// because ch_PasswordNeverExpires is still checked.
			if (this.ch_CannotChangePassword.Checked)
				this.ch_pwdLastSet.Enabled = false;
			else if (!ch_PasswordNeverExpires.Checked)
				this.ch_pwdLastSet.Enabled = true;
		}

		private void ch_PasswordNeverExpires_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.ch_PasswordNeverExpires.Checked)
				this.ch_pwdLastSet.Enabled = false;
			else if (!this.ch_CannotChangePassword.Checked)
				this.ch_pwdLastSet.Enabled = true;
		}

		private void button_okxit_Click(object sender, System.EventArgs e)
		{
			// This is an exact string comparison, so two empty boxes pass. On a mismatch a message
			// is shown and the method returns, and because button_ok has no DialogResult of its
			// own, the dialog stays open for another try.
			if (this.ed_Password.Text != this.ed_PasswordConfirm.Text)
			{
				WorkTracer.Windows.Forms.DlgMessage.Show(this, LibD.冼.徝(ProjectData.SecStrings.SecStringTable[65]), LibD.冼.徝(ProjectData.SecStrings.SecStringTable[66]));
				return;
			}

			// Setting DialogResult before Close lets ShowDialog report OK to the caller.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void button_cancel_Click(object sender, System.EventArgs e)
		{
			// Cancel closes the dialog without any check, so the caller should ignore the fields
			// whenever the result is Cancel.
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		private void ed_Name_TextChanged(object sender, System.EventArgs e)
		{
			if (this.ed_Name.Text.Length == 0)
				this.button_ok.Enabled = false;
			else
				this.button_ok.Enabled = true;
		}

		private void ed_PasswordConfirm_TextChanged(object sender, System.EventArgs e)
		{
		}
	}
}
