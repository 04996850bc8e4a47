/*
 * Shows a fixed-size, topmost yes/no dialog whose two buttons return DialogResult.Yes and No, with
 * Enter and Escape mapped to them. Before showing, the owner's handle is checked with
 * Win32.IsWindow: ShowModal drops an invalid owner and shows the dialog unowned, while the
 * ShowDialog overloads return DialogResult.Abort instead. The Control overload runs the dialog on
 * the owner's UI thread through Invoke. Caption and Message are copied into the form text and
 * label only on Load, which also grows the height to fit the message.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace WorkTracer.Windows.Forms
{
	public class DlgYesNo : System.Windows.Forms.Form
	{
		private string mCaption=儼.刉.漢("");
		private string mMessage;
		private Button button1;
		private System.Windows.Forms.Label label1;
		private Button button2;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.ComponentModel.Container components = null;
		private delegate DialogResult ShowDialogDel(IWin32Window owner);
		private ShowDialogDel ShowDialog2;


		public string Message
		{
			get
			{
				return mMessage;
			}
			set
			{
				mMessage=value;
			}
		}

		public string Caption
		{
			get
			{
				return mCaption;
			}
			set
			{
				mCaption=value;
			}
		}

		public static DialogResult ShowModal( Control owner, string message, string caption )
		{
			if ( owner!=null && Win32.IsWindow( owner.Handle )==false )
			{
				owner=null;
			}
			DlgYesNo dlg=new DlgYesNo( message, caption );
			return dlg.ShowDialog( owner );
		}

		public new DialogResult ShowDialog( IWin32Window owner )
		{
			if ( owner!=null && Win32.IsWindow( owner.Handle )==false )
			{
				return DialogResult.Abort;
			}
			return base.ShowDialog( owner );
		}

		/// <summary>
		/// The delegate is created once and reused; with no owner, the dialog opens unowned on the
		/// calling thread.
		/// </summary>
		public new DialogResult ShowDialog( Control owner )
		{
			if ( owner!=null && Win32.IsWindow( owner.Handle )==false )
			{
				return DialogResult.Abort;
			}

			if ( ShowDialog2==null )
			{
				ShowDialog2=new ShowDialogDel( _ShowDialog );
			}

			if ( owner==null )
			{
				return base.ShowDialog();
			}


			//弹出窗口
			return (DialogResult) owner.Invoke( ShowDialog2 , new object[] { owner } );
		}

		/// <summary>
		/// Runs on the owner's thread through Invoke, so the handle is checked again there.
		/// </summary>
		private DialogResult _ShowDialog( IWin32Window owner )
		{
			if ( owner!=null && Win32.IsWindow( owner.Handle )==false )
			{
				return DialogResult.Abort;
			}

			return base.ShowDialog( owner );
		}

		public DlgYesNo( string message, string caption )
		{ 
			Caption=caption;
			Message=message;
			_InitializeComponent();
			// Button texts are set after the designer setup, so they override the values it
			// assigns.
			button1.Text = Tools.毳(儼.刉.漢(""));
			button2.Text = Tools.毳(儼.刉.漢(""));
		}

		public DlgYesNo()
		{
			_InitializeComponent();
			button1.Text = Tools.毳(儼.刉.漢(""));
			button2.Text = Tools.毳(儼.刉.漢(""));
		}
	
		private void ExMessageBoxForm_Load(object sender, System.EventArgs e)
		{
			//picture 
			pictureBox1.Image=Tools.毫(儼.刉.漢(""));
			Text=Caption;
			label1.Text = Message;
			// Estimates rows as the newline-separated parts (Split keeps at most 10) plus one per
			// 50 characters. For example, 2 newlines in a 120-character message give 3 + 2 = 5
			// rows, so with a 13-pixel font height the form is 156 + 65 = 221 pixels tall.
			char [] split = {'\n'};
			string [] arr = label1.Text.Split(split, 10);

			int row = 0;
			if (arr != null)
				row = arr.Length;
			row += label1.Text.Length/50;
			Size = new Size(288,156 + (int)((float)row*(float)label1.Font.Height)); 
		}

		/// <summary>
		/// 清理所有正在使用的资源。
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

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void _InitializeComponent()
		{
			this.button1 = new Button();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.label1 = new System.Windows.Forms.Label();
			this.button2 = new Button();
			this.SuspendLayout();
			// 
			// button1
			// 
			this.button1.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.button1.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.button1.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.button1.Image = null;
			this.button1.Location = new System.Drawing.Point(65, 116);
			this.button1.Name = 儼.刉.漢("");
			this.button1.SecondColor = System.Drawing.Color.DarkGray;
			this.button1.Size = new System.Drawing.Size(75, 20);
			this.button1.TabIndex = 4;
			this.button1.Text = 儼.刉.漢("");
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// pictureBox1
			// 
			this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Top;
			this.pictureBox1.Location = new System.Drawing.Point(0, 0);
			this.pictureBox1.Name = 儼.刉.漢("");
			this.pictureBox1.Size = new System.Drawing.Size(282, 74);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBox1.TabIndex = 6;
			this.pictureBox1.TabStop = false;
			// 
			// label1
			// 
			this.label1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.label1.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.label1.Location = new System.Drawing.Point(4, 78);
			this.label1.Name = 儼.刉.漢("");
			this.label1.Size = new System.Drawing.Size(274, 33);
			this.label1.TabIndex = 0;
			this.label1.Text = 儼.刉.漢("");
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// button2
			// 
			this.button2.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.button2.DialogResult = System.Windows.Forms.DialogResult.No;
			this.button2.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			this.button2.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.button2.Image = null;
			this.button2.Location = new System.Drawing.Point(143, 116);
			this.button2.Name = 儼.刉.漢("");
			this.button2.SecondColor = System.Drawing.Color.DarkGray;
			this.button2.Size = new System.Drawing.Size(75, 20);
			this.button2.TabIndex = 4;
			this.button2.Text = 儼.刉.漢("");
			// 
			// DlgYesNo
			// 
			this.AcceptButton = this.button1;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.button2;
			this.ClientSize = new System.Drawing.Size(282, 146);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.button2);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = 儼.刉.漢("");
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = 儼.刉.漢("");
			this.TopMost = true;
			this.Load += new System.EventHandler(this.ExMessageBoxForm_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void button1_Click(object sender, System.EventArgs e)
		{

		}

	}
}
