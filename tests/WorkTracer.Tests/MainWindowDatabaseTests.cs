using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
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
	/// The main window's add, rename and delete handlers on the local SQLite database (XDG_DATA_HOME in a temp folder),
	/// then a second main window on the same file.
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

		static string Names(TreeNode node)
		{
			return string.Join(";", node.Nodes.Cast<TreeNode>().Select(n => n.Text + (n.Nodes.Count > 0 ? "{" + Names(n) + "}" : "")));
		}

		[Fact]
		public void WhatTheMenusAddRenameAndDeleteIsShownAfterARestart()
		{
			using (Form form = (Form)Activator.CreateInstance(type, true))
			{
				form.Show();
				Application.DoEvents();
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
			using (Form form = (Form)Activator.CreateInstance(type, true))
			{
				form.Show();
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
			}
		}
	}
}
