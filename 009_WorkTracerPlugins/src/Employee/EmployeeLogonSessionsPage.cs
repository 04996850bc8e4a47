/*
 * Shows, for the current employee, the logon sessions found on every known workstation, as rows of
 * a list view with a context menu and an export. UpdateList fills the shared mSessions array with
 * every session record whose user name matches one of the employee's accounts. The records come
 * either from a live WMI query per workstation or from each workstation's stored Sessions list.
 * UpdateEmployeeInfo turns mSessions into rows, reading each field from the newline-separated
 * record by key. Exports build a report from the list view and write it on a delegate's
 * BeginInvoke thread, so the dialog returns without waiting.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Xml;
using WorkTracer;
using WorkTracer.Data;
using WorkTracer.Windows.WMI;
using WorkTracer.Windows.Forms;
using WorkTracer.Reporting;
using WorkTracer.Plugin;
using CyraTia.DataBase;
using lt = WorkTracerPlugins.LanguageManager;
namespace WorkTracerPlugins.Employee
{
    public class EmployeeLogonSessionsPage : EmployeeControlPlugin
    {
        /// <summary>
        /// Session records matched to the current employee, each one a newline-separated key/value
        /// string. UpdateList writes this array and UpdateEmployeeInfo reads it. It stays null
        /// until a scan for the same employee finds at least one match, so both "not yet scanned"
        /// and "nothing found" show up as null.
        /// </summary>
        private string[] mSessions = null;
        public override string DisplayName
        {
            get { return lt.TranslateString(Tokens.PLUGIN_LOGON_SESSIONS_NAME) + Tokens.PLUGIN_LOGON_SESSIONS_NAME_SUFFIX; }
        }
        public override Image Image
        {
            get { return lt.GetImageFromResources(Tokens.PLUGIN_LOGON_SESSIONS_IMAGE); }
        }
        public override string Description
        {
            get { return lt.TranslateString(Tokens.PLUGIN_LOGON_SESSIONS_DESCRIPTION); }
        }
        public override PluginCategory Category
        {
            get { return PluginCategory.EmployeeView; }
        }

        private WorkTracer.Windows.Forms.ListView listView;
        private ProgressBar progressBar;
        private WorkTracer.Windows.Forms.Button btnRefresh;
        private WorkTracer.Windows.Forms.ContextMenu cmenu;
        private WorkTracer.Windows.Forms.MenuItem menuItemLogIn;
        private WorkTracer.Windows.Forms.MenuItem menuItemDuplicate;
        private System.ComponentModel.Container components = null;
        private WorkTracer.Windows.Forms.MenuItem menuItemCopy;
        private WorkTracer.Windows.Forms.MenuItem menuItemExportTo;
        private WorkTracer.Windows.Forms.MenuItem menuItemShowWorkstation;
        private WorkTracer.Windows.Forms.MenuItem menuItemUpdate;
        private WorkTracer.Windows.Forms.MenuItem menuItemLogOff;
        /// <summary>
        /// Indices into listView.Images, taken from the return value of Images.Add in
        /// CustomInitialize. UpdateEmployeeInfo decides which index goes with which session state,
        /// whatever the field names suggest.
        /// </summary>
        private int imageUserLocalOk;
        private int imageUserLocalFail;
        private int imageUserRemoteOk;
        private int imageUserRemoteFail;
        private int imageConnected;
        private int imageDisconnected;
        private Hashtable mHtSessionsSecure = new Hashtable();

        /// <summary>
        /// Cleared the first time the page becomes visible; nothing else in this class reads it.
        /// </summary>
        private bool mIsInitialize = true;

        /// <summary>
        /// InitializeComponent must run first, because CustomInitialize sets images, texts and
        /// columns on the controls it creates.
        /// </summary>
        public EmployeeLogonSessionsPage()
        {
            InitializeComponent();
            CustomInitialize();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        private void Page_Load(object sender, EventArgs e)
        {
        }

        private void InitializeComponent()
        {
            this.listView = new WorkTracer.Windows.Forms.ListView();
            this.progressBar = new ProgressBar();
            this.btnRefresh = new WorkTracer.Windows.Forms.Button();
            this.cmenu = new WorkTracer.Windows.Forms.ContextMenu();
            this.menuItemUpdate = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItemLogIn = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItemCopy = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItemExportTo = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItemShowWorkstation = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItemLogOff = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItemDuplicate = new WorkTracer.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // listView
            // 
            this.listView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.listView.ColumnFont = new System.Drawing.Font("Segoe UI", 10F);
            this.listView.ColumnHeight = 22;
            this.listView.ColumnTextColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.listView.CommentHeight = 26;
            this.listView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView.Editable = false;
            this.listView.EnableCollumnClick = true;
            this.listView.EnableFullRowSelect = false;
            this.listView.EnableMultiSelect = false;
            this.listView.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            this.listView.HotColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(200)))), ((int)(((byte)(208)))), ((int)(((byte)(225)))));
            this.listView.Image = null;
            this.listView.ItemHeight = 22;
            this.listView.ItemTextColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.listView.Location = new System.Drawing.Point(0, 0);
            this.listView.Name = "listView";
            this.listView.SecondColor = System.Drawing.Color.DarkGray;
            this.listView.SelectedColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(208)))), ((int)(((byte)(225)))));
            this.listView.Size = new System.Drawing.Size(1232, 756);
            this.listView.TabIndex = 0;
            this.listView.Theme = WorkTracer.Windows.Forms.ControlThemes.PleasantlochLarge;
            this.listView.ItemDoubleClick += new WorkTracer.Windows.Forms.ListView.ItemDoubleClickHandler(this.listView_ItemDoubleClick);
            this.listView.ItemRightClick += new WorkTracer.Windows.Forms.ListView.ItemRightClickHandler(this.listView_ItemRightClick);
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(1020, 734);
            this.progressBar.MarqueeAnimationSpeed = 90;
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(114, 16);
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBar.TabIndex = 5;
            this.progressBar.Value = 30;
            this.progressBar.Visible = false;
            // 
            // btnRefresh
            // 
            this.btnRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRefresh.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            this.btnRefresh.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnRefresh.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnRefresh.Location = new System.Drawing.Point(1139, 731);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.SecondColor = System.Drawing.Color.DarkGray;
            this.btnRefresh.Size = new System.Drawing.Size(90, 22);
            this.btnRefresh.TabIndex = 6;
            this.btnRefresh.Text = "                            Обновить";
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // cmenu
            // 
            this.cmenu.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            this.cmenu.ItemHeight = 20;
            this.cmenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemLogIn,
            this.menuItemUpdate,
            this.menuItemCopy,
            this.menuItemLogOff,
            this.menuItemExportTo,
            this.menuItemShowWorkstation,
            this.menuItemDuplicate});
            this.cmenu.SecondColor = System.Drawing.Color.DarkGray;
            this.cmenu.Theme = WorkTracer.Windows.Forms.ControlThemes.PleasantlochLarge;
            this.cmenu.WidthMin = 0;
            // 
            // menuItemUpdate
            // 
            this.menuItemUpdate.ID = 0;
            this.menuItemUpdate.Image = null;
            this.menuItemUpdate.Index = 1;
            this.menuItemUpdate.OwnerDraw = true;
            this.menuItemUpdate.Text = "Обновить список";
            this.menuItemUpdate.Value = null;
            // 
            // menuItemLogIn
            // 
            this.menuItemLogIn.ID = 0;
            this.menuItemLogIn.Image = null;
            this.menuItemLogIn.Index = 0;
            this.menuItemLogIn.OwnerDraw = true;
            this.menuItemLogIn.Text = "Показать окно удалённого рабочего стола";
            this.menuItemLogIn.Value = null;
            this.menuItemLogIn.Click += new System.EventHandler(this.menuItemLogIn_Click);
            // 
            // menuItemCopy
            // 
            this.menuItemCopy.ID = 0;
            this.menuItemCopy.Image = null;
            this.menuItemCopy.Index = 2;
            this.menuItemCopy.OwnerDraw = true;
            this.menuItemCopy.Text = "Скопировать";
            this.menuItemCopy.Value = null;
            this.menuItemCopy.Click += new System.EventHandler(this.copy);
            // 
            // menuItemExportTo
            // 
            this.menuItemExportTo.ID = 0;
            this.menuItemExportTo.Image = null;
            this.menuItemExportTo.Index = 4;
            this.menuItemExportTo.OwnerDraw = true;
            this.menuItemExportTo.Text = "Экспортировать";
            this.menuItemExportTo.Value = null;
            this.menuItemExportTo.Click += new System.EventHandler(this.menuItemExportTo_Click);
            // 
            // menuItemShowWorkstation
            // 
            this.menuItemShowWorkstation.ID = 0;
            this.menuItemShowWorkstation.Image = null;
            this.menuItemShowWorkstation.Index = 5;
            this.menuItemShowWorkstation.OwnerDraw = true;
            this.menuItemShowWorkstation.Text = "Сведения о компьютере";
            this.menuItemShowWorkstation.Value = null;
            // 
            // menuItemLogOff
            // 
            this.menuItemLogOff.ID = 0;
            this.menuItemLogOff.Image = null;
            this.menuItemLogOff.Index = 3;
            this.menuItemLogOff.OwnerDraw = true;
            this.menuItemLogOff.Text = "Отключить сеанс";
            this.menuItemLogOff.Value = null;
            // 
            // menuItemDuplicate
            // 
            this.menuItemDuplicate.ID = 0;
            this.menuItemDuplicate.Image = null;
            this.menuItemDuplicate.Index = 6;
            this.menuItemDuplicate.OwnerDraw = true;
            this.menuItemDuplicate.Text = "Копировать в виде html";
            this.menuItemDuplicate.Value = null;
            this.menuItemDuplicate.Click += new System.EventHandler(this.menuItemDuplicate_Click);
            // 
            // EmployeeLogonSessionsPage
            // 
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.listView);
            this.Name = "EmployeeLogonSessionsPage";
            this.Size = new System.Drawing.Size(1232, 756);
            this.Load += new System.EventHandler(this.Page_Load);
            this.VisibleChanged += new System.EventHandler(this.EmployeeLogonSessionsPage_VisibleChanged);
            this.ResumeLayout(false);
        }
        #region EmployeeControlPlugin
        /// <summary>
        /// The four columns are added in a fixed order, which gives indices 0 to 3: workstation,
        /// state, type and login time. UpdateEmployeeInfo and menuItemLogIn_Click address cells by
        /// these indices, so reordering the columns here means changing those indices too.
        /// </summary>
        protected void CustomInitialize()
        {
            this.btnRefresh.Image = lt.GetImageFromResources(Tokens.BUTTON_REFRESH);
            this.btnRefresh.Text = lt.TranslateString(Tokens.BUTTON_REFRESH);
            // The design-time text is passed as the lookup key, so each menu item keeps its text
            // as a translation key.
            this.menuItemLogIn.Text = lt.TranslateString(this.menuItemLogIn.Text);
            this.menuItemCopy.Text = lt.TranslateString(this.menuItemCopy.Text);
            this.menuItemExportTo.Text = lt.TranslateString(this.menuItemExportTo.Text);
            this.menuItemDuplicate.Text = lt.TranslateString(this.menuItemDuplicate.Text);

            listView.Columns.Add(lt.TranslateString(Tokens.PLUGIN_LOGON_SESSIONS_WORKSTATION), 150);
            listView.Columns.Add(lt.TranslateString(Tokens.PLUGIN_LOGON_SESSIONS_STATE), 120);
            listView.Columns.Add(lt.TranslateString(Tokens.PLUGIN_LOGON_SESSIONS_TYPE), 120);
            listView.Columns.Add(lt.TranslateString(Tokens.PLUGIN_LOGON_SESSIONS_LOGIN_TIME), 200);

            // Images.Add returns the position of the new image, and these fields store it for
            // later use as an ImageIndex.
            imageUserLocalOk = listView.Images.Add(lt.GetImageFromResources(Tokens.IMAGE_EMPLOYEE_LOGON_SESSION_LOCAL_ACTIVE));
            imageUserLocalFail = listView.Images.Add(lt.GetImageFromResources(Tokens.IMAGE_EMPLOYEE_LOGON_SESSION_LOCAL_INACTIVE));
            imageUserRemoteOk = listView.Images.Add(lt.GetImageFromResources(Tokens.IMAGE_EMPLOYEE_LOGON_SESSION_REMOTE_ACTIVE));
            imageUserRemoteFail = listView.Images.Add(lt.GetImageFromResources(Tokens.IMAGE_EMPLOYEE_LOGON_SESSION_REMOTE_INACTIVE));
            imageConnected = listView.Images.Add(lt.GetImageFromResources(Tokens.IMAGE_EMPLOYEE_LOGON_SESSION_STATE_CONNECTED));
            imageDisconnected = listView.Images.Add(lt.GetImageFromResources(Tokens.IMAGE_EMPLOYEE_LOGON_SESSION_STATE_DISCONNECTED));

            menuItemLogIn.Image = lt.GetImageFromResources(Tokens.IMAGE_EMPLOYEE_LOGON_SESSION_REMOTE_ACTIVE);
            menuItemCopy.Image = lt.GetImageFromResources(Tokens.IMAGE_EMPLOYEE_LOGON_SESSION_LOCAL_INACTIVE);
            menuItemDuplicate.Image = lt.GetImageFromResources(Tokens.IMAGE_EMPLOYEE_LOGON_SESSION_REMOTE_INACTIVE);
            menuItemExportTo.Image = lt.GetImageFromResources(Tokens.IMAGE_EMPLOYEE_LOGON_SESSION_STATE_DISCONNECTED);
        }

        private void EmployeeLogonSessionsPage_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible && mIsInitialize)
            {
                mIsInitialize = false;
            }
        }

        /// <summary>
        /// Rebuilds the rows from mSessions for argInfo. A null employee clears the caption and
        /// leaves the list empty. When the employee differs from LastEmployeeInfo, the old records
        /// are dropped and a new update is requested. In that case mSessions is null here, so only
        /// the caption and the idle controls are refreshed until rows arrive.
        /// </summary>
        public override void UpdateEmployeeInfo(IEmployee argInfo)
        {
            this.listView.Items.Clear();
            if (argInfo == null)
            {
                listView.Text = null;
                return;
            }

            if (argInfo != LastEmployeeInfo)
            {
                // Clearing before the request keeps rows of the previous employee from being drawn
                // for the new one.
                mSessions = null;
                // With argUpdate true and argUseCash false, UpdateList waits a short, randomised
                // delay and then reads each workstation's stored Sessions instead of querying over
                // WMI.
                UpdateListBegin((IEmployee)EmployeeInfo, true, false);
            }

            if (mSessions != null)
            {
                for (int i = 0; i < mSessions.Length; i++)
                {
                    // Empty records are skipped, so the row count can be lower than
                    // mSessions.Length.
                    if (!FastString.IsEmpty(mSessions[i]))
                    {
                        int index = listView.Items.Add(new string[listView.Columns.Count]);

                        // Each field is looked up by key in the newline-separated record; the code
                        // treats a key that is missing as a null value.
                        string sn = Tools.GetValueFromSprList(mSessions[i], Tokens.S_ITEM_SESSION_NAME, '\n');
                        string state = Tools.GetValueFromSprList(mSessions[i], Tokens.S_ITEM_STATE, '\n');
                        string strLoginTme = Tools.GetValueFromSprList(mSessions[i], Tokens.S_ITEM_LOGIN_TIME, '\n');
                        string stateDescription = Tools.GetValueFromSprList(mSessions[i], Tokens.S_ITEM_STATE_DESCRIPTION, '\n');
                        string connectType = Tools.GetValueFromSprList(mSessions[i], Tokens.S_ITEM_CONNECT_TYPE, '\n');

                        listView.Items[index, 0].Text = sn;
                        // The whole raw record is kept on the first cell, and the copy handler
                        // later reads it from there.
                        listView.Items[index, 0].Value = mSessions[i];
                        listView.Items[index, 0].ValueType = WorkTracer.Windows.Forms.ListView.Item.ValueTypeEnum.String;
                        // The default icon is replaced only when the state field is exactly "1".
                        // Any other value, or a missing one, keeps the default.
                        listView.Items[index, 0].ImageIndex = imageUserLocalFail;
                        if (state != null)
                        {
                            if (state == 1.ToString())
                                listView.Items[index, 0].ImageIndex = imageUserRemoteOk;
                        }

                        // The state description is shown as it is. The switch below only sets an
                        // icon, and for some states swaps the text for a fixed description. A
                        // description that matches no case keeps its text and gets no icon.
                        listView.Items[index, 1].Text = stateDescription;

                        if (stateDescription != null)
                        {
                            // A switch on strings needs every Tokens.STATE_* used here to be a
                            // compile-time constant.
                            switch (stateDescription)
                            {
                                case Tokens.STATE_ACTIVE:
                                    {
                                        listView.Items[index, 1].ImageIndex = imageUserRemoteFail;
                                        break;
                                    }
                                case Tokens.STATE_CONNECTED:
                                    {
                                        listView.Items[index, 1].ImageIndex = imageUserRemoteFail;
                                        listView.Items[index, 1].Text = Tokens.STATE_ACTIVE_DESCRIPTION;
                                        break;
                                    }
                                case Tokens.STATE_CONNECT_QUERIED:
                                    {
                                        listView.Items[index, 1].ImageIndex = imageUserRemoteFail;
                                        listView.Items[index, 1].Text = Tokens.STATE_CONNECT_QUERIED_DESCRIPTION;
                                        break;
                                    }
                                case Tokens.STATE_SHADOW:
                                    {
                                        listView.Items[index, 1].ImageIndex = imageUserRemoteFail;
                                        listView.Items[index, 1].Text = Tokens.STATE_SHADOW_DESCRIPTION;
                                        break;
                                    }
                                case Tokens.STATE_DISCONNECTED:
                                    {
                                        listView.Items[index, 1].ImageIndex = imageConnected;
                                        break;
                                    }
                                case Tokens.STATE_LISTEN:
                                    {
                                        listView.Items[index, 1].ImageIndex = imageConnected;
                                        listView.Items[index, 1].Text = Tokens.STATE_LISTEN_DESCRIPTION;
                                        break;
                                    }
                                case Tokens.STATE_IDLE:
                                    {
                                        listView.Items[index, 1].ImageIndex = imageDisconnected;
                                        break;
                                    }
                                case Tokens.STATE_INIT:
                                    {
                                        listView.Items[index, 1].ImageIndex = imageDisconnected;
                                        break;
                                    }
                                case Tokens.STATE_DOWN:
                                    {
                                        listView.Items[index, 1].ImageIndex = imageDisconnected;
                                        break;
                                    }
                                case Tokens.STATE_RESET:
                                case Tokens.STATE_ERROR:
                                case Tokens.STATE_UNKNOWN:
                                case Tokens.STATE_CLOSED:
                                    {
                                        listView.Items[index, 1].ImageIndex = imageDisconnected;
                                        break;
                                    }
                            }
                        }

                        listView.Items[index, 2].Text = connectType;
                        listView.Items[index, 3].Text = strLoginTme;
                    }
                }
            }
            // The rows are sorted by the state column, and the selection is then cleared. This
            // keeps a row index left over from an earlier list from reaching the copy or log-in
            // handlers.
            listView.SortByColumn(1, true, false);
            listView.Selection.ItemIndex = -1;
            listView.Selection.ColumnIndex = -1;
            // The refresh button and the progress bar are put back in their idle state on every
            // call, whether or not any rows were built.
            btnRefresh.Enabled = true;
            this.progressBar.Hide();
            this.progressBar.Value = 0;
            this.listView.Text = lt.TranslateString(Tokens.S_LIST_IS_EMPTY) + Tokens.S_SPACE + argInfo.ToString() + Tokens.S_LIST_UPDATED_DATE_PREFIX;
            this.listView.Refresh();
        }

        /// <summary>
        /// Does nothing when no employee is selected. Otherwise UpdateList is called with argUpdate
        /// false and argUseCash true: no delay and no stale check, and every workstation is queried
        /// live over WMI.
        /// </summary>
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            if (EmployeeInfo == null)
            {
                return;
            }
            UpdateListBegin((IEmployee)EmployeeInfo, false, true);
            listView.Focus();
        }


        /// <summary>
        /// Log-in and copy are enabled only when the click hit a row. The menu opens at the cursor,
        /// converted to this control's client coordinates.
        /// </summary>
        private void listView_ItemRightClick(WorkTracer.Windows.Forms.ListView.Item item, int xpos, int ypos, Rectangle totalitem)
        {
            if (item == null)
            {
                menuItemLogIn.Enabled = false;
                menuItemCopy.Enabled = false;
            }
            else
            {
                menuItemLogIn.Enabled = true;
                menuItemCopy.Enabled = true;
            }
            cmenu.Show(this, PointToClient(Cursor.Position));
        }
        //Копировать
        private void copy(object sender, EventArgs e)
        {
            // With no selected row there is nothing to copy.
            if (listView.Selection.Item == null)
            {
                return;
            }

            try
            {
                // The raw record saved on the first cell is flattened for the clipboard by
                // replacing the record separators. Any failure, such as a null Value or a busy
                // clipboard, is swallowed so the menu click never throws.
                string str = (string)listView.Items[listView.Selection.ItemIndex, 0].Value;
                str = str.Replace(Tokens.S_ITEM_SEPARATOR, Tokens.S_COMMA);
                str = str.Replace(Tokens.S_ZAP23, Tokens.S_SPACE);
                // Passing true asks the clipboard to keep the text after the application exits.
                Clipboard.SetDataObject(str, true);
            }
            catch
            {
            }
        }

        private void menuItemExportTo_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveDialog = new SaveFileDialog();
            saveDialog.Title = lt.TranslateString(Tokens.PLUGIN_LOGON_SESSIONS_REPORT_TITLE);
            saveDialog.Filter = Tokens.SAVE_FILE_DIALOG_EXPORT_LOG_ON_SESSION;
            saveDialog.FilterIndex = 0;
            saveDialog.RestoreDirectory = true;
            // The suggested name is the report time, an underscore, the employee's display text
            // and the MHTML extension. For example, a time string "T" and employee "E" give "T_E"
            // followed by that extension.
            saveDialog.FileName = Tools.GetTimeForReport() + Tokens.S_UNDERSCORE + ((CyraTia.DataBase.Employee)EmployeeInfo).ToString() + Tokens.S_MHTML;
            if (saveDialog.ShowDialog() == DialogResult.OK && saveDialog.FileName != null)
            {
                // Saving is handed off so the UI thread returns as soon as the dialog closes.
                PostSaveReport(saveDialog.FileName);
            }
        }

        private void menuItemDuplicate_Click(object sender, EventArgs e)
        {
            // Copying as HTML performs exactly the same refresh as the Refresh button.
            btnRefresh_Click(this, EventArgs.Empty);
        }

        /// <summary>
        /// Collects every session of argInfo across all workstations into mSessions. The argUseCash
        /// flag picks a live WMI query per workstation when true, and the stored Sessions list when
        /// false.
        /// </summary>
        protected override void UpdateList(IEmployee argInfo, bool argUpdate, bool argUseCash)
        {
            if (argUpdate)
            {
                // Only update requests wait, for (argUseCash ? 1000 : 500) ms plus GetRandom() %
                // 500. For example, a random value of 1234 gives 234, so a call with argUseCash
                // false sleeps 734 ms.
                System.Threading.Thread.Sleep((argUseCash ? 1000 : 500) + lt.GetRandom() % 500);
                // If the user moved to another employee during the wait, this request is stale and
                // is dropped without touching mSessions.
                if (argInfo != EmployeeInfo)
                {
                    return;
                }
            }
            mSessions = null;
            ArrayList ar = null;
            try
            {
                ar = new ArrayList();
                // Each workstation has its own try/catch, so one that throws, for instance an
                // unreachable host, is skipped and the scan goes on.
                for (int i = 0; i < WorkTracerDataBaseTools.Workstations.Count; i++)
                {
                    try
                    {
                        string[] sessions = null;
                        if (argUseCash)
                        {
                            sessions = GetEmployeeLogonSessions(WorkTracerDataBaseTools.Workstations[i], argUpdate);
                            // Live results are also stored in the workstation's temporary settings
                            // under S_SESSIONS.
                            WorkTracerDataBaseTools.Workstations[i].SetTempSettings(Tokens.S_SESSIONS, sessions);
                        }
                        else
                        {
                            sessions = WorkTracerDataBaseTools.Workstations[i].Sessions;
                        }
                        if (sessions != null && sessions.Length > 0)
                        {
                            for (int j = 0; j < sessions.Length; j++)
                            {
                                string sUserName = Tools.GetValueFromSprList(sessions[j], Tokens.S_ITEM_USER_NAME, '\n');
                                if (sUserName != null && argInfo.Accounts != null)
                                {
                                    // A record is added once for every account it matches. Two
                                    // accounts of the same employee that both match one user name
                                    // therefore add that record twice.
                                    for (int k = 0; k < argInfo.Accounts.Length; k++)
                                    {
                                        if (FastString.IsEqualAccounts(sUserName, argInfo.Accounts[k]))
                                        {
                                            ar.Add(sessions[j]);
                                        }
                                    }
                                }
                            }
                        }
                        // The scan stops early when the employee is cleared or the process has to
                        // exit. Results gathered up to that point are still published by the
                        // finally block.
                        if (EmployeeInfo == null || Process.IsRequiredExit)
                        {
                            break;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            finally
            {
                // Results are published only when they still belong to the current employee. An
                // empty result leaves mSessions null, which UpdateEmployeeInfo treats as having no
                // rows.
                if (argInfo == EmployeeInfo)
                {
                    if (ar != null && ar.Count > 0)
                    {
                        mSessions = new string[ar.Count];
                        for (int j = 0; j < ar.Count; j++)
                        {
                            mSessions[j] = ar[j] as string;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Queries one workstation over WMI and returns its stored Sessions list. It returns null
        /// when the workstation is null, has no DNS name, or cannot be connected. When the query
        /// itself fails, the stored list is returned unchanged, so it can hold earlier results.
        /// </summary>
        private string[] GetEmployeeLogonSessions(IWorkstation argWorkstation, bool argUpdate)
        {
            if (argWorkstation == null || FastString.IsEmpty(argWorkstation.DnsName))
            {
                return null;
            }
            string cbErrMessage = null;
            // The page is passed to the connect call only for non-update requests; update requests
            // pass null.
            ManagementScopeEx mScope = WorkTracer.Windows.WMI.WMICommon.ConnectToWMI(argUpdate ? null : this, argWorkstation.DnsName, out cbErrMessage);
            if (mScope == null)
            {
                return null;
            }
            string[] sessions = null;
            if (WMISession.GetSessions(mScope, out sessions, out cbErrMessage, null, null, argWorkstation))
            {
                // New sessions are merged into the stored list rather than replacing it, with the
                // third argument set to the inverse of argUpdate.
                argWorkstation.Sessions = WMISession.MergeList(argWorkstation.Sessions, sessions, !argUpdate);
            }
            return argWorkstation.Sessions;
        }

        private delegate void ReportLoggerDelegate(string argFileName);
        /// <summary>
        /// Created on first use and then reused for every export.
        /// </summary>
        private ReportLoggerDelegate mPostSaveReport = null;
        private void PostSaveReport(string argFileName)
        {
            if (mPostSaveReport == null)
            {
                mPostSaveReport = new ReportLoggerDelegate(SaveReport);
            }
            // BeginInvoke runs SaveReport on a thread-pool thread and returns at once, so the
            // result is not awaited here.
            mPostSaveReport.BeginInvoke(argFileName, null, null);
        }
        private void SaveReport(string argFileName)
        {
            string sTitle = lt.TranslateString(Tokens.PLUGIN_LOGON_SESSIONS_REPORT_TITLE) + Tokens.S_COMMA +
                ((CyraTia.DataBase.Employee)EmployeeInfo).ToString() + Tokens.S_COMMA;
            // The report is built from what the list view currently shows, so it reflects the last
            // rebuild and not mSessions.
            XmlDocument docReport = Report.MakeXmlReportFromListView(listView, sTitle, null);
            if (docReport != null)
            {
                bool ok = false;
                // The format is chosen by searching the lower-cased file name. The checks run in
                // the order written and the first hit wins. A hit at position 0 does not count,
                // because the test is IndexOf greater than 0. A name that matches none of the
                // checks writes nothing.
                if (argFileName.ToLower().IndexOf(Tokens.XML) > 0)
                {
                    ok = Report.SaveReportAsXmlFile(docReport, argFileName);
                }
                else if (argFileName.ToLower().IndexOf(Tokens.HTML) > 0 ||
                    argFileName.ToLower().IndexOf(Tokens.HTM) > 0)
                {
                    ok = Report.SaveReportAsHtmlFile(docReport, argFileName);
                }
                else if (argFileName.ToLower().IndexOf(Tokens.MHTML) > 0 ||
                    argFileName.ToLower().IndexOf(Tokens.MHT) > 0)
                {
                    ok = Report.SaveReportAsMHtmlFile(docReport, argFileName);
                }
                else if (argFileName.ToLower().IndexOf(Tokens.RTF) > 0)
                {
                    ok = Report.SaveReportAsDocFile(docReport, argFileName);
                }
                else if (argFileName.ToLower().IndexOf(Tokens.XLS) > 0)
                {
                    ok = Report.SaveReportAsExcelFile(docReport, argFileName);
                }
                if (ok == true)
                {
                    // Only a successful save opens the file with the shell's default handler.
                    System.Diagnostics.Process.Start(argFileName);
                }
            }
        }
        private void menuItemLogIn_Click(object sender, EventArgs e)
        {
            if (listView.Selection.Item == null)
            {
                return;
            }
            try
            {
                // The workstation name in column 0 is passed as both the first and the second
                // argument, together with -1.
                string sn = listView.Items[listView.Selection.ItemIndex, 0].Text;
                WorkTracerDataBaseTools.OnShowWorkstation(sn, sn, -1);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Double-clicking a row does the same as the log-in menu item, so it acts on the current
        /// selection and not on the clicked item.
        /// </summary>
        private void listView_ItemDoubleClick(WorkTracer.Windows.Forms.ListView.Item item, int xpos, int ypos, Rectangle totalitem)
        {
            this.menuItemLogIn_Click(this, EventArgs.Empty);
        }
        #endregion EmployeeControlPlugin
    }
}
