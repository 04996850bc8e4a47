/*
 * Shows the product's license and activation state in a bordered panel and offers license actions
 * through two buttons, each opening a popup menu. The constructor builds the controls, translates
 * their texts through LocalText, and starts OnLicCheck on a thread-pool thread. OnLicCheck reads
 * Globals.License, fills the value labels, colors the status text and decides which button is
 * enabled. The menu handlers write a key to the license or activation file path from
 * WorkTracer.License, either by copying a chosen file, by saving pasted text or by online
 * activation. They then run OnLicCheck(true), which rebuilds Globals.License from those files and
 * repaints the state. A failed check after writing an activation key deletes that activation file
 * again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

namespace WorkTracerConsole
{
	/// <summary>
	/// User control that fills its parent; all visible state comes from Globals.License and is
	/// refreshed by OnLicCheck.
	/// </summary>
	internal class LicenseControl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.PictureBox lt;
		private System.Windows.Forms.PictureBox rt;
		private System.Windows.Forms.PictureBox rb;
		private System.Windows.Forms.PictureBox lb;
		private System.Windows.Forms.PictureBox pictureBox5;
		/// <summary>
		/// Receives the license issue date, or today's date when no license exists.
		/// </summary>
		private System.Windows.Forms.PictureBox edge_Right;
		private System.Windows.Forms.PictureBox edge_Top;
		private System.Windows.Forms.PictureBox edge_Bottom;
		/// <summary>
		/// Themed inner panel holding the border images, caption labels, separator lines and value
		/// labels.
		/// </summary>
		private WorkTracer.Windows.Forms.Panel panel;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label30;
		private System.Windows.Forms.Label label34;
		private System.Windows.Forms.Label label49;
		private System.Windows.Forms.Label label45;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.Label label32;
		private System.Windows.Forms.Label label38;
		private System.Windows.Forms.Label label37;
		/// <summary>
		/// Receives the project title, or the project name stored in the license when it differs
		/// from Globals.ProjectName.
		/// </summary>
		private System.Windows.Forms.Label label59;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.Label label51;
		/// <summary>
		/// Receives the license user name, or a dash when no license exists.
		/// </summary>
		private System.Windows.Forms.Label label47;
		/// <summary>
		/// Receives the license company name, or a dash when no license exists.
		/// </summary>
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Label label57;
		private WorkTracer.Windows.Forms.ContextMenu contextMenu1;
		private WorkTracer.Windows.Forms.MenuItem menuItem1;
		private WorkTracer.Windows.Forms.MenuItem menuItem2;
		private WorkTracer.Windows.Forms.MenuItem menuItem5;
		private WorkTracer.Windows.Forms.MenuItem menuItem7;
		private WorkTracer.Windows.Forms.MenuItem menuItem9;
		private WorkTracer.Windows.Forms.MenuItem menuItem11;
		private WorkTracer.Windows.Forms.MenuItem menuItem10;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private WorkTracer.Windows.Forms.MenuItem menuItem8;
		private WorkTracer.Windows.Forms.ContextMenu contextMenu;
		private WorkTracer.Windows.Forms.MenuItem menuItem3;
		private WorkTracer.Windows.Forms.MenuItem menuItem13;
		/// <summary>
		/// First receives the version text; once a license is enabled or exists, the license count
		/// replaces it.
		/// </summary>
		private WorkTracer.Windows.Forms.MenuItem menuItem4;
		private WorkTracer.Windows.Forms.MenuItem menuItem15;
		private WorkTracer.Windows.Forms.MenuItem menuItem16;
		private System.Windows.Forms.OpenFileDialog openFileDialog2;
		/// <summary>
		/// Status line: the license Description in green or red, or blue progress text while a
		/// check or activation runs.
		/// </summary>
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private WorkTracer.Windows.Forms.MenuItem menuItem14;
		private WorkTracer.Windows.Forms.MenuItem menuItem6;
		/// <summary>
		/// Scrolling outer panel whose context menu is contextMenuClear, so a right click anywhere
		/// on it offers clearing the key files.
		/// </summary>
		private System.Windows.Forms.Panel panel1;
		/// <summary>
		/// Opens contextMenu; OnLicCheck enables it only while no license file has been loaded.
		/// </summary>
		private WorkTracer.Windows.Forms.Button btn_Lic;
		/// <summary>
		/// Opens contextMenu1; OnLicCheck enables it only for a license that exists but is not
		/// activated.
		/// </summary>
		private WorkTracer.Windows.Forms.Button btn_Act;
		private WorkTracer.Windows.Forms.ContextMenu contextMenuClear;
		/// <summary>
		/// Deletes both key files; OnLicCheck enables it only while at least one of them exists.
		/// </summary>
		private WorkTracer.Windows.Forms.MenuItem menuItem17;
		private System.Windows.Forms.Label label60;
		private System.Windows.Forms.Label label36;
		private System.Windows.Forms.Label label55;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Created on first use by ThrOnLicCheck and reused for every later asynchronous check.
		/// </summary>
		private OnLicCheckHandler schOnLicCheck;
		/// <summary>
		/// Created on first use by ScheduleReloadNL and reused for every later background
		/// activation.
		/// </summary>
		private ReloadHandler schReload;
		/// <summary>
		/// Value used to blank label texts and as the fallback license number.
		/// </summary>
		private string emptyString = "";

		public LicenseControl()
		{
			// Must run before RecreateLocalText, which reads and translates the texts the designer
			// code assigns.
			InitializeComponent();
			
			SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw, true );
			// Docking to Fill makes the control take the whole client area of its host.
			Dock = DockStyle.Fill;

			// Translates captions and blanks value labels, so the designer's placeholder values
			// never show before the first check.
			RecreateLocalText();
			// Provisional button state until the asynchronous check applies the rule based on the
			// license state.
			this.btn_Lic.Enabled = true;
			this.btn_Act.Enabled = false;
			// Any failure while starting the asynchronous check is ignored so construction still
			// completes; OnLicCheck catches and logs its own exceptions.
			try 
			{
				ThrOnLicCheck(false);
			}
			catch 
			{ 
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void  Dispose( bool disposing )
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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(LicenseControl));
			this.pictureBox5 = new System.Windows.Forms.PictureBox();
			this.lt = new System.Windows.Forms.PictureBox();
			this.rt = new System.Windows.Forms.PictureBox();
			this.rb = new System.Windows.Forms.PictureBox();
			this.lb = new System.Windows.Forms.PictureBox();
			this.edge_Right = new System.Windows.Forms.PictureBox();
			this.edge_Top = new System.Windows.Forms.PictureBox();
			this.edge_Bottom = new System.Windows.Forms.PictureBox();
			this.label10 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.panel = new WorkTracer.Windows.Forms.Panel();
			this.label4 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label15 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.label16 = new System.Windows.Forms.Label();
			this.label18 = new System.Windows.Forms.Label();
			this.label30 = new System.Windows.Forms.Label();
			this.label32 = new System.Windows.Forms.Label();
			this.label34 = new System.Windows.Forms.Label();
			this.label38 = new System.Windows.Forms.Label();
			this.label37 = new System.Windows.Forms.Label();
			this.label51 = new System.Windows.Forms.Label();
			this.label49 = new System.Windows.Forms.Label();
			this.label47 = new System.Windows.Forms.Label();
			this.label45 = new System.Windows.Forms.Label();
			this.label59 = new System.Windows.Forms.Label();
			this.label57 = new System.Windows.Forms.Label();
			this.label14 = new System.Windows.Forms.Label();
			this.contextMenu1 = new WorkTracer.Windows.Forms.ContextMenu();
			this.menuItem1 = new WorkTracer.Windows.Forms.MenuItem();
			this.menuItem5 = new WorkTracer.Windows.Forms.MenuItem();
			this.menuItem2 = new WorkTracer.Windows.Forms.MenuItem();
			this.menuItem7 = new WorkTracer.Windows.Forms.MenuItem();
			this.menuItem10 = new WorkTracer.Windows.Forms.MenuItem();
			this.menuItem11 = new WorkTracer.Windows.Forms.MenuItem();
			this.menuItem9 = new WorkTracer.Windows.Forms.MenuItem();
			this.menuItem8 = new WorkTracer.Windows.Forms.MenuItem();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.contextMenu = new WorkTracer.Windows.Forms.ContextMenu();
			this.menuItem3 = new WorkTracer.Windows.Forms.MenuItem();
			this.menuItem13 = new WorkTracer.Windows.Forms.MenuItem();
			this.menuItem4 = new WorkTracer.Windows.Forms.MenuItem();
			this.menuItem6 = new WorkTracer.Windows.Forms.MenuItem();
			this.menuItem14 = new WorkTracer.Windows.Forms.MenuItem();
			this.menuItem15 = new WorkTracer.Windows.Forms.MenuItem();
			this.menuItem16 = new WorkTracer.Windows.Forms.MenuItem();
			this.openFileDialog2 = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.panel1 = new System.Windows.Forms.Panel();
			this.contextMenuClear = new WorkTracer.Windows.Forms.ContextMenu();
			this.menuItem17 = new WorkTracer.Windows.Forms.MenuItem();
			this.btn_Lic = new WorkTracer.Windows.Forms.Button();
			this.btn_Act = new WorkTracer.Windows.Forms.Button();
			this.label60 = new System.Windows.Forms.Label();
			this.label36 = new System.Windows.Forms.Label();
			this.label55 = new System.Windows.Forms.Label();
			this.panel.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// pictureBox5
			// 
			this.pictureBox5.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left));
			this.pictureBox5.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBox5.BackgroundImage")));
			this.pictureBox5.Location = new System.Drawing.Point(0, 60);
			this.pictureBox5.Name = "pictureBox5";
			this.pictureBox5.Size = new System.Drawing.Size(42, 342);
			this.pictureBox5.TabIndex = 8;
			this.pictureBox5.TabStop = false;
			// 
			// lt
			// 
			this.lt.Image = ((System.Drawing.Image)(resources.GetObject("lt.Image")));
			this.lt.Location = new System.Drawing.Point(0, 0);
			this.lt.Name = "lt";
			this.lt.Size = new System.Drawing.Size(92, 60);
			this.lt.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.lt.TabIndex = 5;
			this.lt.TabStop = false;
			// 
			// rt
			// 
			this.rt.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
			this.rt.Image = ((System.Drawing.Image)(resources.GetObject("rt.Image")));
			this.rt.Location = new System.Drawing.Point(505, 0);
			this.rt.Name = "rt";
			this.rt.Size = new System.Drawing.Size(91, 60);
			this.rt.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.rt.TabIndex = 4;
			this.rt.TabStop = false;
			// 
			// rb
			// 
			this.rb.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.rb.Image = ((System.Drawing.Image)(resources.GetObject("rb.Image")));
			this.rb.Location = new System.Drawing.Point(506, 400);
			this.rb.Name = "rb";
			this.rb.Size = new System.Drawing.Size(90, 62);
			this.rb.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.rb.TabIndex = 2;
			this.rb.TabStop = false;
			// 
			// lb
			// 
			this.lb.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.lb.Image = ((System.Drawing.Image)(resources.GetObject("lb.Image")));
			this.lb.Location = new System.Drawing.Point(0, 402);
			this.lb.Name = "lb";
			this.lb.Size = new System.Drawing.Size(93, 60);
			this.lb.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.lb.TabIndex = 3;
			this.lb.TabStop = false;
			// 
			// edge_Right
			// 
			this.edge_Right.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.edge_Right.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("edge_Right.BackgroundImage")));
			this.edge_Right.Location = new System.Drawing.Point(553, 60);
			this.edge_Right.Name = "edge_Right";
			this.edge_Right.Size = new System.Drawing.Size(43, 341);
			this.edge_Right.TabIndex = 9;
			this.edge_Right.TabStop = false;
			// 
			// edge_Top
			// 
			this.edge_Top.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.edge_Top.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("edge_Top.BackgroundImage")));
			this.edge_Top.Location = new System.Drawing.Point(92, 0);
			this.edge_Top.Name = "edge_Top";
			this.edge_Top.Size = new System.Drawing.Size(413, 43);
			this.edge_Top.TabIndex = 6;
			this.edge_Top.TabStop = false;
			// 
			// edge_Bottom
			// 
			this.edge_Bottom.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.edge_Bottom.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("edge_Bottom.BackgroundImage")));
			this.edge_Bottom.Location = new System.Drawing.Point(92, 419);
			this.edge_Bottom.Name = "edge_Bottom";
			this.edge_Bottom.Size = new System.Drawing.Size(414, 43);
			this.edge_Bottom.TabIndex = 7;
			this.edge_Bottom.TabStop = false;
			// 
			// label10
			// 
			this.label10.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label10.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(150)), ((System.Byte)(107)), ((System.Byte)(75)));
			this.label10.Location = new System.Drawing.Point(62, 54);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(471, 23);
			this.label10.TabIndex = 10;
			this.label10.Text = "此¹Ú½××ïß®ÂÌÔèÊ¦ÃæÄ¯Ô°£®ä¯Ôð½²";
			this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label11
			// 
			this.label11.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label11.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(150)), ((System.Byte)(107)), ((System.Byte)(75)));
			this.label11.Location = new System.Drawing.Point(65, 90);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(460, 23);
			this.label11.TabIndex = 10;
			this.label11.Text = "Л§Ôí¸×ÌìÕþæ·ÐÅ¾íÕÊÌ¾";
			this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// panel
			// 
			this.panel.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.panel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
			this.panel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel.Controls.Add(this.label14);
			this.panel.Controls.Add(this.label4);
			this.panel.Controls.Add(this.label2);
			this.panel.Controls.Add(this.label15);
			this.panel.Controls.Add(this.lt);
			this.panel.Controls.Add(this.rt);
			this.panel.Controls.Add(this.pictureBox5);
			this.panel.Controls.Add(this.edge_Right);
			this.panel.Controls.Add(this.edge_Top);
			this.panel.Controls.Add(this.edge_Bottom);
			this.panel.Controls.Add(this.label10);
			this.panel.Controls.Add(this.label11);
			this.panel.Controls.Add(this.label6);
			this.panel.Controls.Add(this.label9);
			this.panel.Controls.Add(this.label13);
			this.panel.Controls.Add(this.label16);
			this.panel.Controls.Add(this.label18);
			this.panel.Controls.Add(this.label30);
			this.panel.Controls.Add(this.label32);
			this.panel.Controls.Add(this.label34);
			this.panel.Controls.Add(this.label37);
			this.panel.Controls.Add(this.label51);
			this.panel.Controls.Add(this.label49);
			this.panel.Controls.Add(this.label47);
			this.panel.Controls.Add(this.label45);
			this.panel.Controls.Add(this.label57);
			this.panel.Controls.Add(this.label38);
			this.panel.Controls.Add(this.label59);
			this.panel.Controls.Add(this.label60);
			this.panel.Controls.Add(this.label36);
			this.panel.Controls.Add(this.label55);
			this.panel.Controls.Add(this.rb);
			this.panel.Controls.Add(this.lb);
			this.panel.FirstColor = System.Drawing.Color.White;
			this.panel.ForeColor = System.Drawing.SystemColors.ControlText;
			this.panel.Location = new System.Drawing.Point(12, 12);
			this.panel.Name = "panel";
			this.panel.SecondColor = System.Drawing.Color.LightGray;
			this.panel.Size = new System.Drawing.Size(597, 463);
			this.panel.TabIndex = 0;
			this.panel.Theme = WorkTracer.Windows.Forms.ControlThemes.Custom;
			// 
			// label4
			// 
			this.label4.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label4.Location = new System.Drawing.Point(390, 164);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(106, 2);
			this.label4.TabIndex = 10;
			// 
			// label2
			// 
			this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label2.Location = new System.Drawing.Point(174, 164);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(171, 2);
			this.label2.TabIndex = 10;
			// 
			// label15
			// 
			this.label15.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label15.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(118)), ((System.Byte)(66)), ((System.Byte)(61)));
			this.label15.Location = new System.Drawing.Point(63, 147);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(108, 19);
			this.label15.TabIndex = 11;
			this.label15.Text = "×·Çò¸ÏÊÉÃûÖ§©ÃºÅ£º";
			this.label15.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label6
			// 
			this.label6.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label6.Location = new System.Drawing.Point(73, 80);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(448, 2);
			this.label6.TabIndex = 10;
			// 
			// label9
			// 
			this.label9.ForeColor = System.Drawing.Color.Black;
			this.label9.Location = new System.Drawing.Point(170, 136);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(178, 27);
			this.label9.TabIndex = 11;
			this.label9.Text = "D041-041-123-044-039-044-046-056";
			this.label9.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// label13
			// 
			this.label13.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label13.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(118)), ((System.Byte)(66)), ((System.Byte)(61)));
			this.label13.Location = new System.Drawing.Point(340, 147);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(50, 19);
			this.label13.TabIndex = 11;
			this.label13.Text = "Èûæ°ÈÆ£º";
			this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label16
			// 
			this.label16.ForeColor = System.Drawing.Color.Black;
			this.label16.Location = new System.Drawing.Point(390, 128);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(104, 35);
			this.label16.TabIndex = 11;
			this.label16.Text = "D041-041-123-044-039-044-046-056";
			this.label16.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// label18
			// 
			this.label18.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label18.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(118)), ((System.Byte)(66)), ((System.Byte)(61)));
			this.label18.Location = new System.Drawing.Point(51, 181);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(120, 19);
			this.label18.TabIndex = 11;
			this.label18.Text = "ÊÑÊþ´×Í¬ÂíÓåÅ¾è¢ÈÀ£º";
			this.label18.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label30
			// 
			this.label30.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label30.Location = new System.Drawing.Point(174, 199);
			this.label30.Name = "label30";
			this.label30.Size = new System.Drawing.Size(322, 2);
			this.label30.TabIndex = 10;
			// 
			// label32
			// 
			this.label32.ForeColor = System.Drawing.Color.Black;
			this.label32.Location = new System.Drawing.Point(185, 170);
			this.label32.Name = "label32";
			this.label32.Size = new System.Drawing.Size(301, 27);
			this.label32.TabIndex = 11;
			this.label32.Text = "Ô°Ô½ÀüÌì×ÓÅ¾À¤Ê¦";
			this.label32.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// label34
			// 
			this.label34.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label34.Location = new System.Drawing.Point(174, 268);
			this.label34.Name = "label34";
			this.label34.Size = new System.Drawing.Size(322, 2);
			this.label34.TabIndex = 10;
			// 
			// label38
			// 
			this.label38.ForeColor = System.Drawing.Color.Black;
			this.label38.Location = new System.Drawing.Point(185, 237);
			this.label38.Name = "label38";
			this.label38.Size = new System.Drawing.Size(301, 30);
			this.label38.TabIndex = 11;
			this.label38.Text = "Ê¼ÃÇÉÏÊÅÓÚ°×·ÐÔÅ¾í";
			this.label38.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// label37
			// 
			this.label37.ForeColor = System.Drawing.Color.Black;
			this.label37.Location = new System.Drawing.Point(185, 205);
			this.label37.Name = "label37";
			this.label37.Size = new System.Drawing.Size(301, 27);
			this.label37.TabIndex = 11;
			this.label37.Text = "¸ÒÖ¦ºä´×Í¬ÊÉÅ¾èÏákÏÊ¦Ê";
			this.label37.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// label51
			// 
			this.label51.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label51.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(118)), ((System.Byte)(66)), ((System.Byte)(61)));
			this.label51.Location = new System.Drawing.Point(53, 214);
			this.label51.Name = "label51";
			this.label51.Size = new System.Drawing.Size(118, 19);
			this.label51.TabIndex = 11;
			this.label51.Text = "Ö®Ð¾Ö¦ºä´×É£Æ»Æ£:";
			this.label51.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label49
			// 
			this.label49.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label49.Location = new System.Drawing.Point(174, 234);
			this.label49.Name = "label49";
			this.label49.Size = new System.Drawing.Size(322, 2);
			this.label49.TabIndex = 10;
			// 
			// label47
			// 
			this.label47.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label47.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(118)), ((System.Byte)(66)), ((System.Byte)(61)));
			this.label47.Location = new System.Drawing.Point(48, 284);
			this.label47.Name = "label47";
			this.label47.Size = new System.Drawing.Size(123, 19);
			this.label47.TabIndex = 11;
			this.label47.Text = "ÒÁË¿¸×Ê¦É£Æ»Æ£:";
			this.label47.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label45
			// 
			this.label45.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label45.Location = new System.Drawing.Point(174, 306);
			this.label45.Name = "label45";
			this.label45.Size = new System.Drawing.Size(322, 2);
			this.label45.TabIndex = 10;
			// 
			// label59
			// 
			this.label59.ForeColor = System.Drawing.Color.Black;
			this.label59.Location = new System.Drawing.Point(185, 272);
			this.label59.Name = "label59";
			this.label59.Size = new System.Drawing.Size(301, 31);
			this.label59.TabIndex = 11;
			this.label59.Text = "µÙßÔÐÄÈÊØìáÔìÐ§£";
			this.label59.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// label57
			// 
			this.label57.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label57.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(118)), ((System.Byte)(66)), ((System.Byte)(61)));
			this.label57.Location = new System.Drawing.Point(50, 249);
			this.label57.Name = "label57";
			this.label57.Size = new System.Drawing.Size(121, 19);
			this.label57.TabIndex = 11;
			this.label57.Text = "ÏÊÐþÑØÏã»¥ê¢£:";
			this.label57.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label14
			// 
			this.label14.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label14.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(118)), ((System.Byte)(66)), ((System.Byte)(61)));
			this.label14.Location = new System.Drawing.Point(49, 351);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(501, 67);
			this.label14.TabIndex = 11;
			this.label14.Text = "ÊÉÃÇËÆàìÔÓÔÓ°ü¶³ üÛÇ¶ÅÌÔìÐ§Æ¥£ÒãÔìÐ§Ë¦ÀÍµÞËÆÍÆÔÆÅÌÀÏÒÐÔÐÆé¡£";
			this.label14.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// contextMenu1
			// 
			this.contextMenu1.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(171)), ((System.Byte)(171)), ((System.Byte)(171)));
			this.contextMenu1.ItemHeight = 20;
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																			  this.menuItem1,
																			  this.menuItem5,
																			  this.menuItem2});
			this.contextMenu1.SecondColor = System.Drawing.Color.DarkGray;
			this.contextMenu1.Theme = WorkTracer.Windows.Forms.ControlThemes.Custom;
			this.contextMenu1.WidthMin = 0;
			// 
			// menuItem1
			// 
			this.menuItem1.ID = 0;
			this.menuItem1.Image = null;
			this.menuItem1.Index = 0;
			this.menuItem1.OwnerDraw = true;
			this.menuItem1.Text = "Theme/Style/Skin";
			this.menuItem1.Value = null;
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.ID = 0;
			this.menuItem5.Image = null;
			this.menuItem5.Index = 1;
			this.menuItem5.OwnerDraw = true;
			this.menuItem5.Text = "-";
			this.menuItem5.Value = null;
			// 
			// menuItem2
			// 
			this.menuItem2.ID = 0;
			this.menuItem2.Image = null;
			this.menuItem2.Index = 2;
			this.menuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																			   this.menuItem7,
																			   this.menuItem10,
																			   this.menuItem11,
																			   this.menuItem9,
																			   this.menuItem8});
			this.menuItem2.OwnerDraw = true;
			this.menuItem2.Text = "Language/ÂÔì»í¦/Valodat/aðaiða";
			this.menuItem2.Value = null;
			// 
			// menuItem7
			// 
			this.menuItem7.ID = 0;
			this.menuItem7.Image = null;
			this.menuItem7.Index = 0;
			this.menuItem7.OwnerDraw = true;
			this.menuItem7.Text = "Hanyu/Omodev/Gwerin/ÃÔÍéÑÞ";
			this.menuItem7.Value = null;
			this.menuItem7.Click += new System.EventHandler(this.menuItem7_Click);
			// 
			// menuItem10
			// 
			this.menuItem10.ID = 0;
			this.menuItem10.Image = null;
			this.menuItem10.Index = 1;
			this.menuItem10.OwnerDraw = true;
			this.menuItem10.Text = "English/Eingelesch/Engels/í­Àê";
			this.menuItem10.Value = null;
			this.menuItem10.Click += new System.EventHandler(this.menuItem10_Click);
			// 
			// menuItem11
			// 
			this.menuItem11.ID = 0;
			this.menuItem11.Image = null;
			this.menuItem11.Index = 2;
			this.menuItem11.OwnerDraw = true;
			this.menuItem11.Text = "-";
			this.menuItem11.Value = null;
			// 
			// menuItem9
			// 
			this.menuItem9.ID = 0;
			this.menuItem9.Image = null;
			this.menuItem9.Index = 3;
			this.menuItem9.OwnerDraw = true;
			this.menuItem9.Text = "Customize";
			this.menuItem9.Value = null;
			this.menuItem9.Click += new System.EventHandler(this.menuItem9_Click);
			// 
			// menuItem8
			// 
			this.menuItem8.ID = 0;
			this.menuItem8.Image = null;
			this.menuItem8.Index = 4;
			this.menuItem8.OwnerDraw = true;
			this.menuItem8.Text = "Reload";
			this.menuItem8.Value = null;
			this.menuItem8.Click += new System.EventHandler(this.menuItem8_Click);
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.Filter = "License Project Files (*.lic)|*.lic";
			this.openFileDialog1.InitialDirectory = "c:/";
			this.openFileDialog1.RestoreDirectory = true;
			this.openFileDialog1.ShowReadOnly = true;
			// 
			// contextMenu
			// 
			this.contextMenu.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(171)), ((System.Byte)(171)), ((System.Byte)(171)));
			this.contextMenu.ItemHeight = 20;
			this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																			  this.menuItem3,
																			  this.menuItem13,
																			  this.menuItem4});
			this.contextMenu.SecondColor = System.Drawing.Color.DarkGray;
			this.contextMenu.Theme = WorkTracer.Windows.Forms.ControlThemes.Custom;
			this.contextMenu.WidthMin = 0;
			// 
			// menuItem3
			// 
			this.menuItem3.ID = 0;
			this.menuItem3.Image = null;
			this.menuItem3.Index = 0;
			this.menuItem3.OwnerDraw = true;
			this.menuItem3.Text = "£ÔÃ»¸×Ê¦ÉñÌÞ£";
			this.menuItem3.Value = null;
			this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
			// 
			// menuItem13
			// 
			this.menuItem13.ID = 0;
			this.menuItem13.Image = null;
			this.menuItem13.Index = 1;
			this.menuItem13.OwnerDraw = true;
			this.menuItem13.Text = "-";
			this.menuItem13.Value = null;
			// 
			// menuItem4
			// 
			this.menuItem4.ID = 0;
			this.menuItem4.Image = null;
			this.menuItem4.Index = 2;
			this.menuItem4.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																			   this.menuItem6,
																			   this.menuItem14,
																			   this.menuItem15,
																			   this.menuItem16});
			this.menuItem4.OwnerDraw = true;
			this.menuItem4.Text = "Manual Methods";
			this.menuItem4.Value = null;
			// 
			// menuItem6
			// 
			this.menuItem6.ID = 0;
			this.menuItem6.Image = null;
			this.menuItem6.Index = 0;
			this.menuItem6.OwnerDraw = true;
			this.menuItem6.Text = "By e-mail";
			this.menuItem6.Value = null;
			this.menuItem6.Click += new System.EventHandler(this.menuItem6_Click);
			// 
			// menuItem14
			// 
			this.menuItem14.ID = 0;
			this.menuItem14.Image = null;
			this.menuItem14.Index = 1;
			this.menuItem14.OwnerDraw = true;
			this.menuItem14.Text = "-";
			this.menuItem14.Value = null;
			// 
			// menuItem15
			// 
			this.menuItem15.ID = 0;
			this.menuItem15.Image = null;
			this.menuItem15.Index = 2;
			this.menuItem15.OwnerDraw = true;
			this.menuItem15.Text = "Send file";
			this.menuItem15.Value = null;
			this.menuItem15.Click += new System.EventHandler(this.menuItem15_Click);
			// 
			// menuItem16
			// 
			this.menuItem16.ID = 0;
			this.menuItem16.Image = null;
			this.menuItem16.Index = 3;
			this.menuItem16.OwnerDraw = true;
			this.menuItem16.Text = "Input code";
			this.menuItem16.Value = null;
			this.menuItem16.Click += new System.EventHandler(this.menuItem16_Click);
			// 
			// openFileDialog2
			// 
			this.openFileDialog2.Filter = "License Key Files (*.key)|*.key";
			this.openFileDialog2.RestoreDirectory = true;
			this.openFileDialog2.ShowReadOnly = true;
			// 
			// saveFileDialog1
			// 
			this.saveFileDialog1.DefaultExt = "*.key";
			this.saveFileDialog1.FileName = "doc1";
			this.saveFileDialog1.Filter = "License Key Files (*.key)|*.key";
			this.saveFileDialog1.FilterIndex = 0;
			this.saveFileDialog1.RestoreDirectory = true;
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.panel1.AutoScroll = true;
			this.panel1.AutoScrollMinSize = new System.Drawing.Size(616, 508);
			this.panel1.ContextMenu = this.contextMenuClear;
			this.panel1.Controls.Add(this.btn_Lic);
			this.panel1.Controls.Add(this.btn_Act);
			this.panel1.Controls.Add(this.panel);
			this.panel1.Location = new System.Drawing.Point(2, 2);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(624, 512);
			this.panel1.TabIndex = 8;
			// 
			// contextMenuClear
			// 
			this.contextMenuClear.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(171)), ((System.Byte)(171)), ((System.Byte)(171)));
			this.contextMenuClear.ItemHeight = 20;
			this.contextMenuClear.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																			  this.menuItem17});
			this.contextMenuClear.SecondColor = System.Drawing.Color.DarkGray;
			this.contextMenuClear.Theme = WorkTracer.Windows.Forms.ControlThemes.Custom;
			this.contextMenuClear.WidthMin = 0;
			// 
			// menuItem17
			// 
			this.menuItem17.ID = 0;
			this.menuItem17.Image = null;
			this.menuItem17.Index = 0;
			this.menuItem17.OwnerDraw = true;
			this.menuItem17.Text = "Clear current actions";
			this.menuItem17.Value = null;
			this.menuItem17.Click += new System.EventHandler(this.menuItem17_Click);
			// 
			// btn_Lic
			// 
			this.btn_Lic.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.btn_Lic.BackColor = System.Drawing.SystemColors.Control;
			this.btn_Lic.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.btn_Lic.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btn_Lic.Image = ((System.Drawing.Image)(resources.GetObject("button1.Image")));
			this.btn_Lic.ImageAlign = System.Drawing.ContentAlignment.BottomLeft;
			this.btn_Lic.Location = new System.Drawing.Point(313, 481);
			this.btn_Lic.Name = "btn_Lic";
			this.btn_Lic.SecondColor = System.Drawing.Color.DarkGray;
			this.btn_Lic.Size = new System.Drawing.Size(129, 24);
			this.btn_Lic.TabIndex = 9;
			this.btn_Lic.Text = "License Actions";
			this.btn_Lic.Click += new System.EventHandler(this.btn_Lic_Click);
			// 
			// btn_Act
			// 
			this.btn_Act.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.btn_Act.BackColor = System.Drawing.SystemColors.Control;
			this.btn_Act.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.btn_Act.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btn_Act.Image = ((System.Drawing.Image)(resources.GetObject("btn_Act.Image")));
			this.btn_Act.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btn_Act.Location = new System.Drawing.Point(177, 481);
			this.btn_Act.Name = "btn_Act";
			this.btn_Act.SecondColor = System.Drawing.Color.DarkGray;
			this.btn_Act.Size = new System.Drawing.Size(129, 24);
			this.btn_Act.TabIndex = 8;
			this.btn_Act.Text = "Activation Actions";
			this.btn_Act.Click += new System.EventHandler(this.btn_Act_Click);
			// 
			// label60
			// 
			this.label60.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label60.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(118)), ((System.Byte)(66)), ((System.Byte)(61)));
			this.label60.Location = new System.Drawing.Point(48, 323);
			this.label60.Name = "label60";
			this.label60.Size = new System.Drawing.Size(123, 19);
			this.label60.TabIndex = 11;
			this.label60.Text = "ÊÑÊþ´×Í¬ÊÆ·¡©ÃºÅ£º";
			this.label60.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label36
			// 
			this.label36.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label36.Location = new System.Drawing.Point(174, 346);
			this.label36.Name = "label36";
			this.label36.Size = new System.Drawing.Size(322, 2);
			this.label36.TabIndex = 10;
			// 
			// label55
			// 
			this.label55.ForeColor = System.Drawing.Color.Black;
			this.label55.Location = new System.Drawing.Point(185, 315);
			this.label55.Name = "label55";
			this.label55.Size = new System.Drawing.Size(301, 27);
			this.label55.TabIndex = 11;
			this.label55.Text = "-";
			this.label55.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// LicCont1Class
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.panel1);
			this.ForeColor = System.Drawing.SystemColors.WindowText;
			this.Name = "LicCont1Class";
			this.Size = new System.Drawing.Size(627, 515);
			this.panel.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		protected void RecreateLocalText()
		{
			// Clears the six value labels that OnLicCheck fills later.
			label38.Text = emptyString;
			label16.Text = emptyString;
			label9.Text = emptyString;
			label32.Text = emptyString;
			label59.Text = emptyString;
			label37.Text = emptyString;

			// Each dialog title and filter is replaced by its translation, taken from its current
			// text.
			this.openFileDialog1.Title = LocalText.Translate(this.openFileDialog1.Title);
			this.openFileDialog1.Filter = LocalText.Translate(this.openFileDialog1.Filter);
			this.openFileDialog2.Title = LocalText.Translate(this.openFileDialog2.Title);
			this.openFileDialog2.Filter = LocalText.Translate(this.openFileDialog2.Filter);
			this.saveFileDialog1.Title = LocalText.Translate(this.saveFileDialog1.Title);
			this.saveFileDialog1.Filter = LocalText.Translate(this.saveFileDialog1.Filter);

			// The caption labels are translated in place by passing the control itself.
			LocalText.Translate(this.label57);
			LocalText.Translate(this.label13);
			LocalText.Translate(this.label10);
			LocalText.Translate(this.label11);
			LocalText.Translate(this.label47);
			LocalText.Translate(this.label15);
			LocalText.Translate(this.label18);
			LocalText.Translate(this.label51);
			LocalText.Translate(this.label14);
			LocalText.Translate(this.label60);
			this.btn_Act.Text = LocalText.Translate(this.btn_Act.Text);
			this.btn_Lic.Text = LocalText.Translate(this.btn_Lic.Text);

			// Whole menus are translated, so every item text in them goes through LocalText.
			LocalText.Translate(this.contextMenu1);
			LocalText.Translate(this.contextMenu);
			LocalText.Translate(this.contextMenuClear);

			// Menu icons are looked up by file name through LocalText.GetImage; menuItem4 and
			// menuItem15 share one image.
			this.menuItem1.Image = LocalText.GetImage("Menu_3_16.gif");
			this.menuItem7.Image = LocalText.GetImage("Menu_2_16.gif");
			this.menuItem10.Image = LocalText.GetImage("Menu_8_16.gif");
			this.menuItem9.Image = LocalText.GetImage("Menu_p.gif");
			this.menuItem8.Image = LocalText.GetImage("Menu_r_16.gif");
			this.menuItem3.Image = LocalText.GetImage("Menu_t_16.gif");
			this.menuItem4.Image = LocalText.GetImage("Menu_5_16.gif");
			this.menuItem6.Image = LocalText.GetImage("Menu_6_16.gif");
			this.menuItem15.Image = LocalText.GetImage("Menu_5_16.gif");
			this.menuItem16.Image = LocalText.GetImage("Menu_m_16.gif");
		}

		/// <summary>
		/// Runs OnLicCheck on a thread-pool thread through the cached delegate; no callback is
		/// passed and EndInvoke is not called, so the boolean result is discarded.
		/// </summary>
		private void ThrOnLicCheck(bool fl_reload)
		{
			if(schOnLicCheck == null)
				schOnLicCheck = new OnLicCheckHandler(OnLicCheck);
			schOnLicCheck.BeginInvoke(fl_reload, null, null);
		}

		/// <summary>
		/// Returns Globals.License.IsEnable after updating the view, or false after logging an
		/// exception. It runs on a worker thread when started by ThrOnLicCheck and directly on the
		/// calling thread elsewhere. Label, color and enable changes go through the
		/// ControlAsynkTools helpers; only menuItem17.Enabled is set directly.
		/// </summary>
		protected bool OnLicCheck(bool fl_reload)
		{
			try
			{
				// Only a reload builds a new License from the files on disk; with false, the
				// existing Globals.License is shown as is.
				if(fl_reload)
					Globals.License = new WorkTracer.License(Globals.ProjectName);
				// Clearing is offered when the license file or the activation file exists,
				// whatever their content.
				if(System.IO.File.Exists(WorkTracer.License.GetLicenseFileName(Globals.ProjectName))
					|| System.IO.File.Exists(WorkTracer.License.GetActivationFileName(Globals.ProjectName)))
				{
					this.menuItem17.Enabled = true;
				}
				else
				{
					this.menuItem17.Enabled = false;
				}

				WorkTracer.ControlAsynkTools.SetControlText(this, this.label55
					,LocalText.Translate("Ñéû÷×ÛÌìôÆ") + "£º" + Globals.Version.ToString());

				// An enabled license gets a green status and the license count; otherwise the
				// status is red and the detail depends on whether a license exists.
				if( Globals.License.IsEnable )
				{
					WorkTracer.ControlAsynkTools.SetControlForeColor(this, this.label59
						,System.Drawing.Color.DarkGreen);
					WorkTracer.ControlAsynkTools.SetControlText(this, this.label59
						,Globals.License.Description);

					// A negative AmountOfLicenses shows a translated word instead of a number; for
					// example 5 gives the prefix, the separator and "5".
					string amount_of_licences = "";
					if(Globals.License.AmountOfLicenses >= 0)
					{
						amount_of_licences = LocalText.Translate("à¶ËÄ´×àì") + "£º" + Globals.License.AmountOfLicenses.ToString();
					}
					else
					{
						amount_of_licences = LocalText.Translate("à¶ËÄ´×àì") + "£º" + LocalText.Translate("£Ö");
					}

					WorkTracer.ControlAsynkTools.SetControlForeColor(this, this.label55
						,System.Drawing.Color.DarkGreen);
					WorkTracer.ControlAsynkTools.SetControlText(this, this.label55
						,amount_of_licences);

					WorkTracer.ControlAsynkTools.SetControlText(this, this.label14
						,LocalText.Translate("Ñì½Ö¼´×øÔªÕüìÐºãäëÚ"));
				}
				else
				{
					WorkTracer.ControlAsynkTools.SetControlForeColor(this, this.label59
						,System.Drawing.Color.Red);
					WorkTracer.ControlAsynkTools.SetControlText(this, this.label59
						, Globals.License.Description);


					// With no license file, placeholder values fill the fields: project title,
					// dashes for user and company, and today's date.
					if(!Globals.License.IsLicenseExist)
					{
						WorkTracer.ControlAsynkTools.SetControlText(this, this.label9
							,emptyString);

						WorkTracer.ControlAsynkTools.SetControlText(this, this.label32
							, Globals.ProjectTitle);
						WorkTracer.ControlAsynkTools.SetControlText(this, this.label37
							,"-");
						WorkTracer.ControlAsynkTools.SetControlText(this, this.label38
							,"-");

						WorkTracer.ControlAsynkTools.SetControlText(this, this.label16
							,System.DateTime.Now.ToShortDateString());

						WorkTracer.ControlAsynkTools.SetControlForeColor(this, this.label14
							,System.Drawing.Color.Red);
						string s13 = LocalText.Translate("^^==support#contact.example,Util Code: here-place-OK==^^") + StringCipher.Decode("ᙧᙨ");

						WorkTracer.ControlAsynkTools.SetControlText(this, this.label14
							,s13);
					}
					else
					{
						WorkTracer.ControlAsynkTools.SetControlForeColor(this, this.label14
							,System.Drawing.Color.FromArgb(118,66,61));

						string amount_of_licences = "";
						if(Globals.License.AmountOfLicenses >= 0)
						{
							amount_of_licences = LocalText.Translate("à¶ËÄ´×àì") + "£º" + Globals.License.AmountOfLicenses.ToString();
						}
						else
						{
							amount_of_licences = LocalText.Translate("à¶ËÄ´×àì") + "£º" + LocalText.Translate("£Ö");
						}

						WorkTracer.ControlAsynkTools.SetControlForeColor(this, this.label55
							,System.Drawing.Color.DarkGreen);
						WorkTracer.ControlAsynkTools.SetControlText(this, this.label55
							,amount_of_licences);

						WorkTracer.ControlAsynkTools.SetControlText(this, this.label14
							,LocalText.Translate("Ì×ïÁÕýèîÔìÕý¶ðö¤¼×ÔìÕýÕÌùÈë«½£¸ÏÀÆê¯°èÏàÉÈÊ±"));
					}

					// Both buttons are enabled here, but the block further down sets the final
					// enable state from IsLicenseExist and IsActivated.
					WorkTracer.ControlAsynkTools.SetControlEnable(this
						,this.btn_Act, true);
					WorkTracer.ControlAsynkTools.SetControlEnable(this
						,this.btn_Lic, true);
				}

				// Fills the license fields from the loaded license whenever one exists, whether or
				// not it is enabled.
				if(Globals.License.IsLicenseExist)
				{
					if(Globals.License.ProjectName == Globals.ProjectName)
					{
						WorkTracer.ControlAsynkTools.SetControlText(this, this.label32
							, Globals.ProjectTitle);
					}
					else
					{
						WorkTracer.ControlAsynkTools.SetControlText(this, this.label32
							,Globals.License.ProjectName);
					}

					WorkTracer.ControlAsynkTools.SetControlText(this, this.label9
						,Globals.License.LicenseNumber);

					WorkTracer.ControlAsynkTools.SetControlText(this, this.label16
						,Globals.License.IssueDate.ToLongDateString());
					// Reads back the text just set; a long date longer than 20 characters is
					// replaced by the short date so it fits the label.
					if(this.label16.Text.Length > 20)
					{
						WorkTracer.ControlAsynkTools.SetControlText(this, this.label16
							,Globals.License.IssueDate.ToShortDateString());
					}

					WorkTracer.ControlAsynkTools.SetControlText(this, this.label37
						,Globals.License.UserName);

					WorkTracer.ControlAsynkTools.SetControlText(this, this.label38
						,Globals.License.CompanyName);
				}

				// Button rule: no license enables only btn_Lic; a license that is not activated
				// enables only btn_Act; an activated license enables neither.
				if(!Globals.License.IsLicenseExist)
				{
					WorkTracer.ControlAsynkTools.SetControlEnable(this
						,this.btn_Act
						,false);
					WorkTracer.ControlAsynkTools.SetControlEnable(this
						,this.btn_Lic
						,true);
				}
				else
				{
					if(!Globals.License.IsActivated)
					{
						WorkTracer.ControlAsynkTools.SetControlEnable(this
							,this.btn_Act
							,true);
						WorkTracer.ControlAsynkTools.SetControlEnable(this
							,this.btn_Lic
							,false);
					}
					else
					{
						WorkTracer.ControlAsynkTools.SetControlEnable(this
							,this.btn_Act
							,false);
						WorkTracer.ControlAsynkTools.SetControlEnable(this
							,this.btn_Lic
							,false);
					}
				}

				return Globals.License.IsEnable;
			}
			catch(System.Exception e)
			{
				// Any failure, such as an unreadable license file, is logged and the check reports
				// false.
				WorkTracer.MessagesStream.Exception(e);
				return false;
			}
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			// Proxy settings are edited modally; only on OK does the background online activation
			// start.
			Dialogs.ProxySettingsForm DlgWebProxyManager = new Dialogs.ProxySettingsForm();
			DialogResult dlg_res = DlgWebProxyManager.ShowDialog(this);
			if(dlg_res != DialogResult.OK)
				return;

			this.ScheduleReloadNL();
		}

		private void menuItem7_Click(object sender, System.EventArgs e)
		{
			// Does nothing when no license is loaded, because the built text needs license data.
			if(!Globals.License.IsLicenseExist)
				return;

			string line_break = StringCipher.Decode("ᙧ");
			string field_end = StringCipher.Decode("ᚄ");

			// Builds one string from the support address, a subject with project name and build
			// number, and a body of date and time, project name, build number, BuindingID and
			// license number, each followed by the field separator.
			string address = "" + Globals.SupportAddress;
			string subject = "" + Globals.ProjectName + StringCipher.Decode("ᙽᚆ") + Globals.BuildNumber + StringCipher.Decode("ᚆ");

			string body = "";
			body += "";
			body += line_break;
			body += "" + System.DateTime.Now.ToShortDateString() + " " + System.DateTime.Now.ToShortTimeString() + field_end;
			body += line_break;
			body += "" + Globals.ProjectName + field_end;
			body += line_break;
			body += "" + Globals.BuildNumber + field_end;
			body += line_break;
			body += "" + Globals.License.BuindingID + field_end;
			body += line_break;

			// Reading LicenseNumber is guarded; if it throws, an empty value is used and the rest
			// of the text is still built.
			string license_number = emptyString;
			try
			{
				license_number = Globals.License.LicenseNumber;
			}
			catch
			{
			}
			body += "" + license_number + field_end;
			body += line_break;
			body += "";
			body += line_break;
			body += line_break;
			body += "";
			body += line_break;

			string url = address + subject + body;
			// Removing all spaces and line-break sequences makes the string one unbroken token, so
			// the date and time also run together.
			url = url.Replace(" ", "");
			url = url.Replace(line_break, "");

			// The finished string goes to the shell through Process.Start, which opens whatever
			// handler is registered for it.
			System.Diagnostics.Process.Start(url);
		}

		private void menuItem10_Click(object sender, System.EventArgs e)
		{
			if(!Globals.License.IsLicenseExist)
				return;

			// Same content as menuItem7_Click, but written to a file chosen in the .key save
			// dialog; cancelling writes nothing.
			if(this.saveFileDialog1.ShowDialog(this) != DialogResult.OK)
				return;

			string file_name = this.saveFileDialog1.FileName;
			string line_break = StringCipher.Decode("ᙧ");
			string field_end = StringCipher.Decode("ᚄ");

			string address = "" + Globals.SupportAddress;
			string subject = "" + Globals.ProjectName + StringCipher.Decode("ᙽᚆ") + Globals.BuildNumber + StringCipher.Decode("ᚆ");

			string body = "";
			body += "";
			body += line_break;
			body += "" + System.DateTime.Now.ToShortDateString() + " " + System.DateTime.Now.ToShortTimeString() + field_end;
			body += line_break;
			body += "" + Globals.ProjectName + field_end;
			body += line_break;
			body += "" + Globals.BuildNumber + field_end;
			body += line_break;
			body += "" + Globals.License.BuindingID + field_end;
			body += line_break;

			string license_number = "";
			try
			{
				license_number = Globals.License.LicenseNumber;
			}
			catch
			{
			}
			body += "" + license_number + field_end;
			body += line_break;
			body += "";
			body += line_break;
			body += line_break;
			body += "";
			body += line_break;

			// Joins address, subject and body with two separator strings into one request, then
			// strips spaces and line breaks as the other builders do.
			string request = address + StringCipher.Decode("᚜") + subject + StringCipher.Decode("ᚃ") + body;
			request = request.Replace(" ", "");
			request = request.Replace(line_break, "");

			if(file_name.IndexOf("") >= 0)
			{
				try
				{
					// Writes the request between two empty lines; write errors are shown to the
					// user instead of propagating.
					System.IO.StreamWriter writer = new System.IO.StreamWriter(file_name);
					writer.WriteLine("");
					writer.WriteLine("" + request + "");
					writer.WriteLine("");
					writer.Close();
				}
				catch(System.Exception err)
				{
					WorkTracer.MessagesStream.ShowMessageError(this, err.Message);
				}
			}
			else
			{
				try
				{
					// Writes address, subject and body on separate lines with blank lines between
					// them.
					System.IO.StreamWriter writer = new System.IO.StreamWriter(file_name);
					writer.WriteLine(address);
					writer.WriteLine(emptyString);
					writer.WriteLine(subject);
					writer.WriteLine(emptyString);
					writer.WriteLine(body);
					writer.Close();
				}
				catch(System.Exception err)
				{
					WorkTracer.MessagesStream.ShowMessageError(this, err.Message);
				}
			}
		}

		private void menuItem9_Click(object sender, System.EventArgs e)
		{
			// The chosen file, filtered to .lic, is copied over the activation file path,
			// replacing any existing file.
			if(this.openFileDialog1.ShowDialog(this) != DialogResult.OK)
				return;
			if(!System.IO.File.Exists(this.openFileDialog1.FileName))
				return;
			try
			{
				System.IO.File.Copy(this.openFileDialog1.FileName,
					WorkTracer.License.GetActivationFileName(Globals.ProjectName)
					,true);

				// Repaints this control and up to two ancestors so the closed dialog disappears
				// before the check blocks this thread.
				this.Invalidate();this.Refresh();
				if(this.Parent != null)
				{
					this.Parent.Invalidate();this.Parent.Refresh();
					if(this.Parent.Parent != null)
					{
						this.Parent.Parent.Invalidate();this.Parent.Parent.Refresh();
					}
				}

				// The wait cursor is shown only during the check, and the previous cursor is
				// restored afterwards.
				System.Windows.Forms.Cursor old_cur = System.Windows.Forms.Cursor.Current;
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

				// The check runs synchronously so its result can choose the success or error
				// message.
				bool succ = this.OnLicCheck(true);

				System.Windows.Forms.Cursor.Current = old_cur;

				if(succ)
				{
					WorkTracer.MessagesStream.ShowMessageInfo(this
						,LocalText.Translate("ú­îýë¾Ö¼æ´Í­ÊÂ") + StringCipher.Decode("ᙧ") + LocalText.Translate("£ÏÔýé÷ÓÖÔìëÕËçÊÑáîýë¾ÓëÛðê¯ÍÐëÕ")
						,LocalText.Translate("Ñáîýïí»ñëÕ"));
				}
				else
				{
					try 
					{
						// A file that did not pass the check is removed, so the next start does
						// not load it again; delete errors are ignored.
						System.IO.File.Delete(WorkTracer.License.GetActivationFileName(Globals.ProjectName));
					}
					catch 
					{ 
					}
					WorkTracer.MessagesStream.ShowMessageError(this
						,LocalText.Translate("ëÔêÕìÇÇ¨×çÐ§í£")
						,LocalText.Translate("È«ö¤àèë«"));
				}
			}
			catch
			{
			}
		}

		private void menuItem8_Click(object sender, System.EventArgs e)
		{
			// Lets the user paste an activation key as text, then saves it to the activation file
			// path.
			Dialogs.TextInputDialog wnd = new Dialogs.TextInputDialog();

			wnd.Text = LocalText.Translate("Á¡ñáÑîí£Ê§ÃûÓÖÙî©ë«");
			wnd.label_Top.Text = LocalText.Translate("ÈæðáÑî²»ïÐ½ß¶ÉÔìÕïßöÔÓÅÚ£í®ïÐÊÑÑôÑýÔìðøÚ");

			if(wnd.ShowDialog(this) != DialogResult.OK)
				return;
			string keystr = wnd.InputText;
			if(keystr != null)
			{
				// Cuts off anything before the opening ActivationKey tag and after the closing
				// tag, keeping both tags; text without the tags is kept whole.
				if(keystr.IndexOf("<UpdateSupport.ActivationKey>") >= 0)
				{
					keystr = keystr.Substring(keystr.IndexOf("<UpdateSupport.ActivationKey>"));
				}
				if(keystr.IndexOf("</UpdateSupport.ActivationKey>") >= 0)
				{
					keystr = keystr.Substring(0
						,keystr.IndexOf("</UpdateSupport.ActivationKey>")
						+"</UpdateSupport.ActivationKey>".Length);
				}
				// Line endings become CRLF and leading tabs after them are removed. The loop
				// repeats because one Replace pass removes a single tab per line; for example
				// "\n\t\t\t" becomes "\n\t\t", then "\r\n\t\t", then "\r\n\t", then "\r\n".
				keystr = keystr.Replace("\r", "");
				keystr = keystr.Replace("\n\t", "\n");
				keystr = keystr.Replace("\n", "\r\n");
				for(;keystr.IndexOf("\r\n\t") >= 0;)
				{
					keystr = keystr.Replace("\r\n\t","\r\n");
				}
				// Drops leading space and line-feed characters.
				for(;keystr.Length > 0 && (keystr[0] == '\n' || keystr[0] == ' ');)
				{
					keystr = keystr.Substring(1);
				}
			}

			try 
			{
				this.Invalidate();this.Refresh();
				if(this.Parent != null)
				{
					this.Parent.Invalidate();this.Parent.Refresh();
					if(this.Parent.Parent != null)
					{
						this.Parent.Parent.Invalidate();this.Parent.Parent.Refresh();
					}
				}

				UpdateSupport.ActivationKey kp = null;
				try 
				{
					// A parse exception is logged and treated as no key, which leads to the error
					// message below.
					kp = UpdateSupport.ActivationKey.LoadFromString(keystr);
				}
				catch(System.Exception exk)
				{
					WorkTracer.MessagesStream.Exception(exk);
					kp = null;
				}
				if(kp == null)
				{
					WorkTracer.MessagesStream.ShowMessageError(this
						,LocalText.Translate("éÅÔìîðà«ÍÌÉ÷éÊÑÊúÄÐÊÆó¼óã¬ìúÜù")
						,LocalText.Translate("È«ö¤àèë«"));
					return;
				}

				// The parsed key is saved, then checked; a key that fails the check is deleted
				// again, as in menuItem9_Click.
				kp.Save(WorkTracer.License.GetActivationFileName(Globals.ProjectName));

				System.Windows.Forms.Cursor old_cur = System.Windows.Forms.Cursor.Current;
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

				bool succ=this.OnLicCheck(true);

				System.Windows.Forms.Cursor.Current = old_cur;

				if(succ)
				{
					WorkTracer.MessagesStream.ShowMessageInfo(this
						,LocalText.Translate("ú­îýë¾Ö¼æ´Í­ÊÂ") + StringCipher.Decode("ᙧ") + LocalText.Translate("£ÏÔýé÷Èá½ÖïÐê¯ÍÐëÕ")
						,LocalText.Translate("Ñáîýïí»ñëÕ"));
				}
				else
				{
					try 
					{
						System.IO.File.Delete(WorkTracer.License.GetActivationFileName(Globals.ProjectName));
					}
					catch 
					{ 
					}
					WorkTracer.MessagesStream.ShowMessageError(this
						,LocalText.Translate("ëÔêÕìÇÇ¨×çÐ§í£")
						,LocalText.Translate("È«ö¤àèë«"));
				}
			}
			catch 
			{
			}
		}

		private void menuItem3_Click(object sender, System.EventArgs e)
		{
			// Opens the support URL through the shell; SupportWindow does the same.
			System.Diagnostics.Process.Start(Globals.SupportUrl);
		}

		private void menuItem6_Click(object sender, System.EventArgs e)
		{
			// Collects user name, company, email and comments, and builds a registration string
			// only when the dialog returns OK.
			Dialogs.UserRegistrationDialog wnd = new Dialogs.UserRegistrationDialog();

			DialogResult dlgdo = wnd.ShowDialog(this);

			if(dlgdo != DialogResult.OK)
				return;

			string line_break = StringCipher.Decode("ᙧ");
			string field_end = StringCipher.Decode("ᚄ");

			string address = "" + Globals.SupportAddress;
			string subject = "" + Globals.ProjectName + StringCipher.Decode("ᙽᚆ") + Globals.BuildNumber + StringCipher.Decode("ᚆ");

			string body = "";
			body += "";
			body += line_break;
			body += "" + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + field_end;
			body += line_break;
			body += "" + Globals.ProjectName + field_end;
			body += line_break;
			body += "" + Globals.BuildNumber + field_end;
			body += line_break;
			body += line_break;
			body += "" + wnd.UserName + field_end;
			body += line_break;
			body += "" + wnd.CompanyName + field_end;
			body += line_break;
			body += "" + wnd.Email + field_end;
			body += line_break;
			// Two separator strings inside the free-text comments become spaces and line breaks
			// become another sequence, so the user's text cannot add those separators to the built
			// string.
			body += "" + wnd.Comments
				.Replace(StringCipher.Decode("ᚃ"), " ")
				.Replace(StringCipher.Decode("᚜"), " ")
				.Replace(line_break, StringCipher.Decode("ᙧᙾᙿ")) + field_end;
			body += line_break;
			body += line_break;
			body += StringCipher.Decode("ᙽᙾ") + LocalText.Translate("");
			body += line_break;
			body += "";
			body += line_break;
			body += line_break;
			body += "";
			body += line_break;

			// As in the other builders, spaces and line breaks are stripped before the string goes
			// to Process.Start.
			string url = address + subject + body;
			url = url.Replace(" ", "");
			url = url.Replace(line_break, "");

			System.Diagnostics.Process.Start(url);
		}

		private void menuItem15_Click(object sender, System.EventArgs e)
		{
			// The chosen .key file overwrites the license file path; the check then runs
			// asynchronously.
			if(this.openFileDialog2.ShowDialog(this) != DialogResult.OK)
				return;
			if(!System.IO.File.Exists(this.openFileDialog2.FileName))
				return;
			try
			{
				System.IO.File.Copy(this.openFileDialog2.FileName, 
					WorkTracer.License.GetLicenseFileName(Globals.ProjectName)
					,true);

				System.Windows.Forms.Cursor old_cur = System.Windows.Forms.Cursor.Current;
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

				// Blue progress text stays until the asynchronous check replaces it with the
				// license description.
				WorkTracer.ControlAsynkTools.SetControlForeColor(this, this.label59
					,System.Drawing.Color.Blue);
				WorkTracer.ControlAsynkTools.SetControlText(this, this.label59
					,LocalText.Translate("ïÐð¯Î³ÊÜû¸×Ê¦ñôÄÞ") + "...");


				// ThrOnLicCheck returns at once, so the cursor is restored right away and this
				// handler never deletes the copied file.
				ThrOnLicCheck(true);

				System.Windows.Forms.Cursor.Current = old_cur;
			}
			catch (System.Exception err) 
			{
				WorkTracer.MessagesStream.Exception(err);
			}
		}

		private void menuItem16_Click(object sender, System.EventArgs e)
		{
			Dialogs.TextInputDialog wnd = new Dialogs.TextInputDialog();

			// Lets the user paste a license key; the text is trimmed and normalized as in
			// menuItem8_Click, but with the LicenseKey tags.
			wnd.Text = LocalText.Translate("Á¡ñáÀÆçÍê¼×öñì£Ê§ÃûÓÖÙî©ë«");
			wnd.label_Top.Text = LocalText.Translate("ÈæðáÑî²»ïÐ½ß¶ÉÔìÕïßöÔÓÅÚ£í®ïÐÊÑÑôÑýÔìðøÚë«");

			if(wnd.ShowDialog(this) != DialogResult.OK)
				return;
			string keystr = wnd.InputText;
			if(keystr != null)
			{
				if(keystr.IndexOf("<UpdateSupport.LicenseKey>") >= 0)
				{
					keystr = keystr.Substring(keystr.IndexOf("<UpdateSupport.LicenseKey>"));
				}
				if(keystr.IndexOf("</UpdateSupport.LicenseKey>") >= 0)
				{
					keystr = keystr.Substring(0
						,keystr.IndexOf("</UpdateSupport.LicenseKey>")
						+"</UpdateSupport.LicenseKey>".Length);
				}
				keystr = keystr.Replace("\r", "");
				keystr = keystr.Replace("\n\t", "\n");
				keystr = keystr.Replace("\n", "\r\n");
				for(;keystr.IndexOf("\r\n\t") >= 0;)
				{
					keystr = keystr.Replace("\r\n\t","\r\n");
				}
				for(;keystr.Length > 0 && (keystr[0] == '\n' || keystr[0] == ' ');)
				{
					keystr = keystr.Substring(1);
				}
			}

			try 
			{
				UpdateSupport.LicenseKey kp = null;
				try 
				{
					// Parse exceptions are not logged here; they only lead to the error message.
					kp = UpdateSupport.LicenseKey.LoadFromString(keystr);
				} 
				catch
				{
					kp = null;
				}
				if(kp == null)
				{
					WorkTracer.MessagesStream.ShowMessageError(this
						,LocalText.Translate("éÅÔìîðà«ÍÌÉ÷éÊÚÌúÄÐÈÃÐÐÓÕÑî²»ëÃîðÃÓØìúÜù")
						,LocalText.Translate("È«ö¤àèë«"));
					return;
				}

				// Saves to the license file path, shows blue progress text and starts the
				// asynchronous check.
				kp.Save(WorkTracer.License.GetLicenseFileName(Globals.ProjectName));

				System.Windows.Forms.Cursor old_cur = System.Windows.Forms.Cursor.Current;
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

				WorkTracer.ControlAsynkTools.SetControlForeColor(this, this.label59
					,System.Drawing.Color.Blue);
				WorkTracer.ControlAsynkTools.SetControlText(this, this.label59
					,LocalText.Translate("ïÐð¯Œìáìë«"));


				ThrOnLicCheck(true);

				System.Windows.Forms.Cursor.Current = old_cur;
			}
			catch 
			{
			}
		}

		private void menuItem17_Click(object sender, System.EventArgs e)
		{
			// Nothing is deleted unless the user answers Yes.
			if(WorkTracer.Windows.Forms.DlgYesNo.ShowModal(this
				,LocalText.Translate("Ù±Ê¦ÆêÃûÏÐÍÐÖÇÒäÉæúÐîÅÌáìæÃëÿ£ïÔõïÐÏÐÍÐ")
				,LocalText.Translate("áËÈ»ÕÊÇï"))!=DialogResult.Yes)
				return;
			// Each file is deleted only if present; delete errors are not caught in this handler.
			if(System.IO.File.Exists(WorkTracer.License.GetLicenseFileName(Globals.ProjectName)))
			{
				System.IO.File.Delete(WorkTracer.License.GetLicenseFileName(Globals.ProjectName));
			}
			if(System.IO.File.Exists(WorkTracer.License.GetActivationFileName(Globals.ProjectName)))
			{
				System.IO.File.Delete(WorkTracer.License.GetActivationFileName(Globals.ProjectName));
			}

			WorkTracer.MessagesStream.ShowMessageInfo(null
				,LocalText.Translate("Ñîðáµ¤ÕìÕþ÷ÖåÑ")
				,LocalText.Translate("ÉÈïÑî²"));
			// The synchronous reload finds no files, so it disables menuItem17 and leaves only
			// btn_Lic enabled.
			OnLicCheck(true);
		}

		/// <summary>
		/// Public, so it can be called directly; the Enabled check keeps the menu closed while the
		/// button is disabled.
		/// </summary>
		public void btn_Act_Click(object sender, System.EventArgs e)
		{
			if(!this.btn_Act.Enabled)
				return;

			// The menu opens just below the button, using its Location inside panel1: (177, 481)
			// plus height 24 gives (177, 505).
			this.contextMenu1.Show(this
				,new Point(
				this.btn_Act.Location.X
				,this.btn_Act.Location.Y+this.btn_Act.Size.Height));
		}

		public void btn_Lic_Click(object sender, System.EventArgs e)
		{
			if(!this.btn_Lic.Enabled)
				return;

			// Same placement for contextMenu: (313, 481) plus height 24 gives (313, 505).
			this.contextMenu.Show(this
				,new Point(
				this.btn_Lic.Location.X
				,this.btn_Lic.Location.Y+this.btn_Lic.Size.Height));
		}

		public void SupportWindow()
		{
			System.Diagnostics.Process.Start(Globals.SupportUrl);
		}

		private void ScheduleReloadNL()
		{
			// Runs ScheduleReloadNLImpremename on a thread-pool thread so the online activation
			// does not block the UI thread.
			if(schReload == null)
				schReload = new ReloadHandler(ScheduleReloadNLImpremename);
			schReload.BeginInvoke(null,null);
		}

		/// <summary>
		/// Online activation on a worker thread. It returns at once if btn_Act is disabled and
		/// otherwise disables btn_Act for the attempt. It connects with the current license key and
		/// build number, requests activation for BuindingID, and saves the returned activation key.
		/// It then reloads, and deletes the key again if the check fails.
		/// </summary>
		public void ScheduleReloadNLImpremename()
		{
			if(!this.btn_Act.Enabled)
				return;

			WorkTracer.ControlAsynkTools.SetControlForeColor(this, this.label59
				,System.Drawing.Color.Blue);
			WorkTracer.ControlAsynkTools.SetControlText(this, this.label59
				,LocalText.Translate("ÑÊÃÇË¦ÔìÈýèíêÎ") + "...");
			WorkTracer.MessagesStream.Message(LocalText.Translate("ÑÊÃÇË¦ÔìÈýèíêÎ") + "...");

			WorkTracer.ControlAsynkTools.SetControlEnable(this
				,this.btn_Act, false);

			UpdateClient.Client client = null;

			try
			{
				string pro_name;
				ushort pro_port;
				string pro_user;
				string pro_password;

				// Proxy values come from static ProxySettingsForm properties, and the proxy is
				// applied only when a host is set.
				try
				{
					pro_name = Dialogs.ProxySettingsForm.ProxyHost;
					pro_port = Dialogs.ProxySettingsForm.ProxyPort;
					pro_user = Dialogs.ProxySettingsForm.ProxyUser;
					pro_password = Dialogs.ProxySettingsForm.ProxyPassword;

					client = new UpdateClient.Client();

					if(pro_name != null)
					{
						client.SetProxy(pro_name, pro_port, pro_user, pro_password);
					}

					client.Init((UpdateSupport.LicenseKey)Globals.License.LicenseKeyObj,null
						,0
						,(UpdateSupport.BuildNumber)Globals.BuildNumber);

					// When the connection fails, the error is shown and the view is refreshed
					// without reloading; OnLicCheck then sets btn_Act from the license state.
					if(!client.Connect())
					{
						WorkTracer.MessagesStream.ShowMessageError(this
							,LocalText.Translate("ÑÊÃÇË¦ÔìÉßëÃßÃîýÎÏèíêÎï£ÔìÖ¼áìßËíÂÊÇÑÊÃÇË¦Ôì»ïñèíêÎòîÔÄÓÏî¯Ê¦÷Ù½×ë«Ñê")
							,LocalText.Translate(""));
						this.OnLicCheck(false);
						return;
					}

					try
					{
						// A refused activation is reported the same way and stops before any file
						// is written.
						if(!client.Activate(Globals.License.BuindingID))
						{
							WorkTracer.MessagesStream.ShowMessageError(this
								,LocalText.Translate("Ë¦ÔìÉùéÐá¯äéÊÚú¾ë«"));

							this.OnLicCheck(false);
							return;
						}
					}
					catch(System.Exception e)
					{
						WorkTracer.MessagesStream.MessageError(e.Message);
						WorkTracer.MessagesStream.ShowMessageError(this
							,LocalText.Translate("Ë¦ÔìÉùéÐá¯äéÊÚú¾ë«"));
					}
					client.Close();
				}
				catch(System.Exception e)
				{
					WorkTracer.ControlAsynkTools.SetControlEnable(this
						,this.btn_Act, true);
					WorkTracer.MessagesStream.ShowMessageError(this, e.Message);
					this.OnLicCheck(false);
					return;
				}

				// The client's ActivateKey is cast to ActivationKey and saved to the activation
				// file path, then checked with a reload.
				object kp = client.ActivateKey;
				((UpdateSupport.ActivationKey)kp).Save(
					WorkTracer.License.GetActivationFileName(Globals.ProjectName));

				bool succ=this.OnLicCheck(true);

				if(succ)
				{
					WorkTracer.MessagesStream.ShowMessageInfo(this
						,LocalText.Translate("ú­îýë¾Ö¼ÑáËÈ³¹") + StringCipher.Decode("ᙧ") + LocalText.Translate("£ÏÔýé÷×Û·ú·»Æå¶ÓÊ¦áâ")
						,LocalText.Translate("Ñáîýïí»ñëÕ"));
				}
				else
				{
					// If the saved key does not pass the check, btn_Act is enabled again for
					// another attempt and the file is deleted.
					WorkTracer.ControlAsynkTools.SetControlEnable(this
						,this.btn_Act, true);
					try 
					{
						System.IO.File.Delete(WorkTracer.License.GetActivationFileName(Globals.ProjectName));
					}
					catch 
					{ 
					}
					WorkTracer.MessagesStream.ShowMessageError(this
						,LocalText.Translate("ëÔêÕìÇÇ¨×çÐ§í£")
						,LocalText.Translate("È«ö¤àèë«"));
				}
			}
			catch(System.Exception e)
			{
				WorkTracer.MessagesStream.Exception(e);
				WorkTracer.ControlAsynkTools.SetControlEnable(this
					,this.btn_Act, true);
				OnLicCheck(false);
			}
		}

		/// <summary>
		/// Matches OnLicCheck so it can run through BeginInvoke.
		/// </summary>
		private delegate bool OnLicCheckHandler(bool fl_reload);
		/// <summary>
		/// Matches ScheduleReloadNLImpremename so it can run through BeginInvoke.
		/// </summary>
		private delegate void ReloadHandler();
	}
}
