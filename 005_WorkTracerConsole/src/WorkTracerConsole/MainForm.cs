/*
 * Defines the console's main window: it holds the designer-created controls, the tree, menus,
 * toolbar and content pages, plus shared state for plugins, filters and background work. The
 * constructor runs a fixed chain of steps: build the controls, load settings and data, restore
 * saved state, then start the updates. The window restores its saved state on construction and
 * saves it again when it closes. SNMP devices are refreshed on a thread-pool worker from a
 * snapshot list. An AsyncCallsCache entry is added before the job is queued, so a second start
 * request returns early while that entry exists. The worker reports its progress as a running
 * fraction.
 */
using System.Windows.Forms;
using System.Threading;
using System.ComponentModel;
using System.Collections;

using WorkTracer;
using CyraTia.DataBase;

namespace WorkTracerConsole
{
    internal partial class MainForm : Form
    {
        #region Variables
        /// <summary>
        /// Container for designer components; Dispose releases it only when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Navigation tree on the left of the window.
        /// </summary>
        private WorkTracer.Windows.Forms.TreeView treeView;
        private WorkTracer.Windows.Forms.ToolBar toolBar1;
        private System.Windows.Forms.ToolBarButton toolBarButton1;
        private System.Windows.Forms.ToolBarButton toolBarButton2;
        private System.Windows.Forms.ToolBarButton toolBarButton3;
        private System.Windows.Forms.ToolBarButton toolBarButton4;
        private System.Windows.Forms.ToolBarButton toolBarButtonWorkstations;
        private System.Windows.Forms.ToolBarButton toolBarButton5;
        private System.Windows.Forms.ToolBarButton toolBarButton6;
        private System.Windows.Forms.ToolBarButton toolBarButton7;
        private System.Windows.Forms.ToolBarButton toolBarButton8;
        private System.Windows.Forms.ToolBarButton toolBarButton9;
        private System.Windows.Forms.ToolBarButton toolBarButton10;
        private WorkTracer.Windows.Forms.MenuItem menuItem1;
        private WorkTracer.Windows.Forms.MenuItem menuItem2;
        private WorkTracer.Windows.Forms.ContextMenu contextMenu2;
        private WorkTracer.Windows.Forms.MenuItem menuItem3;
        private WorkTracer.Windows.Forms.MenuItem menuItem6;
        private WorkTracer.Windows.Forms.MenuItem menuItem7;
        private WorkTracer.Windows.Forms.MenuItem menuItem8;
        private WorkTracer.Windows.Forms.MenuItem menuItem9;
        private WorkTracer.Windows.Forms.MenuItem menuItem12;
        private WorkTracer.Windows.Forms.MenuItem menuItem14;
        private WorkTracer.Windows.Forms.MenuItem menuItem16;
        private WorkTracer.Windows.Forms.MenuItem menuItem13;
        private WorkTracer.Windows.Forms.ContextMenu contextMenuWorkstationInGroup;
        private WorkTracer.Windows.Forms.MenuItem menuItem10;
        private WorkTracer.Windows.Forms.MenuItem menuItem11;
        private WorkTracer.Windows.Forms.MenuItem menuItemResolveName;
        private WorkTracer.Windows.Forms.MenuItem menuItemCamStart;
        private WorkTracer.Windows.Forms.MenuItem menuItemCamStop;
        private WorkTracer.Windows.Forms.MenuItem menuItem15;
        private WorkTracer.Windows.Forms.MenuItem menuItem17;
        private WorkTracer.Windows.Forms.MenuItem menuItem18;
        private WorkTracer.Windows.Forms.MenuItem menuItem19;
        private WorkTracer.Windows.Forms.ContextMenu contextMenuGroup;
        private WorkTracer.Windows.Forms.MenuItem menuItem20;
        private WorkTracer.Windows.Forms.MenuItem menuItem21;
        private WorkTracer.Windows.Forms.ContextMenu contextMenuSnmpDeviceInGroup;
        private WorkTracer.Windows.Forms.ContextMenu contextMenuEmployeeInGroup;
        private WorkTracer.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.StatusBar statusBar1;
        private WorkTracer.Windows.Forms.ComboBox cmbBoxPageName;
        private WorkTracer.Windows.Forms.ContextMenu contextMenuStorage;
        private WorkTracer.Windows.Forms.MenuItem menuItemMSWord;
        private WorkTracer.Windows.Forms.MenuItem menuItemMSExcel;
        private WorkTracer.Windows.Forms.MenuItem menuItem5;
        private WorkTracer.Windows.Forms.MenuItem menuItemStorageProperties;
        private WorkTracer.Windows.Forms.ContextMenu contextMenuSnmpDevice;
        private WorkTracer.Windows.Forms.MenuItem menuItem22;
        private WorkTracer.Windows.Forms.MenuItem menuItem23;
        private WorkTracer.Windows.Forms.MenuItem menuItem24;
        private WorkTracer.Windows.Forms.MenuItem menuItem26;
        private WorkTracer.Windows.Forms.MenuItem menuItem27;
        private WorkTracer.Windows.Forms.MenuItem menuItem28;
        private WorkTracer.Windows.Forms.MenuItem menuItem29;
        private WorkTracer.Windows.Forms.MenuItem menuItem30;
        private WorkTracer.Windows.Forms.MenuItem menuItem31;
        private WorkTracer.Windows.Forms.MenuItem menuItem32;
        private WorkTracer.Windows.Forms.MenuItem menuItem33;
        private WorkTracer.Windows.Forms.MenuItem menuItem34;
        private WorkTracer.Windows.Forms.MenuItem menuItem35;
        private WorkTracer.Windows.Forms.MenuItem menuItem36;
        private WorkTracer.Windows.Forms.MenuItem menuItem37;
        private WorkTracer.Windows.Forms.MenuItem menuItem38;
        private WorkTracer.Windows.Forms.MenuItem menuItem46;
        private WorkTracer.Windows.Forms.MenuItem menuItem47;
        private ContextMenuStrip contextMenuStripEmployeeDir;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripMenuItem toolStripMenuItem2;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem toolStripMenuItem4;
        private ToolStripMenuItem toolStripMenuItem5;
        private Label label2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem категорииToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem показатьПоНастроенномуФильтруToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem всеToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem несконфигурированныеToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem необслуживаемыеrToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem обслуживаемыеToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem6;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem7;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem8;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem9;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem10;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem11;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem12;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem13;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem14;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem15;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem16;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem17;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem18;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem19;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem20;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem21;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem22;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem23;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator13;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem24;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator14;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem25;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator15;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem26;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem27;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem28;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator16;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem29;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem30;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator17;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator18;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem31;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem32;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem33;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem34;

        /// <summary>
        /// Thread references start as null; no code in this class assigns them.
        /// </summary>
        private Thread                       threadMainLinks      = null;
        private Thread                       threadSnmpDevices    = null;
        
        /// <summary>
        /// Root groups for workstations, employees and SNMP devices start as null.
        /// </summary>
        WorkstationGroup                     RootWorkstationGroup = null;
        EmployeeGroup                        RootEmployeeGroup    = null;
        SnmpDeviceGroup                      RootSnmpDeviceGroup  = null;

        private WorkTracer.Windows.Forms.NotifyIconEx notifyIcon  = null;
        private WorkTracer.Windows.Forms.MenuItem menuItem40;

        /// <summary>
        /// Plugin arrays start as zero-length arrays instead of null, so a loop over them runs zero
        /// times until the array is replaced.
        /// </summary>
        internal WorkTracer.Plugin.WorkstationMenuPlugin[]  WorkstationMenuPlugins 
                                             = new WorkTracer.Plugin.WorkstationMenuPlugin[0];
        internal WorkTracer.Plugin.SnmpDeviceMenuPlugin[]   SnmpDeviceMenuPlugins 
                                             = new WorkTracer.Plugin.SnmpDeviceMenuPlugin[0];
        internal WorkTracer.Plugin.EmployeeMenuPlugin[]     EmployeeMenuPlugins
                                             = new WorkTracer.Plugin.EmployeeMenuPlugin[0];

        /// <summary>
        /// Report menu plugins have no initializer, so they stay null until something assigns them.
        /// </summary>
        WorkTracer.Reporting.WorkstationReportMenu      WorkstationReportMenuPlugin;
        WorkTracer.Reporting.EmployeeReportMenu         EmployeeReportMenuPlugin;

        internal WorkTracer.Plugin.TreePlugin[]             TreePlugins
                                             = new WorkTracer.Plugin.TreePlugin[0];

        #region Pages
        /// <summary>
        /// Content pages are public fields, so other classes can reach a page directly through this
        /// form.
        /// </summary>
        public WorkTracer.Windows.Forms.ListView     listView_WorkstationGroups;
        public App.Scanning.WorkstationPage          pageWorkstation; 
        public WorkTracer.Windows.Forms.ListView     listView_EmployeeGroups;
        public App.Scanning.EmployeeEditorControl    pageEmployee; 
        public SNMP.SnmpDevicePage                   pageSnmpDevice; 
        public App.Scanning.LogPage                  pageLog;
        public App.Scanning.ReportEditorPanel        pageReport;
        public App.Scanning.ScanResultsView          pageFind;
        public MainControl                           pageConfigure;
        public CultureTextControl                    pageAbout;
        #endregion

        /// <summary>
        /// Image list that supplies the tree node icons.
        /// </summary>
        private ImageList imageListTree;
        private WorkTracer.Windows.Forms.TreeNodeEx treeNodeExWorkstations;
        private WorkTracer.Windows.Forms.TreeNodeEx treeNodeEx1;
        private WorkTracer.Windows.Forms.TreeNodeEx treeNodeEx4;
        private WorkTracer.Windows.Forms.TreeNodeEx treeNodeEx5;
        private WorkTracer.Windows.Forms.TreeNodeEx treeNodeEx6;
        private WorkTracer.Windows.Forms.TreeNodeEx treeNodeEx7;
        private WorkTracer.Windows.Forms.TreeNodeEx treeNodeEx8;
        private WorkTracer.Windows.Forms.TreeNodeEx treeNodeEx9;
        private WorkTracer.Windows.Forms.TreeNodeEx treeNodeEx10;
        private WorkTracer.Windows.Forms.TreeNodeEx treeNodeEx11;
    
        #region Send-to variables
        /// <summary>
        /// Clock image list and the index fields below it are integers with no initializer, so each
        /// index is 0 until it is assigned.
        /// </summary>
        private ImageList                        imageListClock;
        private int                              imageIndex_Transfer;
        private int                              imageIndex_Ok;
        private int                              imageIndex_Failure;
        private int                              imageIndex_Warning;
        private int                              imageIndex_Clear;
        private int                              imageIndex_Stop;
        private int                              imageIndex_Error;
        private int                              imageIndex_Up;
        private int                              imageIndex_Down;
        private int                              imageIndex_Conf;
        private int                              imageIndex_Net;
        private int                              imageIndex_Device;
        private int                              imageIndex_Synch;
        private int                              imageIndex_Delete;
        private int                              imageIndex_Dirs;
        private int                              imageIndex_Take;
        private int                              imageIndex_CamIn;
        private int                              imageIndex_CamOut;
        private int                              imageIndex_Ws;
        private int                              imageIndex_Dsc;
        private int                              imageIndex_Hotlink;
        private int                              imageIndex_Pc;
        private int                              imageIndex_Store;
        private int                              imageIndex_Bell;
        private int                              imageIndex_Calendar;
        private int                              imageIndex_DatesRange;
        private int                              imageIndex_ClockGrey;
        private int                              imageIndex_NetCard;
        private int                              imageIndex_Router;
        private int                              imageIndex_Load;
        private int                              imageIndex_Email;
        private int                              imageIndex_Fax;
        private int                              imageIndex_Sms;
        private int                              imageIndex_Phone;
        private int                              imageIndex_Xpms;
        private int                              imageIndex_Upload;
        private int                              imageIndex_37;
        private int                              imageIndex_38;
        private int                              imageIndex_39;
        private int                              imageIndex_40;
        private int                              imageIndex_41;
        private int                              imageIndex_42;
        private int                              imageIndex_43;
        private int                              imageIndex_44;
        private int                              imageIndex_45;
        private int                              imageIndex_46;
        private int                              imageIndex_47;
        #endregion

        #region Exit variables
        /// <summary>
        /// Exit and session flags; every bool here starts as false.
        /// </summary>
        private bool                         AutoClose            = false;
        private string                       LAUNCH_INIFILE       = null; 
        private Control                      mouseMoveControl     = null;
        private bool                         move                 = false;
        private bool                         statusHidden         = false;
        private Dialogs.SearchForm           searchForm;
        /// <summary>
        /// Starts as false; nothing in this class changes it.
        /// </summary>
        private bool                         iPaddressHasBeenIndicated= false;
        private bool                         pagesUpdated         = false;
        /// <summary>
        /// Running fraction of the SNMP refresh. UpdateSnmpDevices resets it to 0 and adds 戜 after
        /// each device. With 4 devices the values sent to _AddProgress are 0, 0.25, 0.5 and 0.75.
        /// </summary>
        private float                        ThreadFillProgress   = 0.0f; 
        private bool                         DetectIp             = false;
        private string                       u_suffix;
        private string                       n_suffix;
        private string                       fio_suffix;
        private TreeNode                     rtnr;
        private TreeNode                     runr;
        private TreeNode                     em;
        /// <summary>
        /// Filter defaults: the network is an empty string, the code is -1 and no group or phone
        /// list is set.
        /// </summary>
        private string                       FilterNetwork        = ""; 
        private int                          FilterCodeEnable     = -1; 
        /// <summary>
        /// The IP bounds default to the full 32-bit unsigned range, from uint.MinValue (0) to
        /// uint.MaxValue (4294967295).
        /// </summary>
        private uint                         FilterLoweredIp      = uint.MinValue; 
        private uint                         FilterUpperIp        = uint.MaxValue; 
        private string                       FilterGroup          = null;
        private string[]                     FilterTelNumbers     = null;
        #endregion

        #endregion

        #region Multithreading support
        /// <summary>
        /// Handle and delegate pairs for cross-thread refreshes start as null.
        /// </summary>
        RefreshExpandDomainTreeHandle        refreshAD               = null;
        RefreshExpandDomainTreeDelegate      refreshAdDelegate       = null;

        /// <summary>
        /// Holds no array until something assigns it.
        /// </summary>
        string [] WaitCallWorkstationIPs;
        RefreshActiveDirectoryesHandle        refreshWs               = null;
        RefreshActiveDirectoryesDelegate      refreshWsDelegate       = null;
        #endregion

        #region Scheduling at frame level
        /// <summary>
        /// Static, so every MainForm instance shares this one field.
        /// </summary>
        private static WaitCallback          CallbackDelegate;
        #endregion

        #region Shows
        /// <summary>
        /// The nested initializer sets Checked on the dialog's own checkBoxResolveSnmp rather than
        /// creating a new checkbox. The box is ticked before the dialog appears. ShowDialog is
        /// modal and returns only when the dialog closes.
        /// </summary>
        private void ShowWorkstationNetDlg()
        {
            ((Form)new WorkTracerPlugins.Workstation.Dialogs.DlgIpScan()
            {
                checkBoxResolveSnmp = { Checked = true }
            }).ShowDialog();
        }
        #endregion

        #region Workers
        private void StartSnmpDevicesUpdate()
        {
            // Returns without queuing when the cache already holds an entry under this type name
            // and key, so repeated calls do not start a second worker while the entry exists.
            if(AsyncCallsCache.Check(GetType().ToString(), StringDecoder.Decode("")))
            {
                return;
            }

            // Copies 戓.ToArray() into a new ArrayList, so the worker walks this copy rather than
            // the live collection.
            ArrayList list                 = new ArrayList(戓.ToArray());

            // The entry is added before the work is queued, so a call that arrives meanwhile
            // already sees it in the check above.
            AsyncCallsCache.Add(GetType().ToString(), StringDecoder.Decode(""), null);
            // Runs UpdateSnmpDevicesWorker on a thread-pool thread with the snapshot as its state.
            // UnsafeQueueUserWorkItem does not pass on the caller's execution context.
            ThreadPool.UnsafeQueueUserWorkItem(new WaitCallback(UpdateSnmpDevicesWorker), list);
        }

        /// <summary>
        /// Refreshes and saves each SnmpDevice in the list in order, checking for a requested exit
        /// and advancing progress per item. After the loop it clears the progress bar and calls
        /// UpdateFinished.
        /// </summary>
        private void UpdateSnmpDevices(ArrayList ws_list)
        {
            // A null or empty list returns before the division below, so no progress is reported
            // and UpdateFinished is not called.
            if(ws_list == null || ws_list.Count == 0)
            {
                return;
            }

            ThreadFillProgress             = 0f;
            // Per-device step. With 4 devices 戜 is 0.25, so after the last device
            // ThreadFillProgress reaches 1.
            戜                             = 1f / ws_list.Count;

            // An exception from any device ends the loop, skips the remaining devices, and control
            // still reaches the progress reset after the catch.
            try
            {
                for(int index = 0; index < ws_list.Count; index++)
                {
                    // Checked before each device, so an exit request stops the refresh between
                    // items.
                    if(WorkTracer.Process.IsRequiredExit)
                    {
                        // Returning here leaves the method early, without the final
                        // _AddProgress(-1f) or UpdateFinished calls.
                        return;
                    }

                    // Reports the fraction completed before this device. The first call passes 0.
                    _AddProgress(ThreadFillProgress);

                    try
                    {
                        // Checked again inside the try. The finally below still advances the
                        // fraction on this return.
                        if(WorkTracer.Process.IsRequiredExit)
                        {
                            return;
                        }

                        // The cast assumes every list element is a SnmpDevice or null.
                        SnmpDevice device  = (SnmpDevice)ws_list[index];

                        // Null entries are skipped, and the finally block still adds their step,
                        // so the fraction still ends at 1.
                        if(device == null)
                        {
                            continue;
                        }

                        // Logs the device's display name before its refresh begins.
                        MessagesStream.Message(Localization.GetText(StringDecoder.Decode("")) + StringDecoder.Decode("ᙽ") + device.DisplayName);

                        // A second message is logged only when UpdateInfo2 returns true.
                        if(device.UpdateInfo2())
                        {
                            MessagesStream.Message(Localization.GetText(StringDecoder.Decode("")),
                                                   Localization.GetText(StringDecoder.Decode("")) + StringDecoder.Decode("ᙽ") + device.DisplayName);
                        }
                        // Save runs whether UpdateInfo2 returned true or false.
                        device.Save();
                    }
                    finally
                    {
                        // In finally, so the step is added whether the device was processed,
                        // skipped as null or left by an exception.
                        ThreadFillProgress += 戜;
                    }
                }
            }
            catch
            {
            }

            // Passes -1 to _AddProgress after the loop, then calls UpdateFinished. Both run after
            // a normal finish and after a caught exception.
            _AddProgress(-1f);
            UpdateFinished();
        }
        #endregion

        #region Creation, Destruction, Initialization
        /// <summary>
        /// The constructor runs each setup step in sequence, so every step can rely on the ones
        /// before it. Deserialize runs after the database and domain tree are set up, and updates
        /// start last. An exception in any step ends construction.
        /// </summary>
        public MainForm()
        {
            // InitializeControls runs before the designer's InitializeComponent.
            InitializeControls();
            InitializeComponent();

            LoadLanguage();
            LoadLicense();
            InitializeDataBase();
            RefreshDomainTree();
            Deserialize();
            _StartUpdates();

            // Set last, so the flag stays false while the steps above are running.
            _initialized = true;
        }

        protected override void OnShown(System.EventArgs e)
        {
            // Calls the base first, so Shown event handlers run before the splash screen closes.
            base.OnShown(e);

            if(Programm.startSplashFrom != null)
            {
                // The splash form is closed once and the static reference is cleared, so a later
                // OnShown finds null and skips this block.
                Programm.startSplashFrom.Close();
                Programm.startSplashFrom = null;
            }

            // When 懅 is true, calls 选设启动时显示对话框 with this form as sender and EventArgs.Empty.
            if(懅)
            {
                选设启动时显示对话框(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Saves state through Serialize before the base raises Closed. This pairs with Deserialize
        /// in the constructor.
        /// </summary>
        protected override void OnClosed(System.EventArgs e)
        {
            // Runs before base.OnClosed, so the saved state is written before any Closed handler
            // runs.
            Serialize();
            base.OnClosed(e);
        }

        protected override void Dispose(bool disposing)
        {
            // Managed cleanup runs only when called with disposing true, not on the finalizer
            // path.
            if(disposing)
            {
                if(components != null) components.Dispose();
                // Calls AttachDataBaseEvents with false during disposal, before the base Dispose
                // runs.
                AttachDataBaseEvents(false);
            }

            base.Dispose(disposing);
        }
        #endregion
    }
}
