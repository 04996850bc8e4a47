using System;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Windows.Forms;


using WorkTracer;
using WorkTracer.Windows.Forms;
using WorkTracer.Reporting;
using App.Scanning;
using ListView = WorkTracer.Windows.Forms.ListView;
using MenuItem = WorkTracer.Windows.Forms.MenuItem;

namespace WorkTracerConsole
{
	internal partial class MainForm : Form
    {
        private void InitializeComponent()
        {
            this.Icon = AssemblyResources.GetIcon("NetworkManager.ICO", 32);

#region prepare language menu
            components = new System.ComponentModel.Container();

            System.Globalization.CultureInfo[] cultureInfos = System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.NeutralCultures);
            if (cultureInfos != null)
            {
                string cultureCurrentName = System.Threading.Thread.CurrentThread.CurrentCulture.Name;
                if (cultureCurrentName.IndexOf("-") > 0)
                {
                    cultureCurrentName = cultureCurrentName.Substring(0, cultureCurrentName.IndexOf("-"));
                }
                EventHandler eventHandler = new EventHandler(MenuCultureEvents_Click);
                for (int x = 0; x < cultureInfos.Length; x++)
                {
                    if (System.IO.Directory.Exists(cultureInfos[x].Name) || cultureInfos[x].Name == "ru" || 
                        ( System.IO.Directory.Exists(cultureInfos[x].Name) || System.IO.Directory.Exists("en-" + cultureInfos[x].Name)) &&
                        cultureInfos[x].EnglishName != "English")
                    {
                        System.Windows.Forms.ToolStripMenuItem mi = new System.Windows.Forms.ToolStripMenuItem(AssemblyResources.GetTitle(cultureInfos[x].EnglishName));
                        toolBarButton_Language.DropDownItems.Add(mi);
                        mi.Image = AssemblyResources.GetBitmap(cultureInfos[x].Name+".GIF");
                        if (cultureCurrentName == cultureInfos[x].Name) //if culture matched
                        {
                            mi.Checked = true;
                        }
                        mi.Tag = cultureInfos[x].Name;
                        mi.Click += eventHandler;
                    }
                }
            }
#endregion

            menuItemFile_ExpandAll.Image = AssemblyResources.GetBitmap("EXPANDALL.BMP");
            menuItemFile_RefreshTreeNodes.Image = AssemblyResources.GetBitmap("REFRESHTREENODES.BMP");
            menuItemTools_ADAction.Image = AssemblyResources.GetBitmap("AGT_PROPERTIES.BMP");
            menuItemFile_Expand.Image = AssemblyResources.GetBitmap("PLUS.BMP");
            menuItemFile_Collapse.Image = AssemblyResources.GetBitmap("MINUS.BMP");
            menuItemFile_Preferences.Image = AssemblyResources.GetBitmap("PREFERENCES.BMP");
            menuItemFile_IconBrowser.Image = AssemblyResources.GetBitmap("ICONS.BMP");
            menuItemFile_AssemblyBrowser.Image = AssemblyResources.GetBitmap("INFO.BMP");

            AssemblyResources.GetTitle(menuTools);

#region Employee menu
			menuItemTools_AdConnectToDomain.Image = AssemblyResources.GetBitmap("AD_DOMAIN_ADD.BMP");
			menuItemTools_AdConnectToOrganizationalUnit.Image = AssemblyResources.GetBitmap("GROUPBY.BMP");
			menuItemUserAction.Image = AssemblyResources.GetBitmap("EMPLOYEE.BMP");
			menuItemTools_AdConnectClear.Image = AssemblyResources.GetBitmap("AD_DEL.BMP");
			menuItemTools_AdConnectAgentClear.Image = AssemblyResources.GetBitmap("AGT_DEL.BMP");
			menuItemTools_SendReport.Image = AssemblyResources.GetBitmap("EXPORT.BMP");
            menuItemTools_SendNetMessage.Image = AssemblyResources.GetBitmap("SENDMESSAGE.BMP");

            AssemblyResources.GetTitle(astpCommonMenu);
#endregion

#region Tools menu (Agent tree management)
            menuItemTools_AddGroup = new MenuItem(AssemblyResources.GetTitle("MENU.GROUP_ADD"), AssemblyResources.GetBitmap("GROUP_ADD.BMP"));
            menuTools.MenuItems.Add(menuItemTools_ADAction.Index + 1, menuItemTools_AddGroup);
#endregion

            menuTools.Theme = ControlThemes.VSNet;
            agentReportMenu = new WorkstationReportMenu();
            agentReportMenu.Parent = this;
            agentReportMenu.AmountOfComputers = AppSettings.AmountOfComputers;
            menuTools.Theme = ControlThemes.VSNet;

            menuItemTools_Agent = agentReportMenu.MenuItem;
            if (menuItemTools_Agent != null)
            {
                menuTools.MenuItems.Add(menuItemTools_ADAction.Index + 1, menuItemTools_Agent);
            }


            workstationActions = WorkTracer.Kernel.GetWorkstationActionPlugins();
            try
            {
                if (workstationActions != null)
                {
                    for (int x = 0; x < workstationActions.Length; x++)
                    {
                        workstationActions[x].Parent = this;
                        menuItemTools_ADAction.MenuItems.Add(workstationActions[x].MenuItem);
                    }
                }
            }
            catch (System.Exception exception)
            {
                WorkTracer.MessagesStream.Exception(exception);
                WorkTracer.MessagesStream.MessageError(exception.Message);
            }
            if (menuItemTools_ADAction.MenuItems.Count == 0)
            {
                menuItemTools_ADAction.Enabled = false;
            }
 
            menuTools.Theme = ControlThemes.VSNet;
            reportMenuUser = new EmployeeReportMenu();
            reportMenuUser.Parent = this;
            astpCommonMenu.Theme = ControlThemes.VSNet;

            menuItemTools_User = reportMenuUser.MenuItem;
            if (menuItemTools_User != null)
            {
                astpCommonMenu.MenuItems.Add(menuItemUserAction.Index + 1, menuItemTools_User);
            }

            userActions = WorkTracer.Kernel.GetEmployeeActionPlugins();
            try
            {
                if (userActions != null)
                {
                    for (int x = 0; x < userActions.Length; x++)
                    {
                        userActions[x].Parent = this;
                        menuItemUserAction.MenuItems.Add(userActions[x].MenuItem);
                    }
                }
            }
            catch
            {
            }
            if (menuItemUserAction.MenuItems.Count == 0)
            {
                menuItemUserAction.Enabled = false;
            }
            
            astpCommonMenu.Theme = ControlThemes.VSNet;

			astpCommonAppActions = WorkTracer.Kernel.GetSnmpDeviceActionPlugins();
            try
            {
                if (astpCommonAppActions != null)
                {
                    for (int x = 0; x < astpCommonAppActions.Length; x++)
                    {
                        astpCommonAppActions[x].Parent = this;
                        toolBarButton_ADApplication.DropDownItems.Add(astpCommonAppActions[x].MenuItem);
                    }
                }
            }
            catch (System.Exception exception)
            {
                WorkTracer.MessagesStream.Exception(exception);
                WorkTracer.MessagesStream.MessageError(exception.Message);
            }
            if (toolBarButton_ADApplication.DropDownItems.Count == 0)
            {
                toolBarButton_ADApplication.Enabled = false;
            }

            AssemblyResources.GetTitle(toolStrip);
            toolBar.RightImage = AssemblyResources.GetBitmap("Check32.bmp");

#region SNMP
            AssemblyResources.GetTitle(menuSnmpDevice);

            menuSnmpDeviceFile.Image = AssemblyResources.GetBitmap("NEW.BMP");
            menuItemSnmpDeviceOpenIni.Image = AssemblyResources.GetBitmap("OPEN.BMP");
            menuItemSnmpDeviceSaveIni.Image = AssemblyResources.GetBitmap("SAVE.BMP");
            menuItemSnmpDeviceSaveIniAs.Image = AssemblyResources.GetBitmap("SAVEAS.BMP");
            menuItemSnmpDeviceIniToXml.Image = AssemblyResources.GetBitmap("SAVE.BMP");
#endregion

#region View menu
            AssemblyResources.GetTitle(menuView);

            menuItemView_Marks.Image   = AssemblyResources.GetBitmap("MARKS.BMP");
            menuItemView_Markers.Image = AssemblyResources.GetBitmap("MARKERS.BMP");
            menuItemView_Log.Image     = AssemblyResources.GetBitmap("LOG.BMP");
			menuItemView_Group.Image   = AssemblyResources.GetBitmap("GROUPBY.BMP");
			menuItemView_NTGroup.Image = AssemblyResources.GetBitmap("NTGROUPBY.BMP");
#endregion

#region Page Tree images prepare
            imageList_treeview = new ImageList();
            imageList_treeview.ImageSize = new Size(20, 20);
            treeView_pages.ImageList = imageList_treeview;

            imageNodeRoot                  = treeView_pages.Images.Add(AssemblyResources.GetBitmap("RESOURCES.BMP"));
            imageNodeDomain                = treeView_pages.Images.Add(AssemblyResources.GetBitmap("DOMAIN16.BMP"));
            imageNodeGroup                 = treeView_pages.Images.Add(AssemblyResources.GetBitmap("GROUP16.BMP"));
            imageNodeAddress               = treeView_pages.Images.Add(AssemblyResources.GetBitmap("MAIL.BMP"));
            imageNodeAgent                 = treeView_pages.Images.Add(AssemblyResources.GetBitmap("AGENT16.BMP"));
            imageNodeDevice                = treeView_pages.Images
                .Add(AssemblyResources.GetBitmap("SNMP_DEVICE_16.BMP"));
            imageNodeReport                = treeView_pages.Images.Add(AssemblyResources.GetBitmap("REPORT2.BMP"));
            imageNodeConfigure             = treeView_pages.Images.Add(AssemblyResources.GetBitmap("PREFERENCES.BMP"));
            imageNodeAbout                 = treeView_pages.Images.Add(AssemblyResources.GetBitmap("INFO.BMP"));
            imageNodeTask                  = treeView_pages.Images.Add(AssemblyResources.GetBitmap("TASK16.BMP"));
            imageNodePluginPage            = treeView_pages.Images.Add(AssemblyResources.GetBitmap("PLUGINPAGE.BMP"));
            imageNodeComputer              = treeView_pages.Images.Add(AssemblyResources.GetBitmap("COMPUTER16.BMP"));
            imageNodeComputerOffline       = treeView_pages.Images.Add(AssemblyResources.GetBitmap("COMPUTER16_OFF.BMP"));
            imageNodeServer                = treeView_pages.Images.Add(AssemblyResources.GetBitmap("SERVER16.BMP"));
            imageNodePrinter               = treeView_pages.Images.Add(AssemblyResources.GetBitmap("PRINTER16.BMP"));
            imageNodeRouter                = treeView_pages.Images.Add(AssemblyResources.GetBitmap("ROUTER16.BMP"));
            imageNodeSwitch                = treeView_pages.Images.Add(AssemblyResources.GetBitmap("SWITCH16.BMP"));
            imageNodeUser                  = treeView_pages.Images.Add(AssemblyResources.GetBitmap("USER16.BMP"));
            imageNodeUserDisabled          = treeView_pages.Images.Add(AssemblyResources.GetBitmap("USER16_OFF.BMP"));
            imageNodeOrganizationalUnit    = treeView_pages.Images.Add(AssemblyResources.GetBitmap("OU16.BMP"));
            imageNodeContainer             = treeView_pages.Images.Add(AssemblyResources.GetBitmap("CONTAINER16.BMP"));
            imageNodeActiveDirectory       = treeView_pages.Images.Add(AssemblyResources.GetBitmap("ACTIVEDIRECTORY.BMP"));
            imageNodeSubnet                = treeView_pages.Images.Add(AssemblyResources.GetBitmap("SUBNET16.BMP"));
            imageNodeIpRange               = treeView_pages.Images.Add(AssemblyResources.GetBitmap("IPRANGE16.BMP"));
            imageNodeAccessPoint           = treeView_pages.Images.Add(AssemblyResources.GetBitmap("wifi-small.bmp"));
            imageNodeAccessPointUnAccessed = treeView_pages.Images.Add(AssemblyResources.GetBitmap("wifi-gray.bmp"));
            imageNodeWorkstation           = treeView_pages.Images.Add(AssemblyResources.GetBitmap("workstation.bmp"));
            imageNodeInfo                  = treeView_pages.Images.Add(AssemblyResources.GetBitmap("info_small.bmp"));
            imageNodeLogger                = treeView_pages.Images.Add(AssemblyResources.GetBitmap("LOGGER.BMP"));
            imageNodeSearch                = treeView_pages.Images.Add(AssemblyResources.GetBitmap("SEARCH16.BMP"));
            imageNodeEmployee              = treeView_pages.Images.Add(AssemblyResources.GetBitmap("employee.bmp"));
            imageEditPage                  = treeView_pages.Images.Add(AssemblyResources.GetBitmap("components.bmp"));
            imageNodeWarning               = treeView_pages.Images.Add(AssemblyResources.GetBitmap("WARNING16.BMP"));
            imageNodeError                 = treeView_pages.Images.Add(AssemblyResources.GetBitmap("ERROR16.BMP"));
            imageNodeOk                    = treeView_pages.Images.Add(AssemblyResources.GetBitmap("OK16.BMP"));
            imageNodeUnknown               = treeView_pages.Images.Add(AssemblyResources.GetBitmap("UNKNOWN16.BMP"));
            imageNodeFolder                = treeView_pages.Images.Add(AssemblyResources.GetBitmap("FOLDER16.BMP"));
            imageNodeFolderOpen            = treeView_pages.Images.Add(AssemblyResources.GetBitmap("FOLDEROPEN16.BMP"));

            treeView_pages.ItemHeight = 18;
            treeView_pages.Nodes.Clear();

            nodeAgent = new TreeNodeEx(Title("WORKSTATIONS"), 2);
            {
                nodeAgent.AddToNodes(Title("DOMAIN2"));
                nodeAgent.Nodes[0].ImageIndex = imageNodeWorkstation;
                nodeAgent.Nodes[0].SelectedImageIndex = imageNodeWorkstation;
            }

            nodeAddress = new TreeNodeEx(Title("EMPLOYEES"), 16);
            {
                nodeAddress.AddToNodes(Title("DOMAIN2"));
                nodeAddress.Nodes[0].ImageIndex = imageNodeWorkstation;
                nodeAddress.Nodes[0].SelectedImageIndex = imageNodeWorkstation;
            }
			
            nodeADSnmp = new TreeNodeEx(Title("SNMP_DEVICES"), 3);
            {
                nodeADSnmp.AddToNodes(Title("DOMAIN2"));
                nodeADSnmp.Nodes[0].ImageIndex = imageNodeWorkstation;
                nodeADSnmp.Nodes[0].SelectedImageIndex = imageNodeWorkstation;
            }


            nodePlugine = new TreeNodeEx(Title("PLUGINS"), 19);
			
            nodeLogger = new TreeNodeEx(Title("LOGGER"), 21);
			
            nodeSearch = new TreeNodeEx(Title("SEARCHING"), 22);
			
            nodeAjasta = new TreeNodeEx(Title("TASKS"), 24);
			
            nodeReport = new TreeNodeEx(Title("REPORTS"), 26);
			
            nodeADGroup = new TreeNodeEx(Title("ACTIVEDIRECTORY"), 8);
            {
                nodeADGroup.AddToNodes(Title("DOMAIN2"));
                nodeADGroup.Nodes[0].ImageIndex = imageNodeWorkstation;
                nodeADGroup.Nodes[0].SelectedImageIndex = imageNodeWorkstation;
            }
			
            nodeAccessPoints = new TreeNodeEx(Title("ACCESSPOINTS"), 9);
            {
                nodeAccessPoints.AddToNodes(Title("DOMAIN2"));
                nodeAccessPoints.Nodes[0].ImageIndex = imageNodeWorkstation;
                nodeAccessPoints.Nodes[0].SelectedImageIndex = imageNodeWorkstation;
            }

            nodeAgent.ImageIndex   = imageNodeAgent;
            nodeAgent.SelectedImageIndex = imageNodeAgent;
            nodeAddress.ImageIndex = imageNodeInfo;
            nodeAddress.SelectedImageIndex = imageNodeInfo;

            nodeADSnmp.ImageIndex = imageNodeDevice;
            nodeADSnmp.SelectedImageIndex = imageNodeDevice;

            nodeADGroup.ImageIndex = imageNodeActiveDirectory;
            nodeADGroup.SelectedImageIndex = imageNodeActiveDirectory;

            nodeSearch.ImageIndex          = imageNodeSearch;
            nodeSearch.SelectedImageIndex  = imageNodeSearch;
            nodeAjasta.ImageIndex          = imageEditPage;
            nodeAjasta.SelectedImageIndex  = imageEditPage;

            nodePlugine.ImageIndex         = imageNodePluginPage;
            nodePlugine.SelectedImageIndex = imageNodePluginPage;
            nodeReport.ImageIndex          = imageNodeReport;
            nodeReport.SelectedImageIndex  = imageNodeReport;
            nodeLogger.ImageIndex          = imageNodeLogger;
            nodeLogger.SelectedImageIndex  = imageNodeLogger;
            nodeAccessPoints.ImageIndex    = imageNodeAccessPointUnAccessed;
            nodeAccessPoints.SelectedImageIndex = imageNodeAccessPointUnAccessed;

			treeView_pages.Nodes.Add(nodeAgent);
			treeView_pages.Nodes.Add(nodeADSnmp);
            treeView_pages.Nodes.Add(nodeAddress);
            treeView_pages.Nodes.Add(nodeADGroup);
            treeView_pages.Nodes.Add(nodeAccessPoints);
			treeView_pages.Nodes.Add(nodePlugine);
            treeView_pages.Nodes.Add(nodeSearch);
			treeView_pages.Nodes.Add(nodeAjasta);
			treeView_pages.Nodes.Add(nodeLogger);
            treeView_pages.Nodes.Add(nodeReport);
			
#endregion

#region ToolBar 24 x 24 images prepare
			imageList_toolbar = new ImageList();
			imageList_toolbar.ImageSize = new Size(24,24);
			toolBar.ImageList = imageList_toolbar;
			toolBar.Images.Add(AssemblyResources.GetBitmap("BACK.BMP"));
			toolBar.Images.Add(AssemblyResources.GetBitmap("ADDRESS.BMP"));
			toolBar.Images.Add(AssemblyResources.GetBitmap("AGENT.BMP"));
			toolBar.Images.Add(AssemblyResources.GetBitmap("LOGGER.BMP"));
			toolBar.Images.Add(AssemblyResources.GetBitmap("REPORTS.BMP"));
			toolBar.Images.Add(AssemblyResources.GetBitmap("LIGHTNING.BMP"));
			toolBar.Images.Add(AssemblyResources.GetBitmap("REFRESH.BMP"));
#endregion

			toolBarButton_Left.Text = Title(toolBarButton_Left.Text);
			toolBarButton_Addresses.Text = Title(toolBarButton_Addresses.Text);
			toolBarButton_Agent.Text = Title(toolBarButton_Agent.Text);
            toolBarButton_Logger.Text = Title(toolBarButton_Logger.Text);
			toolBarButton_Reports.Text = Title(toolBarButton_Reports.Text);
			toolBarButton_Actions.Text = Title(toolBarButton_Actions.Text);
			toolBarButton_Refresh.Text = Title(toolBarButton_Refresh.Text);

#region ListView workstations initialization
			listView_WorkstationGroups				  = new ListView(); //page remember workstations groups
			listView_WorkstationGroups.BorderStyle    = BorderStyle.None;
			listView_WorkstationGroups.ColumnHeight   = 22;
			listView_WorkstationGroups.Text           = "WorkstationGroups";
			listView_WorkstationGroups.CommentHeight  = 22;
			listView_WorkstationGroups.Dock           = DockStyle.Fill;
			listView_WorkstationGroups.ItemHeight     = 20;
			listView_WorkstationGroups.Size           = new Size(512, 408);
			listView_WorkstationGroups.Theme          = ControlThemes.VSNet;
            listView_WorkstationGroups.EnableMultiSelect = true;
			

			listView_WorkstationGroups.Columns.Add(Title("NAME"), 220); //) Добавление заголовков
			listView_WorkstationGroups.Columns.Add(Title("COMMENT_NO"), 300); 

			listView_WorkstationGroups.Columns[0].Image = null;
			listView_WorkstationGroups.Columns[1].Image = AssemblyResources.GetBitmap("COMMENT.BMP");

            imageGroupActiveDirectory = listView_WorkstationGroups.Images.Add(AssemblyResources.GetBitmap("folderAD.BMP"));
            imageGroupNetwork         = listView_WorkstationGroups.Images.Add(AssemblyResources.GetBitmap("folderNet.BMP"));
            imageGroupAgent           = listView_WorkstationGroups.Images.Add(AssemblyResources.GetBitmap("folderAgent.BMP"));
            imageGroupDomain          = listView_WorkstationGroups.Images.Add(AssemblyResources.GetBitmap("folderDomain.BMP"));
            imageGroupScanIpPool      = listView_WorkstationGroups.Images.Add(AssemblyResources.GetBitmap("SubnetAgent.BMP"));

            listView_WorkstationGroups.ItemRightClick += new ListView.ItemRightClickHandler(OnWorkstationRightClick);
            listView_WorkstationGroups.BeforeItemEdit += new ListView.BeforeItemEditHandler(OnBeforeRenameWorkstation);
            listView_WorkstationGroups.AfterItemEdit  += new ListView.AfterItemEditHandler(OnRenamingWorkstation);
            listView_WorkstationGroups.ItemDoubleClick += new ListView.ItemDoubleClickHandler(OnDoubleClickWorkstation);
#endregion
			
#region Workstation
            pageWorkstation = new WorkstationPage();
            {
                pageWorkstation.Visible = false;
                pageWorkstation.InitByMenu(menuItemTools_ADAction);
            }
#endregion

#region SnmpDevice
            pageSnmpDevice = new WorkTracerConsole.SNMP.SnmpDevicePage();
            pageSnmpDevice.Visible = false;
            pageSnmpDevice.InitByMenu(toolBarButton_ADApplication);
#endregion

#region ListView employees initialization
			listView_EmployeeGroups = new WorkTracer.Windows.Forms.ListView(); //page remember employees groups
			listView_EmployeeGroups.BorderStyle    = BorderStyle.None;
			listView_EmployeeGroups.ColumnHeight   = 22;
			listView_EmployeeGroups.Text           = Title("EmployeeGroups");
			listView_EmployeeGroups.CommentHeight  = 22;  
			listView_EmployeeGroups.Dock           = DockStyle.Fill;
			listView_EmployeeGroups.ItemHeight     = 20;
			listView_EmployeeGroups.Size           = new Size(512, 408);
			listView_EmployeeGroups.Theme          = ControlThemes.VSNet;
			
			listView_EmployeeGroups.Columns.Add(Title("NAME"),      300); 
			listView_EmployeeGroups.Columns.Add(Title("COMMENT_NO"),370);
			
			listView_EmployeeGroups.Columns[0].Image = null;
			listView_EmployeeGroups.Columns[1].Image = AssemblyResources.GetBitmap("COMMENT.BMP");

			listView_EmployeeGroups.ItemRightClick    += new ListView.ItemRightClickHandler(OnEmployeeRightClick);
			listView_EmployeeGroups.BeforeItemEdit    += new ListView.BeforeItemEditHandler(OnBeforeRenameEmployee);
			listView_EmployeeGroups.AfterItemEdit     += new ListView.AfterItemEditHandler(OnRenamingEmployee);
			listView_EmployeeGroups.ItemDoubleClick   += new ListView.ItemDoubleClickHandler(OnDobleClickEmployee);
			
			imageGroupAD      = listView_EmployeeGroups.Images.Add(AssemblyResources.GetBitmap("folderAD.BMP"));
			imageEmployeeGroupDomain = listView_EmployeeGroups.Images.Add(AssemblyResources.GetBitmap("folderDomain.BMP"));
			imageGroupDefault = listView_EmployeeGroups.Images.Add(AssemblyResources.GetBitmap("folderAgent.BMP"));

            pageEmployee = new EmployeeEditorControl();
            pageEmployee.Visible = false;
#endregion

            pageLog = new LogPage(); pageLog.Visible = false; nodeLogger.Value = pageLog;

            pageReport = new ReportEditorPanel(); pageReport.Visible = false; 

            pageFind = new ScanResultsView(); pageFind.Visible = false;

            // Настройки по умолчанию
            pageConfigure = new MainControl();
            pageConfigure.Visible = false;

            plugins = WorkTracer.Kernel.GetTreePlugins();
            if (plugins != null)
            {
                for (int x1 = 0; x1 < plugins.Length; x1++)
                {
                    if (plugins[x1].TreeGroup == "PLUGINS")
                    {
                        TreeNodeEx node2 = nodePlugine.AddToNodes(plugins[x1].DisplayName);
                        pagePlugin.Controls.Add(plugins[x1]);
                        node2.Value = plugins[x1];
                        node2.Type = 20;
                        node2.ImageIndex = treeView_pages.Images.Add(plugins[x1].Image);
                        node2.SelectedImageIndex = node2.ImageIndex;

                        MenuItem menuItem_Node = new MenuItem(plugins[x1].DisplayName,
                            plugins[x1].Image, new EventHandler(OnNodeMenuClick));
                        menuPlugine.MenuItems.Add(menuItem_Node);
                    }
                }
                menuPlugine.Theme = ControlThemes.VSNet;
            }
            if (pageAbout != null)
            {
                pageAbout.Visible = false;
                pagePlugin.Controls.Add(pageAbout);
            }

            pageConfigure.Visible = false;
            pagePlugin.Controls.Add(pageConfigure);
            pageLog.Visible = false; pagePlugin.Controls.Add(pageLog);
            pageReport.Visible = false; pagePlugin.Controls.Add(pageReport);
            pageFind.Visible = false; pagePlugin.Controls.Add(pageFind);

            listView_WorkstationGroups.Visible = false;	pagePlugin.Controls.Add(listView_WorkstationGroups);
			pageWorkstation.Visible = false;            pagePlugin.Controls.Add(pageWorkstation);
            pageSnmpDevice.Visible = false;             pagePlugin.Controls.Add(pageSnmpDevice);
			listView_EmployeeGroups.Visible = false;	pagePlugin.Controls.Add(listView_EmployeeGroups);
			pageEmployee.Visible = false;               pagePlugin.Controls.Add(pageEmployee);

			fillWorkstations();
			fillEmployees();
			
            AssemblyResources.GetTitle(statusBar);
			
			WorkTracer.MessagesStream.LogMessageProvider += new MessagesStream.LogMessageProviderHandle(OnGetLogMessages);            
		}
	}
}
