/*
 * Menu and toolbar handlers of the main window. Monitoring toggles flip their menu item by hand
 * and copy the new state into form fields, and they start the ping and background threads on first
 * use. Dialog handlers open modal dialogs owned by this form. The edit commands (new, insert,
 * copy, paste, delete, rename) first check whether the tree view has focus. They then branch on
 * the integer Type code of the selected tree node or list item, and write either to the database
 * through EmployeeGroup, WorkstationGroup and Workstation or to the directory through LDAPDomain.
 * Most of them end with ReRefreshTree so the tree matches what was stored.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using System.DirectoryServices;

using WorkTracer;
using WorkTracer.Windows.Forms;
using WorkTracer.Windows.WMI;
using CyraTia.DataBase;

using n = Dialogs;

namespace WorkTracerConsole
{
    internal partial class MainForm : Form
    {

        #region 监视员

        /// <summary>
        /// Toggles monitoring. The menu item's check mark is flipped here, and its new state then
        /// drives the tray icon's visibility and both loop flags below.
        /// </summary>
        private void 选设监视员时间限制(object sender, EventArgs e)
        {
            var item = sender as ToolStripMenuItem;
            if (item.Checked)
            {
                item.Checked = false;
            }
            else
            {
                item.Checked = true;
            }
            监视员时间限制 = item.Checked;
            notifyIcon.Visible = 监视员时间限制;
            // the online-state loops: ping and the WMI state of the stored workstations, while monitoring is on
            isWorkPing = isWorkUsers = 监视员时间限制;
            // Threads are created only once, with threadMainLinks as the guard, so later toggles
            // only change the flags and never start more threads. The BackWork thread is started
            // alongside it but not kept in a field. Both are background threads, so they don't
            // keep the process alive after the form closes.
            if (threadMainLinks == null)
            {
                threadMainLinks = new System.Threading.Thread(PingWorkstations) { IsBackground = true };
                threadMainLinks.Start();
                new System.Threading.Thread(BackWork) { IsBackground = true }.Start();
            }
        }
        /// <summary>
        /// Same hand-flipped toggle as above; the resulting check state goes into 懆.
        /// </summary>
        private void 选设监视员包含网页(object sender, EventArgs e)
        {
            var item = sender as ToolStripMenuItem;
            if (item.Checked)
            {
                item.Checked = false;
            }
            else
            {
                item.Checked = true;
            }
            懆 = item.Checked;
        }
        /// <summary>
        /// Opens the page picker over pageWorkstation, modal to this form; nothing is read back
        /// from it afterwards.
        /// </summary>
        private void 选择工作站组(object sender, EventArgs e)
        {
            var win = new n.PageSelectionForm();
            win.ShowPages(pageWorkstation);
            win.ShowDialog(this);
        }
        private void 选择人员组(object sender, EventArgs e)
        {
            var win = new n.PageSelectionForm2();
            win.ShowPages(pageEmployee);
            win.ShowDialog(this);
        }
        /// <summary>
        /// The chosen template travels in the menu item's Tag. Senders that aren't ToolStripItems,
        /// or items without a Tag, are ignored before 设附帮助 runs, and the info message appears only
        /// after it.
        /// </summary>
        private void 选设帮助模板(object sender, EventArgs e)
        {
            var item = sender as ToolStripItem;
            if (item == null || item.Tag == null)
            {
                return;
            }
            设附帮助(item.Tag as string);
            MessagesStream.ShowMessageInfo(this, Localization.Translate(StringTable.Get("")), Localization.Translate(StringTable.Get("")));
        }

        /// <summary>
        /// Runs when the preview submenu opens, so the two check marks show the current flags even
        /// if they were changed elsewhere.
        /// </summary>
        private void 视菜单子_预览_Click(object sender, EventArgs e)
        {
            toolStripMenuItem17.Checked = 文预览_工作站;
            toolStripMenuItem18.Checked = 文预览_人员;
        }
        private void 预览工作站(object sender, EventArgs e)
        {
            var win = new n.UserManagerForm();
            win.ShowDialog(this);
        }

        /// <summary>
        /// Flips its own check mark and stores the new state in 文预览_工作站, the flag the preview
        /// submenu reads back when it opens.
        /// </summary>
        private void 选设预览工作站(object sender, EventArgs e)
        {
            var item = sender as ToolStripMenuItem;
            if (item.Checked)
            {
                item.Checked = false;
            }
            else
            {
                item.Checked = true;
            }
            文预览_工作站 = item.Checked;
        }
        /// <summary>
        /// Same toggle, feeding 文预览_人员.
        /// </summary>
        private void 选设预览人员(object sender, EventArgs e)
        {
            var item = sender as ToolStripMenuItem;
            if (item.Checked)
            {
                item.Checked = false;
            }
            else
            {
                item.Checked = true;
            }
            文预览_人员 = item.Checked;
        }
        #region 报表模板

        //选择模板
        private void 选择模板(object sender, EventArgs e)
        {
            // A null result shows no menu. An empty array still builds and shows a menu with no
            // entries.
            string[] arr = WorkTracer.Reporting.FindTemplate.GetFindTemplates();
            if (arr == null)
            {
                return;
            }
            // Every entry gets the same icon and the same click handler, with the string from arr
            // as its text.
            WorkTracer.Windows.Forms.ContextMenu mnu = new WorkTracer.Windows.Forms.ContextMenu();
            //生成菜单
            for (int i = 0; i < arr.Length; i++)
            {
                // Inside the loop, n is this local string, which hides the n alias for Dialogs.
                string n = arr[i];

                mnu.MenuItems.Add(
                    new WorkTracer.Windows.Forms.MenuItem(n, treeView.Images[imageIndex_Sms], new EventHandler(TVReportingShowReport_Click)));
            }
            mnu.Theme = ControlThemes.黑色;
            // The menu is placed near the middle of the form and lifted 20 pixels per entry. For
            // an 800 by 600 form with 3 templates it opens at (300, 240), and the cursor is moved
            // to (310, 248), just inside the menu's top-left corner.
            Cursor.Position = PointToScreen(
                 new Point(this.Width / 2 - 100 + 10, this.Height / 2 - 20 * arr.Length + 8)
                );
            mnu.Show(this, new Point(this.Width / 2 - 100, this.Height / 2 - 20 * arr.Length));
        }
        #endregion
        private void 选设启动使用帮助(object sender, EventArgs e)
        {
            // The path is a plain concatenation with no separator added, so ProcessPath and the
            // table entry together must form a valid file path.
            System.Diagnostics.Process.Start(WorkTracer.Process.ProcessPath + StringTable.Get(""));
        }

        private void 选设帮助关于(object sender, EventArgs e)
        {
            n.AboutDialog win = new n.AboutDialog();
            win.ShowDialog(this);
        }

        private void 选设发送错误(object sender, EventArgs e)
        {
            // Builds one URL string. url starts from a table entry plus AppInfo.SupportMail, parms
            // appends product name, version and edition, and jr collects the body lines. The three
            // are joined at the end and handed to the shell.
            string url = StringTable.Get("") + AppInfo.SupportMail;
            string parms = StringTable.Get("") + AppInfo.ProductName + StringTable.Get("ᙽᚆ") + AppInfo.ProductVersion + StringTable.Get("ᙽ") + AppInfo.ProductEdition + StringTable.Get("ᚆ");
            string jr = StringTable.Get("");
            jr += StringTable.Get("ᙧ");
            jr = jr + StringTable.Get("ᙽ") + Localization.Translate(StringTable.Get(""));
            jr += StringTable.Get("ᙧ");
            jr += StringTable.Get("ᙧ");
            jr += StringTable.Get("ᙧ");
            jr += StringTable.Get("");
            jr += StringTable.Get("ᙧ");
            jr = jr + StringTable.Get("") + DateTime.Now.ToShortDateString() + StringTable.Get("ᙽ") + DateTime.Now.ToShortTimeString() + StringTable.Get("ᚄ");
            jr += StringTable.Get("ᙧ");
            jr = jr + StringTable.Get("") + AppInfo.ProductName + StringTable.Get("ᚄ");
            jr += StringTable.Get("ᙧ");
            jr = jr + StringTable.Get("") + AppInfo.ProductVersion + StringTable.Get("ᚄ");
            jr += StringTable.Get("ᙧ");
            jr = jr + StringTable.Get("") + AppInfo.ProductEdition + StringTable.Get("ᚄ");
            jr += StringTable.Get("ᙧ");
            // The runtime version is written as Major, Minor and Build with a table entry between
            // each part; Revision is not included.
            jr = jr + StringTable.Get("") + Environment.Version.Major.ToString() + StringTable.Get("ᚋ") + Environment.Version.Minor.ToString() + StringTable.Get("ᚋ") + Environment.Version.Build.ToString() + StringTable.Get("ᚄ");
            jr += StringTable.Get("ᙧ");
            jr = jr + StringTable.Get("") + AppInfo.LocalUser.UserName + StringTable.Get("ᚄ");
            jr += StringTable.Get("ᙧ");
            jr = jr + StringTable.Get("") + AppInfo.LocalUser.CompanyName + StringTable.Get("ᚄ");
            jr += StringTable.Get("ᙧ");
            // The license number is read inside its own try, so a getter that throws only drops
            // that line. A number that FastString.IsEmpty reports as empty is left out too.
            try
            {
                string sn = "";
                sn = AppInfo.LocalUser.LicenseNumber;
                if (!FastString.IsEmpty(sn))
                {
                    jr = jr + StringTable.Get("") + sn + StringTable.Get("ᚄ");
                    jr += StringTable.Get("ᙧ");
                }
            }
            catch
            {
            }

            jr = jr + StringTable.Get("") + AppInfo.LocalUser.Description + StringTable.Get("ᚄ");
            jr += StringTable.Get("ᙧ");
            jr += StringTable.Get("");
            jr += StringTable.Get("ᙧ");
            jr += StringTable.Get("ᙧ");


            string url2 = url + parms + jr;
            // These Replace calls run over the whole joined URL. The same table entries used as
            // separators above are rewritten in url and parms as well, not only in jr.
            url2 = url2.Replace(StringTable.Get("ᙽ"), StringTable.Get(""));
            url2 = url2.Replace(StringTable.Get("ᙧ"), StringTable.Get(""));
            // Process.Start hands the URL to the shell. If that fails, the exception is swallowed
            // and the user sees no message.
            try
            {
                System.Diagnostics.Process.Start(url2);
            }
            catch
            {
            }
        }

        /// <summary>
        /// The checkbox is loaded from 懅 before the dialog is shown and read back after it closes,
        /// whatever button closed it. Cancelling therefore still keeps a changed checkbox, and
        /// result is not used.
        /// </summary>
        private void 选设启动时显示对话框(object sender, EventArgs e)
        {
            n.AboutDialog2 rd = new n.AboutDialog2();
            System.Windows.Forms.CheckBox ckb = rd.ch_ShowAtStartup;
            ckb.Checked = 懅;

            System.Windows.Forms.DialogResult result = rd.ShowDialog(this);
            懅 = rd.ch_ShowAtStartup.Checked;
        }
        #endregion

        #region 新工作站
        /// <summary>
        /// Jumps to the configuration node treeNodeEx10 and its license page rather than creating
        /// anything itself.
        /// </summary>
        private void TreeView_NewWorkstation(object sender, EventArgs e)
        {
            treeView.SelectedNode = treeNodeEx10;
            pageConfigure.selectLicense();
        }
        #endregion

        #region 新人员
        private void TreeView_NewEmployee(object sender, EventArgs e)
        {
            // The node is selected and the license page opened before the button handler is
            // invoked, so the simulated click acts on the page now showing; 新人员 and the next
            // region share this order.
            treeView.SelectedNode = treeNodeEx10;
            pageConfigure.selectLicense();
            pageConfigure.LicenseConfigPage.btn_Lic_Click(this, EventArgs.Empty);
        }
        #endregion

        #region

        private void TreeView_ForceEvChange(object sender, EventArgs e)
        {
            treeView.SelectedNode = treeNodeEx10;
            pageConfigure.selectLicense();
            pageConfigure.LicenseConfigPage.btn_Act_Click(this, EventArgs.Empty);
        }
        #endregion

        #region 选择路径函数
        /// <summary>
        /// Calls navigationHistory1.IteratePath until it returns null, and selects a tree node only
        /// when the clicked item's text matches one of the returned paths. A path not in the
        /// history selects nothing. The sender must be a WorkTracer MenuItem.
        /// </summary>
        private void 节_委派函数(object sender, EventArgs e)
        {
            string sCurFun = null;
            string path = ((sender as WorkTracer.Windows.Forms.MenuItem).Text);
            while ((sCurFun = navigationHistory1.IteratePath()) != null)
            {

                if (sCurFun == path)
                {
                    treeView.SelectNodeByPath(path);
                    return;
                }
            }
        }

        /// <summary>
        /// Same lookup as 节_委派函数: the clicked text must match a history path before the tree
        /// navigates to it.
        /// </summary>
        private void 选择路径(object sender, EventArgs e)
        {

            string sCurFun = null;
            string path = ((sender as WorkTracer.Windows.Forms.MenuItem).Text);
            while ((sCurFun = navigationHistory1.IteratePath()) != null)
            {
                if (sCurFun == path)
                {
                    treeView.SelectNodeByPath(path);
                    return;
                }
            }
        }
        #endregion
        #region 拷贝
        /// <summary>
        /// With the tree focused on a Type 11 or 12 node, this creates a new workstation in the
        /// directory. Every other case falls through to list_Paste.
        /// </summary>
        void copy(object sender, EventArgs e)
        {
            TreeNodeEx sn = (TreeNodeEx)treeView.SelectedNode;
            if (treeView.Focused)
            {
                if (sn != null && (sn.Type == 11 || sn.Type == 12))
                {
                    //确定操作对象
                    {
                        //操作对象和父对象

                        string domain;
                        string domain0;
                        string sUserName = "";
                        string sUserPassword = "";
                        string sUserDesc = "";

                        // domain0 is computed from domain before the cut below, so it keeps the
                        // full translated path that AddWorkstation receives.
                        domain = sn.FullPath;
                        domain = TranslateWorkTracerTreeToLdapTree(domain);
                        domain0 = TranslateWorkTracerTreeToLdapTree(domain);

                        // Keeps only the part before the first backslash, so "corp\Sales" becomes
                        // "corp". A backslash at index 0, or none at all, leaves the string whole.
                        int a = 0;
                        if ((a = domain.IndexOf('\\')) > 0)
                        {
                            domain = domain.Substring(0, a);
                        }

                        //确定目录
                        n.EntryEditDialog win_10 = new n.EntryEditDialog();
                        // Cancelling the dialog or leaving the name empty returns before any
                        // connection is made and before the tree refresh.
                        if (win_10.ShowDialog(this) != System.Windows.Forms.DialogResult.OK)
                        {
                            return;
                        }
                        if (win_10.ed_Name.Text == null || win_10.ed_Name.Text.Length == 0)
                        {
                            return;
                        }

                        //读取参数
                        sUserName = win_10.ed_Name.Text;
                        sUserDesc = win_10.ed_Description.Text;

                        string conStr;
                        // If ConnectToDomain returns null, no node is added and no error is shown
                        // here. Otherwise AddWorkstation overwrites conStr, which then holds the
                        // text shown when adding fails.
                        DirectoryEntry conf = LDAPDomain.ConnectToDomain(domain, this, out conStr);
                        {
                            if (conf != null)
                            {
                                if (LDAPDomain.AddWorkstation(conf, domain0, sUserName, null, sUserDesc, out conStr))
                                {
                                    // On success, a Type 12 child is added under the selected
                                    // node. It carries a Workstation that is built in memory with
                                    // IsEmpty set and no Save call. list_Paste later clears
                                    // IsEmpty and saves it into a group.
                                    TreeNodeEx par = sn.AddToNodes(sUserName);
                                    par.ImageIndex = imageIndex_Delete;
                                    par.SelectedImageIndex = imageIndex_Delete;
                                    par.Type = 12;

                                    Workstation spw = Workstation.CreateInstance();
                                    spw.IsEmpty = true;
                                    spw.WorkstationType = WorkTracer.Data.WorkstationTypeEnum.Domain;
                                    spw.DisplayName = sUserName;
                                    spw.DnsName = sUserName;
                                    spw.Description = sUserDesc;
                                    spw.OwnerPrincipalName = sUserPassword;
                                    // ADName, taken from the connected entry's name through
                                    // StripQuotes, is the address about_delete_select reconnects
                                    // to when deleting.
                                    spw.ADName = StripQuotes(conf.Name);
                                    // ADDentryName is a table prefix followed by the new name;
                                    // about_delete_select passes this value to RemoveWorkstation.
                                    spw.ADDentryName = StringTable.Get("ᛀᛌ᚜") + sUserName;
                                    par.Value = spw;

                                    treeView.SelectedNode = par;
                                }
                                else
                                {
                                    MessagesStream.ShowMessageError(this, conStr);
                                }
                                // Dispose runs inside its own try, so a failing Dispose can't skip
                                // the refresh below.
                                try { conf.Dispose(); } catch { }
                            }
                        }
                        ReRefreshTree();
                        return;
                    }
                }
            }
            // Reached when the tree isn't focused or the node is neither Type 11 nor Type 12.
            list_Paste(null, EventArgs.Empty);
            ReRefreshTree();
        }
        #endregion

        #region 新建
        /// <summary>
        /// Adds an employee-side item. With the tree focused and splitter1.SplitPosition above 10,
        /// it acts on the selected node. Otherwise it creates a group and starts editing its name
        /// in the employee-group list.
        /// </summary>
        private void 新建(object sender, EventArgs e)
        {
            if (treeView.Focused && splitter1.SplitPosition > 10)
            {
                //确定操作对象
                TreeNodeEx tn = (TreeNodeEx)treeView.SelectedNode;
                if (tn == null)
                {
                    return;
                }
                // For a Type 7 or 15 node, the new item goes under its parent. A node without a
                // parent ends the method at the second null check.
                if (tn.Type == 7 || tn.Type == 15)
                {
                    tn = (TreeNodeEx)tn.Parent;
                }
                if (tn == null)
                {
                    return;
                }

                TreeNodeEx sn = null;

                // Under a Type 13 or 14 node, a bare Type 14 node is added and nothing is saved.
                // Anywhere else, a new EmployeeGroup is created under RootEmployeeGroup when there
                // is one, saved, and attached as a Type 5 node.
                if (tn.Type == 14 || tn.Type == 13)
                {
                    sn = tn.AddToNodes(Localization.Translate(StringTable.Get("")));
                    sn.Type = 14;
                }
                else
                {
                    //插入一个新组
                    EmployeeGroup eg = EmployeeGroup.CreateInstance();
                    if (RootEmployeeGroup != null)
                    {
                        eg.Parent = RootEmployeeGroup.ID;
                    }
                    eg.Name = 凃.Translate(StringTable.Get(""));
                    sn = tn.AddToNodes(eg.Name);
                    sn.Type = 5;
                    sn.Value = eg;
                    eg.Save();
                }
                sn.ImageIndex = imageIndex_Transfer;
                sn.SelectedImageIndex = imageIndex_Transfer;
                treeView.SelectedNode = sn;
                sn.EnsureVisible();

                // Editing starts before the text of a Type 14 node is cleared, so the user types
                // into an empty label.
                sn.BeginEdit();
                if (sn.Type == 14)
                {
                    sn.Text = "";
                }
                return;
            }
            else
            {
                EmployeeGroup eg = EmployeeGroup.CreateInstance();
                if (RootEmployeeGroup != null)
                {
                    eg.Parent = RootEmployeeGroup.ID;
                }
                eg.Name = 凃.Translate(StringTable.Get(""));
                eg.Save();

                // After saving, the list is refreshed and scanned by name. The loop doesn't stop
                // at the first hit: every item with that name is selected and put into edit in
                // turn, and the last one keeps it.
                listView_EmployeeGroups.Focus();
                ReRefreshTree();
                for (int i = 0; i < listView_EmployeeGroups.Items.Count; i++)
                {
                    if (listView_EmployeeGroups.Items[i].Text == eg.Name)
                    {
                        listView_EmployeeGroups.Selection.ColumnIndex = 0;
                        listView_EmployeeGroups.Selection.ItemIndex = i;
                        listView_EmployeeGroups.BeginItemEdit(listView_EmployeeGroups.Items[i], i, 0);
                    }
                }

                ReRefreshTree();
                RefreshEmployeeListView();
            }
        }
        #endregion

        #region 删除
        private void 删除(object sender, EventArgs e)
        {
            string name = null;
            int type = 0;
            object obj = null;

            TreeNodeEx sn = (TreeNodeEx)treeView.SelectedNode;
            bool isdel = false;


            // With the tree focused, deleting all selected nodes is handed to
            // treeView.OnNodesDelete, and isdel is not read. A selected node with empty text stops
            // the method first.
            if (treeView.Focused)
            {
                if (sn == null || sn.Text == null || sn.Text.Length == 0)
                {
                    return;
                }
                treeView.OnNodesDelete(treeView.SelectedNodes, out isdel);
                return;
            }
            else
            {
                WorkTracer.Windows.Forms.ListView.Item item = null;
                if (listView_WorkstationGroups.Selection.Item == null)
                {
                    return;
                }
                // The list's selected row supplies the name, Type code and value object for
                // about_delete_select, and the tree is refreshed afterwards.
                item = listView_WorkstationGroups.Items[listView_WorkstationGroups.Selection.ItemIndex];
                name = item.Text;
                type = item.Type;
                obj = item.Value;
                about_delete_select(name, type, obj);
            }
            ReRefreshTree();
        }
        /// <summary>
        /// Deletes by Type code. Code 12 removes a workstation from the directory, 11 removes a
        /// directory OU, and 4 and 6 delete a workstation group or a workstation through their own
        /// Delete. Each branch asks for Yes first, and any other answer leaves everything
        /// untouched; other codes do nothing.
        /// </summary>
        private void about_delete_select(string name, int type, object obj)
        {
            if (type == 12 && obj != null)
            {
                Workstation wa = obj as Workstation;
                if (wa == null)
                {
                    return;
                }
                if (DlgYesNo.ShowModal(this, 凃.Translate(StringTable.Get("")) + StringTable.Get("᚜"), 凃.Translate(StringTable.Get("")) + StringTable.Get("ᙽ\u1680") + name + StringTable.Get("ᙿ")) != System.Windows.Forms.DialogResult.Yes)
                {
                    return;
                }
                // ADName picks the domain to connect to, and ADDentryName, as set when copy
                // created it, names the entry to remove.
                string adress = wa.ADName;
                string conStr;
                DirectoryEntry conf = LDAPDomain.ConnectToDomain(adress, this, out conStr);
                if (conf != null)
                {
                    if (!LDAPDomain.RemoveWorkstation(conf, wa.ADDentryName, out conStr))
                    {
                        MessagesStream.ShowMessageError(this, conStr);
                    }
                    try { conf.Dispose(); } catch { }
                }
            }
            if (type == 11)
            {
                WorkstationGroup eg = obj as WorkstationGroup;

                string adress = eg.ADName;
                string adressOU = eg.ADOUName;
                string adressDentry = eg.ADDentryName;

                if (DlgYesNo.ShowModal(this, 凃.Translate(StringTable.Get("")) + StringTable.Get("᚜"), 凃.Translate(StringTable.Get("")) + StringTable.Get("ᙽ\u1680") + name + StringTable.Get("ᙿ")) != System.Windows.Forms.DialogResult.Yes)
                {
                    return;
                }
                string conStr;
                DirectoryEntry conf = LDAPDomain.ConnectToDomain(adress, this, out conStr);
                if (conf != null)
                {
                    // On failure, the OU and entry names are also written through
                    // MessagesStream.Message before the error box appears.
                    if (!LDAPDomain.RemoveOU(conf, adressOU, adressDentry, out conStr))
                    {
                        MessagesStream.Message(StringTable.Get("") + adressOU + StringTable.Get("") + adressDentry);
                        MessagesStream.ShowMessageError(this, conStr);
                    }
                    try { conf.Dispose(); } catch { }
                }
            }
            if (type == 4)
            {
                WorkstationGroup eg = obj as WorkstationGroup;
                if (eg == null)
                {
                    return;
                }

                if (DlgYesNo.ShowModal(this, 凃.Translate(StringTable.Get("")) + StringTable.Get("᚜"), 凃.Translate(StringTable.Get("")) + StringTable.Get("ᙽ\u1680") + name + StringTable.Get("ᙿ")) != System.Windows.Forms.DialogResult.Yes)
                {
                    return;
                }
                eg.Delete();

                // Only this branch refreshes the tree itself before returning; the others rely on
                // the ReRefreshTree call in 删除.
                ReRefreshTree();
                return;
            }
            if (type == 6)
            {
                Workstation pg = obj as Workstation;
                if (pg == null)
                {
                    return;
                }

                if (DlgYesNo.ShowModal(this, 凃.Translate(StringTable.Get("")) + StringTable.Get("᚜"), 凃.Translate(StringTable.Get("")) + StringTable.Get("ᙽ\u1680") + name + StringTable.Get("ᙿ")) != System.Windows.Forms.DialogResult.Yes)
                {
                    return;
                }
                pg.Delete();
            }
        }
        #endregion
        #region 重命名
        /// <summary>
        /// Starts an in-place edit: on the selected tree node when the tree is focused, otherwise
        /// on the selected cell of the workstation-group list.
        /// </summary>
        private void 选设重命名(object sender, System.EventArgs e)
        {
            //确定操作对象
            TreeNodeEx sn = (TreeNodeEx)treeView.SelectedNode;
            if (treeView.Focused)
            {
                if (sn == null || sn.Text == null || sn.Text.Length == 0)
                {
                    return;
                }
                ((TreeNodeEx)treeView.SelectedNode).BeginEdit();
                return;
            }
            else
            {
                if (listView_WorkstationGroups.Selection.Item == null)
                {
                    return;
                }
                listView_WorkstationGroups.BeginItemEdit(listView_WorkstationGroups.Selection.Item, this.listView_WorkstationGroups.Selection.ItemIndex, this.listView_WorkstationGroups.Selection.ColumnIndex);
            }
        }
        #endregion
        #region 图模式
        /// <summary>
        /// Flips menuItem13 and rebuilds the workstation list view after every toggle.
        /// </summary>
        void chk_View(object sender, System.EventArgs e)
        {
            if (!menuItem13.Checked)
            { menuItem13.Checked = true; }
            else
            {
                menuItem13.Checked = false;
            }
            RefreshWorkstationListView();
        }
        #endregion

        #region 粘贴函数
        /// <summary>
        /// Moves the selected tree node's Workstation into a database group. Only a Workstation
        /// with ID 0 or less is taken; a node without a value, a value of another type, or a
        /// positive ID does nothing.
        /// </summary>
        void list_Paste(object sender, EventArgs e)
        {
            TreeNodeEx sn = treeView.SelectedNode as TreeNodeEx;
            if (sn == null || sn.Value == null)
            {
                return;
            }
            Workstation wk = sn.Value as Workstation;
            if (wk == null || wk.ID > 0)
            {
                return;
            }
            // The target group is chosen in this order: RootWorkstationGroup, then a top-level
            // group with parent 0 fetched by its translated name, then a new group with that name
            // and parent 0, which the Save below stores.
            CyraTia.DataBase.WorkstationGroup g = RootWorkstationGroup;
            if (g == null)
            {
                g = CyraTia.DataBase.WorkstationGroup.FetchByName(凃.Translate(StringTable.Get("")), 0);
            }
            if (g == null)
            {
                g = CyraTia.DataBase.WorkstationGroup.CreateInstance();
                g.Name = 凃.Translate(StringTable.Get(""));
                g.Parent = 0;
            }
            // IsEmpty is cleared before the group is saved, so the stored workstation no longer
            // carries the flag copy set.
            wk.IsEmpty = false;
            g.Workstations.Add(wk);
            g.Save();
            ReRefreshTree();
        }
        #endregion

        #region 粘贴
        private void paste(object sender, EventArgs e)
        {
            // list_Paste refreshes only when it saves, so this call also refreshes the tree after
            // an early return.
            list_Paste(null, EventArgs.Empty);
            ReRefreshTree();
        }
        #endregion

        #region 新插入
        /// <summary>
        /// Workstation-side counterpart of 新建, with the same focus and splitter test.
        /// </summary>
        private void 插入(object sender, EventArgs e)
        {
            if (treeView.Focused && splitter1.SplitPosition > 10)
            {
                //确定操作对象
                TreeNodeEx tn = (TreeNodeEx)treeView.SelectedNode;
                if (tn == null)
                {
                    return;
                }
                // Type 6 and 12 nodes pass the insert to their parent.
                if (tn.Type == 6 || tn.Type == 12)
                {
                    tn = (TreeNodeEx)tn.Parent;
                }
                if (tn == null)
                {
                    return;
                }

                TreeNodeEx sn = null;

                if (tn.Type == 11 || tn.Type == 10)
                {
                    // A Type 10 or 11 parent whose upper-cased text equals the table entry gets no
                    // child. Otherwise a bare Type 11 node is added and not saved.
                    if (tn.Text.ToUpper() == StringTable.Get(""))
                    {
                        return;
                    }
                    sn = tn.AddToNodes(Localization.Translate(StringTable.Get("")));
                    sn.Type = 11;
                }
                else
                {
                    //插入一个新组
                    CyraTia.DataBase.WorkstationGroup wg = CyraTia.DataBase.WorkstationGroup.CreateInstance();
                    // In every other case, a new WorkstationGroup is created under
                    // RootWorkstationGroup when there is one, saved, and attached as a Type 4
                    // node.
                    if (RootWorkstationGroup != null)
                    {
                        wg.Parent = RootWorkstationGroup.ID;
                    }
                    wg.Name = 凃.Translate(StringTable.Get(""));
                    sn = tn.AddToNodes(wg.Name);
                    sn.Type = 4;
                    sn.Value = wg;
                    wg.Save();
                }
                sn.ImageIndex = imageIndex_Transfer;
                sn.SelectedImageIndex = imageIndex_Transfer;
                treeView.SelectedNode = sn;
                sn.EnsureVisible();

                // Same order as in 新建: editing starts, then a Type 11 label is blanked.
                sn.BeginEdit();
                if (sn.Type == 11)
                {
                    sn.Text = "";
                }
                return;
            }
            else
            {
                CyraTia.DataBase.WorkstationGroup wg = CyraTia.DataBase.WorkstationGroup.CreateInstance();
                if (RootWorkstationGroup != null)
                {
                    wg.Parent = RootWorkstationGroup.ID;
                }
                wg.Name = 凃.Translate(StringTable.Get(""));
                wg.Save();

                ReRefreshTree();
                //设置焦点才可以输入编辑原始数据
                listView_WorkstationGroups.Focus();
                RefreshWorkstationListView();
                // As in 新建, the scan matches by name and begins an edit on each matching row.
                for (int i = 0; i < listView_WorkstationGroups.Items.Count; i++)
                {
                    if (listView_WorkstationGroups.Items[i].Text == wg.Name)
                    {
                        listView_WorkstationGroups.Selection.ColumnIndex = 0;
                        listView_WorkstationGroups.Selection.ItemIndex = i;
                        listView_WorkstationGroups.BeginItemEdit(listView_WorkstationGroups.Items[i], i, 0);
                    }
                }
                ReRefreshTree();
            }

        }
        #endregion

        #region 执行
        private void 选设执行(object sender, EventArgs e)
        {
            ExecuteSelected();
        }
        #endregion

        #region 删除人员
        /// <summary>
        /// The tree path works like 删除. In the list, the selected employee-group row's text, Type
        /// and value are passed to EditItem instead of about_delete_select, and the tree is
        /// refreshed afterwards.
        /// </summary>
        private void 删除人员(object sender, EventArgs e)
        {
            TreeNodeEx sn = (TreeNodeEx)treeView.SelectedNode;
            bool isdel;

            if (treeView.Focused)
            {
                if (sn == null || sn.Text == null || sn.Text.Length == 0)
                {
                    return;
                }
                treeView.OnNodesDelete(treeView.SelectedNodes, out isdel);
                return;
            }

            if (listView_EmployeeGroups.Selection.Item == null)
            {
                return;
            }
            WorkTracer.Windows.Forms.ListView.Item item = listView_EmployeeGroups.Items[listView_EmployeeGroups.Selection.ItemIndex];
            EditItem(item.Text, item.Type, item.Value);
            ReRefreshTree();
        }
        #endregion
    }
}
