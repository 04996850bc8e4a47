namespace Dialogs
{
	internal partial class UserManagerForm
	{
		#region Windows Form Designer generated code
		private void InitializeComponent()
			{
			this.listViewUsers = new WorkTracer.Windows.Forms.ListView();
			this.buttonOk = new WorkTracer.Windows.Forms.Button();
			this.buttonAdd = new WorkTracer.Windows.Forms.Button();
			this.contextMenuUsers = new WorkTracer.Windows.Forms.ContextMenu();
			this.menuItemAdd = new WorkTracer.Windows.Forms.MenuItem();
			this.menuItemDelete = new WorkTracer.Windows.Forms.MenuItem();
			this.menuItemSeparator = new WorkTracer.Windows.Forms.MenuItem();
			this.menuItemChangePassword = new WorkTracer.Windows.Forms.MenuItem();
			this.SuspendLayout();
			//
			// listViewUsers
			//
			this.listViewUsers.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
				| System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.listViewUsers.Editable = true;
			this.listViewUsers.Location = new System.Drawing.Point(8, 8);
			this.listViewUsers.Name = "listViewUsers";
			this.listViewUsers.Size = new System.Drawing.Size(360, 220);
			this.listViewUsers.Text = "Users";
			this.listViewUsers.BeforeItemEdit += new WorkTracer.Windows.Forms.ListView.BeforeItemEditHandler(this.listViewUsers_BeforeItemEdit);
			this.listViewUsers.AfterItemEdit += new WorkTracer.Windows.Forms.ListView.AfterItemEditHandler(this.listViewUsers_AfterItemEdit);
			this.listViewUsers.ItemRightClick += new WorkTracer.Windows.Forms.ListView.ItemRightClickHandler(this.listViewUsers_RightClick);
			//
			// contextMenuUsers
			//
			this.contextMenuUsers.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItemAdd, this.menuItemDelete, this.menuItemSeparator, this.menuItemChangePassword});
			this.menuItemAdd.Text = "Add";
			this.menuItemAdd.Click += new System.EventHandler(this.menuItemAdd_Click);
			this.menuItemDelete.Text = "Delete";
			this.menuItemDelete.Click += new System.EventHandler(this.menuItemDelete_Click);
			this.menuItemSeparator.Text = "-";
			this.menuItemChangePassword.Text = "Change password";
			this.menuItemChangePassword.Click += new System.EventHandler(this.menuItemChangePassword_Click);
			//
			// buttonAdd
			//
			this.buttonAdd.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.buttonAdd.Location = new System.Drawing.Point(8, 236);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new System.Drawing.Size(80, 22);
			this.buttonAdd.Text = "Add";
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			//
			// buttonOk
			//
			this.buttonOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.buttonOk.Location = new System.Drawing.Point(288, 236);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(80, 22);
			this.buttonOk.Text = "OK";
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			//
			// UserManagerForm
			//
			this.AcceptButton = this.buttonOk;
			this.ClientSize = new System.Drawing.Size(376, 266);
			this.Controls.Add(this.listViewUsers);
			this.Controls.Add(this.buttonAdd);
			this.Controls.Add(this.buttonOk);
			this.Name = "UserManagerForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Users";
			this.ResumeLayout(false);
			}
		#endregion
	}
}
