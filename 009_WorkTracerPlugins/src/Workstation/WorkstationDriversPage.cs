/*
 * Shows the drivers of one workstation in a custom list view, with a history drop-down and a
 * context menu that controls the selected driver over WMI. UpdateWorkstationInfo rebuilds the rows
 * from the workstation's cached Drivers array, or from a stored snapshot picked in the drop-down.
 * When nothing is cached, or the settings ask for it, it starts a background load through
 * UpdateListBegin. The UpdateList override connects over WMI, fetches the driver list and merges
 * it into info.Drivers. Each menu action reads a key from the selected row's record and starts a
 * worker through a cached delegate's BeginInvoke. The worker connects, sends one command, reports
 * progress and, on success, reloads the list. WorkstationInfo is compared by reference throughout,
 * so progress and warnings are only shown for the workstation still on screen.
 */
#region

using System;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using CyraTia.DataBase;
using l;
using WorkTracer;
using WorkTracer.Data;
using WorkTracer.Plugin;
using WorkTracer.Reporting;
using WorkTracer.Windows.WMI;
using 儺;

#endregion

namespace WorkTracerPlugins.Workstation
{
    /// <summary>
    /// Plugin page in the Workstation category. Members used here without a declaration
    /// (WorkstationInfo, LastWorkstationInfo, SetProgress, OnProgress, UpdateListBegin,
    /// OnRequiredReload) are inherited from WorkstationControlPlugin.
    /// </summary>
    public class WorkstationDriversPage : WorkstationControlPlugin
    {
        #region Designer

        /// <summary>
        /// Fills the whole page. Each row is one driver, and the row's Value keeps the raw
        /// newline-separated record string that the columns and menu actions are read from.
        /// </summary>
        private WorkTracer.Windows.Forms.ListView                   listView;
        /// <summary>
        /// Starts hidden; the page itself never toggles it, and progress is reported only through
        /// SetProgress.
        /// </summary>
        private System.Windows.Forms.ProgressBar                    progressBar;
        private WorkTracer.Windows.Forms.Button                     buttonReload;
        private WorkTracer.Windows.Forms.ContextMenu                contextMenuList;
        private WorkTracer.Windows.Forms.MenuItem                   menuItemReload;
        private WorkTracer.Windows.Forms.MenuItem                   menuItemStart;
        private WorkTracer.Windows.Forms.MenuItem                   menuItemStop;
        private WorkTracer.Windows.Forms.MenuItem                   menuItemPause;
        private WorkTracer.Windows.Forms.MenuItem                   menuItemRestart;
        private WorkTracer.Windows.Forms.MenuItem                   menuItemSeparator6;
        private WorkTracer.Windows.Forms.MenuItem                   menuItemSeparator1;
        private WorkTracer.Windows.Forms.MenuItem                   menuItemResume;
        private WorkTracer.Windows.Forms.MenuItem                   menuItemStartMode;
        private WorkTracer.Windows.Forms.MenuItem                   menuItemAutomatic;
        private WorkTracer.Windows.Forms.MenuItem                   menuItemManual;
        private WorkTracer.Windows.Forms.MenuItem                   menuItemDisabled;
        private WorkTracer.Windows.Forms.MenuItem                   menuItemSeparator5;
        private WorkTracer.Windows.Forms.MenuItem                   menuItemExport;
        private WorkTracer.Windows.Forms.MenuItem                   menuItemSeparator4;
        private WorkTracer.Windows.Forms.MenuItem                   menuItemBoot;
        private WorkTracer.Windows.Forms.MenuItem                   menuItemSystem;
        private WorkTracer.Windows.Forms.MenuItem                   menuItemCommand;
        /// <summary>
        /// Sorted drop-down list. Its first entry is an empty string standing for the live list,
        /// and every other entry is the DateTime of a stored snapshot; the selected entry decides
        /// which list UpdateWorkstationInfo shows.
        /// </summary>
        private WorkTracer.Windows.Forms.ComboBox                   comboBoxHistory;
        private System.Windows.Forms.Label                          labelHistory;
        private WorkTracer.Windows.Forms.MenuItem                   menuItemSeparator3;
        private WorkTracer.Windows.Forms.MenuItem                   menuItemSeparator2;
        private WorkTracer.Windows.Forms.MenuItem                   menuItemCopy;
        private System.ComponentModel.Container components;

        /// <summary>
        /// Image indices returned by listView.Images.Add in CustomInitialize, chosen per row for
        /// column 1 by comparing the lowered driver type text against fixed names.
        /// </summary>
        private int  driverTypeImage1;
        private int  driverTypeImage2;
        private int  driverTypeImage3;
        private int  driverTypeImage4;
        private int  driverTypeImage5;
        private int  driverTypeImage6;
        private int  driverTypeImage7;
        #endregion

        /// <summary>
        /// Raised only around the restore of the history selection in UpdateWorkstationInfo,
        /// including the Application.DoEvents pump, and cleared right after it.
        /// </summary>
        private bool updatingHistory;

        /// <summary>
        /// Created on first use and reused; each one wraps a worker method so the UI thread can
        /// start it with BeginInvoke and return at once.
        /// </summary>
        private ExecuteCommandDelegate   executeCommandHandler;
        private RestartDelegate          restartHandler;
        private ChangeStartModeDelegate  changeStartModeHandler;
        private UserControlDelegate      userControlHandler;
        private ExportReportDelegate     exportReportHandler;

        public override string DisplayName
        {
            // Built from two pieces; its trimmed value also starts the list caption when the
            // workstation has no drivers.
            get { return 冼.徝(冾.循(" ")) + 冾.循("ᙽᙾ"); }
        }

        public override Image Image
        {
            get { return 冼.徘(冾.循("ᨃᨤᨦ")); }
        }

        public override string Description
        {
            get { return 冼.徝(冾.循("ᙇᙅᙎᙏ")); }
        }

        public override PluginCategory Category
        {
            get { return PluginCategory.Workstation; }
        }

        public override int Index
        {
            get { return 12; }
        }

        /// <summary>
        /// InitializeComponent must run first, because CustomInitialize sets texts, images and
        /// columns on the controls it creates.
        /// </summary>
        public WorkstationDriversPage()
        {
            InitializeComponent();

            CustomInitialize();
        }

        /// <summary>
        ///     清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here before the base class does its own
            // cleanup.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        ///     设计器支持所需的方法 - 不要使用代码编辑器修改
        ///     此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.listView = new WorkTracer.Windows.Forms.ListView();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.buttonReload = new WorkTracer.Windows.Forms.Button();
            this.contextMenuList = new WorkTracer.Windows.Forms.ContextMenu();
            this.menuItemStart = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItemStop = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItemPause = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItemResume = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItemRestart = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItemSeparator1 = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItemCommand = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItemSeparator2 = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItemStartMode = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItemBoot = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItemSystem = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItemAutomatic = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItemManual = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItemDisabled = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItemSeparator3 = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItemCopy = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItemSeparator4 = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItemExport = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItemSeparator5 = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItemReload = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItemSeparator6 = new WorkTracer.Windows.Forms.MenuItem();
            this.comboBoxHistory = new WorkTracer.Windows.Forms.ComboBox();
            this.labelHistory = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //
            // list
            //
            this.listView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.listView.ColumnFont = new System.Drawing.Font(冾.循("ᚬᚻᛊᛉ"), 10F);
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
            this.listView.ItemHeight = 20;
            this.listView.ItemTextColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.listView.Location = new System.Drawing.Point(0, 0);
            this.listView.Name = 冾.循("ᙸᙦᙊᙩ");
            this.listView.SecondColor = System.Drawing.Color.DarkGray;
            this.listView.SelectedColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(208)))), ((int)(((byte)(225)))));
            this.listView.Size = new System.Drawing.Size(928, 756);
            this.listView.TabIndex = 0;
            this.listView.Theme = WorkTracer.Windows.Forms.ControlThemes.ElleLor;
            this.listView.VisibleChanged += new System.EventHandler(this.listView_VisibleChanged);
            this.listView.ItemDoubleClick += new WorkTracer.Windows.Forms.ListView.ItemDoubleClickHandler(this.listView_ItemDoubleClick);
            this.listView.ItemRightClick += new WorkTracer.Windows.Forms.ListView.ItemRightClickHandler(this.listView_ItemRightClick);
            //
            // progressBar
            //
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.ForeColor = System.Drawing.Color.RoyalBlue;
            this.progressBar.Location = new System.Drawing.Point(673, 712);
            this.progressBar.Name = 冾.循("ᙽᙾᙿ ");
            this.progressBar.Size = new System.Drawing.Size(236, 16);
            this.progressBar.TabIndex = 5;
            this.progressBar.Value = 30;
            this.progressBar.Visible = false;
            //
            // buttonReload
            //
            this.buttonReload.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonReload.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            this.buttonReload.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonReload.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonReload.Location = new System.Drawing.Point(835, 731);
            this.buttonReload.Name = 冾.循("ᙾᙿᙪᙫ");
            this.buttonReload.SecondColor = System.Drawing.Color.DarkGray;
            this.buttonReload.Size = new System.Drawing.Size(90, 22);
            this.buttonReload.TabIndex = 6;
            this.buttonReload.Text = 冾.循("ᙵᙴᙷ");
            this.buttonReload.Click += new System.EventHandler(this.buttonReload_Click);
            //
            // containerMenuList
            //
            this.contextMenuList.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            this.contextMenuList.ItemHeight = 20;
            this.contextMenuList.MenuItems.AddRange(new WorkTracer.Windows.Forms.MenuItem[] {
            this.menuItemStart,
            this.menuItemStop,
            this.menuItemPause,
            this.menuItemResume,
            this.menuItemRestart,
            this.menuItemSeparator1,
            this.menuItemCommand,
            this.menuItemSeparator2,
            this.menuItemStartMode,
            this.menuItemSeparator3,
            this.menuItemCopy,
            this.menuItemSeparator4,
            this.menuItemExport,
            this.menuItemSeparator5,
            this.menuItemReload});
            this.contextMenuList.SecondColor = System.Drawing.Color.DarkGray;
            this.contextMenuList.Theme = WorkTracer.Windows.Forms.ControlThemes.ElleLor;
            this.contextMenuList.WidthMin = 0;
            //
            // menuItemStart
            //
            this.menuItemStart.ID = 0;
            this.menuItemStart.Image = null;
            this.menuItemStart.Index = 0;
            this.menuItemStart.OwnerDraw = true;
            this.menuItemStart.Text = 冾.循("ᙸᙹᚕᚖᚕᚗᚘᚕᚗᚅᚄᚒᚓᚙᚚᚂᚃᛂᛆᚙ᚛᚜ᚏ᚟ᚠᚑᚠᚑᚠᚥᚦᚌᚘᚌᚅᚂᛇᚪᚍᚍᚫᚬᚔᚭᚄᚌᚄᚪᚢᚣᛋᚤᚦᛈᛉᛊᛉᛀᛁᚮᚯᛌᛍᛎᛏᛐᛑᛒᚕᛓᛔᚕᚗᚯᛋᛕᛗᚮᚃᚄᛘᚔᛙᛚᛐᛢᛋᛣᛋᛕᛗᛋᛕᛤᚅᚄᛦᛗᚘᛔᛔᛜᛦᛋᛕᛗᛠᚐ");
            this.menuItemStart.Value = null;
            this.menuItemStart.Click += new System.EventHandler(this.menuItemStart_Click);
            //
            // menuItemStop
            //
            this.menuItemStop.ID = 0;
            this.menuItemStop.Image = null;
            this.menuItemStop.Index = 1;
            this.menuItemStop.OwnerDraw = true;
            this.menuItemStop.Text = 冾.循("ᙸᙻᛥᛦᛥᛧ᚝ᛥᛧᛨᛩᛨᛨᛙᛀᛅᛍᛃᛌ᚝ᛜᛎᛝᛏᛇᛎᛡᛠᛩᛣᛤᛥᛥᚦᛈᛕᛝᛏᛇᛟᛟᛉ");
            this.menuItemStop.Value = null;
            this.menuItemStop.Click += new System.EventHandler(this.menuItemStop_Click);
            //
            // menuItemPause
            //
            this.menuItemPause.ID = 0;
            this.menuItemPause.Image = null;
            this.menuItemPause.Index = 2;
            this.menuItemPause.OwnerDraw = true;
            this.menuItemPause.Text = 冾.循("ᙸᙻᛥᛦᛥᛧ᚝ᛥᛧᛨᛩᛨᛨᛙᛀᛅᛍᛃᛌ᚝᛬ᛪᛩᛥᛦᛥ᛭ᛩᛤᛥᛥᚦᛈᛉᛣ");
            this.menuItemPause.Value = null;
            this.menuItemPause.Click += new System.EventHandler(this.menuItemPause_Click);
            //
            // menuItemResume
            //
            this.menuItemResume.ID = 0;
            this.menuItemResume.Image = null;
            this.menuItemResume.Index = 3;
            this.menuItemResume.OwnerDraw = true;
            this.menuItemResume.Text = 冾.循("ᙸᙻᛥᛦᛥᛧ᚝ᛥᛧᛨᛩᛨᛨᛙᛀᛅᛍᛃᛌ᚝᛬ᛪᛩᛥᛦᛥ᛭ᛩᛥᛮᛩᛤᛥᛥᚦᛈᛉᛥᛏᛃᛈ");
            this.menuItemResume.Value = null;
            this.menuItemResume.Click += new System.EventHandler(this.menuItemResume_Click);
            //
            // menuItemRestart
            //
            this.menuItemRestart.ID = 0;
            this.menuItemRestart.Image = null;
            this.menuItemRestart.Index = 4;
            this.menuItemRestart.OwnerDraw = true;
            this.menuItemRestart.Text = 冾.循("ᙸᙻᛥᛦᛥᛧ᚝ᛥᛧᛨᛩᛨᛨᛙᛀᛅᛍᛃᛌ᚝ᛜᛐᛛᛥᛚᛩᛤᛥᛥᚦᛈᛕᛯᛈ");
            this.menuItemRestart.Value = null;
            this.menuItemRestart.Click += new System.EventHandler(this.menuItemRestart_Click);
            //
            // menuItemSeparator1
            //
            this.menuItemSeparator1.ID = 0;
            this.menuItemSeparator1.Image = null;
            this.menuItemSeparator1.Index = 5;
            this.menuItemSeparator1.OwnerDraw = true;
            this.menuItemSeparator1.Text = 冾.循("ᚊ");
            this.menuItemSeparator1.Value = null;
            //
            // menuItemCommand
            //
            this.menuItemCommand.ID = 0;
            this.menuItemCommand.Image = null;
            this.menuItemCommand.Index = 6;
            this.menuItemCommand.OwnerDraw = true;
            this.menuItemCommand.Text = 冾.循("ᙸᙻᛥᛦᛥᛧ᚝ᛥᛧᛨᛩᛨᛨᛙᛀᛅᛍᛃᛌ᚝ᛯᛎᛉᛈᛤ᛭ᛩᛣᛤᛥᛥᚦᛈᛉᛕᛋᛙᚁᛊᛃᛃᛌᛰᛜᛰᛜᛋᛏᛑᛢᛥᛃᛈᛊᚃᛊ");
            this.menuItemCommand.Value = null;
            this.menuItemCommand.Click += new System.EventHandler(this.menuItemCommand_Click);
            //
            // menuItemSeparator2
            //
            this.menuItemSeparator2.Index = 7;
            this.menuItemSeparator2.OwnerDraw = true;
            this.menuItemSeparator2.Text = 冾.循("ᚊ");
            //
            // menuItemStartMode
            //
            this.menuItemStartMode.ID = 0;
            this.menuItemStartMode.Image = null;
            this.menuItemStartMode.Index = 8;
            this.menuItemStartMode.MenuItems.AddRange(new WorkTracer.Windows.Forms.MenuItem[] {
            this.menuItemBoot,
            this.menuItemSystem,
            this.menuItemAutomatic,
            this.menuItemManual,
            this.menuItemDisabled});
            this.menuItemStartMode.OwnerDraw = true;
            this.menuItemStartMode.Text = 冾.循("ᙸᙻᛥᛦᛥᛧ᚝ᛥᛧᛨᛩᛨᛨᛙᛀᛅᛍᛃᛌᛱᛴᛥᛩ᚞ᛯᛎᛉᛈᛤ᛭ᛩᛤᛥᛥᚦᛈᛉᛜᚍᛉᛉᛋᛉᛈᛩᛤᛥᛥᚦᛈᛉᛉᛍᛤᛔ");
            this.menuItemStartMode.Value = null;
            //
            // menuItemBoot
            //
            this.menuItemBoot.ID = 0;
            this.menuItemBoot.Image = null;
            this.menuItemBoot.Index = 0;
            this.menuItemBoot.OwnerDraw = true;
            this.menuItemBoot.Text = 冾.循("ᙸᙻᛥᛦᛥᛧ᚝ᛥᛧᛨᛩᛨᛨᛙᛀᛅᛍᛃᛌᛱᛴᛥᛩ᚞ᛱᛴᛌᛙᛀᛈᛩᛤᛥᛥᚦᛈᛉᛕᛯᛏᛉᛅᛉᛙᛦᛋᛩᛜᛗᛏᛌᛕᛋᛕᛯᛏᛉᛅᛉᛙᛌᛯᛏᛉᛅᛦᛌᛦᛍᛩᛙᛛᛥᛟᛏᛈᛐᚍᛉᛉᛋᛉᛈᛠᚔᚔ");
            this.menuItemBoot.Value = null;
            this.menuItemBoot.Click += new System.EventHandler(this.menuItemBoot_Click);
            //
            // menuItemSystem
            //
            this.menuItemSystem.ID = 0;
            this.menuItemSystem.Image = null;
            this.menuItemSystem.Index = 1;
            this.menuItemSystem.OwnerDraw = true;
            this.menuItemSystem.Text = 冾.循("ᙸᙻᛥᛦᛥᛧ᚝ᛥᛧᛨᛩᛨᛨᛙᛀᛅᛍᛃᛌᛱᛴᛥᛩ᚞ᛱᛴᛌᛙᛀᛈᛩᛤᛥᛥᚦᛈᛉᛕᛯᛏᛉᛅᛉᛙᛦᛋᛩᛜᛗᛏᛌᛕᛋᛕᛯᛏᛉᛅᛉᛙᛌᛯᛏᛉᛅᛦᛌᛦᛍᛩᛙᛛᛥᛞᛉᛥᛏᛙᛝᛃ");
            this.menuItemSystem.Value = null;
            this.menuItemSystem.Click += new System.EventHandler(this.menuItemSystem_Click);
            //
            // menuItemAutomatic
            //
            this.menuItemAutomatic.ID = 0;
            this.menuItemAutomatic.Image = null;
            this.menuItemAutomatic.Index = 2;
            this.menuItemAutomatic.OwnerDraw = true;
            this.menuItemAutomatic.Text = 冾.循("ᙸᙻᛥᛦᛥᛧ᚝ᛥᛧᛨᛩᛨᛨᛙᛀᛅᛍᛃᛌᛱᛴᛥᛩ᚞ᛱᛴᛌᛙᛀᛈᛩᛤᛥᛥᚦᛈᛉᛕᛯᛏᛉᛅᛉᛙᛦᛋᛩᛜᛗᛏᛌᛕᛋᛕᛯᛏᛉᛅᛉᛙᛌᛯᛏᛉᛅᛦᛌᛦᛍᛩᛙᛛᛥᛖᛉᛋᛑᛟᛉᛍ");
            this.menuItemAutomatic.Value = null;
            this.menuItemAutomatic.Click += new System.EventHandler(this.menuItemAutomatic_Click);
            //
            // menuItemManual
            //
            this.menuItemManual.ID = 0;
            this.menuItemManual.Image = null;
            this.menuItemManual.Index = 3;
            this.menuItemManual.OwnerDraw = true;
            this.menuItemManual.Text = 冾.循("ᙸᙻᛥᛦᛥᛧ᚝ᛥᛧᛨᛩᛨᛨᛙᛀᛅᛍᛃᛌᛱᛴᛥᛩ᚞ᛱᛴᛌᛙᛀᛈᛩᛤᛥᛥᚦᛈᛉᛕᛯᛏᛉᛅᛉᛙᛦᛋᛩᛜᛗᛏᛌᛕᛋᛕᛯᛏᛉᛅᛉᛙᛌᛯᛏᛉᛅᛦᛌᛦᛍᛩᛙᛛᛥᛝᛃᛌᛍᛏ");
            this.menuItemManual.Value = null;
            this.menuItemManual.Click += new System.EventHandler(this.menuItemManual_Click);
            //
            // menuItemDisabled
            //
            this.menuItemDisabled.ID = 0;
            this.menuItemDisabled.Image = null;
            this.menuItemDisabled.Index = 4;
            this.menuItemDisabled.OwnerDraw = true;
            this.menuItemDisabled.Text = 冾.循("ᙸᙻᛥᛦᛥᛧ᚝ᛥᛧᛨᛩᛨᛨᛙᛀᛅᛍᛃᛌᛱᛴᛥᛩ᚞ᛱᛴᛌᛙᛀᛈᛩᛤᛥᛥᚦᛈᛉᛕᛯᛏᛉᛅᛉᛙᛦᛋᛩᛜᛗᛏᛥᛙᛀᛈᛩᛤᛥᛥᚦᛈᛉᛕᛋᛕᚋᚌ");
            this.menuItemDisabled.Value = null;
            this.menuItemDisabled.Click += new System.EventHandler(this.menuItemDisabled_Click);
            //
            // menuItemSeparator3
            //
            this.menuItemSeparator3.Index = 9;
            this.menuItemSeparator3.OwnerDraw = true;
            this.menuItemSeparator3.Text = 冾.循("ᚊ");
            //
            // menuItemCopy
            //
            this.menuItemCopy.Index = 10;
            this.menuItemCopy.OwnerDraw = true;
            this.menuItemCopy.Text = 冾.循("");
            this.menuItemCopy.Click += new System.EventHandler(this.menuItemCopy_Click);
            //
            // menuItemSeparator4
            //
            this.menuItemSeparator4.ID = 0;
            this.menuItemSeparator4.Image = null;
            this.menuItemSeparator4.Index = 11;
            this.menuItemSeparator4.OwnerDraw = true;
            this.menuItemSeparator4.Text = 冾.循("ᚊ");
            this.menuItemSeparator4.Value = null;
            //
            // menuItemExport
            //
            this.menuItemExport.ID = 0;
            this.menuItemExport.Image = null;
            this.menuItemExport.Index = 12;
            this.menuItemExport.OwnerDraw = true;
            this.menuItemExport.Text = 冾.循("ᙸᙻᛥᛦᛥᛧ᚝ᛥᛧᛨᛩᛨᛨᛙᛀᛅᛍᛃᛌ᚝᛬ᛪᛩᛥᛦᛥ᛭ᛩᛥᛯᛩ᚝ᛡᛠᛠᛩᛩᛰᛩᛩᛌᛕᛋ⒂ᛰᛱᛲᛳᛥᛩᛱᛴᛥᛩ᚞ᛰᛴᛩᛱᛴᛥᛩᛥᚦᛈᛉ᛭Ⲇⲇ⒜ᙪᛉᛋᛯᛰᛉᛏ᛭ᛜ᛫᚞ᛰᛰᛯᛨᛠᛠᛩᛩᛰᛩᛩᛌᛕᛋ⒂⒀");
            this.menuItemExport.Value = null;
            this.menuItemExport.Click += new System.EventHandler(this.menuItemExport_Click);
            //
            // menuItemSeparator5
            //
            this.menuItemSeparator5.ID = 0;
            this.menuItemSeparator5.Image = null;
            this.menuItemSeparator5.Index = 13;
            this.menuItemSeparator5.OwnerDraw = true;
            this.menuItemSeparator5.Text = 冾.循("ᚊ");
            this.menuItemSeparator5.Value = null;
            //
            // menuItemUpdate
            //
            this.menuItemReload.ID = 0;
            this.menuItemReload.Image = null;
            this.menuItemReload.Index = 14;
            this.menuItemReload.OwnerDraw = true;
            this.menuItemReload.Text = 冾.循("ᙸᙻᛥᛦᛥᛧ᚝ᛥᛧᛨᛩᛨᛨᛙᛀᛅᛍᛃᛌ᚝ᛡᛔᛃᛎᛉᛩᛥᛦᛥ᛭ᛩᛣᛤᛥᛥᚦᛈᛉᛩᛈⱷⱸᛃᛌᛟᛡᛈᛍᛃ");
            this.menuItemReload.Value = null;
            this.menuItemReload.Click += new System.EventHandler(this.menuItemReload_Click);
            //
            // menuItemSeparator6
            //
            this.menuItemSeparator6.ID = 0;
            this.menuItemSeparator6.Image = null;
            this.menuItemSeparator6.Index = -1;
            this.menuItemSeparator6.OwnerDraw = true;
            this.menuItemSeparator6.Text = 冾.循("ᚊ");
            this.menuItemSeparator6.Value = null;
            //
            // combox
            //
            this.comboBoxHistory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxHistory.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboBoxHistory.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxHistory.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            this.comboBoxHistory.Image = null;
            this.comboBoxHistory.Location = new System.Drawing.Point(673, 731);
            this.comboBoxHistory.Name = 冾.循("ⱹⱺⱻⱼ");
            this.comboBoxHistory.SecondColor = System.Drawing.Color.DarkGray;
            this.comboBoxHistory.Size = new System.Drawing.Size(156, 21);
            this.comboBoxHistory.Sorted = true;
            this.comboBoxHistory.TabIndex = 11;
            this.comboBoxHistory.Theme = WorkTracer.Windows.Forms.ControlThemes.ElleLor;
            this.comboBoxHistory.SelectionChangeCommitted += new System.EventHandler(this.comboBoxHistory_SelectionChangeCommitted);
            //
            // label1
            //
            this.labelHistory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.labelHistory.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.labelHistory.Location = new System.Drawing.Point(557, 734);
            this.labelHistory.Name = 冾.循("ⱽⱾⱿⲀ");
            this.labelHistory.Size = new System.Drawing.Size(110, 13);
            this.labelHistory.TabIndex = 12;
            this.labelHistory.Text = 冾.循("ⲁⲂⲃⲄ");
            this.labelHistory.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            //
            // WorkstationDriversPage
            //
            this.Controls.Add(this.labelHistory);
            this.Controls.Add(this.comboBoxHistory);
            this.Controls.Add(this.buttonReload);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.listView);
            this.Name = 冾.循("ⳟⳠⳡ");
            this.Size = new System.Drawing.Size(928, 756);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Finishes setup after the designer code: it passes each menu text through 冼.徝 and stores
        /// the result back, adds the columns, registers images in a fixed order and subscribes to
        /// the reload event.
        /// </summary>
        protected void CustomInitialize()
        {
            buttonReload.Image = 冼.徘(冾.循("ᨃᨤᨦ"));
            // Both calls hand the whole control, rather than a string, to 冼.徝 and ignore any
            // result.
            冼.徝(buttonReload);
            冼.徝(labelHistory);

            menuItemCopy.Image = 冼.徘(冾.循(""));

            this.menuItemStart.Text = 冼.徝(this.menuItemStart.Text);
            this.menuItemStop.Text = 冼.徝(this.menuItemStop.Text);
            this.menuItemPause.Text = 冼.徝(this.menuItemPause.Text);
            this.menuItemResume.Text = 冼.徝(this.menuItemResume.Text);
            this.menuItemRestart.Text = 冼.徝(this.menuItemRestart.Text);
            this.menuItemCommand.Text = 冼.徝(this.menuItemCommand.Text);
            this.menuItemStartMode.Text = 冼.徝(this.menuItemStartMode.Text);
            this.menuItemBoot.Text = 冼.徝(this.menuItemBoot.Text);
            this.menuItemSystem.Text = 冼.徝(this.menuItemSystem.Text);
            this.menuItemAutomatic.Text = 冼.徝(this.menuItemAutomatic.Text);
            this.menuItemManual.Text = 冼.徝(this.menuItemManual.Text);
            this.menuItemDisabled.Text = 冼.徝(this.menuItemDisabled.Text);
            this.menuItemExport.Text = 冼.徝(this.menuItemExport.Text);
            this.menuItemReload.Text = 冼.徝(this.menuItemReload.Text);
            this.menuItemCopy.Text = 冼.徝(this.menuItemCopy.Text);

            // Column 0 holds the type text, column 1 the file, column 2 the state and column 3 the
            // start mode, as UpdateWorkstationInfo and the right-click handler read them. The
            // widths are 150, 250, 90 and 90 pixels.
            this.listView.Columns.Add(冼.徝(冾.循("ⲉⲊⲋⲌⲍⲎⲏ")), 150);
            this.listView.Columns.Add(冼.徝(冾.循("ⲐⲑⲒⲓⲔⲕⲖ")), 250);
            this.listView.Columns.Add(冼.徝(冾.循("ⲗⲘⲙⲚⲛⲜⲝⲞⲟ")), 90);
            this.listView.Columns.Add(冼.徝(冾.循("ⲡⲢⲣⲤⲥⲦⲧⲨⲩⲪⲫⲬⲭⲮⲯⲰⲱⲲⲳⲴ")), 90);

            // Image
            this.listView.Images.Add(冼.徘(冾.循("ⲵⲶⲷ")));
            this.listView.Images.Add(冼.徘(冾.循("ⲸⲹⲺⲻⲼⲽⲾ")));
            this.listView.Images.Add(冼.徘(冾.循("ⲿⳀⳁⳂⳃ")));
            this.listView.Images.Add(冼.徘(冾.循("ⳅⳇⳆⳈ")));
            this.listView.Images.Add(冼.徘(冾.循("ⳄⳉⳊⳋⳌⳍ")));
            // The type icons come after the five fixed ones, so their indices are kept in fields
            // instead of being written as literals.
            driverTypeImage1 = this.listView.Images.Add(冼.徘(冾.循("ᙉᙊᙋᙌᙍᙎ.png")));
            driverTypeImage2 = this.listView.Images.Add(冼.徘(冾.循("ᙇᙈᙉᙊᙋᙌᙍ.png")));
            driverTypeImage3 = this.listView.Images.Add(冼.徘(冾.循("ᙇᙈᙉᙊᙋᙌᙍᙎ")));
            driverTypeImage4 = this.listView.Images.Add(冼.徘(冾.循("ᙏᙐᙑᙒᙓᙔᙕᙖ")));
            driverTypeImage5 = this.listView.Images.Add(冼.徘(冾.循("ᙛᙜᙝᙞᙟ")));
            driverTypeImage6 = this.listView.Images.Add(冼.徘(冾.循("ᙡᙢᙣᙤᙥᙦᙧᙧᙨᙩᙪ.png")));
            driverTypeImage7 = this.listView.Images.Add(冼.徘(冾.循("ᙢᙣᙤᙥᙦᙧ")));

            menuItemStart.Image = 冼.徘(冾.循("ᙝᙞᙟ"));
            menuItemStop.Image = 冼.徘(冾.循("ᙜᙞᙟ"));
            menuItemPause.Image = 冼.徘(冾.循("ᙝᙞᙟ"));
            menuItemResume.Image = 冼.徘(冾.循("ᙝᙞᙟ"));
            menuItemRestart.Image = 冼.徘(冾.循("ᙜᙞᙟ"));
            menuItemCommand.Image = 冼.徘(冾.循("ᙑᙒᙓ"));
            menuItemReload.Image = 冼.徘(冾.循("ᙞᙟ"));
            menuItemExport.Image = 冼.徘(冾.循("ᙞᙟ"));

            // The event is static, so this subscription is shared with every
            // WorkstationControlPlugin page and outlives the instance unless it is removed
            // elsewhere.
            WorkstationControlPlugin.RequiredReload += new RequiredReloadHandle(WorkstationControlPlugin_RequiredReload);
        }


        /// <summary>
        ///     更新指定工作站的數據
        /// </summary>
        /// <param name="info">指定工作站</param>
        public override void UpdateWorkstationInfo(IWorkstation info)
        {
            // Rows are cleared before any check, so every path, including a null workstation,
            // leaves no stale drivers on screen.
            this.listView.Items.Clear();

            // With no workstation the caption is cleared and the history drop-down is left
            // untouched.
            if (info == null)
            {
                this.listView.Text = null;
                return;
            }

            // The first setting governs fetching when nothing is cached yet; the second governs
            // refetching when cached drivers are already shown.
            bool automaticConnectAndLoaded = false, needAutomaticReload = false;

            automaticConnectAndLoaded = WorkTracerDataBaseTools.Settings.EnableAutoConnectAndLoad;
            needAutomaticReload = WorkTracerDataBaseTools.Settings.EnableAutoConnectAndReLoad;


            // With nothing cached, a background load starts only when the workstation differs from
            // LastWorkstationInfo and auto-load is on, so showing the same empty workstation again
            // does not reconnect every time.
            if (info.Drivers == null || info.Drivers.Length == 0)
            {
                if (info != LastWorkstationInfo)
                    if (automaticConnectAndLoaded)
                    {
                        UpdateListBegin(WorkstationInfo, true);
                    }
            }
            else
            {
                // Starts as the cached live list and is replaced below only if a stored snapshot
                // matches the selected stamp.
                string[] list = info.Drivers;

                // Snapshots are read from WorkstationValues on the database Workstation type, so
                // any other IWorkstation implementation makes this cast throw
                // InvalidCastException.
                CyraTia.DataBase.Workstation workstation = (CyraTia.DataBase.Workstation)info;

                // DateTime.MaxValue means no snapshot is selected. The empty first entry is a
                // string, not a DateTime, so choosing it keeps the sentinel and the live list is
                // shown.
                DateTime selectedDateTime = DateTime.MaxValue;

                if (this.comboBoxHistory.SelectedItem != null && this.comboBoxHistory.SelectedItem.GetType() == typeof(DateTime))
                {
                    selectedDateTime = (DateTime)this.comboBoxHistory.SelectedItem;
                }
                // Clearing the items loses the selection, so the index is saved here and reapplied
                // once the entries are rebuilt. That puts the same position back when the set of
                // stamps is unchanged.
                int oldSelectedIndex = this.comboBoxHistory.SelectedIndex;

                this.comboBoxHistory.Items.Clear();
                this.comboBoxHistory.Items.Add("");
                foreach (WorkstationValue value in workstation.WorkstationValues)
                {
                    // Only values with this one name count as driver-list snapshots. Each adds its
                    // stamp to the drop-down, and the one whose DateTime equals the selected stamp
                    // replaces list with its HTML-decoded content.
                    if (value.Name == 冾.循("ᙸᙹᚕᚖᚕᚗᚘᚕᚗᚅᚄᚒᚓᚙᚚᚂᚃᛂᛆᚚᛋᛔᛥᛇᛚᛙᛡᛉᙪᙸᛧᛢꗌꗐᙪᙸᛧᛢꗒꗖ"))
                    {
                        this.comboBoxHistory.Items.Add(value.DateTime);
                        if (selectedDateTime == value.DateTime)
                            list = WorkTracer.Tools.HtmlDecodeStringList(value.Value);
                    }
                }
                // The flag stays set while the selection is restored and pending messages are
                // pumped, and is cleared right after.
                this.updatingHistory = true;

                try
                {
                    // Setting an index past the new item count, for example when fewer snapshots
                    // exist than before, throws ArgumentOutOfRangeException. That is swallowed,
                    // and the drop-down keeps whatever selection it has after the rebuild.
                    this.comboBoxHistory.SelectedIndex = oldSelectedIndex;
                }
                catch
                {
                }

                Application.DoEvents();
                this.updatingHistory = false;

                // Each entry is one driver record. Null, zero-length or FastString-empty entries
                // are skipped, so no blank rows appear.
                for (int i = 0; i < list.Length; i++)
                {
                    if (list[i] != null && list[i].Length > 0 && !FastString.IsEmpty(list[i]))
                    {
                        // Adds a row with one empty cell per column and returns its index, which
                        // all the cell writes below use.
                        var index = this.listView.Items.Add(new string[(this.listView.Columns.Count)]);
                        // Every row starts with icon 0; it is switched to icon 1 further down when
                        // the state column matches one particular value.
                        this.listView.Items[index].ImageIndex = 0;
                        this.listView.Items[index, 0].ValueType = WorkTracer.Windows.Forms.ListView.Item.ValueTypeEnum.DriverPath;
                        this.listView.Items[index, 0].Value = list[i];
                        // Fields are pulled out of the record by key, with '\n' as the separator
                        // between fields.
                        this.listView.Items[index, 0].Text = Tools.GetValueFromSprList(list[i], 冾.循("ᨆᨉᨊᨋᨌᨍᨎᨏᨐᨑ"), '\n');

                        // A type text that matches none of the names leaves column 1 without an
                        // icon.
                        string driverType = this.listView.Items[index, 0].Text.ToLower();
                        if (driverType == 冾.循("ᖂᖃᖄ"))
                            this.listView.Items[index, 1].ImageIndex = this.driverTypeImage1;
                        else if (driverType == 冾.循("ᖂᖃᖄᖅᖆ"))
                            this.listView.Items[index, 1].ImageIndex = this.driverTypeImage2;
                        else if (driverType == 冾.循("ᨄᖇᖈᖀ"))
                            this.listView.Items[index, 1].ImageIndex = this.driverTypeImage3;
                        else if (driverType == 冾.循("ᨅᖇᖈᖀ"))
                            this.listView.Items[index, 1].ImageIndex = driverTypeImage4;
                        else if (driverType == 冾.循("ᨔᨎᨏᨐ"))
                            this.listView.Items[index, 1].ImageIndex = driverTypeImage5;
                        else if (driverType == 冾.循("ᨆᨉᨊᨋᨌᨍ"))
                            this.listView.Items[index, 1].ImageIndex = driverTypeImage5;
                        else if (driverType == 冾.循("ᨕᨖᨘᨗᨙᨚᨛ"))
                            this.listView.Items[index, 1].ImageIndex = driverTypeImage6;
                        else if (driverType == 冾.循("᨜᨝᨞᨟ᨠᨡᨢᨣᨤᨥᨦᨧ"))
                            this.listView.Items[index, 1].ImageIndex = driverTypeImage7;

                        // Column 1 is tagged DriverFile so the list view can treat its text as a
                        // file value.
                        this.listView.Items[index, 1].Text = Tools.GetValueFromSprList(list[i], 冾.循("ᖌᖉᖊᖋᖌᨠᨡᖍᖎᖏᖐ"), '\n');
                        this.listView.Items[index, 1].ValueType = WorkTracer.Windows.Forms.ListView.Item.ValueTypeEnum.DriverFile;

                        this.listView.Items[index, 2].Text = Tools.GetValueFromSprList(list[i], 冾.循("ᖓ᨟ᖔᖕᨣᨤᨥᨦᨧᨨᨩ"), '\n');

                        this.listView.Items[index, 3].Text = Tools.GetValueFromSprList(list[i], 冾.循("ᖜᖝᖞ"), '\n');

                        // This comparison value differs from the state values tested just below,
                        // so the row icon and the state icon are decided independently.
                        if (this.listView.Items[index, 2].Text.ToLower() == 冾.循("ᖏᖐᖑᖒᖓᖔᖕᖖᖗᨂ"))
                            this.listView.Items[index].ImageIndex = 1;


                        // The same three state values also decide which actions are enabled in
                        // listView_ItemRightClick, so any change here must be matched there.
                        string state = this.listView.Items[index, 2].Text.ToLower();
                        if (state == 冾.循("ᖏᖐᖑᖒᖓᖔᖕᖖᖗ"))
                            this.listView.Items[index, 2].ImageIndex = 2;
                        else if (state == 冾.循("ᖇᖈᖙᨦᨧᨨᨩᨪᨫᨬᨭᨮᨯᨰᨱᨲ"))
                            this.listView.Items[index, 2].ImageIndex = 3;
                        else if (state == 冾.循("ᖙᖚ᨟ᕺ"))
                            this.listView.Items[index, 2].ImageIndex = 4;
                    }
                }

                // The cached list is shown at once; when the workstation is new and auto-reload is
                // on, a background refresh is started as well.
                if (info != LastWorkstationInfo)
                    if (needAutomaticReload)
                    {
                        UpdateListBegin(info, true);
                    }
            }

            // Selection is cleared so that an index from the previous workstation cannot point at
            // a different driver after the rebuild.
            this.listView.Selection.ItemIndex = -1;
            this.listView.Selection.ColumnIndex = -1;
            this.listView.SortByColumn(0, true, false);
            // The caption joins a label, the workstation's string form and fixed text. It is
            // overwritten just below when the workstation has no drivers.
            this.listView.Text = 冼.徝(冾.循("ᨵᨶᨷᨸᨹᨺᨻᨼᨽᨾᨿᩀᩁᩂᩃᩄᩅᩆᩇ")) + 冾.循("ᙽᚅ") + info +
                           冾.循("ᚄᚅᚆᚇᚈᚉᚊᚋᚌᚍᚎᚏᚆᚋᚗᚘᚙᚚ᚛᚜᚝᚞᚟ᚠᚡᚠᚕᚖᚗᚘᚙᚚ᚛᚜᚝᚞ᨂᚥᩊᩋᩌᩍᩎᩏᩐᚤᨾᩑᩒᩓᩔᩕᩖᩗᩘᩙᩚᩛᩜᩝᩞ᩟᩠ᩡᩢᩣᩤᩥᩦᩧᩨᩩᩪᩫᩬᩭᩮ");
            if (info.Drivers == null || info.Drivers.Length == 0)
                this.listView.Text = DisplayName.Trim() + 冾.循("ᚗᙾ") + 冼.徝(冾.循("ᨵᨶᨷᨸᨹᨺᨻᨼᨽᨾᨿᩀᩁᩂᩃᩄᩅᩆᩇᩰᩱᩲᩳ")) + 冾.循("ℳ");

            this.listView.Refresh();
        }

        /// <summary>
        /// Does nothing without a workstation. Otherwise it switches back to the live entry and
        /// requests a non-automatic load.
        /// </summary>
        private void buttonReload_Click(object sender, EventArgs e)
        {
            if (this.WorkstationInfo == null)
                return;

            try
            {
                // Index 0 is the empty live-list entry. The try guards against an empty drop-down,
                // where setting index 0 throws.
                this.comboBoxHistory.SelectedIndex = 0;
            }
            catch
            {
            }
            UpdateListBegin(this.WorkstationInfo, false);
            this.listView.Focus();
        }

        /// <summary>
        /// Clears one temporary setting, then assigns WorkstationInfo to itself so the base
        /// property's setter runs again for the same workstation.
        /// </summary>
        private void ResetTempSettings(object sender, EventArgs e)
        {
            this.WorkstationInfo.SetTempSettings(
                冾.循("ᙍᙎᙏᙐᙑᙒ"),
                null);

            this.WorkstationInfo = this.WorkstationInfo;
        }

        private void comboBoxHistory_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Assigning the property to itself re-runs its setter with the same workstation, so
            // the page can be rebuilt from the newly selected history entry.
            this.WorkstationInfo = this.WorkstationInfo;
        }

        /// <summary>
        /// Prepares the context menu before showing it. A click on empty space offers only export
        /// and reload. A click on a row first enables everything, then narrows the choices by the
        /// row's state, path, file and start mode.
        /// </summary>
        private void listView_ItemRightClick(WorkTracer.Windows.Forms.ListView.Item selItem, int selItemIndex, int selColumnIndex, System.Drawing.Rectangle r)
        {
            if (selItem == null)
            {
                // Only top-level items are hidden; the start-mode submenu is not reached here
                // because its parent is hidden.
                for (int i = 0; i < this.contextMenuList.MenuItems.Count; i++)
                    this.contextMenuList.MenuItems[i].Visible = false;

                this.menuItemExport.Visible = true;
                this.menuItemSeparator5.Visible = true;
                this.menuItemReload.Visible = true;
            }
            else
            {
                for (int i = 0; i < this.contextMenuList.MenuItems.Count; i++)
                {
                    this.contextMenuList.MenuItems[i].Visible = true;
                    this.contextMenuList.MenuItems[i].Enabled = true;
                }

                // Submenu checks are reset on every click, so at most one start mode ends up
                // checked, and none when the mode text is unrecognised.
                for (int i = 0; i < this.menuItemStartMode.MenuItems.Count; i++)
                {
                    this.menuItemStartMode.MenuItems[i].Visible = true;
                    this.menuItemStartMode.MenuItems[i].Enabled = true;
                    this.menuItemStartMode.MenuItems[i].Checked = false;
                }

                // An empty or missing state leaves every action enabled. The first state value
                // allows only Start; the second allows Stop, Pause and Restart; the third allows
                // Stop, Resume and Restart.
                if (this.listView.Items[selItemIndex, 2] != null && this.listView.Items[selItemIndex, 2].Text != null && this.listView.Items[selItemIndex, 2].Text.Length > 0)
                {
                    string state = this.listView.Items[selItemIndex, 2].Text.ToLower();
                    if (state == 冾.循("ᖏᖐᖑᖒᖓᖔᖕᖖᖗ"))
                    {
                        this.menuItemStart.Enabled = true;
                        this.menuItemStop.Enabled = false;
                        this.menuItemPause.Enabled = false;
                        this.menuItemResume.Enabled = false;
                        this.menuItemRestart.Enabled = false;
                    }
                    else if (state == 冾.循("ᖇᖈᖙᨦᨧᨨᨩᨪᨫᨬᨭᨮᨯᨰᨱᨲ"))
                    {
                        this.menuItemStart.Enabled = false;
                        this.menuItemStop.Enabled = true;
                        this.menuItemPause.Enabled = true;
                        this.menuItemResume.Enabled = false;
                        this.menuItemRestart.Enabled = true;
                    }
                    else if (state == 冾.循("ᖙᖚ᨟ᕺ"))
                    {
                        this.menuItemStart.Enabled = false;
                        this.menuItemStop.Enabled = true;
                        this.menuItemPause.Enabled = false;
                        this.menuItemResume.Enabled = true;
                        this.menuItemRestart.Enabled = true;
                    }
                }

                // Both fields are read from the row's record with a string separator, not the '\n'
                // char used when the rows were built.
                string path = Tools.GetValueFromSprList(this.listView.Items[selItemIndex].Value as string, 冾.循("ᨂᨌᨹᨺᨻᨼᨽᨾᨿᩀᩁᩂᩃᩄᩅᩆᩇᨕᨖᨘᨗᨙᨚᨛ᨜ᨦᨧᨨᨩᨪᨫᨬᨭᨮᨯᨰᨱᨲ"), 冾.循("ᙧ"));
                string file = Tools.GetValueFromSprList(this.listView.Items[selItemIndex].Value as string, 冾.循("ᩈᩉᨠᨡᛦᛧᙎᙏᙐᙑᙒ"), 冾.循("ᙧ"));

                // These two checks run after the state check and can only disable further; they
                // never re-enable an item.
                if (path.ToLower() == 冾.循("ᖏᖐᖑᖒᖓᖔᖕᖖᖗᨂᩊᩋᩌᩍᩎᩏᩐ"))
                {
                    this.menuItemPause.Enabled = false;
                    this.menuItemResume.Enabled = false;
                }
                if (file.ToLower() == 冾.循("ᖗᩞ᩠ᩡᩢᩣᩤᩥᩦᩧᩨᩩᩪᩫᩬᨬᨭᨮᨯᨰᨱᨲᩰᩱᩲᩳᩴ"))
                {
                    this.menuItemStop.Enabled = false;
                    this.menuItemRestart.Enabled = false;
                }
                if (this.listView.Items[selItemIndex, 3] != null && this.listView.Items[selItemIndex, 3].Text != null && this.listView.Items[selItemIndex, 3].Text.Length > 0)
                {
                    string startMode = this.listView.Items[selItemIndex, 3].Text.ToLower();
                    // Marks the current start mode. The five comparisons map in order to Boot,
                    // System, Automatic, Manual and Disabled.
                    if (startMode == 冾.循("ᕼᕽᕾᕿᕪᕬᕫᕯᕲᕳᕬ"))
                    {
                        this.menuItemBoot.Checked = true;
                    }
                    else if (startMode == 冾.循("ᕰᕱᕲᕳᕴᕷᕸᕹᕾᕺᕻᕼ"))
                    {
                        this.menuItemSystem.Checked = true;
                    }
                    else if (startMode == 冾.循("ᙆᙇᕼ᨟ᨚᨛ᨜᨝᨞᨟ᖌᖉᖍᖎᖏᖐ"))
                    {
                        this.menuItemAutomatic.Checked = true;
                    }
                    else if (startMode == 冾.循("ᕵᕶᕷᕸᙑᙒᖿᕭᕮᕯᕰᕱᕲᕶᕷᙑᙒ"))
                    {
                        this.menuItemManual.Checked = true;
                    }
                    else if (startMode == 冾.循("ᖿᗂᗃᗄᗅᙜᙝ"))
                    {
                        // A driver in the last of these modes also has Start, Pause, Resume and
                        // Restart disabled, leaving only Stop among the run actions.
                        this.menuItemDisabled.Checked = true;

                        menuItemStart.Enabled = false;
                        menuItemPause.Enabled = false;
                        menuItemResume.Enabled = false;
                        menuItemRestart.Enabled = false;
                    }
                }
            }

            // The screen cursor position is converted to client coordinates because the menu is
            // shown relative to this control.
            this.contextMenuList.Show(this, this.PointToClient(Cursor.Position));
        }

        private void listView_ItemDoubleClick(WorkTracer.Windows.Forms.ListView.Item selItem, int selItemIndex, int selColumnIndex, System.Drawing.Rectangle r)
        {
        }

        private void menuItemReload_Click(object sender, EventArgs e)
        {
            // Reuses the button's handler so both paths select the live entry and request the same
            // non-automatic load.
            buttonReload_Click(this, EventArgs.Empty);
        }

        /// <summary>
        /// Asks for a target file and, if one is chosen, exports in the background. The default
        /// name joins a report time stamp, the workstation's string form and fixed text.
        /// </summary>
        private void menuItemExport_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();

            saveFileDialog.Title = 冼.徝(冾.循("ᙚᙛᙜᙝᙞᙟᙠᙡᙢᙣᙤᙥᙦᙧᙨᙩ"));
            saveFileDialog.Filter =
                冾.循("ᙪᙸᙫᙬᛲᛷᛨᛯᛡᛡᛖᛘᛘᛙᛵᛤᛵᛙᛸᛋ᚝ᛲᛷᛨᛯᛡᛡᛖᛘᛘᛛᛜᛛᛞᛥᛟ᚝ᛩᛣ᚝ᙪᙸᙫᙬᛏᛔᛕᛖᛗᛘᚇᚕᚗᚘᚅᚃᚄᚖᚗᚕᚗᚘᚅᚃᚄᚌᚍᚘᚎᚗᚏᚑᚇ ᚋ᚝ᛲᛷᛨᛯᛡᚌᚍᚘᚎᚗᚏᚑᚇ ᚋ᚝ᛳᛴᛷ᚛᚜ᛯᛡ᚜ᛞ᚝ᛳᛴᛷ᚛᚜ᛯᛡ᛬ᛤᛷᛥᛧᛨᚏᛪ᛭ᚏᚑᚇ ᚋ᚝ᛋᚅᚖ᚜᛭ᛴᛵᦑᦑᚌᚠᚑᚓᚎᚗᚏᚑᚇ ᚋ᚝ᛢᛷᛤᙪᙸᙫᙬᛏᛔᛕᛖᛗᛘᚇᚕᚗᚘᚅᚃᚄᚖᚗᚕᚗᚘᚅᚃᚄᚌᚍᚘᚎᚗᚏᚑᚇ ᚋ᚝ᛲᛷᛨᛯᛡᛡᛖᛘᛘᛙᛜᛙᛥᛤᛥᚌᚍᚘᚎᚗᚏᚑᚇ ᚋ᚝ᛢᛥᛦᛧ᚝ᛲᛷᛨᛯᛡ᛬ᛞᛟᛞᛠᛡᚌᛣᛡᛥᛢᚑᚓᛤᛞᚇᛩᛜᛓ");
            saveFileDialog.FilterIndex = 0;
            saveFileDialog.RestoreDirectory = true;
            saveFileDialog.FileName =
                Tools.GetTimeForReport() + 冾.循("ᙽ") + this.WorkstationInfo + 冾.循("ᚄ᚜᚜ᚈᚉᚏᚑᚇ᚟ᚑᚠ᚜ᛡᛩᛰᛷᛴᛡᛣᛯᛌᛩ᚜᛬ᛴᛢᛰᛰᛯᛜᛳᛤᛵᛷ᛭᛬ᛰᛯᛌᛩ᚝ᚕᚖѤᜈᚖӒҬѾᚖγδτᚖᚕᚗᚏᚑᚇ ᚋ᚝᚜ᚎᚍᚎᚈᚋ");

            // The saver is picked later from the file name's text, so a name that matches none of
            // the known patterns saves nothing.
            if (saveFileDialog.ShowDialog() == DialogResult.OK && saveFileDialog.FileName != null)
                ExportReport(saveFileDialog.FileName);
        }

        /// <summary>
        /// Requires a selected row. The key read from its record is sent with a fixed command
        /// string. ExecuteCommand returns at once, and the list reloads only after the background
        /// command succeeds.
        /// </summary>
        private void menuItemStart_Click(object sender, EventArgs e)
        {
            if (this.listView.Selection.Item == null || this.listView.Selection.ItemIndex < 0)
                return;

            string value = Tools.GetValueFromSprList(this.listView.Items[this.listView.Selection.ItemIndex].Value as string, 冾.循("ᙩᙨᚕᚗᚅᚄᚒ"), 冾.循("ᙧ"));

            ExecuteCommand(this.WorkstationInfo, value, 冾.循("⇒⇓⇔"));
        }

        /// <summary>
        /// Same pattern as Start, with a different fixed command string.
        /// </summary>
        private void menuItemStop_Click(object sender, EventArgs e)
        {
            if (this.listView.Selection.Item == null || this.listView.Selection.ItemIndex < 0)
                return;

            string value = Tools.GetValueFromSprList(this.listView.Items[this.listView.Selection.ItemIndex].Value as string, 冾.循("ᙩᙨᚕᚗᚅᚄᚒ"), 冾.循("ᙧ"));

            ExecuteCommand(this.WorkstationInfo, value, 冾.循("⇒⇕⇖"));
        }

        /// <summary>
        /// Same pattern as Start, with the pause command string.
        /// </summary>
        private void menuItemPause_Click(object sender, EventArgs e)
        {
            if (this.listView.Selection.Item == null || this.listView.Selection.ItemIndex < 0)
                return;

            string value = Tools.GetValueFromSprList(this.listView.Items[this.listView.Selection.ItemIndex].Value as string, 冾.循("ᙩᙨᚕᚗᚅᚄᚒ"), 冾.循("ᙧ"));

            ExecuteCommand(this.WorkstationInfo, value, 冾.循("⇒⇗"));
        }

        /// <summary>
        /// Same pattern as Start, with the resume command string.
        /// </summary>
        private void menuItemResume_Click(object sender, EventArgs e)
        {
            if (this.listView.Selection.Item == null || this.listView.Selection.ItemIndex < 0)
                return;

            string value = Tools.GetValueFromSprList(this.listView.Items[this.listView.Selection.ItemIndex].Value as string, 冾.循("ᙩᙨᚕᚗᚅᚄᚒ"), 冾.循("ᙧ"));

            ExecuteCommand(this.WorkstationInfo, value, 冾.循("⇒⇘"));
        }

        /// <summary>
        /// A restart is two WMI commands, stop and then start, run by RestartDriverWorker rather
        /// than ExecuteCommand.
        /// </summary>
        private void menuItemRestart_Click(object sender, EventArgs e)
        {
            if (this.listView.Selection.Item == null || this.listView.Selection.ItemIndex < 0)
                return;

            string value = Tools.GetValueFromSprList(this.listView.Items[this.listView.Selection.ItemIndex].Value as string, 冾.循("ᙩᙨᚕᚗᚅᚄᚒ"), 冾.循("ᙧ"));

            RestartDriver(this.WorkstationInfo, value);
        }

        /// <summary>
        /// Same pattern as Start, sending yet another fixed command string.
        /// </summary>
        private void menuItemCommand_Click(object sender, EventArgs e)
        {
            if (this.listView.Selection.Item == null || this.listView.Selection.ItemIndex < 0)
                return;

            string value = Tools.GetValueFromSprList(this.listView.Items[this.listView.Selection.ItemIndex].Value as string, 冾.循("ᙩᙨᚕᚗᚅᚄᚒ"), 冾.循("ᙧ"));

            ExecuteCommand(this.WorkstationInfo, value, 冾.循("⇒⇚"));
        }

        /// <summary>
        /// Clicking the mode that is already checked returns without contacting the workstation.
        /// This key is read with the '\n' char separator.
        /// </summary>
        private void menuItemBoot_Click(object sender, EventArgs e)
        {
            if (this.listView.Selection.Item == null || this.listView.Selection.ItemIndex < 0)
                return;

            if (this.menuItemBoot.Checked)
                return;

            string value = Tools.GetValueFromSprList(this.listView.Items[this.listView.Selection.ItemIndex].Value as string, 冾.循("ᙩᙨᚕᚗᚅᚄᚒ"), '\n');

            ChangeStartMode(this.WorkstationInfo, value, 冾.循(""));
        }

        /// <summary>
        /// Same as Boot: an already-checked mode sends nothing.
        /// </summary>
        private void menuItemSystem_Click(object sender, EventArgs e)
        {
            if (this.listView.Selection.Item == null || this.listView.Selection.ItemIndex < 0)
                return;

            if (this.menuItemSystem.Checked)
                return;

            string value = Tools.GetValueFromSprList(this.listView.Items[this.listView.Selection.ItemIndex].Value as string, 冾.循("ᙩᙨᚕᚗᚅᚄᚒ"), '\n');

            ChangeStartMode(this.WorkstationInfo, value, 冾.循(""));
        }

        /// <summary>
        /// Same pattern, but the key is read with the string separator used by the other actions.
        /// </summary>
        private void menuItemAutomatic_Click(object sender, EventArgs e)
        {
            if (this.listView.Selection.Item == null || this.listView.Selection.ItemIndex < 0)
                return;

            if (this.menuItemAutomatic.Checked)
                return;

            string value = Tools.GetValueFromSprList(this.listView.Items[this.listView.Selection.ItemIndex].Value as string, 冾.循("ᙩᙨᚕᚗᚅᚄᚒ"), 冾.循("ᙧ"));

            ChangeStartMode(this.WorkstationInfo, value, 冾.循(""));
        }

        private void menuItemManual_Click(object sender, EventArgs e)
        {
            if (this.listView.Selection.Item == null || this.listView.Selection.ItemIndex < 0)
                return;

            if (this.menuItemManual.Checked)
                return;

            string value = Tools.GetValueFromSprList(this.listView.Items[this.listView.Selection.ItemIndex].Value as string, 冾.循("ᙩᙨᚕᚗᚅᚄᚒ"), 冾.循("ᙧ"));

            ChangeStartMode(this.WorkstationInfo, value, 冾.循(""));
        }

        private void menuItemDisabled_Click(object sender, EventArgs e)
        {
            if (this.listView.Selection.Item == null || this.listView.Selection.ItemIndex < 0)
                return;

            if (this.menuItemDisabled.Checked)
                return;

            string value = Tools.GetValueFromSprList(this.listView.Items[this.listView.Selection.ItemIndex].Value as string, 冾.循("ᙩᙨᚕᚗᚅᚄᚒ"), 冾.循("ᙧ"));

            ChangeStartMode(this.WorkstationInfo, value, 冾.循(""));
        }

        /// <summary>
        /// Builds a plain-text and an RTF version of the selected rows and puts both on the
        /// clipboard. Selection is treated as ItemsCount consecutive rows starting at ItemIndex.
        /// </summary>
        private void menuItemCopy_Click(object sender, EventArgs e)
        {
            if (this.listView.Selection.Item == null)
                return;

            string value = "";
            string rtf = 冾.循("");
            for (int i = 0; i < this.listView.Selection.ItemsCount; i++)
            {
                rtf += 冾.循("");

                // A failure on one row, such as a missing image, only drops that row's remaining
                // output, and the loop carries on with the next row.
                try
                {
                    value += (string)this.listView.Items[this.listView.Selection.ItemIndex + i].Value;
                    value += 冾.循("ᙧ");
                    // Column 0's icon is converted to RTF so the pasted rich text shows the same
                    // image as the list.
                    string image = ImageTools.CovertToRTF(this.listView.Images[this.listView.Items[this.listView.Selection.ItemIndex + i, 0].ImageIndex]) + 冾.循("ᙽ");
                    rtf = rtf + image + 冾.循("ᙽᚺᛁ\u1680") + this.listView.Items[this.listView.Selection.ItemIndex + i, 0].Text + 冾.循("");
                    rtf += 冾.循("");
                    rtf += 冼.徣((string)this.listView.Items[this.listView.Selection.ItemIndex + i].Value).Replace(冾.循(""), 冾.循("ᛘ"));
                }
                catch
                {
                }
            }

            rtf += 冾.循("ᛚᙨ");
            // The two replacements run in order. The first turns existing two-character breaks
            // into the single separator; the second turns every single separator into the
            // two-character form. Each break therefore ends up as exactly one two-character
            // sequence, never doubled.
            value = value.Replace(冾.循("ᙪᙨ"), 冾.循("ᙧ"));
            value = value.Replace(冾.循("ᙧ"), 冾.循("ᙪᙨ"));

            try
            {
                DataObject data = new DataObject();
                data.SetData(DataFormats.Text, value);
                data.SetData(DataFormats.Rtf, rtf);
                // Passing true keeps the data on the clipboard after the application exits.
                // Clipboard errors, such as another process holding it, are swallowed.
                Clipboard.SetDataObject(data, true);
            }
            catch
            {
            }
        }

        private void listView_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible)
            {
                var current = WorkstationInfo;
            }
        }

        #region Tools

        /// <summary>
        /// Loads drivers for one workstation. Automatic runs wait first and give up if the user has
        /// moved to another workstation. Results are merged into info.Drivers.
        /// </summary>
        protected override void UpdateList(IWorkstation info, bool auto)
        {
            if (auto)
            {
                // Waits 1000 ms plus the remainder of 冼.御() modulo 500. With a non-negative value,
                // for example 1234, that is 1000 + 234 = 1234 ms.
                Thread.Sleep(1000 + 冼.御() % 500);

                if (info != WorkstationInfo)
                {
                    return;
                }
            }

            // Progress is shown only while this workstation is still the one on screen.
            if (info == WorkstationInfo)
                SetProgress(0.1f);

            string failinfo;
            // Automatic runs pass no owner, while manual runs pass this page as the owner.
            var mr = WMICommon.ConnectToWMI(auto ? null : this, info.DnsName, out failinfo);
            if (mr == null)
            {
                if (!auto)
                {
                    MessagesStream.ShowMessageError(this, failinfo, 冼.徝(冾.循("ᨕᨖᨘᨗᨙᨚᨛ᨜᨝᨞ᨡᨢᨣᨤᖌᖉᖊᖋᖌᨠᨡᖍᖎᖏᖐ᨟ᨦᨥᨧᨨᨩ")) + 冾.循("ᙽ") + info.DnsName, (info != WorkstationInfo) || auto);
                }

                // For an automatic run on the visible page, the failure is shown as a tooltip on
                // the reload button instead, unless the failure text equals the fixed message.
                if (info == WorkstationInfo && Visible)
                {
                    if (auto && failinfo != null && failinfo != 冼.徝(冾.循("ᨧᨨᨩᨪᨫᨬᨭᨮᨯᨰᨱᨲᨳᨴᨵᨶᨷ")))
                    {
                        WorkTracer.Windows.Forms.ToolTipMessage.ShowToolTipWarning(buttonReload, (failinfo + 冾.循("ᙧ") + 冼.徝(冾.循("ᨧᨨᨩᨪᨫᨬᨭᨮᨯᨰᨱᨲᨳᨴᨵᨶᨷ"))), (info.DnsName + 冾.循("ᚗᙾ") + Description));
                    }
                }
                return;
            }

            // The reload event is raised only for manual loads, after a successful connection.
            if (!auto)
                OnRequiredReload(this);

            string[] list = null;
            // OnProgress receives progress from GetDrivers while the driver list is being read.
            if (!WMIDriver.GetDrivers(mr, out list, out failinfo, OnProgress, info))
            {
                MessagesStream.ShowMessageError(this, failinfo, 冼.徝(冾.循("ᨕᨖᨘᨗᨙᨚᨛ᨜᨝᨞ᨡᨢᨣᨤᖌᖉᖊᖋᖌᨠᨡᖍᖎᖏᖐ᨟ᨦᨥᨧᨨᨩ")) + 冾.循("ᙽ") + info.DnsName, (info != WorkstationInfo) || auto);
                return;
            }

            // The new list is merged with the cached one, and the third argument is true only for
            // manual loads.
            info.Drivers = WMIDriver.MergeList(info.Drivers, list, !auto);
        }
        #endregion

        #region 驱动操作
        #region 命令

        /// <summary>
        /// Ignores an empty driver key. For the visible workstation it disables reload and resets
        /// progress, then starts the worker on the thread pool and returns at once.
        /// </summary>
        void ExecuteCommand(IWorkstation info, string driverPath, string command)
        {
            if (driverPath == null || driverPath.Length <= 0)
                return;

            if (executeCommandHandler == null)
                executeCommandHandler = new ExecuteCommandDelegate(this.ExecuteCommandWorker);

            if (info == WorkstationInfo)
            {
                this.buttonReload.Enabled = false;
                SetProgress(0f);
            }

            this.executeCommandHandler.BeginInvoke(info, driverPath, command, null, null);
        }

        /// <summary>
        /// success starts false, so any early return or exception reaches the failure branch of
        /// finally, which sets progress to -1. Progress otherwise steps 0.2, 0.5, 1.
        /// </summary>
        void ExecuteCommandWorker(IWorkstation info, string driverPath, string command)
        {
            bool success = false;
            try
            {
                if (info == WorkstationInfo)
                    SetProgress(0.2f);

                string failinfo;
                var mr = WMICommon.ConnectToWMI(this, info.DnsName, out failinfo);
                if (mr == null)
                {
                    MessagesStream.ShowMessageError(this, failinfo, 冼.徝(冾.循("ᨕᨖᨘᨗᨙᨚᨛ᨜᨝᨞ᨡᨢᨣᨤᖌᖉᖊᖋᖌᨠᨡᖍᖎᖏᖐ᨟ᨦᨥᨧᨨᨩ")) + 冾.循("ᙽ") + info.DnsName, (info != WorkstationInfo));
                    return;
                }

                if (info == WorkstationInfo)
                    SetProgress(0.5f);

                if (!WMIDriver.CommandToDriver(mr, driverPath, command, out failinfo))
                {
                    MessagesStream.ShowMessageError(this, failinfo, 冼.徝(冾.循("ᨕᨖᨘᨗᨙᨚᨛ᨜᨝᨞ᨡᨢᨣᨤᨥᨦᨧᨨᨩ")) + 冾.循("ᙽ") + info.DnsName, (info != WorkstationInfo));
                    return;
                }

                if (info == WorkstationInfo)
                    SetProgress(1f);

                success = true;
            }
            finally
            {
                if (success)
                {
                    if (info == WorkstationInfo)
                        SetProgress(1f);

                    // After success it waits one second, then reloads in automatic mode.
                    // UpdateList adds its own 1000-plus ms delay, so the refreshed list comes back
                    // roughly two seconds or more after the command.
                    Thread.Sleep(1000);
                    UpdateList(info, true);
                }
                else
                {
                    if (info == WorkstationInfo)
                        SetProgress(-1f);
                }
            }
        }
        #endregion
        #region 重启

        /// <summary>
        /// Repaints the list first, then follows the same guard and startup steps as
        /// ExecuteCommand.
        /// </summary>
        void RestartDriver(IWorkstation info, string driverPath)
        {
            this.listView.Refresh();

            if (driverPath == null || driverPath.Length <= 0)
                return;

            if (restartHandler == null)
                restartHandler = new RestartDelegate(this.RestartDriverWorker);

            if (info == WorkstationInfo)
            {
                this.buttonReload.Enabled = false;
                SetProgress(0f);
            }

            this.restartHandler.BeginInvoke(info, driverPath, null, null);
        }

        void RestartDriverWorker(IWorkstation info, string driverPath)
        {
            bool success = false;
            try
            {
                if (info == WorkstationInfo)
                    SetProgress(0.2f);

                string failinfo;
                var mr = WMICommon.ConnectToWMI(this, info.DnsName, out failinfo);
                if (mr == null)
                {
                    MessagesStream.ShowMessageError(this, failinfo, 冼.徝(冾.循("ᨕᨖᨘᨗᨙᨚᨛ᨜᨝᨞ᨡᨢᨣᨤᖌᖉᖊᖋᖌᨠᨡᖍᖎᖏᖐ᨟ᨦᨥᨧᨨᨩ")) + 冾.循("ᙽ") + info.DnsName, (info != WorkstationInfo));
                    return;
                }

                if (info == WorkstationInfo)
                    SetProgress(0.2f);

                // Stop and start are sent in order. If stop succeeds but start fails, the driver
                // is left stopped and progress ends at -1.
                if (!WMIDriver.CommandToDriver(mr, driverPath, WMIDriver.ServiceCommands.StopService, out failinfo))
                {
                    MessagesStream.ShowMessageError(this, failinfo, 冼.徝(冾.循("ᙎᙏᙐᙑᙒᙿ ᚁᚂᚃᚄᚖᚗᚕᚗᚘᚅᚃᚄᚌᚍᚘᚎᚗᚏᚑᚇ ᚋ᚝ᛢᛷᛤ")) + 冾.循("ᙽ") + info.DnsName, (info != WorkstationInfo));
                    return;
                }

                if (info == WorkstationInfo)
                    SetProgress(0.5f);

                if (!WMIDriver.CommandToDriver(mr, driverPath, WMIDriver.ServiceCommands.StartService, out failinfo))
                {
                    MessagesStream.ShowMessageError(this, failinfo, 冼.徝(冾.循("ᙎᙏᙐᙑᙒᙿ ᚁᚂᚃᚄᚖᚗᚕᚗᚘᚅᚃᚄᚌᚍᚘᚎᚗᚏᚑᚇ ᚋ᚝ᛢᛷᛤ")) + 冾.循("ᙽ") + info.DnsName, (info != WorkstationInfo));
                    return;
                }

                if (info == WorkstationInfo)
                    SetProgress(1f);

                success = true;
            }
            finally
            {
                if (success)
                {
                    if (info == WorkstationInfo)
                        SetProgress(1f);

                    Thread.Sleep(1000);
                    UpdateList(info, true);
                }
                else
                {
                    if (info == WorkstationInfo)
                        SetProgress(-1f);
                }
            }
        }
        #endregion
        #region 启动类型
        /// <summary>
        /// Same startup steps as ExecuteCommand. startMode is passed unchanged to the worker.
        /// </summary>
        void ChangeStartMode(IWorkstation info, string driverPath, string startMode)
        {
            if (driverPath == null || driverPath.Length <= 0)
                return;

            if (changeStartModeHandler == null)
                changeStartModeHandler = new ChangeStartModeDelegate(this.ChangeStartModeWorker);

            if (info == WorkstationInfo)
            {
                this.buttonReload.Enabled = false;
                SetProgress(0f);
            }

            changeStartModeHandler.BeginInvoke(info, driverPath, startMode, null, null);
        }

        void ChangeStartModeWorker(IWorkstation info, string driverPath, string startMode)
        {
            bool success = false;
            try
            {
                if (info == WorkstationInfo)
                    SetProgress(0.2f);

                string failinfo;
                var mr = WMICommon.ConnectToWMI(this, info.DnsName, out failinfo);
                if (mr == null)
                {
                    MessagesStream.ShowMessageError(this, failinfo, 冼.徝(冾.循("ᨕᨖᨘᨗᨙᨚᨛ᨜᨝᨞ᨡᨢᨣᨤᖌᖉᖊᖋᖌᨠᨡᖍᖎᖏᖐ᨟ᨦᨥᨧᨨᨩ")) + 冾.循("ᙽ") + info.DnsName, (info != WorkstationInfo));
                    return;
                }


                if (info == WorkstationInfo)
                    SetProgress(0.5f);


                // The new mode is passed as the single argument of the ChangeStartMode call.
                if (!WMIDriver.CommandToDriver(mr, driverPath, WMIDriver.ServiceCommands.ChangeStartMode, new object[] { startMode }, out failinfo))
                {
                    MessagesStream.ShowMessageError(this, failinfo, 冼.徝(冾.循("ᙎᙏᙐᙑᙒᙿ ᚁᚂᚃᚄᚖᚗᚕᚗᚘᚅᚃᚄᚌᚍᚘᚎᚗᚏᚑᚇ ᚋ᚝ᛢᛷᛤ")) + 冾.循("ᙽ") + info.DnsName, (info != WorkstationInfo));
                    return;
                }


                if (info == WorkstationInfo)
                    SetProgress(1f);

                success = true;
            }
            finally
            {
                if (success)
                {
                    if (info == WorkstationInfo)
                        SetProgress(1f);

                    // Waits half a second before the automatic reload, shorter than the one-second
                    // wait after start, stop or restart.
                    Thread.Sleep(500);
                    UpdateList(info, true);
                }
                else
                {
                    if (info == WorkstationInfo)
                        SetProgress(-1f);
                }
            }

        }
        #endregion
        #region 控制码
        /// <summary>
        /// Same startup steps as ExecuteCommand, sending a control code byte instead of a command
        /// string.
        /// </summary>
        void UserControl(IWorkstation info, string driverPath, byte controlCode)
        {
            if (driverPath == null || driverPath.Length <= 0)
                return;

            if (userControlHandler == null)
                userControlHandler = new UserControlDelegate(this.UserControlWorker);

            if (info == WorkstationInfo)
            {
                this.buttonReload.Enabled = false;
                SetProgress(0f);
            }

            this.userControlHandler.BeginInvoke(info, driverPath, controlCode, null, null);
        }

        void UserControlWorker(IWorkstation info, string driverPath, byte controlCode)
        {
            bool success = false;
            try
            {
                if (info == WorkstationInfo)
                    SetProgress(0.2f);

                string failinfo;
                var mr = WMICommon.ConnectToWMI(this, info.DnsName, out failinfo);
                if (mr == null)
                {
                    MessagesStream.ShowMessageError(this, failinfo, 冼.徝(冾.循("ᨕᨖᨘᨗᨙᨚᨛ᨜᨝᨞ᨡᨢᨣᨤᖌᖉᖊᖋᖌᨠᨡᖍᖎᖏᖐ᨟ᨦᨥᨧᨨᨩ")) + 冾.循("ᙽ") + info.DnsName, (info != WorkstationInfo));
                    return;
                }


                if (info == WorkstationInfo)
                    SetProgress(0.5f);


                // On failure this worker shows no message; the only sign is progress set to -1.
                if (!WMIDriver.CommandToDriver(mr, driverPath, WMIDriver.ServiceCommands.UserControlService, new object[] { controlCode }, out failinfo))
                {
                    return;
                }

                if (info == WorkstationInfo)
                    SetProgress(1f);

                success = true;
            }
            finally
            {
                if (success)
                {
                    if (info == WorkstationInfo)
                        SetProgress(1f);

                    Thread.Sleep(500);
                    UpdateList(info, true);
                }
                else
                {
                    if (info == WorkstationInfo)
                        SetProgress(-1f);
                }
            }

        }
        #endregion
        #endregion

        #region 导出内容
        /// <summary>
        /// Starts the export on the thread pool, so the dialog handler returns before the file is
        /// written.
        /// </summary>
        void ExportReport(string file)
        {
            if (exportReportHandler == null)
                exportReportHandler = new ExportReportDelegate(this.ExportReportWorker);

            exportReportHandler.BeginInvoke(file, null, null);
        }

        /// <summary>
        /// Builds an XML report from the list view's current rows, then saves it in a format chosen
        /// by the file name's text.
        /// </summary>
        void ExportReportWorker(string file)
        {
            string title = 冼.徝(冾.循("ᙩᙨ")) + 冾.循("ᙽᚅ") + this.WorkstationInfo + 冾.循("ᚄ");

            XmlDocument document = Report.MakeXmlReportFromListView(this.listView, title, null);
            if (document != null)
            {
                bool success = false;

                // Patterns are tested in this order and the first one found wins. IndexOf must be
                // greater than 0, so a match at the very first character does not count.
                if (file.ToLower().IndexOf(冾.循("ᚤᚥ᚝᚟")) > 0)
                {
                    success = Report.SaveReportAsXmlFile(document, file);
                }
                else if (file.ToLower().IndexOf(冾.循("ᚡᚢᚤᚤᚥᚠ᚟")) > 0 || file.ToLower().IndexOf(冾.循("ᚣᚤᚤᚥᚠ᚟")) > 0)
                {
                    success = Report.SaveReportAsHtmlFile(document, file);
                }
                else if (file.ToLower().IndexOf(冾.循("ᚤᚢᚬᚚᚤᚯᚳᚮ᚛ᚯᚳᚮ")) > 0 || file.ToLower().IndexOf(冾.循("ᚢᚬᚚᚤᚯᚳᚮ")) > 0)
                {
                    success = Report.SaveReportAsMHtmlFile(document, file);
                }
                else if (file.ToLower().IndexOf(冾.循("")) > 0)
                {
                    success = Report.SaveReportAsDocFile(document, file);
                }
                else if (file.ToLower().IndexOf(冾.循("")) > 0)
                {
                    success = Report.SaveReportAsExcelFile(document, file);
                }

                // The file is opened only after a successful save, handed to Process.Start so the
                // shell opens it with its associated program.
                if (success)
                {
                    System.Diagnostics.Process.Start(file);
                }
            }
        }
        #endregion

        #region MyRegion
        /// <summary>
        /// Each signature matches one worker method. They are used only with BeginInvoke, which
        /// queues the call on the thread pool.
        /// </summary>
        private delegate void ExecuteCommandDelegate(IWorkstation info, string driverPath, string command);

        private delegate void RestartDelegate(IWorkstation info, string driverPath);

        private delegate void ChangeStartModeDelegate(IWorkstation info, string driverPath, string startMode);

        private delegate void UserControlDelegate(IWorkstation info, string driverPath, byte controlCode);

        private delegate void ExportReportDelegate(string file);
        #endregion
    }
}
