/*
 * Event handlers and list builders for the main console window's two right-hand list views
 * (workstations and devices, employees and groups) and for several menu commands. The Refresh
 * methods rebuild a list from the children of the selected tree node, one pass per node type, and
 * the AddAll methods build a flat recursive list instead when the root node is selected and its
 * menu option is checked. Label edits write the new name or description back to the object held in
 * the row's Value and save it, then call ReloadListViews. Double clicks select the matching tree
 * node, and an employee-list click sets which context menu items are visible before showing the
 * menu. The remaining handlers move through navigation history, open the configuration node and
 * show or hide the tree by moving the splitter.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using CyraTia.DataBase;
using WorkTracer.Data;
using WorkTracer.Windows.Forms;
using WorkTracer.Reporting;
using WorkTracer.Plugin;

namespace WorkTracerConsole {
    internal partial class MainForm : Form {

        /// <summary>
        /// Called after a cell edit has been committed, so item.Text already holds the new text and
        /// old_item_Text holds the previous text. Report and find template rows are renamed by
        /// name. Every other row is matched first by the runtime type of its Value and then by its
        /// image index, and the edited column (0 is name, 1 is description) is written to that
        /// object and saved.
        /// </summary>
        private void listView_WorkstationGroups_ItemLabelEdit(string old_item_Text, WorkTracer.Windows.Forms.ListView.Item item, int ItemIndex, int ColumnIndex) {
            // A negative index means the edit did not land on a row, so there is nothing to save.
            if (ItemIndex < 0) {
                return;
            }
            if (listView_WorkstationGroups.Items[ItemIndex] == null) {
                return;
            }

            // These three values are read from the list's own row. The template and workstation
            // branches below depend on the row's Type and ImageIndex set by
            // RefreshWorkstationListView, not on anything in the edited item.
            TreeNodeType nodeType = (TreeNodeType)listView_WorkstationGroups.Items[ItemIndex].Type;
            int imageIndex = listView_WorkstationGroups.Items[ItemIndex].ImageIndex;
            string oldText = listView_WorkstationGroups.Items[ItemIndex].Text;
            // For a column 0 edit the row text has already changed, so the pre-edit name must come
            // from old_item_Text. For a column 1 edit the row's Text is the unchanged name.
            if (ColumnIndex == 0) {
                oldText = old_item_Text;
            }
            // A row whose name, or whose pre-edit name, is empty is never saved. The edit stays on
            // screen until the next reload.
            if (oldText == null || oldText.Length == 0) {
                return;
            }

            // Templates have no description column, so only name edits are applied.
            if (nodeType == TreeNodeType.Report) {
                if (ColumnIndex != 0) {
                    return;
                }
                // A duplicate name is rejected before renaming. The new name is checked, so
                // leaving the name unchanged also counts as existing and only puts the old text
                // back.
                if (ReportTemplate.IsReportTemplateExist(item.Text)) {
                    //同名报表已存在，恢复原名。
                    item.Text = old_item_Text;
                    ReloadListViews();
                    return;
                }
                ReportTemplate.RenameReportTemplate(old_item_Text, item.Text);
                ReloadListViews();
                return;
            }

            // Find templates follow the same rename rules as report templates above.
            if (nodeType == TreeNodeType.Find) {
                if (ColumnIndex != 0) {
                    return;
                }
                if (FindTemplate.IsFindTemplateExist(item.Text)) {
                    item.Text = old_item_Text;
                    ReloadListViews();
                    return;
                }
                FindTemplate.RenameFindTemplate(old_item_Text, item.Text);
                ReloadListViews();
                return;
            }

            // Any failure while applying or saving the edit is swallowed, and the views are
            // reloaded whether or not the save succeeded.
            try {
                // Device groups and devices are matched by their Value type before the image
                // check. Device group rows also use imageIndex_39, so this order keeps them from
                // reaching the workstation group branch.
                if (item.Value is SnmpDeviceGroup) {
                    SnmpDeviceGroup deviceGroup = (SnmpDeviceGroup)item.Value;
                    if (ColumnIndex == 0) {
                        deviceGroup.Name = item.Text;
                    }
                    if (ColumnIndex == 1) {
                        deviceGroup.Description = item.Text;
                    }
                    // Save is called even when the edited column is neither 0 nor 1, in which case
                    // nothing was changed.
                    deviceGroup.Save();
                }
                else if (item.Value is SnmpDevice) {
                    SnmpDevice device = (SnmpDevice)item.Value;
                    if (ColumnIndex == 0) {
                        device.DisplayName = item.Text;
                    }
                    if (ColumnIndex == 1) {
                        device.Description = item.Text;
                    }
                    device.Save();
                }
                else if (imageIndex == imageIndex_39) {
                    WorkstationGroup group = item.Value as WorkstationGroup;
                    if (ColumnIndex == 0) {
                        group.Name = item.Text;
                    }
                    if (ColumnIndex == 1) {
                        group.Description = item.Text;
                    }
                    group.Save();
                }
                else {
                    Workstation workstation = item.Value as Workstation;
                    if (ColumnIndex == 0) {
                        workstation.DisplayName = item.Text;
                    }
                    if (ColumnIndex == 1) {
                        workstation.Description = item.Text;
                    }
                    workstation.Save();
                }
                ReloadListViews();
            }
            catch {
                ReloadListViews();
            }
        }

        /// <summary>
        /// Double clicking a row navigates the tree to the node whose value the row refers to, then
        /// expands that node so its children are visible.
        /// </summary>
        private void listView_WorkstationGroups_MouseDoubleClick(WorkTracer.Windows.Forms.ListView.Item item, int ItemIndex, int ColumnIndex, Rectangle bounds) {
            if (ItemIndex < 0) {
                return;
            }
            if (listView_WorkstationGroups.Items[ItemIndex] == null) {
                return;
            }

            // a plugin row shows the plugin's image as its value and keeps the plugin (its node's value) in Value2
            treeView.SelectNodeByValue(listView_WorkstationGroups.Items[ItemIndex].Value2 ?? listView_WorkstationGroups.Items[ItemIndex].Value);
            if (treeView.SelectedNode != null) {
                treeView.SelectedNode.Expand();
            }
        }

        /// <summary>
        /// Rebuilds the workstation list from the children of the selected tree node. It runs a
        /// separate pass over all children for each node type, so rows are grouped by type in this
        /// order: 20, 23, 25, 10, 4 or 11, 6 or 12, 18, then 17. Within a group, rows keep the
        /// tree's order. Children of any other type are not listed.
        /// </summary>
        private void RefreshWorkstationListView() {
            listView_WorkstationGroups.Items.Clear();
            // Until iPaddressHasBeenIndicated is true the list is left empty, and its caption is
            // not changed.
            if (!iPaddressHasBeenIndicated) {
                return;
            }

            TreeNodeEx selected = treeView.SelectedNode as TreeNodeEx;
            if (selected == null) {
                listView_WorkstationGroups.Text = "";
                listView_WorkstationGroups.Refresh();
                return;
            }

            // With the workstation root selected and menuItem13 checked, the list is flat, showing
            // workstations from the whole subtree rather than only direct children.
            if (selected == treeNodeExWorkstations && menuItem13.Checked) {
                AddAllWorkstations(treeNodeExWorkstations);
                listView_WorkstationGroups.Text = TranslateText(儻.凓.曓(""));
                listView_WorkstationGroups.Refresh();
                return;
            }

            //插件节点。
            for (int i = 0; i < selected.Nodes.Count; i++) {
                TreeNodeEx node = selected.Nodes[i] as TreeNodeEx;
                // Rows of types 20, 23 and 25 show an image instead of an icon. ImageIndex is set
                // to -1 and Value holds the Image with ValueType 17.
                if (node != null && node.Type == 20) {
                    TreePlugin plugin = node.Value as TreePlugin;
                    int index = -1;
                    // A type 20 node whose value is not a TreePlugin still gets a row with only
                    // its text, with ImageIndex -1 and no image or Value2.
                    if (plugin == null) {
                        index = listView_WorkstationGroups.Items.Add(new string[] { node.Text });
                    }
                    else {
                        index = listView_WorkstationGroups.Items.Add(new string[] { node.Text, plugin.Description });
                    }
                    if (index >= 0) {
                        listView_WorkstationGroups.Items[index].ImageIndex = -1;
                        listView_WorkstationGroups.Items[index].Type = node.Type;
                        if (plugin != null) {
                            listView_WorkstationGroups.Items[index].Value = plugin.Image;
                            listView_WorkstationGroups.Items[index].Value2 = plugin;
                            listView_WorkstationGroups.Items[index].ValueType = (WorkTracer.Windows.Forms.ListView.Item.ValueTypeEnum)17;
                        }
                    }
                }
            }

            for (int i = 0; i < selected.Nodes.Count; i++) {
                TreeNodeEx node = selected.Nodes[i] as TreeNodeEx;
                if (node != null && node.Type == 23) {
                    int index = listView_WorkstationGroups.Items.Add(new string[] { node.Text });
                    if (index >= 0) {
                        listView_WorkstationGroups.Items[index].ImageIndex = -1;
                        listView_WorkstationGroups.Items[index].Type = node.Type;
                        // The row's image is taken from the tree's image list using the node's own
                        // ImageIndex.
                        listView_WorkstationGroups.Items[index].Value = treeView.Images[node.ImageIndex];
                        listView_WorkstationGroups.Items[index].ValueType = (WorkTracer.Windows.Forms.ListView.Item.ValueTypeEnum)17;
                    }
                }
            }

            for (int i = 0; i < selected.Nodes.Count; i++) {
                TreeNodeEx node = selected.Nodes[i] as TreeNodeEx;
                if (node != null && node.Type == 25) {
                    int index = listView_WorkstationGroups.Items.Add(new string[] { node.Text });
                    if (index >= 0) {
                        listView_WorkstationGroups.Items[index].ImageIndex = -1;
                        listView_WorkstationGroups.Items[index].Type = node.Type;
                        listView_WorkstationGroups.Items[index].Value = treeView.Images[node.ImageIndex];
                        listView_WorkstationGroups.Items[index].ValueType = (WorkTracer.Windows.Forms.ListView.Item.ValueTypeEnum)17;
                    }
                }
            }

            for (int i = 0; i < selected.Nodes.Count; i++) {
                TreeNodeEx node = selected.Nodes[i] as TreeNodeEx;
                if (node != null && node.Type == 10) {
                    int index = listView_WorkstationGroups.Items.Add(new string[] { node.Text });
                    if (index >= 0) {
                        // Type 10 rows keep the node's value, so a double click can find the node
                        // again through SelectNodeByValue.
                        listView_WorkstationGroups.Items[index].ImageIndex = imageIndex_43;
                        listView_WorkstationGroups.Items[index].Type = node.Type;
                        listView_WorkstationGroups.Items[index].Value = node.Value;
                    }
                }
            }

            //工作站组。
            for (int i = 0; i < selected.Nodes.Count; i++) {
                TreeNodeEx node = selected.Nodes[i] as TreeNodeEx;
                if (node != null && (node.Type == 4 || node.Type == 11)) {
                    int index = 0;
                    // For type 4 the text comes from the WorkstationGroup object itself, and a
                    // node with any other value is skipped. For type 11 the node's text is used
                    // and there is no description.
                    if (node.Type == 4) {
                        WorkstationGroup group = node.Value as WorkstationGroup;
                        if (group == null) {
                            continue;
                        }
                        index = listView_WorkstationGroups.Items.Add(new string[] { group.Name, group.Description });
                    }
                    else {
                        index = listView_WorkstationGroups.Items.Add(new string[] { node.Text });
                    }
                    if (index >= 0) {
                        listView_WorkstationGroups.Items[index].ImageIndex = imageIndex_39;
                        listView_WorkstationGroups.Items[index].Type = node.Type;
                        listView_WorkstationGroups.Items[index].Value = node.Value;
                    }
                }
            }

            //工作站。
            for (int i = 0; i < selected.Nodes.Count; i++) {
                TreeNodeEx node = selected.Nodes[i] as TreeNodeEx;
                // Types 6 and 12 both list the node's Workstation, and a node without one is
                // skipped. Unlike the passes above, the returned index is used without a check for
                // a negative value.
                if (node != null && (node.Type == 6 || node.Type == 12)) {
                    Workstation workstation = node.Value as Workstation;
                    if (workstation != null) {
                        int index = listView_WorkstationGroups.Items.Add(new string[] { workstation.ToString(), workstation.Description });
                        listView_WorkstationGroups.Items[index].Type = node.Type;
                        listView_WorkstationGroups.Items[index].Value = node.Value;
                        // The icon depends on WorkstationType: 1 uses imageIndex_41, 3 uses
                        // imageIndex_42 and any other value uses imageIndex_40.
                        if (workstation.WorkstationType == (WorkstationTypeEnum)1) {
                            listView_WorkstationGroups.Items[index].ImageIndex = imageIndex_41;
                        }
                        else if (workstation.WorkstationType == (WorkstationTypeEnum)3) {
                            listView_WorkstationGroups.Items[index].ImageIndex = imageIndex_42;
                        }
                        else {
                            listView_WorkstationGroups.Items[index].ImageIndex = imageIndex_40;
                        }
                    }
                }
            }

            //打印机组。
            for (int i = 0; i < selected.Nodes.Count; i++) {
                TreeNodeEx node = selected.Nodes[i] as TreeNodeEx;
                // Device groups share imageIndex_39 with workstation groups. The label edit
                // handler tells them apart by the Value type.
                if (node != null && node.Type == 18) {
                    SnmpDeviceGroup group = node.Value as SnmpDeviceGroup;
                    if (group == null) {
                        continue;
                    }
                    int index = listView_WorkstationGroups.Items.Add(new string[] { group.Name, group.Description });
                    if (index >= 0) {
                        listView_WorkstationGroups.Items[index].ImageIndex = imageIndex_39;
                        listView_WorkstationGroups.Items[index].Type = node.Type;
                        listView_WorkstationGroups.Items[index].Value = node.Value;
                    }
                }
            }

            //打印机。
            for (int i = 0; i < selected.Nodes.Count; i++) {
                TreeNodeEx node = selected.Nodes[i] as TreeNodeEx;
                // Every device row uses imageIndex_40, whatever the device is.
                if (node != null && node.Type == 17) {
                    SnmpDevice device = node.Value as SnmpDevice;
                    if (device != null) {
                        int index = listView_WorkstationGroups.Items.Add(new string[] { device.ToString(), device.Description });
                        listView_WorkstationGroups.Items[index].Type = node.Type;
                        listView_WorkstationGroups.Items[index].Value = node.Value;
                        listView_WorkstationGroups.Items[index].ImageIndex = imageIndex_40;
                    }
                }
            }

            // The caption uses the LDAP form of the node's full path when it translates to a
            // non-empty string, and the node's own text otherwise. The translation is called up to
            // three times. If anything throws, the caption keeps whatever text it had before this
            // refresh.
            try {
                if (selected.FullPath != null && TranslateWorkTracerTreeToLdapTree(selected.FullPath) != null && TranslateWorkTracerTreeToLdapTree(selected.FullPath).Length > 0) {
                    listView_WorkstationGroups.Text = TranslateText(儻.凓.曓("")) + 儻.凓.曓("ᙽ\u1680") + TranslateWorkTracerTreeToLdapTree(selected.FullPath) + 儻.凓.曓("ᙿ");
                }
                else {
                    listView_WorkstationGroups.Text = TranslateText(儻.凓.曓("")) + 儻.凓.曓("ᙽ\u1680") + selected.Text + 儻.凓.曓("ᙿ");
                }
            }
            catch {
            }
            listView_WorkstationGroups.Refresh();
        }

        /// <summary>
        /// Walks the subtree in depth-first pre-order, so each workstation is followed by the
        /// workstations beneath it. Only type 6 nodes are added, but the walk goes into every child
        /// whatever its type. Example: root &gt; group A (type 4) &gt; ws1 (type 6) gives a single
        /// row, ws1.
        /// </summary>
        private void AddAllWorkstations(TreeNodeEx ws_root_node) {
            try {
                // The foreach casts each child to TreeNodeEx. An exception anywhere in this loop
                // is caught by this call only, so the remaining siblings at this level are skipped
                // while the caller goes on with its own siblings.
                foreach (TreeNodeEx node in ws_root_node.Nodes) {
                    if (node.Type == 6) {
                        Workstation workstation = node.Value as Workstation;
                        if (workstation == null) {
                            continue;
                        }
                        int index = listView_WorkstationGroups.Items.Add(new string[] { workstation.ToString(), workstation.Description });
                        listView_WorkstationGroups.Items[index].Type = node.Type;
                        listView_WorkstationGroups.Items[index].Value = node.Value;
                        if (workstation.WorkstationType == (WorkstationTypeEnum)1) {
                            listView_WorkstationGroups.Items[index].ImageIndex = imageIndex_41;
                        }
                        else if (workstation.WorkstationType == (WorkstationTypeEnum)3) {
                            listView_WorkstationGroups.Items[index].ImageIndex = imageIndex_42;
                        }
                        else {
                            listView_WorkstationGroups.Items[index].ImageIndex = imageIndex_40;
                        }
                    }
                    AddAllWorkstations(node);
                }
            }
            catch {
            }
        }

        /// <summary>
        /// A click outside the name column, or on empty space, shows only menuItem10 and
        /// menuItem11, and only when RootEmployeeGroup is set. A click on a name hides every
        /// context menu item, shows those suited to the row's type, loads the employee lists for
        /// the row and shows the menu at the cursor.
        /// </summary>
        private void listView_EmployeeGroups_MouseClick(WorkTracer.Windows.Forms.ListView.Item item, int ItemIndex, int ColumnIndex, Rectangle bounds) {
            if (item == null || ColumnIndex != 0) {
                if (RootEmployeeGroup != null) {
                    for (int i = 0; i < contextMenuWorkstationInGroup.MenuItems.Count; i++) {
                        contextMenuWorkstationInGroup.MenuItems[i].Visible = false;
                    }
                    menuItem10.Visible = true;
                    menuItem11.Visible = true;
                    // Cursor.Position is in screen coordinates, so it is converted to this form's
                    // client coordinates, where the menu is shown.
                    contextMenuWorkstationInGroup.Show(this, this.PointToClient(Cursor.Position));
                }
                return;
            }

            // The lists are cleared before the switch, so a row of any other type leaves them
            // empty and shows no menu.
            ClearEmployeeLists();

            switch ((TreeNodeType)item.Type) {
                case TreeNodeType.EmployeeGroup:
                    // Hiding every item first means each case lists only the items it shows.
                    // Nothing left visible from an earlier click carries over.
                    for (int i = 0; i < contextMenuWorkstationInGroup.MenuItems.Count; i++) {
                        contextMenuWorkstationInGroup.MenuItems[i].Visible = false;
                    }
                    menuItem10.Visible = true;
                    menuItem11.Visible = true;
                    menuItemResolveName.Visible = true;
                    menuItemCamStart.Visible = true;
                    menuItemCamStop.Visible = true;
                    menuItem15.Visible = true;
                    menuItem18.Visible = true;
                    menuItem17.Visible = true;
                    SetEmployeeListsFromGroup(item.Value as EmployeeGroup);
                    contextMenuWorkstationInGroup.Show(this, this.PointToClient(Cursor.Position));
                    break;

                case TreeNodeType.Employee:
                    for (int i = 0; i < contextMenuWorkstationInGroup.MenuItems.Count; i++) {
                        contextMenuWorkstationInGroup.MenuItems[i].Visible = false;
                    }
                    menuItem10.Visible = true;
                    menuItem11.Visible = true;
                    menuItemResolveName.Visible = true;
                    menuItemCamStart.Visible = true;
                    menuItemCamStop.Visible = true;
                    menuItem15.Visible = true;
                    menuItem18.Visible = true;
                    menuItem17.Visible = true;
                    SetEmployeeListsFromEmployee(item.Value as Employee);
                    contextMenuWorkstationInGroup.Show(this, this.PointToClient(Cursor.Position));
                    break;

                // Domain OU rows do not offer menuItem10.
                case TreeNodeType.UsersDomainOU:
                    for (int i = 0; i < contextMenuWorkstationInGroup.MenuItems.Count; i++) {
                        contextMenuWorkstationInGroup.MenuItems[i].Visible = false;
                    }
                    menuItem11.Visible = true;
                    menuItemResolveName.Visible = true;
                    menuItemCamStart.Visible = true;
                    menuItemCamStop.Visible = true;
                    // The row is matched back to its tree node by text among the selected node's
                    // children, and the first match wins. When nothing matches, or no node is
                    // selected, the lists stay cleared and no menu is shown.
                    if (treeView.SelectedNode != null) {
                        for (int i = 0; i < treeView.SelectedNode.Nodes.Count; i++) {
                            if (treeView.SelectedNode.Nodes[i].Text == item.Text) {
                                SetEmployeeListsFromNode(treeView.SelectedNode.Nodes[i] as TreeNodeEx);
                                contextMenuWorkstationInGroup.Show(this, this.PointToClient(Cursor.Position));
                                break;
                            }
                        }
                    }
                    break;

                // Domain user rows show a different set, including menuItem1 and menuItem2 but not
                // menuItem10, menuItem11 or menuItemResolveName. They use the same text match and
                // the same no-match behaviour as OU rows.
                case TreeNodeType.UsersDomainUser:
                    for (int i = 0; i < contextMenuWorkstationInGroup.MenuItems.Count; i++) {
                        contextMenuWorkstationInGroup.MenuItems[i].Visible = false;
                    }
                    menuItemCamStart.Visible = true;
                    menuItemCamStop.Visible = true;
                    menuItem15.Visible = true;
                    menuItem18.Visible = true;
                    menuItem1.Visible = true;
                    menuItem2.Visible = true;
                    if (treeView.SelectedNode != null) {
                        for (int i = 0; i < treeView.SelectedNode.Nodes.Count; i++) {
                            if (treeView.SelectedNode.Nodes[i].Text == item.Text) {
                                SetEmployeeListsFromNode(treeView.SelectedNode.Nodes[i] as TreeNodeEx);
                                contextMenuWorkstationInGroup.Show(this, this.PointToClient(Cursor.Position));
                                break;
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Every label edit is allowed to begin, because cancel is always false.
        /// </summary>
        private void listView_BeforeItemLabelEdit(WorkTracer.Windows.Forms.ListView.Item item, int ItemIndex, int ColumnIndex, Rectangle bounds, out bool cancel) {
            cancel = false;
        }

        /// <summary>
        /// Writes an edited employee group or employee name (column 0) or description (column 1)
        /// back to the row's object and saves it. Rows with no Value are ignored.
        /// </summary>
        private void listView_EmployeeGroups_ItemLabelEdit(string old_item_Text, WorkTracer.Windows.Forms.ListView.Item item, int ItemIndex, int ColumnIndex) {
            if (ItemIndex < 0) {
                return;
            }
            if (listView_EmployeeGroups.Items[ItemIndex] == null || listView_EmployeeGroups.Items[ItemIndex].Value == null) {
                return;
            }

            // As in the workstation handler, column 0 takes its pre-edit text from old_item_Text
            // because the row already shows the new text.
            int imageIndex = listView_EmployeeGroups.Items[ItemIndex].ImageIndex;
            string oldText = listView_EmployeeGroups.Items[ItemIndex].Text;
            object value = listView_EmployeeGroups.Items[ItemIndex].Value;
            if (ColumnIndex == 0) {
                oldText = old_item_Text;
            }
            if (oldText == null || oldText.Length == 0) {
                return;
            }

            try {
                // Groups are recognised only by imageIndex_44, which RefreshEmployeeListView gives
                // to type 5 and type 14 rows, and every other row is treated as an Employee.
                // Exceptions are swallowed and the views are reloaded in either case.
                if (imageIndex == imageIndex_44) {
                    EmployeeGroup group = value as EmployeeGroup;
                    if (ColumnIndex == 0) {
                        group.Name = item.Text;
                    }
                    if (ColumnIndex == 1) {
                        group.Description = item.Text;
                    }
                    group.Save();
                }
                else {
                    Employee employee = value as Employee;
                    if (ColumnIndex == 0) {
                        employee.DisplayName = item.Text;
                    }
                    if (ColumnIndex == 1) {
                        employee.Description = item.Text;
                    }
                    employee.Save();
                }
                ReloadListViews();
            }
            catch {
                ReloadListViews();
            }
        }

        /// <summary>
        /// Selects and expands the tree node whose value matches the row's Value. There is no
        /// Value2 fallback, because employee rows never set it.
        /// </summary>
        private void listView_EmployeeGroups_MouseDoubleClick(WorkTracer.Windows.Forms.ListView.Item item, int ItemIndex, int ColumnIndex, Rectangle bounds) {
            if (ItemIndex < 0) {
                return;
            }
            if (listView_EmployeeGroups.Items[ItemIndex] == null) {
                return;
            }

            treeView.SelectNodeByValue(listView_EmployeeGroups.Items[ItemIndex].Value);
            if (treeView.SelectedNode != null) {
                treeView.SelectedNode.Expand();
            }
        }

        /// <summary>
        /// Rebuilds the employee list from the selected node's children in three typed passes:
        /// types 13 and 10, then 5 and 14, then 7 and 15. Unlike the workstation list, it also
        /// clears the caption while the selected node's label is being edited.
        /// </summary>
        private void RefreshEmployeeListView() {
            listView_EmployeeGroups.Items.Clear();
            if (!iPaddressHasBeenIndicated) {
                return;
            }

            TreeNodeEx selected = treeView.SelectedNode as TreeNodeEx;
            if (selected == null || selected.IsEditing) {
                listView_EmployeeGroups.Text = "";
                listView_EmployeeGroups.Refresh();
                return;
            }

            // With treeNodeEx4 selected and menuItem19 checked, the list shows a flat list of
            // employees from the whole subtree.
            if (selected == treeNodeEx4 && menuItem19.Checked) {
                AddAllEmployees(treeNodeEx4);
                listView_EmployeeGroups.Text = TranslateText(儻.凓.曓(""));
                listView_EmployeeGroups.Refresh();
                return;
            }

            for (int i = 0; i < selected.Nodes.Count; i++) {
                TreeNodeEx node = selected.Nodes[i] as TreeNodeEx;
                // Types 13 and 10 are listed by node text only, with imageIndex_46 and no
                // description.
                if (node != null && (node.Type == 13 || node.Type == 10)) {
                    int index = listView_EmployeeGroups.Items.Add(new string[] { node.Text });
                    if (index >= 0) {
                        listView_EmployeeGroups.Items[index].ImageIndex = imageIndex_46;
                        listView_EmployeeGroups.Items[index].Value = node.Value;
                        listView_EmployeeGroups.Items[index].Type = node.Type;
                    }
                }
            }

            //用户组。
            for (int i = 0; i < selected.Nodes.Count; i++) {
                TreeNodeEx node = selected.Nodes[i] as TreeNodeEx;
                if (node != null && (node.Type == 5 || node.Type == 14)) {
                    int index = 0;
                    // For type 5 the name and description come from the EmployeeGroup, and a node
                    // without one is skipped. Type 14 rows show only the node text.
                    if (node.Type == 5) {
                        EmployeeGroup group = node.Value as EmployeeGroup;
                        if (group == null) {
                            continue;
                        }
                        index = listView_EmployeeGroups.Items.Add(new string[] { group.Name, group.Description });
                    }
                    else {
                        index = listView_EmployeeGroups.Items.Add(new string[] { node.Text });
                    }
                    if (index >= 0) {
                        listView_EmployeeGroups.Items[index].ImageIndex = imageIndex_44;
                        listView_EmployeeGroups.Items[index].Value = node.Value;
                        listView_EmployeeGroups.Items[index].Type = node.Type;
                    }
                }
            }

            //用户。
            for (int i = 0; i < selected.Nodes.Count; i++) {
                TreeNodeEx node = selected.Nodes[i] as TreeNodeEx;
                // Types 7 and 15 list the node's Employee with imageIndex_45, and a node without
                // one is skipped.
                if (node != null && (node.Type == 7 || node.Type == 15)) {
                    Employee employee = node.Value as Employee;
                    if (employee != null) {
                        int index = listView_EmployeeGroups.Items.Add(new string[] { employee.ToString(), employee.Description });
                        if (index >= 0) {
                            listView_EmployeeGroups.Items[index].ImageIndex = imageIndex_45;
                            listView_EmployeeGroups.Items[index].Value = node.Value;
                            listView_EmployeeGroups.Items[index].Type = node.Type;
                        }
                    }
                }
            }

            // The caption is built the same way as in RefreshWorkstationListView, and if anything
            // throws, the previous caption is kept.
            try {
                if (selected.FullPath != null && TranslateWorkTracerTreeToLdapTree(selected.FullPath) != null && TranslateWorkTracerTreeToLdapTree(selected.FullPath).Length > 0) {
                    listView_EmployeeGroups.Text = TranslateText(儻.凓.曓("")) + 儻.凓.曓("ᙽ\u1680") + TranslateWorkTracerTreeToLdapTree(selected.FullPath) + 儻.凓.曓("ᙿ");
                }
                else {
                    listView_EmployeeGroups.Text = TranslateText(儻.凓.曓("")) + 儻.凓.曓("ᙽ\u1680") + selected.Text + 儻.凓.曓("ᙿ");
                }
            }
            catch {
            }
            listView_EmployeeGroups.Refresh();
        }

        /// <summary>
        /// Pre-order recursive walk like AddAllWorkstations, adding only type 7 nodes. An exception
        /// ends the remaining siblings at the current level only.
        /// </summary>
        private void AddAllEmployees(TreeNodeEx ws_root_node) {
            try {
                foreach (TreeNodeEx node in ws_root_node.Nodes) {
                    if (node.Type == 7) {
                        Employee employee = node.Value as Employee;
                        if (employee == null) {
                            continue;
                        }
                        int index = listView_EmployeeGroups.Items.Add(new string[] { employee.ToString(), employee.Description });
                        listView_EmployeeGroups.Items[index].Type = node.Type;
                        listView_EmployeeGroups.Items[index].Value = node.Value;
                        listView_EmployeeGroups.Items[index].ImageIndex = imageIndex_45;
                    }
                    AddAllEmployees(node);
                }
            }
            catch {
            }
        }

        private void splitter_SplitterMoved(object sender, EventArgs e) {
            // Keeps the show tree menu item's check mark in line with the splitter when it is
            // dragged. A position of 0 means the tree is hidden.
            toolStripMenuItem13.Checked = splitter1.SplitPosition != 0;
        }

        private void menuItem_Exit_Click(object sender, EventArgs e) {
            Close();
        }

        private void menuItem_NetworkConfigure_Click(object sender, EventArgs e) {
            // The configuration node is selected before the network settings are opened.
            treeView.SelectedNode = treeNodeEx10;
            pageConfigure.OpenNetworkConfigure();
        }

        private void menuItem_ShowConfigure_Click(object sender, EventArgs e) {
            treeView.SelectedNode = treeNodeEx10;
        }

        private void menuItem_Back_Click(object sender, EventArgs e) {
            // Back and Forward return null when there is no history entry in that direction, and
            // then the selection is left as it is.
            string path = navigationHistory1.Back();
            if (path != null) {
                treeView.SelectNodeByPath(path);
            }
        }

        private void menuItem_Forward_Click(object sender, EventArgs e) {
            string path = navigationHistory1.Forward();
            if (path != null) {
                treeView.SelectNodeByPath(path);
            }
        }

        private void menuItem_Refresh_Click(object sender, EventArgs e) {
            this.Refresh();
        }

        private void menuItem_ShowTree_Click(object sender, EventArgs e) {
            // Toggles the tree. Hiding saves the current splitter position and sets it to 0, and
            // showing restores the saved position. Example: hide at 250, then show, and the
            // splitter returns to 250.
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
            if (menuItem.Checked) {
                //隐藏树视图，记下原来的位置。
                menuItem.Checked = false;
                // The position is saved before the splitter is collapsed, because after that
                // SplitPosition reads 0.
                戗 = splitter1.SplitPosition;
                splitter1.SplitPosition = 0;
                return;
            }
            menuItem.Checked = true;
            splitter1.SplitPosition = 戗;
        }
    }
}
