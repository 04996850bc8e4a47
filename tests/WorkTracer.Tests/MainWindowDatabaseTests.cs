using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CyraTia.DataBase;
using WorkTracer.Windows.Forms;
using Timer = System.Windows.Forms.Timer;
using ListView = WorkTracer.Windows.Forms.ListView;
using TreeView = WorkTracer.Windows.Forms.TreeView;
using Xunit;
using static WorkTracer.Tests.WindowTestTools;

namespace WorkTracer.Tests
{
	/// <summary>
	/// The main window's add, rename, delete and move (drag) handlers, its tree's choice of several nodes, the IP scan's
	/// SNMP import and the about box at the start, on the local SQLite database (XDG_DATA_HOME in a temp folder), then a
	/// second main window on the same file.
	/// </summary>
	public class MainWindowDatabaseTests : LocalDatabaseTest
	{
		static readonly string dataHome = TempFolder("main-db");

		public MainWindowDatabaseTests() : base(dataHome)
		{
		}

		static object Call(Form form, string name, params object[] args)
		{
			return type.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args);
		}

		static TreeNodeEx Node(Form form, string root, params string[] path)
		{
			TreeNode node = Field<TreeView>(form, "treeView").Nodes.Cast<TreeNode>().Single(n => n.Text == root);
			foreach (string name in path)
				node = node.Nodes.Cast<TreeNode>().Single(n => n.Text == name);
			return (TreeNodeEx)node;
		}

		/// <summary>Selects the node as a click would, clicks the tree menu's item and gives the new node the name typed in.</summary>
		static void Add(Form form, TreeNode parent, string item, string name)
		{
			TreeView tree = Field<TreeView>(form, "treeView");
			tree.Focus();
			tree.SelectedNode = parent;
			Click(form, item);
			Rename(form, tree.SelectedNode, name);
		}

		static void Click(Form form, string item)
		{
			object menuItem = type.GetField(item, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
			if (menuItem is ToolStripItem)
				((ToolStripItem)menuItem).PerformClick();
			else
				((System.Windows.Forms.MenuItem)menuItem).PerformClick();
		}

		static void Rename(Form form, TreeNode node, string name)
		{
			Call(form, "TreeView1_AfterLabelEdit", null, new NodeLabelEditEventArgs(node, name));
			node.Text = name;
		}

		/// <summary>Right-clicks the node: the window fills its lists and shows the node's menu, which is closed at once.</summary>
		static void RightClick(Form form, TreeNode node)
		{
			node.EnsureVisible();
			EventHandler close = delegate
			{
				// Mono shows a menu until its window hides
				foreach (string menu in new[] { "contextMenu2", "contextMenuWorkstationInGroup" })
					((Control)typeof(Menu).GetField("Wnd", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Field(form, menu)))?.Hide();
			};
			Application.Idle += close;
			try
			{
				Call(form, "treeView_MouseUp", Field(form, "treeView"), new MouseEventArgs(MouseButtons.Right, 1, node.Bounds.X + 2, node.Bounds.Y + 2, 0));
			}
			finally
			{
				Application.Idle -= close;
			}
		}

		/// <summary>Drags the node onto the target with the left button: the tree starts the move, follows the pointer and drops.</summary>
		static void Drag(Form form, TreeNode node, TreeNode target)
		{
			TreeView tree = Field<TreeView>(form, "treeView");
			target.EnsureVisible();
			node.EnsureVisible();
			Raise(tree, "OnItemDrag", new ItemDragEventArgs(MouseButtons.Left, node));
			Raise(tree, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, target.Bounds.X + 2, target.Bounds.Y + 2, 0));
			Raise(tree, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, target.Bounds.X + 2, target.Bounds.Y + 2, 0));
		}

		static void Raise(Control control, string name, EventArgs e)
		{
			control.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
		}

		[StructLayout(LayoutKind.Sequential)]
		struct XKeyEvent
		{
			public int type;
			public IntPtr serial;
			public bool send_event;
			public IntPtr display, window, root, subwindow, time;
			public int x, y, x_root, y_root;
			public uint state, keycode;
			public bool same_screen;
		}

		[DllImport("libX11.so.6")]
		static extern IntPtr XOpenDisplay(IntPtr name);
		[DllImport("libX11.so.6")]
		static extern int XCloseDisplay(IntPtr display);
		[DllImport("libX11.so.6")]
		static extern byte XKeysymToKeycode(IntPtr display, IntPtr keysym);
		[DllImport("libX11.so.6")]
		static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr mask, ref XKeyEvent e);

		/// <summary>Presses (or lets go) the left Ctrl key of the X server's keyboard in the window.</summary>
		static void Ctrl(Control window, bool down)
		{
			IntPtr display = XOpenDisplay(IntPtr.Zero);
			XKeyEvent key = new XKeyEvent { type = down ? 2 : 3, display = display, window = window.Handle, same_screen = true };
			key.keycode = XKeysymToKeycode(display, (IntPtr)0xffe3);
			XSendEvent(display, window.Handle, false, IntPtr.Zero, ref key);
			XCloseDisplay(display);
			Assert.True(WaitFor(() => ((Control.ModifierKeys & Keys.Control) != 0) == down, 5000));
		}

		static string Names(TreeNode node)
		{
			return string.Join(";", node.Nodes.Cast<TreeNode>().Select(n => n.Text + (n.Nodes.Count > 0 ? "{" + Names(n) + "}" : "")));
		}

		[Fact]
		public void WhatTheMenusAddRenameAndDeleteIsShownAfterARestart()
		{
			using (Form form = ShowMainWindow())
			{
				TreeView tree = Field<TreeView>(form, "treeView");
				tree.Focus();

				Add(form, Node(form, "WORKSTATIONS"), "menuItem6", "Office");
				Add(form, Node(form, "WORKSTATIONS", "Office"), "menuItem3", "PC1");
				Add(form, Node(form, "WORKSTATIONS", "Office"), "menuItem3", "PC2");
				Add(form, Node(form, "EMPLOYEES"), "menuItem11", "Staff");
				Add(form, Node(form, "SNMP_DEVICES"), "toolStripMenuItem1", "Routers");
				Add(form, Node(form, "EMPLOYEES", "Staff"), "menuItem10", "Ann");
				// "add to group" takes a person who is not yet in the database (such as one found in a domain) from the node selected
				Employee bob = Employee.CreateInstance();
				bob.DisplayName = "Bob";
				TreeNodeEx found = Node(form, "EMPLOYEES", "Staff").AddToNodes("Bob");
				found.Type = 7;
				found.Value = bob;
				tree.SelectedNode = found;
				Click(form, "menuItem2");
				tree.SelectedNode = Node(form, "WORKSTATIONS", "Office", "PC1");
				Click(form, "menuItem16");
				Rename(form, tree.SelectedNode, "Desk");

				// the delete menu asks first: answer yes
				tree.Focus();
				tree.SelectedNode = Node(form, "WORKSTATIONS", "Office", "PC2");
				using (Timer yes = new Timer { Interval = 100 })
				{
					yes.Tick += delegate
					{
						foreach (Form dialog in Application.OpenForms.OfType<DlgYesNo>().ToList())
							dialog.DialogResult = DialogResult.Yes;
					};
					yes.Start();
					Click(form, "menuItem14");
				}
				Assert.Equal("12{" + Environment.MachineName + "};Office{Desk}", Names(Node(form, "WORKSTATIONS")));
				Assert.Equal("12{" + Environment.UserName + "};Staff{Ann;Bob}", Names(Node(form, "EMPLOYEES")));
				Assert.Equal("12;Routers", Names(Node(form, "SNMP_DEVICES")));
			}
			using (Form form = ShowMainWindow())
			{
				Assert.Equal("12{" + Environment.MachineName + "};Office{Desk}", Names(Node(form, "WORKSTATIONS")));
				Assert.Equal("12{" + Environment.UserName + "};Staff{Ann;Bob}", Names(Node(form, "EMPLOYEES")));
				Assert.Equal("12;Routers", Names(Node(form, "SNMP_DEVICES")));
				Field<TreeView>(form, "treeView").SelectedNode = Node(form, "WORKSTATIONS", "Office");
				Assert.Equal("Desk", Assert.Single(Field<ListView>(form, "listView_WorkstationGroups").Items.Cast<ListView.Item>()).Text);
				Field<TreeView>(form, "treeView").SelectedNode = Node(form, "EMPLOYEES", "Staff");
				Assert.Equal("Ann;Bob", string.Join(";", Field<ListView>(form, "listView_EmployeeGroups").Items.Cast<ListView.Item>().Select(i => i.Text)));
				// the employees root shows the employee groups, the SNMP root the SNMP groups
				Field<TreeView>(form, "treeView").SelectedNode = Node(form, "EMPLOYEES");
				Assert.True(Field<ListView>(form, "listView_EmployeeGroups").Visible);
				Field<TreeView>(form, "treeView").SelectedNode = Node(form, "SNMP_DEVICES");
				Assert.False(Field<ListView>(form, "listView_EmployeeGroups").Visible);
				// an SNMP group renamed in the list keeps its new name
				ListView rows = Field<ListView>(form, "listView_WorkstationGroups");
				int row = Enumerable.Range(0, rows.Items.Count).Single(i => rows.Items[i].Text == "Routers");
				SnmpDeviceGroup routers = (SnmpDeviceGroup)rows.Items[row].Value;
				rows.Items[row].Text = "Printers";
				Call(form, "listView_WorkstationGroups_ItemLabelEdit", "Routers", rows.Items[row], row, 0);
				Assert.Equal("Printers", SnmpDeviceGroup.Fetch(routers.ID).Name);
			}
		}

		[Fact]
		public void WhatIsAddedAtARootStaysThereAfterARestart()
		{
			using (Form form = ShowMainWindow())
			{
				Add(form, Node(form, "WORKSTATIONS"), "menuItem6", "Sales");
				Add(form, Node(form, "EMPLOYEES"), "menuItem11", "Staff");
				// a group's menu, then the root's: the new group's parent is the root, not the group
				RightClick(form, Node(form, "WORKSTATIONS", "Sales"));
				RightClick(form, Node(form, "WORKSTATIONS"));
				Add(form, Node(form, "WORKSTATIONS"), "menuItem6", "Top");
				RightClick(form, Node(form, "EMPLOYEES", "Staff"));
				RightClick(form, Node(form, "EMPLOYEES"));
				Add(form, Node(form, "EMPLOYEES"), "menuItem11", "Team");
				Add(form, Node(form, "WORKSTATIONS"), "menuItem3", "PC1");
				Add(form, Node(form, "EMPLOYEES"), "menuItem10", "Ann");
			}
			using (Form form = ShowMainWindow())
			{
				Assert.Equal("12{" + Environment.MachineName + "};Sales;Top;PC1", Names(Node(form, "WORKSTATIONS")));
				Assert.Equal("12{" + Environment.UserName + "};Staff;Team;Ann", Names(Node(form, "EMPLOYEES")));
			}
		}

		[Fact]
		public void CtrlClickChoosesEmployeesOfTwoGroupsForTheEmployeeMenu()
		{
			using (Form form = ShowMainWindow())
			{
				Add(form, Node(form, "EMPLOYEES"), "menuItem11", "Staff");
				Add(form, Node(form, "EMPLOYEES", "Staff"), "menuItem10", "Ann");
				TreeView tree = Field<TreeView>(form, "treeView");
				tree.SelectedNode = Node(form, "EMPLOYEES", "12", Environment.UserName);
				// the tree's own selection, as a click with Ctrl down makes it
				Ctrl(tree, true);
				typeof(System.Windows.Forms.TreeView).GetProperty("SelectedNode").SetValue(tree, Node(form, "EMPLOYEES", "Staff", "Ann"));
				Ctrl(tree, false);
				RightClick(form, Node(form, "EMPLOYEES", "Staff", "Ann"));
				Assert.Equal(new[] { "Ann", Environment.UserName },
					Field<WorkTracer.Reporting.EmployeeReportMenu>(form, "EmployeeReportMenuPlugin").EmployeeList.Cast<Employee>().Select(e => e.DisplayName).OrderBy(n => n));
			}
		}

		[Fact]
		public void TheIpScansSnmpDeviceIsStoredOnce()
		{
			using (Form form = ShowMainWindow())
			{
				int imports = 0;
				EventHandler imported = delegate { imports++; };
				Data.WorkTracerDataBaseTools.DBUpdated += imported;
				try
				{
					// the IP scan's "add to SNMP devices", twice: the second import finds the device stored by the first
					for (int scan = 1; scan <= 2; scan++)
					{
						SnmpDevice found = SnmpDevice.CreateInstance();
						found.IP = "127.0.0.1";
						found.DisplayName = "localhost";
						Data.WorkTracerDataBaseTools.OnSnmpDevicesImport(new System.Collections.Generic.List<Data.ISnmpDevice> { found }, "Scan");
						Assert.True(WaitFor(() => imports == scan));
					}
				}
				finally
				{
					Data.WorkTracerDataBaseTools.DBUpdated -= imported;
				}
				Assert.Equal(1, new Query(SnmpDevice.TypeObject).QueryRowsCount());
				Assert.Single(SnmpDeviceGroup.FetchByName("Scan", 0).SnmpDevices);
			}
		}

		[Fact]
		public void TheAboutBoxShowsAtTheStartUntilItsBoxIsUnchecked()
		{
			int shown = 0;
			Action<Form> close = AboutBoxAtStart;
			AboutBoxAtStart = about =>
			{
				shown++;
				Field<CheckBox>(about, "ch_ShowAtStartup").Checked = false;
				about.Close();
			};
			try
			{
				for (int start = 0; start < 2; start++)
					using (Form form = ShowMainWindow())
					{
						form.Close();
					}
			}
			finally
			{
				AboutBoxAtStart = close;
			}
			Assert.Equal(1, shown);
		}

		[Fact]
		public void AStationOrEmployeeDraggedOntoAnotherGroupIsStoredThere()
		{
			using (Form form = ShowMainWindow())
			{
				Add(form, Node(form, "WORKSTATIONS"), "menuItem6", "Sales");
				Add(form, Node(form, "WORKSTATIONS"), "menuItem6", "Office");
				Add(form, Node(form, "WORKSTATIONS", "Sales"), "menuItem3", "PC1");
				Add(form, Node(form, "EMPLOYEES"), "menuItem11", "Staff");
				Add(form, Node(form, "EMPLOYEES", "Staff"), "menuItem10", "Ann");
				Drag(form, Node(form, "WORKSTATIONS", "Sales", "PC1"), Node(form, "WORKSTATIONS", "Office"));
				Drag(form, Node(form, "EMPLOYEES", "Staff", "Ann"), Node(form, "EMPLOYEES", "12"));
				Assert.Equal("12{" + Environment.MachineName + "};Sales;Office{PC1}", Names(Node(form, "WORKSTATIONS")));
			}
			using (Form form = ShowMainWindow())
			{
				Assert.Equal("12{" + Environment.MachineName + "};Office{PC1};Sales", Names(Node(form, "WORKSTATIONS")));
				Assert.Equal("12{" + Environment.UserName + ";Ann};Staff", Names(Node(form, "EMPLOYEES")));
			}
		}
	}
}
