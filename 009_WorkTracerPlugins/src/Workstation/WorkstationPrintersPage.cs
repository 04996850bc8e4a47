/*
 * Shows the printers of the selected workstation in a list and lets the user pause, resume, clear,
 * test-print or disconnect a printer, or connect network printers, through WMI.
 * UpdateWorkstationInfo draws the cached Printers records, or a dated snapshot picked in the combo
 * box, and may start a background reload. UpdateList connects to WMI, reads the printers and
 * merges them into the workstation's Printers. Printer commands and AddPrinter run as thread-pool
 * work items; on success they reload the data, wait, and reassign WorkstationInfo so the page
 * redraws. Handlers compare a captured workstation with the current WorkstationInfo and skip UI
 * updates once the user has moved to another workstation.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Management;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using WorkTracer.Data;
using WorkTracer.Plugin;
using WorkTracer.Windows.Forms.AD;
using WorkTracer.Windows.WMI;

using MessagesStream = WorkTracer.MessagesStream;
using Tools = WorkTracer.Tools;
using ImageTools = WorkTracer.ImageTools;

namespace WorkTracerPlugins.Workstation
{
    public partial class WorkstationPrintersPage : WorkstationControlPlugin
    {
        private const uint PRINTER_STATUS_PAUSED = 0x00000001;
        private const uint PRINTER_STATUS_ERROR = 0x00000002;
        private const uint PRINTER_STATUS_PENDING_DELETION = 0x00000004;
        private const uint PRINTER_STATUS_PAPER_JAM = 0x00000008;
        private const uint PRINTER_STATUS_PAPER_OUT = 0x00000010;
        private const uint PRINTER_STATUS_MANUAL_FEED = 0x00000020;
        private const uint PRINTER_STATUS_PAPER_PROBLEM = 0x00000040;
        private const uint PRINTER_STATUS_OFFLINE = 0x00000080;
        private const uint PRINTER_STATUS_IO_ACTIVE = 0x00000100;
        private const uint PRINTER_STATUS_BUSY = 0x00000200;
        private const uint PRINTER_STATUS_PRINTING = 0x00000400;
        private const uint PRINTER_STATUS_OUTPUT_BIN_FULL = 0x00000800;
        private const uint PRINTER_STATUS_NOT_AVAILABLE = 0x00001000;
        private const uint PRINTER_STATUS_WAITING = 0x00002000;

        private WorkTracer.Windows.Forms.ListView listView;
        private System.Windows.Forms.ProgressBar progressBar1;
        private WorkTracer.Windows.Forms.Button buttonShowWait;
        private WorkTracer.Windows.Forms.ContextMenu contextMenu;
        private WorkTracer.Windows.Forms.MenuItem menuItemRefresh;
        private WorkTracer.Windows.Forms.MenuItem menuItemPause;
        private WorkTracer.Windows.Forms.MenuItem menuItem4;
        private WorkTracer.Windows.Forms.MenuItem menuItemPrintTest;
        private WorkTracer.Windows.Forms.MenuItem menuItemResume;
        private WorkTracer.Windows.Forms.MenuItem menuItemClearJobs;
        private WorkTracer.Windows.Forms.MenuItem menuItemDelete;
        private WorkTracer.Windows.Forms.MenuItem menuItem3;
        private WorkTracer.Windows.Forms.MenuItem menuItem2;
        private WorkTracer.Windows.Forms.MenuItem menuItem1;
        private WorkTracer.Windows.Forms.MenuItem menuItemImport;
        private WorkTracer.Windows.Forms.MenuItem menuItem5;
        private WorkTracer.Windows.Forms.MenuItem menuItemCopyToClipboard;
        private WorkTracer.Windows.Forms.MenuItem menuItemSaveToFile;
        private WorkTracer.Windows.Forms.ComboBox comboBoxShowWait;
        private System.Windows.Forms.Label labelShowWait;
        private System.ComponentModel.Container components;

        /// <summary>
        /// Indexes into listView.Images, filled in CustomInitialize; the row parser picks one of
        /// these four per printer, depending on whether it is default, shared, both or neither.
        /// </summary>
        private int image_printer;
        private int image_printer_default;
        private int image_printer_shared;
        private int image_printer_default_shared;

        /// <summary>
        /// Raised only while UpdateWorkstationInfo restores the combo box selection and pumps
        /// pending messages.
        /// </summary>
        private bool flag_updating;

        /// <summary>
        /// Created on the first DoEvents-free report request in DoReport and reused for later ones;
        /// its BeginInvoke runs MakeReport off the UI thread.
        /// </summary>
        private ReportHandler reportHandler;

        private delegate void ReportHandler(string file_name);

        /// <summary>
        /// Gets a value that represents a string, that will be displayed as the name of the plugin.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return Localization.Translate("PrintersPluginName");
            }
        }

        /// <summary>
        /// Gets an icon, represents plugin.
        /// </summary>
        public override Image Image
        {
            get
            {
                return Localization.GetImage("WorkstationPrintersIcon");
            }
        }

        /// <summary>
        /// Gets a string description of the plugin, this string appears in the tool tip.
        /// </summary>
        public override string Description
        {
            get
            {
                return Localization.Translate("PrintersPluginDescription");
            }
        }

        /// <summary>
        /// Gets a value of the category of the plugin.
        /// </summary>
        public override PluginCategory Category
        {
            get { return PluginCategory.WSInformation; }
        }

        /// <summary>
        /// Gets the order of plugin, the less the higher it is located in the tree of plugins.
        /// </summary>
        public override int Index
        {
            get { return 9; }
        }

        public WorkstationPrintersPage()
        {
            InitializeComponent();

            // Runs after InitializeComponent because it translates and decorates controls that the
            // designer code creates.
            CustomInitialize();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void WorkstationPrintersPage_Load(object sender, EventArgs e)
        {
        }

        private void InitializeComponent()
        {
            this.listView = new WorkTracer.Windows.Forms.ListView();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.buttonShowWait = new WorkTracer.Windows.Forms.Button();
            this.contextMenu = new WorkTracer.Windows.Forms.ContextMenu();
            this.menuItemImport = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItem1 = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItemPause = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItemResume = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItem2 = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItemClearJobs = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItemPrintTest = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItem3 = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItemDelete = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItem4 = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItemCopyToClipboard = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItemSaveToFile = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItem5 = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItemRefresh = new WorkTracer.Windows.Forms.MenuItem();
            this.comboBoxShowWait = new WorkTracer.Windows.Forms.ComboBox();
            this.labelShowWait = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // listView
            // 
            this.listView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.listView.ColumnFont = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.listView.ColumnHeight = 22;
            this.listView.ColumnTextColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.listView.CommentHeight = 26;
            this.listView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView.Editable = false;
            this.listView.EnableCollumnClick = true;
            this.listView.EnableFullRowSelect = true;
            this.listView.EnableMultiSelect = false;
            this.listView.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            this.listView.HotColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(200)))), ((int)(((byte)(208)))), ((int)(((byte)(225)))));
            this.listView.Image = null;
            this.listView.ItemHeight = 24;
            this.listView.ItemTextColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.listView.Location = new System.Drawing.Point(0, 0);
            this.listView.Name = "listView";
            this.listView.SecondColor = System.Drawing.Color.DarkGray;
            this.listView.SelectedColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(208)))), ((int)(((byte)(225)))));
            this.listView.Size = new System.Drawing.Size(933, 756);
            this.listView.TabIndex = 0;
            this.listView.Theme = WorkTracer.Windows.Forms.ControlThemes.Silver;
            this.listView.ItemRightClick += new WorkTracer.Windows.Forms.ListView.ItemRightClickHandler(this.listView_ItemRightClick);
            // 
            // progressBar1
            // 
            this.progressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar1.Location = new System.Drawing.Point(678, 712);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(236, 16);
            this.progressBar1.TabIndex = 5;
            this.progressBar1.Value = 30;
            this.progressBar1.Visible = false;
            // 
            // buttonShowWait
            // 
            this.buttonShowWait.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonShowWait.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            this.buttonShowWait.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonShowWait.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonShowWait.Location = new System.Drawing.Point(840, 731);
            this.buttonShowWait.Name = "buttonShowWait";
            this.buttonShowWait.SecondColor = System.Drawing.Color.DarkGray;
            this.buttonShowWait.Size = new System.Drawing.Size(90, 22);
            this.buttonShowWait.TabIndex = 6;
            this.buttonShowWait.Text = "Обновить";
            this.buttonShowWait.Click += new System.EventHandler(this.buttonShowWait_Click);
            // 
            // contextMenu
            // 
            this.contextMenu.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            this.contextMenu.ItemHeight = 20;
            this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemImport,
            this.menuItem1,
            this.menuItemPause,
            this.menuItemResume,
            this.menuItem2,
            this.menuItemClearJobs,
            this.menuItemPrintTest,
            this.menuItem3,
            this.menuItemDelete,
            this.menuItem4,
            this.menuItemCopyToClipboard,
            this.menuItemSaveToFile,
            this.menuItem5,
            this.menuItemRefresh});
            this.contextMenu.SecondColor = System.Drawing.Color.DarkGray;
            this.contextMenu.Theme = WorkTracer.Windows.Forms.ControlThemes.Silver;
            this.contextMenu.WidthMin = 0;
            // 
            // menuItemImport
            // 
            this.menuItemImport.ID = 0;
            this.menuItemImport.Image = null;
            this.menuItemImport.Index = 0;
            this.menuItemImport.OwnerDraw = true;
            this.menuItemImport.Text = "Добавление принтера с сетевого ресурса";
            this.menuItemImport.Value = null;
            this.menuItemImport.Click += new System.EventHandler(this.menuItemImport_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.ID = 0;
            this.menuItem1.Image = null;
            this.menuItem1.Index = 1;
            this.menuItem1.OwnerDraw = true;
            this.menuItem1.Text = "-";
            this.menuItem1.Value = null;
            // 
            // menuItemPause
            // 
            this.menuItemPause.ID = 0;
            this.menuItemPause.Image = null;
            this.menuItemPause.Index = 2;
            this.menuItemPause.OwnerDraw = true;
            this.menuItemPause.Text = "Остановить очередь печати";
            this.menuItemPause.Value = null;
            this.menuItemPause.Click += new System.EventHandler(this.menuItemPause_Click);
            // 
            // menuItemResume
            // 
            this.menuItemResume.ID = 0;
            this.menuItemResume.Image = null;
            this.menuItemResume.Index = 3;
            this.menuItemResume.OwnerDraw = true;
            this.menuItemResume.Text = "Запустить очередь печати";
            this.menuItemResume.Value = null;
            this.menuItemResume.Click += new System.EventHandler(this.menuItemResume_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.ID = 0;
            this.menuItem2.Image = null;
            this.menuItem2.Index = 4;
            this.menuItem2.OwnerDraw = true;
            this.menuItem2.Text = "-";
            this.menuItem2.Value = null;
            // 
            // menuItemClearJobs
            // 
            this.menuItemClearJobs.ID = 0;
            this.menuItemClearJobs.Image = null;
            this.menuItemClearJobs.Index = 5;
            this.menuItemClearJobs.OwnerDraw = true;
            this.menuItemClearJobs.Text = "Удалить задания печати";
            this.menuItemClearJobs.Value = null;
            this.menuItemClearJobs.Click += new System.EventHandler(this.menuItemClearJobs_Click);
            // 
            // menuItemPrintTest
            // 
            this.menuItemPrintTest.ID = 0;
            this.menuItemPrintTest.Image = null;
            this.menuItemPrintTest.Index = 6;
            this.menuItemPrintTest.OwnerDraw = true;
            this.menuItemPrintTest.Text = "Печать тестовой страницы";
            this.menuItemPrintTest.Value = null;
            this.menuItemPrintTest.Click += new System.EventHandler(this.menuItemPrintTest_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.ID = 0;
            this.menuItem3.Image = null;
            this.menuItem3.Index = 7;
            this.menuItem3.OwnerDraw = true;
            this.menuItem3.Text = "-";
            this.menuItem3.Value = null;
            // 
            // menuItemDelete
            // 
            this.menuItemDelete.ID = 0;
            this.menuItemDelete.Image = null;
            this.menuItemDelete.Index = 8;
            this.menuItemDelete.OwnerDraw = true;
            this.menuItemDelete.Text = "Удалить";
            this.menuItemDelete.Value = null;
            this.menuItemDelete.Click += new System.EventHandler(this.menuItemDelete_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.ID = 0;
            this.menuItem4.Image = null;
            this.menuItem4.Index = 9;
            this.menuItem4.OwnerDraw = true;
            this.menuItem4.Text = "-";
            this.menuItem4.Value = null;
            // 
            // menuItemCopyToClipboard
            // 
            this.menuItemCopyToClipboard.ID = 0;
            this.menuItemCopyToClipboard.Image = null;
            this.menuItemCopyToClipboard.Index = 10;
            this.menuItemCopyToClipboard.OwnerDraw = true;
            this.menuItemCopyToClipboard.Text = "Копировать";
            this.menuItemCopyToClipboard.Value = null;
            this.menuItemCopyToClipboard.Click += new System.EventHandler(this.menuItemCopyToClipboard_Click);
            // 
            // menuItemSaveToFile
            // 
            this.menuItemSaveToFile.ID = 0;
            this.menuItemSaveToFile.Image = null;
            this.menuItemSaveToFile.Index = 11;
            this.menuItemSaveToFile.OwnerDraw = true;
            this.menuItemSaveToFile.Text = "Сохранить информацию в файл ...";
            this.menuItemSaveToFile.Value = null;
            this.menuItemSaveToFile.Click += new System.EventHandler(this.menuItemSaveToFile_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.ID = 0;
            this.menuItem5.Image = null;
            this.menuItem5.Index = 12;
            this.menuItem5.OwnerDraw = true;
            this.menuItem5.Text = "-";
            this.menuItem5.Value = null;
            // 
            // menuItemRefresh
            // 
            this.menuItemRefresh.ID = 0;
            this.menuItemRefresh.Image = null;
            this.menuItemRefresh.Index = 13;
            this.menuItemRefresh.OwnerDraw = true;
            this.menuItemRefresh.Text = "Обновить";
            this.menuItemRefresh.Value = null;
            this.menuItemRefresh.Click += new System.EventHandler(this.menuItemRefresh_Click);
            // 
            // comboBoxShowWait
            // 
            this.comboBoxShowWait.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxShowWait.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboBoxShowWait.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxShowWait.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            this.comboBoxShowWait.Image = null;
            this.comboBoxShowWait.Location = new System.Drawing.Point(678, 731);
            this.comboBoxShowWait.Name = "comboBoxShowWait";
            this.comboBoxShowWait.SecondColor = System.Drawing.Color.DarkGray;
            this.comboBoxShowWait.Size = new System.Drawing.Size(156, 21);
            this.comboBoxShowWait.Sorted = true;
            this.comboBoxShowWait.TabIndex = 12;
            this.comboBoxShowWait.Theme = WorkTracer.Windows.Forms.ControlThemes.Silver;
            this.comboBoxShowWait.SelectionChangeCommitted += new System.EventHandler(this.comboBoxShowWait_SelectionChangeCommitted);
            // 
            // labelShowWait
            // 
            this.labelShowWait.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.labelShowWait.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.labelShowWait.Location = new System.Drawing.Point(562, 736);
            this.labelShowWait.Name = "labelShowWait";
            this.labelShowWait.Size = new System.Drawing.Size(110, 13);
            this.labelShowWait.TabIndex = 13;
            this.labelShowWait.Text = "Показать состояние";
            this.labelShowWait.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // WorkstationPrintersPage
            // 
            this.Controls.Add(this.labelShowWait);
            this.Controls.Add(this.comboBoxShowWait);
            this.Controls.Add(this.buttonShowWait);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.listView);
            this.Name = "WorkstationPrintersPage";
            this.Size = new System.Drawing.Size(933, 756);
            this.Load += new System.EventHandler(this.WorkstationPrintersPage_Load);
            this.ResumeLayout(false);

        }

        protected void CustomInitialize()
        {
            // The Russian designer texts of the button, label and menu items below serve as lookup
            // keys for Localization.Translate, which replaces them with the localized text.
            buttonShowWait.Image = Localization.GetImage("RefreshIcon");

            Localization.Translate(buttonShowWait);
            Localization.Translate(labelShowWait);

            // Меню
            menuItemImport.Text = Localization.Translate(menuItemImport.Text);
            menuItemPause.Text = Localization.Translate(menuItemPause.Text);
            menuItemResume.Text = Localization.Translate(menuItemResume.Text);
            menuItemClearJobs.Text = Localization.Translate(menuItemClearJobs.Text);
            menuItemPrintTest.Text = Localization.Translate(menuItemPrintTest.Text);
            menuItemDelete.Text = Localization.Translate(menuItemDelete.Text);
            menuItemCopyToClipboard.Text = Localization.Translate(menuItemCopyToClipboard.Text);
            menuItemSaveToFile.Text = Localization.Translate(menuItemSaveToFile.Text);
            menuItemRefresh.Text = Localization.Translate(menuItemRefresh.Text);

            // Column order is fixed here and used by index elsewhere: 0 name, 1 status, 2 UNC path
            // (its cell Value holds the raw record), 3 share name, 4 driver.
            listView.Columns.Add(Localization.Translate("PrinterNameColumn"), 230);
            listView.Columns.Add(Localization.Translate("PrinterStatusColumn"), 100);
            listView.Columns.Add(Localization.Translate("PrinterUNCPathColumn"), 150);
            listView.Columns.Add(Localization.Translate("PrinterShareNameColumn"), 200);
            listView.Columns.Add(Localization.Translate("PrinterDriverColumn"), 70);

            image_printer = listView.Images.Add(Localization.GetImage("PrinterIcon"));
            image_printer_default = listView.Images.Add(Localization.GetImage("DefaultPrinterIcon"));
            image_printer_shared = listView.Images.Add(Localization.GetImage("SharedPrinterIcon"));
            image_printer_default_shared = listView.Images.Add(Localization.GetImage("DefaultSharedPrinterIcon"));

            menuItemImport.Image = Localization.GetImage("CheckIcon");
            menuItemPause.Image = Localization.GetImage("PauseMenutItemIcon");
            menuItemResume.Image = Localization.GetImage("ResumeMenutItemIcon");
            menuItemClearJobs.Image = Localization.GetImage("CrossMenuItemIcon");
            menuItemPrintTest.Image = Localization.GetImage("PrintMenutItemIcon");
            menuItemDelete.Image = Localization.GetImage("DeleteMenuItemIcon");
            menuItemCopyToClipboard.Image = Localization.GetImage("CopyMenuItemIcon");
            menuItemRefresh.Image = Localization.GetImage("RefreshMenuItemIcon");
            menuItemSaveToFile.Image = Localization.GetImage("SaveFileMenuItemIcon");

            // Subscribes to a static event of the base class, so every page instance is told when
            // another plugin calls OnRequiredReload; UpdateList raises it after a foreground
            // connect succeeds.
            WorkstationControlPlugin.RequiredReload += new WorkstationControlPlugin.RequiredReloadHandle(this.WorkstationControlPlugin_RequiredReload);
        }

        /// <summary>
        /// Rebuilds the list from the workstation's cached data instead of querying the machine
        /// directly. If nothing is cached, it asks for a background load only when the workstation
        /// differs from LastWorkstationInfo and auto-load is enabled. If records exist, it shows
        /// them, or a snapshot chosen by date, and optionally starts a background reload.
        /// </summary>
        public override void UpdateWorkstationInfo(IWorkstation workstationInfo)
        {
            listView.Items.Clear();

            // A null workstation leaves the list empty with no header text.
            if (workstationInfo == null)
            {
                listView.Text = null;
                return;
            }

            bool autoconnectandreload = false;
            bool autoconnectandload = false;

            autoconnectandload = WorkTracer.Data.WorkTracerDataBaseTools.Settings.EnableAutoConnectAndLoad;
            autoconnectandreload = WorkTracer.Data.WorkTracerDataBaseTools.Settings.EnableAutoConnectAndReLoad;

            // Если данных нет и получить их можно - обновляем список 
            if (workstationInfo.Printers == null || workstationInfo.Printers.Length == 0)
            {
                // Если текущая станция изменилась или ранее данные получить не удалось то получаем их еще раз
                if (workstationInfo != LastWorkstationInfo)
                    if (autoconnectandload)
                        UpdateListBegin(WorkstationInfo, true);
            }


            else
            {
                // Each entry is one printer record: lines split on '\n', each in the form
                // Key=Value (Name, Status, UNCName, ShareName, DriverName, Attributes,
                // DefaultPrinter).
                string[] printers = workstationInfo.Printers;

                // Добавляем информацию из справочника

                var workstation = (CyraTia.DataBase.Workstation)workstationInfo;

                // DateTime.MaxValue is the "no snapshot" marker: it matches no history entry, so
                // the live Printers array stays in use unless a date is selected.
                DateTime datetime = DateTime.MaxValue;

                if (comboBoxShowWait.SelectedItem != null &&
                    comboBoxShowWait.SelectedItem.GetType() == typeof(DateTime))
                    datetime = (DateTime)comboBoxShowWait.SelectedItem;

                // The index is remembered before the combo box is refilled, then restored by
                // position, so the same slot is selected again after the rebuild.
                int selectedindex = comboBoxShowWait.SelectedIndex;

                comboBoxShowWait.Items.Clear();

                // The blank first entry stands for live data; buttonShowWait_Click selects index 0
                // to return to it.
                comboBoxShowWait.Items.Add("");

                foreach (CyraTia.DataBase.WorkstationValue value in workstation.WorkstationValues)
                {
                    if (value.Name == "Printers")
                    {
                        // Each stored "Printers" value adds its timestamp as a choice. When that
                        // timestamp equals the selected date, its HTML-encoded list replaces the
                        // live records for this display.
                        comboBoxShowWait.Items.Add(value.DateTime);

                        if (datetime == value.DateTime)
                            printers = WorkTracer.Tools.HtmlDecodeStringList(value.Value);
                    }
                }

                flag_updating = true;

                try
                {
                    // Setting SelectedIndex from code does not raise SelectionChangeCommitted, so
                    // this does not reassign WorkstationInfo again. The catch covers an index that
                    // no longer exists after the refill.
                    comboBoxShowWait.SelectedIndex = selectedindex;
                }

                catch { }

                System.Windows.Forms.Application.DoEvents();

                flag_updating = false;




                for (int i = 0; i < printers.Length; i++)
                {
                    // Null or empty records are skipped, so no blank rows appear.
                    if (printers[i] == null || printers[i].Length <= 0)
                        continue;

                    string[] values = printers[i].Split('\n');

                    if (values != null)
                    {
                        // Adds a row with one empty cell per column and returns its index, which
                        // is used to address the row's cells below.
                        int index = listView.Items.Add(new string[listView.Columns.Count]);

                        listView.Items[index].ImageIndex = image_printer;

                        // Keeps the whole raw record as the path cell's Value; copy to clipboard
                        // later reads it from here. The visible text of this cell is replaced by
                        // UNCName if one is present.
                        listView.Items[index, 2].Value = printers[i];
                        listView.Items[index, 2].ValueType = WorkTracer.Windows.Forms.ListView.Item.ValueTypeEnum.System_String;

                        // Заполняем информацию по станции
                        for (int j = 0; j < values.Length; j++)
                        {

                            // DefaultPrinter=true switches to the default icon only while the row
                            // still has the plain icon, so an icon already chosen from Attributes
                            // earlier in the record is not overwritten.
                            if(values[j].IndexOf("DefaultPrinter=")==0 &&
                                 values[j].Substring("DefaultPrinter=".Length).ToLower() == "true" &&
                                    listView.Items[index].ImageIndex == image_printer
                                )
                            {
                                listView.Items[index].ImageIndex = image_printer_default;
                            }

                            if (values[j].IndexOf("Attributes=") == 0)
                            {
                                try
                                {
                                    // Bit 4 of the value selects the default icon and bit 8 the
                                    // shared icon. For example 12 has both bits and gets the
                                    // default-shared icon, 8 gets shared only, and 0 leaves the
                                    // current icon. A value that is not a number is ignored by the
                                    // empty catch.
                                    uint attrs = uint.Parse(values[j].Substring("Attributes=".Length));

                                    if((attrs & 4) != 0 && (attrs & 8) == 0 )
                                        listView.Items[index].ImageIndex = image_printer_default;

                                    if ((attrs & 4) != 0 && (attrs & 8) != 0)
                                        listView.Items[index].ImageIndex = image_printer_default_shared;

                                    if ((attrs & 4) == 0 && (attrs & 8) != 0)
                                        listView.Items[index].ImageIndex = image_printer_shared;
                                }
                                catch
                                {

                                }
                            }

                            // Name is written both as the cell Value and as the displayed Text of
                            // column 0.
                            if (values[j].IndexOf("Name=") == 0)
                                listView.Items[index, 0].Value = values[j].Substring("Name=".Length); // Naming

                            if (values[j].IndexOf("Name=") == 0)
                                listView.Items[index, 0].Text = values[j].Substring("Name=".Length); // Naming

                            if (values[j].IndexOf("Status=") == 0)
                            {
                                string status = values[j].Substring("Status=".Length);

                                // An empty status leaves the cell text empty. A numeric status is
                                // mapped to PrinterStatus_N for 0–25 and 1024; other numbers are
                                // shown as the raw digits. Non-numeric text stays as received,
                                // with errorcode left at 0.
                                if (status != null && status.Length > 0)
                                {
                                    int errorcode = 0;

                                    // Код ошибки
                                    try
                                    {
                                        // For example "Status=3" parses to 3, shows the
                                        // PrinterStatus_3 text, and greys the cell because the
                                        // code is not 0. "Status=Idle" fails to parse and shows
                                        // "Idle" uncoloured.
                                        errorcode = int.Parse(status);

                                        switch (errorcode)
                                        {
                                            case 0: status = Localization.Translate("PrinterStatus_0"); break;
                                            case 1: status = Localization.Translate("PrinterStatus_1"); break;
                                            case 2: status = Localization.Translate("PrinterStatus_2"); break;
                                            case 3: status = Localization.Translate("PrinterStatus_3"); break;
                                            case 4: status = Localization.Translate("PrinterStatus_4"); break;
                                            case 5: status = Localization.Translate("PrinterStatus_5"); break;
                                            case 6: status = Localization.Translate("PrinterStatus_6"); break;
                                            case 7: status = Localization.Translate("PrinterStatus_7"); break;
                                            case 8: status = Localization.Translate("PrinterStatus_8"); break;
                                            case 9: status = Localization.Translate("PrinterStatus_9"); break;
                                            case 10: status = Localization.Translate("PrinterStatus_10"); break;
                                            case 11: status = Localization.Translate("PrinterStatus_11"); break;
                                            case 12: status = Localization.Translate("PrinterStatus_12"); break;
                                            case 13: status = Localization.Translate("PrinterStatus_13"); break;
                                            case 14: status = Localization.Translate("PrinterStatus_14"); break;
                                            case 15: status = Localization.Translate("PrinterStatus_15"); break;
                                            case 16: status = Localization.Translate("PrinterStatus_16"); break;
                                            case 17: status = Localization.Translate("PrinterStatus_17"); break;
                                            case 18: status = Localization.Translate("PrinterStatus_18"); break;
                                            case 19: status = Localization.Translate("PrinterStatus_19"); break;
                                            case 20: status = Localization.Translate("PrinterStatus_20"); break;
                                            case 21: status = Localization.Translate("PrinterStatus_21"); break;
                                            case 22: status = Localization.Translate("PrinterStatus_22"); break;
                                            case 23: status = Localization.Translate("PrinterStatus_23"); break;
                                            case 24: status = Localization.Translate("PrinterStatus_24"); break;
                                            case 25: status = Localization.Translate("PrinterStatus_25"); break;
                                            case 1024: status = Localization.Translate("PrinterStatus_1024"); break;
                                        }

                                    }
                                    catch
                                    {
                                    }

                                    // Ошибка есть -  выделяем ее серым цветом
                                    if (errorcode != 0)
                                        listView.Items[index, 1].Color = Color.LightGray;
                                }

                                listView.Items[index, 1].Text = status; // Status
                            }

                            if (values[j].IndexOf("UNCName=") == 0)
                            {
                                // A UNC path overrides the raw record shown in this cell, and the
                                // cell is marked as a Uri value.
                                listView.Items[index, 2].Text = values[j].Substring("UNCName=".Length); // UNC Path
                                listView.Items[index, 2].ValueType = WorkTracer.Windows.Forms.ListView.Item.ValueTypeEnum.System_Uri;
                            }


                            if (values[j].IndexOf("ShareName=") == 0)
                            {
                                listView.Items[index, 3].Text = values[j].Substring("ShareName=".Length); // Share
                            }

                            if (values[j].IndexOf("DriverName=") == 0)
                            {
                                listView.Items[index, 4].Text = values[j].Substring("DriverName=".Length); // Driver
                            }
                        }
                    }
                }


                // Once cached data is shown, a fresh background query is started only for a newly
                // selected workstation, and only if auto reload is enabled.
                if (workstationInfo != LastWorkstationInfo)
                    if (autoconnectandreload)
                        UpdateListBegin(workstationInfo, true);
            }

            // Clears the selection, since rows from the previous workstation are gone, and then
            // sorts by printer name.
            listView.Selection.ItemIndex = -1;
            listView.Selection.ColumnIndex = -1;

            listView.SortByColumn(0, true, false);

            listView.Text = Localization.Translate("PrintersStatusHeader") + " " + workstationInfo.ToString();

            // With no cached records the header says there is no information; this replaces the
            // header set just above.
            if (workstationInfo.Printers == null || workstationInfo.Printers.Length == 0)
                listView.Text = DisplayName.Trim() + " - " + Localization.Translate("NoInformation");

            listView.Refresh();
        }

        /// <summary>
        /// Switches the view back to live data by selecting the blank combo entry, then starts a
        /// foreground reload that can show connection errors. The catch covers an empty combo box,
        /// where index 0 does not exist.
        /// </summary>
        private void buttonShowWait_Click(object sender, EventArgs e)
        {
            if (WorkstationInfo == null)
                return;

            try
            {
                comboBoxShowWait.SelectedIndex = 0;
            }

            catch { }

            UpdateListBegin(WorkstationInfo, false);

            listView.Focus();
        }

        /// <summary>
        /// Drops the cached records and reassigns the workstation to itself. The base setter then
        /// runs again, and with Printers null UpdateWorkstationInfo takes its no-data path.
        /// </summary>
        private void ClearPrinters_Click(object sender, EventArgs e)
        {
            WorkstationInfo.Printers = null;
            WorkstationInfo = WorkstationInfo;
        }

        /// <summary>
        /// A right-click on empty space shows only import, save, refresh and their separators. A
        /// right-click on a printer shows every item enabled, then disables Pause if the status
        /// text equals the translated "paused" text, otherwise disables Resume.
        /// </summary>
        protected void listView_ItemRightClick(WorkTracer.Windows.Forms.ListView.Item item, int item_index, int indent, Rectangle rec)
        {
            if (item == null)
            {
                // Обработка пунктов контекстного меню
                for (int i = 0; i < contextMenu.MenuItems.Count; i++)
                    contextMenu.MenuItems[i].Visible = false;

                menuItemSaveToFile.Visible = true;
                menuItem5.Visible = true;
                menuItemRefresh.Visible = true;
                menuItemImport.Visible = true;
                menuItem1.Visible = true;
            }


            else
            {
                // Обработка пунктов контекстного меню
                for (int i = 0; i < contextMenu.MenuItems.Count; i++)
                {
                    contextMenu.MenuItems[i].Visible = true;
                    contextMenu.MenuItems[i].Enabled = true;
                }

                string status = listView.Items[item_index, 1].Text;

                if (status != null && status == Localization.Translate("PrinterStatusPaused"))
                    menuItemPause.Enabled = false;

                else
                    menuItemResume.Enabled = false;
            }

            contextMenu.Show(this, PointToClient(Cursor.Position));
        }

        /// <summary>
        /// Reassigns the workstation so that UpdateWorkstationInfo runs again and draws the
        /// snapshot picked by date, or live data for the blank entry.
        /// </summary>
        private void comboBoxShowWait_SelectionChangeCommitted(object sender, EventArgs e)
        {
            WorkstationInfo = WorkstationInfo;
        }

        /// <summary>
        /// Copies the selected rows, taken as a contiguous run starting at Selection.ItemIndex, as
        /// plain text and as RTF. A row that fails midway is skipped by the empty catch, though
        /// anything already appended for it stays in the RTF.
        /// </summary>
        private void menuItemCopyToClipboard_Click(object sender, EventArgs e)
        {
            if (listView.Selection.Item == null)
                return;

            string text = "";
            // The RTF header declares code page 1251 and a single Courier New font, which the rows
            // reference as \f0.
            string rtf = @"{\rtf1\ansi\ansicpg1251\deff0\deflang1049{\fonttbl{\f0\fnil\fcharset0 Courier New;}}";

            for (int i = 0; i < listView.Selection.ItemsCount; i++)
            {
                rtf += @"\pard\li100\ri100{";

                try
                {
                    text += (string)listView.Items[listView.Selection.ItemIndex + i, 2].Value;
                    // Appends the two characters backslash and n as a record separator. The two
                    // Replace calls below turn every separator into a space plus a real newline.
                    text += @"\n";

                    // Each row puts the row icon, converted to RTF, before the name, which is
                    // written struck-out and bold and then reset with \strikenone\b0.
                    string image = ImageTools.CovertToRTF(listView.Images[listView.Items[listView.Selection.ItemIndex + i, 0].ImageIndex]) + @"\f0\strike\b ";

                    rtf += image +
                        @"  " + listView.Items[listView.Selection.ItemIndex + i, 0].Text + @"\strikenone\b0";

                    rtf += @"\par";

                    // The raw record is escaped for RTF, and its newlines become paragraph breaks,
                    // so each Key=Value line shows on its own line.
                    rtf += Localization.EncodeRtf((string)listView.Items[listView.Selection.ItemIndex + i, 2].Value).Replace("\n", @"\par ");
                }

                catch { }
            }

            rtf += "}";

            // Worked example: "Name=A⏎Status=0" plus the literal separator has no " ⏎" to protect,
            // so the second Replace gives "Name=A⏎Status=0 ⏎". An existing " ⏎" is first turned
            // into the literal separator and then back into " ⏎", so it is not doubled.
            text = text.Replace(" \n", @"\n");
            text = text.Replace(@"\n", " \n");

            try
            {
                DataObject dataObject = new DataObject();
                dataObject.SetData(DataFormats.Text, text);
                dataObject.SetData(DataFormats.Rtf, rtf);
                // Passing true keeps the data on the clipboard after the application exits.
                Clipboard.SetDataObject(dataObject, true);
            }

            catch { }
        }

        private void menuItemSaveToFile_Click(object sender, EventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Title = Localization.Translate("SaveReportTitle");
            // The chosen extension decides the output format in MakeReport; the default name is a
            // report timestamp followed by the workstation name.
            dlg.Filter = "Word Document (*.doc)|*.doc|Excel Document (*.xls)|*.xls|MHTML Document (*.mhtml)|*.mhtml|XML Document (*.xml)|*.xml|HTML Document (*.html)|*.html";
            dlg.FilterIndex = 0;
            dlg.RestoreDirectory = true;
            dlg.FileName = Tools.GetTimeForReport() + "_" + WorkstationInfo.ToString();

            if (dlg.ShowDialog() == DialogResult.OK && dlg.FileName != null)
                DoReport(dlg.FileName);
        }

        private void menuItemRefresh_Click(object sender, EventArgs e)
        {
            buttonShowWait_Click(this, EventArgs.Empty);
        }

        private void menuItemImport_Click(object sender, EventArgs e)
        {
            ADPrintersImport form = new ADPrintersImport();

            if (form.ShowDialog(this) != DialogResult.OK)
                return;

            ADPrintersImport.Printer[] printers = form.GetSelectedPrinters();

            if (printers == null || printers.Length == 0)
                return;

            foreach (ADPrintersImport.Printer printer in printers)
            {
                // Only paths starting with a backslash are connected. Each selected printer queues
                // its own AddPrinter work item, so with several printers the connections and
                // reloads overlap.
                if (printer != null && printer.uNCName != null && printer.uNCName.Length > 0 && printer.uNCName.Substring(0, 1) == @"\")
                    AddPrinter(WorkstationInfo, printer.uNCName);
            }
        }

        private void menuItemPrintTest_Click(object sender, EventArgs e)
        {
            if (listView.Selection.Item == null || listView.Selection.ItemIndex < 0)
                return;

            // The row's own Value is passed as the printer name; UpdatePrinterProperties returns
            // at once if it is null or empty. The same applies to the Pause, Resume, CancelAllJobs
            // and DeletePrinterConnection handlers below.
            UpdatePrinterProperties(WorkstationInfo, listView.Items[listView.Selection.ItemIndex].Value as string, "PrintTestPage");
        }

        private void menuItemPause_Click(object sender, EventArgs e)
        {
            if (listView.Selection.Item == null || listView.Selection.ItemIndex < 0)
                return;

            UpdatePrinterProperties(WorkstationInfo, listView.Items[listView.Selection.ItemIndex].Value as string, "Pause");
        }

        private void menuItemResume_Click(object sender, EventArgs e)
        {
            if (listView.Selection.Item == null || listView.Selection.ItemIndex < 0)
                return;

            UpdatePrinterProperties(WorkstationInfo, listView.Items[listView.Selection.ItemIndex].Value as string, "Resume");
        }

        private void menuItemClearJobs_Click(object sender, EventArgs e)
        {
            if (listView.Selection.Item == null || listView.Selection.ItemIndex < 0)
                return;

            UpdatePrinterProperties(WorkstationInfo, listView.Items[listView.Selection.ItemIndex].Value as string, "CancelAllJobs");
        }

        private void menuItemDelete_Click(object sender, EventArgs e)
        {
            if (listView.Selection.Item == null || listView.Selection.ItemIndex < 0)
                return;

            UpdatePrinterProperties(WorkstationInfo, listView.Items[listView.Selection.ItemIndex].Value as string, "DeletePrinterConnection");
        }



        #region Стандартные методы отображения, обработки и получения данных о станции

        // Внутренний метод, который обрабатывает полученные данные. 
        protected override void UpdateList(IWorkstation workstation_info, bool in_background)
        {
            // In the background it waits 1000 ms plus Localization.NextRandom() % 500. It then
            // gives up if the user has selected another workstation during the wait, so no stale
            // data is written.
            if (in_background)
            {
                // Задержка для того чтобы другие объекты успели получить статус станции так как информация получается из базы и оказывается старой
                Thread.Sleep(1000 + Localization.NextRandom() % 500);

                if (workstation_info != WorkstationInfo)
                    return;
            }


            string exception;

            // In the background no owner window is passed, because there is no UI interaction
            // there.
            ManagementScopeEx scope = WMICommon.ConnectToWMI(in_background ? null : this, workstation_info.DnsName, out exception);

            // Если престоить соединение не удалось 
            if (scope == null)
            {
                // A foreground failure is always reported. A background failure only shows a
                // tooltip, and only when the workstation is still current, the page is visible,
                // and the error text differs from the "not answering" text.
                if (!in_background)
                    MessagesStream.ShowMessageError(this, exception, Localization.Translate("PrintersPluginName") + "->" + workstation_info.DnsName, workstation_info != WorkstationInfo || in_background);

                if (workstation_info == WorkstationInfo && Visible)
                {
                    if (in_background)
                        if (exception != null && exception != Localization.Translate("WorkstationPrintersPluginNotAnswer"))
                            WorkTracer.Windows.Forms.ToolTipMessage.ShowToolTipWarning(buttonShowWait, exception + " - " + Localization.Translate("WorkstationPrintersPluginNotAnswer"), workstation_info.DnsName + " - " + Description);
                }

                return;
            }

            // After a foreground connect succeeds, other pages subscribed to RequiredReload are
            // notified.
            if (!in_background)
                OnRequiredReload(this);

            // Printers stays unchanged if GetPrinters fails. On success the new records are merged
            // with the cached ones, and the last argument tells MergeList whether this was a
            // foreground refresh.
            string[] printers = null;
            // Получаем уже данные из WMI и записываем их в WorkstationInfo
            if (WMIPrinter.GetPrinters(scope, out printers, out exception, OnProgress, workstation_info, workstation_info))
            {
                workstation_info.Printers = WMIPrinter.MergeList(workstation_info.Printers, printers, !in_background);
            }

        }

        /// <summary>
        /// Runs a WMI Win32_Printer method, named by command and taking no arguments, on every
        /// printer whose caption equals printer_name. The work runs on a thread-pool thread, and
        /// the finally block decides between a reload and a progress reset.
        /// </summary>
        private void UpdatePrinterProperties(IWorkstation workstation_info, string printer_name, string command)
        {
            if (printer_name == null || printer_name.Length <= 0)
                return;

            SetProgress(0);

            ThreadPool.UnsafeQueueUserWorkItem(new WaitCallback((in_value) =>
                {
                    bool OK = false;

                    try
                    {
                        string exception;

                        ManagementScopeEx scope = WMICommon.ConnectToWMI(this, workstation_info.DnsName, out exception);

                        if (scope == null)
                        {
                            MessagesStream.ShowMessageError(this, exception, Localization.Translate("WorkstationPrinters_ErrorMessageHeader") + workstation_info.DnsName, workstation_info != WorkstationInfo);
                            return;
                        }

                        // Escapes the name for a quoted WQL string: "\\srv\HP" becomes
                        // "\\\\srv\\HP" and a quote becomes \', so the name cannot end the literal
                        // early.
                        string escaped_name = printer_name.Replace("\\", "\\\\").Replace("'", "\\'");

                        SelectQuery query = new SelectQuery("SELECT * FROM Win32_printer " + " Where " + " caption" + "='" + escaped_name + "'");
                        ManagementObjectSearcher searcher = null;

                        try
                        {
                            searcher = new ManagementObjectSearcher(scope, query);
                        }

                        catch (Exception e)
                        {
                            MessagesStream.ShowMessageError(this, e.Message, Localization.Translate("WorkstationPrinters_ErrorMessageHeader") + workstation_info.DnsName, workstation_info != WorkstationInfo);
                            return;
                        }

                        try
                        {
                            // Each matching printer is handled on its own, and an exception for
                            // one is reported without stopping the rest. OK becomes true if any
                            // invocation returns 0.
                            foreach (ManagementObject process in searcher.Get())
                            {
                                try
                                {
                                    // The method's return value is unboxed as uint; a different
                                    // boxed type throws and is reported by the catch below.
                                    uint errorcode = (uint)process.InvokeMethod(command, null);

                                    if (workstation_info == WorkstationInfo)
                                        SetProgress(0.8f);

                                    if (errorcode == 0)
                                        OK = true;

                                    else
                                    {
                                        string errormessage = "Error = " + errorcode.ToString();

                                        // Codes 5 and 1801 have localized texts; any other code is
                                        // described by the Win32Exception message for that number.
                                        switch (errorcode)
                                        {
                                            case 0:
                                                errormessage = Localization.Translate("CommandSuccess");
                                                break;

                                            case 5:
                                                errormessage = Localization.Translate("AccessDenied");
                                                break;

                                            case 1801:
                                                errormessage = Localization.Translate("InvalidPrinterName");
                                                break;

                                            default:
                                                errormessage = new System.ComponentModel.Win32Exception(((int)errorcode)).Message;
                                                break;
                                        }

                                        // The dialog appears only while the affected workstation
                                        // is still current.
                                        if (workstation_info == WorkstationInfo)
                                            WorkTracer.Windows.Forms.DlgMessage.Show(this, errormessage, Localization.Translate("WorkstationPrinters_ErrorMessageHeader") + workstation_info.DisplayName);
                                    }
                                }

                                catch (Exception e)
                                {
                                    MessagesStream.ShowMessageError(this, e.Message, Localization.Translate("WorkstationPrinters_ErrorMessageHeader") + workstation_info.DnsName, workstation_info != WorkstationInfo);
                                }
                            }

                            searcher.Dispose();
                        }

                        catch (Exception ex)
                        {
                            MessagesStream.ShowMessageError(this, ex.Message, Localization.Translate("WorkstationPrinters_ErrorMessageHeader") + workstation_info.DnsName, workstation_info != WorkstationInfo);
                        }
                    }

                    finally
                    {
                        // The finally block also runs after the early returns above, where OK is
                        // still false. On success it reloads synchronously with the background
                        // delay, waits another 2 s, and then reassigns WorkstationInfo so the list
                        // redraws with the new state.
                        if (OK)
                        {
                            UpdateList(workstation_info, true);

                            Thread.Sleep(2000);

                            if (workstation_info == WorkstationInfo)
                                WorkstationInfo = WorkstationInfo;
                        }

                        else
                        {
                            // On failure it passes -1 to SetProgress, for the current workstation
                            // only.
                            if (workstation_info == WorkstationInfo)
                                SetProgress(-1f);
                        }
                    }

                }), null);
        }

        /// <summary>
        /// Connects the workstation to a network printer through the static Win32_Printer
        /// AddPrinterConnection method. Errors and the follow-up reload are handled the same way as
        /// in UpdatePrinterProperties.
        /// </summary>
        private void AddPrinter(IWorkstation  workstation_info, string printer_path)
        {
            if (printer_path == null || printer_path.Length <= 0)
                return;

            SetProgress(0);

            ThreadPool.UnsafeQueueUserWorkItem(new WaitCallback((in_value) =>
            {
                bool OK = false;

                try
                {

                    string exception;

                    ManagementScopeEx scope = WMICommon.ConnectToWMI(this, workstation_info.DnsName, out exception);

                    if (scope == null)
                    {
                        MessagesStream.ShowMessageError(this, exception, Localization.Translate("WorkstationPrinters_ErrorMessageHeader") + workstation_info.DnsName, workstation_info != WorkstationInfo);
                        return;
                    }

                    try
                    {
                        ManagementClass remotePrinter = new ManagementClass(scope, new ManagementPath("Win32_Printer"), new ObjectGetOptions());

                        remotePrinter.GetMethodParameters("AddPrinterConnection");

                        object[] parameters = new object[1];

                        // The single argument is the UNC path of the shared printer;
                        // menuItemImport_Click only passes paths that start with a backslash.
                        parameters[0] = printer_path; // Путь до принтера в сетевом ресурсе

                        uint errorcode = (uint)(remotePrinter.InvokeMethod(
                            "AddPrinterConnection", // имя метода WMI для управления удаленными принтерами
                            parameters));

                        if (errorcode == 0)
                        {
                            OK = true;

                            if (workstation_info == WorkstationInfo)
                                SetProgress(1f);
                        }

                        else
                        {
                            string errormessage = null;

                            // Codes 5, 1801 and 1930 have localized texts; any other code is
                            // described by the Win32Exception message.
                            switch (errorcode)
                            {
                                case 5:
                                    errormessage = Localization.Translate("AccessDenied");
                                    break;

                                case 1801:
                                    errormessage = Localization.Translate("InvalidPrinterName");
                                    break;

                                case 1930:
                                    errormessage = Localization.Translate("InvalidAccountName");
                                    break;

                                default:
                                    errormessage = new System.ComponentModel.Win32Exception(((int)errorcode)).Message;
                                    break;
                            }

                            MessagesStream.ShowMessageError(this, errormessage, Localization.Translate("WorkstationPrinters_ErrorMessageHeader") + workstation_info.DnsName, workstation_info != WorkstationInfo);
                        }
                    }

                    catch (Exception ex)
                    {
                        MessagesStream.ShowMessageError(this, ex.Message, Localization.Translate("WorkstationPrinters_ErrorMessageHeader") + workstation_info.DnsName, workstation_info != WorkstationInfo);
                    }
                }

                finally
                {
                    // On success it reloads, waits 2 s and redraws if the workstation is still
                    // current; otherwise it passes -1 to SetProgress.
                    if (OK)
                    {
                        UpdateList(workstation_info, true);

                        Thread.Sleep(2000);

                        if (workstation_info == WorkstationInfo)
                            WorkstationInfo = WorkstationInfo;
                    }

                    else
                    {
                        if (workstation_info == WorkstationInfo)
                            SetProgress(-1f);
                    }
                }
            }), null);
        }

        #endregion Стандартные методы отображения, обработки и получения данных о станции

        private void DoReport(string file_name)
        {
            if (reportHandler == null)
                reportHandler = new ReportHandler(MakeReport);

            // BeginInvoke runs MakeReport asynchronously on a thread-pool thread, so the save
            // dialog returns at once while the file is written.
            reportHandler.BeginInvoke(file_name, null, null);
        }

        /// <summary>
        /// Builds an XML report from the list as it currently looks, with icons stored as BMP, then
        /// saves it in the format given by the file name and opens the file if saving succeeds.
        /// </summary>
        private void MakeReport(string file_name)
        {
            string header = Localization.Translate("PrintersStatusHeader") + " " + WorkstationInfo.ToString();

            XmlDocument document = WorkTracer.Reporting.Report.MakeXmlReportFromListView(listView, header, ImageFormat.Bmp);

            if (document != null)
            {
                bool saved = false;

                // The extension is found by substring, and the first match in this order wins:
                // .xml, .html/.htm, .mhtml/.mht, .doc, .xls. For example "a.xml.doc" is saved as
                // XML, and ".docx" or ".xlsx" also match .doc or .xls. A name with none of these
                // writes nothing.
                if (file_name.ToLower().IndexOf(".xml") > 0)
                    saved = WorkTracer.Reporting.Report.SaveReportAsXmlFile(document, file_name);

                else if (file_name.ToLower().IndexOf(".html") > 0 || file_name.ToLower().IndexOf(".htm") > 0)
                    saved = WorkTracer.Reporting.Report.SaveReportAsHtmlFile(document, file_name);

                else if (file_name.ToLower().IndexOf(".mhtml") > 0 || file_name.ToLower().IndexOf(".mht") > 0)
                    saved = WorkTracer.Reporting.Report.SaveReportAsMHtmlFile(document, file_name);

                else if (file_name.ToLower().IndexOf(".doc") > 0)
                    saved = WorkTracer.Reporting.Report.SaveReportAsDocFile(document, file_name);

                else if (file_name.ToLower().IndexOf(".xls") > 0)
                    saved = WorkTracer.Reporting.Report.SaveReportAsExcelFile(document, file_name);

                // Process.Start opens the saved file with the application associated with its
                // extension.
                if (saved)
                    System.Diagnostics.Process.Start(file_name);
            }
        }
    }
}
