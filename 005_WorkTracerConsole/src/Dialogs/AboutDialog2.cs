/*
 * An About dialog: the constructor builds the designer layout and then rewrites its captions
 * through WorkTracerConsole.凃.掎. The Load handler then picks which links are visible from flags on
 * WorkTracerConsole.凅. Most link labels open a value from 凅 through Process.Start. The OK button
 * is both AcceptButton and CancelButton, so Enter and Escape both close the dialog with
 * DialogResult.Cancel.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using WorkTracer.Windows.Forms;

namespace Dialogs
{
	internal class AboutDialog2 : Form
	{
		private WorkTracer.Windows.Forms.Button button1;
		private WorkTracer.Windows.Forms.Panel panel1;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Public so code outside the form can read or set the checkbox.
		/// </summary>
		public CheckBox ch_ShowAtStartup;
		private PictureBoxRainWaves pictureBoxRainWaves1;
		private PictureBoxRainWaves pictureBoxRainWaves3;
		private PictureBoxRainWaves pictureBoxRainWaves4;
		private PictureBoxRainWaves pictureBoxRainWaves5;
		private PictureBoxRainWaves pictureBox1;
		private LinkLabel ll_license_status;
		private LinkLabel ll_purchase;
		private LinkLabel ll_getfree_stuff;
		private LinkLabel ll_send_bug_reports;
		private LinkLabel ll_license_manager;

		public AboutDialog2()
		{
			InitializeComponent();
			// Must follow InitializeComponent, because Localize reads the texts the designer set.
			Localize();
		}

		private void AboutDialog_Load(object sender, EventArgs e)
		{
			// Only if a window with exactly this title exists is it sent message 0x0111 with
			// wParam 1 and this dialog's handle as lParam.
			IntPtr hWnd = WorkTracer.Win32.FindWindow(null, "QuaneNix ToolConsole");
			if(hWnd != IntPtr.Zero)
			{
				WorkTracer.Win32.SendMessage(hWnd, 0x0111, 1, this.Handle.ToInt32());
			}

			// When 关 is set, the purchase and license-manager links and their icons are hidden,
			// and the disabled license-status label is shown.
			if(WorkTracerConsole.凅.关)
			{
				pictureBoxRainWaves4.Visible = false;
				ll_license_manager.Visible = false;
				ll_purchase.Visible = false;
				pictureBoxRainWaves5.Visible = false;
				ll_license_status.Visible = true;
			}

			// This runs after Localize, so the suffix is added to the already replaced caption.
			if(!WorkTracerConsole.凅.冁.IsLicenseExist)
				this.Text += " " + WorkTracerConsole.凃.掎("[free version]");

			WorkTracer.Win32.SetForegroundWindow(this.Handle);
		}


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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AboutDialog2));
			this.button1 = new WorkTracer.Windows.Forms.Button();
			this.panel1 = new WorkTracer.Windows.Forms.Panel();
			this.ll_license_status = new System.Windows.Forms.LinkLabel();
			this.ll_purchase = new System.Windows.Forms.LinkLabel();
			this.pictureBoxRainWaves3 = new WorkTracer.Windows.Forms.PictureBoxRainWaves();
			this.ll_getfree_stuff = new System.Windows.Forms.LinkLabel();
			this.ll_send_bug_reports = new System.Windows.Forms.LinkLabel();
			this.ll_license_manager = new System.Windows.Forms.LinkLabel();
			this.pictureBoxRainWaves4 = new WorkTracer.Windows.Forms.PictureBoxRainWaves();
			this.pictureBoxRainWaves1 = new WorkTracer.Windows.Forms.PictureBoxRainWaves();
			this.pictureBoxRainWaves5 = new WorkTracer.Windows.Forms.PictureBoxRainWaves();
			this.ch_ShowAtStartup = new System.Windows.Forms.CheckBox();
			this.pictureBox1 = new WorkTracer.Windows.Forms.PictureBoxRainWaves();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// button1
			// 
			this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom));
			this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button1.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.button1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.button1.Location = new System.Drawing.Point(346, 226);
			this.button1.Name = "button1";
			this.button1.SecondColor = System.Drawing.Color.DarkGray;
			this.button1.Size = new System.Drawing.Size(84, 22);
			this.button1.TabIndex = 0;
			this.button1.Text = "OK";
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.BackColor = System.Drawing.Color.White;
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel1.Controls.Add(this.ll_license_status);
			this.panel1.Controls.Add(this.ll_purchase);
			this.panel1.Controls.Add(this.pictureBoxRainWaves3);
			this.panel1.Controls.Add(this.ll_getfree_stuff);
			this.panel1.Controls.Add(this.ll_send_bug_reports);
			this.panel1.Controls.Add(this.ll_license_manager);
			this.panel1.Controls.Add(this.pictureBoxRainWaves4);
			this.panel1.Controls.Add(this.pictureBoxRainWaves1);
			this.panel1.Controls.Add(this.pictureBoxRainWaves5);
			this.panel1.FirstColor = System.Drawing.Color.White;
			this.panel1.Location = new System.Drawing.Point(10, 73);
			this.panel1.Name = "panel1";
			this.panel1.SecondColor = System.Drawing.Color.LightGray;
			this.panel1.Size = new System.Drawing.Size(420, 146);
			this.panel1.TabIndex = 10;
			this.panel1.Theme = WorkTracer.Windows.Forms.ControlThemes.SummerTime;
			// 
			// ll_license_status
			// 
			this.ll_license_status.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
															  | System.Windows.Forms.AnchorStyles.Right));
			this.ll_license_status.Enabled = false;
			this.ll_license_status.ForeColor = System.Drawing.SystemColors.AppWorkspace;
			this.ll_license_status.LinkColor = System.Drawing.Color.Gray;
			this.ll_license_status.Location = new System.Drawing.Point(147, 98);
			this.ll_license_status.Name = "ll_license_status";
			this.ll_license_status.Size = new System.Drawing.Size(125, 19);
			this.ll_license_status.TabIndex = 5;
			this.ll_license_status.TabStop = true;
			this.ll_license_status.Text = "license";
			this.ll_license_status.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.ll_license_status.Visible = false;
			// 
			// ll_purchase
			// 
			this.ll_purchase.Location = new System.Drawing.Point(67, 73);
			this.ll_purchase.Name = "ll_purchase";
			this.ll_purchase.Size = new System.Drawing.Size(136, 32);
			this.ll_purchase.TabIndex = 4;
			this.ll_purchase.TabStop = true;
			this.ll_purchase.Text = "Purchase QuaneNix ToolConsole";
			this.ll_purchase.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ll_purchase.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.gladLinkLabel1_LinkClicked);
			// 
			// pictureBoxRainWaves3
			// 
			this.pictureBoxRainWaves3.DropCount = 1;
			this.pictureBoxRainWaves3.EnableAutoRain = false;
			this.pictureBoxRainWaves3.EnableColorWaveEffect = true;
			this.pictureBoxRainWaves3.EnableWaves = true;
			this.pictureBoxRainWaves3.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.pictureBoxRainWaves3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxRainWaves3.Image")));
			this.pictureBoxRainWaves3.Location = new System.Drawing.Point(223, 26);
			this.pictureBoxRainWaves3.Name = "pictureBoxRainWaves3";
			this.pictureBoxRainWaves3.RainIntensity = 0.93F;
			this.pictureBoxRainWaves3.SecondColor = System.Drawing.Color.DarkGray;
			this.pictureBoxRainWaves3.Size = new System.Drawing.Size(32, 32);
			this.pictureBoxRainWaves3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBoxRainWaves3.TabIndex = 2;
			this.pictureBoxRainWaves3.TabStop = false;
			this.pictureBoxRainWaves3.Theme = WorkTracer.Windows.Forms.ControlThemes.SummerTime;
			this.pictureBoxRainWaves3.WavesHeight = 70;
			this.pictureBoxRainWaves3.WavesRadius = 4;
			// 
			// ll_getfree_stuff
			// 
			this.ll_getfree_stuff.Location = new System.Drawing.Point(68, 26);
			this.ll_getfree_stuff.Name = "ll_getfree_stuff";
			this.ll_getfree_stuff.Size = new System.Drawing.Size(135, 32);
			this.ll_getfree_stuff.TabIndex = 4;
			this.ll_getfree_stuff.TabStop = true;
			this.ll_getfree_stuff.Text = "Get Halo stuff";
			this.ll_getfree_stuff.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ll_getfree_stuff.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ll_getfree_stuff_LinkClicked);
			// 
			// ll_send_bug_reports
			// 
			this.ll_send_bug_reports.Location = new System.Drawing.Point(263, 26);
			this.ll_send_bug_reports.Name = "ll_send_bug_reports";
			this.ll_send_bug_reports.Size = new System.Drawing.Size(147, 32);
			this.ll_send_bug_reports.TabIndex = 4;
			this.ll_send_bug_reports.TabStop = true;
			this.ll_send_bug_reports.Text = "Send bug report";
			this.ll_send_bug_reports.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ll_send_bug_reports.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ll_send_bug_reports_LinkClicked);
			// 
			// ll_license_manager
			// 
			this.ll_license_manager.Location = new System.Drawing.Point(263, 73);
			this.ll_license_manager.Name = "ll_license_manager";
			this.ll_license_manager.Size = new System.Drawing.Size(150, 32);
			this.ll_license_manager.TabIndex = 4;
			this.ll_license_manager.TabStop = true;
			this.ll_license_manager.Text = "License Manager";
			this.ll_license_manager.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ll_license_manager.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ll_license_manager_LinkClicked);
			// 
			// pictureBoxRainWaves4
			// 
			this.pictureBoxRainWaves4.DropCount = 1;
			this.pictureBoxRainWaves4.EnableAutoRain = false;
			this.pictureBoxRainWaves4.EnableColorWaveEffect = true;
			this.pictureBoxRainWaves4.EnableWaves = true;
			this.pictureBoxRainWaves4.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.pictureBoxRainWaves4.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxRainWaves4.Image")));
			this.pictureBoxRainWaves4.Location = new System.Drawing.Point(225, 73);
			this.pictureBoxRainWaves4.Name = "pictureBoxRainWaves4";
			this.pictureBoxRainWaves4.RainIntensity = 0.93F;
			this.pictureBoxRainWaves4.SecondColor = System.Drawing.Color.DarkGray;
			this.pictureBoxRainWaves4.Size = new System.Drawing.Size(32, 32);
			this.pictureBoxRainWaves4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBoxRainWaves4.TabIndex = 2;
			this.pictureBoxRainWaves4.TabStop = false;
			this.pictureBoxRainWaves4.Theme = WorkTracer.Windows.Forms.ControlThemes.SummerTime;
			this.pictureBoxRainWaves4.WavesHeight = 70;
			this.pictureBoxRainWaves4.WavesRadius = 4;
			// 
			// pictureBoxRainWaves1
			// 
			this.pictureBoxRainWaves1.DropCount = 1;
			this.pictureBoxRainWaves1.EnableAutoRain = false;
			this.pictureBoxRainWaves1.EnableColorWaveEffect = true;
			this.pictureBoxRainWaves1.EnableWaves = true;
			this.pictureBoxRainWaves1.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.pictureBoxRainWaves1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxRainWaves1.Image")));
			this.pictureBoxRainWaves1.Location = new System.Drawing.Point(29, 26);
			this.pictureBoxRainWaves1.Name = "pictureBoxRainWaves1";
			this.pictureBoxRainWaves1.RainIntensity = 0.93F;
			this.pictureBoxRainWaves1.SecondColor = System.Drawing.Color.DarkGray;
			this.pictureBoxRainWaves1.Size = new System.Drawing.Size(32, 32);
			this.pictureBoxRainWaves1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBoxRainWaves1.TabIndex = 2;
			this.pictureBoxRainWaves1.TabStop = false;
			this.pictureBoxRainWaves1.Theme = WorkTracer.Windows.Forms.ControlThemes.SummerTime;
			this.pictureBoxRainWaves1.WavesHeight = 70;
			this.pictureBoxRainWaves1.WavesRadius = 4;
			// 
			// pictureBoxRainWaves5
			// 
			this.pictureBoxRainWaves5.DropCount = 1;
			this.pictureBoxRainWaves5.EnableAutoRain = false;
			this.pictureBoxRainWaves5.EnableColorWaveEffect = true;
			this.pictureBoxRainWaves5.EnableWaves = true;
			this.pictureBoxRainWaves5.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.pictureBoxRainWaves5.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxRainWaves5.Image")));
			this.pictureBoxRainWaves5.Location = new System.Drawing.Point(29, 73);
			this.pictureBoxRainWaves5.Name = "pictureBoxRainWaves5";
			this.pictureBoxRainWaves5.RainIntensity = 0.93F;
			this.pictureBoxRainWaves5.SecondColor = System.Drawing.Color.DarkGray;
			this.pictureBoxRainWaves5.Size = new System.Drawing.Size(32, 32);
			this.pictureBoxRainWaves5.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBoxRainWaves5.TabIndex = 2;
			this.pictureBoxRainWaves5.TabStop = false;
			this.pictureBoxRainWaves5.Theme = WorkTracer.Windows.Forms.ControlThemes.SummerTime;
			this.pictureBoxRainWaves5.WavesHeight = 70;
			this.pictureBoxRainWaves5.WavesRadius = 4;
			// 
			// ch_ShowAtStartup
			// 
			this.ch_ShowAtStartup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.ch_ShowAtStartup.Location = new System.Drawing.Point(10, 223);
			this.ch_ShowAtStartup.Name = "ch_ShowAtStartup";
			this.ch_ShowAtStartup.Size = new System.Drawing.Size(214, 24);
			this.ch_ShowAtStartup.TabIndex = 11;
			this.ch_ShowAtStartup.Text = "Show at startup";
			// 
			// pictureBox1
			// 
			this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pictureBox1.DropCount = 5;
			this.pictureBox1.EnableAutoRain = true;
			this.pictureBox1.EnableColorWaveEffect = true;
			this.pictureBox1.EnableWaves = true;
			this.pictureBox1.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.pictureBox1.Location = new System.Drawing.Point(10, 8);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.RainIntensity = 0.25F;
			this.pictureBox1.SecondColor = System.Drawing.Color.DarkGray;
			this.pictureBox1.Size = new System.Drawing.Size(420, 59);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBox1.TabIndex = 15;
			this.pictureBox1.TabStop = false;
			this.pictureBox1.Theme = WorkTracer.Windows.Forms.ControlThemes.SummerTime;
			this.pictureBox1.WavesHeight = 130;
			this.pictureBox1.WavesRadius = -1;
			// 
			// AboutDialog2
			// 
			this.AcceptButton = this.button1;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.button1;
			this.ClientSize = new System.Drawing.Size(440, 254);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.ch_ShowAtStartup);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.button1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About";
			this.Load += new System.EventHandler(this.AboutDialog_Load);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		protected void Localize()
		{
			this.Text = WorkTracerConsole.凃.掎(this.Text);
			this.button1.Text = WorkTracerConsole.凃.掎(this.button1.Text);
			ch_ShowAtStartup.Text = WorkTracerConsole.凃.掎(ch_ShowAtStartup.Text);
			ll_getfree_stuff.Text = WorkTracerConsole.凃.掎(ll_getfree_stuff.Text);
			ll_purchase.Text = WorkTracerConsole.凃.掎(ll_purchase.Text);
			ll_send_bug_reports.Text = WorkTracerConsole.凃.掎(ll_send_bug_reports.Text);
			ll_license_manager.Text = WorkTracerConsole.凃.掎(ll_license_manager.Text);
			// pictureBox1 has no designer image, so the logo appears only once this line runs.
			pictureBox1.Image = WorkTracerConsole.凃.掊("LOGO.600");
		}

		private void gladLinkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			System.Diagnostics.Process.Start(WorkTracerConsole.凅.兹);
		}

		private void ll_getfree_stuff_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			System.Diagnostics.Process.Start(WorkTracerConsole.凅.兺);
		}

		private void ll_send_bug_reports_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Unlike the other links, this does not call Process.Start; it joins 兾 and 兵 with a
			// space.
			WorkTracerConsole.凃.掖(WorkTracerConsole.凅.养, WorkTracerConsole.凅.兾 + " " + WorkTracerConsole.凅.兵, null);
		}

		private void ll_license_manager_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			System.Diagnostics.Process.Start(WorkTracerConsole.凅.典);
		}


	}
}
