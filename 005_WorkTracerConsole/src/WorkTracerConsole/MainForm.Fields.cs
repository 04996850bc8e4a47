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
        private ToolStripDropDownButton                    toolBarButton_Language    = new ToolStripDropDownButton();
        private ToolStripDropDownButton                    toolBarButton_ADApplication = new ToolStripDropDownButton();
        private System.Windows.Forms.ToolBarButton         toolBarButton_Reports = new System.Windows.Forms.ToolBarButton();
        private System.Windows.Forms.ToolBarButton         toolBarButton_Actions = new System.Windows.Forms.ToolBarButton();

        private WorkTracer.Windows.Forms.ContextMenu       menuTools             = new WorkTracer.Windows.Forms.ContextMenu();
        private WorkTracer.Windows.Forms.ContextMenu       astpCommonMenu        = new WorkTracer.Windows.Forms.ContextMenu();
        private WorkTracer.Windows.Forms.ContextMenu       menuSnmpDevice        = new WorkTracer.Windows.Forms.ContextMenu();
        private WorkTracer.Windows.Forms.ContextMenu       menuView              = new WorkTracer.Windows.Forms.ContextMenu();
        private WorkTracer.Windows.Forms.ContextMenu       menuPlugine           = new WorkTracer.Windows.Forms.ContextMenu();
        private WorkTracer.Windows.Forms.MenuItem menuItemFile_ExpandAll                      = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem menuItemFile_RefreshTreeNodes               = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem menuItemFile_Expand                         = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem menuItemFile_Collapse                       = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem menuItemFile_Preferences                    = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem menuItemFile_IconBrowser                    = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem menuItemFile_AssemblyBrowser                = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem menuItemTools_ADAction                      = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem menuItemTools_AdConnectToDomain             = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem menuItemTools_AdConnectToOrganizationalUnit = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem menuItemUserAction                          = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem menuItemTools_AdConnectClear                = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem menuItemTools_AdConnectAgentClear           = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem menuItemTools_SendReport                    = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem menuItemTools_SendNetMessage                = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem menuSnmpDeviceFile                          = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem menuItemSnmpDeviceOpenIni                   = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem menuItemSnmpDeviceSaveIni                   = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem menuItemSnmpDeviceSaveIniAs                 = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem menuItemSnmpDeviceIniToXml                  = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem menuItemView_Marks                          = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem menuItemView_Markers                        = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem menuItemView_Log                            = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem menuItemView_Group                          = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem menuItemView_NTGroup                        = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem menuItem_ShowHideGroupPanel                 = new WorkTracer.Windows.Forms.MenuItem();
        private WorkTracer.Windows.Forms.MenuItem          menuItemTools_AddGroup;
        private WorkTracer.Windows.Forms.MenuItem          menuItemTools_Agent;
        private WorkTracer.Windows.Forms.MenuItem          menuItemTools_User;

        private ImageList                                  imageList_treeview;
        private ImageList                                  imageList_toolbar;
        private int                                        imageNodeRoot,
                                             imageNodeDomain,
                                             imageNodeGroup,
                                             imageNodeAddress,
                                             imageNodeAgent,
                                             imageNodeDevice,
                                             imageNodeReport,
                                             imageNodeConfigure,
                                             imageNodeAbout,
                                             imageNodeTask,
                                             imageNodePluginPage,
                                             imageNodeComputer,
                                             imageNodeComputerOffline,
                                             imageNodeServer,
                                             imageNodePrinter,
                                             imageNodeRouter,
                                             imageNodeSwitch,
                                             imageNodeUser,
                                             imageNodeUserDisabled,
                                             imageNodeOrganizationalUnit,
                                             imageNodeContainer,
                                             imageNodeActiveDirectory,
                                             imageNodeSubnet,
                                             imageNodeIpRange,
                                             imageNodeAccessPoint,
                                             imageNodeAccessPointUnAccessed,
                                             imageNodeWorkstation,
                                             imageNodeInfo,
                                             imageNodeLogger,
                                             imageNodeSearch,
                                             imageNodeEmployee,
                                             imageNodeWarning,
                                             imageNodeError,
                                             imageNodeOk,
                                             imageNodeUnknown,
                                             imageNodeFolder,
                                             imageNodeFolderOpen,
                                                           imageEditPage;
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
        private bool                                       公, 懅, 懆;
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

        /// <summary>
        /// Query for the ActiveDirectory domains in the background
        /// </summary>
        public delegate void RefreshExpandDomainTreeDelegate();

        /// <summary>
        /// Load one domain into the tree in the background
        /// </summary>
        public delegate bool RefreshActiveDirectoryesDelegate(TreeNodeEx domainNode);
    }
}
