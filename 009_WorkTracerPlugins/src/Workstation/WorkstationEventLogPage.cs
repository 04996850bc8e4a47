/*
 * Shows the Windows event log entries of the selected workstation, read over WMI from the
 * Win32_NTLogEvent class, in an owner-drawn list view. Picking a journal in the combo box or the
 * context menu, or confirming the filter dialog, sets lastAdvQuery and calls UpdateContent, which
 * starts UpdateItems on a thread-pool thread through delegate BeginInvoke. UpdateItems builds the
 * WQL query, adds one row per event, and drives the progress bar through SetProgress, which
 * switches to the UI thread when needed. The shared threadUpdateFlag lets the UI thread end a
 * running read, because the read loop stops once the flag is cleared. "Save as" runs CreateReport
 * in the background and picks the report format from the file extension.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Management;
using System.Threading;
using System.Diagnostics;
using X = Torbetra.Windows.Forms;
using WorkTracer;
using WorkTracer.Data;
using WorkTracer.Plugin;
using WorkTracer.Reporting;
using WorkTracerPlugins.Workstation.Dialogs;
using WorkTracer.Windows.WMI;

namespace WorkTracerPlugins.Workstation
{
    public class WorkstationEventLogPage : WorkstationControlPlugin
    {
        /// <summary>
        /// WQL condition text placed after "where" by UpdateItems; b_Filter_Click builds it and the
        /// journal handlers reset it to null, and null means a plain query on the journal chosen in
        /// cb_Journal.
        /// </summary>
        string lastAdvQuery = null;
        public delegate void RefreshHandle();
        private WorkTracer.Windows.Forms.ListView listView1;
        private WorkTracer.Windows.Forms.ComboBox cb_Journal;
        private System.Windows.Forms.ProgressBar progressBar;
        private WorkTracer.Windows.Forms.ContextMenu contextMenu1;
        private WorkTracer.Windows.Forms.MenuItem aCopy;
        private WorkTracer.Windows.Forms.MenuItem menuItem2;
        private WorkTracer.Windows.Forms.MenuItem aSysJournal;
        private WorkTracer.Windows.Forms.MenuItem aAppJournal;
        private WorkTracer.Windows.Forms.MenuItem aSecJournal;
        private WorkTracer.Windows.Forms.MenuItem aSave;
        private WorkTracer.Windows.Forms.MenuItem menuItem3;
        private WorkTracer.Windows.Forms.Button b_Filter;
        private WorkTracer.Windows.Forms.MenuItem menuItem1;
        private WorkTracer.Windows.Forms.MenuItem aFilter;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Filter dialog values from its last confirmed run, used to fill the dialog again the next
        /// time it opens.
        /// </summary>
        private int filterJournal=0;
        private bool filterInformation=true;
        private bool filterWarning=true;
        private bool filterError=true;
        private bool filterAuditFailure=true;
        private bool filterAuditSuccess=true;
        private string filterSource=null;
        private string filterCategory=null;
        private string filterEventId=null;
        private string filterUser=null;
        private string filterWorkstation=null;
        private bool filterFromDate=false;
        private bool filterToDate=false;
        private DateTime filterFromDateTime=DateTime.Now;
        private DateTime filterToDateTime=DateTime.Now;
        private bool firstTimeVisible = true;
        /// <summary>
        /// Set while a read is running or may be running; clearing it makes the UpdateItems loop
        /// stop at its next row, and UpdateContent clears it and waits before starting a new read.
        /// </summary>
        private bool threadUpdateFlag = false;

        // Фрагменты SQL запроса на выбор журналов
        private string bufN_SourceFieldName = "SourceName";
        /// <summary>
        /// The same Win32_NTLogEvent property names are used both to read each event in UpdateItems
        /// and to build the filter conditions in b_Filter_Click, so renaming one changes both.
        /// </summary>
        private string bufN_DateFieldName = "TimeGenerated";
        private string bufN_EventTypeFieldName = "EventType";
        private string bufN_CategoryFieldName = "Category";
        private string bufN_QueryFieldName = "EventIdentifier";
        private string bufN_UserFieldName = "User";
        private string bufN_WorkstationFieldName = "ComputerName";
        private string bufN_RecordNumberFieldName = "RecordNumber";
        private string bufN_TypeFieldName = "Type";

        public override string DisplayName
        {
            get { return Loc.Get("Журнал событий") + " "; }
        }

        public override System.Drawing.Image Image
        {
            get { return Loc.GetBitmap ("Plugins.Workstation.WorkstationEventLogPage.DisplayIcon"); }
        }

        public override string Description
        {
            get { return Loc.Get("Показывает журналы событий, которые ведутся в операционной системе Windows"); }
        }

        public override PluginCategory Category
        {
            get { return PluginCategory.Workstation; }
        }

        public override int Index
        {
            get { return 14; }
        }

        /// <summary>
        /// InitializeComponent must run first, because CustomInitialize passes the designer texts
        /// through Loc.Get and adds columns and images to controls that InitializeComponent
        /// creates.
        /// </summary>
        public WorkstationEventLogPage()
        {
            InitializeComponent();
            CustomInitialize();
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                threadUpdateFlag = true;
                if( components != null )
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(WorkstationEventLogPage));
            this.listView1 = new WorkTracer.Windows.Forms.ListView();
            this.cb_Journal = new WorkTracer.Windows.Forms.ComboBox();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.contextMenu1 = new WorkTracer.Windows.Forms.ContextMenu();
            this.aCopy = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItem2 = new WorkTracer.Windows.Forms.MenuItem();
            this.aSave = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItem3 = new WorkTracer.Windows.Forms.MenuItem();
            this.aSysJournal = new WorkTracer.Windows.Forms.MenuItem();
            this.aAppJournal = new WorkTracer.Windows.Forms.MenuItem();
            this.aSecJournal = new WorkTracer.Windows.Forms.MenuItem();
            this.b_Filter = new WorkTracer.Windows.Forms.Button();
            this.menuItem1 = new WorkTracer.Windows.Forms.MenuItem();
            this.aFilter = new WorkTracer.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.listView1.ColumnFont = new System.Drawing.Font("Tahoma", 10F);
            this.listView1.ColumnHeight = 22;
            this.listView1.ColumnTextColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
            this.listView1.CommentHeight = 26;
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.Editable = true;
            this.listView1.EnableMultiSelect = false;
            this.listView1.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
            this.listView1.HotColor = System.Drawing.Color.FromArgb(((System.Byte)(100)), ((System.Byte)(200)), ((System.Byte)(208)), ((System.Byte)(225)));
            this.listView1.Image = null;
            this.listView1.ItemHeight = 17;
            this.listView1.ItemTextColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
            this.listView1.Location = new System.Drawing.Point(0, 0);
            this.listView1.Name = "listView1";
            this.listView1.SecondColor = System.Drawing.Color.DarkGray;
            this.listView1.SelectedColor = System.Drawing.Color.FromArgb(((System.Byte)(200)), ((System.Byte)(208)), ((System.Byte)(225)));
            this.listView1.Size = new System.Drawing.Size(1145, 485);
            this.listView1.TabIndex = 0;
            this.listView1.Text = "listView1";
            this.listView1.Theme = WorkTracer.Windows.Forms.ControlThemes.WindowsXP;
            this.listView1.ItemRightClick += new WorkTracer.Windows.Forms.ListView.ItemRightClickHandler(this.listView1_ItemRightClick);
            this.listView1.ItemDoubleClick += new WorkTracer.Windows.Forms.ListView.ItemDoubleClickHandler(this.listView1_ItemDoubleClick);
            // 
            // cb_Journal
            // 
            this.cb_Journal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cb_Journal.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_Journal.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_Journal.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
            this.cb_Journal.Image = null;
            this.cb_Journal.Items.AddRange(new object[] {
            "System",
            "Application",
            "Security"});
            this.cb_Journal.Location = new System.Drawing.Point(121, 460);
            this.cb_Journal.Name = "cb_Journal";
            this.cb_Journal.SecondColor = System.Drawing.Color.DarkGray;
            this.cb_Journal.Size = new System.Drawing.Size(118, 21);
            this.cb_Journal.TabIndex = 1;
            this.cb_Journal.Theme = WorkTracer.Windows.Forms.ControlThemes.WindowsXP;
            this.cb_Journal.SelectionChangeCommitted += new System.EventHandler(this.cb_Journal_SelectionChangeCommitted);
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(931, 464);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(114, 16);
            this.progressBar.TabIndex = 2;
            this.progressBar.Value = 30;
            this.progressBar.Visible = false;
            // 
            // contextMenu1
            // 
            this.contextMenu1.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
            this.contextMenu1.MenuItems.AddRange(new WorkTracer.Windows.Forms.MenuItem[] {
            this.aCopy,
            this.menuItem2,
            this.aSave,
            this.menuItem3,
            this.aSysJournal,
            this.aAppJournal,
            this.aSecJournal,
            this.menuItem1,
            this.aFilter});
            this.contextMenu1.SecondColor = System.Drawing.Color.DarkGray;
            this.contextMenu1.Theme = WorkTracer.Windows.Forms.ControlThemes.WindowsXP;
            // 
            // aCopy
            // 
            this.aCopy.ID = 0;
            this.aCopy.Image = null;
            this.aCopy.Index = 0;
            this.aCopy.OwnerDraw = true;
            this.aCopy.Text = "Копировать";
            this.aCopy.Value = null;
            this.aCopy.Click += new System.EventHandler(this.aCopy_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.ID = 0;
            this.menuItem2.Image = null;
            this.menuItem2.Index = 1;
            this.menuItem2.OwnerDraw = true;
            this.menuItem2.Text = "-";
            this.menuItem2.Value = null;
            // 
            // aSave
            // 
            this.aSave.ID = 0;
            this.aSave.Image = null;
            this.aSave.Index = 2;
            this.aSave.OwnerDraw = true;
            this.aSave.Text = "Сохранить как...";
            this.aSave.Value = null;
            this.aSave.Click += new System.EventHandler(this.aSave_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.ID = 0;
            this.menuItem3.Image = null;
            this.menuItem3.Index = 3;
            this.menuItem3.OwnerDraw = true;
            this.menuItem3.Text = "-";
            this.menuItem3.Value = null;
            // 
            // aSysJournal
            // 
            this.aSysJournal.ID = 0;
            this.aSysJournal.Image = null;
            this.aSysJournal.Index = 4;
            this.aSysJournal.OwnerDraw = true;
            this.aSysJournal.Text = "Системный журнал";
            this.aSysJournal.Value = null;
            this.aSysJournal.Click += new System.EventHandler(this.aSysJournal_Click);
            // 
            // aAppJournal
            // 
            this.aAppJournal.ID = 0;
            this.aAppJournal.Image = null;
            this.aAppJournal.Index = 5;
            this.aAppJournal.OwnerDraw = true;
            this.aAppJournal.Text = "Журнал приложений";
            this.aAppJournal.Value = null;
            this.aAppJournal.Click += new System.EventHandler(this.aAppJournal_Click);
            // 
            // aSecJournal
            // 
            this.aSecJournal.ID = 0;
            this.aSecJournal.Image = null;
            this.aSecJournal.Index = 6;
            this.aSecJournal.OwnerDraw = true;
            this.aSecJournal.Text = "Журнал безопасности";
            this.aSecJournal.Value = null;
            this.aSecJournal.Click += new System.EventHandler(this.aSecJournal_Click);
            // 
            // b_Filter
            // 
            this.b_Filter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.b_Filter.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
            this.b_Filter.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.b_Filter.Image = ((System.Drawing.Image)(resources.GetObject("b_Filter.Image")));
            this.b_Filter.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.b_Filter.Location = new System.Drawing.Point(1049, 460);
            this.b_Filter.Name = "b_Filter";
            this.b_Filter.SecondColor = System.Drawing.Color.DarkGray;
            this.b_Filter.Size = new System.Drawing.Size(92, 22);
            this.b_Filter.TabIndex = 7;
            this.b_Filter.Text = "Фильтр...";
            this.b_Filter.Click += new System.EventHandler(this.b_Filter_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 7;
            this.menuItem1.Text = "-";
            // 
            // aFilter
            // 
            this.aFilter.Index = 8;
            this.aFilter.Text = "Фильтр...";
            this.aFilter.Click += new System.EventHandler(this.aFilter_Click);
            // 
            // WorkstationEventLogPage
            // 
            this.Controls.Add(this.b_Filter);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.cb_Journal);
            this.Controls.Add(this.listView1);
            this.Name = "WorkstationEventLogPage";
            this.Size = new System.Drawing.Size(1145, 485);
            this.VisibleChanged += new System.EventHandler(this.WorkstationEventLogPage_VisibleChanged);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Localizes the designer texts and sets up the list view; the order of the journals, the
        /// columns and the images here must match the indexes used by UpdateItems, CreateReport and
        /// the menu handlers.
        /// </summary>
        protected void CustomInitialize()
        {
            cb_Journal.Items.Clear();
            // The designer items are replaced in the same order: index 0 is System, 1 is
            // Application and 2 is Security, and UpdateItems maps these indexes back to LogFile
            // names.
            cb_Journal.Items.AddRange(new object[] {Loc.Get("Системный журнал"),Loc.Get("Журнал приложений") ,Loc.Get("Журнал безопасности")});

            aCopy.Text = Loc.Get(aCopy.Text);
            aSave.Text = Loc.Get(aSave.Text);
            aSysJournal.Text = Loc.Get(aSysJournal.Text);
            aAppJournal.Text = Loc.Get(aAppJournal.Text);
            aSecJournal.Text = Loc.Get(aSecJournal.Text);
            aFilter.Text = Loc.Get(aFilter.Text);
            b_Filter.Text = Loc.Get(b_Filter.Text);

            this.listView1.Text=Loc.Get ("Соберу информацию...");
            // The column order matches strInfo slots 0 to 7 in UpdateItems: source, date, time,
            // type, category, code, user and computer.
            this.listView1.Columns.Add (Loc.Get("Источник"),150);
            this.listView1.Columns.Add (Loc.Get("Дата"),120);
            this.listView1.Columns.Add (Loc.Get("Время"),70);
            this.listView1.Columns.Add (Loc.Get("Тип"),70);
            this.listView1.Columns.Add (Loc.Get("Категория"),180);
            this.listView1.Columns.Add (Loc.Get("Код"),70);
            this.listView1.Columns.Add (Loc.Get("Пользователь"),160);
            this.listView1.Columns.Add (Loc.Get("Компьютер"),170);

            // Image slot 0 is empty, so an image index taken from an event's EventType number
            // points at Pic_(n-1); for example, EventType 1 shows Pic_0.
            this.listView1.Images.Add (null);
            this.listView1.Images.Add(Loc.GetBitmap ("Plugins.Workstation.WorkstationEventLogPage.Pic_0"));
            this.listView1.Images.Add(Loc.GetBitmap ("Plugins.Workstation.WorkstationEventLogPage.Pic_1"));
            this.listView1.Images.Add(Loc.GetBitmap ("Plugins.Workstation.WorkstationEventLogPage.Pic_2"));
            this.listView1.Images.Add(Loc.GetBitmap ("Plugins.Workstation.WorkstationEventLogPage.Pic_3"));
            this.listView1.Images.Add(Loc.GetBitmap ("Plugins.Workstation.WorkstationEventLogPage.Pic_4"));

            aCopy.Image = Loc.GetBitmap("Plugins.Workstation.WorkstationEventLogPage.Pic_5");
            aSave.Image = Loc.GetBitmap("Plugins.Workstation.WorkstationEventLogPage.Pic_6");

            // Index 0 selects the System journal. Setting it here in code does not start a read;
            // UpdateContent does that.
            cb_Journal.SelectedIndex = 0;
        }

        private void WorkstationEventLogPage_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible && firstTimeVisible)
                firstTimeVisible = false;
        }

        /// <summary>
        /// Called when another workstation is selected. It clears the list and shows a waiting text
        /// but starts no read, so rows appear only after a journal or a filter is chosen.
        /// </summary>
        public override void UpdateWorkstationInfo(IWorkstation workstation)
        {
            // Clearing the selection on every call, even for the same workstation, means
            // UpdateItems returns at once until a journal is picked again or a filter query is
            // set.
            cb_Journal.SelectedIndex = -1;

            if (LastWorkstationInfo == workstation)
                return;

            // Marks the previous read so that the next UpdateContent clears the flag, which stops
            // that read's loop, and waits for it before starting a new one.
            threadUpdateFlag = true;
            listView1.Items.Clear();

            if (workstation == null)
            {
                listView1.Text = null;
                listView1.Refresh();
            }
            else
            {
                progressBar.Hide();
                progressBar.Value = 0;
                listView1.Refresh();
                listView1.Text = Loc.Get("Подождите, пожалуйста") + "... (" + workstation.ToString() + ")";
            }
        }

        /// <summary>
        /// Created lazily on the first UpdateContent and reused for every read after that.
        /// </summary>
        UpdaterFromIWorkstation updaterMethod;

        /// <summary>
        /// Any read still running is stopped by clearing threadUpdateFlag and is given up to two
        /// seconds to finish. The sort is then reset and a new UpdateItems call starts
        /// asynchronously, with its IAsyncResult kept in readThread.
        /// </summary>
        private void UpdateContent(IWorkstation workstation)
        {
            if (updaterMethod == null)
                updaterMethod = new UpdaterFromIWorkstation (UpdateItems);
            if (threadUpdateFlag)
            {
                threadUpdateFlag = false;
                if (readThread != null)
                    readThread.AsyncWaitHandle.WaitOne(2000, true);
            }
            // Column -1 is passed so that rows stay in the order WMI returns them.
            this.listView1.SortByColumn (-1,true,false);
            SetProgress (0);
            readThread = updaterMethod.BeginInvoke(workstation, null, null);
        }

        /// <summary>
        /// IAsyncResult of the read in progress; UpdateItems sets it back to null in its finally
        /// block, so a null value means no read is waiting to finish.
        /// </summary>
        private IAsyncResult readThread;

        /// <summary>
        /// Runs only when the user changes the journal, not when the code sets SelectedIndex.
        /// Choosing a journal drops any filter query, and nothing is read while no workstation is
        /// selected.
        /// </summary>
        private void cb_Journal_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (WorkstationInfo == null)
                return;

            this.lastAdvQuery = null;
            UpdateContent(this.WorkstationInfo);
            this.listView1.Focus();
        }

        /// <summary>
        /// Adjusts the context menu to where it was opened: Copy needs a row under the cursor, Save
        /// needs a chosen journal, and the menu check mark follows the combo box index.
        /// </summary>
        private void listView1_ItemRightClick(WorkTracer.Windows.Forms.ListView.Item item, int column, int wheelDelta,System.Drawing.Rectangle bounds)
        {
            if (item == null)
            {
                aCopy.Visible = false;
                menuItem2.Visible = false;
            }
            else
            {
                aCopy.Visible = true;
                menuItem2.Visible = true;
            }
            aSysJournal.Checked = false;
            aAppJournal.Checked = false;
            aSecJournal.Checked = false;

            if (cb_Journal.SelectedIndex < 0)
            {
                aSave.Visible = false;
                menuItem3.Visible = false;
            }
            else
            {
                aSave.Visible = true;
                menuItem3.Visible = true;
            }

            if (cb_Journal.SelectedIndex == 0) aSysJournal.Checked = true;
            if (cb_Journal.SelectedIndex == 1) aAppJournal.Checked = true;
            if (cb_Journal.SelectedIndex == 2) aSecJournal.Checked = true;

            // The menu is placed at the cursor position converted into this control's coordinates.
            contextMenu1.Show (this, this.PointToClient(Cursor.Position));
        }

        private void listView1_ItemDoubleClick(WorkTracer.Windows.Forms.ListView.Item item, int column, int wheelDelta,System.Drawing.Rectangle bounds)
        {
        }

        /// <summary>
        /// Copies the selected row as one "column name, tab, cell text" line per non-empty cell,
        /// then a blank line and the row's Value, which UpdateItems set to the event record number.
        /// Errors are ignored, so the clipboard keeps its old content if anything fails.
        /// </summary>
        private void aCopy_Click(object sender, EventArgs e)
        {
            if (this.listView1.Selection.Item == null)
                return;
            try
            {
                string buf="";
                for (int i=0; i<this.listView1.Columns.Count; i++)
                    if (this.listView1.Items[listView1.Selection.ItemIndex,i]!=null && this.listView1.Items[listView1.Selection.ItemIndex,i].Text!=null && this.listView1.Items[listView1.Selection.ItemIndex,i].Text.Length>0)
                        buf = buf + this.listView1.Columns[i].Text + "\t" + this.listView1.Items[listView1.Selection.ItemIndex, i].Text + "\r\n";
                buf = buf + "\r\n" + (string)this.listView1.Items[listView1.Selection.ItemIndex].Value;
                // Collapsing CRLF to LF first and then expanding every LF gives uniform CRLF
                // endings, even for lone LF characters in the text.
                buf = buf.Replace ("\r\n", "\n");
                buf = buf.Replace ("\n", "\r\n");
                // Passing true keeps the text on the clipboard after the application exits.
                System.Windows.Forms.Clipboard.SetDataObject (buf, true);
            }
            catch {}
        }

        /// <summary>
        /// Asks for a target file and hands it to BeginCreateReport, so the dialog closes before
        /// the report is built.
        /// </summary>
        private void aSave_Click(object sender, System.EventArgs e)
        {
            if (cb_Journal.SelectedText == null)
                return;

            SaveFileDialog saveDialog = new SaveFileDialog();
            saveDialog.Title = Loc.Get("Сохранить как...");
            saveDialog.Filter = "HTML (*.html)|*.html|MHTML (*.mht)|*.mht|XML (*.xml)|*.xml|Word (*.doc)|*.doc|Excel (*.xls)|*.xls";
            saveDialog.FilterIndex = 0;
            saveDialog.RestoreDirectory = true;
            // The default name is the report timestamp from Tools.GetTimeForReport, a space, the
            // workstation name and ".html", which makes the HTML writer the default in
            // CreateReport.
            saveDialog.FileName = WorkTracer.Tools.GetTimeForReport() + " " + this.WorkstationInfo.ToString() + ".html";
            if (saveDialog.ShowDialog() == DialogResult.OK && saveDialog.FileName != null)
            {
                string file = saveDialog.FileName;
                BeginCreateReport(file);
            }
        }

        /// <summary>Устанавливает прогресс выполнения</summary>
        /// <param name="progress">Выполнено 0-1, -1 - нет выполнения</param>
        private void SetProgress (float progress)
        {
            // From a worker thread the same steps run through Invoke, which blocks until the UI
            // thread has finished them. Any value of zero or more shows the bar, a negative value
            // hides it, and the list is refreshed either way.
            if (InvokeRequired)
            {
                VoidDelegate buf = delegate ()
                {
                    this.listView1.Refresh();
                    if (progress<0)
                        progressBar.Hide();
                    else
                        if (!progressBar.Visible) progressBar.Show ();
                };

                Invoke (buf);
                return;
            }

            this.listView1.Refresh();
            if (progress<0)
                progressBar.Hide();
            else
                if (!progressBar.Visible) progressBar.Show ();
        }

        private delegate void UpdaterFromIWorkstation (IWorkstation workstation);
        /// <summary>
        /// Runs on a worker thread. It connects to WMI on the workstation's DNS name, runs the
        /// journal or filter query, and adds up to 20001 rows. It stops early when threadUpdateFlag
        /// is cleared or when another workstation becomes current.
        /// </summary>
        private void UpdateItems(IWorkstation workstation)
        {
            string typeValue = null;
            // Index -1 (no journal) gives no LogFile name; the read goes on only if a filter query
            // exists, and that query is then used on its own.
            if (cb_Journal.SelectedIndex == 0)
                typeValue = "System";
            else
                if (cb_Journal.SelectedIndex == 1)
                typeValue = "Application";
            else
                if (cb_Journal.SelectedIndex == 2)
                typeValue = "Security";
            else
                if (this.lastAdvQuery == null)
                    return;

            string commandFromParametr = Loc.Get("Он-лайн опрос: ");

            // A read that is still marked as running gets one second to notice the cleared flag
            // before this one takes over.
            if (threadUpdateFlag)
            {
                threadUpdateFlag = false;
                System.Threading.Thread.Sleep(1000);
            }

            try
            {
                // Устанавливаем флаг для работы потока определения состояния
                threadUpdateFlag = true;

                this.listView1.Items.Clear();
                SetProgress(0f);

                string messageError;

                // The connection helper returns null on failure and passes back a text that is
                // shown to the user in place of the rows.
                ManagementScopeEx managementScope = WMICommon.ConnectToWMI(this, workstation.DnsName, out messageError);
                if (managementScope == null)
                {
                    WorkTracer.MessagesStream.ShowMessageError(this, messageError, Loc.Get("Журнал событий")+" "+ workstation.DnsName,
                        ((Object)workstation==(Object)this.WorkstationInfo)?false:true);
                    return;
                }

                // The connection can take a while; if the user has moved to another workstation
                // meanwhile, the result is dropped with no message.
                if ((Object)workstation!=(Object)this.WorkstationInfo)
                    return;

                SelectQuery selectQuery;

                // The filter query already contains its LogFile condition when a journal was
                // picked in the dialog, so typeValue is used only when no filter query is set.
                if (this.lastAdvQuery == null)
                    selectQuery = new SelectQuery("select * from Win32_NTLogEvent where LogFile='" + typeValue + "'");
                else
                    selectQuery = new SelectQuery("select * from Win32_NTLogEvent where " + this.lastAdvQuery);

                ManagementObjectSearcher searcher = null;
                try
                {
                    searcher = new ManagementObjectSearcher(managementScope, selectQuery);
                }
                catch (Exception e)
                {
                    if ((Object)workstation==(Object)this.WorkstationInfo)
                        SetProgress(0f);
                    WorkTracer.MessagesStream.ShowMessageError (this, e.Message, Loc.Get("Журнал событий")+" "+ workstation.DnsName,
                        ((Object)workstation==(Object)this.WorkstationInfo)?false:true);
                    return;
                }

                object wmiObject;
                // maxit counts down from 20000. The break test uses the value before it is
                // decremented, so the loop ends after the 20001st row is added.
                int maxit = 20000;

                string[] strInfo = new string[9];
                int maximum = maxit;

                int iterator=0;
                foreach (ManagementBaseObject member in searcher.Get())
                {
                    // Checked before each row, so clearing threadUpdateFlag or switching the
                    // workstation stops the loop within one row.
                    if (!threadUpdateFlag || (Object)workstation!=(Object)this.WorkstationInfo)
                        break;

                    iterator++;

                    // The buffer is reused for every event, so each slot is reset and values from
                    // the previous event cannot carry over into a field this event lacks.
                    strInfo[0]=null;
                    strInfo[1]=null;
                    strInfo[2]=null;
                    strInfo[3]=null;
                    strInfo[4]=null;
                    strInfo[5]=null;
                    strInfo[6]=null;
                    strInfo[7]=null;
                    strInfo[8]=null;

                    // A failure reading any property leaves that slot and the later ones null; the
                    // row is still added with what was read.
                    try
                    {
                        wmiObject = member[bufN_SourceFieldName];
                        if (wmiObject!=null)
                            strInfo[0] = wmiObject.ToString();

                        wmiObject = member[bufN_DateFieldName];
                        if (wmiObject != null)
                        {
                            string qw = wmiObject.ToString();
                            // WMI dates are DMTF strings that begin with yyyyMMddHHmmss, so the
                            // first 14 characters become "yyyy.MM.dd" in slot 1 and "HH:mm:ss" in
                            // slot 2.
                            strInfo[1] = qw.Substring(0, 4) + "." + qw.Substring(4, 2) + "." + qw.Substring(6, 2);
                            strInfo[2] = qw.Substring(8, 2) + ":" + qw.Substring(10, 2) + ":" + qw.Substring(12, 2);
                        }

                        wmiObject = member[bufN_EventTypeFieldName];
                        if (wmiObject!=null)
                            strInfo[3] = wmiObject.ToString();

                        wmiObject = member[bufN_CategoryFieldName];
                        if (wmiObject!=null)
                            strInfo[4] = wmiObject.ToString();

                        wmiObject = member[bufN_QueryFieldName];
                        if (wmiObject!=null)
                            strInfo[5] = wmiObject.ToString();

                        wmiObject = member[bufN_UserFieldName];
                        if (wmiObject!=null)
                            strInfo[6] = wmiObject.ToString();

                        wmiObject = member[bufN_WorkstationFieldName];
                        if (wmiObject!=null)
                            strInfo[7] = wmiObject.ToString();

                        wmiObject = member[bufN_RecordNumberFieldName];
                        if (wmiObject!=null)
                            strInfo[8] = wmiObject.ToString();
                    }
                    catch {}

                    // An event with no source name is labelled with the localized "online query"
                    // text, so the first column is never empty.
                    if (strInfo[0]==null || strInfo[0].Length==0)
                        strInfo[0]=commandFromParametr;

                    // Slot 8 holds the record number; it goes into the row and is also stored as
                    // the row's Value for copying.
                    int rowid = listView1.Items.Add (strInfo);

                    wmiObject = member[bufN_EventTypeFieldName];
                    if (rowid>=0 && wmiObject!=null)
                    {
                        // The EventType number is used directly as the image index into the list
                        // built in CustomInitialize.
                        listView1.Items[rowid].ImageIndex = int.Parse (wmiObject.ToString());
                        listView1.Items[rowid].Value = strInfo[8];
                        listView1.Items[rowid].ValueType = WorkTracer.Windows.Forms.ListView.Item.ValueTypeEnum.Date;
                    }

                    if (maxit-- <= 0 )
                        break;

                    // After the decrement, maxit % 50 equals 20 after rows 30, 80, 130 and so on;
                    // for example, after row 30 maxit is 19970 and the call passes 30/20000.
                    if (maxit%50==20 && (Object)workstation==(Object)this.WorkstationInfo)
                        SetProgress ((float)iterator/(float)maximum);
                }

                // Runs only when the loop ends normally; an exception leaves the searcher to the
                // finally block, which does not dispose it.
                searcher.Dispose();
            }
            finally
            {
                // Сбрасываем флаг для работы потока определения состояния
                threadUpdateFlag = false;

                // The flag is cleared on every exit, including the early returns, so the next
                // UpdateContent does not wait on a finished read. The bar is hidden only if this
                // read still belongs to the workstation on screen.
                if ((Object)workstation==(Object)this.WorkstationInfo)
                    SetProgress(-1f);

                readThread=null;
            }
        }

        /// <summary>
        /// The delegate is created once and reused, and each call starts a separate background
        /// CreateReport.
        /// </summary>
        private void BeginCreateReport(string file)
        {
            if (createReportThread == null)
                createReportThread = new AsyncCreateReportHandle(CreateReport);
            createReportThread.BeginInvoke(file, null, null);
        }

        /// <summary>
        /// Builds an XML report from the list view's current rows for the chosen journal, saves it
        /// in the format chosen by the file extension, and opens the saved file. Nothing happens
        /// when no journal is selected.
        /// </summary>
        private void CreateReport(string file)
        {
            string typeValue = null;
            if (cb_Journal.SelectedIndex == 0)
                typeValue = Loc.Get("Системный журнал");
            else
                if (cb_Journal.SelectedIndex == 1)
                typeValue = Loc.Get("Журнал приложений");
            else
                if (cb_Journal.SelectedIndex == 2)
                typeValue = Loc.Get("Журнал безопасности");
            else
                return;

            // The workstation is noted at the start, so progress is shown only while the user is
            // still looking at that workstation.
            IWorkstation workstation = this.WorkstationInfo;
            SetProgress (0.2f);

            System.Xml.XmlDocument report = WorkTracer.Reporting.Report.MakeXmlReportFromListView (this.listView1, "Журнал событий " + typeValue + " / "+WorkstationInfo.ToString(), null);
            if (report != null)
            {
                if ((Object)workstation==(Object)this.WorkstationInfo)
                    SetProgress (0.5f);
                bool result = false;
                // The extensions are checked in a fixed order and the first match wins. A name
                // that matches none of them leaves result false, so nothing is written or opened.
                if (file.ToLower().IndexOf(".xml")>0)
                    result = WorkTracer.Reporting.Report.SaveReportAsXmlFile (report, file);
                else
                if (file.ToLower().IndexOf(".html")>0 || file.ToLower().IndexOf(".htm")>0)
                    result = WorkTracer.Reporting.Report.SaveReportAsHtmlFile (report, file);
                else
                if (file.ToLower().IndexOf(".mht")>0 || file.ToLower().IndexOf(".mhtml")>0)
                result = WorkTracer.Reporting.Report.SaveReportAsMHtmlFile (report, file);
                else
                if (file.ToLower().IndexOf(".doc")>0)
                result = WorkTracer.Reporting.Report.SaveReportAsDocFile (report, file);
                else
                if (file.ToLower().IndexOf(".xls")>0)
                result = WorkTracer.Reporting.Report.SaveReportAsExcelFile (report, file);
                if ((Object)workstation==(Object)this.WorkstationInfo)
                    SetProgress (1.0f);
                // Process.Start opens the saved file with the program registered for its
                // extension.
                if (result)
                    System.Diagnostics.Process.Start (file);
                if ((Object)workstation==(Object)this.WorkstationInfo)
                    SetProgress (-1f);
           }
        }

        private delegate void AsyncCreateReportHandle (string file);
        private AsyncCreateReportHandle createReportThread;

        /// <summary>
        /// Makes text usable inside a single-quoted WQL string. Backslashes are doubled first, and
        /// only then is a backslash put before each quote, so the added backslashes are not doubled
        /// again; for example, a'b\c becomes a\'b\\c. Null gives null.
        /// </summary>
        private static string EscapeWql(string value)
        {
            if (value == null)
                return null;
            return value.Replace("\\", "\\\\").Replace("'", "\\'");
        }
    
        private void aFilter_Click(object sender, System.EventArgs e)
        {
            b_Filter_Click (this, EventArgs.Empty);
        }

        /// <summary>
        /// Fills the filter dialog from the stored values and, on OK, stores the new values and
        /// builds lastAdvQuery again from nothing, with each condition joined by " and ". It then
        /// reloads the list. For example, Application with source Srv gives: LogFile='Application'
        /// and SourceName='Srv'.
        /// </summary>
        private void b_Filter_Click(object sender, System.EventArgs e)
        {
            DlgEventFilter dlgFilter = new DlgEventFilter();
            dlgFilter.cb_Journal.SelectedIndex = filterJournal;
            dlgFilter.ch_Informations.Checked = filterInformation;
            dlgFilter.ch_Warnings.Checked = filterWarning;
            dlgFilter.ch_Errors.Checked = filterError;
            dlgFilter.ch_AuditFailure.Checked = filterAuditFailure;
            dlgFilter.ch_AuditSuccess.Checked = filterAuditSuccess;
            dlgFilter.cb_EventSource.Text = filterSource;
            dlgFilter.cb_Category.Text = filterCategory;
            dlgFilter.ed_EventId.Text = filterEventId;
            dlgFilter.ed_User.Text = filterUser;
            dlgFilter.ed_Workstation.Text = filterWorkstation;
            dlgFilter.time_FromDate.Checked = filterFromDate;
            dlgFilter.time_ToDate.Checked = filterToDate;
            if (dlgFilter.time_FromDate.Checked)
                dlgFilter.time_FromDate.Value = filterFromDateTime;
            if (dlgFilter.time_ToDate.Checked)
                dlgFilter.time_ToDate.Value = filterToDateTime;
            // On Cancel both the stored values and the current query stay as they were.
            if (dlgFilter.ShowDialog() != DialogResult.OK)
                return;

            // The query is started again from null, so each "+=" or "lastAdvQuery +" below begins
            // from an empty string.
            this.lastAdvQuery = null;

            filterJournal = dlgFilter.cb_Journal.SelectedIndex;
            filterInformation = dlgFilter.ch_Informations.Checked;
            filterWarning = dlgFilter.ch_Warnings.Checked;
            filterError = dlgFilter.ch_Errors.Checked;
            filterAuditFailure = dlgFilter.ch_AuditFailure.Checked;
            filterAuditSuccess = dlgFilter.ch_AuditSuccess.Checked;
            filterSource = dlgFilter.cb_EventSource.Text;
            filterCategory = dlgFilter.cb_Category.Text;
            filterEventId = dlgFilter.ed_EventId.Text;
            filterUser = dlgFilter.ed_User.Text;
            filterWorkstation = dlgFilter.ed_Workstation.Text;
            filterFromDate = dlgFilter.time_FromDate.Checked;
            filterToDate = dlgFilter.time_ToDate.Checked;
            filterFromDateTime = dlgFilter.time_FromDate.Value;
            filterToDateTime = dlgFilter.time_ToDate.Value;

            // The page's combo box follows the dialog's choice, so the menu check marks and
            // CreateReport see the same journal as the query.
            if (dlgFilter.cb_Journal.SelectedIndex >= 0)
            {
                this.cb_Journal.Text = dlgFilter.cb_Journal.Text;
                this.cb_Journal.SelectedIndex = dlgFilter.cb_Journal.SelectedIndex;
                if (dlgFilter.cb_Journal.SelectedIndex == 0)
                    lastAdvQuery += "LogFile='System'";
                else
                    if (dlgFilter.cb_Journal.SelectedIndex == 1)
                    lastAdvQuery += "LogFile='Application'";
                else
                    if (dlgFilter.cb_Journal.SelectedIndex == 2)
                    lastAdvQuery += "LogFile='Security'";
                else
                    lastAdvQuery = lastAdvQuery + "LogFile='" + EscapeWql(dlgFilter.cb_Journal.Text) + "'";
            }

            // A type condition is added only when at least one of the five boxes is cleared; with
            // all five checked every type matches, so none is needed.
            if (!
                (
                dlgFilter.ch_Informations.Checked &&
                dlgFilter.ch_Warnings.Checked &&
                dlgFilter.ch_Errors.Checked &&
                dlgFilter.ch_AuditFailure.Checked &&
                dlgFilter.ch_AuditSuccess.Checked
                ))
            {
                if (lastAdvQuery != null)
                    lastAdvQuery = lastAdvQuery + " and ";

                string buffer = null;

                if (dlgFilter.ch_Errors.Checked)
                {
                    if (buffer != null)
                        buffer += " or ";
                    // Each box adds its EventType values to an OR list. Errors and Warnings alone
                    // give: (EventType='1' or EventType='4' or EventType='2').
                    buffer += bufN_EventTypeFieldName + "='1' or " + bufN_EventTypeFieldName + "='4'";
                }

                if (dlgFilter.ch_Warnings.Checked)
                {
                    if (buffer != null)
                        buffer += " or ";
                    buffer += bufN_EventTypeFieldName + "='2'";
                }

                if (dlgFilter.ch_Informations.Checked)
                {
                    if (buffer != null)
                        buffer += " or ";
                    buffer += bufN_EventTypeFieldName + "='3' or " + bufN_EventTypeFieldName + "='0'";
                }

                if (dlgFilter.ch_AuditFailure.Checked)
                {
                    if (buffer != null)
                        buffer += " or ";
                    buffer += bufN_EventTypeFieldName + "='16'";
                }

                if (dlgFilter.ch_AuditSuccess.Checked)
                {
                    if (buffer != null)
                        buffer += " or ";
                    buffer += bufN_EventTypeFieldName + "='8'";
                }

                lastAdvQuery = lastAdvQuery + "(" + buffer + ")";
            }

            // An empty source, or "*", means any source, and no condition is added.
            if (!FastString.IsEmpty(dlgFilter.cb_EventSource.Text) && dlgFilter.cb_EventSource.Text!="*")
            {
                if (lastAdvQuery != null)
                    lastAdvQuery = lastAdvQuery + " and ";
                lastAdvQuery = lastAdvQuery + bufN_SourceFieldName + "='" + EscapeWql(dlgFilter.cb_EventSource.Text) + "'";
            }

            if (!FastString.IsEmpty(dlgFilter.cb_Category.Text) &&  dlgFilter.cb_Category.Text!="*")
            {
                if (lastAdvQuery != null)
                    lastAdvQuery = lastAdvQuery + " and ";
                lastAdvQuery = lastAdvQuery + bufN_CategoryFieldName + "='" + EscapeWql(dlgFilter.cb_Category.Text) + "'";
            }

            long eventId;
            // The event code is used only when it parses as a whole number. It is written without
            // quotes, and any other text is ignored.
            if (!FastString.IsEmpty(dlgFilter.ed_EventId.Text) && long.TryParse(dlgFilter.ed_EventId.Text.Trim(), out eventId))
            {
                if (lastAdvQuery != null)
                    lastAdvQuery = lastAdvQuery + " and ";
                lastAdvQuery = lastAdvQuery + bufN_QueryFieldName + "=" + eventId + " ";
            }

            if (!FastString.IsEmpty(dlgFilter.ed_User.Text))
            {
                if (lastAdvQuery != null)
                    lastAdvQuery = lastAdvQuery + " and ";
                lastAdvQuery = lastAdvQuery + bufN_UserFieldName + "='" + EscapeWql(dlgFilter.ed_User.Text) + "'";
            }

            if (!FastString.IsEmpty(dlgFilter.ed_Workstation.Text))
            {
                if (lastAdvQuery != null)
                    lastAdvQuery = lastAdvQuery + " and ";
                lastAdvQuery = lastAdvQuery + bufN_WorkstationFieldName + "='" + EscapeWql(dlgFilter.ed_Workstation.Text) + "'";
            }

            if (dlgFilter.time_FromDate.Checked)
            {
                if (lastAdvQuery != null)
                    lastAdvQuery = lastAdvQuery + " and ";
                // The date is written with DateTime.ToString(), so its text follows the current
                // culture's format.
                lastAdvQuery = lastAdvQuery + bufN_DateFieldName + ">'" + dlgFilter.time_FromDate.Value.ToString() + "'";
            }

            if (dlgFilter.time_ToDate.Checked)
            {
                if (lastAdvQuery != null)
                    lastAdvQuery = lastAdvQuery + " and ";
                lastAdvQuery = lastAdvQuery + bufN_DateFieldName + "<'" + dlgFilter.time_ToDate.Value.ToString() + "'";
            }

            this.listView1.Focus();
            // Reloads with the new query even if no setting changed, since the dialog was
            // confirmed.
            UpdateContent(WorkstationInfo);
        }

        /// <summary>
        /// Picking the journal that is already shown does nothing. Otherwise the filter query is
        /// dropped and the list reloads explicitly, because setting SelectedIndex in code does not
        /// start a read.
        /// </summary>
        private void aAppJournal_Click(object sender, System.EventArgs e)
        {
            if (cb_Journal.SelectedIndex == 1)
                return;

            cb_Journal.SelectedIndex = 1;
            this.lastAdvQuery = null;
            UpdateContent(this.WorkstationInfo);
            this.listView1.Focus();
        }

        private void aSysJournal_Click(object sender, System.EventArgs e)
        {
            if (cb_Journal.SelectedIndex == 0)
                return;
            cb_Journal.SelectedIndex = 0;
            this.lastAdvQuery = null;
            UpdateContent(this.WorkstationInfo);
            this.listView1.Focus();
        }

        private void aSecJournal_Click(object sender, System.EventArgs e)
        {
            if (cb_Journal.SelectedIndex == 2)
                return;
                
            cb_Journal.SelectedIndex = 2;
            this.lastAdvQuery = null;
            UpdateContent(this.WorkstationInfo);
            this.listView1.Focus();
        }
    }
}
