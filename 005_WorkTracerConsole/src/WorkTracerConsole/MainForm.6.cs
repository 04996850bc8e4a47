/*
 * Handles drag-and-drop restructuring of the console's tree and rebuilds that tree from stored
 * groups. DragDrop_Check decides from the two node types whether a drop is allowed. DragDrop_Drop
 * then applies it, either by moving a stored group, workstation, SNMP device or employee and
 * saving the changed group, or by moving a directory object between OUs over LDAP; both report
 * refusal through the cancel flag. ReRefreshTree sends refresh requests to the UI thread and, with
 * the 戕 and 或 fields, lets an off-UI-thread caller rerun a refresh that was requested while one
 * was running. _ReRefreshTree either puts one placeholder child under each root or rebuilds the
 * workstation, SNMP and employee branches, restores the selection and refreshes whichever pages
 * are visible. The rebuild clears the shared WorkTracerDataBaseTools lists and refills them,
 * reusing existing tree nodes by position.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.DirectoryServices;
using System.Net.Sockets;
using System.Security;
using System.Net.NetworkInformation;
using System.Management;
using Microsoft.Win32.SafeHandles;
using CyraTia.DataBase;
using Torbetra.Windows.Forms;
using CyraTia;
using WorkTracer;
using WorkTracer.Windows.Forms;
using WorkTracer.Windows;
using WorkTracer.Windows.WMI;
using WorkTracer.Data;
using WorkTracerConsole.SNMP;

namespace WorkTracerConsole
{
    internal partial class MainForm : System.Windows.Forms.Form
    {
        #region----树拖动调整结构相关----
        /// <summary>
        /// Decides whether node_moving may be dropped on node_to. cancel starts false and every
        /// allowed pairing returns early, while any pairing that reaches the end of the switch,
        /// including any target type not listed, sets cancel to true. A null node on either side is
        /// refused at once. Both nodes are cast to TreeNodeEx and their Type read as TreeNodeType,
        /// so both must be TreeNodeEx. For example, an employee dropped on an employee group
        /// returns with cancel false, while the same employee dropped on the workstation root falls
        /// through and is cancelled.
        /// </summary>
        private void DragDrop_Check(System.Windows.Forms.TreeNode node_moving, System.Windows.Forms.TreeNode node_to, out bool cancel)
        {
            cancel = false;
            if (node_to == null || node_moving == null)
            {
                cancel = true;
                return;
            }
            TreeNodeEx node = (TreeNodeEx)node_to;
            TreeNodeEx node2 = (TreeNodeEx)node_moving;
            TreeNodeType type = (TreeNodeType)node2.Type;
            TreeNodeType type2 = (TreeNodeType)node.Type;
            switch (type2)
            {
                case TreeNodeType.WorkstationRoot:
                    if (type == TreeNodeType.WorkstationGroup)
                    {
                        // Refused only when the target path begins with the moving node's path;
                        // for root "R" and group "R\G", IndexOf gives -1, so the group may be
                        // moved to top level.
                        if (node_to.FullPath.IndexOf(node_moving.FullPath) != 0)
                        {
                            return;
                        }
                    }
                    break;
                // Workstations, workstation groups and directory-listed workstations may go into a
                // workstation group; this check does not test whether a group is dropped into its
                // own subtree, and DragDrop_Drop tests that before changing anything.
                case TreeNodeType.WorkstationGroup:
                    {
                        if (type == TreeNodeType.Workstation)
                        {
                            return;
                        }
                        if (type == TreeNodeType.WorkstationGroup)
                        {
                            return;
                        }
                        if (type == TreeNodeType.ComputersDomainWorkstation)
                        {
                            return;
                        }
                    }
                    break;
                // Same path rule as the workstation root, for SNMP device groups.
                case TreeNodeType.SnmpDeviceRoot:
                    if (type == TreeNodeType.SnmpDeviceGroup)
                    {
                        if (node_to.FullPath.IndexOf(node_moving.FullPath) != 0)
                        {
                            return;
                        }
                    }
                    break;
                // SNMP devices and SNMP groups may go into an SNMP group; unlike workstation
                // groups, no directory-listed item is accepted here.
                case TreeNodeType.SnmpDeviceGroup:
                    {
                        if (type == TreeNodeType.SnmpDevice)
                        {
                            return;
                        }
                        if (type == TreeNodeType.SnmpDeviceGroup)
                        {
                            return;
                        }
                    }
                    break;
                // Employee groups may go to the employee root with no path test, unlike the
                // workstation and SNMP roots.
                case TreeNodeType.EmployeeRoot:
                    if (type == TreeNodeType.EmployeeGroup)
                    {
                        return;
                    }
                    break;
                // Employees, employee groups and directory users may go into an employee group.
                case TreeNodeType.EmployeeGroup:
                    {
                        if (type == TreeNodeType.Employee)
                        {
                            return;
                        }
                        if (type == TreeNodeType.EmployeeGroup)
                        {
                            return;
                        }
                        if (type == TreeNodeType.UsersDomainUser)
                        {
                            return;
                        }
                    }
                    break;
                // Directory objects may only move between OUs that share the first two levels of
                // the tree path. The prefix up to the second backslash of each full path is
                // compared: moving "R\D1\OU1\PC" onto "R\D1\OU2" compares "R\D1" with "R\D1" and
                // is allowed, while onto "R\D2\OU" it is refused. A path with fewer than two
                // backslashes is refused. The backslash matches the default TreeView path
                // separator.
                case TreeNodeType.ComputersDomainOU:
                    if (type == TreeNodeType.ComputersDomainWorkstation || type == TreeNodeType.ComputersDomainOU)
                    {
                        string FullPath = node_moving.FullPath;
                        string Text = node_to.FullPath;
                        int index = FullPath.IndexOf('\\');
                        int num3 = Text.IndexOf('\\');
                        if (index > 0)
                        {
                            index = FullPath.IndexOf('\\', index + 1);
                            if (num3 > 0)
                            {
                                num3 = Text.IndexOf('\\', num3 + 1);
                                if ((index > 0) && (num3 > 0))
                                {
                                    FullPath = FullPath.Substring(0, index);
                                    Text = Text.Substring(0, num3);
                                    if (FullPath == Text)
                                    {
                                        return;
                                    }
                                }
                            }
                        }
                    }
                    break;
                // Same two-level prefix rule as for computer OUs, applied to directory users and
                // user OUs.
                case TreeNodeType.UsersDomainOU:
                    {
                        if (type == TreeNodeType.UsersDomainUser || type == TreeNodeType.UsersDomainOU)
                        {
                            string domain = node_moving.FullPath;
                            string str3 = node_to.FullPath;
                            int num4 = domain.IndexOf('\\');
                            int num5 = str3.IndexOf('\\');
                            if (num4 > 0)
                            {
                                num4 = domain.IndexOf('\\', num4 + 1);
                                if (num5 > 0)
                                {
                                    num5 = str3.IndexOf('\\', num5 + 1);
                                    if ((num4 > 0) && (num5 > 0))
                                    {
                                        domain = domain.Substring(0, num4);
                                        str3 = str3.Substring(0, num5);
                                        if (domain == str3)
                                        {
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;

            }
            // Reached only when no case returned early.
            cancel = true;
        }
        /// <summary>
        /// Carries out a drop and checks the type pairing and the path rules again on its own.
        /// Stored objects are moved by adding them to the target group's collection, or by setting
        /// Parent to 0 for a move to a root, and then calling Save on the changed group. Directory
        /// objects are moved with LDAPDomain.MoveTo. cancel stays false only when a branch returns;
        /// a root drop of a group already at top level, the branches that rebuild the tree, a
        /// failed directory move or an unlisted pairing all end with cancel true.
        /// </summary>
        private void DragDrop_Drop(System.Windows.Forms.TreeNode node_moving, System.Windows.Forms.TreeNode node_to, out bool cancel)
        {
            cancel = false;
            if (node_to == null || node_moving == null)
            {
                cancel = true;
                return;
            }
            TreeNodeEx node = (TreeNodeEx)node_to;
            TreeNodeEx node2 = (TreeNodeEx)node_moving;
            TreeNodeType type = (TreeNodeType)node2.Type;
            TreeNodeType type2 = (TreeNodeType)node.Type;
            switch (type2)
            {
                case TreeNodeType.WorkstationRoot:
                    if (type == TreeNodeType.WorkstationGroup && node_to.FullPath.IndexOf(node_moving.FullPath) != 0)
                    {
                        WorkstationGroup moving = node2.Value as WorkstationGroup;
                        // A root drop writes Parent 0; a group already at 0 is not saved and the
                        // drop falls through to cancel true.
                        if (moving.Parent != 0)
                        {
                            moving.Parent = 0;
                            moving.Save();
                            return;
                        }
                    }
                    break;
                case TreeNodeType.WorkstationGroup:
                    {
                        if (type == TreeNodeType.Workstation)
                        {
                            Workstation moving = node2.Value as Workstation;
                            if (moving != null)
                            {
                                WorkstationGroup group = node.Value as WorkstationGroup;
                                // A workstation dropped on its current group is not saved again,
                                // but the method still returns with cancel false.
                                if (group.ID != moving.WorkstationGroupID)
                                {
                                    group.Workstations.Add(moving);
                                    group.Save();
                                }
                                return;
                            }
                        }
                        else if (type == TreeNodeType.ComputersDomainWorkstation)
                        {
                            // Before a directory-listed workstation is added, the stored
                            // workstation rows are counted; at 凅.冂 or more rows the drop is
                            // refused with an error message and nothing is saved.
                            CyraTia.DataBase.Query query = new CyraTia.DataBase.Query(Workstation.TypeObject);
                            if (query.QueryRowsCount() >= 凅.冂)
                            {
                                MessagesStream.ShowMessageError(this, 凃.Translate(Strings.RegTypeName) + "工作站已满" + 凅.冂.ToString(), 凃.Translate("工作站组管理"));
                            }
                            else
                            {
                                Workstation moving = node2.Value as Workstation;
                                if (moving != null)
                                {
                                    WorkstationGroup group = node.Value as WorkstationGroup;
                                    if (group.ID != moving.WorkstationGroupID)
                                    {
                                        moving.IsEmpty = false;
                                        group.Workstations.Add(moving);
                                        group.Save();
                                    }
                                }
                                // This branch rebuilds the whole tree and has no early return, so
                                // cancel ends true even after a successful add; the rebuilt tree
                                // shows where the workstation now sits.
                                ReRefreshTree();
                            }
                        }
                        else if (type == TreeNodeType.WorkstationGroup && (node_to.FullPath + "\\").IndexOf(node_moving.FullPath + "\\") != 0)
                        {
                            WorkstationGroup group = node2.Value as WorkstationGroup;
                            if (group != null)
                            {
                                WorkstationGroup group2 = node.Value as WorkstationGroup;
                                // Comparing the target's ID with the group's current Parent skips
                                // the save when the group already sits directly under the target.
                                if (group2.ID != group.Parent)
                                {
                                    group2.ChildWorkstationGroups.Add(group);
                                    group2.Save();
                                }
                                return;
                            }
                        }
                    }
                    break;
                case TreeNodeType.SnmpDeviceRoot:
                    // As for workstation groups, a group dropped on the SNMP root is set to Parent
                    // 0 only if it is not already there.
                    if (type == TreeNodeType.SnmpDeviceGroup && node_to.FullPath.IndexOf(node_moving.FullPath) != 0)
                    {
                        SnmpDeviceGroup group = node2.Value as SnmpDeviceGroup;
                        if (group.Parent != 0)
                        {
                            group.Parent = 0;
                            group.Save();
                            return;
                        }
                    }
                    break;
                case TreeNodeType.SnmpDeviceGroup:
                    {
                        if (type == TreeNodeType.SnmpDevice)
                        {
                            SnmpDevice device = node2.Value as SnmpDevice;
                            if (device != null)
                            {
                                SnmpDeviceGroup group2 = node.Value as SnmpDeviceGroup;
                                // No save when the device is already in this group, but the drop
                                // still counts as done.
                                if (group2.ID != device.SnmpDeviceGroupID)
                                {
                                    group2.SnmpDevices.Add(device);
                                    group2.Save();
                                }
                                return;
                            }
                        }
                        else if (type == TreeNodeType.SnmpDeviceGroup && (node_to.FullPath + "\\").IndexOf(node_moving.FullPath + "\\") != 0)
                        {
                            SnmpDeviceGroup group = node2.Value as SnmpDeviceGroup;
                            if (group != null)
                            {
                                SnmpDeviceGroup group3 = node.Value as SnmpDeviceGroup;
                                if (group3.ID != group.Parent)
                                {
                                    group3.ChildSnmpDeviceGroups.Add(group);
                                    group3.Save();
                                }
                                return;
                            }
                        }
                    }
                    break;
                case TreeNodeType.EmployeeRoot:
                    // Unlike DragDrop_Check, the drop also requires that the root path not begin
                    // with the group's path.
                    if (type == TreeNodeType.EmployeeGroup && node_to.FullPath.IndexOf(node_moving.FullPath) != 0)
                    {
                        EmployeeGroup group = node2.Value as EmployeeGroup;
                        if (group.Parent != 0)
                        {
                            group.Parent = 0;
                            group.Save();
                            return;
                        }
                    }
                    break;
                case TreeNodeType.EmployeeGroup:
                    {
                        if (type == TreeNodeType.Employee)
                        {
                            Employee employee = node2.Value as Employee;
                            if (employee != null)
                            {
                                EmployeeGroup group2 = node.Value as EmployeeGroup;
                                if (group2.ID != employee.EmployeeGroupID)
                                {
                                    group2.Employees.Add(employee);
                                    group2.Save();
                                }
                                return;
                            }
                        }
                        else if (type == TreeNodeType.UsersDomainUser)
                        {
                            Employee employee = node2.Value as Employee;
                            if (employee != null)
                            {
                                EmployeeGroup group2 = node.Value as EmployeeGroup;
                                if (group2.ID != employee.EmployeeGroupID)
                                {
                                    employee.IsEmpty = false;
                                    group2.Employees.Add(employee);
                                    group2.Save();
                                    ReRefreshTree();
                                }
                            }
                        }
                        else if (type == TreeNodeType.EmployeeGroup && (node_to.FullPath + "\\").IndexOf(node_moving.FullPath + "\\") != 0)
                        {
                            EmployeeGroup group = node2.Value as EmployeeGroup;
                            if (group != null)
                            {
                                EmployeeGroup group2 = node.Value as EmployeeGroup;
                                if (group2.ID != group.Parent)
                                {
                                    group2.ChildEmployeeGroups.Add(group);
                                    group2.Save();
                                }
                                return;
                            }
                        }
                    }
                    break;
                case TreeNodeType.ComputersDomainOU:
                    if (type == TreeNodeType.ComputersDomainWorkstation || type == TreeNodeType.ComputersDomainOU)
                    {
                        // The domain is the first segment of the moving node's parent path after
                        // translation; for example, a translated path "D1\OU1" gives "D1", and a
                        // translated path with no backslash is used whole.
                        string domain = node_moving.Parent.FullPath;
                        domain = TranslateWorkTracerTreeToLdapTree(domain);
                        int index = domain.IndexOf('\\');
                        if (index > 0)
                        {
                            domain = domain.Substring(0, index);
                        }
                        string objNameLDAP = null;
                        // The object's directory name comes from the workstation's ADDentryName
                        // or, for an OU, from the string held in the node's Value; when that is
                        // null or empty, the node's display text is used instead.
                        if (type == TreeNodeType.ComputersDomainWorkstation)
                        {
                            Workstation workstation = node2.Value as Workstation;
                            objNameLDAP = workstation.ADDentryName;
                        }
                        else if (type == TreeNodeType.ComputersDomainOU)
                        {
                            objNameLDAP = node2.Value as string;
                        }
                        if (objNameLDAP == null || objNameLDAP.Length == 0)
                        {
                            objNameLDAP = node_moving.Text;
                        }
                        // The source OU is the moving node's parent and the destination is the
                        // drop target; both are passed through TranslateWorkTracerTreeToLdapTree
                        // before LDAPDomain.MoveTo.
                        string oriOUPath = node_moving.Parent.FullPath;
                        string desOUPath = node_to.FullPath;
                        oriOUPath = TranslateWorkTracerTreeToLdapTree(oriOUPath);
                        desOUPath = TranslateWorkTracerTreeToLdapTree(desOUPath);
                        oriOUPath = TranslateWorkTracerTreeToLdapTree(oriOUPath);
                        desOUPath = TranslateWorkTracerTreeToLdapTree(desOUPath);
                        string error;
                        // If no entry is returned, no message is shown and the drop ends with
                        // cancel true. After a successful MoveTo the entry is disposed and the
                        // method returns with cancel false, ignoring any error from Dispose.
                        DirectoryEntry entry = LDAPDomain.ConnectToDomain(domain, this, out error);
                        if (entry != null)
                        {
                            if (LDAPDomain.MoveTo(entry, oriOUPath, objNameLDAP, desOUPath, out error))
                            {
                                try
                                {
                                    entry.Dispose();
                                    return;
                                }
                                catch
                                {
                                    return;
                                }
                            }
                            // A failed MoveTo shows its error text, disposes the entry and leaves
                            // the drop cancelled.
                            MessagesStream.ShowMessageError(this, error);
                            try
                            {
                                entry.Dispose();
                            }
                            catch
                            {
                            }
                        }
                    }
                    break;
                case TreeNodeType.UsersDomainOU:
                    {
                        // Same directory move as for computers, applied to users and user OUs;
                        // here any exception from connecting, moving or disposing is reported
                        // through MessagesStream.Exception and the drop ends cancelled.
                        if (type == TreeNodeType.UsersDomainUser || type == TreeNodeType.UsersDomainOU)
                        {
                            string domain = node_moving.Parent.FullPath;
                            domain = TranslateWorkTracerTreeToLdapTree(domain);
                            int index = domain.IndexOf('\\');
                            if (index > 0)
                            {
                                domain = domain.Substring(0, index);
                            }
                            string objNameLDAP = null;
                            if (type == TreeNodeType.UsersDomainUser)
                            {
                                // The Value of a directory user node is read as an Employee, whose
                                // ADDentryName names the object to move.
                                Employee workstation = node2.Value as Employee;
                                objNameLDAP = workstation.ADDentryName;
                            }
                            else if (type == TreeNodeType.UsersDomainOU)
                            {
                                objNameLDAP = node2.Value as string;
                            }
                            if (objNameLDAP == null || objNameLDAP.Length == 0)
                            {
                                objNameLDAP = node_moving.Text;
                            }
                            string oriOUPath = node_moving.Parent.FullPath;
                            string desOUPath = node_to.FullPath;
                            oriOUPath = TranslateWorkTracerTreeToLdapTree(oriOUPath);
                            desOUPath = TranslateWorkTracerTreeToLdapTree(desOUPath);
                            oriOUPath = TranslateWorkTracerTreeToLdapTree(oriOUPath);
                            desOUPath = TranslateWorkTracerTreeToLdapTree(desOUPath);
                            try
                            {
                                string error;
                                DirectoryEntry entry = LDAPDomain.ConnectToDomain(domain, this, out error);
                                if (entry != null)
                                {
                                    if (LDAPDomain.MoveTo(entry, oriOUPath, objNameLDAP, desOUPath, out error))
                                    {
                                        try
                                        {
                                            entry.Dispose();
                                            return;
                                        }
                                        catch
                                        {
                                            return;
                                        }
                                    }
                                    MessagesStream.ShowMessageError(this, error);
                                    entry.Dispose();
                                }
                            }
                            catch (Exception ex)
                            {
                                MessagesStream.Exception(ex);
                            }
                        }
                    }
                    break;

            }
            cancel = true;
        }

        //重新刷新树
        void ReRefreshTree()
        {
            // While _ReRefreshTree is running it keeps 戕 set, so a new request only sets 或 and
            // returns without interrupting the running pass.
            if (戕)
            {
                或 = true;
                return;
            }
            // On the UI thread the refresh runs directly and returns at once. From another thread
            // it is sent through Invoke, which blocks until it finishes; if 或 was set during that
            // pass, the loop clears it and refreshes again, so a request made mid-refresh is not
            // lost.
            do
            {
                或 = false;
                if (!InvokeRequired)
                {
                    _ReRefreshTree();
                    return;
                }
                else
                {
                    this.Invoke((VoidDelegate)(delegate
                    {
                        _ReRefreshTree();
                    }));
                }
            } while (或);
        }
        //刷新树
        void _ReRefreshTree()
        {
            // Returns at once if a refresh is already running; 戕 is set for the whole pass and
            // cleared in the finally block even when a step throws.
            if (戕)
            {
                return;
            }
            try
            {
                戕 = true;
                // 我 is rebuilt from the lowercased Windows account name plus
                // ConsoleRoleSettings.CurrentMode whenever it is null or iPaddressHasBeenIndicated
                // is false; otherwise the earlier value is kept.
                if (我 == null || !iPaddressHasBeenIndicated)
                {
                    我 = System.Security.Principal.WindowsIdentity.GetCurrent().Name.ToLower()+ ConsoleRoleSettings.CurrentMode;
                }
                // The three comparisons test the lowercased "IISUSR//" role name followed by
                // MyWorkstationAndShowAllMode, then followed by AllModeMode, then with no suffix
                // or with iPaddressHasBeenIndicated false. Each of these branches clears the three
                // root nodes and adds one translated text child under each; the first branch uses
                // imageIndex_ClockGrey and the other two use imageIndex_Down.
                if (我 == ("IISUSR//" + ConsoleRoleSettings.SupperRoleName).ToLower() + ConsoleRoleSettings.MyWorkstationAndShowAllMode)
                {
                    this.treeNodeExWorkstations.Nodes.Clear();
                    this.treeNodeEx1.Nodes.Clear();
                    this.treeNodeEx4.Nodes.Clear();
                    this.treeNodeExWorkstations.AddToNodes(TranslateText(凃.Translate(Strings.SnmpDevices)));
                    this.treeNodeExWorkstations.Nodes[0].ImageIndex = this.imageIndex_ClockGrey;
                    this.treeNodeExWorkstations.Nodes[0].SelectedImageIndex = this.imageIndex_ClockGrey;
                    this.treeNodeEx1.AddToNodes(TranslateText(凃.Translate(Strings.RegTypeName)));
                    this.treeNodeEx1.Nodes[0].ImageIndex = this.imageIndex_ClockGrey;
                    this.treeNodeEx1.Nodes[0].SelectedImageIndex = this.imageIndex_ClockGrey;
                    this.treeNodeEx4.AddToNodes(TranslateText(凃.Translate(Strings.RegTypeComputer)));
                    this.treeNodeEx4.Nodes[0].ImageIndex = this.imageIndex_ClockGrey;
                    this.treeNodeEx4.Nodes[0].SelectedImageIndex = this.imageIndex_ClockGrey;
                }
                else if (我 == ("IISUSR//" + ConsoleRoleSettings.SupperRoleName).ToLower() + ConsoleRoleSettings.AllModeMode)
                {
                    this.treeNodeExWorkstations.Nodes.Clear();
                    this.treeNodeEx1.Nodes.Clear();
                    this.treeNodeEx4.Nodes.Clear();
                    this.treeNodeExWorkstations.AddToNodes(TranslateText(凃.Translate(Strings.SnmpDevices)));
                    this.treeNodeExWorkstations.Nodes[0].ImageIndex = this.imageIndex_Down;
                    this.treeNodeExWorkstations.Nodes[0].SelectedImageIndex = this.imageIndex_Down;
                    this.treeNodeEx1.AddToNodes(TranslateText(凃.Translate(Strings.RegTypeName)));
                    this.treeNodeEx1.Nodes[0].ImageIndex = this.imageIndex_Down;
                    this.treeNodeEx1.Nodes[0].SelectedImageIndex = this.imageIndex_Down;
                    this.treeNodeEx4.AddToNodes(TranslateText(凃.Translate(Strings.RegTypeComputer)));
                    this.treeNodeEx4.Nodes[0].ImageIndex = this.imageIndex_Down;
                    this.treeNodeEx4.Nodes[0].SelectedImageIndex = this.imageIndex_Down;
                }
                else if (我 == ("IISUSR//" + ConsoleRoleSettings.SupperRoleName).ToLower() || !iPaddressHasBeenIndicated)
                {
                    this.treeNodeExWorkstations.Nodes.Clear();
                    this.treeNodeEx1.Nodes.Clear();
                    this.treeNodeEx4.Nodes.Clear();
                    this.treeNodeExWorkstations.AddToNodes(TranslateText(凃.Translate(Strings.SnmpDevices)));
                    this.treeNodeExWorkstations.Nodes[0].ImageIndex = this.imageIndex_Down;
                    this.treeNodeExWorkstations.Nodes[0].SelectedImageIndex = this.imageIndex_Down;
                    this.treeNodeEx1.AddToNodes(TranslateText(凃.Translate(Strings.RegTypeName)));
                    this.treeNodeEx1.Nodes[0].ImageIndex = this.imageIndex_Down;
                    this.treeNodeEx1.Nodes[0].SelectedImageIndex = this.imageIndex_Down;
                    this.treeNodeEx4.AddToNodes(TranslateText(凃.Translate(Strings.RegTypeComputer)));
                    this.treeNodeEx4.Nodes[0].ImageIndex = this.imageIndex_Down;
                    this.treeNodeEx4.Nodes[0].SelectedImageIndex = this.imageIndex_Down;
                }
                else // the user at this console: the local identity is DOMAIN\user, which no "IISUSR//" role name above matches
                {
                    // BeginUpdate is paired with EndUpdate in the finally block, so drawing
                    // resumes even if the rebuild throws; exceptions from the rebuild steps
                    // themselves are swallowed by the inner catch.
                    try
                    {
                        this.treeView.BeginUpdate();
                        try
                        {
                            // The selected node's Tag is kept before the rebuild and passed to
                            // SelectNodeByValue afterwards, because nodes are reused by position
                            // and may then hold other objects.
                            object selectitem = null;
                            if (this.treeView.SelectedNode != null)
                                selectitem = this.treeView.SelectedNode.Tag;
                            if (iPaddressHasBeenIndicated)
                            {
                                // Workstations, SNMP devices and employees are reloaded first,
                                // then the templates, and only then are online-state images
                                // applied over the rebuilt workstation nodes.
                                formatWorkstationTree();
                                formatSnmpDeviceTree();
                                ReloadEmployees();
                            }
                            RefreshReportTemplates();
                            RefreshFindTemplates();
                            _RefreshTreeWorkstationScreenMode();
                            if (selectitem != null)
                                this.treeView.SelectNodeByValue(selectitem);
                        }
                        catch
                        {
                            
                        }
                    }
                    finally
                    {
                        this.treeView.EndUpdate();
                    }
                    // After drawing resumes, only the list views and detail pages that are
                    // currently visible are refreshed.
                    if (this.listView_WorkstationGroups.Visible)
                    {
                        RefreshWorkstationListView();
                    }
                    if (this.listView_EmployeeGroups.Visible)
                    {
                        RefreshEmployeeListView();
                    }
                    if (this.pageWorkstation.Visible)
                    {
                        // Assigning the property its own value runs its setter again; setting the
                        // selected node to null and back then makes the tree raise its
                        // selection-change handling for the same node.
                        this.pageWorkstation.pageWorkstationWorkstation = this.pageWorkstation.pageWorkstationWorkstation;
                        if (this.treeView.SelectedNode != null)
                        {
                            System.Windows.Forms.TreeNode now = this.treeView.SelectedNode;
                            this.treeView.SelectedNode = null;
                            this.treeView.SelectedNode = now;
                        }
                    }
                    if (this.pageSnmpDevice.Visible)
                    {
                        this.pageSnmpDevice.SnmpDeviceInfo = this.pageSnmpDevice.SnmpDeviceInfo;
                        if (this.treeView.SelectedNode != null)
                        {
                            System.Windows.Forms.TreeNode now = this.treeView.SelectedNode;
                            this.treeView.SelectedNode = null;
                            this.treeView.SelectedNode = now;
                        }
                    }
                    if (this.pageEmployee.Visible)
                    {
                        // Same self-assignment to run the setter again; the tree selection is not
                        // reset for this page.
                        this.pageEmployee.EmployeeInfo = this.pageEmployee.EmployeeInfo;
                    }
                }
            }
            finally
            {
                戕 = false;
            }
        }
        /// <summary>
        /// Does nothing until iPaddressHasBeenIndicated is true; otherwise starts the recursive
        /// image update at the workstation root.
        /// </summary>
        private void _RefreshTreeWorkstationScreenMode()
        {
            if (!iPaddressHasBeenIndicated)
            {
                return;
            }
            RefreshTreeWorkstationScreenMode(treeNodeExWorkstations);
        }
        /// <summary>
        /// Walks the nodes under ws_root_node depth first; each Workstation-type node holding a
        /// Workstation gets its online-state images from whether WorkstationPowerState is PowerUp.
        /// A Workstation-type node whose Value is not a Workstation is skipped together with its
        /// children, and any exception ends the walk silently, leaving later nodes unchanged.
        /// </summary>
        private void RefreshTreeWorkstationScreenMode(TreeNodeEx ws_root_node)
        {
            try
            {
                foreach (TreeNodeEx node in ws_root_node.Nodes)
                {
                    Workstation workstation;
                    if (node.Type == (int)TreeNodeType.Workstation)
                    {
                        workstation = node.Value as Workstation;
                        if (workstation == null)
                        {
                            continue;
                        }
                        SetTXOnlineStateImages(node,workstation.WorkstationPowerState== WorkTracer.Data.WorkstationPowerStateEnum.PowerUp);
                    }
                    if (node.Nodes.Count > 0)
                    {
                        RefreshTreeWorkstationScreenMode(node);
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Clears the shared WorkTracerDataBaseTools.Workstations list under its lock, loads the
        /// group with ID 0 (the Parent value a root drop writes) and rebuilds
        /// treeNodeExWorkstations from it; RefreshTreeWorkstationGroup refills the shared list as
        /// it goes.
        /// </summary>
        private void formatWorkstationTree()
        {
            if (!iPaddressHasBeenIndicated)
                return;
            WorkstationGroup rootWorkstationGroup;
            lock (WorkTracerDataBaseTools.Workstations)
            {
                WorkTracerDataBaseTools.Workstations.Clear();
            }
            rootWorkstationGroup = WorkstationGroup.CreateInstance(0);
            RefreshTreeWorkstationGroup(treeNodeExWorkstations, rootWorkstationGroup);
        }
        /// <summary>
        /// Brings the children of ws_root_node in line with ws_root_group, reusing existing child
        /// nodes by position. num counts the positions filled, child groups first and then
        /// workstations, and any nodes past num are removed at the end. For example, a node with 5
        /// children and a group with 2 subgroups and 1 workstation fills positions 0 to 2 and
        /// removes positions 4 then 3. A null group clears all children.
        /// </summary>
        private void RefreshTreeWorkstationGroup(TreeNodeEx ws_root_node, WorkstationGroup ws_root_group)
        {
            if (ws_root_node == null)
                return;
            if (ws_root_group == null)
            {
                ws_root_node.Nodes.Clear();
                return;
            }
            int num = 0;
            int count = ws_root_group.ChildWorkstationGroups.Count;
            for (int i = 0; i < count; i++)
            {
                WorkstationGroup workstationGroup = ws_root_group.ChildWorkstationGroups[i];
                if (workstationGroup != null)
                {
                    string text = workstationGroup.Name;
                    TreeNodeEx treeNodeEx = null;
                    // A reused node keeps its own children, which the recursive call below then
                    // reconciles against the subgroup.
                    if (num < ws_root_node.Nodes.Count)
                    {
                        treeNodeEx = (ws_root_node.Nodes[num] as TreeNodeEx);
                        treeNodeEx.Text = text;
                    }
                    else
                    {
                        treeNodeEx = new TreeNodeEx(text, 4);
                        ws_root_node.Nodes.Add(treeNodeEx);
                    }
                    treeNodeEx.Value = workstationGroup;
                    treeNodeEx.Type = 4;
                    treeNodeEx.ImageIndex = this.imageIndex_Transfer;
                    treeNodeEx.SelectedImageIndex = this.imageIndex_Transfer;
                    num++;
                    RefreshTreeWorkstationGroup(treeNodeEx, workstationGroup);
                }
            }
            string text2 = "";

            for (int i = 0; i < ws_root_group.Workstations.Count; i++)
            {
                Workstation workstation = ws_root_group.Workstations[i];
                if (workstation != null)
                {

                    // Each workstation is added to the shared list under its lock; when 戫 has an
                    // entry for the workstation's ID, that value is cast to
                    // WorkstationPowerStateEnum and replaces the workstation's power state.
                    lock (WorkTracerDataBaseTools.Workstations)
                    {
                        WorkTracerDataBaseTools.Workstations.Add(workstation);
                        if (戫.ContainsKey(workstation.ID))
                        {
                            workstation.WorkstationPowerState = (WorkTracer.Data.WorkstationPowerStateEnum)戫[workstation.ID];
                        }
                    }
                    text2 = workstation.ToString();

                    TreeNodeEx treeNodeEx = null;
                    if (num < ws_root_node.Nodes.Count)
                    {
                        treeNodeEx = (ws_root_node.Nodes[num] as TreeNodeEx);
                        treeNodeEx.Text = text2;
                        // A reused node's children are cleared because that position may earlier
                        // have held a group node with children.
                        treeNodeEx.Nodes.Clear();
                    }
                    else
                    {
                        treeNodeEx = new TreeNodeEx(text2, 6);
                        ws_root_node.Nodes.Add(treeNodeEx);
                    }
                    treeNodeEx.Type = 6;
                    treeNodeEx.Value = workstation;
                    // The base image follows WorkstationType: TestMachine and AbnormalMachine each
                    // get their own image, and every other type gets imageIndex_Device.
                    if (workstation.WorkstationType == WorkTracer.Data.WorkstationTypeEnum.TestMachine)
                    {
                        treeNodeEx.ImageIndex = this.imageIndex_CamIn;
                        treeNodeEx.SelectedImageIndex = this.imageIndex_CamIn;
                    }
                    else if (workstation.WorkstationType == WorkTracer.Data.WorkstationTypeEnum.AbnormalMachine)
                    {
                        treeNodeEx.ImageIndex = this.imageIndex_Dsc;
                        treeNodeEx.SelectedImageIndex = this.imageIndex_Dsc;
                    }
                    else
                    {
                        treeNodeEx.ImageIndex = this.imageIndex_Device;
                        treeNodeEx.SelectedImageIndex = this.imageIndex_Device;
                    }
                    // Online-state images are applied only when the power state is known; with
                    // Unknown, the type image set above stays.
                    if (workstation != null && workstation.WorkstationPowerState != WorkTracer.Data.WorkstationPowerStateEnum.Unknown)
                    {//判断工作站状态
                        SetTXOnlineStateImages(treeNodeEx, workstation.WorkstationPowerState == WorkTracer.Data.WorkstationPowerStateEnum.PowerUp);
                    }
                    num++;
                }
            }
            // Removing from the last index down keeps the lower indexes valid while the extra
            // nodes are dropped.
            for (int i = ws_root_node.Nodes.Count - 1; i >= num; i--)
            {
                ws_root_node.Nodes[i].Remove();
            }
        }
        #endregion  

        /// <summary>
        /// Same pattern as formatWorkstationTree for SNMP devices: the shared SnmpDevices list is
        /// cleared under its lock, the group with ID 0 is loaded and FillSnmpDeviceTree rebuilds
        /// treeNodeEx1 from it.
        /// </summary>
        private void formatSnmpDeviceTree()
        {
            if (!iPaddressHasBeenIndicated)
                return;
            SnmpDeviceGroup rootSnmpDeviceGroup;
            lock (WorkTracerDataBaseTools.SnmpDevices)
            {
                WorkTracerDataBaseTools.SnmpDevices.Clear();
            }
            rootSnmpDeviceGroup = SnmpDeviceGroup.CreateInstance(0);
            FillSnmpDeviceTree(treeNodeEx1, rootSnmpDeviceGroup);
        }
    }
}
