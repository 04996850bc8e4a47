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
            menuItemTools_AddGroup = new MenuItem(AssemblyResources.GetTitle("MENU.GROUP_ADD"), AssemblyResources.GetBitmap("GROUP_ADD.BMP"), new EventHandler(插入));
            menuTools.MenuItems.Add(menuItemTools_ADAction.Index + 1, menuItemTools_AddGroup);
#endregion

            menuTools.Theme = ControlThemes.VSNet;
            WorkstationReportMenuPlugin = new WorkstationReportMenu();
            WorkstationReportMenuPlugin.Parent = this;
            WorkstationReportMenuPlugin.AmountOfComputers = AppSettings.AmountOfComputers;
            menuTools.Theme = ControlThemes.VSNet;

            menuItemTools_Agent = WorkstationReportMenuPlugin.MenuItem;
            if (menuItemTools_Agent != null)
            {
                menuTools.MenuItems.Add(menuItemTools_ADAction.Index + 1, menuItemTools_Agent);
            }


            WorkstationMenuPlugins = WorkTracer.Kernel.GetWorkstationActionPlugins();
            try
            {
                if (WorkstationMenuPlugins != null)
                {
                    for (int x = 0; x < WorkstationMenuPlugins.Length; x++)
                    {
                        WorkstationMenuPlugins[x].Parent = this;
                        menuItemTools_ADAction.MenuItems.Add(WorkstationMenuPlugins[x].MenuItem);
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
            EmployeeReportMenuPlugin = new EmployeeReportMenu();
            EmployeeReportMenuPlugin.Parent = this;
            astpCommonMenu.Theme = ControlThemes.VSNet;

            menuItemTools_User = EmployeeReportMenuPlugin.MenuItem;
            if (menuItemTools_User != null)
            {
                astpCommonMenu.MenuItems.Add(menuItemUserAction.Index + 1, menuItemTools_User);
            }

            EmployeeMenuPlugins = WorkTracer.Kernel.GetEmployeeActionPlugins();
            try
            {
                if (EmployeeMenuPlugins != null)
                {
                    for (int x = 0; x < EmployeeMenuPlugins.Length; x++)
                    {
                        EmployeeMenuPlugins[x].Parent = this;
                        menuItemUserAction.MenuItems.Add(EmployeeMenuPlugins[x].MenuItem);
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

			SnmpDeviceMenuPlugins = WorkTracer.Kernel.GetSnmpDeviceActionPlugins();
            try
            {
                if (SnmpDeviceMenuPlugins != null)
                {
                    for (int x = 0; x < SnmpDeviceMenuPlugins.Length; x++)
                    {
                        SnmpDeviceMenuPlugins[x].Parent = this;
                        toolBarButton_ADApplication.DropDownItems.Add(SnmpDeviceMenuPlugins[x].MenuItem);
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
            toolBar1.RightImage = AssemblyResources.GetBitmap("Check32.bmp");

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
            treeView.ImageList = imageList_treeview;

            imageNodeRoot                  = treeView.Images.Add(AssemblyResources.GetBitmap("RESOURCES.BMP"));
            imageNodeDomain                = treeView.Images.Add(AssemblyResources.GetBitmap("DOMAIN16.BMP"));
            imageNodeGroup                 = treeView.Images.Add(AssemblyResources.GetBitmap("GROUP16.BMP"));
            imageNodeAddress               = treeView.Images.Add(AssemblyResources.GetBitmap("MAIL.BMP"));
            imageNodeAgent                 = treeView.Images.Add(AssemblyResources.GetBitmap("AGENT16.BMP"));
            imageNodeDevice                = treeView.Images
                .Add(AssemblyResources.GetBitmap("SNMP_DEVICE_16.BMP"));
            imageNodeReport                = treeView.Images.Add(AssemblyResources.GetBitmap("REPORT2.BMP"));
            imageNodeConfigure             = treeView.Images.Add(AssemblyResources.GetBitmap("PREFERENCES.BMP"));
            imageNodeAbout                 = treeView.Images.Add(AssemblyResources.GetBitmap("INFO.BMP"));
            imageNodeTask                  = treeView.Images.Add(AssemblyResources.GetBitmap("TASK16.BMP"));
            imageNodePluginPage            = treeView.Images.Add(AssemblyResources.GetBitmap("PLUGINPAGE.BMP"));
            imageNodeComputer              = treeView.Images.Add(AssemblyResources.GetBitmap("COMPUTER16.BMP"));
            imageNodeComputerOffline       = treeView.Images.Add(AssemblyResources.GetBitmap("COMPUTER16_OFF.BMP"));
            imageNodeServer                = treeView.Images.Add(AssemblyResources.GetBitmap("SERVER16.BMP"));
            imageNodePrinter               = treeView.Images.Add(AssemblyResources.GetBitmap("PRINTER16.BMP"));
            imageNodeRouter                = treeView.Images.Add(AssemblyResources.GetBitmap("ROUTER16.BMP"));
            imageNodeSwitch                = treeView.Images.Add(AssemblyResources.GetBitmap("SWITCH16.BMP"));
            imageNodeUser                  = treeView.Images.Add(AssemblyResources.GetBitmap("USER16.BMP"));
            imageNodeUserDisabled          = treeView.Images.Add(AssemblyResources.GetBitmap("USER16_OFF.BMP"));
            imageNodeOrganizationalUnit    = treeView.Images.Add(AssemblyResources.GetBitmap("OU16.BMP"));
            imageNodeContainer             = treeView.Images.Add(AssemblyResources.GetBitmap("CONTAINER16.BMP"));
            imageNodeActiveDirectory       = treeView.Images.Add(AssemblyResources.GetBitmap("ACTIVEDIRECTORY.BMP"));
            imageNodeSubnet                = treeView.Images.Add(AssemblyResources.GetBitmap("SUBNET16.BMP"));
            imageNodeIpRange               = treeView.Images.Add(AssemblyResources.GetBitmap("IPRANGE16.BMP"));
            imageNodeAccessPoint           = treeView.Images.Add(AssemblyResources.GetBitmap("wifi-small.bmp"));
            imageNodeAccessPointUnAccessed = treeView.Images.Add(AssemblyResources.GetBitmap("wifi-gray.bmp"));
            imageNodeWorkstation           = treeView.Images.Add(AssemblyResources.GetBitmap("workstation.bmp"));
            imageNodeInfo                  = treeView.Images.Add(AssemblyResources.GetBitmap("info_small.bmp"));
            imageNodeLogger                = treeView.Images.Add(AssemblyResources.GetBitmap("LOGGER.BMP"));
            imageNodeSearch                = treeView.Images.Add(AssemblyResources.GetBitmap("SEARCH16.BMP"));
            imageNodeEmployee              = treeView.Images.Add(AssemblyResources.GetBitmap("employee.bmp"));
            imageEditPage                  = treeView.Images.Add(AssemblyResources.GetBitmap("components.bmp"));
            imageNodeWarning               = treeView.Images.Add(AssemblyResources.GetBitmap("WARNING16.BMP"));
            imageNodeError                 = treeView.Images.Add(AssemblyResources.GetBitmap("ERROR16.BMP"));
            imageNodeOk                    = treeView.Images.Add(AssemblyResources.GetBitmap("OK16.BMP"));
            imageNodeUnknown               = treeView.Images.Add(AssemblyResources.GetBitmap("UNKNOWN16.BMP"));
            imageNodeFolder                = treeView.Images.Add(AssemblyResources.GetBitmap("FOLDER16.BMP"));
            imageNodeFolderOpen            = treeView.Images.Add(AssemblyResources.GetBitmap("FOLDEROPEN16.BMP"));
            // a workstation's node and its image while it does not answer (SetTXOnlineStateImages)
            imageIndex_Device              = imageNodeComputer;
            imageIndex_Synch               = imageNodeComputerOffline;

            treeView.ItemHeight = 18;
            treeView.Nodes.Clear();

            treeNodeExWorkstations = new TreeNodeEx(AssemblyResources.GetTitle("WORKSTATIONS"), 2);
            {
                treeNodeExWorkstations.AddToNodes(AssemblyResources.GetTitle("DOMAIN2"));
                treeNodeExWorkstations.Nodes[0].ImageIndex = imageNodeWorkstation;
                treeNodeExWorkstations.Nodes[0].SelectedImageIndex = imageNodeWorkstation;
            }

            treeNodeEx4 = new TreeNodeEx(AssemblyResources.GetTitle("EMPLOYEES"), 3);
            {
                treeNodeEx4.AddToNodes(AssemblyResources.GetTitle("DOMAIN2"));
                treeNodeEx4.Nodes[0].ImageIndex = imageNodeWorkstation;
                treeNodeEx4.Nodes[0].SelectedImageIndex = imageNodeWorkstation;
            }
			
            treeNodeEx1 = new TreeNodeEx(AssemblyResources.GetTitle("SNMP_DEVICES"), 16);
            {
                treeNodeEx1.AddToNodes(AssemblyResources.GetTitle("DOMAIN2"));
                treeNodeEx1.Nodes[0].ImageIndex = imageNodeWorkstation;
                treeNodeEx1.Nodes[0].SelectedImageIndex = imageNodeWorkstation;
            }


            treeNodeEx7 = new TreeNodeEx(AssemblyResources.GetTitle("PLUGINS"), 19);
			
            treeNodeEx11 = new TreeNodeEx(AssemblyResources.GetTitle("LOGGER"), 21);
			
            treeNodeEx9 = new TreeNodeEx(AssemblyResources.GetTitle("SEARCHING"), 24);
			
            treeNodeEx10 = new TreeNodeEx(AssemblyResources.GetTitle("TASKS"), 26);
			
            treeNodeEx8 = new TreeNodeEx(AssemblyResources.GetTitle("REPORTS"), 22);
			
            treeNodeEx5 = new TreeNodeEx(AssemblyResources.GetTitle("ACTIVEDIRECTORY"), 8);
            {
                treeNodeEx5.AddToNodes(AssemblyResources.GetTitle("DOMAIN2"));
                treeNodeEx5.Nodes[0].ImageIndex = imageNodeWorkstation;
                treeNodeEx5.Nodes[0].SelectedImageIndex = imageNodeWorkstation;
            }
			
            treeNodeEx6 = new TreeNodeEx(AssemblyResources.GetTitle("ACCESSPOINTS"), 9);
            {
                treeNodeEx6.AddToNodes(AssemblyResources.GetTitle("DOMAIN2"));
                treeNodeEx6.Nodes[0].ImageIndex = imageNodeWorkstation;
                treeNodeEx6.Nodes[0].SelectedImageIndex = imageNodeWorkstation;
            }

            treeNodeExWorkstations.ImageIndex   = imageNodeAgent;
            treeNodeExWorkstations.SelectedImageIndex = imageNodeAgent;
            treeNodeEx4.ImageIndex = imageNodeInfo;
            treeNodeEx4.SelectedImageIndex = imageNodeInfo;

            treeNodeEx1.ImageIndex = imageNodeDevice;
            treeNodeEx1.SelectedImageIndex = imageNodeDevice;

            treeNodeEx5.ImageIndex = imageNodeActiveDirectory;
            treeNodeEx5.SelectedImageIndex = imageNodeActiveDirectory;

            treeNodeEx9.ImageIndex          = imageNodeSearch;
            treeNodeEx9.SelectedImageIndex  = imageNodeSearch;
            treeNodeEx10.ImageIndex          = imageEditPage;
            treeNodeEx10.SelectedImageIndex  = imageEditPage;

            treeNodeEx7.ImageIndex         = imageNodePluginPage;
            treeNodeEx7.SelectedImageIndex = imageNodePluginPage;
            treeNodeEx8.ImageIndex          = imageNodeReport;
            treeNodeEx8.SelectedImageIndex  = imageNodeReport;
            treeNodeEx11.ImageIndex          = imageNodeLogger;
            treeNodeEx11.SelectedImageIndex  = imageNodeLogger;
            treeNodeEx6.ImageIndex    = imageNodeAccessPointUnAccessed;
            treeNodeEx6.SelectedImageIndex = imageNodeAccessPointUnAccessed;

			treeView.Nodes.Add(treeNodeExWorkstations);
			treeView.Nodes.Add(treeNodeEx1);
            treeView.Nodes.Add(treeNodeEx4);
            treeView.Nodes.Add(treeNodeEx5);
            treeView.Nodes.Add(treeNodeEx6);
			treeView.Nodes.Add(treeNodeEx7);
            treeView.Nodes.Add(treeNodeEx9);
			treeView.Nodes.Add(treeNodeEx10);
			treeView.Nodes.Add(treeNodeEx11);
            treeView.Nodes.Add(treeNodeEx8);
			
#endregion

#region ToolBar 24 x 24 images prepare
			imageList_toolbar = new ImageList();
			imageList_toolbar.ImageSize = new Size(24,24);
			toolBar1.ImageList = imageList_toolbar;
			toolBar1.Images.Add(AssemblyResources.GetBitmap("BACK.BMP"));
			toolBar1.Images.Add(AssemblyResources.GetBitmap("ADDRESS.BMP"));
			toolBar1.Images.Add(AssemblyResources.GetBitmap("AGENT.BMP"));
			toolBar1.Images.Add(AssemblyResources.GetBitmap("LOGGER.BMP"));
			toolBar1.Images.Add(AssemblyResources.GetBitmap("REPORTS.BMP"));
			toolBar1.Images.Add(AssemblyResources.GetBitmap("LIGHTNING.BMP"));
			toolBar1.Images.Add(AssemblyResources.GetBitmap("REFRESH.BMP"));
#endregion

			toolBarButton2.Text = AssemblyResources.GetTitle(toolBarButton2.Text);
			toolBarButton8.Text = AssemblyResources.GetTitle(toolBarButton8.Text);
			toolBarButton6.Text = AssemblyResources.GetTitle(toolBarButton6.Text);
            toolBarButton9.Text = AssemblyResources.GetTitle(toolBarButton9.Text);
			toolBarButton_Reports.Text = AssemblyResources.GetTitle(toolBarButton_Reports.Text);
			toolBarButton_Actions.Text = AssemblyResources.GetTitle(toolBarButton_Actions.Text);
			toolBarButton1.Text = AssemblyResources.GetTitle(toolBarButton1.Text);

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
			

			listView_WorkstationGroups.Columns.Add(AssemblyResources.GetTitle("NAME"), 220); //) Добавление заголовков
			listView_WorkstationGroups.Columns.Add(AssemblyResources.GetTitle("COMMENT_NO"), 300); 

			listView_WorkstationGroups.Columns[0].Image = null;
			listView_WorkstationGroups.Columns[1].Image = AssemblyResources.GetBitmap("COMMENT.BMP");

            imageGroupActiveDirectory = listView_WorkstationGroups.Images.Add(AssemblyResources.GetBitmap("folderAD.BMP"));
            imageGroupNetwork         = listView_WorkstationGroups.Images.Add(AssemblyResources.GetBitmap("folderNet.BMP"));
            imageGroupAgent           = listView_WorkstationGroups.Images.Add(AssemblyResources.GetBitmap("folderAgent.BMP"));
            imageGroupDomain          = listView_WorkstationGroups.Images.Add(AssemblyResources.GetBitmap("folderDomain.BMP"));
            imageGroupScanIpPool      = listView_WorkstationGroups.Images.Add(AssemblyResources.GetBitmap("SubnetAgent.BMP"));

            listView_WorkstationGroups.ItemRightClick += new ListView.ItemRightClickHandler(OnWorkstationListItemRightClick);
            listView_WorkstationGroups.BeforeItemEdit += new ListView.BeforeItemEditHandler(OnWorkstationListBeforeEdit);
            listView_WorkstationGroups.AfterItemEdit  += new ListView.AfterItemEditHandler(listView_WorkstationGroups_ItemLabelEdit);
            listView_WorkstationGroups.ItemDoubleClick += new ListView.ItemDoubleClickHandler(listView_WorkstationGroups_MouseDoubleClick);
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
			listView_EmployeeGroups.Text           = AssemblyResources.GetTitle("EmployeeGroups");
			listView_EmployeeGroups.CommentHeight  = 22;  
			listView_EmployeeGroups.Dock           = DockStyle.Fill;
			listView_EmployeeGroups.ItemHeight     = 20;
			listView_EmployeeGroups.Size           = new Size(512, 408);
			listView_EmployeeGroups.Theme          = ControlThemes.VSNet;
			
			listView_EmployeeGroups.Columns.Add(AssemblyResources.GetTitle("NAME"),      300); 
			listView_EmployeeGroups.Columns.Add(AssemblyResources.GetTitle("COMMENT_NO"),370);
			
			listView_EmployeeGroups.Columns[0].Image = null;
			listView_EmployeeGroups.Columns[1].Image = AssemblyResources.GetBitmap("COMMENT.BMP");

			listView_EmployeeGroups.ItemRightClick    += new ListView.ItemRightClickHandler(listView_EmployeeGroups_MouseClick);
			listView_EmployeeGroups.BeforeItemEdit    += new ListView.BeforeItemEditHandler(listView_BeforeItemLabelEdit);
			listView_EmployeeGroups.AfterItemEdit     += new ListView.AfterItemEditHandler(listView_EmployeeGroups_ItemLabelEdit);
			listView_EmployeeGroups.ItemDoubleClick   += new ListView.ItemDoubleClickHandler(listView_EmployeeGroups_MouseDoubleClick);
			
			imageGroupAD      = listView_EmployeeGroups.Images.Add(AssemblyResources.GetBitmap("folderAD.BMP"));
			imageEmployeeGroupDomain = listView_EmployeeGroups.Images.Add(AssemblyResources.GetBitmap("folderDomain.BMP"));
			imageGroupDefault = listView_EmployeeGroups.Images.Add(AssemblyResources.GetBitmap("folderAgent.BMP"));

            pageEmployee = new EmployeeEditorControl();
            pageEmployee.Visible = false;
#endregion

            pageLog = new LogPage(); pageLog.Visible = false; treeNodeEx11.Value = pageLog;

            pageReport = new ReportEditorPanel(); pageReport.Visible = false; 

            pageFind = new ScanResultsView(); pageFind.Visible = false;

            // Настройки по умолчанию
            pageConfigure = new MainControl();
            pageConfigure.Visible = false;
            // the help texts page, under the settings node, titled by its node type
            pageAbout = new CultureTextControl();
            TreeNodeEx nodeAbout = treeNodeEx10.AddToNodes(AssemblyResources.GetTitle(TreeNodeType.About.ToString()), (int)TreeNodeType.About);
            nodeAbout.ImageIndex = nodeAbout.SelectedImageIndex = imageNodeAbout;

            TreePlugins = WorkTracer.Kernel.GetTreePlugins();
            if (TreePlugins != null)
            {
                for (int x1 = 0; x1 < TreePlugins.Length; x1++)
                {
                    if (!string.IsNullOrEmpty(TreePlugins[x1].TreeGroup))
                    {
                        TreeNodeEx node2 = treeNodeEx7.AddToNodes(TreePlugins[x1].DisplayName);
                        pagePlugin.Controls.Add(TreePlugins[x1]);
                        node2.Value = TreePlugins[x1];
                        node2.Type = 20;
                        node2.ImageIndex = treeView.Images.Add(TreePlugins[x1].Image);
                        node2.SelectedImageIndex = node2.ImageIndex;

                        MenuItem menuItem_Node = new MenuItem(TreePlugins[x1].DisplayName,
                            TreePlugins[x1].Image, new EventHandler(OnNodeMenuClick));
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

			formatWorkstationTree();
			ReloadEmployees();
			
            AssemblyResources.GetTitle(statusBar1);
			
			WorkTracer.MessagesStream.LogMessageProvider += new MessagesStream.LogMessageProviderHandle(OnGetLogMessages);            
		}
	}
}
