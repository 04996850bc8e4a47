/*
 * Fills its parent with a localized title strip, a blank footer strip and a read-only rich text
 * box that shows an RTF help document picked from the current thread culture. The constructor
 * builds the layout, docks the control and then chooses the file in InitializePanel. Painting
 * clears the background to the system control colour.
 */
using System;
using WorkTracer.Windows;
using WorkTracer.Windows.Forms;
using System.IO;
using System.Threading;

namespace WorkTracerConsole
{
	internal class CultureTextControl: System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;
        private Label headTitle;
        private Label footPanel;
        private System.Windows.Forms.RichTextBox HelpInfo;

		public CultureTextControl()
		{
			InitializeComponent();
            Dock = System.Windows.Forms.DockStyle.Fill;
            InitializePanel();
		}
		/// <summary>
		/// 清理所有正在使用的资源。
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

		#region 组件设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
            this.headTitle = new WorkTracer.Windows.Forms.Label();
            this.footPanel = new WorkTracer.Windows.Forms.Label();
            this.HelpInfo = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // headTitle
            // 
            this.headTitle.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.headTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.headTitle.FirstColor = System.Drawing.Color.WhiteSmoke;
            this.headTitle.Image = null;
            this.headTitle.Location = new System.Drawing.Point(0, 0);
            this.headTitle.Name = "headTitle";
            this.headTitle.SecondColor = System.Drawing.Color.DarkGray;
            this.headTitle.Size = new System.Drawing.Size(576, 26);
            this.headTitle.TabIndex = 2;
            this.headTitle.Text = "";
            this.headTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.headTitle.Theme = WorkTracer.Windows.Forms.ControlThemes.Strenth;
            // 
            // footPanel
            // 
            this.footPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.footPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.footPanel.FirstColor = System.Drawing.Color.WhiteSmoke;
            this.footPanel.Image = null;
            this.footPanel.Location = new System.Drawing.Point(0, 422);
            this.footPanel.Name = "footPanel";
            this.footPanel.SecondColor = System.Drawing.Color.DarkGray;
            this.footPanel.Size = new System.Drawing.Size(576, 26);
            this.footPanel.TabIndex = 2;
            this.footPanel.Text = "";
            this.footPanel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.footPanel.Theme = WorkTracer.Windows.Forms.ControlThemes.Strenth;
            // 
            // HelpInfo
            // 
            this.HelpInfo.AutoWordSelection = true;
            this.HelpInfo.BackColor = System.Drawing.Color.WhiteSmoke;
            this.HelpInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.HelpInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.HelpInfo.Location = new System.Drawing.Point(0, 26);
            this.HelpInfo.Name = "HelpInfo";
            this.HelpInfo.ReadOnly = true;
            this.HelpInfo.Size = new System.Drawing.Size(576, 396);
            this.HelpInfo.TabIndex = 3;
            this.HelpInfo.Text = "";
            // 
            // CultureTextControl
            // 
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.HelpInfo);
            this.Controls.Add(this.headTitle);
            this.Controls.Add(this.footPanel);
            this.ForeColor = System.Drawing.SystemColors.WindowText;
            this.Name = "CultureTextControl";
            this.Size = new System.Drawing.Size(576, 448);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.centerPanel_Paint);
            this.ResumeLayout(false);
		}
		#endregion

        private void InitializePanel()
        {
            this.headTitle.Text = ConfigLocalization.GetText(this.headTitle.Text);
           
            // Any failure while locating or loading a file is swallowed, which leaves the help box
            // empty.
            try
            {
                string language = Thread.CurrentThread.CurrentCulture.Name;
                // The leading backslash roots the path at the current drive, and the full culture
                // name is tried first.
                if (File.Exists(@"\LeftFile\" + language + ".rtf"))
                {
                    this.HelpInfo.LoadFile(@"\LeftFile\" + language + ".rtf");
                }
                else
                {
                    // The fallback keeps only the text after the first hyphen, so "zh-CN" becomes
                    // "CN". A name without a hyphen is tried unchanged a second time before
                    // HelpInfo.rtf is used.
                    if (language.IndexOf("-") > 0)
                        language = language.Substring(language.IndexOf("-") + 1);
                    if (File.Exists(@"\LeftFile\" + language + ".rtf"))
                    {
                        this.HelpInfo.LoadFile(@"\LeftFile\" + language + ".rtf");
                    }
                    else
                    {
                        this.HelpInfo.LoadFile(@"\LeftFile\HelpInfo.rtf");
                    }
                }
 

            }
            catch
            {
            }
        }

        private void centerPanel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            e.Graphics.Clear(System.Drawing.SystemColors.Control);
        }
	}
}
