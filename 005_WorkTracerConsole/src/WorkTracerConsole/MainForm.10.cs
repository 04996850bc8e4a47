/*
 * Handles the console's menu commands for the tree view and its list views: removing employees and
 * groups from the directory domain or the database, adding workstations, SNMP device groups and
 * report templates, renaming, refreshing, and jumping to a workstation node. Most handlers first
 * check whether treeView has focus and act on the selected tree node, otherwise on the current
 * selection of a list view. Tree nodes and list items carry an integer type code, and EditItem and
 * Delete branch on it to pick the object kind to remove. Add handlers create and save the new
 * object under a default label and then start in-place editing of that label. ReRefreshTree and
 * ReloadListViews rebuild the views after a change.
 */
using System;
using System.Windows.Forms;
using System.DirectoryServices;
using System.Security.Permissions;
using WorkTracer;
using WorkTracer.Data;
using WorkTracer.Windows.Forms;
using CyraTia.DataBase;


namespace WorkTracerConsole
{
	internal partial class MainForm : System.Windows.Forms.Form
	{

		#region edit operations

		/// <summary>
		/// Asks for confirmation and then removes the object named by name: type 15 removes an
		/// Employee from the domain, 14 removes an EmployeeGroup's OU from the domain, 5 deletes an
		/// EmployeeGroup from the database and 7 deletes an Employee from it. Any other code does
		/// nothing. The codes are tested one after another, but a single call can match only one.
		/// </summary>
		private void EditItem(string name, int type, object obj)
		{
			// A null obj skips this branch, and an obj that is not an Employee returns.
			if (type == 15 && obj != null)
			{
				Employee em = obj as Employee;

				if (em == null)
					return;

				if (DlgYesNo.ShowModal(this, 凃.Translate("确定") + "\r\n", 凃.Translate("即将从域中删除用户") + ":" + name + "确认删除？") != DialogResult.Yes)
					return;

				string ADName = em.ADName;

				string message;

				// ConnectToDomain gets the employee's ADName and this form as owner; a null entry
				// means nothing more happens and the connection message is not shown.
				DirectoryEntry domainEntry = WorkTracer.Windows.WMI.LDAPDomain.ConnectToDomain(ADName, this, out message);

				if (domainEntry != null)
				{
					// The user is located by ADDentryName; on failure the message is the one set
					// by RemoveUser, since it overwrote the connection message.
					if (!WorkTracer.Windows.WMI.LDAPDomain.RemoveUser(domainEntry, em.ADDentryName, out message))
						MessagesStream.ShowMessageError(this, message);

					// Errors from Dispose are swallowed so releasing the entry cannot raise an
					// error after the removal has already run.
					try
					{
						domainEntry.Dispose();
					}
					catch
					{
					}

				}

			}

			if (type == 14)
			{
				EmployeeGroup g = obj as EmployeeGroup;
				// All three directory values are read before the confirmation, so they reflect the
				// group as it was when the command started.
				string ADName = g.ADName;
				string ADOUName = g.ADOUName;
				string ADDentryName = g.ADDentryName;

				if (DlgYesNo.ShowModal(this, 凃.Translate("确定") + "\r\n", 凃.Translate("即将从域中删除组织") + ":" + name + "确认删除？") != DialogResult.Yes)
					return;


				string message;

				DirectoryEntry domainEntry = WorkTracer.Windows.WMI.LDAPDomain.ConnectToDomain(ADName, this, out message);

				if (domainEntry != null)
				{
					if (!WorkTracer.Windows.WMI.LDAPDomain.RemoveOU(domainEntry, ADOUName, ADDentryName, out message))
					{
						// On failure the OU and entry names are written to MessagesStream.Message
						// before the error dialog is shown.
						MessagesStream.Message("已经被删除??" + ADOUName + "" + ADDentryName);
						MessagesStream.ShowMessageError(this, message);
					}
					try
					{
						domainEntry.Dispose();
					}
					catch
					{
					}
				}
			}


			if (type == 5)
			{
				EmployeeGroup g = obj as EmployeeGroup;

				if (g == null)
					return;

				if (DlgYesNo.ShowModal(this, 凃.Translate("确定") + "\r\n", 凃.Translate("即将从数据库删除") + ":" + name + "确认删除？") != DialogResult.Yes)
					return;

				g.Delete();

				// Only group deletion rebuilds the tree here; the employee branch below leaves
				// refreshing to the caller.
				ReRefreshTree();

			}

			if (type == 7)
			{
				Employee em = obj as Employee;

				if (em == null)
					return;

				if (DlgYesNo.ShowModal(this, 凃.Translate("确定") + "\r\n", 凃.Translate("即将从数据库删除") + ":" + name + "确认删除？") != DialogResult.Yes)
					return;

				em.Delete();

			}

		}

		#endregion

		#region edit

		/// <summary>
		/// Starts an in-place rename: with the tree focused it edits the selected node unless its
		/// text is empty, otherwise it edits the cell at the current selection of
		/// listView_EmployeeGroups.
		/// </summary>
		private void menuItem_EditGroup_Click(object sender, System.EventArgs e)
		{
			WorkTracer.Windows.Forms.ListView.Item item;

			WorkTracer.Windows.Forms.TreeNodeEx tn0 = (WorkTracer.Windows.Forms.TreeNodeEx)this.treeView.SelectedNode;

			if (this.treeView.Focused)
			{
				if (tn0 == null || tn0.Text == null || tn0.Text.Length == 0)
					return;

				tn0.BeginEdit();

				return;
			}

			// get a list view
			if (this.listView_EmployeeGroups.Focused)
				item = this.listView_EmployeeGroups.Selection.Item;
			else
				item = this.listView_EmployeeGroups.Selection.Item;

			// With no selected list item there is nothing to edit.
			if (item == null)
				return;

			if (this.listView_EmployeeGroups.Focused)
				this.listView_EmployeeGroups.BeginItemEdit(item, this.listView_EmployeeGroups.Selection.ItemIndex, this.listView_EmployeeGroups.Selection.ColumnIndex);
			else
				this.listView_EmployeeGroups.BeginItemEdit(item, this.listView_EmployeeGroups.Selection.ItemIndex, this.listView_EmployeeGroups.Selection.ColumnIndex);


		}


        #endregion

        #region tree


        private void menuItem_ShowHideGroupPanel_Click(object sender, System.EventArgs e)
		{
			if (!this.menuItem_ShowHideGroupPanel.Checked)
			{
				this.menuItem_ShowHideGroupPanel.Checked = true;
			}
			else
			{
                this.menuItem_ShowHideGroupPanel.Checked = false;
			}

			// The check mark is flipped first, then ShowHideGroupMenuPanel is called.
			ShowHideGroupMenuPanel();
		}

		/// <summary>
		/// Adds the Employee held by the selected tree node to a group. Employees with a positive
		/// ID return early, so only those with ID zero or below are added.
		/// </summary>
		private void menuItem_AddNoaddToGroup_Click(object sender, System.EventArgs e)
		{

            WorkTracer.Windows.Forms.TreeNodeEx tn = this.treeView.SelectedNode as WorkTracer.Windows.Forms.TreeNodeEx;

			if (tn == null || tn.Value == null)
				return;

			Employee EmployeeSelected = tn.Value as Employee;


			if (EmployeeSelected == null || EmployeeSelected.ID > 0)
				return;

			// Target group: the current _employeeGroup; if null, one fetched by name with parent
			// 0; if that is also null, a new top-level group with that name, which Save stores
			// along with the employee.
			EmployeeGroup currEmployeeGp = this._employeeGroup;

			if (currEmployeeGp == null)
				currEmployeeGp = EmployeeGroup.FetchByName(凃.Translate("其他组"), 0);

			if (currEmployeeGp == null)
			{
				currEmployeeGp = EmployeeGroup.CreateInstance();
				currEmployeeGp.Name = 凃.Translate("其他组");
				currEmployeeGp.Parent = 0;
			}

			// IsEmpty is cleared before the employee joins the group so the saved record carries
			// the new value.
			EmployeeSelected.IsEmpty = false;

			currEmployeeGp.Employees.Add(EmployeeSelected);

			currEmployeeGp.Save();

			MessagesStream.ShowMessageInfo(null, EmployeeSelected.DisplayName, LanguageExChange.GetSysString("已经添加成功"), true);

			// Raised after Save so listeners see the stored membership.
			WorkTracerDataBaseTools.OnDBUpdated();

		}

		private void menuItem_AddWorkstation_Click(object sender, System.EventArgs e)
		{
			// The tree path runs only when the tree has focus and the splitter sits more than 10
			// pixels in; otherwise the list path below is taken.
			if (this.treeView.Focused && this.splitter1.SplitPosition > 10)
			{
				WorkTracer.Windows.Forms.TreeNodeEx treeNode = (WorkTracer.Windows.Forms.TreeNodeEx)this.treeView.SelectedNode;

				if (treeNode == null)
					return;

				// Selecting a workstation makes the new one its sibling, because the node is
				// swapped for its parent.
				if (treeNode.Type == (int)TreeNodeType.Workstation)
					treeNode = (WorkTracer.Windows.Forms.TreeNodeEx)treeNode.Parent;

				if (treeNode == null)
					return;

				WorkTracer.Windows.Forms.TreeNodeEx newTreeNode = null;

				Workstation em = Workstation.CreateInstance();

				if (this._workstationGroup != null)
					em.WorkstationGroupID = this._workstationGroup.ID;

				em.DisplayName = 凃.Translate("添加");

				// The node is added and bound to the object before Save; the default label becomes
				// the node text and editing starts at once so the user can replace it.
				newTreeNode = treeNode.AddToNodes(em.DisplayName);
				newTreeNode.Type = (int)TreeNodeType.Workstation;
				newTreeNode.Value = em;

				em.Save();

				newTreeNode.ImageIndex = this.imgComputersIndex;
				newTreeNode.SelectedImageIndex = this.imgComputersIndex;

				this.treeView.SelectedNode = newTreeNode;
				newTreeNode.EnsureVisible();

				newTreeNode.BeginEdit();
			}
			else
			{

				// List path: save, rebuild tree and lists, then find the new row by its default
				// label to edit it.
				Workstation em = Workstation.CreateInstance();

				if (this._workstationGroup != null)
					em.WorkstationGroupID = this._workstationGroup.ID;

				em.DisplayName = 凃.Translate("添加");

				em.Save();

				ReRefreshTree();

				this.listView_WorkstationGroups.Focus();

				ReloadListViews();


				// The loop does not stop at a match, so every row whose text equals the default
				// label gets BeginItemEdit in turn.
				for (int i = 0; i < this.listView_WorkstationGroups.Items.Count; i++)
				{
					if (this.listView_WorkstationGroups.Items[i].Text == em.DisplayName)
					{
						this.listView_WorkstationGroups.Selection.ColumnIndex = 0;
						this.listView_WorkstationGroups.Selection.ItemIndex = i;

						this.listView_WorkstationGroups.BeginItemEdit(this.listView_WorkstationGroups.Items[i], i, 0);
					}
				}

				ReRefreshTree();

			}
		}


        /// <summary>
        /// Same flow as adding a workstation, but for an SnmpDeviceGroup: a selected node of type
        /// 17 is replaced by its parent, the new node gets type 18, and the group's Parent is the
        /// ID of _snmpDeviceGroup when one is set.
        /// </summary>
        private void menuItem_AddWorkstationGroup_Click(object sender, System.EventArgs e)
        {
            if (this.treeView.Focused && this.splitter1.SplitPosition > 10)
            {
                WorkTracer.Windows.Forms.TreeNodeEx treeNode = (WorkTracer.Windows.Forms.TreeNodeEx)this.treeView.SelectedNode;

                if (treeNode == null)
                    return;

                if (treeNode.Type == 17)
                    treeNode = (WorkTracer.Windows.Forms.TreeNodeEx)treeNode.Parent;

                if (treeNode == null)
                    return;

                WorkTracer.Windows.Forms.TreeNodeEx newTreeNode = null;

                SnmpDeviceGroup snmpGroup = SnmpDeviceGroup.CreateInstance();


                if (this._snmpDeviceGroup != null)
                    snmpGroup.Parent = this._snmpDeviceGroup.ID;

                snmpGroup.Name = 凃.Translate("添加");

                newTreeNode = treeNode.AddToNodes(snmpGroup.Name);
                newTreeNode.Type = 18;
                newTreeNode.Value = snmpGroup;

                snmpGroup.Save();

                newTreeNode.ImageIndex = this.imgGroupIndex;
                newTreeNode.SelectedImageIndex = this.imgGroupIndex;

                this.treeView.SelectedNode = newTreeNode;
                newTreeNode.EnsureVisible();

                newTreeNode.BeginEdit();
            }
            else
            {

                SnmpDeviceGroup snmpGroup = SnmpDeviceGroup.CreateInstance();


                if (this._snmpDeviceGroup != null)
                    snmpGroup.Parent = this._snmpDeviceGroup.ID;

                snmpGroup.Name = 凃.Translate("添加");

                snmpGroup.Save();

                ReRefreshTree();

                this.listView_WorkstationGroups.Focus();

                ReloadListViews();

                for (int i = 0; i < this.listView_WorkstationGroups.Items.Count; i++)
                {
                    if (this.listView_WorkstationGroups.Items[i].Text == snmpGroup.Name)
                    {
                        this.listView_WorkstationGroups.Selection.ColumnIndex = 0;
                        this.listView_WorkstationGroups.Selection.ItemIndex = i;

                        this.listView_WorkstationGroups.BeginItemEdit(this.listView_WorkstationGroups.Items[i], i, 0);
                    }
                }

                ReRefreshTree();

            }
        }



		/// <summary>
		/// With the tree focused, all selected nodes go to OnNodesDelete and its out flag is not
		/// used. Otherwise the list row at Selection.ItemIndex is passed to Delete and the tree is
		/// rebuilt.
		/// </summary>
		private void menuItem_Delete_Click(object sender, System.EventArgs e)
		{
			string name = null;

			int type = 0;
			object obj = null;

            WorkTracer.Windows.Forms.TreeNodeEx tn = (WorkTracer.Windows.Forms.TreeNodeEx)this.treeView.SelectedNode;
			bool b;
			if (this.treeView.Focused)
			{
				if (tn == null || tn.Text == null || tn.Text.Length == 0)
					return;

				this.treeView.OnNodesDelete(this.treeView.SelectedNodes, out b);

				return;
			}

			WorkTracer.Windows.Forms.ListView.Item item = null;

			// get a list view
			if (this.listView_WorkstationGroups.Selection.Item == null)
				return;

			item = this.listView_WorkstationGroups.Items[this.listView_WorkstationGroups.Selection.ItemIndex];

			name = item.Text;
			type = item.Type;
			obj = item.Value;

			Delete(name, type, obj);

			ReRefreshTree();

		}

		/// <summary>
		/// After confirmation deletes type 4 as an SnmpDeviceGroup or type 17 as an SnmpDevice from
		/// the database; other codes, or an obj of the wrong class, do nothing.
		/// </summary>
		private void Delete(string name, int type, object obj)
		{
			if (type == 4)
			{
				SnmpDeviceGroup g = obj as SnmpDeviceGroup;

				if (g == null)
					return;

				if (DlgYesNo.ShowModal(this, 凃.Translate("确定") + "\r\n", 凃.Translate("即将从数据库删除") + ":" + name + "确认删除？") != DialogResult.Yes)
					return;

				g.Delete();
			}

			if (type == 17)
			{
				SnmpDevice g = obj as SnmpDevice;

				if (g == null)
					return;

				if (DlgYesNo.ShowModal(this, 凃.Translate("确定") + "\r\n", 凃.Translate("即将从数据库删除") + ":" + name + "确认删除？") != DialogResult.Yes)
					return;

				g.Delete();
			}

		}


		/// <summary>
		/// Tree focus edits the selected node unless its text is empty; otherwise the selected cell
		/// of listView_WorkstationGroups is edited.
		/// </summary>
		private void menuItem_Rename_Click(object sender, System.EventArgs e)
		{
            WorkTracer.Windows.Forms.TreeNodeEx tn = (WorkTracer.Windows.Forms.TreeNodeEx)this.treeView.SelectedNode;
			if (this.treeView.Focused)
			{
				if (tn == null || tn.Text == null || tn.Text.Length == 0)
					return;

				tn.BeginEdit();
				return;
			}

			if (this.listView_WorkstationGroups.Selection.Item == null)
				return;

			this.listView_WorkstationGroups.BeginItemEdit(this.listView_WorkstationGroups.Selection.Item, this.listView_WorkstationGroups.Selection.ItemIndex, this.listView_WorkstationGroups.Selection.ColumnIndex);

		}

		private void menuItem_MF_Refresh_Click(object sender, System.EventArgs e)
		{
			ReRefreshTree();
		}

		private void menuItem_GP_Refresh_Click(object sender, System.EventArgs e)
		{
			ReloadListViews();
		}

		/// <summary>
		/// The clicked menu item's text selects the first direct child of treeNodeExWorkstations
		/// with the same text; deeper nodes are not searched and no match leaves the selection as
		/// it was.
		/// </summary>
		private void menuItem_JumpToStation_Click(object sender, System.EventArgs e)
		{
			WorkTracer.Windows.Forms.MenuItem menuItem = sender
				as WorkTracer.Windows.Forms.MenuItem;

			if (menuItem == null || menuItem.Text == null)
				return;

			System.Windows.Forms.TreeNode node;

			for (int i = 0; i < this.treeNodeExWorkstations.Nodes.Count; i++)
			{
				node = this.treeNodeExWorkstations.Nodes[i];

				if (node.Text == menuItem.Text)
				{
					this.treeView.SelectedNode = node;
					break;
				}
			}

		}

		#endregion

		#region Report template

		/// <summary>
		/// Picks the first free name of the form type_name_i.dll for i from 1 to 256: if X_1.dll
		/// and X_2.dll exist, tmpName becomes X_3.dll. When all 256 exist, i ends at 257 and
		/// nothing is added.
		/// </summary>
		private void AddReportTemplate(string type_name, string type)
		{
			string tmpName = type_name + "";

			int i;

			for (i = 1; i <= 256; i++)
			{
                tmpName = type_name + "_" + i.ToString() + ".dll";

                if (WorkTracer.Reporting.ReportTemplate.IsReportTemplateExist(tmpName) == false)
					break;
			}

			if (i > 256)
				return;


			// The template is stored before any view is touched, so both paths below can find it
			// by tmpName.
			WorkTracer.Reporting.ReportTemplate.AddReportTemplate(tmpName, type);

			if (this.treeView.Focused && this.splitter1.SplitPosition > 10)
			{
                // New report nodes go under treeNodeEx8 with type 23; the icon starts as
                // imgSecPolicyIndex and is replaced when type matches one of the four ReportType
                // values.
                TreeNodeEx tn_node = this.treeNodeEx8;

				if (tn_node == null)
					return;

                TreeNodeEx treeNode = null;

				treeNode = tn_node.AddToNodes(tmpName);
                treeNode.Type = 23;
				treeNode.ImageIndex = this.imgSecPolicyIndex;
				treeNode.SelectedImageIndex = this.imgSecPolicyIndex;

				if (type == WorkTracer.Reporting.ReportTemplate.ReportType.Tables)
				{
					treeNode.ImageIndex = this.imgUserGroupPolicyIndex;
					treeNode.SelectedImageIndex = this.imgUserGroupPolicyIndex;
				}

				if (type == WorkTracer.Reporting.ReportTemplate.ReportType.Columns)
				{
					treeNode.ImageIndex = this.imgUserRightsPolicyIndex;
					treeNode.SelectedImageIndex = this.imgUserRightsPolicyIndex;
				}

				if (type == WorkTracer.Reporting.ReportTemplate.ReportType.Rows)
				{
					treeNode.ImageIndex = this.imgSrvRightsPolicyIndex;
					treeNode.SelectedImageIndex = this.imgSrvRightsPolicyIndex;
				}

                if (type == WorkTracer.Reporting.ReportTemplate.ReportType.Total)
                {
                    treeNode.ImageIndex = this.imgDevRightsPolicyIndex;
                    treeNode.SelectedImageIndex = this.imgDevRightsPolicyIndex;
                }

				this.treeView.SelectedNode = treeNode;
				treeNode.EnsureVisible();

				treeNode.BeginEdit();
			}
			else
			{
				// List path: after the tree rebuild, the row with the new name is located and put
				// into edit mode; the tree is rebuilt again afterwards.
				this.listView_WorkstationGroups.Focus();

				ReRefreshTree();

				for (int j = 0; j < this.listView_WorkstationGroups.Items.Count; j++)
				{
					if (this.listView_WorkstationGroups.Items[j].Text == tmpName)
					{
						this.listView_WorkstationGroups.Selection.ColumnIndex = 0;
						this.listView_WorkstationGroups.Selection.ItemIndex = j;

						this.listView_WorkstationGroups.BeginItemEdit(this.listView_WorkstationGroups.Items[j], j, 0);
					}
				}

				ReRefreshTree();

			}

		}


		/// <summary>
		/// Each of the four add handlers pairs a label from LanguageExChange with one ReportType
		/// value.
		/// </summary>
		private void menuItem_AddGroupPolicy_Click(object sender, System.EventArgs e)
		{
			AddReportTemplate(LanguageExChange.GetSysString("SP_GroupPolicy"), WorkTracer.Reporting.ReportTemplate.ReportType.Tables);
		}


		private void menuItem_AddUserRightsPolicy_Click(object sender, System.EventArgs e)
		{
			AddReportTemplate(LanguageExChange.GetSysString("SP_UserRights"), WorkTracer.Reporting.ReportTemplate.ReportType.Columns);
		}

		private void menuItem_AddSrvRightsPolicy_Click(object sender, System.EventArgs e)
		{
			AddReportTemplate(LanguageExChange.GetSysString("SP_ServerRights"), WorkTracer.Reporting.ReportTemplate.ReportType.Rows);
		}

        private void menuItem_AddDevRightsPolicy_Click(object sender, System.EventArgs e)
        {
            AddReportTemplate(LanguageExChange.GetSysString(@"SP_DevRights"), WorkTracer.Reporting.ReportTemplate.ReportType.Total);
        }

		#endregion

		#region select, delete, properties

		/// <summary>
		/// With the tree focused, the selected nodes go to OnNodesDelete. Otherwise, after
		/// confirmation, it deletes the report templates named by the selected list rows and then
		/// clears the selection.
		/// </summary>
		private void menuItem_SelectAll_Click(object sender, System.EventArgs e)
		{
			bool b;

			if (this.treeView.Focused)
			{
				this.treeView.OnNodesDelete(this.treeView.SelectedNodes, out b);
			}
			else
			{
				if (this.listView_WorkstationGroups.Selection.ItemsCount == 0)
					return;

				DialogResult dl = DlgYesNo.ShowModal(this, 凃.Translate("确定") + "\r\n", 凃.Translate("确认吗？"));

				if (dl != DialogResult.Yes)
					return;

	            // Rows are read from ItemIndex + i, a contiguous block walked from its end: with
	            // ItemIndex 3 and ItemsCount 2, rows 4 then 3 are deleted.
	            for (int i = this.listView_WorkstationGroups.Selection.ItemsCount - 1; i >= 0; i--)
	            {
	                string reportTemplateName = this.listView_WorkstationGroups.Items[this.listView_WorkstationGroups.Selection.ItemIndex + i].Text;

	                WorkTracer.Reporting.ReportTemplate.DeleteReportTemplate(reportTemplateName);
	            }

	            // Resetting the selection keeps it from pointing at rows that no longer exist
	            // before the tree is rebuilt.
	            this.listView_WorkstationGroups.Selection.ItemIndex = -1;
	            this.listView_WorkstationGroups.Selection.ItemsCount = 0;
			}

			ReRefreshTree();
		}

		/// <summary>
		/// Tree focus edits the selected node unless its text is empty; in the list, editing starts
		/// only when exactly one item is selected.
		/// </summary>
		private void menuItem_Properties2_Click(object sender, System.EventArgs e)
		{
            WorkTracer.Windows.Forms.TreeNodeEx tn = (WorkTracer.Windows.Forms.TreeNodeEx)this.treeView.SelectedNode;

			if (this.treeView.Focused)
			{
				if (tn == null || tn.Text == null || tn.Text.Length == 0)
					return;

				tn.BeginEdit();
				return;
			}

			if (this.listView_WorkstationGroups.Selection.ItemsCount != 1)
				return;

			this.listView_WorkstationGroups.BeginItemEdit(this.listView_WorkstationGroups.Selection.ItemIndex, this.listView_WorkstationGroups.Selection.ColumnIndex);

		}

		#endregion

	}

}
