using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

using WorkTracer;
using WorkTracer.Windows.Forms;
using CyraTia.DataBase;

namespace WorkTracerConsole
{
    // Members of MainForm that its code and its designer use and that no other part declares.
    internal partial class MainForm : Form
    {
        #region Controls the designer fills
        private System.Windows.Forms.Panel                 pagePlugin            = new System.Windows.Forms.Panel();
        private ToolStrip                                  toolStrip             = new ToolStrip();
        private ToolStripMenuItem                          toolBarButton_Language      = new ToolStripMenuItem();
        private ToolStripMenuItem                          toolBarButton_ADApplication = new ToolStripMenuItem();
        private System.Windows.Forms.ToolBarButton         toolBarButton_Reports = new System.Windows.Forms.ToolBarButton();
        private System.Windows.Forms.ToolBarButton         toolBarButton_Actions = new System.Windows.Forms.ToolBarButton();

        private WorkTracer.Windows.Forms.ContextMenu       menuTools             = new WorkTracer.Windows.Forms.ContextMenu();
        private WorkTracer.Windows.Forms.ContextMenu       astpCommonMenu        = new WorkTracer.Windows.Forms.ContextMenu();
        private WorkTracer.Windows.Forms.ContextMenu       menuSnmpDevice        = new WorkTracer.Windows.Forms.ContextMenu();
        private WorkTracer.Windows.Forms.ContextMenu       menuView              = new WorkTracer.Windows.Forms.ContextMenu();
        private WorkTracer.Windows.Forms.ContextMenu       menuPlugine           = new WorkTracer.Windows.Forms.ContextMenu();
        private WorkTracer.Windows.Forms.MenuItem          menuItemFile_ExpandAll                      = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem          menuItemFile_RefreshTreeNodes               = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem          menuItemFile_Expand                         = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem          menuItemFile_Collapse                       = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem          menuItemFile_Preferences                    = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem          menuItemFile_IconBrowser                    = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem          menuItemFile_AssemblyBrowser                = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem          menuItemTools_ADAction                      = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem          menuItemTools_AdConnectToDomain             = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem          menuItemTools_AdConnectToOrganizationalUnit = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem          menuItemUserAction                          = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem          menuItemTools_AdConnectClear                = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem          menuItemTools_AdConnectAgentClear           = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem          menuItemTools_SendReport                    = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem          menuItemTools_SendNetMessage                = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem          menuSnmpDeviceFile                          = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem          menuItemSnmpDeviceOpenIni                   = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem          menuItemSnmpDeviceSaveIni                   = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem          menuItemSnmpDeviceSaveIniAs                 = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem          menuItemSnmpDeviceIniToXml                  = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem          menuItemView_Marks                          = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem          menuItemView_Markers                        = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem          menuItemView_Log                            = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem          menuItemView_Group                          = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem          menuItemView_NTGroup                        = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem          menuItem_ShowHideGroupPanel                 = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem          menuItemTools_AddGroup;
        private WorkTracer.Windows.Forms.MenuItem          menuItemTools_Agent;
        private WorkTracer.Windows.Forms.MenuItem          menuItemTools_User;

        private ImageList                                  imageList_treeview;
        private ImageList                                  imageList_toolbar;
        private int                                        imageNodeRoot, imageNodeDomain, imageNodeGroup, imageNodeAddress,
                                                           imageNodeAgent, imageNodeDevice, imageNodeReport, imageNodeConfigure,
                                                           imageNodeAbout, imageNodeTask, imageNodePluginPage, imageNodeComputer,
                                                           imageNodeComputerOffline, imageNodeServer, imageNodePrinter, imageNodeRouter,
                                                           imageNodeSwitch, imageNodeUser, imageNodeUserDisabled, imageNodeOrganizationalUnit,
                                                           imageNodeContainer, imageNodeActiveDirectory, imageNodeSubnet, imageNodeIpRange,
                                                           imageNodeAccessPoint, imageNodeAccessPointUnAccessed, imageNodeWorkstation, imageNodeInfo,
                                                           imageNodeLogger, imageNodeSearch, imageNodeEmployee, imageNodeWarning,
                                                           imageNodeError, imageNodeOk, imageNodeUnknown, imageNodeFolder,
                                                           imageNodeFolderOpen, imageEditPage;
        private int                                        imageGroupActiveDirectory, imageGroupNetwork, imageGroupAgent,
                                                           imageGroupDomain, imageGroupScanIpPool,
                                                           imageGroupAD, imageEmployeeGroupDomain, imageGroupDefault;
        #endregion

        #region State
        private NavigationHistory                          navigationHistory1    = new NavigationHistory();
        private Control                                    _lastControl;
        private WorkstationGroup                           _workstationGroup;
        private EmployeeGroup                              _employeeGroup;
        private SnmpDeviceGroup                            _snmpDeviceGroup;
        private TreeNodeEx                                 _employeeTreeNode;
        private bool                                       _initialized;
        private int                                        _imageIndexDomainOU;
        private int                                        imgComputersIndex, imgGroupIndex, imgSecPolicyIndex, imgUserGroupPolicyIndex,
                                                           imgUserRightsPolicyIndex, imgSrvRightsPolicyIndex, imgDevRightsPolicyIndex;

        private bool                                       成;          // licence enabled
        private string                                     我;          // status text, role key
        private ArrayList                                  戒            = new ArrayList(); // selected workstations
        private ArrayList                                  戓            = new ArrayList(); // selected SNMP devices
        private bool                                       戕;          // tree refresh running
        private bool                                       或;          // tree refresh asked again
        private int                                        戗;          // saved splitter position
        private float                                      戛;          // progress offset
        private float                                      戜;          // progress step
        private bool                                       懅, 懆, 戙;
        private static bool                                戞;          // language loaded
        private string                                     戥;          // time format of the status messages
        private string                                     戦;          // last status message
        private int                                        戧;          // its repeat count
        private int                                        戨;          // balloon messages shown
        private uint                                       戩;          // tick of the last balloon
        private string                                     截;          // text of the balloon
        private Hashtable                                  戫            = new Hashtable(); // workstation id -> power state
        private string[]                                   戬;          // network domains
        private bool                                       监视员时间限制, 文预览_工作站, 文预览_人员;

        private bool                                       isWriteLogsToDB, isTooltip, isEmail, isWorkUsers, isWorkPing;
        private bool                                       SHOW_INTERNET_SEND_NOTIFY;
        private int                                        ui_sync_minutes;
        private RegistryKey                                regEmail;
        #endregion

        #region Window layout
        /// <summary>
        /// Create the controls that InitializeComponent fills and the code uses, and lay out the window:
        /// menu bar and toolbars on top, the tree on the left, the pages beside it, the status bar below.
        /// </summary>
        private void InitializeControls()
        {
            treeView        = new WorkTracer.Windows.Forms.TreeView();
            toolBar1        = new WorkTracer.Windows.Forms.ToolBar();
            splitter1       = new WorkTracer.Windows.Forms.Splitter();
            statusBar1      = new StatusBar();
            progressBar1    = new ProgressBar();
            cmbBoxPageName  = new WorkTracer.Windows.Forms.ComboBox();
            notifyIcon      = new WorkTracer.Windows.Forms.NotifyIconEx();
            menuStrip1      = new MenuStrip();

            toolBarButton1 = new System.Windows.Forms.ToolBarButton();
            toolBarButton2 = new System.Windows.Forms.ToolBarButton();
            toolBarButton3 = new System.Windows.Forms.ToolBarButton();
            toolBarButton6 = new System.Windows.Forms.ToolBarButton();
            toolBarButton8 = new System.Windows.Forms.ToolBarButton();
            toolBarButton9 = new System.Windows.Forms.ToolBarButton();
            toolBarButtonWorkstations = new System.Windows.Forms.ToolBarButton();
            toolBarButton10 = new System.Windows.Forms.ToolBarButton();
            contextMenu2 = new WorkTracer.Windows.Forms.ContextMenu();
            contextMenuWorkstationInGroup = new WorkTracer.Windows.Forms.ContextMenu();
            contextMenuSnmpDeviceInGroup = new WorkTracer.Windows.Forms.ContextMenu();
            contextMenuEmployeeInGroup = new WorkTracer.Windows.Forms.ContextMenu();
            contextMenuStorage = new WorkTracer.Windows.Forms.ContextMenu();
            contextMenuSnmpDevice = new WorkTracer.Windows.Forms.ContextMenu();
            menuItem3 = new WorkTracer.Windows.Forms.MenuItem();
            menuItem6 = new WorkTracer.Windows.Forms.MenuItem();
            menuItem7 = new WorkTracer.Windows.Forms.MenuItem();
            menuItem8 = new WorkTracer.Windows.Forms.MenuItem();
            menuItem9 = new WorkTracer.Windows.Forms.MenuItem();
            menuItem40 = new WorkTracer.Windows.Forms.MenuItem();
            menuItem12 = new WorkTracer.Windows.Forms.MenuItem();
            menuItem27 = new WorkTracer.Windows.Forms.MenuItem();
            menuItem28 = new WorkTracer.Windows.Forms.MenuItem();
            menuItem13 = new WorkTracer.Windows.Forms.MenuItem();
            menuItem14 = new WorkTracer.Windows.Forms.MenuItem();
            menuItem16 = new WorkTracer.Windows.Forms.MenuItem();
            menuItem20 = new WorkTracer.Windows.Forms.MenuItem();
            menuItem21 = new WorkTracer.Windows.Forms.MenuItem();
            menuItem10 = new WorkTracer.Windows.Forms.MenuItem();
            menuItem11 = new WorkTracer.Windows.Forms.MenuItem();
            menuItemResolveName = new WorkTracer.Windows.Forms.MenuItem();
            menuItemCamStart = new WorkTracer.Windows.Forms.MenuItem();
            menuItemCamStop = new WorkTracer.Windows.Forms.MenuItem();
            menuItem15 = new WorkTracer.Windows.Forms.MenuItem();
            menuItem19 = new WorkTracer.Windows.Forms.MenuItem();
            menuItem18 = new WorkTracer.Windows.Forms.MenuItem();
            menuItem17 = new WorkTracer.Windows.Forms.MenuItem();
            menuItem1 = new WorkTracer.Windows.Forms.MenuItem();
            menuItem2 = new WorkTracer.Windows.Forms.MenuItem();
            menuItemMSWord = new WorkTracer.Windows.Forms.MenuItem();
            menuItemMSExcel = new WorkTracer.Windows.Forms.MenuItem();
            menuItem37 = new WorkTracer.Windows.Forms.MenuItem();
            menuItem5 = new WorkTracer.Windows.Forms.MenuItem();
            menuItemStorageProperties = new WorkTracer.Windows.Forms.MenuItem();
            menuItem36 = new WorkTracer.Windows.Forms.MenuItem();
            menuItem22 = new WorkTracer.Windows.Forms.MenuItem();
            menuItem23 = new WorkTracer.Windows.Forms.MenuItem();
            menuItem47 = new WorkTracer.Windows.Forms.MenuItem();
            menuItem24 = new WorkTracer.Windows.Forms.MenuItem();
            menuItem26 = new WorkTracer.Windows.Forms.MenuItem();
            menuItem46 = new WorkTracer.Windows.Forms.MenuItem();
            contextMenuStripEmployeeDir = new ContextMenuStrip();
            toolStripMenuItem1 = new ToolStripMenuItem();
            toolStripMenuItem2 = new ToolStripMenuItem();
            toolStripMenuItem30 = new ToolStripMenuItem();
            toolStripMenuItem29 = new ToolStripMenuItem();
            toolStripMenuItem31 = new ToolStripMenuItem();
            toolStripMenuItem5 = new ToolStripMenuItem();
            toolStripMenuItem4 = new ToolStripMenuItem();
            toolStripMenuItem12 = new ToolStripMenuItem();
            toolStripMenuItem13 = new ToolStripMenuItem();
            toolStripMenuItem17 = new ToolStripMenuItem();
            toolStripMenuItem18 = new ToolStripMenuItem();
            toolStripMenuItem6 = new ToolStripMenuItem();
            категорииToolStripMenuItem = new ToolStripMenuItem();
            показатьПоНастроенномуФильтруToolStripMenuItem = new ToolStripMenuItem();
            всеToolStripMenuItem = new ToolStripMenuItem();
            несконфигурированныеToolStripMenuItem = new ToolStripMenuItem();
            необслуживаемыеrToolStripMenuItem = new ToolStripMenuItem();
            обслуживаемыеToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            toolStripSeparator17 = new ToolStripSeparator();
            toolStripSeparator16 = new ToolStripSeparator();
            toolStripSeparator18 = new ToolStripSeparator();
            toolStripSeparator2 = new ToolStripSeparator();
            toolStripSeparator3 = new ToolStripSeparator();

            contextMenu2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { menuItem3, menuItem6, menuItem7, menuItem8, menuItem9, menuItem40, menuItem12, menuItem27, menuItem28, menuItem13, menuItem14, menuItem16, menuItem20, menuItem21 });
            contextMenuWorkstationInGroup.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { menuItem10, menuItem11, menuItemResolveName, menuItemCamStart, menuItemCamStop, menuItem15, menuItem19, menuItem18, menuItem17, menuItem1, menuItem2 });
            contextMenuStorage.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { menuItemMSWord, menuItemMSExcel, menuItem37, menuItem5, menuItemStorageProperties, menuItem36 });
            contextMenuSnmpDevice.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { menuItem22, menuItem23, menuItem47, menuItem24, menuItem26, menuItem46 });
            contextMenuStripEmployeeDir.Items.AddRange(new ToolStripItem[] { toolStripMenuItem1, toolStripMenuItem2, toolStripSeparator1, toolStripMenuItem30, toolStripMenuItem29, toolStripSeparator16, toolStripSeparator17, toolStripMenuItem31, toolStripMenuItem5, toolStripMenuItem4, toolStripSeparator18 });

            // Tree and list menus (treeView_MouseUp and the lists' right click show each item per node type):
            // add, view, delete, rename, add a found workstation or person to a group
            menuItem3.Text  = AssemblyResources.GetTitle("MENU.WORKSTATION_ADD");  menuItem3.Click  += new EventHandler(menuItem_AddWorkstation_Click);
            menuItem6.Text  = AssemblyResources.GetTitle("MENU.GROUP_ADD");        menuItem6.Click  += new EventHandler(插入);
            menuItem13.Text = AssemblyResources.GetTitle("MENU.VIEW_ALL");         menuItem13.Click += new EventHandler(chk_View);
            menuItem14.Text = AssemblyResources.GetTitle("MENU.DELETE");           menuItem14.Click += new EventHandler(删除);
            menuItem16.Text = AssemblyResources.GetTitle("MENU.RENAME");           menuItem16.Click += new EventHandler(选设重命名);
            menuItem21.Text = AssemblyResources.GetTitle("MENU.ADD_TO_GROUP");     menuItem21.Click += new EventHandler(paste);
            menuItem10.Text = AssemblyResources.GetTitle("MENU.EMPLOYEE_ADD");     menuItem10.Click += new EventHandler(menuItem_AddEmployee_Click);
            menuItem11.Text = AssemblyResources.GetTitle("MENU.GROUP_ADD");        menuItem11.Click += new EventHandler(新建);
            menuItem17.Text = AssemblyResources.GetTitle("MENU.RENAME");           menuItem17.Click += new EventHandler(menuItem_EditGroup_Click);
            menuItem18.Text = AssemblyResources.GetTitle("MENU.DELETE");           menuItem18.Click += new EventHandler(删除人员);
            menuItem2.Text  = AssemblyResources.GetTitle("MENU.ADD_TO_GROUP");     menuItem2.Click  += new EventHandler(menuItem_AddNoaddToGroup_Click);
            toolStripMenuItem1.Text = AssemblyResources.GetTitle("MENU.GROUP_ADD"); toolStripMenuItem1.Click += new EventHandler(menuItem_AddWorkstationGroup_Click);
            toolStripMenuItem5.Text = AssemblyResources.GetTitle("MENU.DELETE");    toolStripMenuItem5.Click += new EventHandler(menuItem_Delete_Click);
            toolStripMenuItem4.Text = AssemblyResources.GetTitle("MENU.RENAME");    toolStripMenuItem4.Click += new EventHandler(menuItem_Rename_Click);
            // SNMP devices: add a device to the group in hand; read again the devices the menu was filled with
            toolStripMenuItem2.Text  = AssemblyResources.GetTitle("MENU.SNMPDEVICE_ADD"); toolStripMenuItem2.Click  += new EventHandler(menuItem_AddSnmpDevice_Click);
            toolStripMenuItem30.Text = AssemblyResources.GetTitle("MENU.REFRESH");        toolStripMenuItem30.Click += delegate { (threadSnmpDevices = new System.Threading.Thread(RefreshSnmpDevicesThread)).Start(); };
            // devices found on the network: the IP scan with its SNMP query on
            toolStripMenuItem29.Text = AssemblyResources.GetTitle("MENU.SNMP_DEVICE_SCAN"); toolStripMenuItem29.Click += delegate { ShowWorkstationNetDlg(); };
            menuItem40.Text = AssemblyResources.GetTitle("MENU.FIND");

            // Report and find template menus: on the root add and import, on a template in the list add, delete, rename
            // and export, on a template in the tree all; items as MainForm.cs declares them, handlers in their order
            menuItemMSWord.Text = AssemblyResources.GetTitle("MENU.REPORT_ADD");
            menuItemMSWord.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                new WorkTracer.Windows.Forms.MenuItem(LanguageExChange.GetSysString("SP_GroupPolicy"), null, menuItem_AddGroupPolicy_Click),
                new WorkTracer.Windows.Forms.MenuItem(LanguageExChange.GetSysString("SP_UserRights"), null, menuItem_AddUserRightsPolicy_Click),
                new WorkTracer.Windows.Forms.MenuItem(LanguageExChange.GetSysString("SP_ServerRights"), null, menuItem_AddSrvRightsPolicy_Click),
                new WorkTracer.Windows.Forms.MenuItem(LanguageExChange.GetSysString("SP_DevRights"), null, menuItem_AddDevRightsPolicy_Click) });
            menuItemMSExcel.Text = AssemblyResources.GetTitle("MENU.EDIT");            menuItemMSExcel.Click += new EventHandler(menuItem_EditReport_Click);
            menuItem5.Text  = AssemblyResources.GetTitle("MENU.DELETE");               menuItem5.Click  += new EventHandler(menuItem_SelectAll_Click);
            menuItemStorageProperties.Text = AssemblyResources.GetTitle("MENU.RENAME"); menuItemStorageProperties.Click += new EventHandler(menuItem_Properties2_Click);
            menuItem36.Text = AssemblyResources.GetTitle("MENU.EXPORT");               menuItem36.Click += new EventHandler(TVReports_Click);
            menuItem37.Text = AssemblyResources.GetTitle("MENU.IMPORT");               menuItem37.Click += new EventHandler(TVReportsImport_Click);
            menuItem22.Text = AssemblyResources.GetTitle("MENU.FIND_ADD");             menuItem22.Click += new EventHandler(TVFindAdd_Click);
            menuItem23.Text = AssemblyResources.GetTitle("MENU.EDIT");                 menuItem23.Click += new EventHandler(menuItem_EditFind_Click);
            menuItem24.Text = AssemblyResources.GetTitle("MENU.DELETE");               menuItem24.Click += new EventHandler(TVFindDelete_Click);
            menuItem26.Text = AssemblyResources.GetTitle("MENU.RENAME");               menuItem26.Click += new EventHandler(TVFindRename_Click);
            menuItem46.Text = AssemblyResources.GetTitle("MENU.EXPORT");               menuItem46.Click += new EventHandler(TVFindExport_Click);
            menuItem47.Text = AssemblyResources.GetTitle("MENU.IMPORT");               menuItem47.Click += new EventHandler(TVFindImport_Click);
            // the employees' view-all check (as menuItem13 for the workstations); an AD container's new computer account
            menuItem19.Click += delegate { menuItem19.Checked = !menuItem19.Checked; RefreshEmployeeListView(); };
            menuItem7.Click  += new EventHandler(copy);

            // Menus that the designer fills
            menuTools.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { menuItemFile_ExpandAll, menuItemFile_RefreshTreeNodes,
                menuItemFile_Expand, menuItemFile_Collapse, menuItemTools_ADAction, menuItemFile_Preferences, menuItemFile_IconBrowser,
                menuItemFile_AssemblyBrowser });
            astpCommonMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { menuItemTools_AdConnectToDomain,
                menuItemTools_AdConnectToOrganizationalUnit, menuItemUserAction, menuItemTools_AdConnectClear,
                menuItemTools_AdConnectAgentClear, menuItemTools_SendReport, menuItemTools_SendNetMessage });
            // the AD imports: the users as employees; the computers, whose insert is named after the AD organizations
            menuItemTools_AdConnectToDomain.Text = AssemblyResources.GetTitle("MENU.AD_IMPORT_USERS");             menuItemTools_AdConnectToDomain.Click += delegate { _Import(null); };
            menuItemTools_AdConnectToOrganizationalUnit.Text = AssemblyResources.GetTitle("MENU.AD_IMPORT_COMPUTERS"); menuItemTools_AdConnectToOrganizationalUnit.Click += delegate { TVSearchADWorkstations(null); };
            menuSnmpDevice.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { menuSnmpDeviceFile, menuItemSnmpDeviceOpenIni,
                menuItemSnmpDeviceSaveIni, menuItemSnmpDeviceSaveIniAs, menuItemSnmpDeviceIniToXml });
            menuView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { menuItemView_Marks, menuItemView_Markers, menuItemView_Log,
                menuItemView_Group, menuItemView_NTGroup, menuItem_ShowHideGroupPanel });
            menuItem_ShowHideGroupPanel.Checked = true;
            menuItem_ShowHideGroupPanel.Click  += new EventHandler(menuItem_ShowHideGroupPanel_Click);
            menuItemFile_RefreshTreeNodes.Click += new EventHandler(menuItem_MF_Refresh_Click);
            menuItemFile_Preferences.Click      += new EventHandler(menuItem_ShowConfigure_Click);
            // jump to station: an item per node at the top of the workstations tree, made as the Actions menu opens
            menuTools.MenuItems.Add(menuItem29 = new WorkTracer.Windows.Forms.MenuItem());
            menuTools.Popup += delegate
            {
                menuItem29.MenuItems.Clear();
                foreach (TreeNode node in treeNodeExWorkstations.Nodes)
                    menuItem29.MenuItems.Add(new WorkTracer.Windows.Forms.MenuItem(node.Text, null, new EventHandler(menuItem_JumpToStation_Click)));
            };

            // Menu bar: tree filter categories and the view options
            категорииToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { показатьПоНастроенномуФильтруToolStripMenuItem, toolStripSeparator2, всеToolStripMenuItem,
                toolStripSeparator3, несконфигурированныеToolStripMenuItem, необслуживаемыеrToolStripMenuItem, обслуживаемыеToolStripMenuItem });
            toolStripMenuItem6.DropDownItems.AddRange(new ToolStripItem[] { toolStripMenuItem13, toolStripMenuItem17, toolStripMenuItem18,
                toolStripMenuItem12 });
            toolStripMenuItem6.DropDownOpening += new EventHandler(视菜单子_预览_Click);
            toolStripMenuItem13.Checked         = true;
            toolStripMenuItem13.Click          += new EventHandler(menuItem_ShowTree_Click);
            toolStripMenuItem17.Click          += new EventHandler(选设预览工作站);
            toolStripMenuItem18.Click          += new EventHandler(选设预览人员);
            toolStripMenuItem12.Click          += new EventHandler(选设监视员包含网页);
            // The view menu's further items: the handlers that cast their sender to a menu bar item or have no other
            // caller, on the items MainForm declares, taken in its order (README, "Database": the menu table)
            toolStripMenuItem6.DropDownItems.AddRange(new ToolStripItem[] {
                toolStripSeparator4 = new ToolStripSeparator(),
                toolStripMenuItem7  = new ToolStripMenuItem("", null, new EventHandler(menuItem_Back_Click)),
                toolStripMenuItem8  = new ToolStripMenuItem("", null, new EventHandler(menuItem_Forward_Click)),
                toolStripMenuItem9  = new ToolStripMenuItem("", null, new EventHandler(menuItem_Refresh_Click)),
                toolStripSeparator5 = new ToolStripSeparator(),
                toolStripMenuItem10 = new ToolStripMenuItem("", null, new EventHandler(menuItem_GP_Refresh_Click)),
                toolStripSeparator6 = new ToolStripSeparator(),
                toolStripMenuItem11 = new ToolStripMenuItem("", null, new EventHandler(选设监视员时间限制)),
                toolStripSeparator8 = new ToolStripSeparator(),
                toolStripMenuItem14 = new ToolStripMenuItem("", null, new EventHandler(menuExportPC_Click)),
                toolStripMenuItem15 = new ToolStripMenuItem("", null, new EventHandler(menuImportPC_Click)),
                toolStripMenuItem16 = new ToolStripMenuItem("", null, new EventHandler(选设执行)),
                toolStripSeparator10 = new ToolStripSeparator(),
                toolStripMenuItem19 = new ToolStripMenuItem("", null, new EventHandler(选择工作站组)),
                toolStripMenuItem20 = new ToolStripMenuItem("", null, new EventHandler(选择人员组)),
                toolStripSeparator11 = new ToolStripSeparator(),
                toolStripMenuItem21 = new ToolStripMenuItem("", null, new EventHandler(预览工作站)),
                toolStripMenuItem22 = new ToolStripMenuItem("", null, new EventHandler(menuItem_NetworkConfigure_Click)),
                toolStripSeparator12 = new ToolStripSeparator(),
                toolStripMenuItem23 = new ToolStripMenuItem("", null, new EventHandler(选设启动使用帮助)),
                toolStripSeparator13 = new ToolStripSeparator(),
                toolStripMenuItem24 = new ToolStripMenuItem("", null, new EventHandler(选设发送错误)),
                toolStripSeparator14 = new ToolStripSeparator(),
                toolStripMenuItem25 = new ToolStripMenuItem("", null, new EventHandler(选设帮助关于)),
                toolStripSeparator15 = new ToolStripSeparator(),
                toolStripMenuItem26 = new ToolStripMenuItem("", null, new EventHandler(TreeView_NewWorkstation)),
                toolStripMenuItem27 = new ToolStripMenuItem("", null, new EventHandler(TreeView_NewEmployee)),
                toolStripMenuItem28 = new ToolStripMenuItem("", null, new EventHandler(TreeView_ForceEvChange)),
                toolStripMenuItem32 = new ToolStripMenuItem("", null, new EventHandler(选设启动时显示对话框)),
                toolStripMenuItem33 = new ToolStripMenuItem("", null, new EventHandler(menuItem_Exit_Click)) });
            menuStrip1.Items.AddRange(new ToolStripItem[] { категорииToolStripMenuItem, toolStripMenuItem6 });
            toolStrip.Items.AddRange(new ToolStripItem[] { toolBarButton_Language, toolBarButton_ADApplication });

            // Toolbar: back, forward, the tree roots, the menus, refresh, about
            toolBarButton2.Style = toolBarButton3.Style = toolBarButton6.Style = toolBarButton8.Style
                = toolBarButton9.Style = toolBarButton_Reports.Style = toolBarButton_Actions.Style = toolBarButton10.Style = ToolBarButtonStyle.DropDownButton;
            toolBarButton2.DropDownMenu        = contextMenuSnmpDeviceInGroup;
            toolBarButton3.DropDownMenu        = contextMenuEmployeeInGroup;
            toolBarButton6.DropDownMenu        = contextMenu2;
            toolBarButton8.DropDownMenu        = contextMenuWorkstationInGroup;
            toolBarButton9.DropDownMenu        = menuView;
            toolBarButton_Reports.DropDownMenu = menuPlugine;
            toolBarButton_Actions.DropDownMenu = menuTools;
            toolBarButton10.DropDownMenu       = astpCommonMenu;   // the employee menu, built as the Actions menu is
            toolBarButton2.ImageIndex = 0; toolBarButton8.ImageIndex = 1; toolBarButton6.ImageIndex = 2; toolBarButton9.ImageIndex = 3;
            toolBarButton_Reports.ImageIndex = 4; toolBarButton_Actions.ImageIndex = 5; toolBarButton1.ImageIndex = 6;
            toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] { toolBarButton2, toolBarButton3, toolBarButton8, toolBarButton6,
                toolBarButton9, toolBarButton_Reports, toolBarButton_Actions, toolBarButton10, toolBarButton1, toolBarButtonWorkstations });
            toolBar1.DropDownArrows = true;
            toolBar1.ButtonClick    += new ToolBarButtonClickEventHandler(OnToolBarButtonClick);
            toolBar1.ButtonDropDown += new ToolBarButtonClickEventHandler(OnToolBarButtonDropDown);

            // Tree
            treeView.Dock              = DockStyle.Left;
            treeView.Width             = 260;
            treeView.LabelEdit         = true;
            treeView.EnableMultiSelect = true;
            treeView.EnableNodeMoving  = true;
            treeView.HideSelection     = false;
            treeView.MouseUp          += new MouseEventHandler(treeView_MouseUp);
            treeView.BeforeLabelEdit  += new NodeLabelEditEventHandler(treeView_BeforeLabelEdit);
            treeView.AfterLabelEdit   += new NodeLabelEditEventHandler(TreeView1_AfterLabelEdit);
            treeView.BeforeSelect     += new TreeViewCancelEventHandler(TreeView1_BeforeSelect);
            treeView.AfterSelect      += new TreeViewEventHandler(TreeView1_AfterSelect);
            treeView.BeforeExpand     += new TreeViewCancelEventHandler(TreeView1_BeforeExpand);
            treeView.NodesDelete      += new WorkTracer.Windows.Forms.TreeView.NodesDeleteHandler(TreeView1_DeleteNodes);
            treeView.NodeMoveBegin    += new WorkTracer.Windows.Forms.TreeView.NodeMoveBeginHandler(TreeView1_CanMoveNode);
            treeView.NodeMoveTest     += new WorkTracer.Windows.Forms.TreeView.NodeMoveTestHandler(DragDrop_Check);
            treeView.NodeMoveEnd      += new WorkTracer.Windows.Forms.TreeView.NodeMoveEndHandler(DragDrop_Drop);
            splitter1.Dock             = DockStyle.Left;
            splitter1.SplitterMoved   += new SplitterEventHandler(splitter_SplitterMoved);
            pagePlugin.Dock            = DockStyle.Fill;

            // Status line: messages, progress, status bar
            cmbBoxPageName.Dock          = DockStyle.Bottom;
            cmbBoxPageName.DropDownStyle = ComboBoxStyle.DropDownList;
            progressBar1.Dock            = DockStyle.Bottom;
            progressBar1.Height          = 8;
            progressBar1.Visible         = false;

            ClientSize = new Size(900, 600);
            Controls.AddRange(new Control[] { pagePlugin, splitter1, treeView, cmbBoxPageName, progressBar1, statusBar1, toolBar1, toolStrip, menuStrip1 });
            MainMenuStrip = menuStrip1;
            AttachDataBaseEvents(true);
        }
        #endregion

        #region Employee menu
        /// <summary>
        /// Adds an employee to the group in hand, as menuItem_AddWorkstation_Click adds a workstation: in the tree
        /// a new node under the group to name, in the list a new row to name.
        /// </summary>
        private void menuItem_AddEmployee_Click(object sender, System.EventArgs e)
        {
            TreeNodeEx treeNode = (TreeNodeEx)this.treeView.SelectedNode;
            bool inTree = this.treeView.Focused && this.splitter1.SplitPosition > 10;
            if (inTree && treeNode != null && treeNode.Type == (int)TreeNodeType.Employee)
                treeNode = (TreeNodeEx)treeNode.Parent;
            if (inTree && treeNode == null)
                return;

            Employee em = Employee.CreateInstance();
            if (this._employeeGroup != null)
                em.EmployeeGroupID = this._employeeGroup.ID;
            em.DisplayName = 凃.Translate("添加");
            em.Save();
            EditNewObject(inTree ? treeNode : null, TreeNodeType.Employee, em, em.DisplayName, this.imageNodeEmployee,
                this.listView_EmployeeGroups, RefreshEmployeeListView);
        }

        /// <summary>
        /// Shows a saved new object for naming: as a node under the parent node where the tree had the focus (parent
        /// given), else, once the tree and the list are reloaded, as its row of the list.
        /// </summary>
        private void EditNewObject(TreeNodeEx parent, TreeNodeType type, object value, string name, int image,
            WorkTracer.Windows.Forms.ListView list, Action reloadList)
        {
            if (parent != null)
            {
                TreeNodeEx newTreeNode = parent.AddToNodes(name);
                newTreeNode.Type = (int)type;
                newTreeNode.Value = value;
                newTreeNode.ImageIndex = newTreeNode.SelectedImageIndex = image;
                this.treeView.SelectedNode = newTreeNode;
                newTreeNode.EnsureVisible();
                newTreeNode.BeginEdit();
                return;
            }
            ReRefreshTree();
            list.Focus();
            reloadList();
            for (int i = 0; i < list.Items.Count; i++)
            {
                if (list.Items[i].Text == name)
                {
                    list.Selection.ColumnIndex = 0;
                    list.Selection.ItemIndex = i;
                    list.BeginItemEdit(list.Items[i], i, 0);
                }
            }
        }
        #endregion

        #region Template editors
        /// <summary>
        /// Opens the report editor on the report template of the selected node; the report page then shows what it saved.
        /// </summary>
        private void menuItem_EditReport_Click(object sender, System.EventArgs e)
        {
            TreeNodeEx node = this.treeView.SelectedNode as TreeNodeEx;
            if (node == null || node.Type != (int)TreeNodeType.Report)
                return;
            using (Dialogs.ReportEditorForm form = new Dialogs.ReportEditorForm())
            {
                if (form.SetReport(node.Text))
                    form.ShowDialog(this);
            }
            this.pageReport.ReportName = node.Text;
        }

        /// <summary>
        /// Opens the find template form on the find template of the selected node; the search page then shows what it saved.
        /// </summary>
        private void menuItem_EditFind_Click(object sender, System.EventArgs e)
        {
            TreeNodeEx node = this.treeView.SelectedNode as TreeNodeEx;
            if (node == null || node.Type != (int)TreeNodeType.Find)
                return;
            using (Dialogs.TemplateFindForm form = new Dialogs.TemplateFindForm())
            {
                if (form.LoadTemplate(node.Text))
                    form.ShowDialog(this);
            }
            this.pageFind.FindName = node.Text;
        }
        #endregion

        #region SNMP device menu
        /// <summary>
        /// Adds an SNMP device to the SNMP group in hand (the first commit's add handler did this): in the tree a new
        /// node under the group to name, in the list a new row to name. Its address is typed on the device page.
        /// </summary>
        private void menuItem_AddSnmpDevice_Click(object sender, System.EventArgs e)
        {
            TreeNodeEx treeNode = (TreeNodeEx)this.treeView.SelectedNode;
            bool inTree = this.treeView.Focused && this.splitter1.SplitPosition > 10;
            if (inTree && treeNode != null && treeNode.Type == (int)TreeNodeType.SnmpDevice)
                treeNode = (TreeNodeEx)treeNode.Parent;
            if (inTree && treeNode == null)
                return;

            SnmpDevice device = SnmpDevice.CreateInstance();
            if (this._snmpDeviceGroup != null)
            {
                device.SnmpDeviceGroupID = this._snmpDeviceGroup.ID;
                this._snmpDeviceGroup.SnmpDevices.Add(device);   // the group's list (read before this save) feeds its menu
            }
            device.DisplayName = 凃.Translate("添加");
            device.Save();
            EditNewObject(inTree ? treeNode : null, TreeNodeType.SnmpDevice, device, device.DisplayName, this.imageIndex_NetCard,
                this.listView_WorkstationGroups, ReloadListViews);
        }
        #endregion

        #region Database events
        /// <summary>
        /// Joins the window to the events by which the other parts tell it that the database is opening, opened,
        /// failed or changed, and ask it to import or show objects; with false it leaves them, as the window goes.
        /// </summary>
        private void AttachDataBaseEvents(bool attach)
        {
            WorkTracer.Data.WorkTracerDataBaseTools.DBOpening          -= ReportRecoverableFailure;
            WorkTracer.Data.WorkTracerDataBaseTools.DBOpened           -= ReportBlockingFailure;
            WorkTracer.Data.WorkTracerDataBaseTools.DBOpenError        -= ReportFailure;
            WorkTracer.Data.WorkTracerDataBaseTools.DBUpdated          -= menuItem_MF_Refresh_Click;
            WorkTracer.Data.WorkTracerDataBaseTools.WorkstationsImport -= ImportADWorkstations;
            WorkTracer.Data.WorkTracerDataBaseTools.SnmpDevicesImport  -= ImportSnmpDevices;
            WorkTracer.Data.WorkTracerDataBaseTools.ShowWorkstation    -= SelectWorkstationNode;
            WorkTracer.Data.WorkTracerDataBaseTools.ShowEmployee       -= SelectEmployeeNode;
            if (!attach)
                return;
            WorkTracer.Data.WorkTracerDataBaseTools.DBOpening          += ReportRecoverableFailure;
            WorkTracer.Data.WorkTracerDataBaseTools.DBOpened           += ReportBlockingFailure;
            WorkTracer.Data.WorkTracerDataBaseTools.DBOpenError        += ReportFailure;
            WorkTracer.Data.WorkTracerDataBaseTools.DBUpdated          += menuItem_MF_Refresh_Click;
            WorkTracer.Data.WorkTracerDataBaseTools.WorkstationsImport += ImportADWorkstations;
            WorkTracer.Data.WorkTracerDataBaseTools.SnmpDevicesImport  += ImportSnmpDevices;
            WorkTracer.Data.WorkTracerDataBaseTools.ShowWorkstation    += SelectWorkstationNode;
            WorkTracer.Data.WorkTracerDataBaseTools.ShowEmployee       += SelectEmployeeNode;
        }
        #endregion

        #region Jobs handed to other threads
        /// <summary>
        /// Checks in the background whether a host answers and shows it on its node
        /// </summary>
        private class HostCheckJob
        {
            public string     host_name;
            public TreeNodeEx node;
            public MainForm   Owner;

            public void Run(object state)
            {
                Owner.SetTXOnlineStateImages(host_name, node);
            }
        }

        /// <summary>
        /// Shows the online state of a node on the window's thread
        /// </summary>
        private class NodeStatusJob
        {
            public TreeNodeEx node;
            public bool       is_online;
            public MainForm   Owner;

            public void Run()
            {
                Owner.SetTXOnlineStateImages(node, is_online);
            }
        }

        /// <summary>
        /// Sets the progress bar on the window's thread
        /// </summary>
        private class ProgressReporter
        {
            public float    progress;
            public MainForm Owner;

            public void 捇()
            {
                Owner._AddProgressA(progress);
            }
        }

        /// <summary>
        /// Shows a status message on the window's thread
        /// </summary>
        private class MessageBoxInvoker
        {
            public string   message;
            public string   caption;
            public MainForm Owner;

            public void Show()
            {
                Owner.ShowMessage(message, caption);
            }
        }

        /// <summary>
        /// Loads the computers of a domain node in the background
        /// </summary>
        private class DomainLoadState
        {
            public TreeNodeEx domainNode;
            public MainForm   Owner;
            public string     name;

            public void Load(object state)
            {
                Owner.ConnectToDomain(domainNode);
            }
        }
        #endregion

        #region Helpers the code calls
        /// <summary>
        /// Path of a tree node without its first element (the root node):
        /// "root\domain\OU" gives "domain\OU"
        /// </summary>
        private string TranslateWorkTracerTreeToLdapTree(string path)
        {
            if (path == null)
                return null;
            int index = path.IndexOf(treeView.PathSeparator);
            return index < 0 ? path : path.Substring(index + treeView.PathSeparator.Length);
        }

        private string StripQuotes(string text)
        {
            return text == null ? null : text.Replace("\"", "");
        }

        private void ReloadListViews()
        {
            RefreshWorkstationListView();
            RefreshEmployeeListView();
        }

        private void ShowHideGroupMenuPanel()
        {
            if (menuItem_ShowHideGroupPanel.Checked)
            {
                splitter1.SplitPosition = 戗;
                return;
            }
            戗 = splitter1.SplitPosition;
            splitter1.SplitPosition = 0;
        }

        private void ExecuteSelected()
        {
            WorkTracer.Windows.Forms.ListView list = listView_EmployeeGroups.Visible ? listView_EmployeeGroups : listView_WorkstationGroups;
            if (list.Selection.Item == null)
                return;
            int index = list.Selection.ItemIndex;
            if (list == listView_EmployeeGroups)
                listView_EmployeeGroups_MouseDoubleClick(list.Items[index], index, list.Selection.ColumnIndex, Rectangle.Empty);
            else
                listView_WorkstationGroups_MouseDoubleClick(list.Items[index], index, list.Selection.ColumnIndex, Rectangle.Empty);
        }

        /// <summary>
        /// Open the chosen help template
        /// </summary>
        private void 设附帮助(string name)
        {
            if (name != null && System.IO.File.Exists(name))
                System.Diagnostics.Process.Start(name);
        }

        private void DeleteDataHistoryFromDatabases()
        {
            foreach (Type type in new Type[] { typeof(WorkstationValue), typeof(SnmpDeviceValue), typeof(EmployeeValue) })
            {
                BaseObjectList list = new Query(type).Run();
                for (int i = 0; list != null && i < list.Count; i++)
                    ((BaseObject)list[i]).Delete();
            }
        }

        private void RefreshActiveDirectories(ArrayList domains)
        {
            WaitCallWorkstationIPs = (string[])domains.ToArray(typeof(string));
            BeginInvoke(new RefreshActiveDirectoryesHandle(RefreshActiveDirectoryes));
        }
        #endregion

        #region Workers
        private void UpdateSnmpDevicesWorker(object ws_list)
        {
            UpdateSnmpDevices((ArrayList)ws_list);
            AsyncCallsCache.Remove(GetType().ToString(), StringDecoder.Decode(""));
        }

        private void UpdateFinished()
        {
            AsyncCallsCache.Remove(GetType().ToString(), StringDecoder.Decode(""));
            ReRefreshTree();
        }

        private void RefreshDomainTreeThread(object state)
        {
            RefreshDomainTreeList();
        }
        #endregion

        #region Handlers
        /// <summary>
        /// A plugin of the plugins menu: select its page in the tree
        /// </summary>
        private void OnNodeMenuClick(object sender, EventArgs e)
        {
            string text = ((System.Windows.Forms.MenuItem)sender).Text;
            foreach (TreeNode node in treeNodeEx7.Nodes)
            {
                if (node.Text == text)
                {
                    treeView.SelectedNode = node;
                    return;
                }
            }
        }

        private void OnGetLogMessages(int code, string name, string type, string message, string extra)
        {
            ShowMessageInvoke(message, name);
        }

        /// <summary>
        /// A language of the language menu: kept for the next start
        /// </summary>
        private void MenuCultureEvents_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            foreach (ToolStripItem other in toolBarButton_Language.DropDownItems)
            {
                if (other is ToolStripMenuItem)
                    ((ToolStripMenuItem)other).Checked = other == item;
            }
            _SaveLanguage(item.Tag as string);
        }
        #endregion

        /// <summary>
        /// Query for the ActiveDirectory domains in the background
        /// </summary>
        public delegate void RefreshExpandDomainTreeDelegate();

        /// <summary>
        /// Load one domain into the tree in the background
        /// </summary>
        public delegate bool RefreshActiveDirectoryesDelegate(TreeNodeEx domainNode);
    }

    /// <summary>
    /// Text ids of the status and error messages; each is translated under its own name
    /// </summary>
    internal enum LangTextID
    {
        ERROR_COMMON_, ERROR_Domain_NotLogin_, Filter_Date, Filter_File, Filter_HW, INFORMATION_, INFO_TrayDev_Name,
        STATUS_DataExport, STATUS_EnterName, STATUS_Event, STATUS_Refreshing, STATUS_WorkstatoinUpdateInformation
    }

    /// <summary>
    /// Text keys of the tree roots and the delete questions; each is translated under its own name
    /// </summary>
    internal static class Strings
    {
        public const string RegTypeComputer                = "RegTypeComputer";
        public const string RegTypeName                    = "RegTypeName";
        public const string SnmpDevices                    = "SnmpDevices";
        public const string W_Caption_Delete               = "W_Caption_Delete";
        public const string W_Message_ReallyDeleteItem     = "W_Message_ReallyDeleteItem";
        public const string W_Message_ReallyDeleteItemTail = "W_Message_ReallyDeleteItemTail";
        public const string W_Message_ReallyDeleteItems    = "W_Message_ReallyDeleteItems";
    }

    /// <summary>
    /// Application keys that the main window saves with its state and reads back at the start
    /// </summary>
    internal static class NetworkManager
    {
        internal static class ApplicationKeyCollection
        {
            internal static Hashtable hashtable = new Hashtable();
        }
    }
}

namespace CyraTia.DataBase
{
    /// <summary>
    /// Keys of the events the console logs when a workstation's power state changes; each is translated under its own name
    /// </summary>
    internal static class Const
    {
        public const string Event_PowerOn  = "Event_PowerOn";
        public const string Event_PowerOff = "Event_PowerOff";
    }
}
