namespace WorkTracerConsole {
	using System;
	using System.Collections;
	using WorkTracer.Windows.Forms;
	using CyraTia.DataBase;
	
	internal partial class MainForm:System.Windows.Forms.Form {
		protected void LoadLicense() {
			凅.冁 = new WorkTracer.License(凅.兽);
			成 = 凅.冁.IsEnable;
		}
		
		protected void OnUpdateSucceeded() {
			我 = 儻.凓.曓("MS_SUCCEED_DESC");
			抂();
		}
		
		protected void ReportFailure(string name) {
			我 = 儻.凓.曓("");
			戝 = false;
			WorkTracer.MessagesStream.MessageError(name, 凃.掎(儻.凓.曓("")));
			抂();
		}
		protected void ReportBlockingFailure(string name) {
			我 = 儻.凓.曓("");
			戝 = true;
			WorkTracer.MessagesStream.MessageError(name, 凃.掎(儻.凓.曓("")));
			抂();
		}
		protected void ReportRecoverableFailure(string name) {
			我 = 儻.凓.曓("");
			戝 = false;
			WorkTracer.MessagesStream.MessageError(name, 凃.掎(儻.凓.曓("")));
			抂();
		}
		
		private void SelectEmployeeNode(string display_name, string account, int id) {
			TreeNodeEx finded = null;
			if (finded == null && id != -1) {
				finded = FindEmployeeNodeById(懘, id);
			}
			if (finded == null && account != null) {
				finded = FindEmployeeNodeByAccount(懘, account);
			}
			if (finded == null && display_name != null) {
				finded = FindEmployeeNodeByName(懘, display_name);
			}
			if (finded == null && id != -1) {
				finded = FindEmployeeNodeById(懚, id);
			}
			if (finded == null && account != null) {
				finded = FindEmployeeNodeByAccount(懚, account);
			}
			if (finded == null && display_name != null) {
				finded = FindEmployeeNodeByName(懚, display_name);
			}

			if (finded != null) { 慃.SelectedNode = finded; }
		}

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

		private void SelectWorkstationNode(string display_name, string dns_name, int id) {
			TreeNodeEx finded = null;
			if (finded == null && id != -1) {
				finded = FindWorkstationNodeById(懖, id);
			}
			if (finded == null && display_name != null) {
				finded = FindWorkstationNodeByName(懖, display_name);
			}
			if (finded == null && id != -1) {
				finded = FindWorkstationNodeById(懙, id);
			}
			if (finded == null && display_name != null) {
				finded = FindWorkstationNodeByName(懙, display_name);
			}

			if (finded != null) { 慃.SelectedNode = finded; }
		}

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
		
		private void OnToolBarButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e) {
			if (e.Button == 慆) {
				string path = 懔.挾();
				if (path != null) { 慃.SelectNodeByPath(path); }
			}
			if (e.Button == 慇) {
				string path = 懔.挿();
				if (path != null) { 慃.SelectNodeByPath(path); }
			}
			if (e.Button == 態) {
				懖.Expand();
				慃.SelectedNode = 懖;
			}
			if (e.Button == 慍) {
				懘.Expand();
				慃.SelectedNode = 懘;
			}
			if (e.Button == 慎) {
				懟.Expand();
				慃.SelectedNode = 懟;
			}
			
			if (e.Button == 慅) {
				if (!戝) {
					挄();
				}
				WorkTracer.Data.WorkTracerDataBaseTools.OnDBUpdated();
				if (慃.SelectedNode != null) {
					TreeNodeEx node = 慃.SelectedNode as TreeNodeEx;
					if (node != null) {
						switch((TreeNodeType)node.Type) {
							case TreeNodeType.ComputersDomain:
								return;
							case TreeNodeType.ComputersDomainOU:
								while(node != null && node.Type != (int)TreeNodeType.ComputersDomain) { node = (TreeNodeEx)node.Parent; }
								if (node != null) {
									慃.SelectedNode = node;
									挤(node, true);
								}
								return;
							case TreeNodeType.ComputersDomainWorkstation:
								while(node != null && node.Type != (int)TreeNodeType.ComputersDomain) { node = (TreeNodeEx)node.Parent; }
								if (node != null) {
									慃.SelectedNode = node;
									挤(node, true);
								}
								return;
							case TreeNodeType.UsersDomain:
								挮(node, true);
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
			if (e.Button == 慉) {
				Dialogs.AboutDialog fl = new Dialogs.AboutDialog();
				fl.ShowDialog(this);
			}
		}
		
		private void OnToolBarButtonDropDown(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e) {
			if (e.Button == 慆) {
				慩.MenuItems.Clear();
				int count = 10;
				for(int i = 懔.HistoryPosition - 2; i >=0; i--) {
					if (懔.HistoryPath[i] != null) {		
						if (count <= 0) {
							慩.MenuItems.Add(new WorkTracer.Windows.Forms.MenuItem(儻.凓.曓("MN_HIDDENMENUITEM")));
							break;
						}
						count--;
						int k = 慩.MenuItems.Add(new WorkTracer.Windows.Forms.MenuItem(懔.HistoryPath[i]));
						慩.MenuItems[k].Click += new EventHandler(抻);
					}
				}
				慩.Theme = ControlThemes.排头;
			}
			if (e.Button == 慇) {
				慪.MenuItems.Clear();
				int count = 10;
				for(int i = 懔.HistoryPosition; i < 懔.HistoryMaxCount; i++) {
					if (懔.HistoryPath[i] != null) {
						if (count <= 0) {
							慪.MenuItems.Add(new WorkTracer.Windows.Forms.MenuItem(儻.凓.曓("MN_HIDDENMENUITEM")));
							break;
						}
						count--;
						int k = 慪.MenuItems.Add(new WorkTracer.Windows.Forms.MenuItem(懔.HistoryPath[i]));
						慪.MenuItems[k].Click += new EventHandler(押);
					}
				}
				慪.Theme = ControlThemes.排头;
			}
			if (e.Button == 態) {
				for(int i = 0; i < 慒.MenuItems.Count; i++) { 慒.MenuItems[i].Visible = false; }
				慓.Visible = true;
				慔.Visible = true;
				慕.Visible = true;
				慖.Visible = true;
				慗.Visible = true;
				懍.Visible = true;
				慘.Visible = true;
				慹.Visible = true;
				慺.Visible = true;
				慛.Visible = true;
				FillWorkstationListsWithAll();
				OnToolBarButtonClick(sender, e);
			}
			if (e.Button == 慍) {
				for(int i = 0; i < 慜.MenuItems.Count; i++) { 慜.MenuItems[i].Visible = false; }
				慝.Visible = true;
				慞.Visible = true;
				慟.Visible = true;
				慠.Visible = true;
				慡.Visible = true;
				慢.Visible = true;
				慥.Visible = true;
				FillEmployeeListsWithAll();
				OnToolBarButtonClick(sender, e);
			}
		}
		
		private void ClearWorkstationLists() {
			for(int i = 0; i < 懎.Length; i++) {
				懎[i].WorkstationList.Clear();
			}
			戒.Clear();
			懑.WorkstationList.Clear();
		}

		private void FillWorkstationListsWithAll() {
			for(int i = 0; i < 懎.Length; i++) {
				懎[i].WorkstationList.Clear();
				for(int j = 0; j < WorkTracer.Data.WorkTracerDataBaseTools.Workstations.Count; j++) {
					懎[i].WorkstationList.Add(WorkTracer.Data.WorkTracerDataBaseTools.Workstations[j]);
				}
			}
			懑.WorkstationList.Clear();
			for(int i = 0; i < WorkTracer.Data.WorkTracerDataBaseTools.Workstations.Count; i++) {
				懑.WorkstationList.Add(WorkTracer.Data.WorkTracerDataBaseTools.Workstations[i]);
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
		
		private void AddWorkstationGroupToLists(WorkstationGroup group) {
			if (group == null) { return; }
			for(int i = 0; i < (group.Workstations).Count; i++) {
				for(int j = 0; j < 懎.Length; j++) {
					if (!懎[j].WorkstationList.Contains(group.Workstations[i])) {
						懎[j].WorkstationList.Add(group.Workstations[i]);
					}
				}
				if (!懑.WorkstationList.Contains(group.Workstations[i])) {
					懑.WorkstationList.Add(group.Workstations[i]);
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
		
		private void AddWorkstationToLists(Workstation ws) {
			if (ws == null) { return; }
			for(int j = 0; j < 懎.Length; j++) {
				if (!懎[j].WorkstationList.Contains(ws)) {
					懎[j].WorkstationList.Add(ws);
				}
			}
			if (!懑.WorkstationList.Contains(ws)) {
				懑.WorkstationList.Add(ws);
			}
			if (!戒.Contains(ws)) {
				戒.Add(ws);
			}
		}
		
		private void ClearSnmpDeviceLists() {
			for(int i = 0; i < 懏.Length; i++) {
				懏[i].SnmpDeviceList.Clear();
			}
			戓.Clear();
		}

		private void FillSnmpDeviceListsWithAll() {
			for(int i = 0; i < 懏.Length; i++) {
				懏[i].SnmpDeviceList.Clear();
				for(int j = 0; j < WorkTracer.Data.WorkTracerDataBaseTools.SnmpDevices.Count; j++) {
					懏[i].SnmpDeviceList.Add(WorkTracer.Data.WorkTracerDataBaseTools.SnmpDevices[j]);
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
		
		private void AddSnmpDeviceGroupToLists(SnmpDeviceGroup group) {
			if (group == null) { return; }
			for(int i = 0; i < (group.SnmpDevices).Count; i++) {
				for(int j = 0; j < 懏.Length; j++) {
					if (!懏[j].SnmpDeviceList.Contains(group.SnmpDevices[i])) {
						懏[j].SnmpDeviceList.Add(group.SnmpDevices[i]);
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
			for(int j = 0; j < 懏.Length; j++) {
				if (!懏[j].SnmpDeviceList.Contains(ws)) {
					懏[j].SnmpDeviceList.Add(ws);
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
		
		private void AddWorkstationNodeToLists(WorkTracer.Windows.Forms.TreeNodeEx node) {
			ClearWorkstationLists();
			for(int i = 0; i < 懎.Length; i++) {
				CollectWorkstations(懎[i].WorkstationList, node);
			}
			CollectWorkstations(懑.WorkstationList, node);
			CollectWorkstations(戒, node);
		}
		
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
		
		private void AddWorkstationNodeValueToLists(WorkTracer.Windows.Forms.TreeNodeEx node) {
			Workstation ws = node.Value as Workstation;
			for(int i = 0; i < 懎.Length; i++) {
				if (ws != null) {
					懎[i].WorkstationList.Add(ws);
				}
			}
			if (ws != null) {
				懑.WorkstationList.Add(ws);
			}
			if (ws != null) {
				戒.Add(ws);
			}
		}
		
		private void ClearEmployeeLists() {
			for(int i = 0; i < 懐.Length; i++) {
				懐[i].EmployeeList.Clear();
			}
			懒.EmployeeList.Clear();
		}

		private void FillEmployeeListsWithAll() {
			for(int i = 0; i < 懐.Length; i++) {
				懐[i].EmployeeList.Clear();
				for(int j = 0; j < WorkTracer.Data.WorkTracerDataBaseTools.Employees.Count; j++) {
					懐[i].EmployeeList.Add(WorkTracer.Data.WorkTracerDataBaseTools.Employees[j]);
				}
			}
			懒.EmployeeList.Clear();
			for(int i = 0; i < WorkTracer.Data.WorkTracerDataBaseTools.Employees.Count; i++) {
				懒.EmployeeList.Add(WorkTracer.Data.WorkTracerDataBaseTools.Employees[i]);
			}
		}
		
		private void SetEmployeeListsFromGroup(EmployeeGroup group) {
			ClearEmployeeLists();
			AddEmployeeGroupToLists(group);
		}
		
		private void AddEmployeeGroupToLists(EmployeeGroup group) {
			if (group == null) { return; }
			for(int i = 0; i < 懐.Length; i++) {
				for(int j = 0; j < group.Employees.Count; j++) {
					懐[i].EmployeeList.Add(group.Employees[j]);
				}
			}
			for(int j = 0; j < group.Employees.Count; j++) {
				懒.EmployeeList.Add(group.Employees[j]);
			}
			for (int i = 0; i < group.ChildEmployeeGroups.Count; i++) {
				AddEmployeeGroupToLists(group.ChildEmployeeGroups[i]);
			}
		}
		
		private void SetEmployeeListsFromEmployee(Employee emp) {
			ClearEmployeeLists();
			AddEmployeeToLists(emp);
		}
		
		private void AddEmployeeToLists(Employee emp) {
			if (emp == null) { return; }
			for(int i = 0; i < 懐.Length; i++) {
				懐[i].EmployeeList.Add(emp);
			}
			懒.EmployeeList.Add(emp);
		}
		
		private void SetEmployeeListsFromNode(WorkTracer.Windows.Forms.TreeNodeEx node) {
			ClearEmployeeLists();
			AddEmployeeNodeToLists(node);
		}
		
		private void AddEmployeeNodeToLists(WorkTracer.Windows.Forms.TreeNodeEx node) {
			ClearEmployeeLists();
			for(int i = 0; i < 懐.Length; i++) {
				CollectEmployees(懐[i].EmployeeList, node);
			}
			CollectEmployees(懒.EmployeeList, node);
		}
		
		private void CollectEmployees(ArrayList list, WorkTracer.Windows.Forms.TreeNodeEx node) {
			try {
				list.Add((node.Value as Employee));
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
		
		private void AddEmployeeNodeValueToLists(WorkTracer.Windows.Forms.TreeNodeEx node) {
			Employee emp = node.Value as Employee;
			for(int i = 0; i < 懐.Length; i++) {
				if (emp != null) {
					懐[i].EmployeeList.Add(emp);
				}
			}
			if (emp != null) {
				懒.EmployeeList.Add(emp);
			}
		}
	}
}
