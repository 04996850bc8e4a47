namespace WorkTracerConsole
{
    internal partial class MainForm : System.Windows.Forms.Form
    { 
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

			int index = 0;

			for (int i = 0, loopTo = ws_root_group.ChildSnmpDeviceGroups.Count - 1; i <= loopTo; i++)
			{
				CyraTia.DataBase.SnmpDeviceGroup child_ws_group = ws_root_group.ChildSnmpDeviceGroups[i];
				if (child_ws_group != null)
				{
					string child_ws_group_name = child_ws_group.Name;
					WorkTracer.Windows.Forms.TreeNodeEx node = null;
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
					node.Value = child_ws_group;
					node.Type = (int)TreeNodeType.SnmpDeviceGroup;
					node.ImageIndex = this.懡;
					node.SelectedImageIndex = this.懡;
					index += 1;
					this.FillSnmpDeviceTree(node, child_ws_group);
				}
			}

			for (int j = 0, loopTo1 = ws_root_group.SnmpDevices.Count - 1; j <= loopTo1; j++)
			{
				CyraTia.DataBase.SnmpDevice ws = ws_root_group.SnmpDevices[j];
				if (ws != null)
				{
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
						node.Nodes.Clear();
					}
					else
					{
						node = new WorkTracer.Windows.Forms.TreeNodeEx(ws_name, (int)TreeNodeType.SnmpDevice);
						ws_root_node.Nodes.Add(node);
					}
					node.Type = (int)TreeNodeType.SnmpDevice;
					node.Value = ws;
					node.ImageIndex = this.懼;
					node.SelectedImageIndex = this.懼;
					index += 1;
				}
			}

			for (int i = ws_root_node.Nodes.Count - 1; i >= index; i -= 1)
			{
				ws_root_node.Nodes[i].Remove();
			}
		}
		
		private void ReloadEmployees()
		{
			if (!this.戝)
			{
				return;
			}
			
			lock (WorkTracer.Data.WorkTracerDataBaseTools.Employees)
			{
				WorkTracer.Data.WorkTracerDataBaseTools.Employees.Clear();
			}
			
			CyraTia.DataBase.EmployeeGroup emp_group = (CyraTia.DataBase.EmployeeGroup)CyraTia.DataBase.EmployeeGroup.CreateInstance(0);
			this.FillEmployeeTree(this.懘, emp_group);
		}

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
					node.ImageIndex = this.懡;
					node.SelectedImageIndex = this.懡;
					index += 1;
					this.FillEmployeeTree(node, child_emp_group);
				}
			}

			for (int j = 0, loopTo1 = emp_root_group.Employees.Count - 1; j <= loopTo1; j++)
			{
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
						node.Nodes.Clear();
					}
					else
					{
						node = new WorkTracer.Windows.Forms.TreeNodeEx(emp_name, (int)TreeNodeType.Employee);
						emp_root_node.Nodes.Add(node);
					}
					node.Type = (int)TreeNodeType.Employee;
					node.Value = emp;
					node.ImageIndex = this.懯;
					node.SelectedImageIndex = this.懯;
					index += 1;
				}
			}

			for (int i = emp_root_node.Nodes.Count - 1; i >= index; i -= 1)
			{
				emp_root_node.Nodes[i].Remove();
			}
		}
		
		private void RefreshReportTemplates()
		{
			if (this.懜 == null)
			{
				return;
			}

			string[] templates = WorkTracer.Reporting.ReportTemplate.GetReportTemplates();
			if (templates == null)
			{
				this.懜.Nodes.Clear();
				return;
			}

			int index = 0;

			for (int i = 0; i <= templates.Length - 1; i++)
			{
				string template_name = templates[i];
				WorkTracer.Windows.Forms.TreeNodeEx node = null;
				if (index < this.懜.Nodes.Count)
				{
					node = (WorkTracer.Windows.Forms.TreeNodeEx)this.懜.Nodes[index];
					node.Text = template_name;
				}
				else
				{
					node = new WorkTracer.Windows.Forms.TreeNodeEx(template_name, (int)TreeNodeType.Report);
					this.懜.Nodes.Add(node);
				}
				node.Type = (int)TreeNodeType.Report;
				node.ImageIndex = this.戂;
				node.SelectedImageIndex = this.戂;
				string template_type = WorkTracer.Reporting.ReportTemplate.GetReportTemplateType(template_name);
				if (template_type != null)
				{
					if (template_type == 儻.凓.曓(""))
					{
						node.ImageIndex = this.戃;
						node.SelectedImageIndex = this.戃;
					}

					if (template_type == 儻.凓.曓(""))
					{
						node.ImageIndex = this.戄;
						node.SelectedImageIndex = this.戄;
					}

					if (template_type == 儻.凓.曓(""))
					{
						node.ImageIndex = this.戅;
						node.SelectedImageIndex = this.戅;
					}

					if (template_type == 儻.凓.曓(""))
					{
						node.ImageIndex = this.戆;
						node.SelectedImageIndex = this.戆;
					}
				}

				index += 1;
			}

			for (int i = this.懜.Nodes.Count - 1; i >= index; i -= 1)
			{
				this.懜.Nodes[i].Remove();
			}
		}
		
		private void RefreshFindTemplates()
		{
			if (this.懝 == null)
			{
				return;
			}

			string[] templates = WorkTracer.Reporting.FindTemplate.GetFindTemplates();
			if (templates == null)
			{
				this.懍.MenuItems.Clear();
				this.懍.Enabled = false;
				this.懍.Enabled = true;
				this.懝.Nodes.Clear();
				return;
			}

			this.懍.MenuItems.Clear();
			int index = 0;

			for (int i = 0; i <= templates.Length - 1; i++)
			{
				string template_name = templates[i];
				WorkTracer.Windows.Forms.TreeNodeEx node = null;
				if (index < this.懝.Nodes.Count)
				{
					node = (WorkTracer.Windows.Forms.TreeNodeEx)this.懝.Nodes[index];
					node.Text = template_name;
				}
				else
				{
					node = new WorkTracer.Windows.Forms.TreeNodeEx(template_name, (int)TreeNodeType.Find);
					this.懝.Nodes.Add(node);
				}
				node.Type = (int)TreeNodeType.Find;
				node.ImageIndex = this.戁;
				node.SelectedImageIndex = this.戁;
				this.懍.MenuItems.Add(new WorkTracer.Windows.Forms.MenuItem(template_name, this.慃.Images[node.ImageIndex], 拟));
				index += 1;
			}

			this.懍.Enabled = false;
			this.懍.Enabled = true;
			this.慒.Theme = WorkTracer.Windows.Forms.ControlThemes.Regedit;

			for (int i = this.懝.Nodes.Count - 1; i >= index; i -= 1)
			{
				this.懝.Nodes[i].Remove();
			}
		}
		
		private void RefreshFindTemplateMenu()
		{
			string[] templates = WorkTracer.Reporting.FindTemplate.GetFindTemplates();
			if (templates == null)
			{
				this.懍.MenuItems.Clear();
				this.懍.Enabled = false;
				this.懍.Enabled = true;
				this.懝.Nodes.Clear();
				return;
			}

			this.懍.MenuItems.Clear();
			int index = 0;

			for (int i = 0; i <= templates.Length - 1; i++)
			{
				string template_name = templates[i];
				this.懍.MenuItems.Add(new WorkTracer.Windows.Forms.MenuItem(template_name, this.慃.Images[this.戁], 拟));
				index += 1;
			}
			this.懍.Enabled = false;
			this.懍.Enabled = true;
			this.慒.Theme = WorkTracer.Windows.Forms.ControlThemes.Regedit;
		}

		private void OnWorkstationListItemRightClick(WorkTracer.Windows.Forms.ListView.Item item, int ItemIndex, int ColumnIndex, System.Drawing.Rectangle bounds)
		{
			if (item == null || ColumnIndex != 0)
			{
				if (this.應 != null)
				{
					for (int i = 0; i <= this.慒.MenuItems.Count - 1; i++)
					{
						this.慒.MenuItems[i].Visible = false;
					}
					this.慓.Visible = true;
					this.慔.Visible = true;
					this.慒.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
				}

				if (this.慃.SelectedNode != null && ((WorkTracer.Windows.Forms.TreeNodeEx)this.慃.SelectedNode).Type == (int)TreeNodeType.ReportGroup)
				{
					for (int i = 0; i <= this.慯.MenuItems.Count - 1; i++)
					{
						this.慯.MenuItems[i].Enabled = false;
					}
					this.慰.Enabled = true;
					this.憃.Enabled = true;
					this.慯.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
				}

				if (this.慃.SelectedNode != null && ((WorkTracer.Windows.Forms.TreeNodeEx)this.慃.SelectedNode).Type == (int)TreeNodeType.FindGroup)
				{
					for (int i = 0; i <= this.慴.MenuItems.Count - 1; i++)
					{
						this.慴.MenuItems[i].Enabled = false;
					}
					this.慵.Enabled = true;
					this.憆.Enabled = true;
					this.慴.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
				}
			}
			else
			{
				this.扚();
				this.扭();
				this.扠();
				if (this.listView_WorkstationGroups.Selection.ItemsCount > 1)
				{
					for (int i = 0; i <= this.慒.MenuItems.Count - 1; i++)
					{
						this.慒.MenuItems[i].Visible = false;
					}
					this.慖.Visible = true;
					this.慗.Visible = true;
					this.懍.Visible = true;
					this.慘.Visible = true;
					this.慹.Visible = true;
					for (int i = 0, loopTo = this.listView_WorkstationGroups.Selection.ItemsCount - 1; i <= loopTo; i++)
					{
						WorkTracer.Windows.Forms.ListView.Item wsListViewItem = this.listView_WorkstationGroups.Items[i + this.listView_WorkstationGroups.Selection.ItemIndex];
						switch ((TreeNodeType)wsListViewItem.Type)
						{
							case TreeNodeType.WorkstationGroup:
								{
									this.扝(wsListViewItem.Value as CyraTia.DataBase.WorkstationGroup);
									break;
								}

							case TreeNodeType.Workstation:
								{
									this.扟(wsListViewItem.Value as CyraTia.DataBase.Workstation);
									break;
								}

							case TreeNodeType.ComputersDomainOU:
								{
									if (this.慃.SelectedNode == null)
									{
										break;
									}
									for (int j = 0; j <= this.慃.SelectedNode.Nodes.Count - 1; j++)
									{
										if (this.慃.SelectedNode.Nodes[j].Text == wsListViewItem.Text)
										{
											this.扩(this.慃.SelectedNode.Nodes[j] as WorkTracer.Windows.Forms.TreeNodeEx);
											break;
										}
									}
									break;
								}

							case TreeNodeType.ComputersDomainWorkstation:
								{
									if (this.慃.SelectedNode != null)
									{
										for (int j = 0; j <= this.慃.SelectedNode.Nodes.Count - 1; j++)
										{
											if (this.慃.SelectedNode.Nodes[j].Text == wsListViewItem.Text)
											{
												this.扬(this.慃.SelectedNode.Nodes[j] as WorkTracer.Windows.Forms.TreeNodeEx);
												break;
											}
										}
									}
									break;
								}

							case TreeNodeType.SnmpDeviceGroup:
								{
									this.扤(wsListViewItem.Value as CyraTia.DataBase.SnmpDeviceGroup);
									break;
								}

							case TreeNodeType.SnmpDevice:
								{
									this.扦(wsListViewItem.Value as CyraTia.DataBase.SnmpDevice);
									break;
								}
						}
					}
					switch ((TreeNodeType)this.listView_WorkstationGroups.Items[this.listView_WorkstationGroups.Selection.ItemIndex].Type)
					{
						case TreeNodeType.WorkstationGroup:
							{
								this.慒.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
								break;
							}

						case TreeNodeType.Workstation:
							{
								this.慒.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
								break;
							}

						case TreeNodeType.ComputersDomainOU:
							{
								this.慒.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
								break;
							}

						case TreeNodeType.ComputersDomainWorkstation:
							{
								this.慒.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
								break;
							}

						case TreeNodeType.Finds:
							{
								break;
							}

						case TreeNodeType.SnmpDeviceGroup:
							{
								this.憇.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
								break;
							}

						case TreeNodeType.SnmpDevice:
							{
								this.憇.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
								break;
							}

						case TreeNodeType.Report:
							{
								for (int i = 0; i <= this.慯.MenuItems.Count - 1; i++)
								{
									this.慯.MenuItems[i].Enabled = false;
								}
								this.慰.Enabled = true;
								this.慲.Enabled = true;
								this.慳.Enabled = true;
								this.憂.Enabled = true;
								this.慯.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
								break;
							}

						case TreeNodeType.Find:
							{
								for (int i = 0; i <= this.慴.MenuItems.Count - 1; i++)
								{
									this.慴.MenuItems[i].Enabled = false;
								}
								this.慵.Enabled = true;
								this.慷.Enabled = true;
								this.慸.Enabled = true;
								this.憅.Enabled = true;
								this.慴.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
								break;
							}
					}
				}
				else
				{
					switch ((TreeNodeType)item.Type)
					{
						case TreeNodeType.WorkstationGroup:
							{
								for (int i = 0; i <= this.慒.MenuItems.Count - 1; i++)
								{
									this.慒.MenuItems[i].Visible = false;
								}
								this.慓.Visible = true;
								this.慔.Visible = true;
								this.慕.Visible = true;
								this.慖.Visible = true;
								this.慗.Visible = true;
								this.懍.Visible = true;
								this.慘.Visible = true;
								this.慹.Visible = true;
								this.慺.Visible = true;
								this.慙.Visible = true;
								this.慚.Visible = true;
								this.扜(item.Value as CyraTia.DataBase.WorkstationGroup);
								this.慒.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
								break;
							}

						case TreeNodeType.Workstation:
							{
								for (int i = 0; i <= this.慒.MenuItems.Count - 1; i++)
								{
									this.慒.MenuItems[i].Visible = false;
								}
								this.慓.Visible = true;
								this.慔.Visible = true;
								this.慕.Visible = true;
								this.慖.Visible = true;
								this.慗.Visible = true;
								this.懍.Visible = true;
								this.慘.Visible = true;
								this.慹.Visible = true;
								this.慺.Visible = true;
								this.慙.Visible = true;
								this.慚.Visible = true;
								this.扞(null);
								for (int i = 0, loopTo1 = this.listView_WorkstationGroups.Selection.ItemsCount - 1; i <= loopTo1; i++)
								{
									this.扟(this.listView_WorkstationGroups.Items[i + this.listView_WorkstationGroups.Selection.ItemIndex].Value as CyraTia.DataBase.Workstation);
								}
								this.慒.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
								break;
							}

						case TreeNodeType.ComputersDomainOU:
							{
								this.應 = null;

								for (int i = 0; i <= this.慒.MenuItems.Count - 1; i++)
								{
									this.慒.MenuItems[i].Visible = false;
								}
								this.慖.Visible = true;
								this.慗.Visible = true;
								this.懍.Visible = true;
								this.慹.Visible = true;
								this.慺.Visible = true;
								this.慘.Visible = true;
								this.慙.Visible = true;
								if (this.慃.SelectedNode == null)
								{
									break;
								}
								for (int i = 0, loopTo2 = this.慃.SelectedNode.Nodes.Count - 1; i <= loopTo2; i++)
								{
									if (this.慃.SelectedNode.Nodes[i].Text == item.Text)
									{
										this.执(this.慃.SelectedNode.Nodes[i] as WorkTracer.Windows.Forms.TreeNodeEx);
										this.慒.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
										break;
									}
								}
								break;
							}

						case TreeNodeType.ComputersDomainWorkstation:
							{
								for (int i = 0; i <= this.慒.MenuItems.Count - 1; i++)
								{
									this.慒.MenuItems[i].Visible = false;
								}
								this.慖.Visible = true;
								this.慗.Visible = true;
								this.懍.Visible = true;
								this.慘.Visible = true;
								this.慹.Visible = true;
								this.慧.Visible = true;
								this.慨.Visible = true;
								CyraTia.DataBase.Workstation ws = item.Value as CyraTia.DataBase.Workstation;
								if ((ws != null) && ws.ADName != null)
								{
									this.慘.Visible = true;
									this.慙.Visible = true;
								}
								if (this.慃.SelectedNode == null)
								{
									break;
								}
								for (int i = 0, loopTo3 = this.慃.SelectedNode.Nodes.Count - 1; i <= loopTo3; i++)
								{
									if (this.慃.SelectedNode.Nodes[i].Text == item.Text)
									{
										this.扫(this.慃.SelectedNode.Nodes[i] as WorkTracer.Windows.Forms.TreeNodeEx);
										this.慒.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
										break;
									}
								}
								break;
							}

						case TreeNodeType.Report:
							{
								for (int i = 0; i <= this.慯.MenuItems.Count - 1; i++)
								{
									this.慯.MenuItems[i].Enabled = false;
								}

								this.慰.Enabled = true;
								this.慲.Enabled = true;
								this.慳.Enabled = true;
								this.憂.Enabled = true;
								this.慯.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));

								break;
							}

						case TreeNodeType.Find:
							{
								for (int i = 0; i <= this.慴.MenuItems.Count - 1; i++)
								{
									this.慴.MenuItems[i].Enabled = false;
								}

								this.慵.Enabled = true;
								this.慷.Enabled = true;
								this.慸.Enabled = true;
								this.憅.Enabled = true;
								this.慴.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));

								break;
							}
					}
				}
			}
		}
		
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
