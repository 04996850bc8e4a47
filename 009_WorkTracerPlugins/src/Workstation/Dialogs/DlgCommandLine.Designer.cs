using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WorkTracer;
using WorkTracer.Plugin;
using WorkTracer.Windows.Forms;

namespace WorkTracerPlugins.Workstation.Dialogs
{
	/// <summary>
	/// Summary description for WorkTracerPlugins.Workstation.Dialogs.DlgCommandLine.
	/// </summary>
	public partial class DlgCommandLine : System.Windows.Forms.Form
	{
		private WorkTracer.Windows.Forms.Button bt_Cancel;
		private WorkTracer.Windows.Forms.Button bt_Run;
		private System.Windows.Forms.Label lbl_CommmandLine;
		private System.Windows.Forms.PictureBox picLine;
		public System.Windows.Forms.TextBox ed_Cmd;
		private System.ComponentModel.Container components = null;

		public DlgCommandLine()
		{
			InitializeComponent();
			CustomInitialize();
		}

		/// <summary>
		/// Clean up any resources being used.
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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.bt_Cancel = new WorkTracer.Windows.Forms.Button();
			this.bt_Run = new WorkTracer.Windows.Forms.Button();
			this.lbl_CommmandLine = new System.Windows.Forms.Label();
			this.ed_Cmd = new System.Windows.Forms.TextBox();
			this.picLine = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// bt_Cancel
			// 
			this.bt_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))));
			this.bt_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bt_Cancel.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.bt_Cancel.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.bt_Cancel.Location = new System.Drawing.Point(272, 64);
			this.bt_Cancel.Name = "bt_Cancel";
			this.bt_Cancel.SecondColor = System.Drawing.Color.DarkGray;
			this.bt_Cancel.TabIndex = 3;
			this.bt_Cancel.Text = "McbJN Fbq_";
			this.bt_Cancel.Click += new System.EventHandler(this.bt_Cancel_Click);
			// 
			// bt_Run
			// 
			this.bt_Run.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))));
			this.bt_Run.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.bt_Run.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.bt_Run.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.bt_Run.Location = new System.Drawing.Point(192, 64);
			this.bt_Run.Name = "bt_Run";
			this.bt_Run.SecondColor = System.Drawing.Color.DarkGray;
			this.bt_Run.TabIndex = 2;
			this.bt_Run.Text = "AZ(&R)";
			this.bt_Run.Click += new System.EventHandler(this.bt_Run_Click);
			// 
			// lbl_CommmandLine
			// 
			this.lbl_CommmandLine.Location = new System.Drawing.Point(32, 7);
			this.lbl_CommmandLine.Name = "lbl_CommmandLine";
			this.lbl_CommmandLine.Size = new System.Drawing.Size(188, 21);
			this.lbl_CommmandLine.TabIndex = 4;
			this.lbl_CommmandLine.Text = "G8 pd G^hbLr5MR BF1.(&C) ";
			this.lbl_CommmandLine.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// ed_Cmd
			// 
			this.ed_Cmd.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ed_Cmd.Location = new System.Drawing.Point(32, 32);
			this.ed_Cmd.MaxLength = 256;
			this.ed_Cmd.Name = "ed_Cmd";
			this.ed_Cmd.Size = new System.Drawing.Size(316, 20);
			this.ed_Cmd.TabIndex = 0;
			this.ed_Cmd.Text = "";
			// 
			// picLine
			// 
			this.picLine.Location = new System.Drawing.Point(7, 33);
			this.picLine.Name = "picLine";
			this.picLine.Size = new System.Drawing.Size(16, 16);
			this.picLine.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.picLine.TabIndex = 6;
			this.picLine.TabStop = false;
			// 
			// DlgCommandLine
			// 
			this.AcceptButton = this.bt_Run;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.bt_Cancel;
			this.ClientSize = new System.Drawing.Size(358, 95);
			this.Controls.Add(this.picLine);
			this.Controls.Add(this.ed_Cmd);
			this.Controls.Add(this.lbl_CommmandLine);
			this.Controls.Add(this.bt_Cancel);
			this.Controls.Add(this.bt_Run);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgCommandLine";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "G^hbLr5M";
			this.ResumeLayout(false);

		}
		#endregion

		private void bt_Run_Click(object sender, System.EventArgs e)
		{
		}

		private void bt_Cancel_Click(object sender, System.EventArgs e)
		{
		}
	}
}
