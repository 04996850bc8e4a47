/*
 * Handles the main window's tree view events for renaming, selecting, expanding, deleting and
 * dragging nodes. Each handler casts the node to TreeNodeEx and switches on its Type, read as
 * TreeNodeType, to choose what to do for that kind of node. Renames are saved through the bound
 * object's Save, or through LDAPDomain for directory OU nodes. Selection records the node's path
 * in the navigation history, updates the shared _workstationGroup, _employeeGroup and
 * _snmpDeviceGroup fields, and swaps the visible page through _lastControl. Deletion asks for
 * confirmation with DlgYesNo and reports through its out cancel flag whether anything was actually
 * removed.
 */
namespace WorkTracerConsole
{
    using Torbetra;
    using CyraTia;
    using CyraTia.DataBase;
    using Microsoft.Win32;
    using System;
    using System.ComponentModel;
    using System.Management;
    using System.Threading;
    using System.Windows.Forms;
    using WorkTracer;
    using WorkTracer.Reporting;
    using WorkTracer.Windows.Forms;
    using WorkTracer.Windows.WMI;
    using WorkTracer.Windows.Forms.Controls;
    using System.DirectoryServices;
    using WorkTracerConsole.SNMP;

    internal partial class MainForm : Form
    {
        /// <summary>
        /// Commits an in-place rename. Calls with null args, or made before _initialized is set,
        /// are ignored without cancelling. Each successful branch returns from inside the try. A
        /// thrown exception, or a node kind with no case here, falls through to the CancelEdit at
        /// the end, so the node keeps its old text.
        /// </summary>
        private void TreeView1_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            if ((e != null) && this._initialized)
            {
                TreeNodeEx node = (TreeNodeEx)e.Node;
                // The cast above passes null through, so a null node rejects the edit here. The
                // cast sits outside the try, so a node of another class would throw out of the
                // handler.
                if (node == null)
                {
                    e.CancelEdit = true;
                    return;
                }
                try
                {
                    switch (((TreeNodeType)node.Type))
                    {
                        case TreeNodeType.WorkstationGroup:
                            // WinForms passes a null Label when editing ends without a change. An
                            // empty string is rejected as well, so a group never gets a blank
                            // name, and both cases leave the old text in place.
                            if ((e.Label != null) && (e.Label.Length != 0))
                            {
                                ((WorkstationGroup)node.Value).Name = e.Label;
                                ((WorkstationGroup)node.Value).Save();
                                // The group list view is rebuilt so it shows the new group name.
                                this.RefreshWorkstationListView();
                                return;
                            }
                            e.CancelEdit = true;
                            return;

                        case TreeNodeType.Workstation:
                            if ((e.Label != null) && (e.Label.Length != 0))
                            {
                                ((Workstation)node.Value).DisplayName = e.Label;
                                ((Workstation)node.Value).Save();
                                // The page is cleared and then given the same saved instance
                                // again, so it is handed the workstation afresh after its
                                // DisplayName changed.
                                this.pageWorkstation.WorkstationInfo = null;
                                this.pageWorkstation.WorkstationInfo = (Workstation)node.Value;
                                return;
                            }
                            e.CancelEdit = true;
                            return;

                        case TreeNodeType.EmployeeGroup:
                            if ((e.Label != null) && (e.Label.Length != 0))
                            {
                                ((EmployeeGroup)node.Value).Name = e.Label;
                                ((EmployeeGroup)node.Value).Save();
                                this.RefreshEmployeeListView();
                                return;
                            }
                            e.CancelEdit = true;
                            return;

                        case TreeNodeType.Employee:
                            if ((e.Label != null) && (e.Label.Length != 0))
                            {
                                ((Employee)node.Value).DisplayName = e.Label;
                                ((Employee)node.Value).Save();

                                // The same clear-then-assign step as for workstations, so the
                                // employee page is handed the renamed object again.
                                this.pageEmployee.EmployeeInfo = null;
                                this.pageEmployee.EmployeeInfo = (Employee)node.Value;
                                
                                return;
                            }
                            e.CancelEdit = true; 
                            return;

                        case TreeNodeType.SnmpDevice:
                            if ((e.Label != null) && (e.Label.Length != 0))
                            {
                                ((SnmpDevice)node.Value).DisplayName = e.Label;
                                ((SnmpDevice)node.Value).Save();
                                // The device page is cleared and reassigned so it receives the
                                // renamed device.
                                this.pageSnmpDevice.SnmpDeviceInfo = null;
                                this.pageSnmpDevice.SnmpDeviceInfo = (SnmpDevice)node.Value;
                                return;
                            }
                            e.CancelEdit = true;
                            return;

                        // An SNMP group rename is only saved; no list or page is refreshed
                        // afterwards.
                        case TreeNodeType.SnmpDeviceGroup:
                            if ((e.Label != null) && (e.Label.Length != 0))
                            {
                                ((SnmpDeviceGroup)node.Value).Name = e.Label;
                                ((SnmpDeviceGroup)node.Value).Save();
                                return;
                            }
                            e.CancelEdit = true;
                            return;

                        // For a computers OU node, a non-empty new label creates an OU with that
                        // name in the directory rather than renaming one. If AddOU succeeds, the
                        // node gets the OU icon. If it fails, the node is removed and the error
                        // text is shown. The domain tree is rebuilt on every path through this
                        // case.
                        case TreeNodeType.ComputersDomainOU:
                        {
                            string site;
                            string localizedOU = null;
                            string description = "";
                            string label = e.Label;
                            // An empty label, or one equal to the node's current or localized
                            // text, makes no directory change. A node whose Text is still empty
                            // was never named, so it is dropped rather than left blank.
                            if (((label == null) || (label.Length == 0)) || (label == node.LocalizedText) || (label == node.Text))
                            {
                                if (node.Text.Length == 0)
                                {
                                    node.Remove();
                                }
                                this.RefreshDomainTree();
                            }
                            else
                            {
                                // The node's Value is a WorkstationGroup. Its ADName chooses the
                                // domain to connect to, and its ADDentryName is passed as the path
                                // under which the new OU is added.
                                WorkstationGroup value = (WorkstationGroup)node.Value;
                                site = value.ADName;
                                string pathInformation = value.ADDentryName;
                                string str9;
                                // A null entry means no connection was made. In that case the node
                                // is removed below without any message being shown.
                                DirectoryEntry entry = LDAPDomain.ConnectToDomain(site, this, out str9);
                                if (entry != null)
                                {
                                    // The OU is created with a null localized name and an empty
                                    // description. On failure, str9 carries the text shown to the
                                    // user.
                                    if (LDAPDomain.AddOU(entry, pathInformation, label, localizedOU, description, out str9))
                                    {
                                        node.ImageIndex = this._imageIndexDomainOU;
                                        node.SelectedImageIndex = this._imageIndexDomainOU;
                                    }
                                    else
                                    {
                                        node.Remove();
                                        MessagesStream.ShowMessageError(this, str9);
                                    }
                                    // Any exception from Dispose is swallowed, so the domain tree
                                    // is still refreshed afterwards.
                                    try
                                    {
                                        entry.Dispose();
                                    }
                                    catch
                                    {
                                    }
                                }
                                else
                                {
                                    node.Remove();
                                }
                                this.RefreshDomainTree();
                            }
                            return;
                        }
                        // For a users OU node, the domain and parent path come from the parent
                        // node's FullPath, not from a bound value. Otherwise this case follows the
                        // same create-on-edit rules as the computers OU case.
                        case TreeNodeType.UsersDomainOU:
                        {
                            string str10;
                            string str11 = null;
                            string str12 = "";
                            string str13 = e.Label;
                            if (((str13 == null) || (str13.Length == 0)) || (str13 == node.LocalizedText) || (str13 == node.Text))
                            {
                                if (node.Text.Length == 0)
                                {
                                    node.Remove();
                                }
                                this.RefreshDomainTree();
                                return;
                            }
                            // str14 is the translated parent path. str15 is that result passed
                            // through TranslateWorkTracerTreeToLdapTree a second time, and it is
                            // the parent path given to AddOU.
                            string str14 = node.Parent.FullPath;
                            str14 = this.TranslateWorkTracerTreeToLdapTree(str14);
                            string str15 = this.TranslateWorkTracerTreeToLdapTree(str14);
                            // The text before the first backslash is used as the domain name. For
                            // example, "corp.local\Sales" gives index 10, so str14 becomes
                            // "corp.local". An index of 0 or -1 keeps the whole string.
                            int index = str14.IndexOf('\\');
                            if (index > 0)
                            {
                                str14 = str14.Substring(0, index);
                            }
                            DirectoryEntry entry2 = LDAPDomain.ConnectToDomain(str14, this, out str10);
                            // When the connection returns null, this branch returns without
                            // removing the node or refreshing the tree. The refresh happens only
                            // when a connection was made.
                            if (entry2 != null)
                            {
                                if (LDAPDomain.AddOU(entry2, str15, str13, str11, str12, out str10))
                                {
                                    node.ImageIndex = this._imageIndexDomainOU;
                                    node.SelectedImageIndex = this._imageIndexDomainOU;
                                }
                                else
                                {
                                    node.Remove();
                                    MessagesStream.ShowMessageError(this, str10);
                                }
                                try
                                {
                                    entry2.Dispose();
                                }
                                catch
                                {
                                }
                                this.RefreshDomainTree();
                            }
                            return;
                        }
                        // A report is renamed on disk from its old name to the new label. During
                        // AfterLabelEdit, node.Text still holds the old label, which is why it can
                        // be used as the source name.
                        case TreeNodeType.Report:
                            if ((e.Label != null) && (e.Label.Length != 0))
                            {
                                // A name already used by another report template is refused, so
                                // two templates can never share one name.
                                if (ReportTemplate.IsReportTemplateExist(e.Label))
                                {
                                    e.CancelEdit = true;
                                }
                                else
                                {
                                    ReportTemplate.RenameReportTemplate(node.Text, e.Label);
                                    // The open report page is pointed at the new name so it keeps
                                    // showing the renamed template.
                                    this.pageReport.ReportName = e.Label;
                                }
                                return;
                            }
                            e.CancelEdit = true;
                            return;

                        case TreeNodeType.Find:
                            // Find templates follow the same rule: the rename is refused for an
                            // empty label or an existing name. On success, the find page and the
                            // template list are updated.
                            if (((e.Label != null) && (e.Label.Length != 0)) && !FindTemplate.IsFindTemplateExist(e.Label))
                            {
                                FindTemplate.RenameFindTemplate(node.Text, e.Label);
                                this.pageFind.FindName = e.Label;
                                this.RefreshFindTemplates();
                            }
                            else
                            {
                                e.CancelEdit = true;
                            }
                            return;
                    }
                }
                catch
                {
                }
                // Reached only after an exception in the switch or for a node kind with no case
                // above. The user's label is then discarded.
                e.CancelEdit = true;
            }
        }

        private void TreeView1_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
        }

        /// <summary>
        /// Handles a new selection. It records the path, sets the current group fields for the
        /// chosen branch, and chooses a page in _lastControl. The page swap at the end relies on
        /// the previously shown page having been captured before the switch.
        /// </summary>
        private void TreeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeNodeEx selectedNode = (TreeNodeEx)this.treeView.SelectedNode;
            if (selectedNode == null)
            {
                return;
            }
            this.navigationHistory1.Add(selectedNode.FullPath);
            // The previous page is kept so it can be hidden later, and _lastControl starts as
            // null. For a node kind with no case, the old page is hidden and no new page is shown.
            Control lastControl = this._lastControl;
            this._lastControl = null;
            switch (((TreeNodeType)selectedNode.Type))
            {
                case TreeNodeType.WorkstationRoot:
                    this._workstationGroup = null;
                    this.RefreshWorkstationListView();
                    this._lastControl = this.listView_WorkstationGroups;
                    break;

                case TreeNodeType.WorkstationGroup:
                    this._workstationGroup = (WorkstationGroup)selectedNode.Value;
                    this.RefreshWorkstationListView();
                    this._lastControl = this.listView_WorkstationGroups;
                    break;

                case TreeNodeType.Workstation:
                {
                    this._workstationGroup = null;
                    // The loop walks up the ancestors to the nearest WorkstationGroup. A
                    // workstation with no group ancestor leaves _workstationGroup null.
                    TreeNodeEx parent = (TreeNodeEx)selectedNode.Parent;
                    while (parent != null)
                    {
                        if (parent.Type == (int)TreeNodeType.WorkstationGroup)
                        {
                            this._workstationGroup = (WorkstationGroup)parent.Value;
                            break;
                        }
                        parent = (TreeNodeEx)parent.Parent;
                    }
                    this._lastControl = this.pageWorkstation;
                    Workstation workstation2 = (Workstation)selectedNode.Value;
                    this.pageWorkstation.WorkstationInfo = workstation2;
                    if (workstation2 != null)
                    {
                        // The node's online-state icon is updated from the DNS name, and the
                        // workstation lists are filled only when a Workstation is actually bound.
                        this.SetTXOnlineStateImagesAsync(workstation2.DnsName, selectedNode);
                        this.SetWorkstationListsFromWorkstation(workstation2);
                    }
                    break;
                }
                case TreeNodeType.EmployeeRoot:
                    this._employeeGroup = null;
                    this.RefreshEmployeeListView();
                    this._lastControl = this.listView_EmployeeGroups;
                    break;

                case TreeNodeType.EmployeeGroup:
                    // The walk continues while each parent is also an EmployeeGroup, overwriting
                    // the field each time. For Root > A > B with B selected, it first holds B,
                    // then A, and stops at Root, leaving the outermost group A.
                    this._employeeGroup = (EmployeeGroup)selectedNode.Value;
                {
                    TreeNodeEx ex2 = (TreeNodeEx)selectedNode.Parent;
                    while (ex2 != null)
                    {
                        if (ex2.Type != (int)TreeNodeType.EmployeeGroup)
                        {
                            break;
                        }
                        this._employeeGroup = (EmployeeGroup)ex2.Value;
                        ex2 = (TreeNodeEx)ex2.Parent;
                    }
                    this.RefreshEmployeeListView();
                    this._lastControl = this.listView_EmployeeGroups;
                    break;
                }
                case TreeNodeType.Employee:
                {
                    // The same walk applies for an employee. For Root > A > B > employee the field
                    // ends as A, and an employee placed directly under Root leaves it null.
                    this._employeeGroup = null;
                    TreeNodeEx ex3 = (TreeNodeEx)selectedNode.Parent;
                    while (ex3 != null)
                    {
                        if (ex3.Type != (int)TreeNodeType.EmployeeGroup)
                        {
                            break;
                        }
                        this._employeeGroup = (EmployeeGroup)ex3.Value;
                        ex3 = (TreeNodeEx)ex3.Parent;
                    }
                    this._lastControl = this.pageEmployee;
                    // The page receives the _employeeTreeNode field, not the selected node, before
                    // its EmployeeInfo is set.
                    this.pageEmployee.TreeViewNode = this._employeeTreeNode;
                    this.pageEmployee.EmployeeInfo = (Employee)selectedNode.Value;
                    this.SetEmployeeListsFromEmployee((Employee)selectedNode.Value);
                    break;
                }
                case TreeNodeType.SnmpDeviceRoot:
                    // Selecting the SNMP root clears the current device group and shows the shared
                    // group list view.
                    this._snmpDeviceGroup = null;
                    this.RefreshWorkstationListView();
                    this._lastControl = this.listView_WorkstationGroups;
                    break;

                case TreeNodeType.SnmpDevice:
                {
                    // This clears _workstationGroup and looks for the nearest SnmpDeviceGroup
                    // ancestor. _snmpDeviceGroup is assigned only if such an ancestor is found, so
                    // otherwise it keeps its earlier value.
                    this._workstationGroup = null;
                    TreeNodeEx ex4 = (TreeNodeEx)selectedNode.Parent;
                    while (ex4 != null)
                    {
                        if (ex4.Type == (int)TreeNodeType.SnmpDeviceGroup)
                        {
                            this._snmpDeviceGroup = (SnmpDeviceGroup)ex4.Value;
                            break;
                        }
                        ex4 = (TreeNodeEx)ex4.Parent;
                    }
                    this._lastControl = this.pageSnmpDevice;
                    SnmpDevice device = (SnmpDevice)selectedNode.Value;
                    this.pageSnmpDevice.SnmpDeviceInfo = device;
                    if (device != null)
                    {
                        this.SetSnmpDeviceListsFromDevice(device);
                    }
                    break;
                }
                case TreeNodeType.SnmpDeviceGroup:
                    this._snmpDeviceGroup = (SnmpDeviceGroup)selectedNode.Value;
                    this.RefreshWorkstationListView();
                    this._lastControl = this.listView_WorkstationGroups;
                    break;

                case TreeNodeType.MicrosoftWindowsNetwork:
                    this._workstationGroup = null;
                    this.RefreshWorkstationListView();
                    this._lastControl = this.listView_WorkstationGroups;
                    break;

                case TreeNodeType.ComputersDomain:
                    this._workstationGroup = null;
                    this.RefreshWorkstationListView();
                    this._lastControl = this.listView_WorkstationGroups;
                    break;

                case TreeNodeType.ComputersDomainOU:
                    this._workstationGroup = null;
                    this.RefreshWorkstationListView();
                    this._lastControl = this.listView_WorkstationGroups;
                    break;

                case TreeNodeType.ComputersDomainWorkstation:
                {
                    this._workstationGroup = null;
                    this._lastControl = this.pageWorkstation;
                    Workstation workstation3 = (Workstation)selectedNode.Value;
                    this.SetTXOnlineStateImagesAsync(workstation3.DnsName, selectedNode);
                    this.SetWorkstationListsFromWorkstationNode(selectedNode);
                    this.pageWorkstation.WorkstationInfo = workstation3;
                    break;
                }
                case TreeNodeType.ActiveDirectoryUsers:
                    this._employeeGroup = null;
                    this.RefreshEmployeeListView();
                    this._lastControl = this.listView_EmployeeGroups;
                    break;

                case TreeNodeType.UsersDomain:
                    this._employeeGroup = null;
                    this.RefreshEmployeeListView();
                    this._lastControl = this.listView_EmployeeGroups;
                    break;

                case TreeNodeType.UsersDomainOU:
                    this._employeeGroup = null;
                    this.RefreshEmployeeListView();
                    this._lastControl = this.listView_EmployeeGroups;
                    break;

                case TreeNodeType.UsersDomainUser:
                    // A directory user fills the employee lists from the tree node, unlike a
                    // stored employee, whose lists come from the Employee object.
                    this._employeeGroup = null;
                    this._lastControl = this.pageEmployee;
                    this.pageEmployee.TreeViewNode = this._employeeTreeNode;
                    this.pageEmployee.EmployeeInfo = (Employee)selectedNode.Value;
                    this.SetEmployeeListsFromEmployeeNode(selectedNode);
                    break;

                case TreeNodeType.NetworkUtils:
                    this._workstationGroup = null;
                    this._lastControl = this.listView_WorkstationGroups;
                    this.RefreshWorkstationListView();
                    break;

                case TreeNodeType.NetworkUtilsPlugin:
                    this._workstationGroup = null;
                    // A plugin node carries its own page control in Value. If Value is not a
                    // Control, the as cast gives null and no page is shown.
                    this._lastControl = selectedNode.Value as Control;
                    break;

                case TreeNodeType.Reports:
                    this._workstationGroup = null;
                    this._lastControl = this.listView_WorkstationGroups;
                    this.RefreshWorkstationListView();
                    break;

                case TreeNodeType.Report:
                    this._workstationGroup = null;
                    this._lastControl = this.pageReport;
                    this.pageReport.ReportName = selectedNode.Text;
                    break;

                case TreeNodeType.Finds:
                    this._workstationGroup = null;
                    this._lastControl = this.listView_WorkstationGroups;
                    this.RefreshWorkstationListView();
                    break;

                case TreeNodeType.Find:
                    this._workstationGroup = null;
                    this._lastControl = this.pageFind;
                    this.pageFind.FindName = selectedNode.Text;
                    break;

                case TreeNodeType.Events:
                    // The log page is made visible and Fake is called on it before it becomes the
                    // current page.
                    this.pageLog.Visible = true;
                    this.pageLog.Fake();
                    this._lastControl = this.pageLog;
                    break;

                case TreeNodeType.Configure:
                    this._lastControl = this.pageConfigure;
                    // The configuration sub-pages are handed the workstation and employee pages
                    // each time Configure is selected.
                    this.pageConfigure.WorkstationConfigPage.SetHosts(this.pageWorkstation);
                    this.pageConfigure.EmployeeConfigPage.SetEmps(this.pageEmployee);
                    break;

                case TreeNodeType.About:
                    this._lastControl = this.pageAbout;
                    break;
            }
            // The page swap runs inside the lock returned by ControlUpdate.Lock, which is disposed
            // at the end of the block.
            using (Torbetra.Windows.Forms.ControlUpdate @default = Torbetra.Windows.Forms.ControlUpdate.Lock(this))
            {
                // The previous page is hidden only when it differs from the new one, so a page
                // that stays selected is not hidden and shown again.
                if ((lastControl != null) && !object.ReferenceEquals(lastControl, this._lastControl))
                {
                    lastControl.Hide();
                }
                if (this._lastControl != null)
                {
                    this._lastControl.Show();
                }
                // Every plugin page except the current one is hidden, so a plugin selected earlier
                // does not stay visible behind another page.
                for (int i = 0; i < this.pagePlugin.Controls.Count; i++)
                {
                    if (!object.ReferenceEquals(this._lastControl, this.pagePlugin.Controls[i]))
                    {
                        this.pagePlugin.Controls[i].Hide();
                    }
                }
            }
            // The current page is shown once more after the lock has been released.
            if (this._lastControl != null) {
                this._lastControl.Show();
            }
        }

        /// <summary>
        /// Only domain nodes load their children when expanded: ComputersDomain through
        /// RefreshExpandDomainTree and UsersDomain through add_domain, both called with false.
        /// Every other kind expands with the children it already has. A null node cancels the
        /// expansion.
        /// </summary>
        private void TreeView1_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            TreeNodeEx node = (TreeNodeEx)e.Node;
            if (node == null)
            {
                e.Cancel = true;
            }
            else
            {
                switch (((TreeNodeType)node.Type))
                {
                    case TreeNodeType.WorkstationRoot:
                    case TreeNodeType.EmployeeRoot:
                    case TreeNodeType.WorkstationGroup:
                    case TreeNodeType.EmployeeGroup:
                    case TreeNodeType.Workstation:
                    case TreeNodeType.Employee:
                        break;

                    case TreeNodeType.ComputersDomain:
                        this.RefreshExpandDomainTree(node, false);
                        return;

                    case TreeNodeType.UsersDomain:
                        this.add_domain(node, false);
                        return;

                    case TreeNodeType.UsersDomainOU:
                        break;

                    case TreeNodeType.UsersDomainUser:
                        break;

                    case TreeNodeType.SnmpDeviceRoot:
                        break;

                    case TreeNodeType.SnmpDevice:
                        break;

                    case TreeNodeType.SnmpDeviceGroup:
                        break;
                }
            }
        }

        /// <summary>
        /// Deletes the objects behind the given nodes. cancel starts true and is cleared only when
        /// a branch actually deletes something, telling the caller whether to drop the nodes. A
        /// multi-node delete is confirmed once at the start. A single-node delete is confirmed
        /// inside its branch, with the item's name in the prompt.
        /// </summary>
        private void TreeView1_DeleteNodes(TreeNodeList nodes, out bool cancel)
        {
            cancel = true;
            // If the single prompt for several nodes is declined, the method returns with cancel
            // still true and nothing is deleted.
            if ((nodes.Count > 1) && (DlgYesNo.ShowModal(this, Strings.W_Caption_Delete + "…", Strings.W_Message_ReallyDeleteItems) != DialogResult.Yes))
            {
                return;
            }
            for (int i = 0; i < nodes.Count; i++)
            {
                TreeNodeEx ex = nodes[i] as TreeNodeEx;
                if (ex == null)
                {
                    // A list item that is not a TreeNodeEx ends the loop. Deletions already made
                    // for earlier items still stand.
                    break;
                }
                switch (((TreeNodeType)ex.Type))
                {
                    // Root nodes are never deleted and are skipped silently.
                    case TreeNodeType.WorkstationRoot:
                        continue;

                    case TreeNodeType.EmployeeRoot:
                        continue;

                    case TreeNodeType.WorkstationGroup:
                    {
                        WorkstationGroup group = ex.Value as WorkstationGroup;
                        if (group != null)
                        {
                            // This prompt appears only when exactly one node is being deleted.
                            // With three nodes, for example, the confirmation at the start already
                            // covered them all. If it is declined, this item is skipped and cancel
                            // stays true.
                            if ((nodes.Count == 1) && (DlgYesNo.ShowModal(this, Strings.W_Caption_Delete + "…", Strings.W_Message_ReallyDeleteItem + " > " + ex.Text + "\"." + Strings.W_Message_ReallyDeleteItemTail) != DialogResult.Yes))
                            {
                                continue;
                            }
                            // The node's Value is cleared before Delete, so the node no longer
                            // refers to the object being removed.
                            ex.Value = null;
                            group.Delete();
                            cancel = false;
                        }
                        continue;
                    }

                    case TreeNodeType.Workstation:
                    {
                        Workstation workstation = ex.Value as Workstation;
                        if (workstation != null)
                        {
                            if ((nodes.Count == 1) && (DlgYesNo.ShowModal(this, Strings.W_Caption_Delete + "…", Strings.W_Message_ReallyDeleteItem + " > " + ex.Text + "\"." + Strings.W_Message_ReallyDeleteItemTail) != DialogResult.Yes))
                            {
                                continue;
                            }
                            ex.Value = null;
                            // The workstation page is emptied before the delete so it stops
                            // showing the removed workstation.
                            this.pageWorkstation.WorkstationInfo = null;
                            workstation.Delete();
                            cancel = false;
                        }
                        continue;
                    }
                    case TreeNodeType.EmployeeGroup:
                    {
                        EmployeeGroup group2 = ex.Value as EmployeeGroup;
                        if (group2 != null)
                        {
                            if ((nodes.Count == 1) && (DlgYesNo.ShowModal(this, Strings.W_Caption_Delete + "…", Strings.W_Message_ReallyDeleteItem + " > " + ex.Text + "\"." + Strings.W_Message_ReallyDeleteItemTail) != DialogResult.Yes))
                            {
                                continue;
                            }
                            ex.Value = null;
                            group2.Delete();
                            cancel = false;
                        }
                        continue;
                    }
                    case TreeNodeType.Employee:
                    {
                        Employee employee = ex.Value as Employee;
                        if (employee != null)
                        {
                            if ((nodes.Count == 1) && (DlgYesNo.ShowModal(this, Strings.W_Caption_Delete + "…", Strings.W_Message_ReallyDeleteItem + " > " + ex.Text + "\"." + Strings.W_Message_ReallyDeleteItemTail) != DialogResult.Yes))
                            {
                                continue;
                            }
                            ex.Value = null;
                            employee.Delete();
                            cancel = false;
                        }
                        continue;
                    }
                    case TreeNodeType.SnmpDeviceGroup:
                    {
                        SnmpDeviceGroup group3 = ex.Value as SnmpDeviceGroup;
                        if (group3 != null)
                        {
                            if ((nodes.Count == 1) && (DlgYesNo.ShowModal(this, Strings.W_Caption_Delete + "…", Strings.W_Message_ReallyDeleteItem + " > " + ex.Text + "\"." + Strings.W_Message_ReallyDeleteItemTail) != DialogResult.Yes))
                            {
                                continue;
                            }
                            ex.Value = null;
                            group3.Delete();
                            cancel = false;
                        }
                        continue;
                    }
                    case TreeNodeType.SnmpDevice:
                    {
                        SnmpDevice device = ex.Value as SnmpDevice;
                        if (device != null)
                        {
                            if ((nodes.Count == 1) && (DlgYesNo.ShowModal(this, Strings.W_Caption_Delete + "…", Strings.W_Message_ReallyDeleteItem + " > " + ex.Text + "\"." + Strings.W_Message_ReallyDeleteItemTail) != DialogResult.Yes))
                            {
                                continue;
                            }
                            ex.Value = null;
                            // The device page is emptied before the device is deleted, for the
                            // same reason as the workstation page.
                            this.pageSnmpDevice.SnmpDeviceInfo = null;
                            device.Delete();
                            cancel = false;
                        }
                        continue;
                    }
                    case TreeNodeType.ComputersDomainOU:
                        // Directory OUs, workstations and users are passed to Delete with the
                        // node's text, type and value, without a per-item prompt. cancel is
                        // cleared whatever Delete does.
                        this.Delete(ex.Text, ex.Type, ex.Value);
                        ex.Value = null;
                        cancel = false;
                        continue;

                    case TreeNodeType.ComputersDomainWorkstation:
                        this.Delete(ex.Text, ex.Type, ex.Value);
                        ex.Value = null;
                        cancel = false;
                        continue;

                    case TreeNodeType.UsersDomainOU:
                        this.Delete(ex.Text, ex.Type, ex.Value);
                        ex.Value = null;
                        cancel = false;
                        continue;

                    case TreeNodeType.UsersDomainUser:
                        this.Delete(ex.Text, ex.Type, ex.Value);
                        ex.Value = null;
                        cancel = false;
                        continue;

                    case TreeNodeType.Report:
                        // The report template is deleted by the node's text once the single-node
                        // prompt, if shown, is accepted.
                        if ((ex.Type != (int)TreeNodeType.Report) || ((nodes.Count == 1) && (DlgYesNo.ShowModal(this, Strings.W_Caption_Delete + "…", Strings.W_Message_ReallyDeleteItem + " > " + ex.Text + '.') != DialogResult.Yes)))
                        {
                            continue;
                        }
                        ReportTemplate.DeleteReportTemplate(ex.Text);
                        cancel = false;
                        continue;

                    case TreeNodeType.Find:
                        // Find nodes break out of the switch to the check below, while every other
                        // case continues the loop directly.
                        break;

                    default:
                        continue;
                }
                // A Find node is confirmed when it is the only node, and covered by the start
                // prompt otherwise. Its template is then deleted, and cancel is left as it already
                // was.
                if ((ex.Type == (int)TreeNodeType.Find) && ((nodes.Count != 1) || (DlgYesNo.ShowModal(this, Strings.W_Caption_Delete + "…", Strings.W_Message_ReallyDeleteItem + " > " + ex.Text + '.') == DialogResult.Yes)))
                {
                    FindTemplate.DeleteFindTemplate(ex.Text);
                }
            }
        }

        /// <summary>
        /// Decides whether a node may be dragged. The listed group, item and directory kinds leave
        /// cancel false. Roots, Configure, About and every other kind set it true, and a null node
        /// is refused as well.
        /// </summary>
        private void TreeView1_CanMoveNode(TreeNode node_moving, out bool cancel)
        {
            cancel = false;
            if (node_moving == null)
            {
                cancel = true;
            }
            else
            {
                switch (((TreeNodeType)((TreeNodeEx)node_moving).Type))
                {
                    case TreeNodeType.WorkstationRoot:
                        cancel = true;
                        return;

                    case TreeNodeType.WorkstationGroup:
                    case TreeNodeType.EmployeeGroup:
                    case TreeNodeType.Workstation:
                    case TreeNodeType.Employee:
                    case TreeNodeType.ComputersDomainOU:
                    case TreeNodeType.ComputersDomainWorkstation:
                    case TreeNodeType.UsersDomainOU:
                    case TreeNodeType.UsersDomainUser:
                    case TreeNodeType.SnmpDevice:
                    case TreeNodeType.SnmpDeviceGroup:
                        return;
                    // These explicit cases give the same result as the default branch.
                    case TreeNodeType.EmployeeRoot:
                    case TreeNodeType.Configure:
                    case TreeNodeType.About:
                        cancel = true;
                        return;

                    default:
                        cancel = true;
                        return;
                }
            }
        }
    }
}
