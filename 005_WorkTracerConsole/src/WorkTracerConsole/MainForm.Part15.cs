/*
 * Supports the main console window: it restores tree expansion, keeps a scrolling status list,
 * sends event notifications, runs background workstation loops and loads domain trees. Events
 * reach up to three channels in SendMessage: a database row, a balloon tip that merges bursts of
 * events, and an email built from registry settings. BackWork and PingWorkstations are
 * long-running loops that poll the shared WorkTracerDataBaseTools.Workstations list until
 * WorkTracer.Process.IsRequiredExit is set. Domain nodes use a ">" placeholder child for lazy
 * loading: a worker thread fills a detached node, and RefreshExpandDomainTreeInvoke moves its
 * children into the visible node on the UI thread.
 */
using CyraTia.DataBase;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Management;
using System.Threading;
using System.Web.Mail;
using System.Windows.Forms;
using WorkTracer;
using WorkTracer.Data;
using WorkTracer.Network;
using WorkTracer.Windows.Forms;
using WorkTracer.Windows.WMI;

namespace WorkTracerConsole
{
    partial class MainForm : Form
    {
        /// <summary>
        /// Walks a node and all its descendants, expanding each node whose FullPath hash code maps
        /// to true in node_expands. While doing so it keeps in rtnr, runr and em the nodes whose
        /// FullPath equals u_suffix, n_suffix or fio_suffix.
        /// </summary>
        private void NodeExpandMark(Hashtable node_expands, TreeNode node)
        {
            try
            {
                // The path comparisons below run only for nodes whose hash key is present, so a
                // node missing from the table is never stored in rtnr, runr or em.
                if (node_expands.Contains(node.FullPath.GetHashCode()))
                {
                    // A value that is not a bool throws here. The empty catch swallows it, and
                    // recursion into the children still runs.
                    bool fl_expand = (bool)node_expands[node.FullPath.GetHashCode()];
                    if (fl_expand)
                    {
                        node.Expand();
                    }

                    if ((u_suffix != null) && (u_suffix == node.FullPath))
                    {
                        rtnr = node;
                    }
                    if ((n_suffix != null) && (n_suffix == node.FullPath))
                    {
                        runr = node;
                    }
                    if ((fio_suffix != null) && (fio_suffix == node.FullPath))
                    {
                        em = node;
                    }
                }
            }
            catch
            {
            }

            if (node.Nodes == null)
                return;

            foreach (TreeNode tn_child in node.Nodes)
            {
                NodeExpandMark(node_expands, tn_child);
            }
        }

        /// <summary>
        /// Marshals the call to the UI thread when called from a worker thread; otherwise it writes
        /// straight to the list.
        /// </summary>
        private void ShowMessageInvoke(string message, string caption)
        {
            MessageBoxInvoker invoker = new MessageBoxInvoker();
            invoker.message = message;
            invoker.caption = caption;
            invoker.Owner = this;
            if (InvokeRequired)
            {
                this.Invoke(new Torbetra.Windows.Forms.VoidDelegate(invoker.Show));
            }
            else
            {
                ShowMessage(invoker.message, invoker.caption);
            }
        }

        private void ShowMessage(string message, string caption)
        {
            try
            {
                // Keeps the list bounded. For example, once it holds 1001 entries, the 500 oldest
                // are removed, leaving 501. BeginUpdate and EndUpdate avoid repainting on each
                // removal.
                if (cmbBoxPageName.Items.Count > 1000)
                {
                    cmbBoxPageName.BeginUpdate();
                    for (int i = 0; i < 500; i++)
                        cmbBoxPageName.Items.RemoveAt(0);
                    cmbBoxPageName.EndUpdate();
                }

                string str_date_time = DateTime.Now.ToString(戥);
                // Builds "caption->message", or just whichever part is non-empty, for comparison
                // and display.
                string text = "";
                if (!WorkTracer.FastString.IsEmpty(caption))
                    text += caption;
                if (!WorkTracer.FastString.IsEmpty(message))
                {
                    if (!WorkTracer.FastString.IsEmpty(caption))
                        text += "->";

                    text += message;
                }

                // Line breaks become spaces so each event fits on one list line. "\r\n" is
                // replaced first so that it yields one space rather than two.
                text = text.Replace("\r\n", " ");
                text = text.Replace("\n", " ");
                text = text.Replace("\r", " ");

                // When the text equals what the previous call stored, the last entry is rewritten
                // with a repeat counter instead of a new entry being added. For example, the same
                // text three times in a row shows one entry ending in " (x3)".
                if ((戦 != null) &&
                    (戦 == text))
                {
                    戧++;
                    cmbBoxPageName.Items[cmbBoxPageName.Items.Count - 1] = str_date_time + "] " + text + " (x" + 戧.ToString() + ")";
                }
                else
                {
                    戧 = 1;
                    戦 = text;
                    cmbBoxPageName.Items.Add(str_date_time + "] " + text);
                }
                // Selecting the last entry keeps the newest event visible in the combo box.
                cmbBoxPageName.SelectedIndex = cmbBoxPageName.Items.Count - 1;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Dispatches one event independently to each enabled channel: database, balloon tip and
        /// email. A failure in the balloon or email step does not stop the database write, which
        /// has already happened.
        /// </summary>
        private void SendMessage(int ws_id, string source, string type, string message, string date_time)
        {
            // Writes to the database only when logging is enabled and iPaddressHasBeenIndicated is
            // set. The row gets the current time, not the date_time argument.
            if (isWriteLogsToDB && iPaddressHasBeenIndicated)
            {
                CyraTia.DataBase.Event ev = CyraTia.DataBase.Event.CreateInstance();
                ev.WorkstationID = ws_id;
                ev.Sources = source;
                ev.Type = type;
                ev.Message = message;
                ev.DateTime = DateTime.Now;
                ev.Save();
            }

            if (isTooltip)
            {
                if (!notifyIcon.Visible)
                    notifyIcon.Visible = true;
                try
                {
                    // Starts a new balloon batch when more than 5000 ticks have passed since the
                    // last balloon, or when more than 10 events are already merged.
                    if ((Win32.GetTickCount() - 戩 > 5000) ||
                       (戨 > 10))
                    {
                        截 = null;
                        戨 = 0;
                    }

                    // The first event of a batch shows its own title. Later events within the
                    // window append a line and reshow the whole accumulated text under a common
                    // title. For example, three events 1 s apart produce a final balloon with
                    // three lines.
                    if (截 == null)
                    {
                        截 = source + "->" + message;
                        notifyIcon.ShowMessage(source + "->" + 凃.Translate(type), message, BalloonToolTipType.Info);
                    }
                    else
                    {
                        截 += "\n" + source + "->" + message;
                        notifyIcon.ShowMessage(凃.Translate(LangTextID.STATUS_Event.ToString()), 截, BalloonToolTipType.Info);
                    }

                    戨++;
                    戩 = Win32.GetTickCount();
                }
                catch
                {
                }
            }

            if (isEmail)
            {
                try
                {
                    MailMessage MyMessage = new MailMessage();
                    // Email is sent only when SmtpServer, From and To all exist in regEmail.
                    if ((regEmail.GetValue("SmtpServer") != null) &&
                       (regEmail.GetValue("From") != null) &&
                       (regEmail.GetValue("To") != null))
                    {
                        SmtpMail.SmtpServer = (string)regEmail.GetValue("SmtpServer");
                        string notifyGroup = (string)regEmail.GetValue("NotifyGroup");
                        string notifyGroup_Domen = (string)regEmail.GetValue("NotifyGroup_Domen");

                        // The SMTP authentication fields are added only when NotifyGroup is
                        // non-empty. The value read from NotifyGroup_Domen is passed as the send
                        // password.
                        if (!String.IsNullOrEmpty(notifyGroup))
                        {
                            MyMessage.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpauthenticate", "1");
                            MyMessage.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendusername", notifyGroup);
                            MyMessage.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendpassword", notifyGroup_Domen);
                        }

                        MyMessage.From = (string)regEmail.GetValue("From");
                        MyMessage.To = (string)regEmail.GetValue("To");
                        MyMessage.Subject = 凃.Translate(LangTextID.STATUS_Event.ToString()) + "->" + source +
                            "->" + 凃.Translate(type);
                        MyMessage.Body = "Компьютер: \"" + source + "->" + 凃.Translate(type)
                            + "\"\n" + "Event: \"" + message + "\"\n" +
                            凃.Translate(LangTextID.STATUS_Event.ToString()) + ": " + 凃.Translate(LangTextID.INFO_TrayDev_Name.ToString()) + "\n" +
                            "netmonitor.example - сеть организаций России";
                        SmtpMail.Send(MyMessage);
                    }
                }
                catch (Exception er)
                {
                    // Send errors go to the message stream instead of propagating, so one bad mail
                    // setting does not break event handling.
                    WorkTracer.MessagesStream.MessageError(er.Message);
                }
            }
        }

        /// <summary>
        /// Background loop that refreshes workstation data over WMI whenever isWorkUsers is set. An
        /// exception anywhere ends the loop silently.
        /// </summary>
        private void BackWork()
        {
            try
            {
                while ((Thread.CurrentThread.IsAlive) && (!WorkTracer.Process.IsRequiredExit))
                {
                    Thread.Sleep(1000);

                    if (!isWorkUsers)
                        continue;

                    // Skips the whole pass while any workstation reports IsUpdating, and retries
                    // about 2 s later.
                    bool isUpdating = false;
                    for (int j = 0; j < WorkTracer.Data.WorkTracerDataBaseTools.Workstations.Count; j++)
                    {
                        if ((WorkTracer.Data.WorkTracerDataBaseTools.Workstations != null) &&
                            (WorkTracer.Data.WorkTracerDataBaseTools.Workstations[j].IsUpdating))
                        {
                            isUpdating = true;
                            break;
                        }
                    }

                    if (isUpdating)
                    {
                        Thread.Sleep(1000);
                        continue;
                    }

                    for (int j = 0; j < WorkTracer.Data.WorkTracerDataBaseTools.Workstations.Count; j++)
                    {
                        // Exit is checked per workstation so shutdown is not delayed by a long
                        // pass.
                        if (WorkTracer.Process.IsRequiredExit)
                            return;

                        if (!isWorkUsers)
                            continue;

                        if (WorkTracer.Data.WorkTracerDataBaseTools.Workstations[j].IsUpdating)
                            continue;

                        CyraTia.DataBase.Workstation ws = (CyraTia.DataBase.Workstation)WorkTracer.Data.WorkTracerDataBaseTools.Workstations[j];
                        string message;
                        bool is_changed = false;
                        // Connects by DnsName. Machines that cannot be reached return null and are
                        // skipped without a pause.
                        var mangedObjectEx = WMICommon.ConnectToWMI(null, ws.DnsName, out message, out is_changed);
                        if (mangedObjectEx != null)
                        {
                            if (ws.Update(mangedObjectEx, null, null, null))
                                WorkTracer.MessagesStream.Message(凃.Translate(LangTextID.INFORMATION_.ToString()), 凃.Translate(LangTextID.STATUS_WorkstatoinUpdateInformation.ToString()) + " : " + ws.DnsName);
                            // Pauses 2 s after each reachable workstation to spread the WMI load.
                            Thread.Sleep(2000);
                        }
                    }

                    // Waits ui_sync_minutes minutes in 10-second steps between passes. For
                    // example, a value of 5 gives 30 sleeps of 10 s, which is 300 s. Because of
                    // the step size, a required exit is noticed only after the full wait.
                    for (int ui = 0; ui < ui_sync_minutes * 6; ui++)
                        Thread.Sleep(10 * 1000);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Background loop that pings each workstation and tracks power-state changes through
        /// ChecPower. A pass runs about every 31 s plus 100 ms and the ping time per workstation.
        /// </summary>
        private void PingWorkstations()
        {
            try
            {
                uint lastTickCount = Win32.GetTickCount();
                uint lastTick = Win32.GetTickCount();
                while ((Thread.CurrentThread.IsAlive) && (!WorkTracer.Process.IsRequiredExit))
                {
                    if (Win32.GetTickCount() - lastTickCount > 5 * 60 * 1000)
                    {
                        lastTickCount = Win32.GetTickCount();
                    }

                    Thread.Sleep(1000);

                    if (!isWorkPing)
                        continue;

                    bool isWorkstationChanged = false;
                    for (int j = 0; j < WorkTracer.Data.WorkTracerDataBaseTools.Workstations.Count; j++)
                    {
                        if (WorkTracer.Process.IsRequiredExit)
                            return;

                        if (!isWorkPing)
                            continue;

                        IWorkstation ws = WorkTracer.Data.WorkTracerDataBaseTools.Workstations[j];
                        string ip_address;

                        // Each host gets a 1000 ms ping timeout.
                        bool is_online = WorkTracer.Network.BaseNetwork.IsHostOnline(ws.DnsName, 1000, out ip_address, false);
                        bool ret = ChecPower(ws, is_online);

                        isWorkstationChanged |= ret;

                        Thread.Sleep(100);

                        // Throttles tree refreshes during a pass to at most one per 2000 ticks.
                        // Changes still pending when the pass ends are flushed by the refresh
                        // after the loop.
                        if (isWorkstationChanged)
                        {
                            if ((Win32.GetTickCount() - lastTick) > 2000)
                            {
                                isWorkstationChanged = false;
                                _RefreshTreeWorkstationScreenMode();
                                lastTick = Win32.GetTickCount();
                            }
                        }
                    }

                    if (isWorkstationChanged)
                    {
                        _RefreshTreeWorkstationScreenMode();
                        lastTick = Win32.GetTickCount();
                    }

                    Thread.Sleep(30 * 1000);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Advances a workstation's power state from a ping result and returns true if the state
        /// changed. The state kept in 戫 under ws.ID takes precedence over ws.WorkstationPowerState.
        /// </summary>
        private bool ChecPower(IWorkstation ws, bool is_online)
        {
            if (ws == null)
                return false;

            bool is_changed = false;
            WorkstationPowerStateEnum power = ws.WorkstationPowerState;
            if (戫.ContainsKey(ws.ID))
                power = (WorkstationPowerStateEnum)戫[ws.ID];

            // An Unknown state is settled by the first ping result without logging a power event.
            // Only real transitions, Shutdown to PowerUp or the reverse, log Event_PowerOn or
            // Event_PowerOff.
            if(power == WorkstationPowerStateEnum.Unknown)
            {
                power = is_online ? WorkstationPowerStateEnum.PowerUp : WorkstationPowerStateEnum.Shutdown;
                is_changed = true;
            }
            else if (power == WorkstationPowerStateEnum.Shutdown)
            {
                if (is_online)
                {
                    is_changed = true;
                    power = WorkstationPowerStateEnum.PowerUp;
                    WorkTracer.MessagesStream.LogMessage(ws.ID, ws.ToString(), "Log", CyraTia.DataBase.Const.Event_PowerOn, null);
                }
            }
            else if (power == WorkstationPowerStateEnum.PowerUp)
            {
                if (!is_online)
                {
                    is_changed = true;
                    power = WorkstationPowerStateEnum.Shutdown;
                    WorkTracer.MessagesStream.LogMessage(ws.ID, ws.ToString(), "Log", CyraTia.DataBase.Const.Event_PowerOff, null);
                }
            }
            // On a change, 戫 and the workstation object are both updated, so the next call starts
            // from the new state. Any state other than the three handled here is left unchanged
            // and returns false.
            if (is_changed)
            {
                if (戫.ContainsKey(ws.ID))
                    戫[ws.ID] = (int)power;
                else
                    戫.Add(ws.ID, (int)power);
                ws.WorkstationPowerState = power;
            }
            return is_changed;
        }

        /// <summary>
        /// Cuts the string at its last "&gt;", dropping it and everything after. For example,
        /// "a&gt;b&gt;c" gives "a&gt;b". It returns null when there is no "&gt;", and returns null
        /// or empty input unchanged.
        /// </summary>
        private string TrimEndString(string str)
        {
            if ((str == null) || (str.Length == 0))
                return str;

            int idx = str.LastIndexOf(">");

            if (idx >= 0)
            {
                str = str.Remove(idx, str.Length - idx);
            }
            else
            {
                return null;
            }
            return str;
        }

        /// <summary>
        /// Drops everything up to and including the first "&gt;". For example, "a&gt;b&gt;c" gives
        /// "b&gt;c". It returns null when there is no "&gt;", and returns null or empty input
        /// unchanged.
        /// </summary>
        private string TrimStartString(string str)
        {
            if ((str == null) || (str.Length == 0))
                return str;

            int idx = str.IndexOf(">");

            if (idx >= 0)
            {
                str = str.Remove(0, idx + 1);
            }
            else
            {
                return null;
            }
            return str;
        }

        private string TranslateText(string s)
        {
            return 凃.Translate(s);
        }

        /// <summary>
        /// Asks for a target file whose default name is the current date plus a suffix, then runs
        /// the export on a thread-pool thread so the UI stays responsive.
        /// </summary>
        private void menuExportPC_Click(object sender, EventArgs e)
        {
            SaveFileDialog svd = new SaveFileDialog();
            svd.Title = 凃.Translate(LangTextID.STATUS_EnterName.ToString());
            svd.FileName = System.DateTime.Now.ToString(凃.Translate(LangTextID.Filter_Date.ToString())) + 凃.Translate(LangTextID.Filter_HW.ToString());
            svd.Filter = 凃.Translate(LangTextID.Filter_File.ToString());
            svd.FilterIndex = 0;
            if (svd.ShowDialog(this) != DialogResult.OK)
                return;

            statusBar1.Text = 凃.Translate(LangTextID.STATUS_DataExport.ToString());
            // The WaitCallback is created once and reused for later exports.
            if (CallbackDelegate == null)
                CallbackDelegate = new System.Threading.WaitCallback(UploadDataHistoryToDatabasesThread);
            System.Threading.ThreadPool.UnsafeQueueUserWorkItem(CallbackDelegate, svd.FileName);
        }

        /// <summary>
        /// Asks for a source file and runs the import on a thread-pool thread.
        /// </summary>
        private void menuImportPC_Click(object sender, EventArgs e)
        {
            OpenFileDialog opd = new OpenFileDialog();
            opd.Title = 凃.Translate(LangTextID.STATUS_EnterName.ToString());
            opd.FileName = 凃.Translate(LangTextID.Filter_HW.ToString());
            opd.Filter = 凃.Translate(LangTextID.Filter_File.ToString());
            opd.FilterIndex = 0;
            if (opd.ShowDialog(this) != DialogResult.OK)
                return;

            System.Threading.ThreadPool.UnsafeQueueUserWorkItem(new System.Threading.WaitCallback(DownloadDataHistoryFromDatabasesThread), opd.FileName);
        }

        private void RefreshDomainTree()
        {
            System.Threading.ThreadPool.UnsafeQueueUserWorkItem(new System.Threading.WaitCallback(RefreshDomainTreeThread), null);
        }

        /// <summary>
        /// Fetches the cached domain list into 戬, then builds the tree on the UI thread.
        /// </summary>
        void RefreshDomainTreeList()
        {
            string message = null;
            WorkTracer.Network.BaseNetwork.GetDomainListCached(out 戬, out message);

            // Invoke needs the form's window handle, so this polls every 10 ms until both the form
            // and the tree view exist.
            while ((!this.Created) || (!treeView.Created))
                Thread.Sleep(10);

            Invoke(new Torbetra.Windows.Forms.VoidDelegate(CreateMicrosoftWindowsNetworkTree));
        }

        /// <summary>
        /// Callable from worker threads; the handler is created once and queued on the UI thread
        /// with BeginInvoke, so the caller does not wait.
        /// </summary>
        public void RefreshExpandDomainTree(TreeNodeEx node_root, TreeNodeEx node_add)
        {
            if (refreshAD == null)
                refreshAD = new RefreshExpandDomainTreeHandle(RefreshExpandDomainTreeInvoke);
            BeginInvoke(refreshAD, new object[] { node_root, node_add });
        }

        /// <summary>
        /// Replaces the children of node_root with those of node_add. With nothing to add, it
        /// restores a single "&gt;" placeholder so the node can be lazily loaded again, and marks
        /// it with the DatesRange image; a filled node gets the Bell image.
        /// </summary>
        public void RefreshExpandDomainTreeInvoke(TreeNodeEx node_root, TreeNodeEx node_add)
        {
            node_root.Nodes.Clear();

            if (node_add == null)
            {
                node_root.AddToNodes(">");
                node_root.Collapse();
                node_root.ImageIndex = imageIndex_DatesRange;
                node_root.SelectedImageIndex = imageIndex_DatesRange;
                return;
            }

            int count = 0;
            foreach (TreeNodeEx tn in node_add.Nodes)
            {
                node_root.Nodes.Add(tn);
                count++;
            }

            if (count == 0)
            {
                node_root.AddToNodes(">");
                node_root.Collapse();
                node_root.ImageIndex = imageIndex_DatesRange;
                node_root.SelectedImageIndex = imageIndex_DatesRange;
                return;
            }

            node_root.ImageIndex = imageIndex_Bell;
            node_root.SelectedImageIndex = imageIndex_Bell;
        }

        /// <summary>
        /// Starts an asynchronous load of a domain node's children through DomainLoadState.Load on
        /// the thread pool.
        /// </summary>
        private void RefreshExpandDomainTree(TreeNodeEx domainNode, bool fl_reload)
        {
            DomainLoadState state = new DomainLoadState();
            state.domainNode = domainNode;
            state.Owner = this;
            state.name = state.domainNode.Text;

            // When AsyncCallsCache.Check returns true for this domain name, nothing is queued.
            if (AsyncCallsCache.Check("WorkTracerConsole.RefreshExpandDomainTree:", state.name))
                return;

            // Without fl_reload, loading starts only if the node still holds just the ">"
            // placeholder, so a node is filled once; the placeholder then shows the refreshing
            // text and a clock icon.
            if (!fl_reload)
            {
                if ((state.domainNode.Nodes.Count != 1) || (state.domainNode.Nodes[0].Text != ">"))
                    return;

                state.domainNode.Nodes[0].Text = 凃.Translate(LangTextID.STATUS_Refreshing.ToString());
                state.domainNode.Nodes[0].ImageIndex = imageIndex_ClockGrey;
                state.domainNode.Nodes[0].SelectedImageIndex = imageIndex_ClockGrey;
            }

            System.Threading.ThreadPool.UnsafeQueueUserWorkItem(new System.Threading.WaitCallback(state.Load), null);
        }

        /// <summary>
        /// Loads a domain into a detached copy of the node and returns true on success. Local
        /// machine names load without credentials. Other domains first try stored credentials, and
        /// on an authentication error or a failed load, credentials entered in a dialog, which are
        /// saved only if they work.
        /// </summary>
        private bool ConnectToDomain(TreeNodeEx domainNode_to)
        {
            TreeNodeEx domainNode = new TreeNodeEx(domainNode_to.Text);
            try
            {
                string domainName = domainNode.Text;
                try
                {
                    string username = null;
                    string password = null;

                    if (domainName.ToUpper() == Kernel.GetLocalMachineName().ToUpper())
                    {
                        if (load_domain(domainNode, domainName, null, null))
                            return true;
                    }
                    else
                    {
                        Kernel.GetUserPassword(domainName, out username, out password);

                        try
                        {
                            if (load_domain(domainNode, domainName, username, password))
                                return true;
                        }
                        catch (Exception er)
                        {
                            // Only failures whose message does not look like a logon or
                            // access-denied error (English, Russian or the translated text) abort
                            // here. Authentication failures fall through to the credentials
                            // dialog.
                            if ((er.Message.ToLower().IndexOf("logon failure") < 0) &&
                               (er.Message.ToLower().IndexOf("отказано в доступе") < 0) &&
                                (er.Message.ToLower().IndexOf(凃.Translate(LangTextID.ERROR_Domain_NotLogin_.ToString()).ToLower()) < 0))
                            {
                                RefreshExpandDomainTree(domainNode_to, null);
                                domainNode.ImageIndex = imageIndex_DatesRange;
                                domainNode.SelectedImageIndex = imageIndex_DatesRange;
                                // Selection and error display affect controls, so they run on the
                                // UI thread through Invoke.
                                Invoke(new Torbetra.Windows.Forms.VoidDelegate(delegate { treeView.SelectedNode = domainNode; }));

                                MessagesStream.ShowMessageError(this, er.Message, 凃.Translate(LangTextID.ERROR_COMMON_.ToString()) + "->" + domainName, true);
                                return false;
                            }
                        }

                        DlgUserPassword dlgUP = new DlgUserPassword();
                        dlgUP.StartPosition = FormStartPosition.CenterParent;
                        // The dialog is shown through Invoke so it runs modally on the UI thread,
                        // even though this method runs on a worker thread.
                        if ((DialogResult)Invoke(new Func<DialogResult>(dlgUP.ShowDialog)) != DialogResult.OK)
                            return false;

                        try
                        {
                            if (load_domain(domainNode, domainName, dlgUP.UserName, dlgUP.Password))
                            {
                                username = dlgUP.UserName;
                                password = dlgUP.Password;

                                Kernel.SetUserPassword(domainName, username, password);
                                return true;
                            }
                        }
                        catch (Exception er)
                        {
                            RefreshExpandDomainTree(domainNode_to, null);
                            domainNode.ImageIndex = imageIndex_DatesRange;
                            domainNode.SelectedImageIndex = imageIndex_DatesRange;
                            Invoke(new Torbetra.Windows.Forms.VoidDelegate(delegate { treeView.SelectedNode = domainNode; }));

                            MessagesStream.ShowMessageError(this, er.Message, 凃.Translate(LangTextID.ERROR_COMMON_.ToString()) + "->" + domainName, true);
                            return false;
                        }
                    }

                    return false;
                }
                catch
                {
                    return false;
                }
            }
            finally
            {
                // Runs on every exit path, so the visible node always receives the loaded
                // children, or the ">" placeholder when the load added none.
                RefreshExpandDomainTree(domainNode_to, domainNode);
            }
        }
    }
}
