/*
 * A WinForms control that edits an IPv4 address in four small text boxes, with dot labels between
 * them. The IP property turns the boxes' text into a 32-bit value through System.Net.IPAddress,
 * and back again; Text reads the dotted string and writes through IP. A shared TextChanged handler
 * keeps each box at a number from 0 to 255 and moves the focus on after three digits. Each box is
 * hooked by a SubEditClass, so the edit handlers see its key-down messages and handle arrow, Home
 * and End moves between boxes. The hooks are made after InitializeComponent because they read each
 * box's Handle.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

namespace WorkTracer.Windows.Forms.Controls
{
	///<summary>
	/// Summary description for IPEditBox.
	///</summary>
	public class IPEditBox : System.Windows.Forms.UserControl
	{
		/// IP address of the control
		public UInt32 IP
		{
			get
			{
				try
				{
					// Empty boxes leave doubled dots, such as "1..3.4", which the steps below fold
					// down before parsing.
					string IP = address1.Text + "." + address2.Text + "." + address3.Text + "." + address4.Text;
					IP = IP.Replace("..", ".");
					IP = IP.Replace("..", ".");
					IP = IP.Replace("..", ".");
					IP = IP.Replace(" .", "");
					// A leading or trailing dot left by an empty first or last box is padded with
					// a zero so Parse sees a number there.
					if(IP[0] == '.') IP = "0" + IP;
					if(IP[IP.Length -1] == '.') IP = IP + "0";
					return (UInt32)System.Net.IPAddress.Parse(IP).Address;
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				try
				{
					// Uses the same 32-bit layout as the getter, so a value read from IP and
					// written back shows the same four numbers.
					string IP = new System.Net.IPAddress(value).ToString();
					string[] splitIP = IP.Split('.');
					// An IPv4 address always splits into four parts, so the zero fallback guards
					// only against other output.
					if(splitIP == null || splitIP.Length != 4)
					{
						address1.Text = "0";
						address2.Text = "0";
						address3.Text = "0";
						address4.Text = "0";
					}
					else
					{
						address1.Text = splitIP[0];
						address2.Text = splitIP[1];
						address3.Text = splitIP[2];
						address4.Text = splitIP[3];
					}
				}
				catch
				{
				}
			}
		}

		/// Control Text
		public override string Text
		{
			get
			{
				string IP = address1.Text + "." + address2.Text + "." + address3.Text + "." + address4.Text;
				return IP;
			}
			set
			{
				// A null or unparsable string sets every box to "0".
				if(value != null)
				{
					try
					{
						this.IP = (uint)System.Net.IPAddress.Parse(value).Address;
					}
					catch
					{
						this.IP = 0;
					}
				}
				else
				{
					this.IP = 0;
				}
			}
		}

		/// Construtor
		public IPEditBox()
		{
			InitializeComponent();

			// Setting default IP address
			address1.Text = "0";
			address2.Text = "0";
			address3.Text = "0";
			address4.Text = "0";

			// subclasser
			TextBoxSubClass = new SubEditClass(address1.Handle, true);
			// Each box gets its own subclasser and handler because each handler knows its
			// neighbours to the left and right.
			WorkerTextBoxSubClass = new SubEditClass(address2.Handle, true);
			WorkerTextBoxSubClass2 = new SubEditClass(address3.Handle, true);
			WorkerTextBoxSubClass3 = new SubEditClass(address4.Handle, true);

			// sublcass hook
			TextBoxSubClass.SubEditClassWndProc += new SubEditClass.SubEditClassWndProcEventHandler(edit);
			WorkerTextBoxSubClass.SubEditClassWndProc += new SubEditClass.SubEditClassWndProcEventHandler(edit1);
			WorkerTextBoxSubClass2.SubEditClassWndProc += new SubEditClass.SubEditClassWndProcEventHandler(edit2);
			WorkerTextBoxSubClass3.SubEditClassWndProc += new SubEditClass.SubEditClassWndProcEventHandler(edit3);
		}

		/// Dispose method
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

		#region controls declaration
		private Panel panel1;
		private System.Windows.Forms.TextBox address1;
		private System.Windows.Forms.TextBox address2;
		private System.Windows.Forms.TextBox address3;
		private System.Windows.Forms.TextBox address4;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label3;
		#endregion

		/// <summary>
		/// Held in fields so each subclasser stays reachable for as long as the control lives.
		/// </summary>
		private SubEditClass TextBoxSubClass;
		private SubEditClass WorkerTextBoxSubClass;
		private SubEditClass WorkerTextBoxSubClass2;
		private SubEditClass WorkerTextBoxSubClass3;

		/// Required Designer variable
		private System.ComponentModel.Container components = null;

		#region InitializeComponent()
		/// <summary>
		/// Places the boxes at x 38, 66, 94 and 122, with a dot label in each gap. All four boxes
		/// share addressTextChanged.
		/// </summary>
		private void InitializeComponent()
		{
			panel1 = new Panel();
			label2 = new System.Windows.Forms.Label();
			address1 = new System.Windows.Forms.TextBox();
			address2 = new System.Windows.Forms.TextBox();
			address3 = new System.Windows.Forms.TextBox();
			address4 = new System.Windows.Forms.TextBox();
			label1 = new System.Windows.Forms.Label();
			label3 = new System.Windows.Forms.Label();
			panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			panel1.BackColor = System.Drawing.Color.White;
			panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			panel1.Controls.Add(this.label2);
			panel1.Controls.Add(this.address1);
			panel1.Controls.Add(this.address2);
			panel1.Controls.Add(this.address3);
			panel1.Controls.Add(this.address4);
			panel1.Controls.Add(this.label1);
			panel1.Controls.Add(this.label3);
			panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			panel1.FirstColor = System.Drawing.Color.White;
			panel1.Location = new System.Drawing.Point(0, 0);
			panel1.Name = "";
			panel1.SecondColor = System.Drawing.Color.LightGray;
			panel1.Size = new System.Drawing.Size(185, 21);
			panel1.TabIndex = 0;
			panel1.TabStop = true;
			panel1.Theme = ControlThemes.XP;
			panel1.Click += new System.EventHandler(panel1DoubleClickEventHandler);
			panel1.Enter += new System.EventHandler(panel1EnterEventHandler);
			// 
			// label2
			// 
			label2.Anchor = System.Windows.Forms.AnchorStyles.None;
			label2.Location = new System.Drawing.Point(60, 4);
			label2.Name = "";
			label2.Size = new System.Drawing.Size(5, 13);
			label2.TabIndex = 1;
			label2.Text = ".";
			label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// address1
			// 
			this.address1.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.address1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.address1.Location = new System.Drawing.Point(38, 4);
			this.address1.Name = "";
			this.address1.Size = new System.Drawing.Size(21, 13);
			this.address1.TabIndex = 0;
			this.address1.Text = "";
			this.address1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.address1.TextChanged += new System.EventHandler(addressTextChanged);
			// 
			// address2
			// 
			this.address2.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.address2.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.address2.Location = new System.Drawing.Point(66, 4);
			this.address2.Name = "";
			this.address2.Size = new System.Drawing.Size(21, 13);
			this.address2.TabIndex = 1;
			this.address2.Text = "";
			this.address2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.address2.TextChanged += new System.EventHandler(addressTextChanged);
			// 
			// address3
			// 
			this.address3.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.address3.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.address3.Location = new System.Drawing.Point(94, 4);
			this.address3.Name = "";
			this.address3.Size = new System.Drawing.Size(21, 13);
			this.address3.TabIndex = 2;
			this.address3.Text = "";
			this.address3.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.address3.TextChanged += new System.EventHandler(addressTextChanged);
			// 
			// address4
			// 
			this.address4.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.address4.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.address4.Location = new System.Drawing.Point(122, 4);
			this.address4.Name = "";
			this.address4.Size = new System.Drawing.Size(21, 13);
			this.address4.TabIndex = 3;
			this.address4.Text = "";
			this.address4.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.address4.TextChanged += new System.EventHandler(addressTextChanged);
			// 
			// label1
			// 
			label1.Anchor = System.Windows.Forms.AnchorStyles.None;
			label1.Location = new System.Drawing.Point(88, 4);
			label1.Name = "";
			label1.Size = new System.Drawing.Size(5, 13);
			label1.TabIndex = 1;
			label1.Text = ".";
			label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label3
			// 
			label3.Anchor = System.Windows.Forms.AnchorStyles.None;
			label3.Location = new System.Drawing.Point(116, 4);
			label3.Name = "";
			label3.Size = new System.Drawing.Size(5, 13);
			label3.TabIndex = 1;
			label3.Text = ".";
			label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// IPEditBox
			// 
			this.Controls.Add(panel1);
			this.Name = "";
			this.Size = new System.Drawing.Size(185, 21);
			this.Enter += new System.EventHandler(UserControlEnterEventHandler);
			panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		// Form NumbersOnly Character events
		private void addressTextChanged(object sender, System.EventArgs e)
		{
			// Works for any of the four boxes; sender tells which one was edited.
			TextBox IP = sender as TextBox; // the control
			string sText = IP.Text;
			try
			{
				// empty 
				if(sText.Length == 0)	
					sText = "0";

				// to many numbers
				if (sText.Length > 3) 
				{
					// With four characters, a caret at or before 1 keeps only the first digit. A
					// caret inside the text drops the digit it now sits on, so typing 7 after the
					// 2 in "255" gives "2755", then "275", then clamps to 255.
					if(IP.SelectionStart <= 1)
						sText = sText.Substring(0,1);
					else if(IP.SelectionStart < IP.Text.Length) 
						sText = sText.Remove(IP.SelectionStart,1);
				}

				int selectionStart = IP.SelectionStart;
				// Non-digits throw here, and the catch undoes the last edit. Parsing also drops
				// leading zeros, so "007" becomes "7".
				UInt32 val = UInt32.Parse(sText);
				if(val >255)
				{
					val = 255;
					selectionStart = 3;
				}
				sText = val.ToString();
			
				// Writing Text raises TextChanged again. The check stops the loop because the
				// second pass finds the text unchanged.
				if(IP.Text != sText)
				{
					IP.Text = sText;
					IP.SelectionStart = selectionStart;
				}
			}
			catch
			{				
				IP.Undo();
				return;
			}

			if(sText.Length >= 3 )
			{
				
				// Moves on only when the caret sits after the third digit, so an edit made in the
				// middle of a box stays in place.
				if(IP.SelectionStart == 3)
				{				
					if(IP == address1)
					{
						address2.Focus();
						address2.Select(0,3);
					}
					else if(IP == address2)
					{
						address3.Focus();
						address3.Select(0,3);
					}
					if(IP == address3)
					{
						address4.Focus();
						address4.Select(0,3);
					}
					if(IP == address4)
					{						
						address4.Focus();					
					}
				}
			}
		}
		
		// Span textbox 1
		private int edit(ref Message msg)
		{
			// 0x100 is WM_KEYDOWN. WParam 39 is Right, 37 Left, 36 Home and 35 End.
			// GetAsyncKeyState(0x11) tests the Ctrl key.
			if (msg.Msg == 0x100)
			{
				if ((int)msg.WParam == 39)
				{
					// Ctrl+Right selects the whole next box. A plain Right moves on only when the
					// caret is already at the end of this box.
					if (Win32.GetAsyncKeyState((int)(0x11)) != 0)
					{					
						address2.Select(0,3);
						address2.Focus();
					}
					else
					{
						if(address1.SelectionStart >= address1.Text.Length)
                            address2.Focus();
					}
				}
				if ((int)msg.WParam == 36)
				{
					address1.Focus();
					address1.SelectionStart = 0;
				}
				if ((int)msg.WParam == 35)
				{
					address4.Focus();
					address4.SelectionStart = 0;
				}
			}
			// Returns 0 for every message, including the ones not handled.
			return 0;
		}
		
		// Span textbox 2
		private int edit1(ref Message msg)
		{
			if (msg.Msg == 0x100)
			{
				if ((int)msg.WParam == 39)
				{
					if (Win32.GetAsyncKeyState((int)(0x11)) != 0)
					{					
						address3.Select(0,3);
						address3.Focus();
					}
					else
					{
						if(address2.SelectionStart >= address2.Text.Length)
                            address3.Focus();
					}
				}
				if ((int)msg.WParam == 37)
				{
					if (Win32.GetAsyncKeyState((int)(0x11)) != 0)
					{					
						address1.Select(0,3);
						address1.Focus();
					}
					else
					{
						// A plain Left goes back only when the caret is at the start of this box.
						if(address2.SelectionStart == 0)
                            address1.Focus();
					}
				}
				if ((int)msg.WParam == 36)
				{
					address1.Focus();
					address1.SelectionStart = 0;
				}
				if ((int)msg.WParam == 35)
				{
					address4.Focus();
					address4.SelectionStart = 0;
				}
			}
			return 0;
		}

		// Span textbox 3
		private int edit2(ref Message msg)
		{
			if (msg.Msg == 0x100)
			{
				if ((int)msg.WParam == 39)
				{
					if (Win32.GetAsyncKeyState((int)(0x11)) != 0)
					{					
						address4.Select(0,3);
						address4.Focus();
					}
					else
					{
						if(address3.SelectionStart >= address3.Text.Length)
                            address4.Focus();
					}
				}
				if ((int)msg.WParam == 37)
				{
					if (Win32.GetAsyncKeyState((int)(0x11)) != 0)
					{					
						address2.Select(0,3);
						address2.Focus();
					}
					else
					{
						if(address3.SelectionStart == 0)
                            address2.Focus();
					}
				}
				if ((int)msg.WParam == 36)
				{
					address1.Focus();
					address1.SelectionStart = 0;
				}
				if ((int)msg.WParam == 35)
				{
					address4.Focus();
					address4.SelectionStart = 0;
				}
			}
			return 0;
		}

		// Span textbox 4
		private int edit3(ref Message msg)
		{
			if (msg.Msg == 0x100)
			{
				if ((int)msg.WParam == 37)
				{
					if (Win32.GetAsyncKeyState((int)(0x11)) != 0)
					{					
						address3.Focus();
						address3.Select(0,3);
					}
					else
					{
						if(address4.SelectionStart == 0)
                            address3.Focus();
					}
				}
				if ((int)msg.WParam == 36)
				{
					address1.Focus();
					address1.SelectionStart = 0;					
				}
				if ((int)msg.WParam == 35)
				{
					address4.Focus();
					address4.SelectionStart = 0;
				}
			}
			return 0;
		}

		// mouse enter event:  set the focus 
		private void UserControlEnterEventHandler(object sender, System.EventArgs e)
		{
			// Takes no action when a box already has the focus, so a box the user tabbed or
			// clicked into keeps it.
			if (!address1.Focused && !address2.Focused && !address3.Focused && !address4.Focused)
			{
				address1.Focus();
				address1.SelectionStart =1;
				address1.SelectionLength = 0;
			}
		}
		// mouse enter event:  set the focus 
		private void panel1EnterEventHandler(object sender, System.EventArgs e)
		{
			if (!address1.Focused && !address2.Focused && !address3.Focused && !address4.Focused)
			{
				address1.Focus();
				address1.SelectionStart =1;
				address1.SelectionLength = 0;
			}
		}
		// mouse click event:  set the focus 
		private void panel1DoubleClickEventHandler(object sender, System.EventArgs e)
		{
			address1.Focus();
		}
	}
}
