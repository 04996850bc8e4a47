/*
 * Builds the main window's toolbar, menus, tree and status bar, and attaches their event handlers.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WorkTracer.Windows.Forms;

namespace WorkTracerConsole
{
	internal partial class MainForm : Form
	{
		/// <summary>
		/// Layout stays suspended until every control is configured and added.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			TreeNode treeNode = new TreeNode("解析中...");
			TreeNode treeNode2 = new TreeNode("解析中...");
			TreeNode treeNode3 = new TreeNode("解析中...", 1, 1, new TreeNode[]
			{
				treeNode,
				treeNode2
			});
			TreeNode treeNode4 = new TreeNode("解析中...");
			TreeNode treeNode5 = new TreeNode("解析中...");
			TreeNode treeNode6 = new TreeNode("解析中...", 2, 2, new TreeNode[]
			{
				treeNode4,
				treeNode5
			});
			TreeNode treeNode7 = new TreeNode("解析中...", 8, 8);
			TreeNode treeNode8 = new TreeNode("解析中...", 5, 5, new TreeNode[]
			{
				treeNode7
			});
			TreeNode treeNode9 = new TreeNode("解析中...", 3, 3);
			TreeNode treeNode10 = new TreeNode("解析中...", 4, 4);
			this.toolBar1 = new WorkTracer.Windows.Forms.ToolBar();
			this.menu_tb_file = new ToolBarButton();
			this.contextMenu7 = new WorkTracer.Windows.Forms.ContextMenu();
			this.button_tb_setup = new ToolBarButton();
			this.contextMenu5 = new WorkTracer.Windows.Forms.ContextMenu();
			this.toolBarButton2 = new ToolBarButton();
			this.toolBarButton4 = new ToolBarButton();
			this.contextMenu = new WorkTracer.Windows.Forms.ContextMenu();
			this.menu_fax = new WorkTracer.Windows.Forms.MenuItem();
			this.menu_buildup = new WorkTracer.Windows.Forms.MenuItem();
			this.menu_arrangeIcons = new WorkTracer.Windows.Forms.MenuItem();
			this.mMenu_mainmenu = new WorkTracer.Windows.Forms.MenuItem();
			this.menu_help = new WorkTracer.Windows.Forms.MenuItem();
			this.menu_about = new WorkTracer.Windows.Forms.MenuItem();
			this.mMenu_warnings = new WorkTracer.Windows.Forms.MenuItem();
			this.mMenu_updates = new WorkTracer.Windows.Forms.MenuItem();
			this.mMenu_updater = new WorkTracer.Windows.Forms.MenuItem();
			this.mMenu_hints = new WorkTracer.Windows.Forms.MenuItem();
			this.mMenu_express = new WorkTracer.Windows.Forms.MenuItem();
			this.basicToolStripMenuItem = new WorkTracer.Windows.Forms.MenuItem();
			this.menu_tb_windows = new ToolBarButton();
			this.contextUserGroup = new WorkTracer.Windows.Forms.ContextMenu();
			this.Menu_UserGroup_List = new WorkTracer.Windows.Forms.MenuItem();
			this.Menu_UserGroup_Add = new WorkTracer.Windows.Forms.MenuItem();
			this.Menu_UserGroup_Delete = new WorkTracer.Windows.Forms.MenuItem();
			this.Menu_UserGroup_New = new WorkTracer.Windows.Forms.MenuItem();
			this.Menu_UserGroup_Fixed = new WorkTracer.Windows.Forms.MenuItem();
			this.Menu_UserGroup_Unfixed = new WorkTracer.Windows.Forms.MenuItem();
			this.Menu_UserGroup_ImportCSV = new WorkTracer.Windows.Forms.MenuItem();
			this.Menu_UserGroup_ExportCSV = new WorkTracer.Windows.Forms.MenuItem();
			this.Menu_UserGroup_ExportTEXT = new WorkTracer.Windows.Forms.MenuItem();
			this.Menu_UserGroup_RefreshTree = new WorkTracer.Windows.Forms.MenuItem();
			this.toolBarButton_seo = new ToolBarButton();
			this.menu_tb_fax = new ToolBarButton();
			this.contextMenuFax = new WorkTracer.Windows.Forms.ContextMenu();
			this.tb_separator5 = new ToolBarButton();
			this.toolBarButton_fax_backup = new ToolBarButton();
			this.tb_separator6 = new ToolBarButton();
			this.toolBarButton_fax_3 = new ToolBarButton();
			this.main_view_TreeView = new System.Windows.Forms.Panel();
			this.splitter1_main_Panel = new System.Windows.Forms.Panel();
			this.main_treeview_TreeView = new WorkTracer.Windows.Forms.TreeView();
			this.splitter_main_Splitter = new WorkTracer.Windows.Forms.Splitter();
			this.statusBar1_mai_StatusBar = new System.Windows.Forms.StatusBar();
			this.MainView_Progress = new System.Windows.Forms.ProgressBar();
			this.panelUserGroup = new WorkTracer.Windows.Forms.ComboBox();
			this.labelUserGroup = new Label();
			this.contextUserNode = new WorkTracer.Windows.Forms.ContextMenu();
			this.menu_userunknown_copy = new WorkTracer.Windows.Forms.MenuItem();
			this.Menu_UserNode_CopyOne = new WorkTracer.Windows.Forms.MenuItem();
			this.page_menu_copy = new WorkTracer.Windows.Forms.MenuItem();
			this.page_menu_copy_contents = new WorkTracer.Windows.Forms.MenuItem();
			this.page_menu_copy_unknown = new WorkTracer.Windows.Forms.MenuItem();
			this.page_menu_copy_fax = new WorkTracer.Windows.Forms.MenuItem();
			this.pMenu_copy_document = new WorkTracer.Windows.Forms.MenuItem();
			this.Menu_UserNode_Refresh = new WorkTracer.Windows.Forms.MenuItem();
			this.Menu_UserNode_Fixed = new WorkTracer.Windows.Forms.MenuItem();
			this.Menu_UserNode_Unfixed = new WorkTracer.Windows.Forms.MenuItem();
			this.Menu_UserNode_GroupFixed = new WorkTracer.Windows.Forms.MenuItem();
			this.Menu_UserNode_GroupUnfixed = new WorkTracer.Windows.Forms.MenuItem();
			this.Menu_UserNode_GroupDelete = new WorkTracer.Windows.Forms.MenuItem();
			this.Context_SearchListNode = new WorkTracer.Windows.Forms.ContextMenu();
			this.Menu_Search_Display = new WorkTracer.Windows.Forms.MenuItem();
			this.menu_page_copy = new WorkTracer.Windows.Forms.MenuItem();
			this.Menu_Search_Begin = new WorkTracer.Windows.Forms.MenuItem();
			this.Menu_Search_Pause = new WorkTracer.Windows.Forms.MenuItem();
			this.Menu_Search_Restart = new WorkTracer.Windows.Forms.MenuItem();
			this.Menu_Search_Stop = new WorkTracer.Windows.Forms.MenuItem();
			this.Menu_Search_ExportCSV = new WorkTracer.Windows.Forms.MenuItem();
			this.contextMenuStrip = new ContextMenuStrip(this.components);
			this.tbm_copy = new ToolStripMenuItem();
			this.tbm_remove = new ToolStripMenuItem();
			this.tbm_separator1 = new ToolStripSeparator();
			this.tbm_sort_asc = new ToolStripMenuItem();
			this.tbm_separator2 = new ToolStripSeparator();
			this.tbm_sort_desc = new ToolStripMenuItem();
			this.tbm_rename = new ToolStripMenuItem();
			this.tbm_separator3 = new ToolStripSeparator();
			this.tbm_attribute = new ToolStripMenuItem();
			this.tbm_separator4 = new ToolStripSeparator();
			this.tbm_Contact = new ToolStripMenuItem();
			this.menuStripMain = new MenuStrip();
			this.menuItem32 = new ToolStripMenuItem();
			this.menuItem131 = new ToolStripMenuItem();
			this.menuItem132 = new ToolStripMenuItem();
			this.menuItem133 = new ToolStripMenuItem();
			this.menuItem134 = new ToolStripMenuItem();
			this.menuItem149 = new ToolStripSeparator();
			this.menuItem153 = new ToolStripMenuItem();
			this.menuItem156 = new ToolStripSeparator();
			this.menuItem158 = new ToolStripMenuItem();
			this.menuItem160 = new ToolStripSeparator();
			this.menuItem162 = new ToolStripMenuItem();
			this.menuItem177 = new ToolStripMenuItem();
			this.menuItem178 = new ToolStripMenuItem();
			this.menuItem179 = new ToolStripMenuItem();
			this.menuItem180 = new ToolStripSeparator();
			this.menuItem185 = new ToolStripMenuItem();
			this.menuItem186 = new ToolStripSeparator();
			this.menuItem187 = new ToolStripMenuItem();
			this.menuItem188 = new ToolStripMenuItem();
			this.menuItem189 = new ToolStripSeparator();
			this.menuItem190 = new ToolStripMenuItem();
			this.menuItem191 = new ToolStripSeparator();
			this.menuItem246 = new ToolStripMenuItem();
			this.menuItem247 = new ToolStripMenuItem();
			this.menuItem233 = new ToolStripMenuItem();
			this.menuItem250 = new ToolStripMenuItem();
			this.menu_UserList_Display_TopMenu = new ToolStripMenuItem();
			this.menu_page_copy_topmenu = new ToolStripMenuItem();
			this.menuItem234 = new ToolStripSeparator();
			this.menu_copy_document_topmenu = new ToolStripMenuItem();
			this.menu_copy_drawing_topmenu = new ToolStripMenuItem();
			this.menuItem237 = new ToolStripSeparator();
			this.menu_copy_fax_topmenu = new ToolStripMenuItem();
			this.menuItem198 = new ToolStripMenuItem();
			this.menuItem213 = new ToolStripMenuItem();
			this.menuItem216 = new ToolStripSeparator();
			this.menuItem217 = new ToolStripMenuItem();
			this.menuItem218 = new ToolStripMenuItem();
			this.menuItem223 = new ToolStripSeparator();
			this.menuItem224 = new ToolStripMenuItem();
			this.menuItem227 = new ToolStripSeparator();
			this.menuItem228 = new ToolStripMenuItem();
			this.menuItem229 = new ToolStripSeparator();
			this.menu_print_preview_topmenu = new ToolStripMenuItem();
			this.menuItem231 = new ToolStripSeparator();
			this.menu_print_setup_topmenu = new ToolStripMenuItem();
			this.splitter1_main_Panel.SuspendLayout();
			this.contextMenuStrip.SuspendLayout();
			this.menuStripMain.SuspendLayout();
			base.SuspendLayout();
			this.toolBar1.Appearance = ToolBarAppearance.Flat;
			this.toolBar1.Buttons.AddRange(new ToolBarButton[]
			{
				this.menu_tb_file,
				this.button_tb_setup,
				this.toolBarButton2,
				this.toolBarButton4,
				this.menu_tb_windows,
				this.toolBarButton_seo,
				this.menu_tb_fax,
				this.tb_separator5,
				this.toolBarButton_fax_backup,
				this.tb_separator6,
				this.toolBarButton_fax_3
			});
			this.toolBar1.ButtonSize = new Size(24, 24);
			this.toolBar1.DropDownArrows = true;
			this.toolBar1.EnableBorderLine = false;
			this.toolBar1.FirstColor = Color.FromArgb(144, 160, 192);
			this.toolBar1.Location = new Point(0, 24);
			this.toolBar1.Name = "";
			this.toolBar1.RightImage = null;
			this.toolBar1.SecondColor = Color.DarkGray;
			this.toolBar1.ShowToolTips = true;
			this.toolBar1.Size = new Size(680, 42);
			this.toolBar1.TabIndex = 0;
			this.toolBar1.Theme = ControlThemes.Custom;
			this.toolBar1.ButtonClick += this.toolbar_Toolbar_ButtonClick;
			this.toolBar1.ButtonDropDown += this.toolbar_Toolbar_ButtonDropDown;
			this.menu_tb_file.DropDownMenu = this.contextMenu7;
			this.menu_tb_file.ImageIndex = 5;
			this.menu_tb_file.Name = "";
			this.menu_tb_file.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.menu_tb_file.Text = "";
			this.contextMenu7.FirstColor = Color.FromArgb(144, 160, 192);
			this.contextMenu7.ItemHeight = 20;
			this.contextMenu7.SecondColor = Color.DarkGray;
			this.contextMenu7.Theme = ControlThemes.Custom;
			this.contextMenu7.WidthMin = 0;
			this.button_tb_setup.DropDownMenu = this.contextMenu5;
			this.button_tb_setup.ImageIndex = 6;
			this.button_tb_setup.Name = "";
			this.button_tb_setup.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.button_tb_setup.Text = "";
			this.contextMenu5.FirstColor = Color.FromArgb(144, 160, 192);
			this.contextMenu5.ItemHeight = 20;
			this.contextMenu5.SecondColor = Color.DarkGray;
			this.contextMenu5.Theme = ControlThemes.Custom;
			this.contextMenu5.WidthMin = 0;
			this.toolBarButton2.Name = "";
			this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.toolBarButton4.DropDownMenu = this.contextMenu;
			this.toolBarButton4.ImageIndex = 2;
			this.toolBarButton4.Name = "";
			this.toolBarButton4.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.toolBarButton4.Text = "";
			this.contextMenu.FirstColor = Color.FromArgb(144, 160, 192);
			this.contextMenu.ItemHeight = 20;
			this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[]
			{
				this.menu_fax,
				this.menu_buildup,
				this.menu_arrangeIcons,
				this.mMenu_mainmenu,
				this.menu_help,
				this.menu_about,
				this.mMenu_warnings,
				this.mMenu_updates,
				this.mMenu_updater,
				this.mMenu_hints,
				this.mMenu_express,
				this.basicToolStripMenuItem
			});
			this.contextMenu.SecondColor = Color.DarkGray;
			this.contextMenu.Theme = ControlThemes.Custom;
			this.contextMenu.WidthMin = 0;
			this.menu_fax.ID = 0;
			this.menu_fax.Image = null;
			this.menu_fax.Index = 0;
			this.menu_fax.OwnerDraw = true;
			this.menu_fax.Text = "";
			this.menu_fax.Value = null;
			this.menu_fax.Click += this.ContextMenu_ToolBar_Menu_4_1_fax_Click;
			this.menu_buildup.ID = 0;
			this.menu_buildup.Image = null;
			this.menu_buildup.Index = 1;
			this.menu_buildup.OwnerDraw = true;
			this.menu_buildup.Text = "";
			this.menu_buildup.Value = null;
			this.menu_buildup.Click += this.ContextMenu_ToolBar_Menu_4_2_Click;
			this.menu_arrangeIcons.ID = 0;
			this.menu_arrangeIcons.Image = null;
			this.menu_arrangeIcons.Index = 2;
			this.menu_arrangeIcons.OwnerDraw = true;
			this.menu_arrangeIcons.Text = "";
			this.menu_arrangeIcons.Value = null;
			this.mMenu_mainmenu.ID = 0;
			this.mMenu_mainmenu.Image = null;
			this.mMenu_mainmenu.Index = 3;
			this.mMenu_mainmenu.OwnerDraw = true;
			this.mMenu_mainmenu.Text = "";
			this.mMenu_mainmenu.Value = null;
			this.menu_help.ID = 0;
			this.menu_help.Image = null;
			this.menu_help.Index = 4;
			this.menu_help.OwnerDraw = true;
			this.menu_help.Text = "";
			this.menu_help.Value = null;
			this.menu_about.ID = 0;
			this.menu_about.Image = null;
			this.menu_about.Index = 5;
			this.menu_about.OwnerDraw = true;
			this.menu_about.Text = "";
			this.menu_about.Value = null;
			this.menu_about.Click += this.ContextMenu_ToolBar_Menu_4_6_Click;
			this.mMenu_warnings.ID = 0;
			this.mMenu_warnings.Image = null;
			this.mMenu_warnings.Index = 6;
			this.mMenu_warnings.OwnerDraw = true;
			this.mMenu_warnings.Text = "";
			this.mMenu_warnings.Value = null;
			this.mMenu_updates.ID = 0;
			this.mMenu_updates.Image = null;
			this.mMenu_updates.Index = 7;
			this.mMenu_updates.OwnerDraw = true;
			this.mMenu_updates.Text = "";
			this.mMenu_updates.Value = null;
			this.mMenu_updates.Click += this.ContextMenu_ToolBar_Menu_4_8_Click;
			this.mMenu_updater.ID = 0;
			this.mMenu_updater.Image = null;
			this.mMenu_updater.Index = 8;
			this.mMenu_updater.OwnerDraw = true;
			this.mMenu_updater.Text = "";
			this.mMenu_updater.Value = null;
			this.mMenu_updater.Click += this.ContextMenu_ToolBar_Menu_4_9_Click;
			this.mMenu_hints.ID = 0;
			this.mMenu_hints.Image = null;
			this.mMenu_hints.Index = 9;
			this.mMenu_hints.OwnerDraw = true;
			this.mMenu_hints.Text = "";
			this.mMenu_hints.Value = null;
			this.mMenu_hints.Click += this.Context_ToolBar_Menu_4_10_Hint_Click;
			this.mMenu_express.ID = 0;
			this.mMenu_express.Image = null;
			this.mMenu_express.Index = 10;
			this.mMenu_express.OwnerDraw = true;
			this.mMenu_express.Text = "";
			this.mMenu_express.Value = null;
			this.basicToolStripMenuItem.ID = 0;
			this.basicToolStripMenuItem.Image = null;
			this.basicToolStripMenuItem.Index = 11;
			this.basicToolStripMenuItem.OwnerDraw = true;
			this.basicToolStripMenuItem.Text = "";
			this.basicToolStripMenuItem.Value = null;
			this.basicToolStripMenuItem.Click += this.contextMenu_ToolBar_Menu_basicTutorial_Click;
			this.menu_tb_windows.DropDownMenu = this.contextUserGroup;
			this.menu_tb_windows.ImageIndex = 3;
			this.menu_tb_windows.Name = "";
			this.menu_tb_windows.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.menu_tb_windows.Text = "";
			this.contextUserGroup.FirstColor = Color.FromArgb(144, 160, 192);
			this.contextUserGroup.ItemHeight = 20;
			this.contextUserGroup.MenuItems.AddRange(new System.Windows.Forms.MenuItem[]
			{
				this.Menu_UserGroup_List,
				this.Menu_UserGroup_Add,
				this.Menu_UserGroup_Delete,
				this.Menu_UserGroup_New,
				this.Menu_UserGroup_Fixed,
				this.Menu_UserGroup_Unfixed,
				this.Menu_UserGroup_ImportCSV,
				this.Menu_UserGroup_ExportCSV,
				this.Menu_UserGroup_ExportTEXT,
				this.Menu_UserGroup_RefreshTree
			});
			this.contextUserGroup.SecondColor = Color.DarkGray;
			this.contextUserGroup.Theme = ControlThemes.Custom;
			this.contextUserGroup.WidthMin = 0;
			this.Menu_UserGroup_List.ID = 0;
			this.Menu_UserGroup_List.Image = null;
			this.Menu_UserGroup_List.Index = 0;
			this.Menu_UserGroup_List.OwnerDraw = true;
			this.Menu_UserGroup_List.Text = "";
			this.Menu_UserGroup_List.Value = null;
			this.Menu_UserGroup_List.Click += this.ContextMenu_ToolButton_window_group_2_1_Click;
			this.Menu_UserGroup_Add.ID = 0;
			this.Menu_UserGroup_Add.Image = null;
			this.Menu_UserGroup_Add.Index = 1;
			this.Menu_UserGroup_Add.OwnerDraw = true;
			this.Menu_UserGroup_Add.Text = "";
			this.Menu_UserGroup_Add.Value = null;
			this.Menu_UserGroup_Add.Click += this.ContextUGLNode_2_2_Click;
			this.Menu_UserGroup_Delete.ID = 0;
			this.Menu_UserGroup_Delete.Image = null;
			this.Menu_UserGroup_Delete.Index = 2;
			this.Menu_UserGroup_Delete.OwnerDraw = true;
			this.Menu_UserGroup_Delete.Text = "";
			this.Menu_UserGroup_Delete.Value = null;
			this.Menu_UserGroup_New.ID = 0;
			this.Menu_UserGroup_New.Image = null;
			this.Menu_UserGroup_New.Index = 3;
			this.Menu_UserGroup_New.OwnerDraw = true;
			this.Menu_UserGroup_New.Text = "";
			this.Menu_UserGroup_New.Value = null;
			this.Menu_UserGroup_Fixed.ID = 0;
			this.Menu_UserGroup_Fixed.Image = null;
			this.Menu_UserGroup_Fixed.Index = 4;
			this.Menu_UserGroup_Fixed.OwnerDraw = true;
			this.Menu_UserGroup_Fixed.Text = "";
			this.Menu_UserGroup_Fixed.Value = null;
			this.Menu_UserGroup_Unfixed.ID = 0;
			this.Menu_UserGroup_Unfixed.Image = null;
			this.Menu_UserGroup_Unfixed.Index = 5;
			this.Menu_UserGroup_Unfixed.OwnerDraw = true;
			this.Menu_UserGroup_Unfixed.Text = "";
			this.Menu_UserGroup_Unfixed.Value = null;
			this.Menu_UserGroup_Unfixed.Click += this.ContextUGLNode_2_5_Click;
			this.Menu_UserGroup_ImportCSV.ID = 0;
			this.Menu_UserGroup_ImportCSV.Image = null;
			this.Menu_UserGroup_ImportCSV.Index = 6;
			this.Menu_UserGroup_ImportCSV.OwnerDraw = true;
			this.Menu_UserGroup_ImportCSV.Text = "";
			this.Menu_UserGroup_ImportCSV.Value = null;
			this.Menu_UserGroup_ImportCSV.Click += this.MainMenu_UserGroup_ImportCSV_Click;
			this.Menu_UserGroup_ExportCSV.ID = 0;
			this.Menu_UserGroup_ExportCSV.Image = null;
			this.Menu_UserGroup_ExportCSV.Index = 7;
			this.Menu_UserGroup_ExportCSV.OwnerDraw = true;
			this.Menu_UserGroup_ExportCSV.Text = "";
			this.Menu_UserGroup_ExportCSV.Value = null;
			this.Menu_UserGroup_ExportTEXT.ID = 0;
			this.Menu_UserGroup_ExportTEXT.Image = null;
			this.Menu_UserGroup_ExportTEXT.Index = 8;
			this.Menu_UserGroup_ExportTEXT.OwnerDraw = true;
			this.Menu_UserGroup_ExportTEXT.Text = "";
			this.Menu_UserGroup_ExportTEXT.Value = null;
			this.Menu_UserGroup_ExportTEXT.Click += this.ContextUGLNode_2_7_Click;
			this.Menu_UserGroup_RefreshTree.ID = 0;
			this.Menu_UserGroup_RefreshTree.Image = null;
			this.Menu_UserGroup_RefreshTree.Index = 9;
			this.Menu_UserGroup_RefreshTree.OwnerDraw = true;
			this.Menu_UserGroup_RefreshTree.Text = "";
			this.Menu_UserGroup_RefreshTree.Value = null;
			this.Menu_UserGroup_RefreshTree.Click += this.Menu_UserGroup_RefreshTree_Click;
			this.toolBarButton_seo.Name = "";
			this.toolBarButton_seo.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.menu_tb_fax.DropDownMenu = this.contextMenuFax;
			this.menu_tb_fax.ImageIndex = 4;
			this.menu_tb_fax.Name = "";
			this.menu_tb_fax.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.menu_tb_fax.Text = "";
			this.contextMenuFax.FirstColor = Color.FromArgb(144, 160, 192);
			this.contextMenuFax.ItemHeight = 20;
			this.contextMenuFax.SecondColor = Color.DarkGray;
			this.contextMenuFax.Theme = ControlThemes.Custom;
			this.contextMenuFax.WidthMin = 0;
			this.tb_separator5.Name = "";
			this.tb_separator5.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.toolBarButton_fax_backup.ImageIndex = 0;
			this.toolBarButton_fax_backup.Name = "";
			this.toolBarButton_fax_backup.Text = "";
			this.tb_separator6.Name = "";
			this.tb_separator6.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.toolBarButton_fax_3.ImageIndex = 1;
			this.toolBarButton_fax_3.Name = "";
			this.toolBarButton_fax_3.Text = "";
			this.main_view_TreeView.BackColor = Color.FromArgb(0, 0, 0, 4);
			this.main_view_TreeView.BorderStyle = BorderStyle.Fixed3D;
			this.main_view_TreeView.Dock = DockStyle.Fill;
			this.main_view_TreeView.Location = new Point(8, 66);
			this.main_view_TreeView.Name = "";
			this.main_view_TreeView.Size = new Size(672, 253);
			this.main_view_TreeView.TabIndex = 3;
			this.splitter1_main_Panel.BackColor = Color.FromArgb(0, 0, 0, 4);
			this.splitter1_main_Panel.Controls.Add(this.main_treeview_TreeView);
			this.splitter1_main_Panel.Dock = DockStyle.Left;
			this.splitter1_main_Panel.Location = new Point(0, 66);
			this.splitter1_main_Panel.Name = "";
			this.splitter1_main_Panel.Size = new Size(0, 253);
			this.splitter1_main_Panel.TabIndex = 0;
			this.main_treeview_TreeView.BackColor = Color.White;
			this.main_treeview_TreeView.BackGroundClear = WorkTracer.Windows.Forms.TreeView.BackGroundClearMode.None;
			this.main_treeview_TreeView.Dock = DockStyle.Fill;
			this.main_treeview_TreeView.EnableMultiSelect = true;
			this.main_treeview_TreeView.EnableNodeMoving = true;
			this.main_treeview_TreeView.FirstColor = Color.FromArgb(144, 160, 192);
			this.main_treeview_TreeView.Indent = 23;
			this.main_treeview_TreeView.ItemHeight = 20;
			this.main_treeview_TreeView.LabelEdit = true;
			this.main_treeview_TreeView.Location = new Point(0, 0);
			this.main_treeview_TreeView.Name = "";
			treeNode.Name = "";
			treeNode.Text = "解析中...";
			treeNode2.Name = "";
			treeNode2.Text = "解析中...";
			treeNode3.ImageIndex = 1;
			treeNode3.Name = "";
			treeNode3.SelectedImageIndex = 1;
			treeNode3.Text = "解析中...";
			treeNode4.Name = "";
			treeNode4.Text = "解析中...";
			treeNode5.Name = "";
			treeNode5.Text = "解析中...";
			treeNode6.ImageIndex = 2;
			treeNode6.Name = "";
			treeNode6.SelectedImageIndex = 2;
			treeNode6.Text = "解析中...";
			treeNode7.ImageIndex = 8;
			treeNode7.Name = "";
			treeNode7.SelectedImageIndex = 8;
			treeNode7.Text = "解析中...";
			treeNode8.ImageIndex = 5;
			treeNode8.Name = "";
			treeNode8.SelectedImageIndex = 5;
			treeNode8.Text = "解析中...";
			treeNode9.ImageIndex = 3;
			treeNode9.Name = "";
			treeNode9.SelectedImageIndex = 3;
			treeNode9.Text = "解析中...";
			treeNode10.ImageIndex = 4;
			treeNode10.Name = "";
			treeNode10.SelectedImageIndex = 4;
			treeNode10.Text = "解析中...";
			this.main_treeview_TreeView.Nodes.AddRange(new TreeNode[]
			{
				treeNode3,
				treeNode6,
				treeNode8,
				treeNode9,
				treeNode10
			});
			this.main_treeview_TreeView.Quality = ControlQuality.HighSpeed;
			this.main_treeview_TreeView.SecondColor = Color.DarkGray;
			this.main_treeview_TreeView.Size = new Size(0, 253);
			this.main_treeview_TreeView.TabIndex = 0;
			this.main_treeview_TreeView.Theme = ControlThemes.Custom;
			this.main_treeview_TreeView.AfterLabelEdit += this.groupNode_AfterLabelEdit;
			this.main_treeview_TreeView.BeforeExpand += this.main_treeview_TreeView_BeforeExpand;
			this.main_treeview_TreeView.MouseUp += this.main_treeview_MouseRightUp;
			this.main_treeview_TreeView.NodesDelete += this.OnNodesDelete;
			this.main_treeview_TreeView.AfterSelect += this.main_treeview_View_Changed;
			this.main_treeview_TreeView.NodeMoveEnd += this.main_treeview_TreeView_NodeMoveEnd;
			this.main_treeview_TreeView.BeforeLabelEdit += this.groupNode_BeforeLabelEdit;
			this.main_treeview_TreeView.BeforeSelect += this.main_treeview_now_TreeView;
			this.main_treeview_TreeView.NodeMoveBegin += this.main_treeview_node_Move;
			this.main_treeview_TreeView.NodeMoveTest += this.main_treeview_TreeView_nodemoveTest;
			this.splitter_main_Splitter.BackColor = SystemColors.Control;
			this.splitter_main_Splitter.FirstColor = Color.FromArgb(144, 160, 192);
			this.splitter_main_Splitter.Location = new Point(0, 66);
			this.splitter_main_Splitter.MinExtra = 0;
			this.splitter_main_Splitter.MinSize = 0;
			this.splitter_main_Splitter.Name = "";
			this.splitter_main_Splitter.SecondColor = Color.DarkGray;
			this.splitter_main_Splitter.Size = new Size(8, 253);
			this.splitter_main_Splitter.TabIndex = 1;
			this.splitter_main_Splitter.TabStop = false;
			this.splitter_main_Splitter.Theme = ControlThemes.Custom;
			this.statusBar1_mai_StatusBar.Location = new Point(0, 319);
			this.statusBar1_mai_StatusBar.Name = "";
			this.statusBar1_mai_StatusBar.Size = new Size(680, 26);
			this.statusBar1_mai_StatusBar.TabIndex = 2;
			this.MainView_Progress.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			this.MainView_Progress.Location = new Point(5, 326);
			this.MainView_Progress.Name = "";
			this.MainView_Progress.Size = new Size(317, 14);
			this.MainView_Progress.TabIndex = 4;
			this.MainView_Progress.Visible = false;
			this.panelUserGroup.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.panelUserGroup.DrawMode = DrawMode.OwnerDrawFixed;
			this.panelUserGroup.DropDownStyle = ComboBoxStyle.DropDownList;
			this.panelUserGroup.FirstColor = Color.FromArgb(233, 233, 233);
			this.panelUserGroup.Image = null;
			this.panelUserGroup.Location = new Point(329, 322);
			this.panelUserGroup.MaxDropDownItems = 16;
			this.panelUserGroup.Name = "";
			this.panelUserGroup.SecondColor = Color.DarkGray;
			this.panelUserGroup.Size = new Size(335, 21);
			this.panelUserGroup.TabIndex = 5;
			this.panelUserGroup.TabStop = false;
			this.panelUserGroup.Theme = ControlThemes.Custom;
			this.labelUserGroup.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			this.labelUserGroup.BorderStyle = BorderStyle.Fixed3D;
			this.labelUserGroup.Location = new Point(1, 322);
			this.labelUserGroup.Name = "";
			this.labelUserGroup.Size = new Size(325, 21);
			this.labelUserGroup.TabIndex = 6;
			this.labelUserGroup.Text = "";
			this.labelUserGroup.TextAlign = ContentAlignment.MiddleLeft;
			this.contextUserNode.FirstColor = Color.FromArgb(144, 160, 192);
			this.contextUserNode.ItemHeight = 20;
			this.contextUserNode.MenuItems.AddRange(new System.Windows.Forms.MenuItem[]
			{
				this.menu_userunknown_copy,
				this.Menu_UserNode_Refresh,
				this.Menu_UserNode_Fixed,
				this.Menu_UserNode_Unfixed,
				this.Menu_UserNode_GroupFixed,
				this.Menu_UserNode_GroupUnfixed,
				this.Menu_UserNode_GroupDelete
			});
			this.contextUserNode.SecondColor = Color.DarkGray;
			this.contextUserNode.Theme = ControlThemes.Custom;
			this.contextUserNode.WidthMin = 0;
			this.menu_userunknown_copy.ID = 0;
			this.menu_userunknown_copy.Image = null;
			this.menu_userunknown_copy.Index = 0;
			this.menu_userunknown_copy.MenuItems.AddRange(new System.Windows.Forms.MenuItem[]
			{
				this.Menu_UserNode_CopyOne,
				this.page_menu_copy,
				this.page_menu_copy_contents,
				this.page_menu_copy_unknown,
				this.page_menu_copy_fax,
				this.pMenu_copy_document
			});
			this.menu_userunknown_copy.OwnerDraw = true;
			this.menu_userunknown_copy.Text = "";
			this.menu_userunknown_copy.Value = null;
			this.Menu_UserNode_CopyOne.ID = 0;
			this.Menu_UserNode_CopyOne.Image = null;
			this.Menu_UserNode_CopyOne.Index = 0;
			this.Menu_UserNode_CopyOne.OwnerDraw = true;
			this.Menu_UserNode_CopyOne.Text = "";
			this.Menu_UserNode_CopyOne.Value = null;
			this.Menu_UserNode_CopyOne.Click += this.pMenu_copy_Click;
			this.page_menu_copy.ID = 0;
			this.page_menu_copy.Image = null;
			this.page_menu_copy.Index = 1;
			this.page_menu_copy.OwnerDraw = true;
			this.page_menu_copy.Text = "";
			this.page_menu_copy.Value = null;
			this.page_menu_copy_contents.ID = 0;
			this.page_menu_copy_contents.Image = null;
			this.page_menu_copy_contents.Index = 2;
			this.page_menu_copy_contents.OwnerDraw = true;
			this.page_menu_copy_contents.Text = "";
			this.page_menu_copy_contents.Value = null;
			this.page_menu_copy_contents.Click += this.page_menu_copy_contents_Click;
			this.page_menu_copy_unknown.ID = 0;
			this.page_menu_copy_unknown.Image = null;
			this.page_menu_copy_unknown.Index = 3;
			this.page_menu_copy_unknown.OwnerDraw = true;
			this.page_menu_copy_unknown.Text = "";
			this.page_menu_copy_unknown.Value = null;
			this.page_menu_copy_unknown.Click += this.page_menu_copy_unknown_Click;
			this.page_menu_copy_fax.ID = 0;
			this.page_menu_copy_fax.Image = null;
			this.page_menu_copy_fax.Index = 4;
			this.page_menu_copy_fax.OwnerDraw = true;
			this.page_menu_copy_fax.Text = "";
			this.page_menu_copy_fax.Value = null;
			this.pMenu_copy_document.ID = 0;
			this.pMenu_copy_document.Image = null;
			this.pMenu_copy_document.Index = 5;
			this.pMenu_copy_document.OwnerDraw = true;
			this.pMenu_copy_document.Text = "";
			this.pMenu_copy_document.Value = null;
			this.pMenu_copy_document.Click += this.pMenu_copy_document_Click;
			this.Menu_UserNode_Refresh.ID = 0;
			this.Menu_UserNode_Refresh.Image = null;
			this.Menu_UserNode_Refresh.Index = 1;
			this.Menu_UserNode_Refresh.OwnerDraw = true;
			this.Menu_UserNode_Refresh.Text = "";
			this.Menu_UserNode_Refresh.Value = null;
			this.Menu_UserNode_Fixed.ID = 0;
			this.Menu_UserNode_Fixed.Image = null;
			this.Menu_UserNode_Fixed.Index = 2;
			this.Menu_UserNode_Fixed.OwnerDraw = true;
			this.Menu_UserNode_Fixed.Text = "";
			this.Menu_UserNode_Fixed.Value = null;
			this.Menu_UserNode_Fixed.Click += this.Menu_UserNode_Fixed_Click;
			this.Menu_UserNode_Unfixed.ID = 0;
			this.Menu_UserNode_Unfixed.Image = null;
			this.Menu_UserNode_Unfixed.Index = 3;
			this.Menu_UserNode_Unfixed.OwnerDraw = true;
			this.Menu_UserNode_Unfixed.Text = "";
			this.Menu_UserNode_Unfixed.Value = null;
			this.Menu_UserNode_Unfixed.Click += this.Menu_UserNode_Unfixed_Click;
			this.Menu_UserNode_GroupFixed.ID = 0;
			this.Menu_UserNode_GroupFixed.Image = null;
			this.Menu_UserNode_GroupFixed.Index = 4;
			this.Menu_UserNode_GroupFixed.OwnerDraw = true;
			this.Menu_UserNode_GroupFixed.Text = "";
			this.Menu_UserNode_GroupFixed.Value = null;
			this.Menu_UserNode_GroupUnfixed.ID = 0;
			this.Menu_UserNode_GroupUnfixed.Image = null;
			this.Menu_UserNode_GroupUnfixed.Index = 5;
			this.Menu_UserNode_GroupUnfixed.OwnerDraw = true;
			this.Menu_UserNode_GroupUnfixed.Text = "";
			this.Menu_UserNode_GroupUnfixed.Value = null;
			this.Menu_UserNode_GroupUnfixed.Click += this.Menu_UserNode_GroupUnfixed_Click;
			this.Menu_UserNode_GroupDelete.ID = 0;
			this.Menu_UserNode_GroupDelete.Image = null;
			this.Menu_UserNode_GroupDelete.Index = 6;
			this.Menu_UserNode_GroupDelete.OwnerDraw = true;
			this.Menu_UserNode_GroupDelete.Text = "";
			this.Menu_UserNode_GroupDelete.Value = null;
			this.Menu_UserNode_GroupDelete.Click += this.Menu_UserNode_GroupDelete_Click;
			this.Context_SearchListNode.FirstColor = Color.FromArgb(144, 160, 192);
			this.Context_SearchListNode.ItemHeight = 20;
			this.Context_SearchListNode.MenuItems.AddRange(new System.Windows.Forms.MenuItem[]
			{
				this.Menu_Search_Display,
				this.menu_page_copy,
				this.Menu_Search_Begin,
				this.Menu_Search_Pause,
				this.Menu_Search_Restart,
				this.Menu_Search_Stop,
				this.Menu_Search_ExportCSV
			});
			this.Context_SearchListNode.SecondColor = Color.DarkGray;
			this.Context_SearchListNode.Theme = ControlThemes.Custom;
			this.Context_SearchListNode.WidthMin = 0;
			this.Menu_Search_Display.ID = 0;
			this.Menu_Search_Display.Image = null;
			this.Menu_Search_Display.Index = 0;
			this.Menu_Search_Display.OwnerDraw = true;
			this.Menu_Search_Display.Text = "";
			this.Menu_Search_Display.Value = null;
			this.Menu_Search_Display.Click += this.Menu_Search_Display_Click;
			this.menu_page_copy.ID = 0;
			this.menu_page_copy.Image = null;
			this.menu_page_copy.Index = 1;
			this.menu_page_copy.OwnerDraw = true;
			this.menu_page_copy.Text = "";
			this.menu_page_copy.Value = null;
			this.Menu_Search_Begin.ID = 0;
			this.Menu_Search_Begin.Image = null;
			this.Menu_Search_Begin.Index = 2;
			this.Menu_Search_Begin.OwnerDraw = true;
			this.Menu_Search_Begin.Text = "";
			this.Menu_Search_Begin.Value = null;
			this.Menu_Search_Begin.Click += this.Menu_Search_Begin_Click;
			this.Menu_Search_Pause.ID = 0;
			this.Menu_Search_Pause.Image = null;
			this.Menu_Search_Pause.Index = 3;
			this.Menu_Search_Pause.OwnerDraw = true;
			this.Menu_Search_Pause.Text = "";
			this.Menu_Search_Pause.Value = null;
			this.Menu_Search_Pause.Click += this.Menu_Search_Pause_Click;
			this.Menu_Search_Restart.ID = 0;
			this.Menu_Search_Restart.Image = null;
			this.Menu_Search_Restart.Index = 4;
			this.Menu_Search_Restart.OwnerDraw = true;
			this.Menu_Search_Restart.Text = "";
			this.Menu_Search_Restart.Value = null;
			this.Menu_Search_Stop.ID = 0;
			this.Menu_Search_Stop.Image = null;
			this.Menu_Search_Stop.Index = 5;
			this.Menu_Search_Stop.OwnerDraw = true;
			this.Menu_Search_Stop.Text = "";
			this.Menu_Search_Stop.Value = null;
			this.Menu_Search_Stop.Click += this.Menu_Search_Stop_Click;
			this.Menu_Search_ExportCSV.ID = 0;
			this.Menu_Search_ExportCSV.Image = null;
			this.Menu_Search_ExportCSV.Index = 6;
			this.Menu_Search_ExportCSV.OwnerDraw = true;
			this.Menu_Search_ExportCSV.Text = "";
			this.Menu_Search_ExportCSV.Value = null;
			this.Menu_Search_ExportCSV.Click += this.Menu_Search_ExportCSV_Click;
			this.contextMenuStrip.Items.AddRange(new ToolStripItem[]
			{
				this.tbm_copy,
				this.tbm_remove,
				this.tbm_separator1,
				this.tbm_sort_asc,
				this.tbm_separator2,
				this.tbm_sort_desc,
				this.tbm_rename,
				this.tbm_separator3,
				this.tbm_attribute,
				this.tbm_separator4,
				this.tbm_Contact
			});
			this.contextMenuStrip.Name = "";
			this.contextMenuStrip.Size = new Size(151, 182);
			this.tbm_copy.Image = ImageResources.image_contextmenu_copy;
			this.tbm_copy.Name = "";
			this.tbm_copy.Size = new Size(150, 22);
			this.tbm_copy.Text = "";
			this.tbm_copy.Click += this.tbm_copy_Click;
			this.tbm_remove.Image = ImageResources.image_contextmenu_remove;
			this.tbm_remove.Name = "";
			this.tbm_remove.Size = new Size(150, 22);
			this.tbm_remove.Text = "";
			this.tbm_remove.Click += this.tbm_remove_Click;
			this.tbm_separator1.Name = "";
			this.tbm_separator1.Size = new Size(147, 6);
			this.tbm_sort_asc.Image = ImageResources.image_contextmenu_ascending;
			this.tbm_sort_asc.Name = "";
			this.tbm_sort_asc.Size = new Size(150, 22);
			this.tbm_sort_asc.Text = "";
			this.tbm_separator2.Name = "";
			this.tbm_separator2.Size = new Size(147, 6);
			this.tbm_sort_desc.Image = ImageResources.image_contextmenu_descending;
			this.tbm_sort_desc.Name = "";
			this.tbm_sort_desc.Size = new Size(150, 22);
			this.tbm_sort_desc.Text = "";
			this.tbm_sort_desc.Click += this.tbm_sort_desc_Click;
			this.tbm_rename.Image = ImageResources.image_contextmenu_rename;
			this.tbm_rename.Name = "";
			this.tbm_rename.Size = new Size(150, 22);
			this.tbm_rename.Text = "";
			this.tbm_rename.Click += this.tbm_rename_Click;
			this.tbm_separator3.Name = "";
			this.tbm_separator3.Size = new Size(147, 6);
			this.tbm_attribute.Image = ImageResources.image_contextmenu_attribute;
			this.tbm_attribute.Name = "";
			this.tbm_attribute.Size = new Size(150, 22);
			this.tbm_attribute.Text = "";
			this.tbm_attribute.Click += this.tbm_attribute_Click;
			this.tbm_separator4.Name = "";
			this.tbm_separator4.Size = new Size(147, 6);
			this.tbm_Contact.Image = ImageResources.image_contextmenu_contact;
			this.tbm_Contact.Name = "";
			this.tbm_Contact.Size = new Size(150, 22);
			this.tbm_Contact.Text = "";
			this.tbm_Contact.Click += this.tbm_Contact_Click;
			this.menuStripMain.BackColor = Color.FromArgb(212, 208, 200);
			this.menuStripMain.Items.AddRange(new ToolStripItem[]
			{
				this.menuItem32,
				this.menuItem177,
				this.menu_UserList_Display_TopMenu,
				this.menuItem198
			});
			this.menuStripMain.Location = new Point(0, 0);
			this.menuStripMain.Name = "";
			this.menuStripMain.RenderMode = ToolStripRenderMode.Professional;
			this.menuStripMain.Size = new Size(680, 24);
			this.menuStripMain.TabIndex = 7;
			this.menuItem32.DropDownItems.AddRange(new ToolStripItem[]
			{
				this.menuItem131,
				this.menuItem132,
				this.menuItem149,
				this.menuItem153,
				this.menuItem156,
				this.menuItem158,
				this.menuItem160,
				this.menuItem162
			});
			this.menuItem32.Name = "";
			this.menuItem32.Size = new Size(35, 20);
			this.menuItem32.Text = "";
			this.menuItem131.Image = ImageResources.image_menu_file_new;
			this.menuItem131.Name = "";
			this.menuItem131.Size = new Size(173, 22);
			this.menuItem131.Text = "";
			this.menuItem131.Click += this.menuItem_file_new_Click;
			this.menuItem132.DropDownItems.AddRange(new ToolStripItem[]
			{
				this.menuItem133,
				this.menuItem134
			});
			this.menuItem132.Name = "";
			this.menuItem132.Size = new Size(173, 22);
			this.menuItem132.Text = "";
			this.menuItem133.Image = ImageResources.image_menu_file_open_folder;
			this.menuItem133.Name = "";
			this.menuItem133.Size = new Size(152, 22);
			this.menuItem133.Text = "";
			this.menuItem133.Click += this.ContextMenu_Toolbar_File_2_2_Click;
			this.menuItem134.Image = ImageResources.image_menu_file_save;
			this.menuItem134.Name = "";
			this.menuItem134.Size = new Size(152, 22);
			this.menuItem134.Text = "";
			this.menuItem134.Click += this.ContextMenu_Toolbar_File_2_3_Click;
			this.menuItem149.Name = "";
			this.menuItem149.Size = new Size(170, 6);
			this.menuItem153.Image = ImageResources.image_menu_file_output_setup;
			this.menuItem153.Name = "";
			this.menuItem153.Size = new Size(173, 22);
			this.menuItem153.Text = "";
			this.menuItem153.Click += this.ContextMenu_Toolbar_File_2_5_Click;
			this.menuItem156.Name = "";
			this.menuItem156.Size = new Size(170, 6);
			this.menuItem158.Image = ImageResources.image_menu_file_config;
			this.menuItem158.Name = "";
			this.menuItem158.Size = new Size(173, 22);
			this.menuItem158.Text = "";
			this.menuItem160.Name = "";
			this.menuItem160.Size = new Size(170, 6);
			this.menuItem162.Image = ImageResources.image_menu_file_exit;
			this.menuItem162.Name = "";
			this.menuItem162.Size = new Size(173, 22);
			this.menuItem162.Text = "";
			this.menuItem162.Click += this.ContextMenu_Toolbar_File_2_9_Click;
			this.menuItem177.DropDownItems.AddRange(new ToolStripItem[]
			{
				this.menuItem178,
				this.menuItem179,
				this.menuItem180,
				this.menuItem185,
				this.menuItem186,
				this.menuItem187,
				this.menuItem188,
				this.menuItem189,
				this.menuItem190,
				this.menuItem191,
				this.menuItem246,
				this.menuItem233
			});
			this.menuItem177.Name = "";
			this.menuItem177.Size = new Size(41, 20);
			this.menuItem177.Text = "";
			this.menuItem177.DropDownOpening += this.menuItem_file_DropDownOpening;
			this.menuItem178.Image = ImageResources.image_menu_fax_excel_import;
			this.menuItem178.Name = "";
			this.menuItem178.Size = new Size(176, 22);
			this.menuItem178.Text = "";
			this.menuItem178.Click += this.menu_Fax_ExcelImport_Click;
			this.menuItem179.Image = ImageResources.image_menu_fax_album;
			this.menuItem179.Name = "";
			this.menuItem179.Size = new Size(176, 22);
			this.menuItem179.Text = "";
			this.menuItem179.Click += this.menu_Fax_Album_Click;
			this.menuItem180.Name = "";
			this.menuItem180.Size = new Size(173, 6);
			this.menuItem185.Image = ImageResources.image_contextmenu_contact;
			this.menuItem185.Name = "";
			this.menuItem185.Size = new Size(176, 22);
			this.menuItem185.Text = "";
			this.menuItem185.Click += this.ContextMenu_Toolbar_File_3_4_Click;
			this.menuItem186.Name = "";
			this.menuItem186.Size = new Size(173, 6);
			this.menuItem187.Name = "";
			this.menuItem187.Size = new Size(176, 22);
			this.menuItem187.Text = "";
			this.menuItem187.Click += this.ContextMenu_Toolbar_File_3_5_Click;
			this.menuItem188.Name = "";
			this.menuItem188.Size = new Size(176, 22);
			this.menuItem188.Text = "";
			this.menuItem188.Click += this.ContextMenu_Toolbar_File_3_6_Click;
			this.menuItem189.Name = "";
			this.menuItem189.Size = new Size(173, 6);
			this.menuItem190.Image = ImageResources.image_menu_search_stop;
			this.menuItem190.Name = "";
			this.menuItem190.Size = new Size(176, 22);
			this.menuItem190.Text = "";
			this.menuItem190.Click += this.ContextMenu_Toolbar_File_3_7_Click;
			this.menuItem191.Name = "";
			this.menuItem191.Size = new Size(173, 6);
			this.menuItem246.DropDownItems.AddRange(new ToolStripItem[]
			{
				this.menuItem247
			});
			this.menuItem246.Image = ImageResources.image_menu_copy_device;
			this.menuItem246.Name = "";
			this.menuItem246.Size = new Size(176, 22);
			this.menuItem246.Text = "";
			this.menuItem247.Image = ImageResources.image_menu_copy_item;
			this.menuItem247.Name = "";
			this.menuItem247.Size = new Size(159, 22);
			this.menuItem247.Text = "";
			this.menuItem247.Click += this.ContextMenu_Toolbar_File_3_8_Click;
			this.menuItem233.DropDownItems.AddRange(new ToolStripItem[]
			{
				this.menuItem250
			});
			this.menuItem233.Image = ImageResources.image_menu_copy_import;
			this.menuItem233.Name = "";
			this.menuItem233.Size = new Size(176, 22);
			this.menuItem233.Text = "";
			this.menuItem250.Image = ImageResources.image_menu_copy_item;
			this.menuItem250.Name = "";
			this.menuItem250.Size = new Size(159, 22);
			this.menuItem250.Text = "";
			this.menuItem250.Click += this.ContextMenu_Toolbar_File_3_9_Click;
			this.menu_UserList_Display_TopMenu.DropDownItems.AddRange(new ToolStripItem[]
			{
				this.menu_page_copy_topmenu,
				this.menuItem234,
				this.menu_copy_document_topmenu,
				this.menu_copy_drawing_topmenu,
				this.menuItem237,
				this.menu_copy_fax_topmenu
			});
			this.menu_UserList_Display_TopMenu.Name = "";
			this.menu_UserList_Display_TopMenu.Size = new Size(54, 20);
			this.menu_UserList_Display_TopMenu.Text = "";
			this.menu_UserList_Display_TopMenu.DropDownOpening += this.menu_UserList_Display_DropDownOpening;
			this.menu_page_copy_topmenu.Image = ImageResources.image_menu_copy_select;
			this.menu_page_copy_topmenu.Name = "";
			this.menu_page_copy_topmenu.Size = new Size(354, 22);
			this.menu_page_copy_topmenu.Text = "";
			this.menu_page_copy_topmenu.Click += this.menu_page_copy_topmenu_Click;
			this.menuItem234.Name = "";
			this.menuItem234.Size = new Size(351, 6);
			this.menu_copy_document_topmenu.Name = "";
			this.menu_copy_document_topmenu.Size = new Size(354, 22);
			this.menu_copy_document_topmenu.Text = "";
			this.menu_copy_document_topmenu.Click += this.menu_copy_document_topmenu_Click;
			this.menu_copy_drawing_topmenu.Name = "";
			this.menu_copy_drawing_topmenu.Size = new Size(354, 22);
			this.menu_copy_drawing_topmenu.Text = "";
			this.menu_copy_drawing_topmenu.Click += this.menu_copy_drawing_topmenu_Click;
			this.menuItem237.Name = "";
			this.menuItem237.Size = new Size(351, 6);
			this.menu_copy_fax_topmenu.Image = ImageResources.image_menu_copy_fax;
			this.menu_copy_fax_topmenu.Name = "";
			this.menu_copy_fax_topmenu.Size = new Size(354, 22);
			this.menu_copy_fax_topmenu.Text = "";
			this.menu_copy_fax_topmenu.Click += this.menu_copy_fax_topmenu_Click;
			this.menuItem198.DropDownItems.AddRange(new ToolStripItem[]
			{
				this.menuItem213,
				this.menuItem216,
				this.menuItem217,
				this.menuItem218,
				this.menuItem223,
				this.menuItem224,
				this.menuItem227,
				this.menuItem228,
				this.menuItem229,
				this.menu_print_preview_topmenu,
				this.menuItem231,
				this.menu_print_setup_topmenu
			});
			this.menuItem198.Name = "";
			this.menuItem198.Size = new Size(40, 20);
			this.menuItem198.Text = "";
			this.menuItem213.Image = ImageResources.image_menu_output_print;
			this.menuItem213.Name = "";
			this.menuItem213.Size = new Size(149, 22);
			this.menuItem213.Text = "";
			this.menuItem213.Click += this.ContextMenu_Toolbar_Output_1_2_Click;
			this.menuItem216.Name = "";
			this.menuItem216.Size = new Size(146, 6);
			this.menuItem217.Image = ImageResources.image_menu_output_preview_backup_filter;
			this.menuItem217.Name = "";
			this.menuItem217.Size = new Size(149, 22);
			this.menuItem217.Text = "";
			this.menuItem217.Click += this.menuItem_output_PreviewFileOpen_Click;
			this.menuItem218.Image = ImageResources.image_menu_output_filtering_save;
			this.menuItem218.Name = "";
			this.menuItem218.Size = new Size(149, 22);
			this.menuItem218.Text = "";
			this.menuItem218.Click += this.menuItem_output_FilteringSave_Click;
			this.menuItem223.Name = "";
			this.menuItem223.Size = new Size(146, 6);
			this.menuItem224.Image = ImageResources.image_menu_output_database_output;
			this.menuItem224.Name = "";
			this.menuItem224.Size = new Size(149, 22);
			this.menuItem224.Text = "";
			this.menuItem224.Click += this.menuItem_output_DatabaseOutput_Click;
			this.menuItem227.Name = "";
			this.menuItem227.Size = new Size(146, 6);
			this.menuItem228.Image = ImageResources.image_menu_output_csv_export;
			this.menuItem228.Name = "";
			this.menuItem228.Size = new Size(149, 22);
			this.menuItem228.Text = "";
			this.menuItem228.Click += this.menuItem_output_CsvExport_Click;
			this.menuItem229.Name = "";
			this.menuItem229.Size = new Size(146, 6);
			this.menu_print_preview_topmenu.Image = ImageResources.image_print_preview;
			this.menu_print_preview_topmenu.Name = "";
			this.menu_print_preview_topmenu.Size = new Size(149, 22);
			this.menu_print_preview_topmenu.Text = "";
			this.menu_print_preview_topmenu.Click += this.menu_print_preview_topmenu_Click;
			this.menuItem231.Name = "";
			this.menuItem231.Size = new Size(146, 6);
			this.menu_print_setup_topmenu.Image = ImageResources.image_print_setup;
			this.menu_print_setup_topmenu.Name = "";
			this.menu_print_setup_topmenu.Size = new Size(149, 22);
			this.menu_print_setup_topmenu.Text = "";
			this.menu_print_setup_topmenu.Click += this.menu_print_setup_topmenu_Click;
			base.AutoScaleBaseSize = new Size(5, 13);
			this.ClientSize = new Size(680, 345);
			base.Controls.Add(this.MainView_Progress);
			base.Controls.Add(this.labelUserGroup);
			base.Controls.Add(this.panelUserGroup);
			base.Controls.Add(this.main_view_TreeView);
			base.Controls.Add(this.splitter_main_Splitter);
			base.Controls.Add(this.splitter1_main_Panel);
			base.Controls.Add(this.toolBar1);
			base.Controls.Add(this.statusBar1_mai_StatusBar);
			base.Controls.Add(this.menuStripMain);
			base.MainMenuStrip = this.menuStripMain;
			base.Name = "";
			this.Text = "";
			base.Load += this.MainForm_Load;
			this.splitter1_main_Panel.ResumeLayout(false);
			this.contextMenuStrip.ResumeLayout(false);
			this.menuStripMain.ResumeLayout(false);
			this.menuStripMain.PerformLayout();
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
