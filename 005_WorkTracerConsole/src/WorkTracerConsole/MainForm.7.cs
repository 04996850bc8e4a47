/*
 * Keeps the main form's navigation tree and list view in step with the data. The SNMP device,
 * employee, report template and find template branches are rebuilt in place: existing child nodes
 * are reused by position, new ones are created only when more are needed, and leftover nodes are
 * removed from the end. The device and employee fills also copy every item they meet into the
 * shared collections on WorkTracerDataBaseTools, under a lock. Right-clicking the workstation list
 * fills the selection lists and then shows one of several context menus, choosing its items from
 * the clicked item's type and the size of the selection.
 */
namespace WorkTracerConsole
{
    internal partial class MainForm : System.Windows.Forms.Form
    { 
		/// <summary>
		/// Mirrors an SNMP device group into a tree node by recursion: child groups first, each
		/// followed at once by its own subtree, then the group's devices. A running index counts
		/// the nodes used. For example, with 5 existing child nodes, 2 groups and 1 device, nodes 0
		/// to 2 are reused and nodes 4 and 3 are removed at the end. A null node does nothing, and
		/// a null group empties the node.
		/// </summary>
		private void FillSnmpDeviceTree(WorkTracer.Windows.Forms.TreeNodeEx ws_root_node, CyraTia.DataBase.SnmpDeviceGroup ws_root_group)
		{
			if (ws_root_node == null)
			{
				return;
			}
			if (ws_root_group == null)
			{
				ws_root_node.Nodes.Clear();
				return;
			}

			// Position of the next child node to fill. Null entries in either list are skipped
			// without using up a position, so they leave no node behind.
			int index = 0;

			for (int i = 0, loopTo = ws_root_group.ChildSnmpDeviceGroups.Count - 1; i <= loopTo; i++)
			{
				CyraTia.DataBase.SnmpDeviceGroup child_ws_group = ws_root_group.ChildSnmpDeviceGroups[i];
				if (child_ws_group != null)
				{
					string child_ws_group_name = child_ws_group.Name;
					WorkTracer.Windows.Forms.TreeNodeEx node = null;
					// An existing node at this position is reused and retitled rather than
					// replaced, which keeps the tree from being rebuilt from nothing on every
					// refresh.
					if (index < ws_root_node.Nodes.Count)
					{
						node = (WorkTracer.Windows.Forms.TreeNodeEx)ws_root_node.Nodes[index];
						node.Text = child_ws_group_name;
					}
					else
					{
						node = new WorkTracer.Windows.Forms.TreeNodeEx(child_ws_group_name, (int)TreeNodeType.SnmpDeviceGroup);
						ws_root_node.Nodes.Add(node);
					}
					// Value, Type and images are set on reused nodes too, because the node at this
					// position may have held a different kind of entry before.
					node.Value = child_ws_group;
					node.Type = (int)TreeNodeType.SnmpDeviceGroup;
					node.ImageIndex = this.imageIndex_Transfer;
					node.SelectedImageIndex = this.imageIndex_Transfer;
					index += 1;
					// The recursive call reconciles this group's own children, so unlike the
					// device branch below, a reused group node is not cleared here.
					this.FillSnmpDeviceTree(node, child_ws_group);
				}
			}

			for (int j = 0, loopTo1 = ws_root_group.SnmpDevices.Count - 1; j <= loopTo1; j++)
			{
				CyraTia.DataBase.SnmpDevice ws = ws_root_group.SnmpDevices[j];
				if (ws != null)
				{
					// Each device is appended to the shared device collection under a lock on that
					// collection. This method only appends and never clears it.
					lock (WorkTracer.Data.WorkTracerDataBaseTools.SnmpDevices)
					{
						WorkTracer.Data.WorkTracerDataBaseTools.SnmpDevices.Add(ws);
					}

					string ws_name = ws.ToString();
					WorkTracer.Windows.Forms.TreeNodeEx node = null;
					if (index < ws_root_node.Nodes.Count)
					{
						node = (WorkTracer.Windows.Forms.TreeNodeEx)ws_root_node.Nodes[index];
						node.Text = ws_name;
						// Device nodes have no children, so any subtree left over from this node's
						// earlier use, such as a former group, is dropped.
						node.Nodes.Clear();
					}
					else
					{
						node = new WorkTracer.Windows.Forms.TreeNodeEx(ws_name, (int)TreeNodeType.SnmpDevice);
						ws_root_node.Nodes.Add(node);
					}
					node.Type = (int)TreeNodeType.SnmpDevice;
					node.Value = ws;
					node.ImageIndex = this.imageIndex_NetCard;
					node.SelectedImageIndex = this.imageIndex_NetCard;
					index += 1;
				}
			}

			// The loop runs backward from the last node down to the first unused position, so each
			// removal leaves the indices still to be visited unchanged.
			for (int i = ws_root_node.Nodes.Count - 1; i >= index; i -= 1)
			{
				ws_root_node.Nodes[i].Remove();
			}
		}
		
		/// <summary>
		/// Does nothing until iPaddressHasBeenIndicated is set. The shared employee collection is
		/// emptied before the fill, because FillEmployeeTree only appends to it. The tree is then
		/// rebuilt under treeNodeEx4 from the group returned by CreateInstance(0).
		/// </summary>
		private void ReloadEmployees()
		{
			if (!this.iPaddressHasBeenIndicated)
			{
				return;
			}
			
			lock (WorkTracer.Data.WorkTracerDataBaseTools.Employees)
			{
				WorkTracer.Data.WorkTracerDataBaseTools.Employees.Clear();
			}
			
			CyraTia.DataBase.EmployeeGroup emp_group = (CyraTia.DataBase.EmployeeGroup)CyraTia.DataBase.EmployeeGroup.CreateInstance(0);
			this.FillEmployeeTree(this.treeNodeEx4, emp_group);
		}

		/// <summary>
		/// Follows the same steps as FillSnmpDeviceTree, for employee groups and employees. Groups
		/// recurse into their own subtrees, each employee is appended to the shared employee
		/// collection under its lock, leftover nodes are removed from the end, and a null group
		/// empties the node.
		/// </summary>
		private void FillEmployeeTree(WorkTracer.Windows.Forms.TreeNodeEx emp_root_node, CyraTia.DataBase.EmployeeGroup emp_root_group)
		{
			if (emp_root_node == null)
			{
				return;
			}
			if (emp_root_group == null)
			{
				emp_root_node.Nodes.Clear();
				return;
			}

			int index = 0;

			for (int i = 0, loopTo = emp_root_group.ChildEmployeeGroups.Count - 1; i <= loopTo; i++)
			{
				CyraTia.DataBase.EmployeeGroup child_emp_group = emp_root_group.ChildEmployeeGroups[i];
				if (child_emp_group != null)
				{
					string child_emp_group_name = child_emp_group.Name;
					WorkTracer.Windows.Forms.TreeNodeEx node = null;
					if (index < emp_root_node.Nodes.Count)
					{
						node = (WorkTracer.Windows.Forms.TreeNodeEx)emp_root_node.Nodes[index];
						node.Text = child_emp_group_name;
					}
					else
					{
						node = new WorkTracer.Windows.Forms.TreeNodeEx(child_emp_group_name, (int)TreeNodeType.EmployeeGroup);
						emp_root_node.Nodes.Add(node);
					}
					node.Value = child_emp_group;
					node.Type = (int)TreeNodeType.EmployeeGroup;
					node.ImageIndex = this.imageIndex_Transfer;
					node.SelectedImageIndex = this.imageIndex_Transfer;
					index += 1;
					this.FillEmployeeTree(node, child_emp_group);
				}
			}

			for (int j = 0, loopTo1 = emp_root_group.Employees.Count - 1; j <= loopTo1; j++)
			{
				// Entries in the employee list are cast to Employee before the null check, so the
				// check only skips entries that are null.
				CyraTia.DataBase.Employee emp = (CyraTia.DataBase.Employee)emp_root_group.Employees[j];
				if (emp != null)
				{
					lock (WorkTracer.Data.WorkTracerDataBaseTools.Employees)
					{
						WorkTracer.Data.WorkTracerDataBaseTools.Employees.Add(emp);
					}

					string emp_name = emp.ToString();
					WorkTracer.Windows.Forms.TreeNodeEx node = null;
					if (index < emp_root_node.Nodes.Count)
					{
						node = (WorkTracer.Windows.Forms.TreeNodeEx)emp_root_node.Nodes[index];
						node.Text = emp_name;
						// A reused node may have been a group with children, and employee nodes
						// carry none, so its old subtree is cleared.
						node.Nodes.Clear();
					}
					else
					{
						node = new WorkTracer.Windows.Forms.TreeNodeEx(emp_name, (int)TreeNodeType.Employee);
						emp_root_node.Nodes.Add(node);
					}
					node.Type = (int)TreeNodeType.Employee;
					node.Value = emp;
					node.ImageIndex = this.imageIndex_Dirs;
					node.SelectedImageIndex = this.imageIndex_Dirs;
					index += 1;
				}
			}

			for (int i = emp_root_node.Nodes.Count - 1; i >= index; i -= 1)
			{
				emp_root_node.Nodes[i].Remove();
			}
		}
		
		/// <summary>
		/// Lists the report template names as child nodes of treeNodeEx8, reconciled by position
		/// like the tree fills. A null result from GetReportTemplates empties the branch, and a
		/// missing treeNodeEx8 makes the method do nothing.
		/// </summary>
		private void RefreshReportTemplates()
		{
			if (this.treeNodeEx8 == null)
			{
				return;
			}

			string[] templates = WorkTracer.Reporting.ReportTemplate.GetReportTemplates();
			if (templates == null)
			{
				this.treeNodeEx8.Nodes.Clear();
				return;
			}

			int index = 0;

			for (int i = 0; i <= templates.Length - 1; i++)
			{
				string template_name = templates[i];
				WorkTracer.Windows.Forms.TreeNodeEx node = null;
				if (index < this.treeNodeEx8.Nodes.Count)
				{
					node = (WorkTracer.Windows.Forms.TreeNodeEx)this.treeNodeEx8.Nodes[index];
					node.Text = template_name;
				}
				else
				{
					node = new WorkTracer.Windows.Forms.TreeNodeEx(template_name, (int)TreeNodeType.Report);
					this.treeNodeEx8.Nodes.Add(node);
				}
				// Every template starts with the imageIndex_Phone image. The type checks below may
				// then replace it.
				node.Type = (int)TreeNodeType.Report;
				node.ImageIndex = this.imageIndex_Phone;
				node.SelectedImageIndex = this.imageIndex_Phone;
				// The type lookup is made once per template name. A null type keeps the default
				// image.
				string template_type = WorkTracer.Reporting.ReportTemplate.GetReportTemplateType(template_name);
				if (template_type != null)
				{
					// The four comparisons are independent ifs, not else-ifs. If more than one
					// matched, the image set by the last match would win.
					if (template_type == 儻.凓.曓(""))
					{
						node.ImageIndex = this.imageIndex_Xpms;
						node.SelectedImageIndex = this.imageIndex_Xpms;
					}

					if (template_type == 儻.凓.曓(""))
					{
						node.ImageIndex = this.imageIndex_Upload;
						node.SelectedImageIndex = this.imageIndex_Upload;
					}

					if (template_type == 儻.凓.曓(""))
					{
						node.ImageIndex = this.imageIndex_37;
						node.SelectedImageIndex = this.imageIndex_37;
					}

					if (template_type == 儻.凓.曓(""))
					{
						node.ImageIndex = this.imageIndex_38;
						node.SelectedImageIndex = this.imageIndex_38;
					}
				}

				index += 1;
			}

			for (int i = this.treeNodeEx8.Nodes.Count - 1; i >= index; i -= 1)
			{
				this.treeNodeEx8.Nodes[i].Remove();
			}
		}
		
		/// <summary>
		/// Rebuilds the find template branch under treeNodeEx9, and the menuItem40 submenu with it,
		/// from the same GetFindTemplates list. Each template gets one node and one menu entry, and
		/// each entry is wired to TVReportingShowReport_Click. A null list empties both and leaves
		/// the menu with no entries.
		/// </summary>
		private void RefreshFindTemplates()
		{
			if (this.treeNodeEx9 == null)
			{
				return;
			}

			string[] templates = WorkTracer.Reporting.FindTemplate.GetFindTemplates();
			if (templates == null)
			{
				this.menuItem40.MenuItems.Clear();
				this.menuItem40.Enabled = false;
				this.menuItem40.Enabled = true;
				this.treeNodeEx9.Nodes.Clear();
				return;
			}

			// The submenu is always rebuilt from empty, because menu entries are not reconciled by
			// position the way the tree nodes are.
			this.menuItem40.MenuItems.Clear();
			int index = 0;

			for (int i = 0; i <= templates.Length - 1; i++)
			{
				string template_name = templates[i];
				WorkTracer.Windows.Forms.TreeNodeEx node = null;
				if (index < this.treeNodeEx9.Nodes.Count)
				{
					node = (WorkTracer.Windows.Forms.TreeNodeEx)this.treeNodeEx9.Nodes[index];
					node.Text = template_name;
				}
				else
				{
					node = new WorkTracer.Windows.Forms.TreeNodeEx(template_name, (int)TreeNodeType.Find);
					this.treeNodeEx9.Nodes.Add(node);
				}
				node.Type = (int)TreeNodeType.Find;
				node.ImageIndex = this.imageIndex_Sms;
				node.SelectedImageIndex = this.imageIndex_Sms;
				// The menu entry takes its icon from the tree view's image list at the node's
				// image index, so it shows the same picture as the node.
				this.menuItem40.MenuItems.Add(new WorkTracer.Windows.Forms.MenuItem(template_name, this.treeView.Images[node.ImageIndex], TVReportingShowReport_Click));
				index += 1;
			}

			// Enabled is turned off and straight back on once the submenu is rebuilt, and the
			// theme of contextMenu2 is set again afterwards.
			this.menuItem40.Enabled = false;
			this.menuItem40.Enabled = true;
			this.contextMenu2.Theme = WorkTracer.Windows.Forms.ControlThemes.Regedit;

			for (int i = this.treeNodeEx9.Nodes.Count - 1; i >= index; i -= 1)
			{
				this.treeNodeEx9.Nodes[i].Remove();
			}
		}
		
		/// <summary>
		/// Rebuilds only the menuItem40 submenu from GetFindTemplates, with the imageIndex_Sms
		/// image and the TVReportingShowReport_Click handler for each entry, and leaves the tree
		/// nodes as they are. The exception is a null template list, where treeNodeEx9 is also
		/// emptied.
		/// </summary>
		private void RefreshFindTemplateMenu()
		{
			string[] templates = WorkTracer.Reporting.FindTemplate.GetFindTemplates();
			if (templates == null)
			{
				this.menuItem40.MenuItems.Clear();
				this.menuItem40.Enabled = false;
				this.menuItem40.Enabled = true;
				this.treeNodeEx9.Nodes.Clear();
				return;
			}

			this.menuItem40.MenuItems.Clear();
			int index = 0;

			for (int i = 0; i <= templates.Length - 1; i++)
			{
				string template_name = templates[i];
				this.menuItem40.MenuItems.Add(new WorkTracer.Windows.Forms.MenuItem(template_name, this.treeView.Images[this.imageIndex_Sms], TVReportingShowReport_Click));
				index += 1;
			}
			this.menuItem40.Enabled = false;
			this.menuItem40.Enabled = true;
			this.contextMenu2.Theme = WorkTracer.Windows.Forms.ControlThemes.Regedit;
		}

		/// <summary>
		/// Handles a right-click in the workstation list. A click outside column 0, or on no item,
		/// takes the first branch, where menus depend on RootWorkstationGroup and on the type of
		/// the selected tree node. A click on column 0 of an item first clears the workstation,
		/// employee and SNMP device lists. It then refills them from the selection and shows the
		/// menu that fits the item's type.
		/// </summary>
		private void OnWorkstationListItemRightClick(WorkTracer.Windows.Forms.ListView.Item item, int ItemIndex, int ColumnIndex, System.Drawing.Rectangle bounds)
		{
			if (item == null || ColumnIndex != 0)
			{
				// These three checks are separate ifs. If more than one holds, each of their menus
				// is shown in turn.
				if (this.RootWorkstationGroup != null)
				{
					// contextMenu2 entries are first all hidden, then a chosen few are made
					// visible. Menus shown at the end of this method follow the same
					// hide-then-show pattern, so no entry carries over from an earlier click.
					for (int i = 0; i <= this.contextMenu2.MenuItems.Count - 1; i++)
					{
						this.contextMenu2.MenuItems[i].Visible = false;
					}
					this.menuItem3.Visible = true;
					this.menuItem6.Visible = true;
					this.contextMenu2.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
				}

				if (this.treeView.SelectedNode != null && ((WorkTracer.Windows.Forms.TreeNodeEx)this.treeView.SelectedNode).Type == (int)TreeNodeType.Reports)
				{
					// contextMenuStorage and contextMenuSnmpDevice are handled by disabling all
					// their items and re-enabling a subset, so their entries stay visible but
					// greyed out.
					for (int i = 0; i <= this.contextMenuStorage.MenuItems.Count - 1; i++)
					{
						this.contextMenuStorage.MenuItems[i].Enabled = false;
					}
					this.menuItemMSWord.Enabled = true;
					this.menuItem37.Enabled = true;
					this.contextMenuStorage.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
				}

				if (this.treeView.SelectedNode != null && ((WorkTracer.Windows.Forms.TreeNodeEx)this.treeView.SelectedNode).Type == (int)TreeNodeType.Finds)
				{
					for (int i = 0; i <= this.contextMenuSnmpDevice.MenuItems.Count - 1; i++)
					{
						this.contextMenuSnmpDevice.MenuItems[i].Enabled = false;
					}
					this.menuItem22.Enabled = true;
					this.menuItem47.Enabled = true;
					this.contextMenuSnmpDevice.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
				}
			}
			else
			{
				this.ClearWorkstationLists();
				this.ClearEmployeeLists();
				this.ClearSnmpDeviceLists();
				// With more than one item selected, the lists are filled from the whole selection,
				// and the menu is chosen from the type of the first selected item.
				if (this.listView_WorkstationGroups.Selection.ItemsCount > 1)
				{
					for (int i = 0; i <= this.contextMenu2.MenuItems.Count - 1; i++)
					{
						this.contextMenu2.MenuItems[i].Visible = false;
					}
					this.menuItem8.Visible = true;
					this.menuItem9.Visible = true;
					this.menuItem40.Visible = true;
					this.menuItem12.Visible = true;
					this.menuItem27.Visible = true;
					// The selection is read as a contiguous run of ItemsCount items starting at
					// Selection.ItemIndex. For example, ItemIndex 4 and ItemsCount 3 visits items
					// 4, 5 and 6.
					for (int i = 0, loopTo = this.listView_WorkstationGroups.Selection.ItemsCount - 1; i <= loopTo; i++)
					{
						WorkTracer.Windows.Forms.ListView.Item wsListViewItem = this.listView_WorkstationGroups.Items[i + this.listView_WorkstationGroups.Selection.ItemIndex];
						switch ((TreeNodeType)wsListViewItem.Type)
						{
							case TreeNodeType.WorkstationGroup:
								{
									this.AddWorkstationGroupToLists(wsListViewItem.Value as CyraTia.DataBase.WorkstationGroup);
									break;
								}

							case TreeNodeType.Workstation:
								{
									this.AddWorkstationToLists(wsListViewItem.Value as CyraTia.DataBase.Workstation);
									break;
								}

							// Domain entries hold no database object of their own. Their tree node
							// is found among the children of the selected tree node by matching
							// the display text, and only the first match is used. Without a
							// selected tree node the item is skipped.
							case TreeNodeType.ComputersDomainOU:
								{
									if (this.treeView.SelectedNode == null)
									{
										break;
									}
									for (int j = 0; j <= this.treeView.SelectedNode.Nodes.Count - 1; j++)
									{
										if (this.treeView.SelectedNode.Nodes[j].Text == wsListViewItem.Text)
										{
											this.AddWorkstationNodeToLists(this.treeView.SelectedNode.Nodes[j] as WorkTracer.Windows.Forms.TreeNodeEx);
											break;
										}
									}
									break;
								}

							case TreeNodeType.ComputersDomainWorkstation:
								{
									if (this.treeView.SelectedNode != null)
									{
										for (int j = 0; j <= this.treeView.SelectedNode.Nodes.Count - 1; j++)
										{
											if (this.treeView.SelectedNode.Nodes[j].Text == wsListViewItem.Text)
											{
												this.AddWorkstationNodeValueToLists(this.treeView.SelectedNode.Nodes[j] as WorkTracer.Windows.Forms.TreeNodeEx);
												break;
											}
										}
									}
									break;
								}

							case TreeNodeType.SnmpDeviceGroup:
								{
									this.AddSnmpDeviceGroupToLists(wsListViewItem.Value as CyraTia.DataBase.SnmpDeviceGroup);
									break;
								}

							case TreeNodeType.SnmpDevice:
								{
									this.AddSnmpDeviceToLists(wsListViewItem.Value as CyraTia.DataBase.SnmpDevice);
									break;
								}
						}
					}
					// Workstation and domain types open contextMenu2, SNMP types open
					// contextMenuStripEmployeeDir, and Report and Find open their own menus.
					// Finds, and any type not listed, opens no menu.
					switch ((TreeNodeType)this.listView_WorkstationGroups.Items[this.listView_WorkstationGroups.Selection.ItemIndex].Type)
					{
						case TreeNodeType.WorkstationGroup:
							{
								this.contextMenu2.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
								break;
							}

						case TreeNodeType.Workstation:
							{
								this.contextMenu2.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
								break;
							}

						case TreeNodeType.ComputersDomainOU:
							{
								this.contextMenu2.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
								break;
							}

						case TreeNodeType.ComputersDomainWorkstation:
							{
								this.contextMenu2.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
								break;
							}

						case TreeNodeType.Finds:
							{
								break;
							}

						case TreeNodeType.SnmpDeviceGroup:
							{
								this.contextMenuStripEmployeeDir.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
								break;
							}

						case TreeNodeType.SnmpDevice:
							{
								this.contextMenuStripEmployeeDir.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
								break;
							}

						case TreeNodeType.Report:
							{
								for (int i = 0; i <= this.contextMenuStorage.MenuItems.Count - 1; i++)
								{
									this.contextMenuStorage.MenuItems[i].Enabled = false;
								}
								this.menuItemMSWord.Enabled = true;
								this.menuItem5.Enabled = true;
								this.menuItemStorageProperties.Enabled = true;
								this.menuItem36.Enabled = true;
								this.contextMenuStorage.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
								break;
							}

						case TreeNodeType.Find:
							{
								for (int i = 0; i <= this.contextMenuSnmpDevice.MenuItems.Count - 1; i++)
								{
									this.contextMenuSnmpDevice.MenuItems[i].Enabled = false;
								}
								this.menuItem22.Enabled = true;
								this.menuItem24.Enabled = true;
								this.menuItem26.Enabled = true;
								this.menuItem46.Enabled = true;
								this.contextMenuSnmpDevice.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
								break;
							}
					}
				}
				else
				{
					// With a single item, or an empty selection, the branch is chosen by the
					// clicked item's own type rather than by the first item of the selection.
					switch ((TreeNodeType)item.Type)
					{
						case TreeNodeType.WorkstationGroup:
							{
								for (int i = 0; i <= this.contextMenu2.MenuItems.Count - 1; i++)
								{
									this.contextMenu2.MenuItems[i].Visible = false;
								}
								this.menuItem3.Visible = true;
								this.menuItem6.Visible = true;
								this.menuItem7.Visible = true;
								this.menuItem8.Visible = true;
								this.menuItem9.Visible = true;
								this.menuItem40.Visible = true;
								this.menuItem12.Visible = true;
								this.menuItem27.Visible = true;
								this.menuItem28.Visible = true;
								this.menuItem14.Visible = true;
								this.menuItem16.Visible = true;
								this.SetWorkstationListsFromGroup(item.Value as CyraTia.DataBase.WorkstationGroup);
								this.contextMenu2.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
								break;
							}

						case TreeNodeType.Workstation:
							{
								for (int i = 0; i <= this.contextMenu2.MenuItems.Count - 1; i++)
								{
									this.contextMenu2.MenuItems[i].Visible = false;
								}
								this.menuItem3.Visible = true;
								this.menuItem6.Visible = true;
								this.menuItem7.Visible = true;
								this.menuItem8.Visible = true;
								this.menuItem9.Visible = true;
								this.menuItem40.Visible = true;
								this.menuItem12.Visible = true;
								this.menuItem27.Visible = true;
								this.menuItem28.Visible = true;
								this.menuItem14.Visible = true;
								this.menuItem16.Visible = true;
								// The lists are first set from a null workstation. Each
								// workstation in the selection range is then added to them one at
								// a time.
								this.SetWorkstationListsFromWorkstation(null);
								for (int i = 0, loopTo1 = this.listView_WorkstationGroups.Selection.ItemsCount - 1; i <= loopTo1; i++)
								{
									this.AddWorkstationToLists(this.listView_WorkstationGroups.Items[i + this.listView_WorkstationGroups.Selection.ItemIndex].Value as CyraTia.DataBase.Workstation);
								}
								this.contextMenu2.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
								break;
							}

						case TreeNodeType.ComputersDomainOU:
							{
								// The root workstation group is cleared before the lists are set
								// from a domain OU node.
								this.RootWorkstationGroup = null;

								for (int i = 0; i <= this.contextMenu2.MenuItems.Count - 1; i++)
								{
									this.contextMenu2.MenuItems[i].Visible = false;
								}
								this.menuItem8.Visible = true;
								this.menuItem9.Visible = true;
								this.menuItem40.Visible = true;
								this.menuItem27.Visible = true;
								this.menuItem28.Visible = true;
								this.menuItem12.Visible = true;
								this.menuItem14.Visible = true;
								// If no tree node is selected, or none of its children has the
								// item's text, the lists are not set and no menu is shown.
								if (this.treeView.SelectedNode == null)
								{
									break;
								}
								for (int i = 0, loopTo2 = this.treeView.SelectedNode.Nodes.Count - 1; i <= loopTo2; i++)
								{
									if (this.treeView.SelectedNode.Nodes[i].Text == item.Text)
									{
										this.SetWorkstationListsFromNode(this.treeView.SelectedNode.Nodes[i] as WorkTracer.Windows.Forms.TreeNodeEx);
										this.contextMenu2.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
										break;
									}
								}
								break;
							}

						case TreeNodeType.ComputersDomainWorkstation:
							{
								for (int i = 0; i <= this.contextMenu2.MenuItems.Count - 1; i++)
								{
									this.contextMenu2.MenuItems[i].Visible = false;
								}
								this.menuItem8.Visible = true;
								this.menuItem9.Visible = true;
								this.menuItem40.Visible = true;
								this.menuItem12.Visible = true;
								this.menuItem27.Visible = true;
								this.menuItem20.Visible = true;
								this.menuItem21.Visible = true;
								// menuItem14 is made visible as well only when the item holds a
								// Workstation that has an ADName.
								CyraTia.DataBase.Workstation ws = item.Value as CyraTia.DataBase.Workstation;
								if ((ws != null) && ws.ADName != null)
								{
									this.menuItem12.Visible = true;
									this.menuItem14.Visible = true;
								}
								if (this.treeView.SelectedNode == null)
								{
									break;
								}
								for (int i = 0, loopTo3 = this.treeView.SelectedNode.Nodes.Count - 1; i <= loopTo3; i++)
								{
									if (this.treeView.SelectedNode.Nodes[i].Text == item.Text)
									{
										this.SetWorkstationListsFromWorkstationNode(this.treeView.SelectedNode.Nodes[i] as WorkTracer.Windows.Forms.TreeNodeEx);
										this.contextMenu2.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
										break;
									}
								}
								break;
							}

						case TreeNodeType.Report:
							{
								for (int i = 0; i <= this.contextMenuStorage.MenuItems.Count - 1; i++)
								{
									this.contextMenuStorage.MenuItems[i].Enabled = false;
								}

								this.menuItemMSWord.Enabled = true;
								this.menuItem5.Enabled = true;
								this.menuItemStorageProperties.Enabled = true;
								this.menuItem36.Enabled = true;
								this.contextMenuStorage.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));

								break;
							}

						case TreeNodeType.Find:
							{
								for (int i = 0; i <= this.contextMenuSnmpDevice.MenuItems.Count - 1; i++)
								{
									this.contextMenuSnmpDevice.MenuItems[i].Enabled = false;
								}

								this.menuItem22.Enabled = true;
								this.menuItem24.Enabled = true;
								this.menuItem26.Enabled = true;
								this.menuItem46.Enabled = true;
								this.contextMenuSnmpDevice.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));

								break;
							}
					}
				}
			}
		}
		
		/// <summary>
		/// Only cancels edits in column 0 of items typed ComputersDomainWorkstation. Every other
		/// column and item type stays editable, because cancel starts out false.
		/// </summary>
		private void OnWorkstationListBeforeEdit(WorkTracer.Windows.Forms.ListView.Item item, int ItemIndex, int ColumnIndex, System.Drawing.Rectangle bounds, out bool cancel)
		{
			cancel = false;

			if ((ColumnIndex == 0))
			{
				if ((item.Type == (int)TreeNodeType.ComputersDomainWorkstation))
				{
					cancel = true;
				}
			}
		}
	}
}
