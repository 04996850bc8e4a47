/*
 * Part of the main console form that ties tree navigation, toolbar actions and the target lists of
 * the menu plugins together. The status reporters set 我 and redraw the tree, and the failure
 * reporters also record whether the next refresh should skip InitializeDataBase. The selection
 * helpers search fixed employee and workstation subtrees depth-first by id, account or display
 * text, and they select the first node that matches. The toolbar handlers move through the
 * navigation history, jump to root nodes, refresh the database and rebuild drop-down menus before
 * they open. The remaining methods keep the workstation, SNMP device and employee lists of the
 * plugins, plus the 戒 and 戓 collections, in step with what the user picked, and the Set and Fill
 * variants clear each list before refilling it.
 */
namespace WorkTracerConsole {
	using System;
	using System.Collections;
	using WorkTracer.Windows.Forms;
	using CyraTia.DataBase;
	
	internal partial class MainForm:System.Windows.Forms.Form {
		/// <summary>
		/// The license is built from 凅.兽 and stored on 凅.冁 before 成 is read, so 成 reflects the
		/// newly created license and not any earlier one.
		/// </summary>
		protected void LoadLicense() {
			凅.冁 = new WorkTracer.License(凅.兽);
			成 = 凅.冁.IsEnable;
		}
		
		/// <summary>
		/// Stores the text looked up under MS_SUCCEED_DESC in 我 and then redraws the tree; the
		/// iPaddressHasBeenIndicated flag keeps its current value.
		/// </summary>
		protected void OnUpdateSucceeded() {
			我 = 儻.凓.曓("MS_SUCCEED_DESC");
			ReRefreshTree();
		}
		
		/// <summary>
		/// The three failure reporters differ only in the flag value. False here, as in
		/// ReportRecoverableFailure, means the next refresh button click calls InitializeDataBase
		/// again. The name goes to MessagesStream.MessageError together with the looked-up text
		/// passed through 凃.掎.
		/// </summary>
		protected void ReportFailure(string name) {
			我 = 儻.凓.曓("");
			iPaddressHasBeenIndicated = false;
			WorkTracer.MessagesStream.MessageError(name, 凃.掎(儻.凓.曓("")));
			ReRefreshTree();
		}
		/// <summary>
		/// Setting iPaddressHasBeenIndicated to true makes the refresh toolbar button skip
		/// InitializeDataBase until another reporter clears the flag; the other steps match
		/// ReportFailure.
		/// </summary>
		protected void ReportBlockingFailure(string name) {
			我 = 儻.凓.曓("");
			iPaddressHasBeenIndicated = true;
			WorkTracer.MessagesStream.MessageError(name, 凃.掎(儻.凓.曓("")));
			ReRefreshTree();
		}
		/// <summary>
		/// Performs the same steps, with the same flag value, as ReportFailure.
		/// </summary>
		protected void ReportRecoverableFailure(string name) {
			我 = 儻.凓.曓("");
			iPaddressHasBeenIndicated = false;
			WorkTracer.MessagesStream.MessageError(name, 凃.掎(儻.凓.曓("")));
			ReRefreshTree();
		}
		
		/// <summary>
		/// Tries id, then account, then display name inside treeNodeEx4, and then the same three
		/// inside treeNodeEx6; the first hit that isn't null stops the search. An id of -1, or a
		/// null account or name, skips that criterion, so (null, "x", -1) runs only the two account
		/// searches. If nothing matches, the current selection is left unchanged.
		/// </summary>
		private void SelectEmployeeNode(string display_name, string account, int id) {
			TreeNodeEx finded = null;
			if (finded == null && id != -1) {
				finded = FindEmployeeNodeById(treeNodeEx4, id);
			}
			if (finded == null && account != null) {
				finded = FindEmployeeNodeByAccount(treeNodeEx4, account);
			}
			if (finded == null && display_name != null) {
				finded = FindEmployeeNodeByName(treeNodeEx4, display_name);
			}
			if (finded == null && id != -1) {
				finded = FindEmployeeNodeById(treeNodeEx6, id);
			}
			if (finded == null && account != null) {
				finded = FindEmployeeNodeByAccount(treeNodeEx6, account);
			}
			if (finded == null && display_name != null) {
				finded = FindEmployeeNodeByName(treeNodeEx6, display_name);
			}

			if (finded != null) { treeView.SelectedNode = finded; }
		}

		/// <summary>
		/// A pre-order, depth-first search: the node is tested before its children, and the first
		/// match in child order wins. A null node returns null, which also covers a missing root.
		/// Children are cast to TreeNodeEx, so every descendant is expected to be of that type.
		/// </summary>
		private TreeNodeEx FindEmployeeNodeById(TreeNodeEx node, int id) {
			if (node == null) { return null; }

			Employee emp = node.Value as Employee;
			if (emp != null && emp.ID == id) { return node; }

			for(int i = 0; i < node.Nodes.Count; i++) {
				TreeNodeEx finded = FindEmployeeNodeById((TreeNodeEx)node.Nodes[i], id);
				if (finded != null) { return finded; }
			}

			return null;
		}

		/// <summary>
		/// A node matches if its Employee value's ToString equals display_name, or else if its Text
		/// does. The Text test also accepts nodes whose value isn't an Employee, such as group
		/// nodes that have the same caption.
		/// </summary>
		private TreeNodeEx FindEmployeeNodeByName(TreeNodeEx node, string display_name) {
			if (node == null) { return null; }
			Employee emp = node.Value as Employee;
			if (emp != null && emp.ToString() == display_name) { return node; }
			if (node.Text != null && node.Text == display_name) { return node; }

			for(int i = 0; i < node.Nodes.Count; i++) {
				TreeNodeEx finded = FindEmployeeNodeByName((TreeNodeEx)node.Nodes[i], display_name);
				if (finded != null) { return finded; }
			}
			return null;
		}

		/// <summary>
		/// Employee.IsAccountContains decides what counts as a match; nodes without an Employee
		/// value are only descended into.
		/// </summary>
		private TreeNodeEx FindEmployeeNodeByAccount(TreeNodeEx node, string account) {
			if (node == null) { return null; }
			Employee emp = node.Value as Employee;
			if (emp != null && emp.IsAccountContains(account)) { return node; }

			for(int i = 0; i < node.Nodes.Count; i++) {
				TreeNodeEx finded = FindEmployeeNodeByAccount((TreeNodeEx)node.Nodes[i], account);
				if (finded != null) { return finded; }
			}
			return null;
		}

		/// <summary>
		/// Uses the same cascade as SelectEmployeeNode, but only by id and display name, searching
		/// treeNodeExWorkstations first and then treeNodeEx5.
		/// </summary>
		private void SelectWorkstationNode(string display_name, string dns_name, int id) {
			TreeNodeEx finded = null;
			if (finded == null && id != -1) {
				finded = FindWorkstationNodeById(treeNodeExWorkstations, id);
			}
			if (finded == null && display_name != null) {
				finded = FindWorkstationNodeByName(treeNodeExWorkstations, display_name);
			}
			if (finded == null && id != -1) {
				finded = FindWorkstationNodeById(treeNodeEx5, id);
			}
			if (finded == null && display_name != null) {
				finded = FindWorkstationNodeByName(treeNodeEx5, display_name);
			}

			if (finded != null) { treeView.SelectedNode = finded; }
		}

		/// <summary>
		/// Uses the same depth-first scheme as FindEmployeeNodeById, with values tested as
		/// Workstation.
		/// </summary>
		private TreeNodeEx FindWorkstationNodeById(TreeNodeEx node, int id) {
			if (node == null) { return null; }
			Workstation emp = node.Value as Workstation;
			if (emp != null && emp.ID == id) { return node; }

			for(int i = 0; i < node.Nodes.Count; i++) {
				TreeNodeEx finded = FindWorkstationNodeById((TreeNodeEx)node.Nodes[i], id);
				if (finded != null) { return finded; }
			}
			return null;
		}

		/// <summary>
		/// As in FindEmployeeNodeByName, a match on Text can return a node whose value isn't a
		/// Workstation.
		/// </summary>
		private TreeNodeEx FindWorkstationNodeByName(TreeNodeEx node, string display_name) {
			if (node == null) { return null; }
			Workstation emp = node.Value as Workstation;
			if (emp != null && emp.ToString() == display_name) { return node; }
			if (node.Text != null && node.Text == display_name) { return node; }

			for(int i = 0; i < node.Nodes.Count; i++) {
				TreeNodeEx finded = FindWorkstationNodeByName((TreeNodeEx)node.Nodes[i], display_name);
				if (finded != null) { return finded; }
			}
			return null;
		}
		
		/// <summary>
		/// Each branch tests e.Button against a different button, so only one branch acts per
		/// click. A null path from Back or Forward leaves the selection untouched.
		/// </summary>
		private void OnToolBarButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e) {
			if (e.Button == toolBarButton2) {
				string path = navigationHistory1.Back();
				if (path != null) { treeView.SelectNodeByPath(path); }
			}
			if (e.Button == toolBarButton3) {
				string path = navigationHistory1.Forward();
				if (path != null) { treeView.SelectNodeByPath(path); }
			}
			if (e.Button == toolBarButton6) {
				treeNodeExWorkstations.Expand();
				treeView.SelectedNode = treeNodeExWorkstations;
			}
			if (e.Button == toolBarButton8) {
				treeNodeEx4.Expand();
				treeView.SelectedNode = treeNodeEx4;
			}
			if (e.Button == toolBarButton9) {
				treeNodeEx11.Expand();
				treeView.SelectedNode = treeNodeEx11;
			}
			
			if (e.Button == toolBarButton1) {
				// InitializeDataBase is skipped while the flag set by ReportBlockingFailure is
				// true; OnDBUpdated is raised in both cases.
				if (!iPaddressHasBeenIndicated) {
					InitializeDataBase();
				}
				WorkTracer.Data.WorkTracerDataBaseTools.OnDBUpdated();
				if (treeView.SelectedNode != null) {
					TreeNodeEx node = treeView.SelectedNode as TreeNodeEx;
					if (node != null) {
						// The refresh is redirected to the owning domain. For a computers OU or
						// workstation, the loop climbs Parent until it reaches a ComputersDomain
						// node, selects it and reloads it through RefreshExpandDomainTree. If the
						// climb passes the root, node becomes null and nothing is reloaded. A
						// users domain node goes straight to add_domain.
						switch((TreeNodeType)node.Type) {
							case TreeNodeType.ComputersDomain:
								return;
							case TreeNodeType.ComputersDomainOU:
								while(node != null && node.Type != (int)TreeNodeType.ComputersDomain) { node = (TreeNodeEx)node.Parent; }
								if (node != null) {
									treeView.SelectedNode = node;
									RefreshExpandDomainTree(node, true);
								}
								return;
							case TreeNodeType.ComputersDomainWorkstation:
								while(node != null && node.Type != (int)TreeNodeType.ComputersDomain) { node = (TreeNodeEx)node.Parent; }
								if (node != null) {
									treeView.SelectedNode = node;
									RefreshExpandDomainTree(node, true);
								}
								return;
							case TreeNodeType.UsersDomain:
								add_domain(node, true);
								return;
							case TreeNodeType.UsersDomainOU:
								while(node != null && node.Type != (int)TreeNodeType.UsersDomain) { node = (TreeNodeEx)node.Parent; }
								return;
							case TreeNodeType.UsersDomainUser:
								while(node != null && node.Type != (int)TreeNodeType.UsersDomain) { node = (TreeNodeEx)node.Parent; }
								return;
						}
					}
				}
			}
			if (e.Button == toolBarButtonWorkstations) {
				// Opens the about dialog modally, with this form as its owner.
				Dialogs.AboutDialog fl = new Dialogs.AboutDialog();
				fl.ShowDialog(this);
			}
		}
		
		/// <summary>
		/// Rebuilds the drop-down list of the clicked button before it opens. The back list walks
		/// toward older entries, starting at HistoryPosition - 2. The forward list starts at
		/// HistoryPosition and runs up to HistoryMaxCount. Null slots are skipped and don't count
		/// toward the cap.
		/// </summary>
		private void OnToolBarButtonDropDown(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e) {
			if (e.Button == toolBarButton2) {
				contextMenuSnmpDeviceInGroup.MenuItems.Clear();
				// Caps the menu at 10 path entries. With 15 back entries that aren't null, 10 path
				// items are added; on the 11th entry, one item carrying the MN_HIDDENMENUITEM text
				// is added and the loop stops, giving 11 items. That last item gets no Click
				// handler.
				int count = 10;
				for(int i = navigationHistory1.HistoryPosition - 2; i >=0; i--) {
					if (navigationHistory1.HistoryPath[i] != null) {		
						if (count <= 0) {
							contextMenuSnmpDeviceInGroup.MenuItems.Add(new WorkTracer.Windows.Forms.MenuItem(儻.凓.曓("MN_HIDDENMENUITEM")));
							break;
						}
						count--;
						int k = contextMenuSnmpDeviceInGroup.MenuItems.Add(new WorkTracer.Windows.Forms.MenuItem(navigationHistory1.HistoryPath[i]));
						// Path items in the back menu send their clicks to 节_委派函数, and those in
						// the forward menu send them to 选择路径.
						contextMenuSnmpDeviceInGroup.MenuItems[k].Click += new EventHandler(节_委派函数);
					}
				}
				contextMenuSnmpDeviceInGroup.Theme = ControlThemes.排头;
			}
			if (e.Button == toolBarButton3) {
				contextMenuEmployeeInGroup.MenuItems.Clear();
				int count = 10;
				for(int i = navigationHistory1.HistoryPosition; i < navigationHistory1.HistoryMaxCount; i++) {
					if (navigationHistory1.HistoryPath[i] != null) {
						if (count <= 0) {
							contextMenuEmployeeInGroup.MenuItems.Add(new WorkTracer.Windows.Forms.MenuItem(儻.凓.曓("MN_HIDDENMENUITEM")));
							break;
						}
						count--;
						int k = contextMenuEmployeeInGroup.MenuItems.Add(new WorkTracer.Windows.Forms.MenuItem(navigationHistory1.HistoryPath[i]));
						contextMenuEmployeeInGroup.MenuItems[k].Click += new EventHandler(选择路径);
					}
				}
				contextMenuEmployeeInGroup.Theme = ControlThemes.排头;
			}
			if (e.Button == toolBarButton6) {
				// Hides every item of contextMenu2 and then shows only the listed items again. It
				// fills the plugin lists with every workstation and reuses the click handler, so
				// the workstations root is also expanded and selected.
				for(int i = 0; i < contextMenu2.MenuItems.Count; i++) { contextMenu2.MenuItems[i].Visible = false; }
				menuItem3.Visible = true;
				menuItem6.Visible = true;
				menuItem7.Visible = true;
				menuItem8.Visible = true;
				menuItem9.Visible = true;
				menuItem40.Visible = true;
				menuItem12.Visible = true;
				menuItem27.Visible = true;
				menuItem28.Visible = true;
				menuItem13.Visible = true;
				FillWorkstationListsWithAll();
				OnToolBarButtonClick(sender, e);
			}
			if (e.Button == toolBarButton8) {
				// Follows the same pattern for employees: it hides the items of
				// contextMenuWorkstationInGroup, shows the listed ones again, fills the employee
				// lists with every employee, and then lets the click handler select treeNodeEx4.
				for(int i = 0; i < contextMenuWorkstationInGroup.MenuItems.Count; i++) { contextMenuWorkstationInGroup.MenuItems[i].Visible = false; }
				menuItem10.Visible = true;
				menuItem11.Visible = true;
				menuItemResolveName.Visible = true;
				menuItemCamStart.Visible = true;
				menuItemCamStop.Visible = true;
				menuItem15.Visible = true;
				menuItem19.Visible = true;
				FillEmployeeListsWithAll();
				OnToolBarButtonClick(sender, e);
			}
		}
		
		/// <summary>
		/// Empties every list that workstation actions read: each plugin's WorkstationList, 戒, and
		/// the report plugin's list.
		/// </summary>
		private void ClearWorkstationLists() {
			for(int i = 0; i < WorkstationMenuPlugins.Length; i++) {
				WorkstationMenuPlugins[i].WorkstationList.Clear();
			}
			戒.Clear();
			WorkstationReportMenuPlugin.WorkstationList.Clear();
		}

		/// <summary>
		/// Rebuilds each list from WorkTracerDataBaseTools.Workstations, in the same order; an
		/// empty collection leaves every list empty.
		/// </summary>
		private void FillWorkstationListsWithAll() {
			for(int i = 0; i < WorkstationMenuPlugins.Length; i++) {
				WorkstationMenuPlugins[i].WorkstationList.Clear();
				for(int j = 0; j < WorkTracer.Data.WorkTracerDataBaseTools.Workstations.Count; j++) {
					WorkstationMenuPlugins[i].WorkstationList.Add(WorkTracer.Data.WorkTracerDataBaseTools.Workstations[j]);
				}
			}
			WorkstationReportMenuPlugin.WorkstationList.Clear();
			for(int i = 0; i < WorkTracer.Data.WorkTracerDataBaseTools.Workstations.Count; i++) {
				WorkstationReportMenuPlugin.WorkstationList.Add(WorkTracer.Data.WorkTracerDataBaseTools.Workstations[i]);
			}
			戒.Clear();
			for(int i = 0; i < WorkTracer.Data.WorkTracerDataBaseTools.Workstations.Count; i++) {
				戒.Add(WorkTracer.Data.WorkTracerDataBaseTools.Workstations[i]);
			}
		}
		
		private void SetWorkstationListsFromGroup(WorkstationGroup group) {
			ClearWorkstationLists();
			AddWorkstationGroupToLists(group);
		}
		
		/// <summary>
		/// Works recursively: a group's own workstations are added before those of its child
		/// groups. Contains checks keep a workstation shared by several groups to one entry per
		/// list, and null child groups are skipped.
		/// </summary>
		private void AddWorkstationGroupToLists(WorkstationGroup group) {
			if (group == null) { return; }
			for(int i = 0; i < (group.Workstations).Count; i++) {
				for(int j = 0; j < WorkstationMenuPlugins.Length; j++) {
					if (!WorkstationMenuPlugins[j].WorkstationList.Contains(group.Workstations[i])) {
						WorkstationMenuPlugins[j].WorkstationList.Add(group.Workstations[i]);
					}
				}
				if (!WorkstationReportMenuPlugin.WorkstationList.Contains(group.Workstations[i])) {
					WorkstationReportMenuPlugin.WorkstationList.Add(group.Workstations[i]);
				}
				if (!戒.Contains(group.Workstations[i])) {
					戒.Add(group.Workstations[i]);
				}
			}
			for (int i = 0; i < group.ChildWorkstationGroups.Count; i++) {
				WorkstationGroup child = group.ChildWorkstationGroups[i];
				if (child != null) {
					AddWorkstationGroupToLists(child);
				}
			}
		}
		
		private void SetWorkstationListsFromWorkstation(Workstation ws) {
			ClearWorkstationLists();
			AddWorkstationToLists(ws);
		}
		
		/// <summary>
		/// Adds one workstation to each list unless it is already there. A null argument adds
		/// nothing, so after SetWorkstationListsFromWorkstation the lists stay empty.
		/// </summary>
		private void AddWorkstationToLists(Workstation ws) {
			if (ws == null) { return; }
			for(int j = 0; j < WorkstationMenuPlugins.Length; j++) {
				if (!WorkstationMenuPlugins[j].WorkstationList.Contains(ws)) {
					WorkstationMenuPlugins[j].WorkstationList.Add(ws);
				}
			}
			if (!WorkstationReportMenuPlugin.WorkstationList.Contains(ws)) {
				WorkstationReportMenuPlugin.WorkstationList.Add(ws);
			}
			if (!戒.Contains(ws)) {
				戒.Add(ws);
			}
		}
		
		/// <summary>
		/// SNMP devices are handled like workstations, with 戓 in place of 戒 and no report plugin
		/// list.
		/// </summary>
		private void ClearSnmpDeviceLists() {
			for(int i = 0; i < SnmpDeviceMenuPlugins.Length; i++) {
				SnmpDeviceMenuPlugins[i].SnmpDeviceList.Clear();
			}
			戓.Clear();
		}

		private void FillSnmpDeviceListsWithAll() {
			for(int i = 0; i < SnmpDeviceMenuPlugins.Length; i++) {
				SnmpDeviceMenuPlugins[i].SnmpDeviceList.Clear();
				for(int j = 0; j < WorkTracer.Data.WorkTracerDataBaseTools.SnmpDevices.Count; j++) {
					SnmpDeviceMenuPlugins[i].SnmpDeviceList.Add(WorkTracer.Data.WorkTracerDataBaseTools.SnmpDevices[j]);
				}
			}
			戓.Clear();
			for(int i = 0; i < WorkTracer.Data.WorkTracerDataBaseTools.SnmpDevices.Count; i++) {
				戓.Add(WorkTracer.Data.WorkTracerDataBaseTools.SnmpDevices[i]);
			}
		}
		
		private void SetSnmpDeviceListsFromGroup(SnmpDeviceGroup group) {
			ClearSnmpDeviceLists();
			AddSnmpDeviceGroupToLists(group);
		}
		
		/// <summary>
		/// Recurses through child groups like the workstation version, and uses Contains checks so
		/// a device shared by groups appears once per list.
		/// </summary>
		private void AddSnmpDeviceGroupToLists(SnmpDeviceGroup group) {
			if (group == null) { return; }
			for(int i = 0; i < (group.SnmpDevices).Count; i++) {
				for(int j = 0; j < SnmpDeviceMenuPlugins.Length; j++) {
					if (!SnmpDeviceMenuPlugins[j].SnmpDeviceList.Contains(group.SnmpDevices[i])) {
						SnmpDeviceMenuPlugins[j].SnmpDeviceList.Add(group.SnmpDevices[i]);
					}
				}
				if (!戓.Contains(group.SnmpDevices[i])) {
					戓.Add(group.SnmpDevices[i]);
				}
			}
			for (int i = 0; i < group.ChildSnmpDeviceGroups.Count; i++) {
				SnmpDeviceGroup child = group.ChildSnmpDeviceGroups[i];
				if (child != null) {
					AddSnmpDeviceGroupToLists(child);
				}
			}
		}
		
		private void SetSnmpDeviceListsFromDevice(SnmpDevice ws) {
			ClearSnmpDeviceLists();
			AddSnmpDeviceToLists(ws);
		}
		
		private void AddSnmpDeviceToLists(SnmpDevice ws) {
			if (ws == null) { return; }
			for(int j = 0; j < SnmpDeviceMenuPlugins.Length; j++) {
				if (!SnmpDeviceMenuPlugins[j].SnmpDeviceList.Contains(ws)) {
					SnmpDeviceMenuPlugins[j].SnmpDeviceList.Add(ws);
				}
			}
			if (!戓.Contains(ws)) {
				戓.Add(ws);
			}
		}
		
		private void SetWorkstationListsFromNode(WorkTracer.Windows.Forms.TreeNodeEx node) {
			ClearWorkstationLists();
			AddWorkstationNodeToLists(node);
		}
		
		/// <summary>
		/// Clears the lists here as well, so a direct call replaces the contents instead of
		/// appending. CollectWorkstations walks the whole subtree once for each list.
		/// </summary>
		private void AddWorkstationNodeToLists(WorkTracer.Windows.Forms.TreeNodeEx node) {
			ClearWorkstationLists();
			for(int i = 0; i < WorkstationMenuPlugins.Length; i++) {
				CollectWorkstations(WorkstationMenuPlugins[i].WorkstationList, node);
			}
			CollectWorkstations(WorkstationReportMenuPlugin.WorkstationList, node);
			CollectWorkstations(戒, node);
		}
		
		/// <summary>
		/// Collects, in pre-order, every Workstation value in the subtree, the starting node
		/// included, with no Contains check, so a workstation under two nodes is added twice.
		/// Exceptions raised while reading the value are swallowed and the walk continues with the
		/// children.
		/// </summary>
		private void CollectWorkstations(ArrayList list, WorkTracer.Windows.Forms.TreeNodeEx node) {
			try {
				if (node.Value != null && node.Value is Workstation) {
					list.Add((node.Value as Workstation));
				}
			} catch {
			}
			if (node.Nodes == null) { return; }
			for(int i = 0; i < node.Nodes.Count; i++) {
				CollectWorkstations(list, node.Nodes[i] as WorkTracer.Windows.Forms.TreeNodeEx);
			}
		}
		
		private void SetWorkstationListsFromWorkstationNode(WorkTracer.Windows.Forms.TreeNodeEx node) {
			ClearWorkstationLists();
			AddWorkstationNodeValueToLists(node);
		}
		
		/// <summary>
		/// Uses only the node's own value and ignores its children; if the value isn't a
		/// Workstation, every list stays empty.
		/// </summary>
		private void AddWorkstationNodeValueToLists(WorkTracer.Windows.Forms.TreeNodeEx node) {
			Workstation ws = node.Value as Workstation;
			for(int i = 0; i < WorkstationMenuPlugins.Length; i++) {
				if (ws != null) {
					WorkstationMenuPlugins[i].WorkstationList.Add(ws);
				}
			}
			if (ws != null) {
				WorkstationReportMenuPlugin.WorkstationList.Add(ws);
			}
			if (ws != null) {
				戒.Add(ws);
			}
		}
		
		/// <summary>
		/// Employee actions read only the plugin lists and the report plugin's list; there is no
		/// counterpart to 戒 or 戓.
		/// </summary>
		private void ClearEmployeeLists() {
			for(int i = 0; i < EmployeeMenuPlugins.Length; i++) {
				EmployeeMenuPlugins[i].EmployeeList.Clear();
			}
			EmployeeReportMenuPlugin.EmployeeList.Clear();
		}

		private void FillEmployeeListsWithAll() {
			for(int i = 0; i < EmployeeMenuPlugins.Length; i++) {
				EmployeeMenuPlugins[i].EmployeeList.Clear();
				for(int j = 0; j < WorkTracer.Data.WorkTracerDataBaseTools.Employees.Count; j++) {
					EmployeeMenuPlugins[i].EmployeeList.Add(WorkTracer.Data.WorkTracerDataBaseTools.Employees[j]);
				}
			}
			EmployeeReportMenuPlugin.EmployeeList.Clear();
			for(int i = 0; i < WorkTracer.Data.WorkTracerDataBaseTools.Employees.Count; i++) {
				EmployeeReportMenuPlugin.EmployeeList.Add(WorkTracer.Data.WorkTracerDataBaseTools.Employees[i]);
			}
		}
		
		private void SetEmployeeListsFromGroup(EmployeeGroup group) {
			ClearEmployeeLists();
			AddEmployeeGroupToLists(group);
		}
		
		/// <summary>
		/// Unlike the workstation and device versions, employees are appended without a Contains
		/// check, so an employee in both a group and one of its child groups is listed twice. Child
		/// groups are recursed into without a null test of their own; the null check at the top
		/// ends each call.
		/// </summary>
		private void AddEmployeeGroupToLists(EmployeeGroup group) {
			if (group == null) { return; }
			for(int i = 0; i < EmployeeMenuPlugins.Length; i++) {
				for(int j = 0; j < group.Employees.Count; j++) {
					EmployeeMenuPlugins[i].EmployeeList.Add(group.Employees[j]);
				}
			}
			for(int j = 0; j < group.Employees.Count; j++) {
				EmployeeReportMenuPlugin.EmployeeList.Add(group.Employees[j]);
			}
			for (int i = 0; i < group.ChildEmployeeGroups.Count; i++) {
				AddEmployeeGroupToLists(group.ChildEmployeeGroups[i]);
			}
		}
		
		private void SetEmployeeListsFromEmployee(Employee emp) {
			ClearEmployeeLists();
			AddEmployeeToLists(emp);
		}
		
		/// <summary>
		/// A null employee adds nothing to any list.
		/// </summary>
		private void AddEmployeeToLists(Employee emp) {
			if (emp == null) { return; }
			for(int i = 0; i < EmployeeMenuPlugins.Length; i++) {
				EmployeeMenuPlugins[i].EmployeeList.Add(emp);
			}
			EmployeeReportMenuPlugin.EmployeeList.Add(emp);
		}
		
		private void SetEmployeeListsFromNode(WorkTracer.Windows.Forms.TreeNodeEx node) {
			ClearEmployeeLists();
			AddEmployeeNodeToLists(node);
		}
		
		/// <summary>
		/// Clears the lists again before collecting, so the result is exactly the employees found
		/// in the node's subtree.
		/// </summary>
		private void AddEmployeeNodeToLists(WorkTracer.Windows.Forms.TreeNodeEx node) {
			ClearEmployeeLists();
			for(int i = 0; i < EmployeeMenuPlugins.Length; i++) {
				CollectEmployees(EmployeeMenuPlugins[i].EmployeeList, node);
			}
			CollectEmployees(EmployeeReportMenuPlugin.EmployeeList, node);
		}
		
		/// <summary>
		/// Works like CollectWorkstations, but for Employee values; the is test is already false
		/// for a null value.
		/// </summary>
		private void CollectEmployees(ArrayList list, WorkTracer.Windows.Forms.TreeNodeEx node) {
			try {
				if (node.Value is Employee) {
					list.Add((node.Value as Employee));
				}
			} catch {
			}
			if (node.Nodes == null) { return; }
			for(int i = 0; i < node.Nodes.Count; i++) {
				CollectEmployees(list, node.Nodes[i] as WorkTracer.Windows.Forms.TreeNodeEx);
			}
		}
		
		private void SetEmployeeListsFromEmployeeNode(WorkTracer.Windows.Forms.TreeNodeEx node) {
			ClearEmployeeLists();
			AddEmployeeNodeValueToLists(node);
		}
		
		/// <summary>
		/// Uses only the node's own value; if that value isn't an Employee, the lists stay empty.
		/// </summary>
		private void AddEmployeeNodeValueToLists(WorkTracer.Windows.Forms.TreeNodeEx node) {
			Employee emp = node.Value as Employee;
			for(int i = 0; i < EmployeeMenuPlugins.Length; i++) {
				if (emp != null) {
					EmployeeMenuPlugins[i].EmployeeList.Add(emp);
				}
			}
			if (emp != null) {
				EmployeeReportMenuPlugin.EmployeeList.Add(emp);
			}
		}
	}
}
