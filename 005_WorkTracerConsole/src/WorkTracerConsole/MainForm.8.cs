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

        private void listView_WorkstationGroups_ItemLabelEdit(string old_item_Text, WorkTracer.Windows.Forms.ListView.Item item, int ItemIndex, int ColumnIndex) {
            if (ItemIndex < 0) {
                return;
            }
            if (listView_WorkstationGroups.Items[ItemIndex] == null) {
                return;
            }

            TreeNodeType nodeType = (TreeNodeType)listView_WorkstationGroups.Items[ItemIndex].Type;
            int imageIndex = listView_WorkstationGroups.Items[ItemIndex].ImageIndex;
            string oldText = listView_WorkstationGroups.Items[ItemIndex].Text;
            if (ColumnIndex == 0) {
                oldText = old_item_Text;
            }
            if (oldText == null || oldText.Length == 0) {
                return;
            }

            if (nodeType == TreeNodeType.Report) {
                if (ColumnIndex != 0) {
                    return;
                }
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

            try {
                if (imageIndex == 戇) {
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

        private void listView_WorkstationGroups_MouseDoubleClick(WorkTracer.Windows.Forms.ListView.Item item, int ItemIndex, int ColumnIndex, Rectangle bounds) {
            if (ItemIndex < 0) {
                return;
            }
            if (listView_WorkstationGroups.Items[ItemIndex] == null) {
                return;
            }

            慃.SelectNodeByValue(listView_WorkstationGroups.Items[ItemIndex].Value);
            if (慃.SelectedNode != null) {
                慃.SelectedNode.Expand();
            }
        }

        private void RefreshWorkstationListView() {
            listView_WorkstationGroups.Items.Clear();
            if (!戝) {
                return;
            }

            TreeNodeEx selected = 慃.SelectedNode as TreeNodeEx;
            if (selected == null) {
                listView_WorkstationGroups.Text = "";
                listView_WorkstationGroups.Refresh();
                return;
            }

            if (selected == 懖 && 慛.Checked) {
                AddAllWorkstations(懖);
                listView_WorkstationGroups.Text = GetListViewTitle(儻.凓.曓(""));
                listView_WorkstationGroups.Refresh();
                return;
            }

            //插件节点。
            for (int i = 0; i < selected.Nodes.Count; i++) {
                TreeNodeEx node = selected.Nodes[i] as TreeNodeEx;
                if (node != null && node.Type == 20) {
                    TreePlugin plugin = node.Value as TreePlugin;
                    int index = -1;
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
                        listView_WorkstationGroups.Items[index].Value = 慃.Images[node.ImageIndex];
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
                        listView_WorkstationGroups.Items[index].Value = 慃.Images[node.ImageIndex];
                        listView_WorkstationGroups.Items[index].ValueType = (WorkTracer.Windows.Forms.ListView.Item.ValueTypeEnum)17;
                    }
                }
            }

            for (int i = 0; i < selected.Nodes.Count; i++) {
                TreeNodeEx node = selected.Nodes[i] as TreeNodeEx;
                if (node != null && node.Type == 10) {
                    int index = listView_WorkstationGroups.Items.Add(new string[] { node.Text });
                    if (index >= 0) {
                        listView_WorkstationGroups.Items[index].ImageIndex = 戋;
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
                        listView_WorkstationGroups.Items[index].ImageIndex = 戇;
                        listView_WorkstationGroups.Items[index].Type = node.Type;
                        listView_WorkstationGroups.Items[index].Value = node.Value;
                    }
                }
            }

            //工作站。
            for (int i = 0; i < selected.Nodes.Count; i++) {
                TreeNodeEx node = selected.Nodes[i] as TreeNodeEx;
                if (node != null && (node.Type == 6 || node.Type == 12)) {
                    Workstation workstation = node.Value as Workstation;
                    if (workstation != null) {
                        int index = listView_WorkstationGroups.Items.Add(new string[] { workstation.ToString(), workstation.Description });
                        listView_WorkstationGroups.Items[index].Type = node.Type;
                        listView_WorkstationGroups.Items[index].Value = node.Value;
                        if (workstation.WorkstationType == (WorkstationTypeEnum)1) {
                            listView_WorkstationGroups.Items[index].ImageIndex = 戉;
                        }
                        else if (workstation.WorkstationType == (WorkstationTypeEnum)3) {
                            listView_WorkstationGroups.Items[index].ImageIndex = 戊;
                        }
                        else {
                            listView_WorkstationGroups.Items[index].ImageIndex = 戈;
                        }
                    }
                }
            }

            //打印机组。
            for (int i = 0; i < selected.Nodes.Count; i++) {
                TreeNodeEx node = selected.Nodes[i] as TreeNodeEx;
                if (node != null && node.Type == 18) {
                    SnmpDeviceGroup group = node.Value as SnmpDeviceGroup;
                    if (group == null) {
                        continue;
                    }
                    int index = listView_WorkstationGroups.Items.Add(new string[] { group.Name, group.Description });
                    if (index >= 0) {
                        listView_WorkstationGroups.Items[index].ImageIndex = 戇;
                        listView_WorkstationGroups.Items[index].Type = node.Type;
                        listView_WorkstationGroups.Items[index].Value = node.Value;
                    }
                }
            }

            //打印机。
            for (int i = 0; i < selected.Nodes.Count; i++) {
                TreeNodeEx node = selected.Nodes[i] as TreeNodeEx;
                if (node != null && node.Type == 17) {
                    SnmpDevice device = node.Value as SnmpDevice;
                    if (device != null) {
                        int index = listView_WorkstationGroups.Items.Add(new string[] { device.ToString(), device.Description });
                        listView_WorkstationGroups.Items[index].Type = node.Type;
                        listView_WorkstationGroups.Items[index].Value = node.Value;
                        listView_WorkstationGroups.Items[index].ImageIndex = 戈;
                    }
                }
            }

            try {
                if (selected.FullPath != null && GetDisplayPath(selected.FullPath) != null && GetDisplayPath(selected.FullPath).Length > 0) {
                    listView_WorkstationGroups.Text = GetListViewTitle(儻.凓.曓("")) + 儻.凓.曓("ᙽ\u1680") + GetDisplayPath(selected.FullPath) + 儻.凓.曓("ᙿ");
                }
                else {
                    listView_WorkstationGroups.Text = GetListViewTitle(儻.凓.曓("")) + 儻.凓.曓("ᙽ\u1680") + selected.Text + 儻.凓.曓("ᙿ");
                }
            }
            catch {
            }
            listView_WorkstationGroups.Refresh();
        }

        private void AddAllWorkstations(TreeNodeEx ws_root_node) {
            try {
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
                            listView_WorkstationGroups.Items[index].ImageIndex = 戉;
                        }
                        else if (workstation.WorkstationType == (WorkstationTypeEnum)3) {
                            listView_WorkstationGroups.Items[index].ImageIndex = 戊;
                        }
                        else {
                            listView_WorkstationGroups.Items[index].ImageIndex = 戈;
                        }
                    }
                    AddAllWorkstations(node);
                }
            }
            catch {
            }
        }

        private void listView_EmployeeGroups_MouseClick(WorkTracer.Windows.Forms.ListView.Item item, int ItemIndex, int ColumnIndex, Rectangle bounds) {
            if (item == null || ColumnIndex != 0) {
                if (懊 != null) {
                    for (int i = 0; i < 慜.MenuItems.Count; i++) {
                        慜.MenuItems[i].Visible = false;
                    }
                    慝.Visible = true;
                    慞.Visible = true;
                    慜.Show(this, this.PointToClient(Cursor.Position));
                }
                return;
            }

            ClearSelectedObjects();

            switch ((TreeNodeType)item.Type) {
                case TreeNodeType.EmployeeGroup:
                    for (int i = 0; i < 慜.MenuItems.Count; i++) {
                        慜.MenuItems[i].Visible = false;
                    }
                    慝.Visible = true;
                    慞.Visible = true;
                    慟.Visible = true;
                    慠.Visible = true;
                    慡.Visible = true;
                    慢.Visible = true;
                    慤.Visible = true;
                    慣.Visible = true;
                    SelectEmployeeGroup(item.Value as EmployeeGroup);
                    慜.Show(this, this.PointToClient(Cursor.Position));
                    break;

                case TreeNodeType.Employee:
                    for (int i = 0; i < 慜.MenuItems.Count; i++) {
                        慜.MenuItems[i].Visible = false;
                    }
                    慝.Visible = true;
                    慞.Visible = true;
                    慟.Visible = true;
                    慠.Visible = true;
                    慡.Visible = true;
                    慢.Visible = true;
                    慤.Visible = true;
                    慣.Visible = true;
                    SelectEmployee(item.Value as Employee);
                    慜.Show(this, this.PointToClient(Cursor.Position));
                    break;

                case TreeNodeType.UsersDomainOU:
                    for (int i = 0; i < 慜.MenuItems.Count; i++) {
                        慜.MenuItems[i].Visible = false;
                    }
                    慞.Visible = true;
                    慟.Visible = true;
                    慠.Visible = true;
                    慡.Visible = true;
                    if (慃.SelectedNode != null) {
                        for (int i = 0; i < 慃.SelectedNode.Nodes.Count; i++) {
                            if (慃.SelectedNode.Nodes[i].Text == item.Text) {
                                SelectDomainNode(慃.SelectedNode.Nodes[i] as TreeNodeEx);
                                慜.Show(this, this.PointToClient(Cursor.Position));
                                break;
                            }
                        }
                    }
                    break;

                case TreeNodeType.UsersDomainUser:
                    for (int i = 0; i < 慜.MenuItems.Count; i++) {
                        慜.MenuItems[i].Visible = false;
                    }
                    慠.Visible = true;
                    慡.Visible = true;
                    慢.Visible = true;
                    慤.Visible = true;
                    慐.Visible = true;
                    慑.Visible = true;
                    if (慃.SelectedNode != null) {
                        for (int i = 0; i < 慃.SelectedNode.Nodes.Count; i++) {
                            if (慃.SelectedNode.Nodes[i].Text == item.Text) {
                                SelectDomainNode(慃.SelectedNode.Nodes[i] as TreeNodeEx);
                                慜.Show(this, this.PointToClient(Cursor.Position));
                                break;
                            }
                        }
                    }
                    break;
            }
        }

        private void listView_BeforeItemLabelEdit(WorkTracer.Windows.Forms.ListView.Item item, int ItemIndex, int ColumnIndex, Rectangle bounds, out bool cancel) {
            cancel = false;
        }

        private void listView_EmployeeGroups_ItemLabelEdit(string old_item_Text, WorkTracer.Windows.Forms.ListView.Item item, int ItemIndex, int ColumnIndex) {
            if (ItemIndex < 0) {
                return;
            }
            if (listView_EmployeeGroups.Items[ItemIndex] == null || listView_EmployeeGroups.Items[ItemIndex].Value == null) {
                return;
            }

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
                if (imageIndex == 戌) {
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

        private void listView_EmployeeGroups_MouseDoubleClick(WorkTracer.Windows.Forms.ListView.Item item, int ItemIndex, int ColumnIndex, Rectangle bounds) {
            if (ItemIndex < 0) {
                return;
            }
            if (listView_EmployeeGroups.Items[ItemIndex] == null) {
                return;
            }

            慃.SelectNodeByValue(listView_EmployeeGroups.Items[ItemIndex].Value);
            if (慃.SelectedNode != null) {
                慃.SelectedNode.Expand();
            }
        }

        private void RefreshEmployeeListView() {
            listView_EmployeeGroups.Items.Clear();
            if (!戝) {
                return;
            }

            TreeNodeEx selected = 慃.SelectedNode as TreeNodeEx;
            if (selected == null || selected.IsEditing) {
                listView_EmployeeGroups.Text = "";
                listView_EmployeeGroups.Refresh();
                return;
            }

            if (selected == 懘 && 慥.Checked) {
                AddAllEmployees(懘);
                listView_EmployeeGroups.Text = GetListViewTitle(儻.凓.曓(""));
                listView_EmployeeGroups.Refresh();
                return;
            }

            for (int i = 0; i < selected.Nodes.Count; i++) {
                TreeNodeEx node = selected.Nodes[i] as TreeNodeEx;
                if (node != null && (node.Type == 13 || node.Type == 10)) {
                    int index = listView_EmployeeGroups.Items.Add(new string[] { node.Text });
                    if (index >= 0) {
                        listView_EmployeeGroups.Items[index].ImageIndex = 戎;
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
                        listView_EmployeeGroups.Items[index].ImageIndex = 戌;
                        listView_EmployeeGroups.Items[index].Value = node.Value;
                        listView_EmployeeGroups.Items[index].Type = node.Type;
                    }
                }
            }

            //用户。
            for (int i = 0; i < selected.Nodes.Count; i++) {
                TreeNodeEx node = selected.Nodes[i] as TreeNodeEx;
                if (node != null && (node.Type == 7 || node.Type == 15)) {
                    Employee employee = node.Value as Employee;
                    if (employee != null) {
                        int index = listView_EmployeeGroups.Items.Add(new string[] { employee.ToString(), employee.Description });
                        if (index >= 0) {
                            listView_EmployeeGroups.Items[index].ImageIndex = 戍;
                            listView_EmployeeGroups.Items[index].Value = node.Value;
                            listView_EmployeeGroups.Items[index].Type = node.Type;
                        }
                    }
                }
            }

            try {
                if (selected.FullPath != null && GetDisplayPath(selected.FullPath) != null && GetDisplayPath(selected.FullPath).Length > 0) {
                    listView_EmployeeGroups.Text = GetListViewTitle(儻.凓.曓("")) + 儻.凓.曓("ᙽ\u1680") + GetDisplayPath(selected.FullPath) + 儻.凓.曓("ᙿ");
                }
                else {
                    listView_EmployeeGroups.Text = GetListViewTitle(儻.凓.曓("")) + 儻.凓.曓("ᙽ\u1680") + selected.Text + 儻.凓.曓("ᙿ");
                }
            }
            catch {
            }
            listView_EmployeeGroups.Refresh();
        }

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
                        listView_EmployeeGroups.Items[index].ImageIndex = 戍;
                    }
                    AddAllEmployees(node);
                }
            }
            catch {
            }
        }

        private void splitter_SplitterMoved(object sender, EventArgs e) {
            憤.Checked = 慫.SplitPosition != 0;
        }

        private void menuItem_Exit_Click(object sender, EventArgs e) {
            Close();
        }

        private void menuItem_NetworkConfigure_Click(object sender, EventArgs e) {
            慃.SelectedNode = 懞;
            pageConfigure.OpenNetworkConfigure();
        }

        private void menuItem_ShowConfigure_Click(object sender, EventArgs e) {
            慃.SelectedNode = 懞;
        }

        private void menuItem_Back_Click(object sender, EventArgs e) {
            string path = 懔.Back();
            if (path != null) {
                慃.SelectNodeByPath(path);
            }
        }

        private void menuItem_Forward_Click(object sender, EventArgs e) {
            string path = 懔.Forward();
            if (path != null) {
                慃.SelectNodeByPath(path);
            }
        }

        private void menuItem_Refresh_Click(object sender, EventArgs e) {
            this.Refresh();
        }

        private void menuItem_ShowTree_Click(object sender, EventArgs e) {
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
            if (menuItem.Checked) {
                //隐藏树视图，记下原来的位置。
                menuItem.Checked = false;
                戗 = 慫.SplitPosition;
                慫.SplitPosition = 0;
                return;
            }
            menuItem.Checked = true;
            慫.SplitPosition = 戗;
        }
    }
}
