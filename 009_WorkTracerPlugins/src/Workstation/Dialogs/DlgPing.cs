using System;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using WorkTracer.Windows.Forms;
using RenneVan;

namespace WorkTracerPlugins.Workstation.Dialogs
{
	public partial class DlgPing : System.Windows.Forms.Form
	{
		private const uint PING_OPTION_ECHO				= 8;
		private const uint PING_OPTION_DONT_FRAGMENT	= 2;
		private const uint PING_OPTION_RESOLVE_ADDRESS	= 32;

		private string _HostName;
		private PingClass m_PingClass;    
		private RenneVan._IPingEvents_PingInfoEnumFuncEventHandler m_PingInfoEnumFuncHandler;
		private bool m_PingInProgress;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.TextBox txt_HostName;
		public  WorkTracer.Windows.Forms.Button bt_Close;
		private WorkTracer.Windows.Forms.Label label1;
		private WorkTracer.Windows.Forms.Button bt_Go;
		private WorkTracer.Windows.Forms.Panel panel1;
		private WorkTracer.Windows.Forms.RichTextBoxEx txt_Output;
		private WorkTracer.Windows.Forms.Label panel2;
		
		private System.Windows.Forms.GroupBox grp_Options;
		private System.Windows.Forms.NumericUpDown num_Timeout;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.CheckBox chk_DontFragment;
		private System.Windows.Forms.NumericUpDown num_TTL;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.NumericUpDown num_BufferSize;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.CheckBox chk_ResolveAddress;
		private System.Windows.Forms.NumericUpDown num_Retry;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.NumericUpDown num_RepeatTime;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.NumericUpDown num_RepeatCount;
		private WorkTracer.Windows.Forms.Button bt_Default;
		private WorkTracer.Windows.Forms.Button bt_Settings;
		
		public string HostName
		{
			get	{return _HostName;}
			set	{_HostName = value;}
		}
		
		public bool SettingsVisible
		{
			get	{return grp_Options.Visible;}
			set
			{
				if (value)
				{
					grp_Options.Show();
					panel2.Height					= 157;
					bt_Settings.Image				= global::l.冼.徘(global::儺.冾.循("䕮"));
				}
				else
				{
					grp_Options.Hide();
					panel2.Height					= 32;
					bt_Settings.Image				= global::l.冼.徘(global::儺.冾.循("䕒"));
				}
			}
		}

		public DlgPing()
		{
			InitializeComponent();
			CustomInitialize();
		}

		private void DlgPing_Load(object sender, System.EventArgs e)
		{
			this.txt_HostName.Text = this.HostName;
			if(this.HostName != null)
				this.bt_Go_Click(this,System.EventArgs.Empty);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		
			#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.bt_Close					= new WorkTracer.Windows.Forms.Button();
			this.label1						= new WorkTracer.Windows.Forms.Label();
			this.panel2						= new WorkTracer.Windows.Forms.Label();
			this.txt_HostName				= new System.Windows.Forms.TextBox();
			this.bt_Go						= new WorkTracer.Windows.Forms.Button();
			this.txt_Output					= new WorkTracer.Windows.Forms.RichTextBoxEx();
			this.panel1						= new WorkTracer.Windows.Forms.Panel();
			this.grp_Options				= new System.Windows.Forms.GroupBox();
			this.num_Timeout				= new System.Windows.Forms.NumericUpDown();
			this.label4						= new System.Windows.Forms.Label();
			this.chk_DontFragment			= new System.Windows.Forms.CheckBox();
			this.num_TTL					= new System.Windows.Forms.NumericUpDown();
			this.label3						= new System.Windows.Forms.Label();
			this.num_BufferSize				= new System.Windows.Forms.NumericUpDown();
			this.label2						= new System.Windows.Forms.Label();
			this.chk_ResolveAddress			= new System.Windows.Forms.CheckBox();
			this.num_Retry					= new System.Windows.Forms.NumericUpDown();
			this.label9						= new System.Windows.Forms.Label();
			this.label8						= new System.Windows.Forms.Label();
			this.num_RepeatTime				= new System.Windows.Forms.NumericUpDown();
			this.label7						= new System.Windows.Forms.Label();
			this.num_RepeatCount			= new System.Windows.Forms.NumericUpDown();
			this.bt_Default					= new WorkTracer.Windows.Forms.Button();
			this.bt_Settings				= new WorkTracer.Windows.Forms.Button();
			this.panel1.SuspendLayout();
			this.grp_Options.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.num_Timeout)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.num_TTL)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.num_BufferSize)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.num_Retry)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.num_RepeatTime)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.num_RepeatCount)).BeginInit();
			this.SuspendLayout();
			// 
			// bt_Close
			// 
			this.bt_Close.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.bt_Close.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bt_Close.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.bt_Close.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.bt_Close.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.bt_Close.Location = new System.Drawing.Point(554, 353);
			this.bt_Close.Name = global::儺.冾.循("䐺");
			this.bt_Close.SecondColor = System.Drawing.Color.DarkGray;
			this.bt_Close.Size = new System.Drawing.Size(86, 21);
			this.bt_Close.TabIndex = 2;
			this.bt_Close.Text = global::儺.冾.循("䐎");
			this.bt_Close.Click += new System.EventHandler(this.bt_Close_Click);
			// 
			// label1
			// 
			this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label1.Dock = System.Windows.Forms.DockStyle.Top;
			this.label1.FirstColor = System.Drawing.Color.White;
			this.label1.Image = null;
			this.label1.Location = new System.Drawing.Point(0, 0);
			this.label1.Name = global::儺.冾.循("䐸");
			this.label1.SecondColor = System.Drawing.Color.LightGray;
			this.label1.Size = new System.Drawing.Size(644, 25);
			this.label1.TabIndex = 4;
			this.label1.TabStop = false;
			this.label1.Text = global::儺.冾.循("䐢");
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.label1.Theme = WorkTracer.Windows.Forms.ControlThemes.Professional;
			// 
			// panel2
			// 
			this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel2.FirstColor = System.Drawing.Color.White;
			this.panel2.Image = null;
			this.panel2.Location = new System.Drawing.Point(0, 221);
			this.panel2.Name = global::儺.冾.循("䐪");
			this.panel2.SecondColor = System.Drawing.Color.LightGray;
			this.panel2.Size = new System.Drawing.Size(644, 157);
			this.panel2.TabIndex = 4;
			this.panel2.TabStop = false;
			this.panel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.panel2.Theme = WorkTracer.Windows.Forms.ControlThemes.Professional;
			// 
			// txt_HostName
			// 
			this.txt_HostName.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.txt_HostName.Location = new System.Drawing.Point(8, 354);
			this.txt_HostName.Name = global::儺.冾.循("䐍");
			this.txt_HostName.Size = new System.Drawing.Size(150, 20);
			this.txt_HostName.TabIndex = 0;
			this.txt_HostName.Text = "";
			// 
			// bt_Go
			// 
			this.bt_Go.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.bt_Go.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.bt_Go.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.bt_Go.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.bt_Go.Location = new System.Drawing.Point(164, 353);
			this.bt_Go.Name = global::儺.冾.循("䐚");
			this.bt_Go.SecondColor = System.Drawing.Color.DarkGray;
			this.bt_Go.Size = new System.Drawing.Size(86, 21);
			this.bt_Go.TabIndex = 1;
			this.bt_Go.Text = global::儺.冾.循("䐌");
			this.bt_Go.Click += new System.EventHandler(this.bt_Go_Click);
			// 
			// txt_Output
			// 
			this.txt_Output.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			this.txt_Output.BackColor = System.Drawing.SystemColors.Window;
			this.txt_Output.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txt_Output.Location = new System.Drawing.Point(3, 3);
			this.txt_Output.MaxLength = 3000;
			this.txt_Output.Name = global::儺.冾.循("䐫");
			this.txt_Output.ReadOnly = true;
			this.txt_Output.Size = new System.Drawing.Size(639, 192);
			this.txt_Output.TabIndex = 3;
			this.txt_Output.Text = "";
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.White;
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel1.Controls.Add(this.txt_Output);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.FirstColor = System.Drawing.Color.White;
			this.panel1.Location = new System.Drawing.Point(0, 25);
			this.panel1.Name = global::儺.冾.循("仼");
			this.panel1.SecondColor = System.Drawing.Color.LightGray;
			this.panel1.Size = new System.Drawing.Size(644, 196);
			this.panel1.TabIndex = 8;
			this.panel1.Theme = WorkTracer.Windows.Forms.ControlThemes.Professional;
			// 
			// grp_Options
			// 
			this.grp_Options.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
			this.grp_Options.Controls.Add(this.num_Timeout);
			this.grp_Options.Controls.Add(this.label4);
			this.grp_Options.Controls.Add(this.chk_DontFragment);
			this.grp_Options.Controls.Add(this.num_TTL);
			this.grp_Options.Controls.Add(this.label3);
			this.grp_Options.Controls.Add(this.num_BufferSize);
			this.grp_Options.Controls.Add(this.label2);
			this.grp_Options.Controls.Add(this.chk_ResolveAddress);
			this.grp_Options.Controls.Add(this.num_Retry);
			this.grp_Options.Controls.Add(this.label9);
			this.grp_Options.Controls.Add(this.label8);
			this.grp_Options.Controls.Add(this.num_RepeatTime);
			this.grp_Options.Controls.Add(this.label7);
			this.grp_Options.Controls.Add(this.num_RepeatCount);
			this.grp_Options.Controls.Add(this.bt_Default);
			this.grp_Options.Location = new System.Drawing.Point(4, 224);
			this.grp_Options.Name = global::儺.冾.循("仑");
			this.grp_Options.Size = new System.Drawing.Size(638, 124);
			this.grp_Options.TabIndex = 9;
			this.grp_Options.TabStop = false;
			this.grp_Options.Text = global::儺.冾.循("");
			// 
			// num_Timeout
			// 
			this.num_Timeout.Location = new System.Drawing.Point(257, 88);
			this.num_Timeout.Maximum = new decimal(new int[] {
																	 100000,
																	 0,
																	 0,
																	 0});
			this.num_Timeout.Name = global::儺.冾.循("仱");
			this.num_Timeout.Size = new System.Drawing.Size(74, 20);
			this.num_Timeout.TabIndex = 40;
			this.num_Timeout.Value = new decimal(new int[] {
															   1000,
															   0,
															   0,
															   0});
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(179, 87);
			this.label4.Name = global::儺.冾.循("仵");
			this.label4.Size = new System.Drawing.Size(75, 20);
			this.label4.TabIndex = 39;
			this.label4.Text = global::儺.冾.循("仟");
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// chk_DontFragment
			// 
			this.chk_DontFragment.Location = new System.Drawing.Point(372, 24);
			this.chk_DontFragment.Name = global::儺.冾.循("仄");
			this.chk_DontFragment.Size = new System.Drawing.Size(224, 24);
			this.chk_DontFragment.TabIndex = 37;
			this.chk_DontFragment.Text = global::儺.冾.循("仆");
			// 
			// num_TTL
			// 
			this.num_TTL.Location = new System.Drawing.Point(257, 56);
			this.num_TTL.Maximum = new decimal(new int[] {
															 255,
															 0,
															 0,
															 0});
			this.num_TTL.Name = global::儺.冾.循("仄");
			this.num_TTL.Size = new System.Drawing.Size(74, 20);
			this.num_TTL.TabIndex = 36;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(181, 55);
			this.label3.Name = global::儺.冾.循("仇");
			this.label3.Size = new System.Drawing.Size(73, 20);
			this.label3.TabIndex = 35;
			this.label3.Text = global::儺.冾.循("仑");
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// num_BufferSize
			// 
			this.num_BufferSize.Location = new System.Drawing.Point(97, 56);
			this.num_BufferSize.Maximum = new decimal(new int[] {
																	255,
																	0,
																	0,
																	0});
			this.num_BufferSize.Minimum = new decimal(new int[] {
																	1,
																	0,
																	0,
																	0});
			this.num_BufferSize.Name = global::儺.冾.循("什");
			this.num_BufferSize.Size = new System.Drawing.Size(74, 20);
			this.num_BufferSize.TabIndex = 34;
			this.num_BufferSize.Value = new decimal(new int[] {
																  128,
																  0,
																  0,
																  0});
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(10, 56);
			this.label2.Name = global::儺.冾.循("仁");
			this.label2.Size = new System.Drawing.Size(84, 20);
			this.label2.TabIndex = 33;
			this.label2.Text = global::儺.冾.循("付");
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// chk_ResolveAddress
			// 
			this.chk_ResolveAddress.Location = new System.Drawing.Point(372, 56);
			this.chk_ResolveAddress.Name = global::儺.冾.循("仅");
			this.chk_ResolveAddress.Size = new System.Drawing.Size(232, 24);
			this.chk_ResolveAddress.TabIndex = 32;
			this.chk_ResolveAddress.Text = global::儺.冾.循("仛");
			// 
			// num_Retry
			// 
			this.num_Retry.Location = new System.Drawing.Point(257, 24);
			this.num_Retry.Maximum = new decimal(new int[] {
															   65527,
															   0,
															   0,
															   0});
			this.num_Retry.Minimum = new decimal(new int[] {
															   1,
															   0,
															   0,
															   0});
			this.num_Retry.Name = global::儺.冾.循("仉");
			this.num_Retry.Size = new System.Drawing.Size(74, 20);
			this.num_Retry.TabIndex = 29;
			this.num_Retry.Value = new decimal(new int[] {
															 32,
															 0,
															 0,
															 0});
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(179, 23);
			this.label9.Name = global::儺.冾.循("今");
			this.label9.Size = new System.Drawing.Size(75, 20);
			this.label9.TabIndex = 28;
			this.label9.Text = global::儺.冾.循("介");
			this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(10, 24);
			this.label8.Name = global::儺.冾.循("仃");
			this.label8.Size = new System.Drawing.Size(84, 20);
			this.label8.TabIndex = 27;
			this.label8.Text = global::儺.冾.循("令");
			this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// num_RepeatTime
			// 
			this.num_RepeatTime.Location = new System.Drawing.Point(97, 24);
			this.num_RepeatTime.Minimum = new decimal(new int[] {
																	1,
																	0,
																	0,
																	0});
			this.num_RepeatTime.Name = global::儺.冾.循("仄");
			this.num_RepeatTime.Size = new System.Drawing.Size(74, 20);
			this.num_RepeatTime.TabIndex = 26;
			this.num_RepeatTime.Value = new decimal(new int[] {
																  4,
																  0,
																  0,
																  0});
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(10, 88);
			this.label7.Name = global::儺.冾.循("以");
			this.label7.Size = new System.Drawing.Size(84, 20);
			this.label7.TabIndex = 31;
			this.label7.Text = global::儺.冾.循("你");
			this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// num_RepeatCount
			// 
			this.num_RepeatCount.Location = new System.Drawing.Point(97, 88);
			this.num_RepeatCount.Maximum = new decimal(new int[] {
																	 9999999,
																	 0,
																	 0,
																	 0});
			this.num_RepeatCount.Minimum = new decimal(new int[] {
																	 1,
																	 0,
																	 0,
																	 0});
			this.num_RepeatCount.Name = global::儺.冾.循("儺");
			this.num_RepeatCount.Size = new System.Drawing.Size(74, 20);
			this.num_RepeatCount.TabIndex = 30;
			this.num_RepeatCount.Value = new decimal(new int[] {
																   4000,
																   0,
																   0,
																   0});
			// 
			// bt_Default
			// 
			this.bt_Default.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.bt_Default.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.bt_Default.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.bt_Default.Location = new System.Drawing.Point(372, 88);
			this.bt_Default.Name = global::儺.冾.循("仔");
			this.bt_Default.SecondColor = System.Drawing.Color.DarkGray;
			this.bt_Default.Size = new System.Drawing.Size(110, 21);
			this.bt_Default.TabIndex = 2;
			this.bt_Default.Text = global::儺.冾.循("任");
			this.bt_Default.Click += new System.EventHandler(this.bt_Default_Click);
			// 
			// bt_Settings
			// 
			this.bt_Settings.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.bt_Settings.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.bt_Settings.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.bt_Settings.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.bt_Settings.Location = new System.Drawing.Point(257, 353);
			this.bt_Settings.Name = global::儺.冾.循("儽");
			this.bt_Settings.SecondColor = System.Drawing.Color.DarkGray;
			this.bt_Settings.Size = new System.Drawing.Size(107, 21);
			this.bt_Settings.TabIndex = 2;
			this.bt_Settings.Text = global::儺.冾.循("攸");
			this.bt_Settings.Click += new System.EventHandler(this.bt_Settings_Click);
			// 
			// DlgPing
			// 
			this.AcceptButton = this.bt_Go;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.bt_Close;
			this.ClientSize = new System.Drawing.Size(644, 378);
			this.Controls.Add(this.bt_Settings);
			this.Controls.Add(this.grp_Options);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.bt_Go);
			this.Controls.Add(this.txt_HostName);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.bt_Close);
			this.Controls.Add(this.panel2);
			this.Name = global::儺.冾.循("元");
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = global::儺.冾.循("几");
			this.Closing += new System.ComponentModel.CancelEventHandler(this.DlgPing_Closing);
			this.Load += new System.EventHandler(this.DlgPing_Load);
			this.panel1.ResumeLayout(false);
			this.grp_Options.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.num_Timeout)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.num_TTL)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.num_BufferSize)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.num_Retry)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.num_RepeatTime)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.num_RepeatCount)).EndInit();
			this.ResumeLayout(false);

		}
			#endregion

		protected void CustomInitialize()
		{
			this.bt_Close.Text				= l.冼.徝(this.bt_Close.Text);
			this.bt_Go.Text					= l.冼.徝(this.bt_Go.Text);
			this.bt_Settings.Text			= l.冼.徝(this.bt_Settings.Text);
			this.Text						= l.冼.徝(this.Text);
			this.grp_Options.Text			= l.冼.徝(this.grp_Options.Text);
			this.label4.Text				= l.冼.徝(this.label4.Text);
			this.label3.Text				= l.冼.徝(this.label3.Text);
			this.label2.Text				= l.冼.徝(this.label2.Text);
			this.chk_DontFragment.Text		= l.冼.徝(this.chk_DontFragment.Text);
			this.chk_ResolveAddress.Text	= l.冼.徝(this.chk_ResolveAddress.Text);
			this.label9.Text				= l.冼.徝(this.label9.Text);
			this.label8.Text				= l.冼.徝(this.label8.Text);
			this.label7.Text				= l.冼.徝(this.label7.Text);
			this.bt_Default.Text			= l.冼.徝(this.bt_Default.Text);
			this.bt_Go.Image				= l.冼.徘(global::儺.冾.循("䕔"));
			this.bt_Settings.Image			= l.冼.徘(global::儺.冾.循("䕮"));
			this.bt_Close.Image				= l.冼.徘(global::儺.冾.循("䕶"));
			this.label1.Image				= l.冼.徘(global::儺.冾.循("䕠"));

			this.SettingsVisible			= false;

			try
			{
				this.InitPingClass();
			}
			catch
			{
				this.Enabled 	= false;
			}
		}


		private void InitPingClass()
		{
			m_PingClass						= new PingClass();
			m_PingInfoEnumFuncHandler		= new RenneVan._IPingEvents_PingInfoEnumFuncEventHandler(this.Ping_EnumFunc);
			m_PingClass.PingInfoEnumFunc	+= m_PingInfoEnumFuncHandler;
		}

		private void DlgPing_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(m_PingInProgress)
			{
				this.bt_Go_Click(this,System.EventArgs.Empty);
			}
		}

		private void bt_Go_Click(object sender, System.EventArgs e)
		{
			if(!m_PingInProgress)
			{
				m_PingInProgress					= true;

				this.txt_Output.Clear();

				uint iOptions						= PING_OPTION_ECHO;

				if(this.chk_DontFragment.Checked)
					iOptions	|= PING_OPTION_DONT_FRAGMENT;
				if(this.chk_ResolveAddress.Checked)
					iOptions	|= PING_OPTION_RESOLVE_ADDRESS;

				uint iRetry				= 4;
				uint iTimeout			= 4000;
				uint iRepeatTime		= 1000;
				uint iBuffSize			= 128;
				uint iTTL				= 32;
				uint iStartSequence		= 0;

				iRetry					= (uint)this.num_RepeatTime.Value;
				iTimeout				= (uint)this.num_RepeatCount.Value;
				iRepeatTime				= (uint)this.num_Timeout.Value;
				iBuffSize				= (uint)this.num_BufferSize.Value;
				iTTL					= (uint)this.num_Retry.Value;
				iStartSequence			= (uint)this.num_TTL.Value;

				this.txt_Output.SetSelectionBoldOn();
				this.txt_Output.AppendText(l.冼.徝(global::儺.冾.循("倮")) + global::儺.冾.循("ᙪᙨ"));
				this.txt_Output.SetSelectionBoldOff();
				this.txt_Output.Focus();

				try
				{
					this.BeginPing(	this.txt_HostName.Text,
									iOptions,
									iRetry,
									iTimeout,
									iRepeatTime,
									iBuffSize,
									iTTL, 
									iStartSequence);

					this.txt_HostName.Enabled		= false;
					this.grp_Options.Enabled		= false;
					this.bt_Go.Image				= l.冼.徘(global::儺.冾.循("䕴"));
					this.bt_Go.Text					= l.冼.徝(global::儺.冾.循("仫"));

                    this.label1.Text = global::儺.冾.循("ᙽ") + l.冼.徝(global::儺.冾.循("你")) + global::儺.冾.循("ᙽ\u1680") + this.txt_HostName.Text + global::儺.冾.循("ᙿ");
				}
				catch(System.Exception ex)
				{
					this.txt_Output.SetSelectionBoldOn();
					this.txt_Output.AppendText(l.冼.徝(global::儺.冾.循("倮")) + global::儺.冾.循("ᙽ") + l.冼.徝(ex.Message) + global::儺.冾.循("ᙪᙨ"));
					this.txt_Output.SetSelectionBoldOff();

					m_PingInProgress			= false;
				}
			}
			else
			{
				m_PingInProgress			= false;
				this.TerminatePing();

				if(!this.Created)
					return;

				this.grp_Options.Enabled	= true;
				this.txt_HostName.Enabled	= true;
				this.bt_Go.Image			= l.冼.徘(global::儺.冾.循("䕔"));
				this.bt_Go.Text				= l.冼.徝(global::儺.冾.循("仦"));
				this.txt_Output.Focus();
			}
		}

		private void bt_Close_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void bt_Settings_Click(object sender, System.EventArgs e)
		{
			this.SettingsVisible	= !this.SettingsVisible;
		}

		private void bt_Default_Click(object sender, System.EventArgs e)
		{
			this.num_RepeatTime.Value			= 4;
			this.num_Retry.Value				= 32;
			this.num_BufferSize.Value			= 128;
			this.num_TTL.Value					= 0;
			this.num_RepeatCount.Value			= 4000;
			this.num_Timeout.Value				= 1000;
			this.chk_DontFragment.Checked		= false;
			this.chk_ResolveAddress.Checked		= false;
		}

		private void Ping_EnumFunc(
			uint	Message,
			uint	address, uint res_address, uint dwReserved,
			string	strHost, uint nn, uint n,
			out bool	flContinue)
		{
			flContinue							= false;

			switch(Message)
			{
				case 0:
					this.BeginInvoke(new EventHandler_PingInfoEnumFunc(this.DisplayPingInfo), new object[] {res_address,address, strHost, n,nn});
					break;
				case 1:
					this.BeginInvoke(new EventHandler_string(this.DisplayRemoteClientError), new object[] {l.冼.徝(global::儺.冾.循("候"))});
					break;
				case 2:
					this.BeginInvoke(new EventHandler_string(this.DisplayRemoteClientError), new object[] {l.冼.徝(global::儺.冾.循("候"))});
					break;
				case 3:
					this.BeginInvoke(new EventHandler_string(this.DisplayRemoteClientError), new object[] {l.冼.徝(global::儺.冾.循("候"))});
					break;
				default:
					this.BeginInvoke(new EventHandler_UnsignedInt32(this.DisplayLocalClientError), new object[] {res_address});
					break;
			}

		}

		private void DisplayPingInfo(uint iIPStatus, uint iAddress, string HostName, uint n, uint iResTime)
		{
			if(!this.Created)
				return;

			int temp	= this.txt_Output.SelectionStart;
			int temp2	= this.txt_Output.SelectionLength;

			this.txt_Output.SelectionStart				= 0;
			this.txt_Output.SelectionLength				= 0;
			this.txt_Output.SelectionColor				= Color.Black;
			this.txt_Output.AppendText(global::儺.冾.循("ᙦᚚᙿ") + n.ToString() + global::儺.冾.循("ᙽᛋᛒᙩ"));
			if(HostName != null && HostName != "")
			{
				this.txt_Output.SelectionColor			= Color.Blue;
				this.txt_Output.AppendText(HostName + global::儺.冾.循("ᙽᙾ"));
				this.txt_Output.SelectionColor			= Color.Black;
			}
			this.txt_Output.AppendText(global::儺.冾.循("ᚸ"));

			this.txt_Output.SelectionColor				= Color.Green;
			this.txt_Output.AppendText(IPToString(iAddress));
			this.txt_Output.SelectionColor				= Color.Black;

			this.txt_Output.AppendText(global::儺.冾.循("ᚺ"));
			this.txt_Output.AppendText(global::儺.冾.循("旎"));

			this.txt_Output.SelectionColor				= Color.Blue;
			this.txt_Output.AppendText(iResTime.ToString());
			this.txt_Output.SelectionColor				= Color.Black;
			if(iIPStatus != IPStatus.IP_SUCCESS)
			{
				this.txt_Output.SelectionColor				= Color.Red;
				this.txt_Output.AppendText(global::儺.冾.循("ᙽ") + l.冼.徝(IPStatus.GetIpStatusString(iIPStatus)));
				this.txt_Output.SelectionColor				= Color.Black;
			}
			this.txt_Output.AppendText(global::儺.冾.循("ᙪᙨ"));

			this.txt_Output.SelectionStart				= temp;
			this.txt_Output.SelectionLength				= temp2;
		}

		private void DisplayRemoteClientError(string strMessage)
		{
			if(m_PingInProgress)
				this.bt_Go_Click(this,System.EventArgs.Empty);

			if(!this.Created)
				return;

			int temp		= this.txt_Output.SelectionStart;
			int temp2		= this.txt_Output.SelectionLength;

			this.txt_Output.SelectionStart				= this.txt_Output.TextLength;
			this.txt_Output.SelectionLength				= 0;

			this.txt_Output.SetSelectionBoldOn();
			this.txt_Output.AppendText(strMessage + global::儺.冾.循("ᙪᙨ"));
			this.txt_Output.SetSelectionBoldOff();

			this.txt_Output.SelectionStart				= temp;
			this.txt_Output.SelectionLength				= temp2;
		}

		private void DisplayLocalClientError(uint iError)
		{
			if(m_PingInProgress)
				this.bt_Go_Click(this,System.EventArgs.Empty);

			if(!this.Created)
				return;

			string strMessage							= new System.ComponentModel.Win32Exception((int)iError).Message + global::儺.冾.循("ᙽᚋᙿ") + iError.ToString();
			switch(iError)
			{
				case 1:
					strMessage			= l.冼.徝(global::儺.冾.循("請"));
					break;
				default:
					strMessage			= l.冼.徝(global::儺.冾.循("倖"));
					break;
			}
			int temp		= this.txt_Output.SelectionStart;
			int temp2		= this.txt_Output.SelectionLength;

			this.txt_Output.SelectionStart				= this.txt_Output.TextLength;
			this.txt_Output.SelectionLength				= 0;

			this.txt_Output.SetSelectionBoldOn();
			this.txt_Output.AppendText(l.冼.徝(global::儺.冾.循("小")) + global::儺.冾.循("ᙽ") + strMessage + global::儺.冾.循("ᙪᙨ"));
			this.txt_Output.SetSelectionBoldOff();

			this.txt_Output.SelectionStart				= temp;
			this.txt_Output.SelectionLength				= temp2;
		}

		private void DisplayUTC(
			string strHost, uint dwOptions, uint nRetry, uint nTimeout,
			uint nRepeatedTime, uint dwBufferSize, uint nTTL, uint dwStartingSeq)
		{
		}
		
		private void BeginPing(string pszIP_Addr,uint dwOptions,uint nRetry,uint nTimeout,uint nRepeatedTime, uint dwBufferSize,uint nTTL,uint dwStartingSeq)
		{
			m_PingClass.AsyncPing(pszIP_Addr,dwOptions,nRetry,nTimeout,nRepeatedTime, dwBufferSize,nTTL,dwStartingSeq);
		}

		private void TerminatePing()
		{
			try
			{
				this.EndPing();
			}
			catch
			{
			}
		}

		private void EndPing()
		{
			m_PingClass.stop();
		}
		
		public static string IPToString(uint dwIP)
		{
			try
			{
				return new System.Net.IPAddress((long)dwIP).ToString();
			}
			catch
			{
				return null;
			}
		}




		public class IPStatus
		{
			public const uint IP_STATUS_BASE = 11000;
			public const uint IP_SUCCESS = 0;
			public const uint IP_BUF_TOO_SMALL = (IP_STATUS_BASE + 1);
			public const uint IP_DEST_NET_UNREACHABLE = (IP_STATUS_BASE + 2);
			public const uint IP_DEST_HOST_UNREACHABLE = (IP_STATUS_BASE + 3);
			public const uint IP_DEST_PROT_UNREACHABLE = (IP_STATUS_BASE + 4);
			public const uint IP_DEST_PORT_UNREACHABLE = (IP_STATUS_BASE + 5);
			public const uint IP_NO_RESOURCES = (IP_STATUS_BASE + 6);
			public const uint IP_BAD_OPTION = (IP_STATUS_BASE + 7);
			public const uint IP_HW_ERROR = (IP_STATUS_BASE + 8);
			public const uint IP_PACKET_TOO_BIG = (IP_STATUS_BASE + 9);
			public const uint IP_REQ_TIMED_OUT = (IP_STATUS_BASE + 10);
			public const uint IP_BAD_REQ = (IP_STATUS_BASE + 11);
			public const uint IP_BAD_ROUTE = (IP_STATUS_BASE + 12);
			public const uint IP_TTL_EXPIRED_TRANSIT = (IP_STATUS_BASE + 13);
			public const uint IP_TTL_EXPIRED_REASSEM = (IP_STATUS_BASE +14);
			public const uint IP_PARAM_PROBLEM = (IP_STATUS_BASE + 15);
			public const uint IP_SOURCE_QUENCH = (IP_STATUS_BASE + 16);
			public const uint IP_OPTION_TOO_BIG = (IP_STATUS_BASE + 17);
			public const uint IP_BAD_DESTINATION = (IP_STATUS_BASE + 18);

			public static string GetIpStatusString(uint dwStatus)
			{
				switch (dwStatus)
				{
					case IP_SUCCESS			:
					{
						return global::儺.冾.循("");
					}
					case IP_BUF_TOO_SMALL	:
					{
						return global::儺.冾.循("");
					}
					case IP_DEST_NET_UNREACHABLE :
					{
						return global::儺.冾.循("");
					}
					case IP_DEST_HOST_UNREACHABLE :
					{
						return global::儺.冾.循("");
					}
					case IP_DEST_PROT_UNREACHABLE :
					{
						return global::儺.冾.循("");
					}
					case IP_DEST_PORT_UNREACHABLE:
					{
						return global::儺.冾.循("");
					}
					case IP_NO_RESOURCES	:
					{
						return global::儺.冾.循("");
					}
					case IP_BAD_OPTION		:
					{
						return global::儺.冾.循("");
					}
					case IP_HW_ERROR		:
					{
						return global::儺.冾.循("");
					}
					case IP_PACKET_TOO_BIG	:
					{
						return global::儺.冾.循("");
					}
					case IP_REQ_TIMED_OUT	:
					{
						return global::儺.冾.循("");
					}
					case IP_BAD_REQ			:
					{
						return global::儺.冾.循("");
					}
					case IP_BAD_ROUTE		:
					{
						return global::儺.冾.循("");
					}
					case IP_TTL_EXPIRED_TRANSIT :
					{
						return global::儺.冾.循("儠");
					}
					case IP_TTL_EXPIRED_REASSEM :
					{
						return global::儺.冾.循("");
					}
					case IP_PARAM_PROBLEM	:
					{
						return global::儺.冾.循("ᙷᙱ");
					}
					case IP_SOURCE_QUENCH	:
					{
						return global::儺.冾.循("儢");
					}
					case IP_OPTION_TOO_BIG	:
					{
						return global::儺.冾.循("");
					}
					case IP_BAD_DESTINATION	:
					{
						return global::儺.冾.循("儣");
					}
					default:
					{
						return null;
					}
				}
			}
		}

		private delegate void EventHandler_PingInfoEnumFunc(uint archIPStatus, uint  address,
			string HostName, uint numPackets, uint nTimeSpan);

		private delegate void EventHandler_string(string strMessage);
		private delegate void EventHandler_UnsignedInt32(uint nLastError);
	}
}
