/*
 * Two dialogs for managing accounts through WorkTracer.Kernel. UserManagerForm fills a list view
 * from Kernel.GetUsers, with one row per non-null user name and a masked password column. Adding a
 * user, editing a password and deleting a user all go through Kernel.SetUserPassword; after that
 * the list is either rebuilt or has the row removed. Its context menu and Add button share one add
 * path, which shows DlgUserPassword. UserRegistrationDialog is a fixed-size form whose properties
 * read and write its text boxes directly, and its OK button stays disabled until the check run on
 * every TextChanged passes.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Timers;
using System.Windows.Forms;
using WorkTracer;
using WorkTracer.Windows.Forms;


namespace Dialogs
{
	internal partial class UserManagerForm : System.Windows.Forms.Form
	{
		#region Controls objects.
		/// <summary>
		/// LoadContents gives this list two columns: column 0 holds the user name and column 1 a
		/// masked password cell. Only column 1 accepts in-place edits.
		/// </summary>
		private WorkTracer.Windows.Forms.ListView listViewUsers;
		private WorkTracer.Windows.Forms.Button buttonOk;
		private WorkTracer.Windows.Forms.ContextMenu contextMenuUsers;
		private WorkTracer.Windows.Forms.MenuItem menuItemAdd;
		private WorkTracer.Windows.Forms.MenuItem menuItemDelete;
		private WorkTracer.Windows.Forms.MenuItem menuItemSeparator;
		private WorkTracer.Windows.Forms.MenuItem menuItemChangePassword;
		private WorkTracer.Windows.Forms.Button buttonAdd;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Holds the index returned by Images.Add in LoadContents, which is reused for every row,
		/// including rows rebuilt after an add.
		/// </summary>
		private int userImageIndex;
		#endregion

		/// <summary>
		/// LoadContents reads and sets the control fields, so InitializeComponent must run before
		/// it.
		/// </summary>
		public UserManagerForm()
			{
			////Required for Windows Form Designer support.
			InitializeComponent();

			////Translate a form to a user language and load the users.
			LoadContents();
			}

		#region Dispose
		/// <summary>
		/// The designer components container is disposed only on an explicit Dispose call; when
		/// disposing is false, only the base class cleanup runs.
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
		#endregion

		#region Private procedures.
		/// <summary>
		/// Columns and images are added here without any check for existing ones, so this runs
		/// once, from the constructor. After the rows are filled, each caption is passed through
		/// WorkTracerConsole.凃.掎 and the result is written back to the control.
		/// </summary>
		private void LoadContents()
			{
			menuItemAdd.Image=WorkTracerConsole.凃.掊(儻.凓.曓("tt.bmp"));
			menuItemDelete.Image=WorkTracerConsole.凃.掊(儻.凓.曓("tt.bmp"));
			menuItemChangePassword.Image=WorkTracerConsole.凃.掊(儻.凓.曓("tt.bmp"));

			listViewUsers.Columns.Add(WorkTracerConsole.凃.掎(儻.凓.曓("User.")), 140);
			listViewUsers.Columns.Add(WorkTracerConsole.凃.掎(儻.凓.曓("Password.")), 200);

			userImageIndex=listViewUsers.Images.Add(WorkTracerConsole.凃.掊(儻.凓.曓("user.bmp")));

			////Add user.
			String[] sa0=null;
			String[] sa1=null;
			((ArrayList)listViewUsers.Items).Clear();
			// If GetUsers returns false or the name array is null, the list stays empty. Null
			// names are skipped, so row and array indexes can differ; for names {"a", null, "b"},
			// i = 0 and 2 give rows 0 and 1, which is why the returned row index i2 is used below.
			if(WorkTracer.Kernel.GetUsers(out sa0, out sa1)==true && sa0!=null)
				{
				for(int i=0; i<sa0.Length; i++)
					{
					if(sa0[i]!=null)
						{
						int i2=listViewUsers.Items.Add(new String[]
							{
							sa0[i],
							儻.凓.曓("")
							});
						// This step assumes sa1 has an entry at every index of sa0. That entry is
						// cleared and is not shown, because the second cell already holds the
						// 曓("") value typed as PasswordValue.
						sa1[i]=null;
						listViewUsers.Items[i2].ImageIndex=userImageIndex;
						listViewUsers.Items[i2, 1].ValueType=WorkTracer.Windows.Forms.ListView.Item.ValueTypeEnum.PasswordValue;
						}
					}
				}
			listViewUsers.Refresh();

			// Apply localized information.
			this.listViewUsers.Text=WorkTracerConsole.凃.掎(listViewUsers.Text);
			this.buttonOk.Text=WorkTracerConsole.凃.掎(buttonOk.Text);
			this.menuItemAdd.Text=WorkTracerConsole.凃.掎(menuItemAdd.Text);
			this.menuItemDelete.Text=WorkTracerConsole.凃.掎(menuItemDelete.Text);
			this.menuItemChangePassword.Text=WorkTracerConsole.凃.掎(menuItemChangePassword.Text);

			this.Text=WorkTracerConsole.凃.掎(this.Text);
			this.buttonAdd.Text=WorkTracerConsole.凃.掎(buttonAdd.Text);

			return;
			}

		private void buttonOk_Click(Object sender, System.EventArgs e)
			{
			// Setting DialogResult before Close lets a ShowDialog caller see OK.
			this.DialogResult=System.Windows.Forms.DialogResult.OK;
			this.Close();
			return;
			}

		private void listViewUsers_BeforeItemEdit(WorkTracer.Windows.Forms.ListView.Item item, int ItemIndex, int ColumnIndex, System.Drawing.Rectangle bounds, out bool cancel)
			{
			// Every edit is cancelled unless it targets column 1, so user names cannot be changed
			// in place.
			cancel=true;
			if(ColumnIndex==1)
				{
				cancel=false;
				}
			return;
			}

		private void listViewUsers_AfterItemEdit(String old_item_Text, WorkTracer.Windows.Forms.ListView.Item item, int ItemIndex, int ColumnIndex)
			{
			// Takes the name from column 0 of the edited row and passes it as both name arguments,
			// with the edited cell text as the new password. No refresh is needed because the row
			// already shows the edit.
			String un=listViewUsers.Items[ItemIndex].Text;
			if(un!=null)
				{
				WorkTracer.Kernel.SetUserPassword(un, un, item.Text);
				}
			return;
			}

		private void listViewUsers_RightClick(WorkTracer.Windows.Forms.ListView.Item item, int ItemIndex, int ColumnIndex, System.Drawing.Rectangle bounds)
			{
			// Right-clicking empty space disables every menu item and then re-enables only Add.
			// Right-clicking a row enables all items. The cursor position is converted to client
			// coordinates because Show places the menu relative to this form.
			if(item==null)
				{
				for(int i=0; i<this.contextMenuUsers.MenuItems.Count; i++)
					{
					this.contextMenuUsers.MenuItems[i].Enabled=false;
					}
				this.menuItemAdd.Enabled=true;
				}
			else
				{
				for(int i=0; i<this.contextMenuUsers.MenuItems.Count; i++)
					{
					this.contextMenuUsers.MenuItems[i].Enabled=true;
					}
				}
			this.contextMenuUsers.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
			return;
			}

		private void menuItemAdd_Click(Object sender, System.EventArgs e)
			{
			WorkTracer.Windows.Forms.DlgUserPassword u=new WorkTracer.Windows.Forms.DlgUserPassword();
			u.Text=WorkTracerConsole.凃.掎(儻.凓.曓(""));
			// Anything other than OK leaves the accounts and the list untouched.
			if(u.ShowDialog(this)!=System.Windows.Forms.DialogResult.OK)
				{
				return;
				}
			WorkTracer.Kernel.SetUserPassword(u.UserName, u.UserName, u.Password);

			////Add user.
			String[] sa0=null;
			String[] sa1=null;
			((ArrayList)listViewUsers.Items).Clear();
			if(WorkTracer.Kernel.GetUsers(out sa0, out sa1)==true && sa0!=null)
				{
				for(int i=0; i<sa0.Length; i++)
					{
					if(sa0[i]!=null)
						{
						int i2=listViewUsers.Items.Add(new String[]
							{
							sa0[i],
							儻.凓.曓("")
							});
						sa1[i]=null;
						listViewUsers.Items[i2].ImageIndex=userImageIndex;
						listViewUsers.Items[i2, 1].ValueType=WorkTracer.Windows.Forms.ListView.Item.ValueTypeEnum.PasswordValue;
						// Selects column 0 of the row whose name matches the one just entered, so
						// the new user is highlighted after the rebuild.
						if(u.UserName==sa0[i])
							{
							listViewUsers.Selection.ItemIndex=i2;
							listViewUsers.Selection.ColumnIndex=0;
							}
						}
					}
				}
			listViewUsers.Refresh();

			return;
			}

		private void menuItemDelete_Click(Object sender, System.EventArgs e)
			{
			// An ItemIndex of -1 means no row is selected. Otherwise the selected name is saved
			// with a null password and its row is removed locally, without reloading from
			// GetUsers.
			if(this.listViewUsers.Selection.ItemIndex>=0)
				{
				String un=listViewUsers.Items[listViewUsers.Selection.ItemIndex].Text;
				if(un!=null)
					{
					WorkTracer.Kernel.SetUserPassword(un, un, null);
					}
				((ArrayList)listViewUsers.Items).RemoveAt(listViewUsers.Selection.ItemIndex);
				listViewUsers.Refresh();
				}
			return;
			}

		private void menuItemChangePassword_Click(Object sender, System.EventArgs e)
			{
			if(this.listViewUsers.Selection.ItemIndex>=0)
				{
				// Starts an in-place edit of the password cell; BeforeItemEdit allows it and
				// AfterItemEdit saves it.
				this.listViewUsers.BeginItemEdit(this.listViewUsers.Selection.ItemIndex, 1);
				}
			return;
			}

		private void buttonAdd_Click(Object sender, System.EventArgs e)
			{
			// Runs the same path as the context menu's Add item.
			this.menuItemAdd_Click(this, System.EventArgs.Empty);
			return;
			}
		#endregion
		}



	/// <summary>
	/// Callers fill and read the fields through the properties below. The outcome comes back as
	/// DialogResult, set by buttonOk (AcceptButton) or buttonCancel (CancelButton).
	/// </summary>
	internal class UserRegistrationDialog : System.Windows.Forms.Form
		{
		#region Controls objects.
		private System.Windows.Forms.PictureBox pictureBoxTop;
		private WorkTracer.Windows.Forms.Button buttonOk;
		private WorkTracer.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Label labelBottomLine;
		private System.Windows.Forms.Label labelTopLine;
		public System.Windows.Forms.Label label_Top;
		private System.Windows.Forms.Label labelMiddleLine;
		private System.Windows.Forms.TextBox textBoxName;
		private System.Windows.Forms.TextBox textBoxUser;
		private System.Windows.Forms.TextBox textBoxPassword;
		private System.Windows.Forms.TextBox textBoxDescription;
		private System.Windows.Forms.Label labelDescription;
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.Label labelUser;
		private System.Windows.Forms.Label labelPassword;
		private System.ComponentModel.Container components = null;
		#endregion

		/// <summary>
		/// Setting any of these text-box properties fires textBox_TextChanged, so values filled in
		/// by the caller can enable OK.
		/// </summary>
		public String EntryName
			{
			set
				{
				textBoxName.Text=value;
				}
			get
				{
				return(textBoxName.Text);
				}
			}

		public String UserName
			{
			set
				{
				textBoxUser.Text=value;
				}
			get
				{
				return(textBoxUser.Text);
				}
			}

		public String Password
			{
			set
				{
				textBoxPassword.Text=value;
				}
			get
				{
				return(textBoxPassword.Text);
				}
			}

		public String Description
			{
			set
				{
				textBoxDescription.Text=value;
				}
			get
				{
				return(textBoxDescription.Text);
				}
			}

		public String Comments
			{
			get
				{
				return(textBoxDescription.Text);
				}
			}

		public String Email
			{
			get
				{
				return(textBoxName.Text);
				}
			}

		public UserRegistrationDialog()
			{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Each caption is passed through WorkTracerConsole.凃.掎 and the result is assigned
			// back, after InitializeComponent has set the initial text.
			this.Text=WorkTracerConsole.凃.掎(this.Text);
			this.buttonOk.Text=WorkTracerConsole.凃.掎(this.buttonOk.Text);
			this.buttonCancel.Text=WorkTracerConsole.凃.掎(this.buttonCancel.Text);
			this.label_Top.Text=WorkTracerConsole.凃.掎(this.label_Top.Text);
			this.labelDescription.Text=WorkTracerConsole.凃.掎(this.labelDescription.Text);
			this.labelName.Text=WorkTracerConsole.凃.掎(this.labelName.Text);
			this.labelUser.Text=WorkTracerConsole.凃.掎(this.labelUser.Text);
			this.labelPassword.Text=WorkTracerConsole.凃.掎(this.labelPassword.Text);

			this.pictureBoxTop.Image=WorkTracerConsole.凃.掊(儻.凓.曓("tt.bmp"));
			}

		private void UserRegistrationDialog_Load(Object sender, System.EventArgs e)
			{

			}

		#region Dispose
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
		#endregion

		// Form Designer{

		#region Private procedure.
		private void InitializeComponent()
			{
			this.buttonOk = new WorkTracer.Windows.Forms.Button();
			this.pictureBoxTop = new System.Windows.Forms.PictureBox();
			this.buttonCancel = new WorkTracer.Windows.Forms.Button();
			this.labelBottomLine = new System.Windows.Forms.Label();
			this.labelTopLine = new System.Windows.Forms.Label();
			this.label_Top = new System.Windows.Forms.Label();
			this.labelName = new System.Windows.Forms.Label();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.textBoxUser = new System.Windows.Forms.TextBox();
			this.labelUser = new System.Windows.Forms.Label();
			this.textBoxPassword = new System.Windows.Forms.TextBox();
			this.labelPassword = new System.Windows.Forms.Label();
			this.textBoxDescription = new System.Windows.Forms.TextBox();
			this.labelDescription = new System.Windows.Forms.Label();
			this.labelMiddleLine = new System.Windows.Forms.Label();
			this.SuspendLayout();

			this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			    | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOk.Enabled = false;
			this.buttonOk.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.buttonOk.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.buttonOk.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.buttonOk.Location = new System.Drawing.Point(64, 294);
			this.buttonOk.Name = 儻.凓.曓("ok");
			this.buttonOk.SecondColor = System.Drawing.Color.DarkGray;
			this.buttonOk.Size = new System.Drawing.Size(93, 22);
			this.buttonOk.TabIndex = 4;
			this.buttonOk.Text = 儻.凓.曓("OK");
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			this.pictureBoxTop.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pictureBoxTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.pictureBoxTop.Location = new System.Drawing.Point(0, 0);
			this.pictureBoxTop.Name = 儻.凓.曓("Helper_Name");
			this.pictureBoxTop.Size = new System.Drawing.Size(320, 82);
			this.pictureBoxTop.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBoxTop.TabIndex = 7;
			this.pictureBoxTop.TabStop = false;
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			    | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.buttonCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.buttonCancel.Location = new System.Drawing.Point(163, 294);
			this.buttonCancel.Name = 儻.凓.曓("cancel");
			this.buttonCancel.SecondColor = System.Drawing.Color.DarkGray;
			this.buttonCancel.Size = new System.Drawing.Size(93, 22);
			this.buttonCancel.TabIndex = 5;
			this.buttonCancel.Text = 儻.凓.曓("Cancel");
			this.labelBottomLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			    | System.Windows.Forms.AnchorStyles.Right)));
			this.labelBottomLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelBottomLine.Location = new System.Drawing.Point(12, 285);
			this.labelBottomLine.Name = 儻.凓.曓("label_Middle");
			this.labelBottomLine.Size = new System.Drawing.Size(297, 2);
			this.labelBottomLine.TabIndex = 8;
			this.labelTopLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			    | System.Windows.Forms.AnchorStyles.Right)));
			this.labelTopLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelTopLine.Location = new System.Drawing.Point(12, 94);
			this.labelTopLine.Name = 儻.凓.曓("label_Top2");
			this.labelTopLine.Size = new System.Drawing.Size(297, 2);
			this.labelTopLine.TabIndex = 8;
			this.label_Top.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.label_Top.Location = new System.Drawing.Point(101, 88);
			this.label_Top.Name = 儻.凓.曓("label_Top");
			this.label_Top.Size = new System.Drawing.Size(118, 14);
			this.label_Top.TabIndex = 9;
			this.label_Top.Text = 儻.凓.曓("WebMappingSchemaName");
			this.label_Top.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.labelName.Location = new System.Drawing.Point(8, 113);
			this.labelName.Name = 儻.凓.曓("ConfigName");
			this.labelName.Size = new System.Drawing.Size(92, 20);
			this.labelName.TabIndex = 10;
			this.labelName.Text = 儻.凓.曓("");
			this.labelName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.textBoxName.Location = new System.Drawing.Point(104, 113);
			this.textBoxName.Name = 儻.凓.曓("ConfigId");
			this.textBoxName.Size = new System.Drawing.Size(200, 20);
			this.textBoxName.TabIndex = 0;
			this.textBoxName.Text = "";
			this.textBoxName.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			this.textBoxUser.Location = new System.Drawing.Point(104, 136);
			this.textBoxUser.Name = 儻.凓.曓("UserName");
			this.textBoxUser.Size = new System.Drawing.Size(200, 20);
			this.textBoxUser.TabIndex = 1;
			this.textBoxUser.Text = "";
			this.textBoxUser.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			this.labelUser.Location = new System.Drawing.Point(8, 136);
			this.labelUser.Name = 儻.凓.曓("label7");
			this.labelUser.Size = new System.Drawing.Size(92, 20);
			this.labelUser.TabIndex = 10;
			this.labelUser.Text = 儻.凓.曓("User");
			this.labelUser.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.textBoxPassword.Location = new System.Drawing.Point(104, 160);
			this.textBoxPassword.Name = 儻.凓.曓("Password");
			this.textBoxPassword.Size = new System.Drawing.Size(200, 20);
			this.textBoxPassword.TabIndex = 2;
			this.textBoxPassword.Text = "";
			this.textBoxPassword.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			this.labelPassword.Location = new System.Drawing.Point(8, 160);
			this.labelPassword.Name = 儻.凓.曓("label10");
			this.labelPassword.Size = new System.Drawing.Size(92, 20);
			this.labelPassword.TabIndex = 10;
			this.labelPassword.Text = 儻.凓.曓("");
			this.labelPassword.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.textBoxDescription.AcceptsReturn = true;
			this.textBoxDescription.Location = new System.Drawing.Point(14, 208);
			this.textBoxDescription.Multiline = true;
			this.textBoxDescription.Name = 儻.凓.曓("Details");
			this.textBoxDescription.Size = new System.Drawing.Size(292, 68);
			this.textBoxDescription.TabIndex = 3;
			this.textBoxDescription.Text = "";
			this.labelDescription.Location = new System.Drawing.Point(101, 192);
			this.labelDescription.Name = 儻.凓.曓("label14");
			this.labelDescription.Size = new System.Drawing.Size(118, 12);
			this.labelDescription.TabIndex = 10;
			this.labelDescription.Text = 儻.凓.曓("Descriptions");
			this.labelDescription.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.labelMiddleLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			    | System.Windows.Forms.AnchorStyles.Right)));
			this.labelMiddleLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelMiddleLine.Location = new System.Drawing.Point(12, 196);
			this.labelMiddleLine.Name = 儻.凓.曓("label4");
			this.labelMiddleLine.Size = new System.Drawing.Size(297, 2);
			this.labelMiddleLine.TabIndex = 8;
			this.AcceptButton = (System.Windows.Forms.IButtonControl)this.buttonOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.AutoScroll = true;
			this.CancelButton = (System.Windows.Forms.IButtonControl)this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(320, 323);
			this.Controls.Add(this.textBoxName);
			this.Controls.Add(this.textBoxUser);
			this.Controls.Add(this.textBoxPassword);
			this.Controls.Add(this.textBoxDescription);
			this.Controls.Add(this.labelName);
			this.Controls.Add(this.label_Top);
			this.Controls.Add(this.labelBottomLine);
			this.Controls.Add(this.pictureBoxTop);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.labelTopLine);
			this.Controls.Add(this.labelUser);
			this.Controls.Add(this.labelPassword);
			this.Controls.Add(this.labelDescription);
			this.Controls.Add(this.labelMiddleLine);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = 儻.凓.曓("");
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = 儻.凓.曓("");
			this.Load += new System.EventHandler(this.UserRegistrationDialog_Load);
			this.ResumeLayout(false);

			}

		/// <summary>
		/// Left empty because the form closes through the button's DialogResult of OK.
		/// </summary>
		private void buttonOk_Click(Object sender, System.EventArgs e)
			{
			}

		private void textBox_TextChanged(Object sender, System.EventArgs e)
			{
			// Enables OK only when the name, user and password boxes are all non-empty and the
			// password contains both values returned by 曓 for its two literals. The description
			// box is not checked and has no handler attached.
			if(this.textBoxName.Text.Length>0 &&
				this.textBoxUser.Text.Length>0 &&
				this.textBoxPassword.Text.Length>0 &&
				this.textBoxPassword.Text.IndexOf(儻.凓.曓("1"))>=0 && this.textBoxPassword.Text.IndexOf(儻.凓.曓("0"))>=0)
				{
				this.buttonOk.Enabled=true;
				}
			else
				{
				this.buttonOk.Enabled=false;
				}
			return;
			}
		#endregion

		// Form Designer}
		}

	}
