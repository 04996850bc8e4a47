/*
 * A settings tab that edits the database connection options in Configuration.Settings, saves them,
 * and then connects to or creates the database. Each time the tab becomes visible and enabled,
 * HandleVisibleChanged copies the saved values into the controls. The two radio-button handlers
 * keep the server panel and the credential boxes enabled only when they apply. ConnectButtonClick
 * writes the controls back to the settings, saves them, and opens the database on a thread-pool
 * thread, reporting the result through WorkTracerDataBaseTools. CreateDatabaseButtonClick saves
 * the same settings, drops and recreates the database on the UI thread, adds default records, and
 * then calls ConnectButtonClick.
 */
namespace WorkTracerConsole
{
	/// <summary>
	/// 配置数据库选项卡。
	/// </summary>
	internal class DatabaseSettingsControl : WorkTracer.Windows.Forms.UserControl
	{ 
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label panelSeparatorLabel;
		private System.Windows.Forms.Label bottomSeparatorLabel;
		private System.Windows.Forms.Label topSeparatorLabel;
		private System.Windows.Forms.Label serverLabel;
		private System.Windows.Forms.TextBox userTextBox;
		private System.Windows.Forms.Label userLabel;
		private System.Windows.Forms.TextBox passwordTextBox;
		private System.Windows.Forms.Label passwordLabel;
		private System.Windows.Forms.RadioButton localConnectionRadioButton;
		private System.Windows.Forms.RadioButton remoteConnectionRadioButton;
		private System.Windows.Forms.Label authenticationLabel;
		private System.Windows.Forms.Label serverSeparatorLabel;
		private System.Windows.Forms.PictureBox localPictureBox;
		/// <summary>
		/// The two authentication radio buttons sit inside connectionPanel, while the local/remote
		/// pair sits directly on this control, so WinForms treats them as two separate exclusive
		/// groups.
		/// </summary>
		private System.Windows.Forms.RadioButton windowsAuthRadioButton;
		private System.Windows.Forms.RadioButton sqlAuthRadioButton;
		private WorkTracer.Windows.Forms.Button connectButton;
		private System.Windows.Forms.Panel connectionPanel;
		private WorkTracer.Windows.Forms.ComboBox serverComboBox;
		private WorkTracer.Windows.Forms.Button createDatabaseButton;
		private System.Windows.Forms.Label middleSeparatorLabel;
		private System.Windows.Forms.Label createSeparatorLabel;
		private System.Windows.Forms.Label connectSeparatorLabel;
		private System.Windows.Forms.PictureBox connectProgressPictureBox;
		private System.Windows.Forms.PictureBox createProgressPictureBox;
		private System.Windows.Forms.Label databaseNameLabel;
		private System.Windows.Forms.Label databaseNameSeparatorLabel;
		private WorkTracer.Windows.Forms.ComboBox databaseNameComboBox;
		private System.Windows.Forms.PictureBox remotePictureBox;
		/// <summary>
		/// Dock is set after InitializeComponent so the tab fills its host, and LocalizeControls
		/// runs only once the child controls exist.
		/// </summary>
		public DatabaseSettingsControl()
		{
			InitializeComponent();


			Dock = System.Windows.Forms.DockStyle.Fill;
			LocalizeControls();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Builds the control tree. The authentication, credential, server and database controls
		/// are children of connectionPanel, so disabling that panel disables all of them at once.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DatabaseSettingsControl));
			this.panelSeparatorLabel = new System.Windows.Forms.Label();
			this.bottomSeparatorLabel = new System.Windows.Forms.Label();
			this.topSeparatorLabel = new System.Windows.Forms.Label();
			this.remotePictureBox = new System.Windows.Forms.PictureBox();
			this.serverLabel = new System.Windows.Forms.Label();
			this.userTextBox = new System.Windows.Forms.TextBox();
			this.userLabel = new System.Windows.Forms.Label();
			this.passwordTextBox = new System.Windows.Forms.TextBox();
			this.passwordLabel = new System.Windows.Forms.Label();
			this.localConnectionRadioButton = new System.Windows.Forms.RadioButton();
			this.remoteConnectionRadioButton = new System.Windows.Forms.RadioButton();
			this.authenticationLabel = new System.Windows.Forms.Label();
			this.serverSeparatorLabel = new System.Windows.Forms.Label();
			this.localPictureBox = new System.Windows.Forms.PictureBox();
			this.windowsAuthRadioButton = new System.Windows.Forms.RadioButton();
			this.sqlAuthRadioButton = new System.Windows.Forms.RadioButton();
			this.connectButton = new WorkTracer.Windows.Forms.Button();
			this.connectionPanel = new System.Windows.Forms.Panel();
			this.serverComboBox = new WorkTracer.Windows.Forms.ComboBox();
			this.databaseNameLabel = new System.Windows.Forms.Label();
			this.databaseNameSeparatorLabel = new System.Windows.Forms.Label();
			this.databaseNameComboBox = new WorkTracer.Windows.Forms.ComboBox();
			this.createDatabaseButton = new WorkTracer.Windows.Forms.Button();
			this.middleSeparatorLabel = new System.Windows.Forms.Label();
			this.createSeparatorLabel = new System.Windows.Forms.Label();
			this.connectSeparatorLabel = new System.Windows.Forms.Label();
			this.connectProgressPictureBox = new System.Windows.Forms.PictureBox();
			this.createProgressPictureBox = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.remotePictureBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.localPictureBox)).BeginInit();
			this.connectionPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.connectProgressPictureBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.createProgressPictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// panelSeparatorLabel
			// 
			this.panelSeparatorLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panelSeparatorLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelSeparatorLabel.Location = new System.Drawing.Point(14, 98);
			this.panelSeparatorLabel.Name = 儻.凓.曓("境尒尛尶尧尒尡尧尤尧孹孲孬基弒彟彚彞归彍彚彔彚彛彘");
			this.panelSeparatorLabel.Size = new System.Drawing.Size(548, 2);
			this.panelSeparatorLabel.TabIndex = 4;
			this.panelSeparatorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// bottomSeparatorLabel
			// 
			this.bottomSeparatorLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.bottomSeparatorLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.bottomSeparatorLabel.Location = new System.Drawing.Point(14, 285);
			this.bottomSeparatorLabel.Name = 儻.凓.曓("境尒尛尶尧尒尡尧尤尧孹孲孬基彭彔彌彙彌彜彙彚彎彜彞彅彴彙彌彙彍彀彈");
			this.bottomSeparatorLabel.Size = new System.Drawing.Size(548, 2);
			this.bottomSeparatorLabel.TabIndex = 4;
			this.bottomSeparatorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// topSeparatorLabel
			// 
			this.topSeparatorLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.topSeparatorLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.topSeparatorLabel.Location = new System.Drawing.Point(14, 28);
			this.topSeparatorLabel.Name = 儻.凓.曓("境尒尛尶尧尒尡尧尤尧孹孲孬基弒彟彚彞归彍彚彔彚彛彘");
			this.topSeparatorLabel.Size = new System.Drawing.Size(548, 2);
			this.topSeparatorLabel.TabIndex = 4;
			this.topSeparatorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// remotePictureBox
			// 
			this.remotePictureBox.Image = ((System.Drawing.Image)(resources.GetObject(儻.凓.曓("穩穢穞穊穂究穲穭穑穯穡穤穘穢穾穵穻穥穫穵穲穼"))));
			this.remotePictureBox.Location = new System.Drawing.Point(17, 73);
			this.remotePictureBox.Name = 儻.凓.曓("境尒穣穥穩穩穤穢穾穵穻穥穫穵穲穼");
			this.remotePictureBox.Size = new System.Drawing.Size(16, 16);
			this.remotePictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.remotePictureBox.TabIndex = 6;
			this.remotePictureBox.TabStop = false;
			// 
			// serverLabel
			// 
			this.serverLabel.Location = new System.Drawing.Point(7, 5);
			this.serverLabel.Name = 儻.凓.曓("境尒尛尶孟孎孉弗彡彤彮彭彥彮彯彤归彘彣基彥彮彘彥彧");
			this.serverLabel.Size = new System.Drawing.Size(112, 20);
			this.serverLabel.TabIndex = 8;
			this.serverLabel.Text = 儻.凓.曓("");
			this.serverLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// userTextBox
			// 
			this.userTextBox.Location = new System.Drawing.Point(127, 121);
			this.userTextBox.Name = 儻.凓.曓("境尒尛尶彷彿彮彥彧彥彽彭归彘彣基彥彮彘彥彧");
			this.userTextBox.Size = new System.Drawing.Size(227, 20);
			this.userTextBox.TabIndex = 6;
			// 
			// userLabel
			// 
			this.userLabel.Location = new System.Drawing.Point(2, 119);
			this.userLabel.Name = 儻.凓.曓("境尒尛尶孹孎孉弗彭彤彮彭彥彮彯彤彷彿彮彥彧");
			this.userLabel.Size = new System.Drawing.Size(119, 20);
			this.userLabel.TabIndex = 8;
			this.userLabel.Text = 儻.凓.曓("");
			this.userLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// passwordTextBox
			// 
			this.passwordTextBox.Location = new System.Drawing.Point(127, 147);
			this.passwordTextBox.Name = 儻.凓.曓("境尒尛尶彷彜彭彭彝彰彍彧彤基彥彮彘彥彧");
			this.passwordTextBox.PasswordChar = '*';
			this.passwordTextBox.Size = new System.Drawing.Size(227, 20);
			this.passwordTextBox.TabIndex = 7;
			// 
			// passwordLabel
			// 
			this.passwordLabel.Location = new System.Drawing.Point(8, 147);
			this.passwordLabel.Name = 儻.凓.曓("境尒尛尶斾孹孎孉弗彜彭彭彝彰彍彧彤彰彽彴弽");
			this.passwordLabel.Size = new System.Drawing.Size(113, 20);
			this.passwordLabel.TabIndex = 8;
			this.passwordLabel.Text = 儻.凓.曓("");
			this.passwordLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// localConnectionRadioButton
			// 
			this.localConnectionRadioButton.Checked = true;
			this.localConnectionRadioButton.Location = new System.Drawing.Point(44, 39);
			this.localConnectionRadioButton.Name = 儻.凓.曓("境尒尛尶彑彸彷役彮彥彶彵彘彽弿彔彥彽彽基弮彔彴彵弼彰彥弒張彜彂彅彏弣弙弒弩弙弮弙弒彮彾彪彯彸張彡彔彰彯彸孹彂彅彏弻");
			this.localConnectionRadioButton.Size = new System.Drawing.Size(282, 15);
			this.localConnectionRadioButton.TabIndex = 0;
			this.localConnectionRadioButton.TabStop = true;
			this.localConnectionRadioButton.Text = 儻.凓.曓("");
			this.localConnectionRadioButton.CheckedChanged += new System.EventHandler(ConnectionTypeCheckedChanged);
			// 
			// remoteConnectionRadioButton
			// 
			this.remoteConnectionRadioButton.Location = new System.Drawing.Point(44, 74);
			this.remoteConnectionRadioButton.Name = 儻.凓.曓("境尒尛尶弑彤彯弼彥彭彩彰彮彥彮彭彩彰弿彔彥彽彽基弮彔彴彵弼彰彥弒張彜彂彅彏弣弙弒弩弙弑彮彸彥彽彩彘彰彥彯彤彂彅彏弻");
			this.remoteConnectionRadioButton.Size = new System.Drawing.Size(282, 15);
			this.remoteConnectionRadioButton.TabIndex = 1;
			this.remoteConnectionRadioButton.Text = 儻.凓.曓("");
			this.remoteConnectionRadioButton.CheckedChanged += new System.EventHandler(ConnectionTypeCheckedChanged);
			// 
			// authenticationLabel
			// 
			this.authenticationLabel.Location = new System.Drawing.Point(7, 73);
			this.authenticationLabel.Name = 儻.凓.曓("境尒尛尶孟孎孉弗彤彩彍彤弬弾弭弪弡彥彳彽彽彤基彧彭彰彩彥影");
			this.authenticationLabel.Size = new System.Drawing.Size(115, 20);
			this.authenticationLabel.TabIndex = 8;
			this.authenticationLabel.Text = 儻.凓.曓("");
			this.authenticationLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// serverSeparatorLabel
			// 
			this.serverSeparatorLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.serverSeparatorLabel.Location = new System.Drawing.Point(127, 31);
			this.serverSeparatorLabel.Name = 儻.凓.曓("境尒尛尶搾尾尿尯尗尰尲基彦彅彅彳彅彈彧彰彵彸");
			this.serverSeparatorLabel.Size = new System.Drawing.Size(227, 2);
			this.serverSeparatorLabel.TabIndex = 4;
			this.serverSeparatorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// localPictureBox
			// 
			this.localPictureBox.Image = ((System.Drawing.Image)(resources.GetObject(儻.凓.曓("穩穢穞穊穂究穲穭穑穯穡穤穘穢穾穵穻穥穫穵穲穼"))));
			this.localPictureBox.Location = new System.Drawing.Point(17, 38);
			this.localPictureBox.Name = 儻.凓.曓("境尒尛穣穥穩穩穤穢穾穵穻穥穫穵穲穼");
			this.localPictureBox.Size = new System.Drawing.Size(16, 16);
			this.localPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.localPictureBox.TabIndex = 6;
			this.localPictureBox.TabStop = false;
			// 
			// windowsAuthRadioButton
			// 
			this.windowsAuthRadioButton.Checked = true;
			this.windowsAuthRadioButton.Location = new System.Drawing.Point(129, 75);
			this.windowsAuthRadioButton.Name = 儻.凓.曓("境尒尛尶弑彤彯弼彥彭彩彰彮彥弽彧彯彤彈");
			this.windowsAuthRadioButton.Size = new System.Drawing.Size(282, 18);
			this.windowsAuthRadioButton.TabIndex = 4;
			this.windowsAuthRadioButton.TabStop = true;
			this.windowsAuthRadioButton.Text = 儻.凓.曓("");
			this.windowsAuthRadioButton.CheckedChanged += new System.EventHandler(AuthenticationTypeCheckedChanged);
			// 
			// sqlAuthRadioButton
			// 
			this.sqlAuthRadioButton.Location = new System.Drawing.Point(129, 96);
			this.sqlAuthRadioButton.Name = 儻.凓.曓("境尒尛尶斿孹孎孉弗彥彮彥彾彩彑彥彽彽蚂见基彥彮彩彴彨彸彜影彥彴彩彯彲弮录彴彯彲彡弽彲弒彜影彥彴彨彸彜影彥彴彩彯彲弮彜彽弬尴尨尴尮尧");
			this.sqlAuthRadioButton.Size = new System.Drawing.Size(282, 19);
			this.sqlAuthRadioButton.TabIndex = 5;
			this.sqlAuthRadioButton.Text = 儻.凓.曓("");
			this.sqlAuthRadioButton.CheckedChanged += new System.EventHandler(AuthenticationTypeCheckedChanged);
			// 
			// connectButton
			// 
			this.connectButton.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			this.connectButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.connectButton.Image = ((System.Drawing.Image)(resources.GetObject(儻.凓.曓("穩穢穞穊穂究穲穭穑穯穡穤穘穢穾穵穻穥穫穵穲穼"))));
			this.connectButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.connectButton.Location = new System.Drawing.Point(230, 300);
			this.connectButton.Name = 儻.凓.曓("境尒尛尶搾尯尾尦尵尵尪尯尾尰尪孬基彜彈彰彔彤彴彤彯");
			this.connectButton.SecondColor = System.Drawing.Color.DarkGray;
			this.connectButton.Size = new System.Drawing.Size(127, 23);
			this.connectButton.TabIndex = 9;
			this.connectButton.Text = 儻.凓.曓("");
			this.connectButton.Click += new System.EventHandler(ConnectButtonClick);
			// 
			// connectionPanel
			// 
			this.connectionPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.connectionPanel.Controls.Add(this.serverLabel);
			this.connectionPanel.Controls.Add(this.sqlAuthRadioButton);
			this.connectionPanel.Controls.Add(this.userTextBox);
			this.connectionPanel.Controls.Add(this.userLabel);
			this.connectionPanel.Controls.Add(this.passwordTextBox);
			this.connectionPanel.Controls.Add(this.windowsAuthRadioButton);
			this.connectionPanel.Controls.Add(this.authenticationLabel);
			this.connectionPanel.Controls.Add(this.serverSeparatorLabel);
			this.connectionPanel.Controls.Add(this.passwordLabel);
			this.connectionPanel.Controls.Add(this.serverComboBox);
			this.connectionPanel.Controls.Add(this.databaseNameLabel);
			this.connectionPanel.Controls.Add(this.databaseNameSeparatorLabel);
			this.connectionPanel.Controls.Add(this.databaseNameComboBox);
			this.connectionPanel.Location = new System.Drawing.Point(3, 106);
			this.connectionPanel.Name = 儻.凓.曓("境尒尛尶搵尷尦尠尣尷尣尵尰");
			this.connectionPanel.Size = new System.Drawing.Size(571, 177);
			this.connectionPanel.TabIndex = 10;
			// 
			// serverComboBox
			// 
			this.serverComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.serverComboBox.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			this.serverComboBox.Image = null;
			this.serverComboBox.Location = new System.Drawing.Point(127, 5);
			this.serverComboBox.Name = 儻.凓.曓("境尒尛尶彷彿彮彥彧彥彽彭彘彤彥彴彽彥彽");
			this.serverComboBox.SecondColor = System.Drawing.Color.DarkGray;
			this.serverComboBox.Size = new System.Drawing.Size(227, 21);
			this.serverComboBox.TabIndex = 2;
			this.serverComboBox.Text = 儻.凓.曓("");
			this.serverComboBox.Theme = WorkTracer.Windows.Forms.ControlThemes.blue;
			this.serverComboBox.DropDown += new System.EventHandler(ServerComboBoxDropDown);
			// 
			// databaseNameLabel
			// 
			this.databaseNameLabel.Location = new System.Drawing.Point(3, 39);
			this.databaseNameLabel.Name = 儻.凓.曓("境尒尛尶孹孎孉弗彅彪孬弼彥彭彩彰彮彥弿彔彥彽彽");
			this.databaseNameLabel.Size = new System.Drawing.Size(119, 20);
			this.databaseNameLabel.TabIndex = 8;
			this.databaseNameLabel.Text = 儻.凓.曓("");
			this.databaseNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// databaseNameSeparatorLabel
			// 
			this.databaseNameSeparatorLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.databaseNameSeparatorLabel.Location = new System.Drawing.Point(128, 66);
			this.databaseNameSeparatorLabel.Name = 儻.凓.曓("境尒尛尶搾尾尿尯尗尰尲基彦彅彅彳彅彈彧彰彵彸");
			this.databaseNameSeparatorLabel.Size = new System.Drawing.Size(227, 2);
			this.databaseNameSeparatorLabel.TabIndex = 4;
			this.databaseNameSeparatorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// databaseNameComboBox
			// 
			this.databaseNameComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.databaseNameComboBox.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			this.databaseNameComboBox.Image = null;
			this.databaseNameComboBox.Location = new System.Drawing.Point(128, 38);
			this.databaseNameComboBox.Name = 儻.凓.曓("境尒尛尶彈彲彳彥彽彽彋彥影彵基彥彮彩彴彨彸彜影彥彴彩彯彲弮录彴彯彲彡弽彲弑彳彅彅彸弮彲彩彻強");
			this.databaseNameComboBox.SecondColor = System.Drawing.Color.DarkGray;
			this.databaseNameComboBox.Size = new System.Drawing.Size(227, 21);
			this.databaseNameComboBox.TabIndex = 3;
			this.databaseNameComboBox.Text = 儻.凓.曓("");
			this.databaseNameComboBox.Theme = WorkTracer.Windows.Forms.ControlThemes.blue;
			// 
			// createDatabaseButton
			// 
			this.createDatabaseButton.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			this.createDatabaseButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.createDatabaseButton.Image = ((System.Drawing.Image)(resources.GetObject(儻.凓.曓("穩穢穞穊穂究穲穭穑穯穡穤穘穢穾穵穻穥穫穵穲穼"))));
			this.createDatabaseButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.createDatabaseButton.Location = new System.Drawing.Point(13, 300);
			this.createDatabaseButton.Name = 儻.凓.曓("境尒尛尶搾尯尾尦尵尵尪尯尾尰尪弫彜彵嬀蔁蔑湄潁潆");
			this.createDatabaseButton.SecondColor = System.Drawing.Color.DarkGray;
			this.createDatabaseButton.Size = new System.Drawing.Size(120, 23);
			this.createDatabaseButton.TabIndex = 9;
			this.createDatabaseButton.Text = 儻.凓.曓("");
			this.createDatabaseButton.Click += new System.EventHandler(CreateDatabaseButtonClick);
			// 
			// middleSeparatorLabel
			// 
			this.middleSeparatorLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.middleSeparatorLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.middleSeparatorLabel.Location = new System.Drawing.Point(14, 63);
			this.middleSeparatorLabel.Name = 儻.凓.曓("境尒尛尶尧尒尡尧尤尧孹孲孬基彭弒嬀嶄熐煈");
			this.middleSeparatorLabel.Size = new System.Drawing.Size(548, 2);
			this.middleSeparatorLabel.TabIndex = 4;
			this.middleSeparatorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// createSeparatorLabel
			// 
			this.createSeparatorLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.createSeparatorLabel.Location = new System.Drawing.Point(140, 300);
			this.createSeparatorLabel.Name = 儻.凓.曓("境尒尛對尨尤尯尳尧尵");
			this.createSeparatorLabel.Size = new System.Drawing.Size(2, 23);
			this.createSeparatorLabel.TabIndex = 11;
			// 
			// connectSeparatorLabel
			// 
			this.connectSeparatorLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.connectSeparatorLabel.Location = new System.Drawing.Point(364, 300);
			this.connectSeparatorLabel.Name = 儻.凓.曓("境尒尛對尨尤尯尵尤");
			this.connectSeparatorLabel.Size = new System.Drawing.Size(2, 23);
			this.connectSeparatorLabel.TabIndex = 11;
			// 
			// connectProgressPictureBox
			// 
			this.connectProgressPictureBox.Image = ((System.Drawing.Image)(resources.GetObject(儻.凓.曓("穩穢穞穊穂究穲穭穑穯穡穤穘穢穾穵穻穥穫穵穲穼"))));
			this.connectProgressPictureBox.Location = new System.Drawing.Point(374, 304);
			this.connectProgressPictureBox.Name = 儻.凓.曓("境尒尛穣穥穩穩穤穢穾穵穻穥穫穵穲穼");
			this.connectProgressPictureBox.Size = new System.Drawing.Size(16, 16);
			this.connectProgressPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.connectProgressPictureBox.TabIndex = 12;
			this.connectProgressPictureBox.TabStop = false;
			this.connectProgressPictureBox.Visible = false;
			// 
			// createProgressPictureBox
			// 
			this.createProgressPictureBox.Image = ((System.Drawing.Image)(resources.GetObject(儻.凓.曓("穩穢穞穊穂究穲穭穑穯穡穤穘穢穾穵穻穥穫穵穲穼"))));
			this.createProgressPictureBox.Location = new System.Drawing.Point(147, 303);
			this.createProgressPictureBox.Name = 儻.凓.曓("境尒尛穣穥穩穩穤穢穾穵穻穥穫穵穲穼");
			this.createProgressPictureBox.Size = new System.Drawing.Size(16, 16);
			this.createProgressPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.createProgressPictureBox.TabIndex = 12;
			this.createProgressPictureBox.TabStop = false;
			this.createProgressPictureBox.Visible = false;
			// 
			// DatabaseSettingsControl
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.connectProgressPictureBox);
			this.Controls.Add(this.connectionPanel);
			this.Controls.Add(this.connectButton);
			this.Controls.Add(this.localConnectionRadioButton);
			this.Controls.Add(this.panelSeparatorLabel);
			this.Controls.Add(this.bottomSeparatorLabel);
			this.Controls.Add(this.topSeparatorLabel);
			this.Controls.Add(this.remotePictureBox);
			this.Controls.Add(this.remoteConnectionRadioButton);
			this.Controls.Add(this.localPictureBox);
			this.Controls.Add(this.createDatabaseButton);
			this.Controls.Add(this.middleSeparatorLabel);
			this.Controls.Add(this.createSeparatorLabel);
			this.Controls.Add(this.connectSeparatorLabel);
			this.Controls.Add(this.createProgressPictureBox);
			this.ForeColor = System.Drawing.SystemColors.WindowText;
			this.Name = 儻.凓.曓("境尒尛尶搾尷尦尠尣尷尣尵尰");
			this.Size = new System.Drawing.Size(576, 448);
			this.VisibleChanged += new System.EventHandler(HandleVisibleChanged);
			((System.ComponentModel.ISupportInitialize)(this.remotePictureBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.localPictureBox)).EndInit();
			this.connectionPanel.ResumeLayout(false);
			this.connectionPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.connectProgressPictureBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.createProgressPictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		protected void LocalizeControls() 
		{
			凃.掎(this);
		}

		/// <summary>
		/// Reloads the form from the saved settings every time the tab is shown, so edits that were
		/// never saved are discarded.
		/// </summary>
		private void HandleVisibleChanged(object sender,System.EventArgs e) 
		{
			if (Visible && Enabled)
			{
				serverComboBox.Text=Configuration.Settings.DateBaseServer;

				// The saved server is added as an item if it is missing, so it shows in the
				// drop-down list. After this the server list is never empty, so the placeholder
				// fill in ServerComboBoxDropDown is skipped.
				if (!serverComboBox.Items.Contains(Configuration.Settings.DateBaseServer))
				{
					serverComboBox.Items.Add(Configuration.Settings.DateBaseServer);
				}

				databaseNameComboBox.Text=Configuration.Settings.DateBaseName;

				if (!databaseNameComboBox.Items.Contains(Configuration.Settings.DateBaseName))
				{
					databaseNameComboBox.Items.Add(Configuration.Settings.DateBaseName);
				}

				userTextBox.Text=Configuration.Settings.DateBaseUser;
				passwordTextBox.Text=Configuration.Settings.DateBasePassword;
				// Both buttons of each pair are set explicitly, so the state follows the saved
				// flags whatever the designer defaults were.
				sqlAuthRadioButton.Checked=Configuration.Settings.UseDateBaseAuth;
				windowsAuthRadioButton.Checked=!Configuration.Settings.UseDateBaseAuth;
				localConnectionRadioButton.Checked=(Configuration.Settings.UseLocalDateBaseConnection==true);
				remoteConnectionRadioButton.Checked=(Configuration.Settings.UseLocalDateBaseConnection==false);

				// The handlers are applied here as well, because assigning Checked to a value it
				// already has raises no CheckedChanged event.
				connectionPanel.Enabled=remoteConnectionRadioButton.Checked;

				userTextBox.Enabled=sqlAuthRadioButton.Checked;
				passwordTextBox.Enabled=sqlAuthRadioButton.Checked;
			}
		}

		/// <summary>
		/// Remote server settings apply only to a remote connection, so the whole panel follows
		/// that radio button.
		/// </summary>
		private void ConnectionTypeCheckedChanged(object sender,System.EventArgs e) 
		{
			connectionPanel.Enabled=remoteConnectionRadioButton.Checked;
		}

		/// <summary>
		/// A user name and password are needed only for SQL authentication; Windows authentication
		/// leaves both boxes disabled.
		/// </summary>
		private void AuthenticationTypeCheckedChanged(object sender,System.EventArgs e) 
		{
			userTextBox.Enabled=sqlAuthRadioButton.Checked;
			passwordTextBox.Enabled=sqlAuthRadioButton.Checked;
		}

		private void ServerComboBoxDropDown(object sender,System.EventArgs e) 
		{
			// A non-null sender means the combo box's own DropDown event. The null-sender branch
			// queries the network for SQL servers.
			if (sender!=null) 
			{
				// The placeholder list is loaded only when there are no items. The same handler is
				// then registered with WorkTracer.AsyncCallsCache.
				if (serverComboBox.Items.Count <= 0) {
					serverComboBox.BeginUpdate();
					serverComboBox.Items.Clear();
					serverComboBox.Items.AddRange(new string[] {
										   凃.掎(""),
										   "",
										   "",
										   "",
										   "",
										   ""});
					serverComboBox.EndUpdate();

					WorkTracer.AsyncCallsCache.AddWithInvoke(ToString(),new System.EventHandler(ServerComboBoxDropDown));
				}
			} 
			else 
			{
				{
					string[] server_list;
					string error;
					// The server list replaces the items only when the query succeeds and returns
					// at least one name; otherwise a single fallback entry is used.
					if (WorkTracer.Network.BaseNetwork.GetSQLServerList(out server_list,out error) && (server_list.Length > 0))
					{
						// Invoke runs the item update on the thread that owns the combo box.
						Invoke(new Torbetra.Windows.Forms.VoidDelegate(delegate 
						{
							serverComboBox.Items.Clear();
							serverComboBox.Items.AddRange(server_list);
						}
						));
					} 
					else 
					{
						Invoke(new Torbetra.Windows.Forms.VoidDelegate(delegate {
							serverComboBox.Items.Clear();
							serverComboBox.Items.AddRange(new string[] {
																  ""});
						}));
					}
				};
			}
		}

		/// <summary>
		/// Both buttons stay disabled from the click until the background connection attempt
		/// finishes, which blocks overlapping connect or create runs.
		/// </summary>
		private void ConnectButtonClick(object sender,System.EventArgs e) 
		{
			connectButton.Enabled=false;
			createDatabaseButton.Enabled=false;

			// The current database is reported closed before the settings change.
			WorkTracer.Data.WorkTracerDataBaseTools.OnDBClosed();

			Configuration.Settings.UseDateBaseConnection=true;

			Configuration.Settings.UseLocalDateBaseConnection=localConnectionRadioButton.Checked;
			Configuration.Settings.DateBaseServer=serverComboBox.Text;
			Configuration.Settings.DateBaseName=databaseNameComboBox.Text;
			Configuration.Settings.UseDateBaseAuth=sqlAuthRadioButton.Checked;
			Configuration.Settings.DateBaseUser=userTextBox.Text;
			Configuration.Settings.DateBasePassword=passwordTextBox.Text;
			Configuration.Settings.Save();

			// The connection attempt runs on a thread-pool thread so the UI stays responsive. Any
			// control access from there goes through Invoke.
			System.Threading.ThreadPool.UnsafeQueueUserWorkItem(new System.Threading.WaitCallback(delegate (object in_value)
				{
					Configuration.InitializeProcessor();

					try
					{
						WorkTracer.Data.WorkTracerDataBaseTools.OnDBOpening(Configuration.Settings.DateBaseName);

						try 
						{
							// The connection counts as open only if the user table exists. A
							// missing table or an exception is reported through OnDBOpenError.
							if (CyraTia.DataBase.User.CreateInstance().IsTableExist) 
							{
								WorkTracer.Data.WorkTracerDataBaseTools.OnDBOpened(Configuration.Settings.DateBaseName);
							}
							else 
							{
								WorkTracer.Data.WorkTracerDataBaseTools.OnDBOpenError(Configuration.Settings.DateBaseName);
							}
						}
						catch 
						{
							WorkTracer.Data.WorkTracerDataBaseTools.OnDBOpenError(Configuration.Settings.DateBaseName);
						}
					}
					catch 
					{
					}

					// The buttons are re-enabled on the UI thread after either outcome of the open
					// attempt.
					Invoke(new System.Windows.Forms.MethodInvoker(delegate ()
						{
							connectButton.Enabled=true;
							createDatabaseButton.Enabled=true;
						}));
				}),null);
		}

		/// <summary>
		/// Unlike connecting, creation runs on the UI thread. The form is disabled and DoEvents
		/// repaints it so the progress image and wait cursor appear before the long work starts.
		/// </summary>
		private void CreateDatabaseButtonClick(object sender,System.EventArgs e) 
		{
			WorkTracer.Data.WorkTracerDataBaseTools.OnDBClosed();

			Configuration.Settings.UseDateBaseConnection=true;

			Configuration.Settings.UseLocalDateBaseConnection=localConnectionRadioButton.Checked;
			Configuration.Settings.DateBaseServer=serverComboBox.Text;
			Configuration.Settings.DateBaseName=databaseNameComboBox.Text;
			Configuration.Settings.UseDateBaseAuth=sqlAuthRadioButton.Checked;
			Configuration.Settings.DateBaseUser=userTextBox.Text;
			Configuration.Settings.DateBasePassword=passwordTextBox.Text;
			Configuration.Settings.Save();

			Configuration.InitializeProcessor();

			try
			{
				FindForm().Enabled=false;

				Enabled=false;
				Cursor=System.Windows.Forms.Cursors.WaitCursor;

				createProgressPictureBox.Visible=true;

				System.Windows.Forms.Application.DoEvents();

				try
				{
					// The target name is kept in db_name. The setting is temporarily replaced and
					// the processor reinitialized, so the drop and create queries run under a
					// different configured name; afterwards the real name is restored and saved.
					string db_name=Configuration.Settings.DateBaseName;

					Configuration.Settings.DateBaseName=儻.凓.曓("");
					Configuration.InitializeProcessor();

					CyraTia.DataBase.DataBaseQuery query=new CyraTia.DataBase.DataBaseQuery();

					// A failed drop is ignored, so creation still proceeds when no database exists
					// yet.
					try 
					{
						query.DropDataBase(Configuration.Settings.UseLocalDateBaseConnection ? 儻.凓.曓("") : db_name);
					} 
					catch 
					{
					}
					query.CreateDataBase(Configuration.Settings.UseLocalDateBaseConnection ? 儻.凓.曓("") : db_name);

					Configuration.Settings.DateBaseName=db_name;
					Configuration.Settings.Save();
					Configuration.InitializeProcessor();

					// Creates the database objects once the settings point at the newly created
					// database again.
					CyraTia.DataBase.BaseObject.CreateAllObjects();
				}
				catch(System.Exception error) 
				{
					WorkTracer.MessagesStream.Exception(error);
					WorkTracer.MessagesStream.MessageError("创建数据库失败。");

					Torbetra.Windows.Forms.ExceptionsHandler.Exception(this,error);
					// This return still runs the finally block, which restores the UI and calls
					// ConnectButtonClick even after a failed create.
					return;
				}

				CyraTia.DataBase.WorkstationGroup workstation_group=CyraTia.DataBase.WorkstationGroup.CreateInstance();
				workstation_group.Name=凃.掎("");
				workstation_group.Parent=0;

				CyraTia.DataBase.EmployeeGroup employee_group=CyraTia.DataBase.EmployeeGroup.CreateInstance();
				employee_group.Name=凃.掎("");
				employee_group.Parent=0;

				CyraTia.DataBase.SnmpDeviceGroup snmp_device_group=CyraTia.DataBase.SnmpDeviceGroup.CreateInstance();
				snmp_device_group.Name=凃.掎("");
				snmp_device_group.Parent=0;

				CyraTia.DataBase.Workstation workstation=CyraTia.DataBase.Workstation.CreateInstance();
				workstation.DisplayName=System.Environment.MachineName;
				workstation.DnsName=System.Environment.MachineName;
				// The default workstation is the current machine, placed in the new workstation
				// group; all three groups have Parent set to 0.
				workstation_group.Workstations.Add(workstation);

				CyraTia.DataBase.Employee employee=CyraTia.DataBase.Employee.CreateInstance();
				employee.DisplayName=System.Environment.UserName;
				// For example, user "user1" in domain "DOMAIN1" gives "user1@DOMAIN1;".
				employee.AccountsStr=System.Environment.UserName + "@" + System.Environment.UserDomainName + ";";
				employee_group.Employees.Add(employee);

				// A failure while saving the default records is logged but does not stop the
				// update notification that follows.
				try 
				{
					workstation_group.Save();
					employee_group.Save();
					snmp_device_group.Save();
				}
				catch(System.Exception error) 
				{
					WorkTracer.MessagesStream.Exception(error);
				}

				WorkTracer.Data.WorkTracerDataBaseTools.OnDBUpdated();
			}
			finally 
			{
				// Every exception in this cleanup is swallowed, so a missing parent form cannot
				// break out of the finally block.
				try 
				{
					createProgressPictureBox.Visible=false;

					FindForm().Enabled=true;

					Enabled=true;
					Cursor=System.Windows.Forms.Cursors.Default;

					FindForm().Refresh();

					// After creation, the normal connect path reopens the database with the saved
					// settings.
					Invoke(new Torbetra.Windows.Forms.VoidDelegate(delegate 
					{
						ConnectButtonClick(this,System.EventArgs.Empty);
					}));		
				} 
				catch 
				{
				}
			}
		}
	}
}
