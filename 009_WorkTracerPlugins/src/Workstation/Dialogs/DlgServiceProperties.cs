/*
 * Shows one Windows service's properties on a workstation and lets the user start, resume, pause
 * or stop it, or change its start mode and logon account, through WMI. The caller sets
 * WorkstationInfo and then Service, a property list string whose values the Service setter spreads
 * into the controls and button states. Control edits set IsModified, which enables Apply; Apply
 * and OK gather the values into the Change parameter array and pass it, like the four state
 * buttons, to CommandToService. That method connects, sends the command, rereads the service and
 * feeds the result back through Service. Once IsNecessaryReload is set, nothing in the dialog
 * clears it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using WorkTracer;
using WorkTracer.Windows;
using WorkTracer.Windows.WMI;
using WorkTracer.Data;

namespace WorkTracerPlugins.Workstation.Dialogs
{
	/// <summary>
	/// 服务属性对话框
	/// </summary>
	public class DlgServiceProperties: Form
	{
		/// <summary>
		/// Raw property list for the service, read by key through Tools.GetValueFromSprList with an
		/// empty string as the default for a missing key.
		/// </summary>
		private string	strService;
		private IWorkstation	oWorkstationInfo;
		/// <summary>
		/// Backs IsModified and mirrors whether the Apply button is enabled.
		/// </summary>
		private bool	bModified;
		/// <summary>
		/// Backs IsNecessaryReload; it only turns true through IsModified or a direct set.
		/// </summary>
		private bool	bNecessaryReload;
		private WorkTracer.Windows.Forms.TabControl tbcService;
		private WorkTracer.Windows.Forms.TabPageEx tbpBasicService;
		private WorkTracer.Windows.Forms.TabPageEx tbpLogonService;
		private WorkTracer.Windows.Forms.Button btnCancel;
		private WorkTracer.Windows.Forms.Button btnOk;
		private WorkTracer.Windows.Forms.Button btnApply;
		private System.Windows.Forms.PictureBox picService;
		private System.ComponentModel.Container components;

		private System.Windows.Forms.Label lblNameLabel;
		private System.Windows.Forms.TextBox txtServiceName;
		private System.Windows.Forms.Label lblDisplayLabel;
		private System.Windows.Forms.Label lblPropertyLabel;
		private System.Windows.Forms.GroupBox gbBasic;
		private System.Windows.Forms.Label lblStartLabel;
		private WorkTracer.Windows.Forms.ComboBox cmbStartMode;
		private System.Windows.Forms.TextBox txtServiceStatus;
		private System.Windows.Forms.TextBox txtDisplayName;
		private System.Windows.Forms.TextBox txtServiceProperty;
		private WorkTracer.Windows.Forms.Button btnStart;
		private WorkTracer.Windows.Forms.Button btnContinue;
		private WorkTracer.Windows.Forms.Button btnPause;
		private WorkTracer.Windows.Forms.Button btnStop;
		private System.Windows.Forms.TextBox txtExitCode;
		private System.Windows.Forms.Label lblExitCode;
		private System.Windows.Forms.Label lblNG2Label;
		private System.Windows.Forms.GroupBox gbLogon;
		private System.Windows.Forms.TextBox txtAccount;
		private System.Windows.Forms.RadioButton rdoSystemAccount;
		private System.Windows.Forms.RadioButton rdoUserAccount;
		private System.Windows.Forms.TextBox txtPassword;
		
		private System.Windows.Forms.TextBox txtConfirmPassword;
		private System.Windows.Forms.Label lblPasswordLabel;
		private System.Windows.Forms.Label lblConfirmPasswordLabel;
		
		private System.Windows.Forms.Label lblAccountLabel;
		private System.Windows.Forms.CheckBox chkDesktopInteract;
		private System.Windows.Forms.Label lblDescription;
		private System.Windows.Forms.TextBox txtDescription;
		
		/// <summary>
		/// 得到或设置WMI查到的原始属性信息
		/// </summary>
		/// <value>WMI查到的原始属性信息</value>
		public string Service
		{
			// Returns the list last assigned, not the values currently shown in the controls.
			get { return strService; }
			set
			{
				// The field is stored before the null check, so a null assignment clears the list
				// but leaves every control showing the previous service.
				strService = value;
				if (value == null)
					return;
				// Filling the controls below fires their change handlers, which set IsModified and
				// so IsNecessaryReload; the value saved here is restored at the end so loading
				// data alone does not mark the dialog for reload.
				bool	bReload = IsNecessaryReload;
				txtServiceName.Text = Tools.GetValueFromSprList(strService, ServiceEntry.NAME, "");
				txtDisplayName.Text = Tools.GetValueFromSprList(strService, ServiceEntry.DISPLAYNAME, "");
				
				txtDescription.Text = Tools.GetValueFromSprList(strService, ServiceEntry.DESCRIPTION, "");
				txtServiceProperty.Text = Tools.GetValueFromSprList(strService, ServiceEntry.PATHNAME, "");
				
				string strStartMode = Tools.GetValueFromSprList(strService, ServiceEntry.STARTMODE, "");
				string strAccount = Tools.GetValueFromSprList(strService, ServiceEntry.ACCOUNT, "");
				string strServiceType = Tools.GetValueFromSprList(strService, ServiceEntry.SERVICETYPE, "");
				string strAccept = Tools.GetValueFromSprList(strService, ServiceEntry.ACCEPTOPTIONS, "");
				string strAcceptStop = Tools.GetValueFromSprList(strService, ServiceEntry.ACCEPTSTOP, "");
				string strServiceStatus = Tools.GetValueFromSprList(strService, ServiceEntry.STATUS, "");
				txtServiceStatus.Text = strServiceStatus;
				
				this.Text = txtDisplayName.Text + " - " + Locale.GetText("属性");
				
				// Indices match the order auto, manual, disabled set in the constructor; an
				// unmatched start mode leaves the previous selection in place.
				switch (strStartMode)
				{
					case ServiceEntry.START_AUTO:
						cmbStartMode.SelectedIndex = 0;
						break;
					case ServiceEntry.START_MANUAL:
						cmbStartMode.SelectedIndex = 1;
						break;
					case ServiceEntry.START_DISABLED:
						cmbStartMode.SelectedIndex = 2;
						break;
				}
				
				// All four buttons start enabled and the status switch only disables, so an
				// unmatched status string leaves every button enabled.
				btnStart.Enabled = true;
				btnContinue.Enabled = true;
				btnPause.Enabled = true;
				btnStop.Enabled = true;
								
				txtExitCode.Text = "";
				txtExitCode.Enabled = false;
				
				switch (strServiceStatus)
				{
					case ServiceEntry.STOPPED:
						txtExitCode.Enabled = true;
						btnContinue.Enabled = false;
						btnPause.Enabled = false;
						btnStop.Enabled = false;
						break;
						
					case ServiceEntry.START_PENDING:
						btnStart.Enabled = false;
						btnContinue.Enabled = false;
						btnPause.Enabled = false;
						btnStop.Enabled = false;
						break;
						
					case ServiceEntry.STOP_PENDING:
						btnStart.Enabled = false;
						btnContinue.Enabled = false;
						btnPause.Enabled = false;
						btnStop.Enabled = false;
						break;
						
					case ServiceEntry.RUNNING:
						btnStart.Enabled = false;
						btnStop.Enabled = false;
						break;
						
					case ServiceEntry.CONTINUE_PENDING:
						btnStart.Enabled = false;
						btnContinue.Enabled = false;
						btnPause.Enabled = false;
						btnStop.Enabled = false;
						break;
						
					case ServiceEntry.PAUSE_PENDING:
						btnStart.Enabled = false;
						btnContinue.Enabled = false;
						btnPause.Enabled = false;
						btnStop.Enabled = false;
						break;
						
					case ServiceEntry.PAUSED:
						btnStart.Enabled = false;
						btnPause.Enabled = false;
						break;
						
					case ServiceEntry.UNKNOWN:
						btnStart.Enabled = false;
						btnContinue.Enabled = false;
						btnPause.Enabled = false;
						btnStop.Enabled = false;
						break;
				}
				
				// These checks run after the status switch and can only disable further; for
				// example a running service with an accept value of "false" ends with only
				// Continue enabled, and an accept-stop value of "true" then disables Continue too.
				if (strAccept.ToLower() == "false")
				{
					btnPause.Enabled = false;
					btnStop.Enabled = false;
				}
					
				if (strAcceptStop.ToLower() == "true")
				{
					btnContinue.Enabled = false;
				}
								
				// ToLower makes the comparison case-insensitive; any other account, including an
				// empty one, checks the box.
				if (strAccount.ToLower() == "localsystem")
				{
					chkDesktopInteract.Checked = false;
				}
				else
				{
					chkDesktopInteract.Checked = true;
				}
				
				// Checking a radio button fires OnChangeAccount, which sets the enabled state of
				// the account, password and desktop controls; the password boxes are emptied on
				// both branches.
				if (strServiceType == "UnKnown")
				{
					rdoSystemAccount.Checked	= true;
					txtAccount.Text = "";
					txtPassword.Text = "";
					txtConfirmPassword.Text = "";
				}
				else
				{
					rdoUserAccount.Checked	= true;
					txtAccount.Text = strAccount;
					txtPassword.Text = "";
					txtConfirmPassword.Text = "";
				}
				
				// Clears the modified flag raised by the handlers above, which also disables
				// Apply.
				IsModified = false;
				IsNecessaryReload = bReload;
			}
		}

		/// <summary>
		/// 得到或设置服务属性窗口的工作站信息对象
		/// </summary>
		/// <value>工作站信息对象</value>
		public IWorkstation WorkstationInfo
		{
			get { return oWorkstationInfo; }
			set { oWorkstationInfo = value; }
		}
		
		/// <summary>
		/// 得到或设置属性是否被修改
		/// </summary>
		/// <value>属性是否被修改</value>
		public bool IsModified
		{
			get { return bModified; }
			set
			{
				bModified = value;
				// Apply is enabled exactly when the dialog holds unapplied changes or a command
				// has been sent.
				btnApply.Enabled = value;
				// Setting false leaves the reload flag as it was, so a later reset cannot undo a
				// pending reload.
				if (value)
					IsNecessaryReload = true;
			}
		}
		
		/// <summary>
		/// 得到或设置是否需要重新刷新窗口内容(引用WMI时)
		/// </summary>
		/// <value>是否需要重新刷新窗口内容</value>
		public bool IsNecessaryReload
		{
			get { return bNecessaryReload; }
			set { bNecessaryReload = value; }
		}
	
		/// <summary>
		/// 构造函数
		/// </summary>
		public DlgServiceProperties()
		{
			InitializeComponent();
			tbcService.SelectedIndex = 0;
			
			// The designer texts serve as keys for Locale.GetText here, while the other captions
			// use fixed keys.
			btnOk.Text		 = Locale.GetText( btnOk.Text );
			btnCancel.Text	 = Locale.GetText( btnCancel.Text );
			
			tbpBasicService.Text = Locale.GetText("基本");
			lblNameLabel.Text	 = Locale.GetText("服务名：");
			lblDisplayLabel.Text = Locale.GetText("显示名：");
			lblDescription.Text	 = Locale.GetText("描述：");
			lblPropertyLabel.Text = Locale.GetText("属性：");
			lblStartLabel.Text   = Locale.GetText("启动类型：");
			btnStart.Text		 = Locale.GetText("启动");
			btnContinue.Text 	 = Locale.GetText("继续");
			btnPause.Text 		 = Locale.GetText("暂停");
			btnStop.Text		 = Locale.GetText("停止");
			lblExitCode.Text	 = Locale.GetText("退出代码：");
			lblNG2Label.Text	 = Locale.GetText("状态：");
			
			tbpLogonService.Text	= Locale.GetText("登录");
			lblAccountLabel.Text	= Locale.GetText("账户名：");
			chkDesktopInteract.Text	= Locale.GetText("允许服务与桌面交互");
			rdoSystemAccount.Text	= Locale.GetText("本地系统账户");
			rdoUserAccount.Text	= Locale.GetText("此账户");
			lblPasswordLabel.Text	= Locale.GetText("密码：");
			lblConfirmPasswordLabel.Text	= Locale.GetText("确认密码：");
			this.btnApply.Text	= Locale.GetText(this.btnApply.Text);
			
			this.Text				= Locale.GetText("服务属性");
			
			// The designer's items are replaced by localized ones in the same order; Service and
			// OnClickApply both rely on index 0, 1, 2 meaning auto, manual, disabled.
			cmbStartMode.Items.Clear();
			cmbStartMode.Items.AddRange(new object[] {
				Locale.GetText("自动"),
				Locale.GetText("手动"),
				Locale.GetText("禁用")});
		}


		/// <summary>
		/// 清除所有正在使用的资源。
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

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DlgServiceProperties));
			this.tbcService = new WorkTracer.Windows.Forms.TabControl();
			this.tbpBasicService = new WorkTracer.Windows.Forms.TabPageEx();
			this.picService = new System.Windows.Forms.PictureBox();
			this.cmbStartMode = new WorkTracer.Windows.Forms.ComboBox();
			this.gbBasic = new System.Windows.Forms.GroupBox();
			this.txtServiceName = new System.Windows.Forms.TextBox();
			this.lblNameLabel = new System.Windows.Forms.Label();
			this.txtDisplayName = new System.Windows.Forms.TextBox();
			this.lblDisplayLabel = new System.Windows.Forms.Label();
			this.txtDescription = new System.Windows.Forms.TextBox();
			this.lblDescription = new System.Windows.Forms.Label();
			this.txtServiceProperty = new System.Windows.Forms.TextBox();
			this.lblPropertyLabel = new System.Windows.Forms.Label();
			this.lblStartLabel = new System.Windows.Forms.Label();
			this.btnStart = new WorkTracer.Windows.Forms.Button();
			this.btnContinue = new WorkTracer.Windows.Forms.Button();
			this.btnPause = new WorkTracer.Windows.Forms.Button();
			this.btnStop = new WorkTracer.Windows.Forms.Button();
			this.txtExitCode = new System.Windows.Forms.TextBox();
			this.lblExitCode = new System.Windows.Forms.Label();
			this.gbLogon = new System.Windows.Forms.GroupBox();
			this.txtServiceStatus = new System.Windows.Forms.TextBox();
			this.lblNG2Label = new System.Windows.Forms.Label();
			this.tbpLogonService = new WorkTracer.Windows.Forms.TabPageEx();
			this.txtAccount = new System.Windows.Forms.TextBox();
			this.lblAccountLabel = new System.Windows.Forms.Label();
			this.chkDesktopInteract = new System.Windows.Forms.CheckBox();
			this.rdoSystemAccount = new System.Windows.Forms.RadioButton();
			this.rdoUserAccount = new System.Windows.Forms.RadioButton();
			this.lblPasswordLabel = new System.Windows.Forms.Label();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.txtConfirmPassword = new System.Windows.Forms.TextBox();
			this.lblConfirmPasswordLabel = new System.Windows.Forms.Label();
			this.btnCancel = new WorkTracer.Windows.Forms.Button();
			this.btnOk = new WorkTracer.Windows.Forms.Button();
			this.btnApply = new WorkTracer.Windows.Forms.Button();
			this.tbcService.SuspendLayout();
			this.tbpBasicService.SuspendLayout();
			this.tbpLogonService.SuspendLayout();
			this.SuspendLayout();
			// 
			// tbcService
			// 
			this.tbcService.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tbcService.Controls.Add(this.tbpBasicService);
			this.tbcService.Controls.Add(this.tbpLogonService);
			this.tbcService.EnableShowTabText = true;
			this.tbcService.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			this.tbcService.Location = new System.Drawing.Point(8, 4);
			this.tbcService.Name = "tbcService";
			this.tbcService.SecondColor = System.Drawing.Color.DarkGray;
			this.tbcService.SelectedIndex = 0;
			this.tbcService.Size = new System.Drawing.Size(416, 346);
			this.tbcService.TabIndex = 0;
			this.tbcService.Theme = WorkTracer.Windows.Forms.ControlThemes.Glass;
			// 
			// tbpBasicService
			// 
			this.tbpBasicService.Controls.Add(this.picService);
			this.tbpBasicService.Controls.Add(this.cmbStartMode);
			this.tbpBasicService.Controls.Add(this.gbBasic);
			this.tbpBasicService.Controls.Add(this.txtServiceName);
			this.tbpBasicService.Controls.Add(this.lblNameLabel);
			this.tbpBasicService.Controls.Add(this.txtDisplayName);
			this.tbpBasicService.Controls.Add(this.lblDisplayLabel);
			this.tbpBasicService.Controls.Add(this.txtDescription);
			this.tbpBasicService.Controls.Add(this.lblDescription);
			this.tbpBasicService.Controls.Add(this.txtServiceProperty);
			this.tbpBasicService.Controls.Add(this.lblPropertyLabel);
			this.tbpBasicService.Controls.Add(this.lblStartLabel);
			this.tbpBasicService.Controls.Add(this.btnStart);
			this.tbpBasicService.Controls.Add(this.btnContinue);
			this.tbpBasicService.Controls.Add(this.btnPause);
			this.tbpBasicService.Controls.Add(this.btnStop);
			this.tbpBasicService.Controls.Add(this.txtExitCode);
			this.tbpBasicService.Controls.Add(this.lblExitCode);
			this.tbpBasicService.Controls.Add(this.gbLogon);
			this.tbpBasicService.Controls.Add(this.txtServiceStatus);
			this.tbpBasicService.Controls.Add(this.lblNG2Label);
			this.tbpBasicService.Image = ((System.Drawing.Image)(resources.GetObject("tbpBasicService.Image")));
			this.tbpBasicService.Location = new System.Drawing.Point(4, 25);
			this.tbpBasicService.Name = "tbpBasicService";
			this.tbpBasicService.Size = new System.Drawing.Size(408, 317);
			this.tbpBasicService.TabIndex = 0;
			this.tbpBasicService.Text = "";
			// 
			// picService
			// 
			this.picService.Image = ((System.Drawing.Image)(resources.GetObject("picService.Image")));
			this.picService.Location = new System.Drawing.Point(8, 8);
			this.picService.Name = "picService";
			this.picService.Size = new System.Drawing.Size(24, 24);
			this.picService.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.picService.TabIndex = 11;
			this.picService.TabStop = false;
			// 
			// cmbStartMode
			// 
			this.cmbStartMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cmbStartMode.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cmbStartMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbStartMode.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			this.cmbStartMode.Image = null;
			this.cmbStartMode.Items.AddRange(new object[] {
			"自动",
			"手动",
			"禁用"});
			this.cmbStartMode.Location = new System.Drawing.Point(136, 172);
			this.cmbStartMode.Name = "cmbStartMode";
			this.cmbStartMode.SecondColor = System.Drawing.Color.DarkGray;
			this.cmbStartMode.Size = new System.Drawing.Size(256, 21);
			this.cmbStartMode.TabIndex = 5;
			this.cmbStartMode.Theme = WorkTracer.Windows.Forms.ControlThemes.Glass;
			this.cmbStartMode.SelectionChangeCommitted += new System.EventHandler(this.OnChangeStartMode);
			// 
			// gbBasic
			// 
			this.gbBasic.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.gbBasic.Location = new System.Drawing.Point(8, 226);
			this.gbBasic.Name = "gbBasic";
			this.gbBasic.Size = new System.Drawing.Size(388, 4);
			this.gbBasic.TabIndex = 3;
			this.gbBasic.TabStop = false;
			// 
			// txtServiceName
			// 
			this.txtServiceName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtServiceName.Location = new System.Drawing.Point(136, 16);
			this.txtServiceName.Name = "txtServiceName";
			this.txtServiceName.ReadOnly = true;
			this.txtServiceName.Size = new System.Drawing.Size(256, 20);
			this.txtServiceName.TabIndex = 1;
			this.txtServiceName.Text = "";
			// 
			// lblNameLabel
			// 
			this.lblNameLabel.Location = new System.Drawing.Point(48, 16);
			this.lblNameLabel.Name = "lblNameLabel";
			this.lblNameLabel.Size = new System.Drawing.Size(84, 20);
			this.lblNameLabel.TabIndex = 0;
			this.lblNameLabel.Text = "服务名：";
			this.lblNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtDisplayName
			// 
			this.txtDisplayName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtDisplayName.Location = new System.Drawing.Point(136, 44);
			this.txtDisplayName.Name = "txtDisplayName";
			this.txtDisplayName.ReadOnly = true;
			this.txtDisplayName.Size = new System.Drawing.Size(256, 20);
			this.txtDisplayName.TabIndex = 2;
			this.txtDisplayName.Text = "";
			// 
			// lblDisplayLabel
			// 
			this.lblDisplayLabel.Location = new System.Drawing.Point(8, 44);
			this.lblDisplayLabel.Name = "lblDisplayLabel";
			this.lblDisplayLabel.Size = new System.Drawing.Size(124, 20);
			this.lblDisplayLabel.TabIndex = 0;
			this.lblDisplayLabel.Text = "显示名：";
			this.lblDisplayLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtDescription
			// 
			this.txtDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtDescription.Location = new System.Drawing.Point(136, 72);
			this.txtDescription.Multiline = true;
			this.txtDescription.Name = "txtDescription";
			this.txtDescription.ReadOnly = true;
			this.txtDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtDescription.Size = new System.Drawing.Size(256, 60);
			this.txtDescription.TabIndex = 3;
			this.txtDescription.Text = "";
			// 
			// lblDescription
			// 
			this.lblDescription.Location = new System.Drawing.Point(8, 72);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new System.Drawing.Size(124, 20);
			this.lblDescription.TabIndex = 0;
			this.lblDescription.Text = "描述：";
			this.lblDescription.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtServiceProperty
			// 
			this.txtServiceProperty.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtServiceProperty.Location = new System.Drawing.Point(16, 144);
			this.txtServiceProperty.Name = "txtServiceProperty";
			this.txtServiceProperty.ReadOnly = true;
			this.txtServiceProperty.Size = new System.Drawing.Size(376, 20);
			this.txtServiceProperty.TabIndex = 4;
			this.txtServiceProperty.Text = "";
			// 
			// lblPropertyLabel
			// 
			this.lblPropertyLabel.Location = new System.Drawing.Point(16, 124);
			this.lblPropertyLabel.Name = "lblPropertyLabel";
			this.lblPropertyLabel.Size = new System.Drawing.Size(132, 16);
			this.lblPropertyLabel.TabIndex = 0;
			this.lblPropertyLabel.Text = "属性：";
			this.lblPropertyLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblStartLabel
			// 
			this.lblStartLabel.Location = new System.Drawing.Point(8, 172);
			this.lblStartLabel.Name = "lblStartLabel";
			this.lblStartLabel.Size = new System.Drawing.Size(124, 20);
			this.lblStartLabel.TabIndex = 0;
			this.lblStartLabel.Text = "启动类型：";
			this.lblStartLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// btnStart
			// 
			this.btnStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnStart.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			this.btnStart.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnStart.Image = ((System.Drawing.Image)(resources.GetObject("btnStart.Image")));
			this.btnStart.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnStart.Location = new System.Drawing.Point(12, 238);
			this.btnStart.Name = "btnStart";
			this.btnStart.SecondColor = System.Drawing.Color.DarkGray;
			this.btnStart.Size = new System.Drawing.Size(92, 23);
			this.btnStart.TabIndex = 6;
			this.btnStart.Text = "启动";
			this.btnStart.Click += new System.EventHandler(this.OnClickStart);
			// 
			// btnContinue
			// 
			this.btnContinue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnContinue.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			this.btnContinue.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnContinue.Image = ((System.Drawing.Image)(resources.GetObject("btnContinue.Image")));
			this.btnContinue.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnContinue.Location = new System.Drawing.Point(108, 238);
			this.btnContinue.Name = "btnContinue";
			this.btnContinue.SecondColor = System.Drawing.Color.DarkGray;
			this.btnContinue.Size = new System.Drawing.Size(92, 23);
			this.btnContinue.TabIndex = 7;
			this.btnContinue.Text = "继续";
			this.btnContinue.Click += new System.EventHandler(this.OnClickContinue);
			// 
			// btnPause
			// 
			this.btnPause.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnPause.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			this.btnPause.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnPause.Image = ((System.Drawing.Image)(resources.GetObject("btnPause.Image")));
			this.btnPause.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnPause.Location = new System.Drawing.Point(204, 238);
			this.btnPause.Name = "btnPause";
			this.btnPause.SecondColor = System.Drawing.Color.DarkGray;
			this.btnPause.Size = new System.Drawing.Size(92, 23);
			this.btnPause.TabIndex = 8;
			this.btnPause.Text = "暂停";
			this.btnPause.Click += new System.EventHandler(this.OnClickPause);
			// 
			// btnStop
			// 
			this.btnStop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnStop.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			this.btnStop.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnStop.Image = ((System.Drawing.Image)(resources.GetObject("btnStop.Image")));
			this.btnStop.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnStop.Location = new System.Drawing.Point(300, 238);
			this.btnStop.Name = "btnStop";
			this.btnStop.SecondColor = System.Drawing.Color.DarkGray;
			this.btnStop.Size = new System.Drawing.Size(92, 23);
			this.btnStop.TabIndex = 9;
			this.btnStop.Text = "停止";
			this.btnStop.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnStop.Click += new System.EventHandler(this.OnClickStop);
			// 
			// txtExitCode
			// 
			this.txtExitCode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.txtExitCode.Location = new System.Drawing.Point(136, 282);
			this.txtExitCode.Name = "txtExitCode";
			this.txtExitCode.Size = new System.Drawing.Size(256, 20);
			this.txtExitCode.TabIndex = 10;
			this.txtExitCode.Text = "";
			// 
			// lblExitCode
			// 
			this.lblExitCode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblExitCode.Location = new System.Drawing.Point(8, 282);
			this.lblExitCode.Name = "lblExitCode";
			this.lblExitCode.Size = new System.Drawing.Size(124, 20);
			this.lblExitCode.TabIndex = 0;
			this.lblExitCode.Text = "退出代码：";
			this.lblExitCode.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// gbLogon
			// 
			this.gbLogon.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.gbLogon.Location = new System.Drawing.Point(8, 268);
			this.gbLogon.Name = "gbLogon";
			this.gbLogon.Size = new System.Drawing.Size(388, 4);
			this.gbLogon.TabIndex = 3;
			this.gbLogon.TabStop = false;
			// 
			// txtServiceStatus
			// 
			this.txtServiceStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtServiceStatus.Location = new System.Drawing.Point(136, 200);
			this.txtServiceStatus.Name = "txtServiceStatus";
			this.txtServiceStatus.ReadOnly = true;
			this.txtServiceStatus.Size = new System.Drawing.Size(256, 20);
			this.txtServiceStatus.TabIndex = 1;
			this.txtServiceStatus.Text = "";
			// 
			// lblNG2Label
			// 
			this.lblNG2Label.Location = new System.Drawing.Point(48, 200);
			this.lblNG2Label.Name = "lblNG2Label";
			this.lblNG2Label.Size = new System.Drawing.Size(84, 20);
			this.lblNG2Label.TabIndex = 0;
			this.lblNG2Label.Text = "状态：";
			this.lblNG2Label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// tbpLogonService
			// 
			this.tbpLogonService.Controls.Add(this.txtAccount);
			this.tbpLogonService.Controls.Add(this.lblAccountLabel);
			this.tbpLogonService.Controls.Add(this.chkDesktopInteract);
			this.tbpLogonService.Controls.Add(this.rdoSystemAccount);
			this.tbpLogonService.Controls.Add(this.rdoUserAccount);
			this.tbpLogonService.Controls.Add(this.lblPasswordLabel);
			this.tbpLogonService.Controls.Add(this.txtPassword);
			this.tbpLogonService.Controls.Add(this.txtConfirmPassword);
			this.tbpLogonService.Controls.Add(this.lblConfirmPasswordLabel);
			this.tbpLogonService.Image = ((System.Drawing.Image)(resources.GetObject("tbpLogonService.Image")));
			this.tbpLogonService.Location = new System.Drawing.Point(4, 25);
			this.tbpLogonService.Name = "tbpLogonService";
			this.tbpLogonService.Size = new System.Drawing.Size(192, 71);
			this.tbpLogonService.TabIndex = 1;
			this.tbpLogonService.Text = "";
			// 
			// txtAccount
			// 
			this.txtAccount.Enabled = false;
			this.txtAccount.Location = new System.Drawing.Point(124, 80);
			this.txtAccount.MaxLength = 256;
			this.txtAccount.Name = "txtAccount";
			this.txtAccount.Size = new System.Drawing.Size(208, 20);
			this.txtAccount.TabIndex = 4;
			this.txtAccount.Text = "";
			this.txtAccount.TextChanged += new System.EventHandler(this.OnChangeAccountName);
			// 
			// lblAccountLabel
			// 
			this.lblAccountLabel.Location = new System.Drawing.Point(12, 80);
			this.lblAccountLabel.Name = "lblAccountLabel";
			this.lblAccountLabel.Size = new System.Drawing.Size(108, 20);
			this.lblAccountLabel.TabIndex = 2;
			this.lblAccountLabel.Text = "账户名：";
			this.lblAccountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// chkDesktopInteract
			// 
			this.chkDesktopInteract.Location = new System.Drawing.Point(40, 36);
			this.chkDesktopInteract.Name = "chkDesktopInteract";
			this.chkDesktopInteract.Size = new System.Drawing.Size(288, 16);
			this.chkDesktopInteract.TabIndex = 1;
			this.chkDesktopInteract.Text = "允许服务与桌面交互";
			this.chkDesktopInteract.CheckedChanged += new System.EventHandler(this.OnChangeDesktopInteract);
			// 
			// rdoSystemAccount
			// 
			this.rdoSystemAccount.Checked = true;
			this.rdoSystemAccount.Location = new System.Drawing.Point(16, 12);
			this.rdoSystemAccount.Name = "rdoSystemAccount";
			this.rdoSystemAccount.Size = new System.Drawing.Size(320, 20);
			this.rdoSystemAccount.TabIndex = 0;
			this.rdoSystemAccount.TabStop = true;
			this.rdoSystemAccount.Text = "本地系统账户";
			this.rdoSystemAccount.CheckedChanged += new System.EventHandler(this.OnChangeAccount);
			// 
			// rdoUserAccount
			// 
			this.rdoUserAccount.Location = new System.Drawing.Point(16, 52);
			this.rdoUserAccount.Name = "rdoUserAccount";
			this.rdoUserAccount.Size = new System.Drawing.Size(320, 24);
			this.rdoUserAccount.TabIndex = 3;
			this.rdoUserAccount.Text = "此账户";
			this.rdoUserAccount.CheckedChanged += new System.EventHandler(this.OnChangeAccount);
			// 
			// lblPasswordLabel
			// 
			this.lblPasswordLabel.Location = new System.Drawing.Point(12, 104);
			this.lblPasswordLabel.Name = "lblPasswordLabel";
			this.lblPasswordLabel.Size = new System.Drawing.Size(108, 20);
			this.lblPasswordLabel.TabIndex = 2;
			this.lblPasswordLabel.Text = "密码：";
			this.lblPasswordLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtPassword
			// 
			this.txtPassword.Enabled = false;
			this.txtPassword.Location = new System.Drawing.Point(124, 104);
			this.txtPassword.MaxLength = 256;
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(208, 20);
			this.txtPassword.TabIndex = 5;
			this.txtPassword.Text = "";
			this.txtPassword.TextChanged += new System.EventHandler(this.OnChangePassword);
			// 
			// txtConfirmPassword
			// 
			this.txtConfirmPassword.Enabled = false;
			this.txtConfirmPassword.Location = new System.Drawing.Point(124, 128);
			this.txtConfirmPassword.MaxLength = 256;
			this.txtConfirmPassword.Name = "txtConfirmPassword";
			this.txtConfirmPassword.PasswordChar = '*';
			this.txtConfirmPassword.Size = new System.Drawing.Size(208, 20);
			this.txtConfirmPassword.TabIndex = 6;
			this.txtConfirmPassword.Text = "";
			// 
			// lblConfirmPasswordLabel
			// 
			this.lblConfirmPasswordLabel.Location = new System.Drawing.Point(12, 128);
			this.lblConfirmPasswordLabel.Name = "lblConfirmPasswordLabel";
			this.lblConfirmPasswordLabel.Size = new System.Drawing.Size(108, 20);
			this.lblConfirmPasswordLabel.TabIndex = 2;
			this.lblConfirmPasswordLabel.Text = "确认密码：";
			this.lblConfirmPasswordLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnCancel.Location = new System.Drawing.Point(272, 354);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.SecondColor = System.Drawing.Color.DarkGray;
			this.btnCancel.TabIndex = 12;
			this.btnCancel.Text = "取消";
			// 
			// btnOk
			// 
			this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnOk.Location = new System.Drawing.Point(192, 354);
			this.btnOk.Name = "btnOk";
			this.btnOk.SecondColor = System.Drawing.Color.DarkGray;
			this.btnOk.TabIndex = 11;
			this.btnOk.Text = "确定";
			this.btnOk.Click += new System.EventHandler(this.OnClickOk);
			// 
			// btnApply
			// 
			this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnApply.Enabled = false;
			this.btnApply.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			this.btnApply.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnApply.Location = new System.Drawing.Point(352, 354);
			this.btnApply.Name = "btnApply";
			this.btnApply.SecondColor = System.Drawing.Color.DarkGray;
			this.btnApply.Size = new System.Drawing.Size(72, 23);
			this.btnApply.TabIndex = 13;
			this.btnApply.Text = "应用(&A)";
			this.btnApply.Click += new System.EventHandler(this.OnClickApply);
			// 
			// DlgServiceProperties
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(432, 383);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.tbcService);
			this.Controls.Add(this.btnApply);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgServiceProperties";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "服务属性";
			this.tbcService.ResumeLayout(false);
			this.tbpBasicService.ResumeLayout(false);
			this.tbpLogonService.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion 

		/// <summary>
		/// 应用按钮事件的句柄
		/// </summary>
		/// <param name="sender">事件源</param>
		/// <param name="args">事件参数</param>
		private void OnClickApply(object sender, EventArgs args)
		{
			// Nothing is sent when there are no changes; resetting the flag only keeps Apply
			// disabled.
			if (!IsModified)
			{
				IsModified = false;
				return;
			}

			// CommandToService sets IsModified again, and a successful reread through Service
			// clears it, so Apply stays enabled only if the command or the reread fails.
			IsModified = false;
			
			string strName = Tools.GetValueFromSprList(strService, ServiceEntry.NAME, "");
			string strDisplayName = Tools.GetValueFromSprList(strService, ServiceEntry.DISPLAYNAME, "");
			// Default flag value kept when the service type string matches no case below.
			uint uSpils = 0x10;
			uint uErrorControl = 1;
			string strStartMode = Tools.GetValueFromSprList(strService, ServiceEntry.STARTMODE, "");
			bool InteractWithDesktop = chkDesktopInteract.Checked;
			string strAccountName = Tools.GetValueFromSprList(strService, ServiceEntry.ACCOUNT, "");
			string	strPassword = "";
			string strLoadOrderGroup = null;
			string strLoadOrderGroupDependencies = null;
			string strServiceDependencies = null;
			
			/// 获取服务类型
			string strType = Tools.GetValueFromSprList(strService, ServiceEntry.SERVICETYPE, "");
			// Maps the type string to a single flag; for example a shared-process service gives
			// 0x20 and an interactive process 0x100.
			switch (strType)
			{
				case ServiceEntry.KERNELDRIVER:
					uSpils = 0x1;
					break;
				case ServiceEntry.FILESYSTEMDRIVER:
					uSpils = 0x2;
					break;
				case ServiceEntry.ADAPTER:
					uSpils = 0x4;
					break;
				case ServiceEntry.RECOGNIZERDRIVER:
					uSpils = 0x8;
					break;
				case ServiceEntry.OWNPROCESS:
					uSpils = 0x10;
					break;
				case ServiceEntry.SHAREPROCESS:
					uSpils = 0x20;
					break;
				case ServiceEntry.INTERACTIVEPROCESS:
					uSpils = 0x100;
					break;
			}
			
			// With a user account, desktop interaction is forced off and the account and password
			// come from the text boxes; with the system account both are sent as empty strings.
			if (rdoUserAccount.Checked)
			{
				InteractWithDesktop		= false;
				strAccountName = txtAccount.Text;
				strPassword	= txtPassword.Text;
			}
			else
			{
				strAccountName = "";
				strPassword	= "";
			}
			
			// A SelectedIndex of -1 keeps the start mode read from the service list.
			switch (cmbStartMode.SelectedIndex)
			{
				case 0:		// 自动
					strStartMode = ServiceEntry.START_AUTO;
					break;
				case 1:		// 手动
					strStartMode = ServiceEntry.START_MANUAL;
					break;
				case 2:		// 禁用
					strStartMode = ServiceEntry.START_DISABLED;
					break;
			}
			
			// Eleven values in the fixed positional order the Change command expects; the second
			// slot is null, and the three load-order and dependency entries are sent as null.
			object[]	aPara = {strDisplayName, null, uSpils, uErrorControl, strStartMode, 
								InteractWithDesktop, strAccountName, strPassword, strLoadOrderGroup, 
								strLoadOrderGroupDependencies, strServiceDependencies};
			CommandToService(WMIService.ServiceCommands.Change, aPara);
		}
		
		/// <summary>
		/// 确定按钮事件的句柄
		/// </summary>
		/// <param name="sender">事件源</param>
		/// <param name="args">事件参数</param>
		private void OnClickOk(object sender, EventArgs args)
		{
			// Applies first, which sends nothing if unmodified, then closes with OK even if the
			// change failed.
			OnClickApply(sender, args);
			DialogResult = DialogResult.OK;
			Close();
		}
		
		/// <summary>
		/// Both radio buttons share this handler, so one switch fires it twice, once for each
		/// button whose checked state changed.
		/// </summary>
		private void OnChangeAccount(object sender, EventArgs args)
		{
			IsModified = true;
			if (rdoSystemAccount.Checked)
			{
				chkDesktopInteract.Enabled = true;
				txtAccount.Enabled = false;
				txtPassword.Enabled = false;
				txtConfirmPassword.Enabled = false;
			}
			
			if (rdoUserAccount.Checked)
			{
				chkDesktopInteract.Enabled = false;
				txtAccount.Enabled = true;
				txtPassword.Enabled = true;
				txtConfirmPassword.Enabled = true;
			}
		}

		/// <summary>
		/// The four state buttons send their command with no parameters.
		/// </summary>
		private void OnClickStart(object sender, EventArgs args)
		{
			CommandToService(WMIService.ServiceCommands.StartService);
		}
		
		private void OnClickContinue(object sender, EventArgs args)
		{
			CommandToService(WMIService.ServiceCommands.ResumeService);
		}
		
		private void OnClickPause(object sender, EventArgs args)
		{
			CommandToService(WMIService.ServiceCommands.PauseService);
		}
		
		private void OnClickStop(object sender, EventArgs args)
		{
			CommandToService(WMIService.ServiceCommands.StopService);
		}

		private void OnChangeAccountName(object sender, EventArgs args)
		{
			IsModified = true;
		}

		private void OnChangePassword(object sender, EventArgs args)
		{
			IsModified = true;
		}

		private void OnChangeStartMode(object sender, EventArgs args)
		{
			IsModified = true;
		}

		private void OnChangeDesktopInteract(object sender, EventArgs args)
		{
			IsModified = true;
		}
		
		/// <summary>
		/// 发送控制服务信号
		/// </summary>
		/// <param name="nCommand">服务控制命令</param>
		private void CommandToService(WMIService.ServiceCommands nCommand)
		{
			// A null parameter array is passed on for commands that take no arguments.
			CommandToService(nCommand, null);
		}
		
		/// <summary>
		/// 发送控制服务信号
		/// </summary>
		/// <param name="nCommand">服务控制命令</param>
		/// <param name="aPara">发送控制信令的参数</param>
		private void CommandToService(WMIService.ServiceCommands nCommand, object[] aPara)
		{
			// Marks the dialog modified before connecting, so IsNecessaryReload is set even if
			// connecting or the command fails.
			IsModified = true;

			/// 尝试连接到WMI
			string strError = null;
			// A new WMI connection is made for each command, using the workstation's DNS name; a
			// null scope means it failed and the error text is shown.
			ManagementScopeEx managementScope = WMICommon.ConnectToWMI(this, WorkstationInfo.DnsName, out strError);
			if (managementScope == null)
			{
				MessagesStream.ShowMessageError(this, strError, Locale.GetText("服务") + @" " + WorkstationInfo.DnsName, false);
				return;
			}
			// The service is addressed by the name shown in the read-only text box, which the
			// Service setter filled.
			WMIService.CommandToService(managementScope, txtServiceName.Text, nCommand, aPara, out strError);
			
			// A non-null error stops before the reread, leaving the controls unchanged and Apply
			// enabled.
			if (strError != null)
			{
				/// 提示错误信息
				MessagesStream.ShowMessageError(this, strError, Locale.GetText("服务") + @" " + WorkstationInfo.DnsName, false);
				return;
			}
			
			/// 需要等一等
			System.Threading.Thread.Sleep(100);

			/// WMI返回的结果集
			string strService = null;
			// The local strService hides the field; the reread runs 100 ms after the command, so a
			// service still changing state may report a pending status.
			WMIService.GetServiceProperty(managementScope, txtServiceName.Text, out strService, out strError);
			// When the reread returns nothing, the old values stay and IsModified remains true.
			if (strService != null)
			{
				// Refreshes every control and button through the Service setter, which also clears
				// IsModified while keeping the reload flag set.
				Service = strService;
			}
		}
	}
}
