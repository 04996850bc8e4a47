/*
 * A modal WinForms dialog for picking Active Directory users, which collects their account names
 * as semicolon-separated text and returns them as User records. The constructor fetches the domain
 * list on a thread-pool thread and hands the result back to the UI thread through Form.BeginInvoke
 * to fill the combo box. Choosing the local host name loads only the direct user children of that
 * directory entry. Choosing any other entry walks the whole directory tree and asks for
 * credentials if access is denied. Double-clicks and menu commands append names from user nodes to
 * the text box; OK stores that text, and GetSelectedUsers later parses it and looks each name up
 * in the Users table filled during tree loading.
 */
using System;
using System.IO;
using System.Net;
using System.ComponentModel;
using System.DirectoryServices;
using System.Drawing;
using System.Windows.Forms;

namespace WorkTracer.Windows.Forms.AD {
	//--------------------------------------------------------------------
	/// <summary>
	/// Диалог выбора Active Directory Пользователей
	/// </summary>
	public partial class ADUsersImport : System.Windows.Forms.Form {
		/// <summary>
		/// Created in _InitControls; the tree's icons are added in the order Domain, Container,
		/// User, which fixes the image indexes 0, 1 and 2 that the rest of the code uses to tell
		/// node kinds apart.
		/// </summary>
		private System.Windows.Forms.ImageList ImageListTree;
		/// <summary>
		/// Holds a copy of the text box taken when OK is clicked; it is null before that and after
		/// Cancel, and GetSelectedUsers returns null in both cases.
		/// </summary>
		private string _SelectNames = null;
		private System.Windows.Forms.GroupBox GroupADDomains;
		private System.Windows.Forms.GroupBox GroupUsersExport;
		private Button ButtonLoadText;
		private Button ButtonCancel;
		private Button ButtonOK;
		private ComboBox ComboLoadADDomains;
		private TreeView TreeADDomains;
		private System.Windows.Forms.TextBox EditUsersExport;
		private System.Windows.Forms.OpenFileDialog OpenFileDialog;
		private ContextMenu MenuExportContext;
		private MenuItem ExportMenuSelectItem;
		private MenuItem ExportMenuCheckForSelectAll;
		private MenuItem ExportMenuUnCheckForSelectAll;
		private Button ButtonCheckForSelectAll;
		private System.Windows.Forms.ToolTip ToolTipMain;
		private Button ButtonClearList;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Maps an account name (sAMAccountName, or the entry name when that is missing) to its
		/// User record; a later load with the same key replaces the record, and the table is
		/// cleared only in Dispose, so it accumulates across domain loads and Clear List.
		/// </summary>
		private System.Collections.Hashtable Users = new System.Collections.Hashtable();
		/// <summary>
		/// Maps tree nodes built by _ExpandOnlyUsersNode to their account name, so _SelectRecord
		/// can write the account name instead of the node text; local-domain nodes have no entry
		/// here.
		/// </summary>
		private System.Collections.Hashtable PathList = new System.Collections.Hashtable();

		//--------------------------------------------------------------------
		/// <summary>
		/// Конструктор диалога
		/// </summary>
		public ADUsersImport() {
			// Designer controls must exist before _InitControls adds images, starts the domain
			// load and sets localized texts.
			InitializeComponent();
			_InitControls();
			// OK stays disabled until EditUsersExport_TextChanged sees non-empty text.
			ButtonOK.Enabled = false;
		}

		//-------------------------------------------------------------------------------
		private void ADUsersImport_Load(object sender, System.EventArgs e) {
		}

		//-------------------------------------------------------------------------------
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) components.Dispose();
				// The lookup tables are cleared only on explicit disposal, not when called from
				// the finalizer path.
				this.Users.Clear();
				this.PathList.Clear();
			}
			base.Dispose(disposing);
		}

		//-------------------------------------------------------------------------------
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ADUsersImport));
			this.ComboLoadADDomains = new ComboBox();
			this.TreeADDomains = new TreeView();
			this.MenuExportContext = new ContextMenu();
			this.ExportMenuSelectItem = new MenuItem();
			this.ExportMenuCheckForSelectAll = new MenuItem();
			this.ExportMenuUnCheckForSelectAll = new MenuItem();
			this.EditUsersExport = new System.Windows.Forms.TextBox();
			this.ButtonLoadText = new Button();
			this.ButtonCancel = new Button();
			this.ButtonOK = new Button();
			this.GroupADDomains = new System.Windows.Forms.GroupBox();
			this.ButtonClearList = new Button();
			this.GroupUsersExport = new System.Windows.Forms.GroupBox();
			this.OpenFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.ButtonCheckForSelectAll = new Button();
			this.ToolTipMain = new System.Windows.Forms.ToolTip(this.components);
			this.GroupADDomains.SuspendLayout();
			this.SuspendLayout();
			// 
			// ComboLoadADDomains
			// 
			this.ComboLoadADDomains.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.ComboLoadADDomains.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.ComboLoadADDomains.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ComboLoadADDomains.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			this.ComboLoadADDomains.Image = null;
			this.ComboLoadADDomains.Location = new System.Drawing.Point(16, 24);
			this.ComboLoadADDomains.Name = "ComboLoadADDomains";
			this.ComboLoadADDomains.SecondColor = System.Drawing.Color.DarkGray;
			this.ComboLoadADDomains.Size = new System.Drawing.Size(348, 21);
			this.ComboLoadADDomains.TabIndex = 0;
			this.ComboLoadADDomains.Theme = ControlThemes.XP;
			this.ToolTipMain.SetToolTip(this.ComboLoadADDomains, "Select a domain");
			this.ComboLoadADDomains.SelectionChangeCommitted += new System.EventHandler(this.ComboLoadADDomains_SelectionChangeCommitted);
			// 
			// TreeADDomains
			// 
			this.TreeADDomains.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.TreeADDomains.BackGroundClear = TreeView.BackGroundClearMode.BackColor;
			this.TreeADDomains.ContextMenu = this.MenuExportContext;
			this.TreeADDomains.EnableNodeMoving = false;
			this.TreeADDomains.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			this.TreeADDomains.ImageIndex = -1;
			this.TreeADDomains.Location = new System.Drawing.Point(16, 52);
			this.TreeADDomains.Name = "TreeADDomains";
			this.TreeADDomains.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
				new System.Windows.Forms.TreeNode("Domain", 0, 0, new System.Windows.Forms.TreeNode[] {
					new System.Windows.Forms.TreeNode("Container", 1, 1, new System.Windows.Forms.TreeNode[] {
						new System.Windows.Forms.TreeNode("User", 2, 2)
					})
				})
			});
			this.TreeADDomains.Quality = ControlQuality.Standart;
			this.TreeADDomains.SecondColor = System.Drawing.Color.DarkGray;
			this.TreeADDomains.SelectedImageIndex = -1;
			this.TreeADDomains.Size = new System.Drawing.Size(378, 204);
			this.TreeADDomains.TabIndex = 2;
			this.TreeADDomains.Theme = ControlThemes.XP;
			this.TreeADDomains.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TreeADDomains_AfterSelect);
			this.TreeADDomains.DoubleClick += new System.EventHandler(this.TreeADDomains_DoubleClick);
			this.TreeADDomains.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TreeADDomains_MouseUp);
			// 
			// MenuExportContext
			// 
			this.MenuExportContext.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			this.MenuExportContext.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.ExportMenuSelectItem,
				this.ExportMenuCheckForSelectAll,
				this.ExportMenuUnCheckForSelectAll
			});
			this.MenuExportContext.SecondColor = System.Drawing.Color.DarkGray;
			this.MenuExportContext.Theme = ControlThemes.XP;
			this.MenuExportContext.Popup += new System.EventHandler(this.MenuExportContext_Popup);
			// 
			// ExportMenuSelectItem
			// 
			this.ExportMenuSelectItem.ID = 0;
			this.ExportMenuSelectItem.Image = null;
			this.ExportMenuSelectItem.Index = 0;
			this.ExportMenuSelectItem.OwnerDraw = true;
			this.ExportMenuSelectItem.Text = "Select";
			this.ExportMenuSelectItem.Value = null;
			this.ExportMenuSelectItem.Click += new System.EventHandler(this.ExportMenuSelectItem_Click);
			// 
			// ExportMenuCheckForSelectAll
			// 
			this.ExportMenuCheckForSelectAll.ID = 0;
			this.ExportMenuCheckForSelectAll.Image = null;
			this.ExportMenuCheckForSelectAll.Index = 1;
			this.ExportMenuCheckForSelectAll.OwnerDraw = true;
			this.ExportMenuCheckForSelectAll.Text = "Select all users";
			this.ExportMenuCheckForSelectAll.Value = null;
			this.ExportMenuCheckForSelectAll.Click += new System.EventHandler(this.ExportMenuCheckForSelectAll_Click);
			// 
			// ExportMenuUnCheckForSelectAll
			// 
			this.ExportMenuUnCheckForSelectAll.ID = 0;
			this.ExportMenuUnCheckForSelectAll.Image = null;
			this.ExportMenuUnCheckForSelectAll.Index = 2;
			this.ExportMenuUnCheckForSelectAll.OwnerDraw = true;
			this.ExportMenuUnCheckForSelectAll.Text = "Select all users including subfolders";
			this.ExportMenuUnCheckForSelectAll.Value = null;
			this.ExportMenuUnCheckForSelectAll.Click += new System.EventHandler(this.ExportMenuUnCheckForSelectAll_Click);
			// 
			// EditUsersExport
			// 
			this.EditUsersExport.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.EditUsersExport.Location = new System.Drawing.Point(16, 284);
			this.EditUsersExport.Multiline = true;
			this.EditUsersExport.Name = "EditUsersExport";
			this.EditUsersExport.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.EditUsersExport.Size = new System.Drawing.Size(378, 68);
			this.EditUsersExport.TabIndex = 3;
			this.EditUsersExport.Text = "";
			this.EditUsersExport.TextChanged += new System.EventHandler(this.EditUsersExport_TextChanged);
			// 
			// ButtonLoadText
			// 
			this.ButtonLoadText.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.ButtonLoadText.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			this.ButtonLoadText.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.ButtonLoadText.Location = new System.Drawing.Point(8, 366);
			this.ButtonLoadText.Name = "ButtonLoadText";
			this.ButtonLoadText.SecondColor = System.Drawing.Color.DarkGray;
			this.ButtonLoadText.Size = new System.Drawing.Size(75, 20);
			this.ButtonLoadText.TabIndex = 4;
			this.ButtonLoadText.Text = "Load...";
			this.ToolTipMain.SetToolTip(this.ButtonLoadText, "Load users list from a text file");
			this.ButtonLoadText.Click += new System.EventHandler(this.ButtonLoadText_Click);
			// 
			// ButtonCancel
			// 
			this.ButtonCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.ButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.ButtonCancel.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			this.ButtonCancel.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.ButtonCancel.Location = new System.Drawing.Point(328, 366);
			this.ButtonCancel.Name = "ButtonCancel";
			this.ButtonCancel.SecondColor = System.Drawing.Color.DarkGray;
			this.ButtonCancel.Size = new System.Drawing.Size(75, 20);
			this.ButtonCancel.TabIndex = 4;
			this.ButtonCancel.Text = "Cancel";
			this.ButtonCancel.Click += new System.EventHandler(this.ButtonCancel_Click);
			// 
			// ButtonOK
			// 
			this.ButtonOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.ButtonOK.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			this.ButtonOK.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.ButtonOK.Location = new System.Drawing.Point(252, 366);
			this.ButtonOK.Name = "ButtonOK";
			this.ButtonOK.SecondColor = System.Drawing.Color.DarkGray;
			this.ButtonOK.Size = new System.Drawing.Size(75, 20);
			this.ButtonOK.TabIndex = 4;
			this.ButtonOK.Text = "OK";
			this.ToolTipMain.SetToolTip(this.ButtonOK, "Import selected users");
			this.ButtonOK.Click += new System.EventHandler(this.ButtonOK_Click);
			// 
			// GroupADDomains
			// 
			this.GroupADDomains.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.GroupADDomains.Controls.Add(this.ButtonClearList);
			this.GroupADDomains.Location = new System.Drawing.Point(8, 8);
			this.GroupADDomains.Name = "GroupADDomains";
			this.GroupADDomains.Size = new System.Drawing.Size(394, 256);
			this.GroupADDomains.TabIndex = 5;
			this.GroupADDomains.TabStop = false;
			this.GroupADDomains.Text = "Active Directory";
			// 
			// ButtonClearList
			// 
			this.ButtonClearList.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.ButtonClearList.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			this.ButtonClearList.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.ButtonClearList.Image = (System.Drawing.Image)resources.GetObject("ButtonClearList.Image");
			this.ButtonClearList.ImageAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.ButtonClearList.Location = new System.Drawing.Point(359, 15);
			this.ButtonClearList.Name = "ButtonClearList";
			this.ButtonClearList.SecondColor = System.Drawing.Color.DarkGray;
			this.ButtonClearList.Size = new System.Drawing.Size(28, 22);
			this.ButtonClearList.TabIndex = 8;
			this.ButtonClearList.Click += new System.EventHandler(this.ButtonClearList_Click);
			// 
			// GroupUsersExport
			// 
			this.GroupUsersExport.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.GroupUsersExport.Location = new System.Drawing.Point(8, 268);
			this.GroupUsersExport.Name = "GroupUsersExport";
			this.GroupUsersExport.Size = new System.Drawing.Size(394, 92);
			this.GroupUsersExport.TabIndex = 6;
			this.GroupUsersExport.TabStop = false;
			this.GroupUsersExport.Text = "Users";
			// 
			// OpenFileDialog
			// 
			this.OpenFileDialog.Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*";
			this.OpenFileDialog.ShowReadOnly = true;
			this.OpenFileDialog.Title = "Load users list";
			// 
			// ButtonCheckForSelectAll
			// 
			this.ButtonCheckForSelectAll.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.ButtonCheckForSelectAll.Enabled = false;
			this.ButtonCheckForSelectAll.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			this.ButtonCheckForSelectAll.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.ButtonCheckForSelectAll.Location = new System.Drawing.Point(88, 366);
			this.ButtonCheckForSelectAll.Name = "ButtonCheckForSelectAll";
			this.ButtonCheckForSelectAll.SecondColor = System.Drawing.Color.DarkGray;
			this.ButtonCheckForSelectAll.Size = new System.Drawing.Size(76, 20);
			this.ButtonCheckForSelectAll.TabIndex = 7;
			this.ButtonCheckForSelectAll.Text = "Select all";
			this.ToolTipMain.SetToolTip(this.ButtonCheckForSelectAll, "Select all users of the selected node");
			this.ButtonCheckForSelectAll.Click += new System.EventHandler(this.ExportTreeToolBarCheckForSelectAll_Click);
			// 
			// ADUsersImport
			// 
			this.AcceptButton = this.ButtonOK;
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.ButtonCancel;
			this.ClientSize = new System.Drawing.Size(412, 397);
			this.Controls.Add(this.ButtonCheckForSelectAll);
			this.Controls.Add(this.ComboLoadADDomains);
			this.Controls.Add(this.ButtonLoadText);
			this.Controls.Add(this.EditUsersExport);
			this.Controls.Add(this.TreeADDomains);
			this.Controls.Add(this.ButtonCancel);
			this.Controls.Add(this.ButtonOK);
			this.Controls.Add(this.GroupADDomains);
			this.Controls.Add(this.GroupUsersExport);
			this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ADUsersImport";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Import Active Directory users";
			this.Load += new System.EventHandler(this.ADUsersImport_Load);
			this.GroupADDomains.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		//-------------------------------------------------------------------------------
		private void _InitControls() {
			this.ImageListTree = new System.Windows.Forms.ImageList();
			this.ImageListTree.ImageSize = new System.Drawing.Size(16, 16);
			this.TreeADDomains.ImageList = this.ImageListTree;
			// Add order defines indexes: 0 is domain, 1 is container, 2 is user, matching the
			// ImageIndex checks in the popup and selection methods.
			this.TreeADDomains.Images.Add(Tools.LoadImage("Domain"));
			this.TreeADDomains.Images.Add(Tools.LoadImage("Container"));
			this.TreeADDomains.Images.Add(Tools.LoadImage("User"));
			// Removes the sample Domain/Container/User nodes that the designer put in the tree.
			this.TreeADDomains.Nodes.Clear();
			this.TreeADDomains.Enabled = false;
			this.EditUsersExport.Text = @"";
			this.ComboLoadADDomains.Items.Clear();
			// A placeholder item keeps the combo showing something while it is disabled;
			// _OnLoadDomainList later clears it and puts real names in its place.
			this.ComboLoadADDomains.Items.Add(Tools.LangStr("Loading, please wait..."));
			this.ComboLoadADDomains.SelectedIndex = 0;
			this.ComboLoadADDomains.Enabled = false;
			// Returns at once; the domain list arrives later on the UI thread.
			this._OnInitLoadDomainList();
			this.ToolTipMain.SetToolTip(this.ComboLoadADDomains, Tools.LangStr("Select a domain"));
			this.ExportMenuSelectItem.Text = Tools.LangStr("Select");
			this.ExportMenuCheckForSelectAll.Text = Tools.LangStr("Select all users");
			this.ExportMenuUnCheckForSelectAll.Text = Tools.LangStr("Select all users including subfolders");
			this.ButtonLoadText.Text = Tools.LangStr("Load...");
			this.ToolTipMain.SetToolTip(this.ButtonLoadText, Tools.LangStr("Load users list from a text file"));
			this.ButtonCancel.Text = Tools.LangStr("Cancel");
			this.ButtonOK.Text = Tools.LangStr("OK");
			this.GroupADDomains.Text = Tools.LangStr("Active Directory");
			this.GroupUsersExport.Text = Tools.LangStr("Users");
			this.OpenFileDialog.Title = Tools.LangStr("Load users list");
			this.ButtonCheckForSelectAll.Text = Tools.LangStr("Select all");
			this.Text = Tools.LangStr("Import Active Directory users");
		}

		//-------------------------------------------------------------------------------
		private bool _NewList = false;
		//-------------------------------------------------------------------------------
		private delegate void dlgLoadDomainList();
		//-------------------------------------------------------------------------------
		private dlgLoadDomainList _dlgLoadDomainList = null;
		//-------------------------------------------------------------------------------
		private void _LoadDomainList() {
			while (!this.Created) System.Threading.Thread.Sleep(100);
			// Runs on the worker thread: it polls every 100 ms until the form has been created so
			// that BeginInvoke has a window handle to post to, then queues _OnLoadDomainList on
			// the UI thread.
			if (this._dlgLoadDomainList == null) this._dlgLoadDomainList = new dlgLoadDomainList(this._OnLoadDomainList);
			// Any exception from the handle check or BeginInvoke is swallowed, leaving the combo
			// disabled with its placeholder item.
			try { if (this.Created && Win32.IsWindow(this.Handle)) this.BeginInvoke(this._dlgLoadDomainList); }
			catch { }
		}
		//-------------------------------------------------------------------------------
		private void _OnLoadDomainList() {
			// Runs on the UI thread; the local host name is always the first item, and the
			// selection handler compares against it to choose the local loading path.
			this.ComboLoadADDomains.Enabled = true;
			this.ComboLoadADDomains.Items.Clear();
			this.ComboLoadADDomains.Items.Add(System.Net.Dns.GetHostName());
			// A null _Domains list leaves only the host name; entries equal to "MICROSOFT WINDOWS
			// NETWORK" in any letter case are skipped.
			if (this._Domains != null) foreach (string _Domain in this._Domains) if (_Domain.ToUpper() != "MICROSOFT WINDOWS NETWORK") this.ComboLoadADDomains.Items.Add(_Domain);
		}

		/// <summary>
		/// Delegate used only to run _OnLoadDomains asynchronously on a thread-pool thread through
		/// its BeginInvoke.
		/// </summary>
		private delegate void dlgLoadDomains();
		private dlgLoadDomains m_dlgLoadDomains = null;
		//-------------------------------------------------------------------------------
		private void _OnInitLoadDomainList() {
			if (this.m_dlgLoadDomains == null) this.m_dlgLoadDomains = new dlgLoadDomains(this._OnLoadDomains);
			// No completion callback or state is passed; the worker reports back on its own by
			// calling _LoadDomainList.
			this.m_dlgLoadDomains.BeginInvoke(null, null);			
		}
		//-------------------------------------------------------------------------------
		private string[] _Domains = null;
		//-------------------------------------------------------------------------------
		private void _OnLoadDomains() {
			string ErrorMessage;
			// _NewList is true only after Clear List, so that case asks BaseNetwork for a fresh
			// list; every other load uses the cached one.
			if (this._NewList == true) WorkTracer.Network.BaseNetwork.GetDomainList(out this._Domains, out ErrorMessage);
			else WorkTracer.Network.BaseNetwork.GetDomainListCached(out this._Domains, out ErrorMessage);
			// The flag is reset before posting back, so the next dialog load goes back to the
			// cache.
			this._NewList = false;
			// _Domains was written on this worker thread and is read on the UI thread only after
			// this hand-off.
			this._LoadDomainList();
		}
		//-------------------------------------------------------------------------------
		private void ComboLoadADDomains_SelectionChangeCommitted(object sender, EventArgs e) {
			try {
				// With no selection the index is -1 and the lookup throws, which the outer catch
				// swallows silently.
				string DomainName = this.ComboLoadADDomains.Items[this.ComboLoadADDomains.SelectedIndex].ToString();
				if (DomainName == "Windows Networking") return;
				string UserName = null;
				string Password = null;
				// Stored credentials for this domain are tried first; they may be null when none
				// were saved.
				Kernel.GetUserPassword(DomainName, out UserName, out Password);
				// Case-insensitive match with the local host name goes through the local loader
				// with null credentials, and no password prompt follows there.
				if (DomainName.ToUpper() == System.Net.Dns.GetHostName().ToUpper()) {
					this._LoadLocalADDomain(DomainName, null, null);
				} else {
					try {
						// _LoadADDomain either returns true or throws, so reaching the prompt
						// below requires an exception that looks like an access failure.
						if (this._LoadADDomain(DomainName, UserName, Password) == true) return;
					} catch (System.Exception e1) {
						// Only messages containing "access", "denied" or the localized "Access
						// Denied" text fall through to the prompt; for example "Access is denied."
						// prompts, while any other error is shown and ends the attempt.
						if (e1.Message.ToLower().IndexOf("access") < 0 && e1.Message.ToLower().IndexOf("denied") < 0 && e1.Message.ToLower().IndexOf(Tools.LangStr("Access Denied").ToLower()) < 0) {
							MessagesStream.ShowMessageError(this, e1.Message, Tools.LangStr("Logon ActiveDirectory"));
							return;
						}
					}
					WorkTracer.Windows.Forms.DlgUserPassword DlgUserPassword = new WorkTracer.Windows.Forms.DlgUserPassword();
					DlgUserPassword.StartPosition = FormStartPosition.CenterParent;
					if (DlgUserPassword.ShowDialog() != System.Windows.Forms.DialogResult.OK) {
						// Cancelling the credentials prompt clears the combo selection, so picking
						// the same domain again fires the handler anew.
						this.ComboLoadADDomains.SelectedIndex = -1;
						return;
					}
					try {
						if (this._LoadADDomain(DomainName, DlgUserPassword.UserName, DlgUserPassword.Password) == true) {
							UserName = DlgUserPassword.UserName;
							Password = DlgUserPassword.Password;
							// Credentials are saved only after a successful load with them, so the
							// next selection of this domain tries them first.
							Kernel.SetUserPassword(
								DomainName,
								UserName,
								Password
							);
						}
					} catch (System.Exception e2) {
						// A failed retry shows the error and keeps the previously stored
						// credentials.
						MessagesStream.ShowMessageError(this, e2.Message, Tools.LangStr("Logon ActiveDirectory"));
					}
				}
			} catch { }
		}
		//-------------------------------------------------------------------------------
		private void TreeADDomains_DoubleClick(object sender, System.EventArgs e) {
			// Only user nodes are added; _SelectRecord ignores all other nodes.
			this._SelectRecord(this.TreeADDomains.SelectedNode);
		}
		//-------------------------------------------------------------------------------
		/// <summary>
		/// Возвращает выбранные записи
		/// </summary>
		public ADUsersImport.User[] GetSelectedUsers() {
			ADUsersImport.User[] Users = null;
			string AD_Path = this._SelectNames;
			if (AD_Path == null || AD_Path.Length == 0) return null;
			// Normalizes separators before splitting: markers are removed and "<\", "<", ";\" and
			// "/" all become ";"; the "LOCK" removal is case-sensitive and drops every occurrence
			// of that substring.
			AD_Path = AD_Path.Replace("!DISABLED_USER!", "");
			AD_Path = AD_Path.Replace(@"<\", ";");
			AD_Path = AD_Path.Replace(@"<", ";");
			AD_Path = AD_Path.Replace(@";\", ";");
			AD_Path = AD_Path.Replace(@"/", ";");
			AD_Path = AD_Path.Replace(@"LOCK", "");
			// Удаляем 2 разделителя
			for (; AD_Path.IndexOf(@";;") >= 0; ) AD_Path = AD_Path.Replace(@";;", ";");
			// Drops one trailing separator; for example "jdoe;DOMAIN\asmith;;" becomes
			// "jdoe;DOMAIN\asmith;" and then "jdoe;DOMAIN\asmith", which splits into two names.
			if (AD_Path.LastIndexOf(@";") == AD_Path.Length - 1) AD_Path = AD_Path.Substring(0, AD_Path.Length - 1);
			char[] delim = new char[] {';'};
			// Text made only of separators reduces to an empty string, and splitting that yields
			// one empty name, so one User with empty names is returned rather than null.
			string[] Names = AD_Path.Split(delim);
			if (Names == null || Names.Length == 0) return null;
			Users = new ADUsersImport.User[Names.Length];
			for (int k = 0; k < Names.Length; k++) {
				// The Hashtable lookup is case-sensitive, and the record returned is the same
				// instance stored in Users, so the display-name rewrite below also changes the
				// cached entry.
				if (this.Users.Contains(Names[k])) Users[k] = this.Users[Names[k]] as User;
				else {
					// Names not met during tree loading, such as typed or file-loaded ones, get a
					// bare record with only both names set.
					Users[k] = new ADUsersImport.User();
					Users[k].PrincipalName = Names[k];
					Users[k].DisplayName = Names[k];
				}
				int p = Users[k].DisplayName.IndexOf(@"\");
				// A "prefix\name" display name is reordered, e.g. "DOMAIN\asmith" becomes
				// "asmith/DOMAIN"; it uses the first backslash only.
				if (p >= 0) Users[k].DisplayName = Users[k].DisplayName.Substring(p + 1) + @"/" + Users[k].DisplayName.Substring(0, p);
			}
			return Users;
		}
		//-------------------------------------------------------------------------------
		/// <summary>
		/// Класс описывает данные пользователя
		/// </summary>
		public class User {
			/// <summary>
			/// Имя для входа
			/// </summary>
			public string PrincipalName;
			/// <summary>
			/// Имя
			/// </summary>
			public string FirstName;
			/// <summary>
			/// Фамилия
			/// </summary>
			public string LastName;
			/// <summary>
			/// Полное имя
			/// </summary>
			public string DisplayName;
			/// <summary>
			/// Описание
			/// </summary>
			public string Description;
			/// <summary>
			/// Почтовый ящик
			/// </summary>
			public string Mail;
			/// <summary>
			/// Глобальный уникальный идентификатор
			/// </summary>
			public string Guid;
			/// <summary>
			/// Идентификатор безопасности
			/// </summary>
			public string Sid;
			/// <summary>
			/// Компания
			/// </summary>
			public string Company;
			/// <summary>
			/// Отдел
			/// </summary>
			public string Departament;
			/// <summary>
			/// Место
			/// </summary>
			public string Office;
			/// <summary>
			/// Месторасположение в AD
			/// </summary>
			public string Path;
			//-------------------------------------------------------------------------------
			public override string ToString() {
				// Builds "Key=value;" pairs for non-null fields only, in fixed declaration order,
				// e.g. "PrincipalName=jdoe;DisplayName=John;"; all-null gives an empty string, and
				// values are not escaped.
				string t = @"";
				if (this.PrincipalName != null) t += @"PrincipalName=" + this.PrincipalName + @";";
				if (this.FirstName != null) t += @"FirstName=" + this.FirstName + @";";
				if (this.LastName != null) t += @"LastName=" + this.LastName + @";";
				if (this.DisplayName != null) t += @"DisplayName=" + this.DisplayName + @";";
				if (this.Description != null) t += @"Description=" + this.Description + @";";
				if (this.Mail != null) t += @"Mail=" + this.Mail + @";";
				if (this.Guid != null) t += @"Guid=" + this.Guid + @";";
				if (this.Sid != null) t += @"Sid=" + this.Sid + @";";
				if (this.Company != null) t += @"Company=" + this.Company + @";";
				if (this.Departament != null) t += @"Departament=" + this.Departament + @";";
				if (this.Office != null) t += @"Office=" + this.Office + @";";
				if (this.Path != null) t += @"Path=" + this.Path + @";";
				return t;
			}
		}
		//-------------------------------------------------------------------------------
		private bool _LoadLocalADDomain(string ADName, string UserName, string Password) {
			try {
				this.TreeADDomains.Nodes.Clear();
				ImageList Il = this.TreeADDomains.ImageList;
				// The image list is detached while the placeholder node is painted so it shows
				// without an icon, then restored before real nodes are added.
				this.TreeADDomains.ImageList = null;
				this.TreeADDomains.Nodes.Add(Tools.LangStr("Loading, please wait..."));
				// Loading runs synchronously on the UI thread, so explicit Refresh calls are
				// needed to show the placeholder and disabled state before the directory call
				// blocks.
				this.TreeADDomains.Refresh();
				this.TreeADDomains.Enabled = false;
				this.ComboLoadADDomains.Enabled = false;
				this.EditUsersExport.Enabled = false;
				System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
				this.Refresh();
				this.TreeADDomains.ImageList = Il;
				try {
					DirectoryEntry myDE = null;
					// Null user name and password make the directory bind with the current user's
					// credentials.
					myDE = new DirectoryEntry(@"LDAP://" + ADName, UserName, Password);
					string DomanName = myDE.Name;
					this.TreeADDomains.BeginUpdate();
					this.TreeADDomains.Nodes.Clear();
					string DomainFullPath = null;
					// Takes only the first distinguishedName value; e.g. "DC=sales,DC=local"
					// becomes "sales.local" below, otherwise the entry's own Name is used.
					foreach(object o in myDE.Properties["distinguishedName"]) {
						DomainFullPath += o;
						break;
					}
					if (DomainFullPath != null && DomainFullPath.Length > 0) {
						DomanName = DomainFullPath;
						DomanName = DomanName.Replace(@"DC=", "");
						DomanName = DomanName.Replace(@",", ".");
					}
					TreeNode myTN = this.TreeADDomains.Nodes.Add(_SubPath(DomanName));
					myTN.ImageIndex = 0;
					myTN.SelectedImageIndex = 0;
					// Only direct children are visited, and each non-user entry is skipped, so
					// there is no recursion on this path.
					foreach(DirectoryEntry myDEChild in myDE.Children) this._ExpandLocalUserNode(0, myDEChild, myTN);
					myTN.Expand();
					myDE.Dispose();
					return true;
				} catch {
					// Если была ошибка - очищаем дерево
					this.TreeADDomains.Nodes.Clear();
					// Errors clear the tree and return false; the caller ignores the result, so a
					// failed local load just leaves an empty tree.
					return false;
				}
			} finally {
				// The finally block re-enables the controls and restores the cursor on both
				// success and failure.
				this.TreeADDomains.EndUpdate();
				this.TreeADDomains.Enabled = true;
				this.ComboLoadADDomains.Enabled = true;
				this.EditUsersExport.Enabled = true;
				System.Windows.Forms.Cursor.Current = Cursors.Arrow;
			}
		}
		//-------------------------------------------------------------------------------
		private void _ExpandLocalUserNode(int Level, DirectoryEntry DirEntry, TreeNode nd) {
			// Schema class comparison here ignores letter case, unlike the exact "user" check in
			// _ExpandOnlyUsersNode.
			if (DirEntry.SchemaClassName.ToLower() != "user") return;
			TreeNode SubNode = nd.Nodes.Add(_SubPath(DirEntry.Name));
			if (SubNode == null) return;
			SubNode.ImageIndex = 2;
			SubNode.SelectedImageIndex = 2;
			// The account name defaults to the entry name and is replaced by the first
			// sAMAccountName value only when that value is non-empty.
			string sAMAccountName = DirEntry.Name;
			if (DirEntry.Properties["sAMAccountName"] != null) {
				foreach(object o in DirEntry.Properties["sAMAccountName"]) {
					if (o.ToString().Length <= 0) break;
					sAMAccountName = o.ToString();
					break;
				}
			}
			// A duplicate key is replaced, so the last entry loaded wins; the record is stored
			// before its fields are filled because later assignments act on the same instance.
			if (this.Users.Contains(sAMAccountName)) this.Users.Remove(sAMAccountName);
			ADUsersImport.User _User = new User();
			this.Users.Add(sAMAccountName, _User);
			_User.PrincipalName = sAMAccountName;
			if (DirEntry.Properties["name"] != null) {
				foreach(object o in DirEntry.Properties["name"]) {
					if (o.ToString().Length <= 0) break;
					_User.DisplayName = o.ToString();
					break;
				}
			}
			// No PathList entry is made here, so selecting such a node writes the node text, which
			// matches this Users key only when it equals the account name.
			if (_User.DisplayName == null) _User.DisplayName = sAMAccountName;
			if (DirEntry.Properties["description"] != null) {
				foreach(object o in DirEntry.Properties["description"]) {
					if (o.ToString().Length <= 0) break;
					_User.Description = o.ToString();
					break;
				}
			}
			// Without a description, the short entry name from _SubPath is used.
			if (_User.Description == null) _User.Description = _SubPath(DirEntry.Name);
			if (DirEntry.Properties["objectGUID"] != null) {
				foreach(object mySIDTest in DirEntry.Properties["objectGUID"]) {
					byte[] bSidValue = (byte[]) mySIDTest;
					if (bSidValue == null) break;
					// objectGUID is the raw 16-byte value, stored as Guid.ToString() in its
					// standard hyphenated form.
					Guid MyGuid = new System.Guid(bSidValue);
					_User.Guid = MyGuid.ToString();
					break;
				}
			}
			if (DirEntry.Properties["objectSid"] != null) {
				foreach(object mySIDTest in DirEntry.Properties["objectSid"]) {
					byte[] bSidValue = (byte[]) mySIDTest;
					if (bSidValue == null) break;
					// The SID is kept as Base64 of its binary form, not as the textual S-1-...
					// form.
					_User.Sid = Convert.ToBase64String(bSidValue);
					break;
				}
			}
		}
		//--------------------------------------------------------------------------------------
		private bool _LoadADDomain(string ADName, string UserName, string Password) {
			try {
				this.TreeADDomains.Nodes.Clear();
				ImageList Il = this.TreeADDomains.ImageList;
				this.TreeADDomains.ImageList = null;
				this.TreeADDomains.Nodes.Add(Tools.LangStr("Loading, please wait..."));
				this.TreeADDomains.Refresh();
				this.TreeADDomains.Enabled = false;
				this.ComboLoadADDomains.Enabled = false;
				this.EditUsersExport.Enabled = false;
				System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
				this.Refresh();
				this.TreeADDomains.ImageList = Il;
				try {
					DirectoryEntry myDE = null;
					// Credentials may be null here when none were stored for the domain.
					myDE = new DirectoryEntry(@"LDAP://" + ADName, UserName, Password);
					string DomanName = myDE.Name;
					this.TreeADDomains.BeginUpdate();
					this.TreeADDomains.Nodes.Clear();
					string DomainFullPath = null;
					foreach(object o in myDE.Properties["distinguishedName"]) {
						DomainFullPath += o;
						break;
					}
					if (DomainFullPath != null && DomainFullPath.Length > 0) {
						DomanName = DomainFullPath;
						DomanName = DomanName.Replace(@"DC=", "");
						DomanName = DomanName.Replace(@",", ".");
					}
					TreeNode myTN = this.TreeADDomains.Nodes.Add(_SubPath(DomanName));
					myTN.ImageIndex = 0;
					myTN.SelectedImageIndex = 0;
					// The domain root is passed at level 0, so its children attach directly to
					// myTN instead of getting an extra container node.
					this._ExpandOnlyUsersNode(0, myDE, myTN);
					myTN.Expand();
					myDE.Dispose();
					return true;
				} catch (System.Exception e) {
					// Если была ошибка - очищаем дерево
					this.TreeADDomains.Nodes.Clear();
					// Rethrown after clearing the tree so the selection handler can decide, from
					// the message, whether to prompt for credentials.
					throw e;
				}
			} finally {
				this.TreeADDomains.EndUpdate();
				this.TreeADDomains.Enabled = true;
				this.ComboLoadADDomains.Enabled = true;
				this.EditUsersExport.Enabled = true;
				System.Windows.Forms.Cursor.Current = Cursors.Arrow;
			}
		}
		//--------------------------------------------------------------------------------------
		private int _ExpandOnlyUsersNode(int Level, DirectoryEntry parent, TreeNode parentNode) {
			// Computer entries and their subtrees are skipped and count as zero users.
			if (parent.SchemaClassName == "Computer") return 0;
			// A user entry becomes a leaf with icon 2 and returns 1, letting parent calls count
			// the users beneath them.
			if (parent.SchemaClassName == "user") {
				TreeNode myNode = parentNode.Nodes.Add(_SubPath(parent.Name));
				if (myNode == null) return 0;
				myNode.ImageIndex = 2;
				myNode.SelectedImageIndex = 2;
				string sAMAccountName = parent.Name;
				if (parent.Properties["sAMAccountName"] != null) {
					foreach(object o in parent.Properties["sAMAccountName"]) {
						// An old mapping for the node is dropped; a new one is added only when the
						// sAMAccountName value is non-empty, otherwise the node has no PathList
						// entry.
						if (this.PathList.Contains(myNode)) this.PathList.Remove(myNode);
						if (o.ToString().Length <= 0) break;
						sAMAccountName = o.ToString();
						this.PathList.Add(myNode, sAMAccountName);
						break;
					}
				}
				// Any earlier record under this key is removed now and the new one added at the
				// end, after all fields are filled.
				if (this.Users.Contains(sAMAccountName)) this.Users.Remove(sAMAccountName);
				ADUsersImport.User _User = new User();
				_User.PrincipalName = sAMAccountName;
				if (parent.Properties["name"] != null) {
					foreach(object o in parent.Properties["name"]) {
						if (o.ToString().Length <= 0) break;
						_User.DisplayName = o.ToString();
						break;
					}
				}
				// Falls back to the full entry name here, not the _SubPath form used for node
				// text.
				if (_User.DisplayName == null) _User.DisplayName = parent.Name;
				if (parent.Properties["givenName"] != null) {
					foreach(object o in parent.Properties["givenName"]) {
						if (o.ToString().Length <= 0) break;
						_User.FirstName = o.ToString();
						break;
					}
				}
				if (parent.Properties["sn"] != null) {
					foreach(object o in parent.Properties["sn"]) {
						if (o.ToString().Length <= 0) break;
						_User.LastName = o.ToString();
						break;
					}
				}
				if (parent.Properties["distinguishedName"] != null) {
					foreach(object o in parent.Properties["distinguishedName"]) {
						if (o.ToString().Length <= 0) break;
						string fpath = null;
						string s = o.ToString();
						string[] part = s.Split(new char[] {','});
						// Builds a readable location from the distinguished name: OU parts and CN
						// parts after the first are joined outermost first, DC parts are ignored;
						// e.g. "CN=John Doe,OU=Staff,OU=Sales,DC=corp,DC=local" gives
						// "Sales/Staff".
						for (int i = 0; true; i++) {
							if (part[i] != null && part[i].Length > 0) {
								if (part[i].Substring(0, 3).ToUpper() == "OU=" || (part[i].Substring(0, 3).ToUpper() == "CN=" && i > 0)) {
									if (fpath != null) fpath = part[i].Substring(3) + @"/" + fpath;
									else fpath = part[i].Substring(3);
								}
							}
							// The loop ends after the last part; the loop header has no exit
							// condition of its own.
							if (i == part.Length - 1) break;
						}
						_User.Path = fpath;
						break;
					}
				}
				if (parent.Properties["company"] != null) {
					foreach(object o in parent.Properties["company"]) {
						if (o.ToString().Length <= 0) break;
						_User.Company = o.ToString();
						break;
					}
				}
				if (parent.Properties["department"] != null) {
					foreach(object o in parent.Properties["department"]) {
						if (o.ToString().Length <= 0) break;
						_User.Departament = o.ToString();
						break;
					}
				}
				if (parent.Properties["physicalDeliveryOfficeName"] != null) {
					foreach(object o in parent.Properties["physicalDeliveryOfficeName"]) {
						if (o.ToString().Length <= 0) break;
						_User.Office = o.ToString();
						break;
					}
				}
				if (parent.Properties["proxyAddresses"] != null) {
					string Mail = null;
					foreach(object o in parent.Properties["proxyAddresses"]) {
						if (o.ToString().Length <= 0) break;
						// Only the first non-empty proxy address is kept, with a trailing ";".
						Mail += o.ToString() + @";";
						break;
					}
					if (Mail != null) _User.Mail = Mail;
				}
				if (parent.Properties["description"] != null) {
					foreach(object o in parent.Properties["description"]) {
						if (o.ToString().Length <= 0) break;
						_User.Description = o.ToString();
						break;
					}
				}
				if (_User.Description == null) _User.Description = _SubPath(parent.Name);
				if (parent.Properties["objectGUID"] != null) {
					foreach(object mySIDTest in parent.Properties["objectGUID"]) {
						byte[] bSidValue = (byte[]) mySIDTest;
						if (bSidValue == null) break;
						Guid MyGuid = new System.Guid(bSidValue);
						_User.Guid = MyGuid.ToString();
						break;
					}
				}
				if (parent.Properties["objectSid"] != null) {
					foreach(object mySIDTest in parent.Properties["objectSid"]) {
						byte[] bSidValue = (byte[]) mySIDTest;
						if (bSidValue == null) break;
						_User.Sid = Convert.ToBase64String(bSidValue);
						break;
					}
				}
				this.Users.Add(sAMAccountName, _User);
				return 1;
			}
			// The root at level 0 reuses the given node; deeper containers get their own node with
			// icon 1.
			TreeNode cNode = parentNode;
			if (Level > 0) {
				cNode = parentNode.Nodes.Add(_SubPath(parent.Name));
				cNode.ImageIndex = 1;
				cNode.SelectedImageIndex = 1;
			}
			int count = 0;
			foreach (System.DirectoryServices.DirectoryEntry DirEntry in parent.Children) {
				count += this._ExpandOnlyUsersNode(Level + 1, DirEntry, cNode);
			}
			// A container whose whole subtree holds no users is removed again, e.g. an OU with
			// only computers; the root is never removed and may stay empty.
			if (Level > 0 && count == 0) {
				cNode.Nodes.Clear();
				parentNode.Nodes.Remove(cNode);
			}
			return count;
		}
		//-------------------------------------------------------------------------------
		private string _SubPath(string p) {
			// Keeps the text after the first "/" only when the slash is past index 0, e.g. "a/b/c"
			// gives "b/c" and "/x" stays unchanged; p must not be null.
			if (p.IndexOf(@"/") > 0) p = p.Substring(p.IndexOf(@"/") + 1);
			return p;
		}
		//-------------------------------------------------------------------------------
		private void ButtonOK_Click(object sender, System.EventArgs e) {
			// Setting DialogResult closes the modal dialog; AcceptButton makes Enter take this
			// same path.
			this._SelectNames = this.EditUsersExport.Text;
			this.DialogResult = DialogResult.OK;
		}
		//-------------------------------------------------------------------------------
		private void ButtonCancel_Click(object sender, System.EventArgs e) {
			this.EditUsersExport.Text = @"";
			// Clearing _SelectNames makes GetSelectedUsers return null after a cancel.
			this._SelectNames = null;
			this.DialogResult = DialogResult.Cancel;
		}
		//-------------------------------------------------------------------------------
		private void ButtonLoadText_Click(object sender, System.EventArgs e) {
			// A cancelled file dialog or empty file name does nothing.
			if (this.OpenFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK || this.OpenFileDialog.FileName == null) return;
			string fName = this.OpenFileDialog.FileName;
			try {
				StreamReader myStream = new StreamReader(fName);
				// File contents are appended to the existing text with no separator added, and any
				// read error is ignored.
				this.EditUsersExport.Text += myStream.ReadToEnd();
				myStream.Close();
			} catch { }
		}
		//-------------------------------------------------------------------------------
		private void MenuExportContext_Popup(object sender, System.EventArgs e) {
			// Selects the node under the mouse so the menu commands act on it; over empty space
			// the selection becomes null and the item visibility from the previous popup stays.
			this.TreeADDomains.SelectedNode = this.TreeADDomains.GetNodeAt(this.TreeADDomains.PointToClient(System.Windows.Forms.Cursor.Position));
			if (this.TreeADDomains.SelectedNode != null) {
				// User nodes offer only the single Select command; domain and container nodes
				// offer only the two bulk commands.
				if (this.TreeADDomains.SelectedNode.ImageIndex == 2) {
					this.ExportMenuSelectItem.Visible = true;
					this.ExportMenuCheckForSelectAll.Visible = false;
					this.ExportMenuUnCheckForSelectAll.Visible = false;
				} else {
					this.ExportMenuSelectItem.Visible = false;
					this.ExportMenuCheckForSelectAll.Visible = true;
					this.ExportMenuUnCheckForSelectAll.Visible = true;
				}
			}
		}
		//-------------------------------------------------------------------------------
		private void ExportMenuSelectItem_Click(object sender, System.EventArgs e) {
			this._SelectRecord(this.TreeADDomains.SelectedNode);
		}
		//-------------------------------------------------------------------------------
		/// <summary>
		/// Добавляет пользователя узла в список выбранных (имена через ";")
		/// </summary>
		private void _SelectRecord(System.Windows.Forms.TreeNode nd) {
			if (nd == null || nd.ImageIndex != 2) return;
			// Prefers the account name from PathList; local-domain nodes fall back to their
			// displayed text.
			string Name = this.PathList.Contains(nd) ? this.PathList[nd].ToString() : nd.Text;
			string Record = Name + ";";
			// The duplicate check is a case-insensitive substring search for "name;" in the whole
			// text box.
			if (this.EditUsersExport.Text.ToLower().IndexOf(Record.ToLower()) < 0) this.EditUsersExport.Text += Record;
		}
		//-------------------------------------------------------------------------------
		private void ExportMenuCheckForSelectAll_Click(object sender, System.EventArgs e) {
			// False adds only the node's direct user children; the other menu command and the
			// toolbar button pass true to recurse into subcontainers.
			this._CheckForSelect(this.TreeADDomains.SelectedNode, false);
		}
		//-------------------------------------------------------------------------------
		private void ExportMenuUnCheckForSelectAll_Click(object sender, System.EventArgs e) {
			this._CheckForSelect(this.TreeADDomains.SelectedNode, true);
		}
		//-------------------------------------------------------------------------------
		private void _CheckForSelect(System.Windows.Forms.TreeNode nd, bool Checked) {
			if (nd == null) return;
			// A user node passed in directly is simply selected on its own.
			if (nd.ImageIndex == 2) {
				this._SelectRecord(nd);
				return;
			}
			
			for (int i = 0; i < nd.Nodes.Count; i++) {
				if (nd.Nodes[i].ImageIndex == 2) this._SelectRecord(nd.Nodes[i]);
				else if (Checked) this._CheckForSelect(nd.Nodes[i], Checked);
			}
		}
		//-------------------------------------------------------------------------------
		private void EditUsersExport_TextChanged(object sender, System.EventArgs e) {
			// OK is enabled exactly when the text box has text, whether typed, selected from the
			// tree or loaded from a file.
			if (this.EditUsersExport.Text != null && this.EditUsersExport.Text.Length > 0) {
				this.ButtonOK.Enabled = true;
				return;
			}
			this.ButtonOK.Enabled = false;			
		}
		//-------------------------------------------------------------------------------
		private void TreeADDomains_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e) {
			if (this.TreeADDomains.SelectedNode != null) {
				this.ButtonCheckForSelectAll.Enabled = true;
			} else {
				this.ButtonCheckForSelectAll.Enabled = false;
			}
		}
		//-------------------------------------------------------------------------------
		private void TreeADDomains_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e) {
			// Mirrors AfterSelect, because a click on the already-selected node raises no
			// AfterSelect event.
			if (this.TreeADDomains.SelectedNode != null) {
				this.ButtonCheckForSelectAll.Enabled = true;
			} else {
				this.ButtonCheckForSelectAll.Enabled = false;
			}
		}
		//-------------------------------------------------------------------------------
		private void ExportTreeToolBarCheckForSelectAll_Click(object sender, System.EventArgs e) {
			// The toolbar button always selects users recursively, including subcontainers.
			this._CheckForSelect(this.TreeADDomains.SelectedNode, true);
		}
		//-------------------------------------------------------------------------------
		private void ButtonClearList_Click(object sender, System.EventArgs e) {
			// Resets the tree, text and combo the way _InitControls does; Users and PathList are
			// left untouched.
			this.TreeADDomains.Nodes.Clear();
			this.TreeADDomains.Enabled = false;
			this.EditUsersExport.Text = @"";
			this.ComboLoadADDomains.Items.Clear();
			this.ComboLoadADDomains.Items.Add(Tools.LangStr("Loading, please wait..."));
			this.ComboLoadADDomains.SelectedIndex = 0;
			this.ComboLoadADDomains.Enabled = false;
			// Forces the next load to skip the cached domain list; _OnLoadDomains clears the flag
			// after fetching.
			this._NewList = true;
			this._OnInitLoadDomainList();
		}
	}
}
