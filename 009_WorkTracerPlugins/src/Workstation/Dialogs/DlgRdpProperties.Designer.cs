namespace WorkTracerPlugins.Workstation.Dialogs
{
	using System.Resources;
	using System.Windows.Forms;

	public class DlgRdpProperties : System.Windows.Forms.Form
	{
		public enum DesktopSizes
		{
			Size_640by480,
			Size_800by600,
			Size_1024by768,
			Size_AutoSize,
			Size_FullScreen
		}

		public int ColorDepth
		{
			get
			{
				switch (m_cbColorDepth.SelectedIndex)
				{
					case 0: return 8;
					case 1: return 15;
					case 2: return 16;
					case 3: return 24;
				}

				return 16;
			}

			set
			{
				m_cbColorDepth.SelectedIndex = 2;

				switch (value)
				{
					case 8: m_cbColorDepth.SelectedIndex = 0; break;
					case 15: m_cbColorDepth.SelectedIndex = 1; break;
					case 16: m_cbColorDepth.SelectedIndex = 2; break;
					case 24: m_cbColorDepth.SelectedIndex = 3; break;
				}
			}
		}

		public static string DesktopSizesToString(DesktopSizes v)
		{
			switch(v)
			{
				case DesktopSizes.Size_640by480: return ML.Strings.VALUE_DESKTOP_SIZES_1;
				case DesktopSizes.Size_800by600: return ML.Strings.VALUE_DESKTOP_SIZES_2;
				case DesktopSizes.Size_1024by768: return ML.Strings.VALUE_DESKTOP_SIZES_3;
				case DesktopSizes.Size_AutoSize: return ML.Strings.VALUE_DESKTOP_SIZES_4;
				case DesktopSizes.Size_FullScreen: return ML.Strings.VALUE_DESKTOP_SIZES_5;
			}

			return ML.Strings.VALUE_DESKTOP_SIZES_1;
		}

		public static DesktopSizes DesktopSizesFromString(string s)
		{
			if (s == ML.Strings.VALUE_DESKTOP_SIZES_1) return DesktopSizes.Size_640by480;
			if (s == ML.Strings.VALUE_DESKTOP_SIZES_2) return DesktopSizes.Size_800by600;
			if (s == ML.Strings.VALUE_DESKTOP_SIZES_3) return DesktopSizes.Size_1024by768;
			if (s == ML.Strings.VALUE_DESKTOP_SIZES_4) return DesktopSizes.Size_AutoSize;
			if (s == ML.Strings.VALUE_DESKTOP_SIZES_5) return DesktopSizes.Size_FullScreen;

			return DesktopSizes.Size_AutoSize;
		}

		public DesktopSizes DesktopSize
		{
			get
			{
				switch(m_tbSize.Value)
				{
					case 0: return DesktopSizes.Size_640by480;
					case 1: return DesktopSizes.Size_800by600;
					case 2: return DesktopSizes.Size_1024by768;
					case 3: return DesktopSizes.Size_AutoSize;
					case 4: return DesktopSizes.Size_FullScreen;
				}

				return DesktopSizes.Size_AutoSize;
			}

			set
			{
				switch(value)
				{
					case DesktopSizes.Size_640by480: m_tbSize.Value = 0; break;
					case DesktopSizes.Size_800by600: m_tbSize.Value = 1; break;
					case DesktopSizes.Size_1024by768: m_tbSize.Value = 2; break;
					case DesktopSizes.Size_AutoSize: m_tbSize.Value = 3; break;
					case DesktopSizes.Size_FullScreen: m_tbSize.Value = 4; break;
				}

				switch(m_tbSize.Value)
				{
					case 0: m_lblColorValue.Text = ML.Strings.VALUE_DESKTOP_SIZES_1; break;
					case 1: m_lblColorValue.Text = ML.Strings.VALUE_DESKTOP_SIZES_2; break;
					case 2: m_lblColorValue.Text = ML.Strings.VALUE_DESKTOP_SIZES_3; break;
					case 3: m_lblColorValue.Text = ML.Strings.VALUE_DESKTOP_SIZES_4; break;
					case 4: m_lblColorValue.Text = ML.Strings.VALUE_DESKTOP_SIZES_5; break;
					default: m_lblColorValue.Text = "";break;
				}
			}
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public DlgRdpProperties()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			CustomInitialize();

			m_tabControl.SelectedIndex = 0;
			m_cbColorDepth.SelectedIndex = 2;
			m_tbSize.Value = 2;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DlgRdpProperties));
			this.m_tabControl = new WorkTracer.Windows.Forms.TabControl();
			this.m_tabPageConnection = new WorkTracer.Windows.Forms.TabPageEx();
			this.ch_ConnectToServerConsole = new System.Windows.Forms.CheckBox();
			this.ed_UserName = new System.Windows.Forms.TextBox();
			this.m_lblUserName = new System.Windows.Forms.Label();
			this.m_grp1 = new System.Windows.Forms.GroupBox();
			this.m_icon = new System.Windows.Forms.PictureBox();
			this.ed_Domain = new System.Windows.Forms.TextBox();
			this.m_lblDomain = new System.Windows.Forms.Label();
			this.m_lblServer = new System.Windows.Forms.Label();
			this.ed_Server = new System.Windows.Forms.TextBox();
			this.ed_Password = new System.Windows.Forms.TextBox();
			this.m_lblPassword = new System.Windows.Forms.Label();
			this.m_grp2 = new System.Windows.Forms.GroupBox();
			this.m_tabPageDisplay = new WorkTracer.Windows.Forms.TabPageEx();
			this.m_group4 = new System.Windows.Forms.GroupBox();
			this.m_cbColorDepth = new WorkTracer.Windows.Forms.ComboBox();
			this.m_lblHint = new System.Windows.Forms.Label();
			this.m_group3 = new System.Windows.Forms.GroupBox();
			this.m_lblColorHigh = new System.Windows.Forms.Label();
			this.m_imgDisplay = new System.Windows.Forms.PictureBox();
			this.m_tbSize = new System.Windows.Forms.TrackBar();
			this.m_lblColorLow = new System.Windows.Forms.Label();
			this.m_lblColorValue = new System.Windows.Forms.Label();
			this.m_btnCancel = new WorkTracer.Windows.Forms.Button();
			this.m_btnOK = new WorkTracer.Windows.Forms.Button();
			this.m_tabControl.SuspendLayout();
			this.m_tabPageConnection.SuspendLayout();
			this.m_tabPageDisplay.SuspendLayout();
			this.m_group4.SuspendLayout();
			this.m_group3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_tbSize)).BeginInit();
			this.SuspendLayout();
			// 
			// m_tabControl
			// 
			this.m_tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_tabControl.Controls.Add(this.m_tabPageConnection);
			this.m_tabControl.Controls.Add(this.m_tabPageDisplay);
			this.m_tabControl.EnableShowTabText = true;
			this.m_tabControl.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.m_tabControl.Location = new System.Drawing.Point(8, 4);
			this.m_tabControl.Name = "m_tabControl";
			this.m_tabControl.SecondColor = System.Drawing.Color.DarkGray;
			this.m_tabControl.SelectedIndex = 0;
			this.m_tabControl.Size = new System.Drawing.Size(390, 258);
			this.m_tabControl.TabIndex = 0;
			this.m_tabControl.Theme = WorkTracer.Windows.Forms.ControlThemes.PropertyDlgXP;
			// 
			// m_tabPageConnection
			// 
			this.m_tabPageConnection.Controls.Add(this.ch_ConnectToServerConsole);
			this.m_tabPageConnection.Controls.Add(this.ed_UserName);
			this.m_tabPageConnection.Controls.Add(this.m_lblUserName);
			this.m_tabPageConnection.Controls.Add(this.m_grp1);
			this.m_tabPageConnection.Controls.Add(this.m_icon);
			this.m_tabPageConnection.Controls.Add(this.ed_Domain);
			this.m_tabPageConnection.Controls.Add(this.m_lblDomain);
			this.m_tabPageConnection.Controls.Add(this.m_lblServer);
			this.m_tabPageConnection.Controls.Add(this.ed_Server);
			this.m_tabPageConnection.Controls.Add(this.ed_Password);
			this.m_tabPageConnection.Controls.Add(this.m_lblPassword);
			this.m_tabPageConnection.Controls.Add(this.m_grp2);
			this.m_tabPageConnection.Image = ((System.Drawing.Image)(resources.GetObject("m_tabPageConnection.Image")));
			this.m_tabPageConnection.Location = new System.Drawing.Point(4, 25);
			this.m_tabPageConnection.Name = "m_tabPageConnection";
			this.m_tabPageConnection.Size = new System.Drawing.Size(382, 229);
			this.m_tabPageConnection.TabIndex = 0;
			this.m_tabPageConnection.Text = "Connection";
			// 
			// ch_ConnectToServerConsole
			// 
			this.ch_ConnectToServerConsole.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ch_ConnectToServerConsole.Location = new System.Drawing.Point(16, 176);
			this.ch_ConnectToServerConsole.Name = "ch_ConnectToServerConsole";
			this.ch_ConnectToServerConsole.Size = new System.Drawing.Size(346, 16);
			this.ch_ConnectToServerConsole.TabIndex = 4;
			this.ch_ConnectToServerConsole.Text = "ch_ConnectToServerConsole";
			// 
			// ed_UserName
			// 
			this.ed_UserName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ed_UserName.Location = new System.Drawing.Point(124, 68);
			this.ed_UserName.MaxLength = 256;
			this.ed_UserName.Name = "ed_UserName";
			this.ed_UserName.Size = new System.Drawing.Size(244, 20);
			this.ed_UserName.TabIndex = 1;
			this.ed_UserName.Text = "";
			// 
			// m_lblUserName
			// 
			this.m_lblUserName.Location = new System.Drawing.Point(4, 68);
			this.m_lblUserName.Name = "m_lblUserName";
			this.m_lblUserName.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.m_lblUserName.Size = new System.Drawing.Size(116, 20);
			this.m_lblUserName.TabIndex = 3;
			this.m_lblUserName.Text = "m_lblUserName";
			this.m_lblUserName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// m_grp1
			// 
			this.m_grp1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_grp1.Location = new System.Drawing.Point(12, 52);
			this.m_grp1.Name = "m_grp1";
			this.m_grp1.Size = new System.Drawing.Size(358, 4);
			this.m_grp1.TabIndex = 2;
			this.m_grp1.TabStop = false;
			// 
			// m_icon
			// 
			this.m_icon.Image = ((System.Drawing.Image)(resources.GetObject("m_icon.Image")));
			this.m_icon.Location = new System.Drawing.Point(16, 8);
			this.m_icon.Name = "m_icon";
			this.m_icon.Size = new System.Drawing.Size(32, 32);
			this.m_icon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.m_icon.TabIndex = 0;
			this.m_icon.TabStop = false;
			// 
			// ed_Domain
			// 
			this.ed_Domain.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ed_Domain.Location = new System.Drawing.Point(124, 96);
			this.ed_Domain.MaxLength = 1024;
			this.ed_Domain.Name = "ed_Domain";
			this.ed_Domain.Size = new System.Drawing.Size(244, 20);
			this.ed_Domain.TabIndex = 2;
			this.ed_Domain.Text = "";
			// 
			// m_lblDomain
			// 
			this.m_lblDomain.Location = new System.Drawing.Point(8, 96);
			this.m_lblDomain.Name = "m_lblDomain";
			this.m_lblDomain.Size = new System.Drawing.Size(112, 20);
			this.m_lblDomain.TabIndex = 3;
			this.m_lblDomain.Text = "m_lblDomain";
			this.m_lblDomain.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// m_lblServer
			// 
			this.m_lblServer.Location = new System.Drawing.Point(60, 20);
			this.m_lblServer.Name = "m_lblServer";
			this.m_lblServer.Size = new System.Drawing.Size(60, 20);
			this.m_lblServer.TabIndex = 3;
			this.m_lblServer.Text = "m_lblServer";
			this.m_lblServer.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// ed_Server
			// 
			this.ed_Server.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ed_Server.Location = new System.Drawing.Point(124, 20);
			this.ed_Server.MaxLength = 256;
			this.ed_Server.Name = "ed_Server";
			this.ed_Server.ReadOnly = true;
			this.ed_Server.Size = new System.Drawing.Size(244, 20);
			this.ed_Server.TabIndex = 4;
			this.ed_Server.Text = "";
			// 
			// ed_Password
			// 
			this.ed_Password.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ed_Password.Location = new System.Drawing.Point(124, 128);
			this.ed_Password.MaxLength = 1024;
			this.ed_Password.Name = "ed_Password";
			this.ed_Password.PasswordChar = '*';
			this.ed_Password.Size = new System.Drawing.Size(244, 20);
			this.ed_Password.TabIndex = 3;
			this.ed_Password.Text = "";
			// 
			// m_lblPassword
			// 
			this.m_lblPassword.Location = new System.Drawing.Point(20, 128);
			this.m_lblPassword.Name = "m_lblPassword";
			this.m_lblPassword.Size = new System.Drawing.Size(100, 20);
			this.m_lblPassword.TabIndex = 3;
			this.m_lblPassword.Text = "m_lblPassword";
			this.m_lblPassword.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// m_grp2
			// 
			this.m_grp2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_grp2.Location = new System.Drawing.Point(12, 160);
			this.m_grp2.Name = "m_grp2";
			this.m_grp2.Size = new System.Drawing.Size(358, 4);
			this.m_grp2.TabIndex = 2;
			this.m_grp2.TabStop = false;
			// 
			// m_tabPageDisplay
			// 
			this.m_tabPageDisplay.Controls.Add(this.m_group4);
			this.m_tabPageDisplay.Controls.Add(this.m_group3);
			this.m_tabPageDisplay.Image = ((System.Drawing.Image)(resources.GetObject("m_tabPageDisplay.Image")));
			this.m_tabPageDisplay.Location = new System.Drawing.Point(4, 25);
			this.m_tabPageDisplay.Name = "m_tabPageDisplay";
			this.m_tabPageDisplay.Size = new System.Drawing.Size(192, 71);
			this.m_tabPageDisplay.TabIndex = 1;
			this.m_tabPageDisplay.Text = "Show";
			// 
			// m_group4
			// 
			this.m_group4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_group4.Controls.Add(this.m_cbColorDepth);
			this.m_group4.Controls.Add(this.m_lblHint);
			this.m_group4.Location = new System.Drawing.Point(16, 112);
			this.m_group4.Name = "m_group4";
			this.m_group4.Size = new System.Drawing.Size(162, 96);
			this.m_group4.TabIndex = 2;
			this.m_group4.TabStop = false;
			this.m_group4.Text = "m_group4";
			// 
			// m_cbColorDepth
			// 
			this.m_cbColorDepth.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.m_cbColorDepth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_cbColorDepth.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.m_cbColorDepth.Image = null;
			this.m_cbColorDepth.Items.AddRange(new object[] {
					"8",
					"15",
					"16",
					"24"});
			this.m_cbColorDepth.Location = new System.Drawing.Point(16, 24);
			this.m_cbColorDepth.Name = "m_cbColorDepth";
			this.m_cbColorDepth.SecondColor = System.Drawing.Color.DarkGray;
			this.m_cbColorDepth.Size = new System.Drawing.Size(160, 21);
			this.m_cbColorDepth.TabIndex = 2;
			this.m_cbColorDepth.Theme = WorkTracer.Windows.Forms.ControlThemes.PropertyDlgXP;
			// 
			// m_lblHint
			// 
			this.m_lblHint.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_lblHint.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.m_lblHint.Location = new System.Drawing.Point(16, 56);
			this.m_lblHint.Name = "m_lblHint";
			this.m_lblHint.Size = new System.Drawing.Size(126, 32);
			this.m_lblHint.TabIndex = 2;
			this.m_lblHint.Text = "m_lblHint";
			this.m_lblHint.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_group3
			// 
			this.m_group3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_group3.Controls.Add(this.m_lblColorHigh);
			this.m_group3.Controls.Add(this.m_imgDisplay);
			this.m_group3.Controls.Add(this.m_tbSize);
			this.m_group3.Controls.Add(this.m_lblColorLow);
			this.m_group3.Controls.Add(this.m_lblColorValue);
			this.m_group3.Location = new System.Drawing.Point(16, 8);
			this.m_group3.Name = "m_group3";
			this.m_group3.Size = new System.Drawing.Size(162, 96);
			this.m_group3.TabIndex = 1;
			this.m_group3.TabStop = false;
			this.m_group3.Text = "m_group3";
			// 
			// m_lblColorHigh
			// 
			this.m_lblColorHigh.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.m_lblColorHigh.Location = new System.Drawing.Point(288, 24);
			this.m_lblColorHigh.Name = "m_lblColorHigh";
			this.m_lblColorHigh.Size = new System.Drawing.Size(48, 23);
			this.m_lblColorHigh.TabIndex = 2;
			this.m_lblColorHigh.Text = "m_lblColorHigh";
			this.m_lblColorHigh.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_imgDisplay
			// 
			this.m_imgDisplay.Image = ((System.Drawing.Image)(resources.GetObject("m_imgDisplay.Image")));
			this.m_imgDisplay.Location = new System.Drawing.Point(16, 24);
			this.m_imgDisplay.Name = "m_imgDisplay";
			this.m_imgDisplay.Size = new System.Drawing.Size(56, 50);
			this.m_imgDisplay.TabIndex = 1;
			this.m_imgDisplay.TabStop = false;
			// 
			// m_tbSize
			// 
			this.m_tbSize.LargeChange = 1;
			this.m_tbSize.Location = new System.Drawing.Point(144, 24);
			this.m_tbSize.Maximum = 4;
			this.m_tbSize.Name = "m_tbSize";
			this.m_tbSize.Size = new System.Drawing.Size(136, 42);
			this.m_tbSize.TabIndex = 1;
			this.m_tbSize.Value = 3;
			this.m_tbSize.Scroll += new System.EventHandler(this.m_tbSize_Scroll);
			// 
			// m_lblColorLow
			// 
			this.m_lblColorLow.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.m_lblColorLow.Location = new System.Drawing.Point(88, 24);
			this.m_lblColorLow.Name = "m_lblColorLow";
			this.m_lblColorLow.Size = new System.Drawing.Size(48, 23);
			this.m_lblColorLow.TabIndex = 2;
			this.m_lblColorLow.Text = "m_lblColorLow";
			this.m_lblColorLow.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// m_lblColorValue
			// 
			this.m_lblColorValue.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.m_lblColorValue.Location = new System.Drawing.Point(152, 64);
			this.m_lblColorValue.Name = "m_lblColorValue";
			this.m_lblColorValue.Size = new System.Drawing.Size(120, 16);
			this.m_lblColorValue.TabIndex = 2;
			this.m_lblColorValue.Text = "m_lblColorValue";
			this.m_lblColorValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// m_btnCancel
			// 
			this.m_btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_btnCancel.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.m_btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.m_btnCancel.Location = new System.Drawing.Point(320, 270);
			this.m_btnCancel.Name = "m_btnCancel";
			this.m_btnCancel.SecondColor = System.Drawing.Color.DarkGray;
			this.m_btnCancel.TabIndex = 6;
			this.m_btnCancel.Text = "m_btnCancel";
			this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
			// 
			// m_btnOK
			// 
			this.m_btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_btnOK.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.m_btnOK.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.m_btnOK.Location = new System.Drawing.Point(240, 270);
			this.m_btnOK.Name = "m_btnOK";
			this.m_btnOK.SecondColor = System.Drawing.Color.DarkGray;
			this.m_btnOK.TabIndex = 5;
			this.m_btnOK.Text = "m_btnOK";
			this.m_btnOK.Click += new System.EventHandler(this.m_btnOK_Click);
			// 
			// DlgRdpProperties
			// 
			this.AcceptButton = this.m_btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.m_btnCancel;
			this.ClientSize = new System.Drawing.Size(406, 299);
			this.Controls.Add(this.m_btnCancel);
			this.Controls.Add(this.m_tabControl);
			this.Controls.Add(this.m_btnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgRdpProperties";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "AlienUI";
			this.Load += new System.EventHandler(this.DlgRdp_Load);
			this.m_tabControl.ResumeLayout(false);
			this.m_tabPageConnection.ResumeLayout(false);
			this.m_tabPageDisplay.ResumeLayout(false);
			this.m_group4.ResumeLayout(false);
			this.m_group3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_tbSize)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		protected void CustomInitialize()
		{
			this.m_tabPageConnection.Text = ML.Strings.TAB_PAGE_CONNECTION;
			this.ch_ConnectToServerConsole.Text = ML.Strings.CHECKED_CONNECT_TO_SERVER_CONSOLE;
			this.m_lblUserName.Text = ML.Strings.USER_NAME;
			this.m_lblServer.Text = ML.Strings.SERVER;
			this.m_lblDomain.Text = ML.Strings.DOMAIN_NAME;
			this.m_lblPassword.Text = ML.Strings.PASSWORD;
			this.m_tabPageDisplay.Text = ML.Strings.TAB_PAGE_DISPLAY;
			this.m_group4.Text = ML.Strings.GROUP_COLOR_DEPTH;
			this.m_lblHint.Text = ML.Strings.TEXT_COLOR_DEPTH_HINT;
			this.m_group3.Text = ML.Strings.GROUP_DESKTOP_SIZE;
			this.m_lblColorLow.Text = ML.Strings.LABEL_SMALLER;
			this.m_lblColorHigh.Text = ML.Strings.LABEL_LARGER;
			this.m_lblColorValue.Text = ML.Strings.VALUE_DESKTOP_SIZES_4;
			this.m_btnCancel.Text = ML.Strings.BUTTON_CANCEL;
			this.m_btnOK.Text = ML.Strings.BUTTON_OK;
			this.Text = ML.Strings.DLG_TITLE;
		}

		private void m_btnOK_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void m_btnCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		private void DlgRdp_Load(object sender, System.EventArgs e)
		{
		}

		private void m_tbSize_Scroll(object sender, System.EventArgs e)
		{
			switch(m_tbSize.Value)
			{
				case 0: m_lblColorValue.Text = ML.Strings.VALUE_DESKTOP_SIZES_1; break;
				case 1: m_lblColorValue.Text = ML.Strings.VALUE_DESKTOP_SIZES_2; break;
				case 2: m_lblColorValue.Text = ML.Strings.VALUE_DESKTOP_SIZES_3; break;
				case 3: m_lblColorValue.Text = ML.Strings.VALUE_DESKTOP_SIZES_4; break;
				case 4: m_lblColorValue.Text = ML.Strings.VALUE_DESKTOP_SIZES_5; break;
				default: m_lblColorValue.Text = "";break;
			}
		}
	
	/* 控件声明 */
		private WorkTracer.Windows.Forms.TabControl m_tabControl;
		private WorkTracer.Windows.Forms.Button m_btnCancel;
		private WorkTracer.Windows.Forms.Button m_btnOK;
		private WorkTracer.Windows.Forms.TabPageEx m_tabPageConnection;
		private System.Windows.Forms.PictureBox m_icon;
		private System.Windows.Forms.GroupBox m_grp1;
		private System.Windows.Forms.Label m_lblUserName;
		private System.Windows.Forms.Label m_lblDomain;
		private System.Windows.Forms.Label m_lblServer;
		private System.Windows.Forms.GroupBox m_grp2;
		private System.Windows.Forms.TrackBar m_tbSize;
		private System.Windows.Forms.GroupBox m_group3;
		private System.Windows.Forms.PictureBox m_imgDisplay;
		private System.Windows.Forms.Label m_lblColorHigh;
		private System.Windows.Forms.Label m_lblColorLow;
		private System.Windows.Forms.Label m_lblColorValue;
		private WorkTracer.Windows.Forms.ComboBox m_cbColorDepth;
		private WorkTracer.Windows.Forms.TabPageEx m_tabPageDisplay;
		private System.Windows.Forms.Label m_lblHint;
		public System.Windows.Forms.CheckBox ch_ConnectToServerConsole;
		public System.Windows.Forms.TextBox ed_UserName;
		public System.Windows.Forms.TextBox ed_Domain;
		public System.Windows.Forms.TextBox ed_Server;
		public System.Windows.Forms.TextBox ed_Password;
		private System.Windows.Forms.GroupBox m_group4;
		private System.Windows.Forms.Label m_lblPassword;
	}
}
