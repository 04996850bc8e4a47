using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CyraTia.DataBase;
using WorkTracer.Reporting;
using WorkTracer.Windows.Forms;
using Timer = System.Windows.Forms.Timer;
using ListView = WorkTracer.Windows.Forms.ListView;
using TreeView = WorkTracer.Windows.Forms.TreeView;
using ComboBox = System.Windows.Forms.ComboBox;
using Xunit;

namespace WorkTracer.Tests
{
	/// <summary>
	/// The main window's report and find template menus (REPORTS, SEARCHING), their editors and the search run, on the
	/// local SQLite database and the template folders in a temp folder.
	/// </summary>
	public class MainWindowTemplateTests : LocalDatabaseTest
	{
		readonly string oldAppData = Kernel.LocalAppDataDir;
		readonly Form form;
		readonly TreeView tree;

		public MainWindowTemplateTests() : base(TempFolder("main-templates"))
		{
			Directory.CreateDirectory(folder);
			Kernel.LocalAppDataDir = Path.Combine(folder, "app");
			form = WindowTestTools.ShowMainWindow();
			tree = Field<TreeView>("treeView");
			tree.Focus();
		}

		public override void Dispose()
		{
			foreach (Form other in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList())
				other.Dispose();
			form.Dispose();
			Kernel.LocalAppDataDir = oldAppData;
			base.Dispose();
		}

		T Field<T>(string name)
		{
			return (T)type.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		}

		TreeNodeEx Node(string root, params string[] path)
		{
			TreeNode node = tree.Nodes.Cast<TreeNode>().Single(n => n.Text == root);
			foreach (string name in path)
				node = node.Nodes.Cast<TreeNode>().Single(n => n.Text == name);
			return (TreeNodeEx)node;
		}

		string Names(string root)
		{
			return string.Join(";", Node(root).Nodes.Cast<TreeNode>().Select(n => n.Text));
		}

		/// <summary>Selects the node, clicks the menu item and, while a dialog of the given type is open, answers it.</summary>
		void Click(TreeNode node, System.Windows.Forms.MenuItem item, Action<Form> answer = null)
		{
			tree.Focus();
			tree.SelectedNode = node;
			using (Timer timer = new Timer { Interval = 100 })
			{
				timer.Tick += delegate
				{
					foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f != form && f.Visible).ToList())
					{
						timer.Stop();
						answer(dialog);
					}
				};
				if (answer != null)
					timer.Start();
				item.PerformClick();
			}
		}

		void Click(TreeNode node, string item, Action<Form> answer = null)
		{
			Click(node, Field<System.Windows.Forms.MenuItem>(item), answer);
		}

		static void Yes(Form dialog)
		{
			dialog.DialogResult = DialogResult.Yes;
		}

		/// <summary>Answers a file dialog with the file name.</summary>
		static Action<Form> File(string path)
		{
			return dialog =>
			{
				dialog.Controls.OfType<ComboBox>().Single(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
				dialog.AcceptButton.PerformClick();
			};
		}

		void Rename(TreeNode node, string name)
		{
			type.GetMethod("TreeView1_AfterLabelEdit", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, new NodeLabelEditEventArgs(node, name) });
			node.Text = name;
		}

		static ListView List(object page)
		{
			return (ListView)page.GetType().GetField("listView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
		}

		[Fact]
		public void AReportTemplateIsAddedRenamedShownEditedExportedDeletedAndImported()
		{
			string file = Path.Combine(folder, "Stations.xml");
			// the first add item makes a table report, its fields show on the report page
			Click(Node("REPORTS"), Field<System.Windows.Forms.MenuItem>("menuItemMSWord").MenuItems[0]);
			Rename(tree.SelectedNode, "Stations");
			ListView page = List(Field<object>("pageReport"));
			Assert.Equal(10, page.Items.Count);
			Assert.Equal("IP Address", page.Items[0, 1].Text);

			// the editor shows the same fields, a title edited there is saved and shown on the page
			int fields = 0;
			Click(Node("REPORTS", "Stations"), "menuItemMSExcel", editor =>
			{
				ListView list = (ListView)editor.GetType().GetField("listView1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(editor);
				fields = list.Items.Count;
				list.Items[0, 1].Text = "Address";
				editor.AcceptButton.PerformClick();
			});
			Assert.Equal(10, fields);
			Assert.Equal("Address", page.Items[0, 1].Text);

			Click(Node("REPORTS", "Stations"), "menuItem36", File(file));
			Click(Node("REPORTS", "Stations"), "menuItem5", Yes);
			Assert.Equal("", Names("REPORTS"));
			Click(Node("REPORTS"), "menuItem37", File(file));
			Assert.Equal("Stations", Names("REPORTS"));
			Assert.Equal(ReportTemplate.ReportType.Tables, ReportTemplate.GetReportTemplateType("Stations"));
		}

		[Fact]
		public void AFindTemplateIsAddedRenamedExportedDeletedImportedAndOfferedToTheWorkstations()
		{
			string file = Path.Combine(folder, "Servers.find");
			System.Windows.Forms.MenuItem find = Field<System.Windows.Forms.MenuItem>("menuItem40");
			Click(Node("SEARCHING"), "menuItem22");
			Rename(tree.SelectedNode, "Servers");
			Assert.Equal("Servers", Names("SEARCHING"));
			Click(Node("SEARCHING", "Servers"), "menuItem46", File(file));
			Click(Node("SEARCHING", "Servers"), "menuItem24", Yes);
			Assert.Equal("", Names("SEARCHING"));
			Assert.Empty(find.MenuItems);
			Click(Node("SEARCHING"), "menuItem47", File(file));
			Assert.Equal("Servers", Names("SEARCHING"));
			Assert.Equal("Servers", find.MenuItems.Cast<System.Windows.Forms.MenuItem>().Single().Text);
			// a window opened later lists it from the start
			using (Form second = WindowTestTools.ShowMainWindow())
			{
				TreeView secondTree = (TreeView)type.GetField("treeView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(second);
				Assert.Equal("Servers", secondTree.Nodes.Cast<TreeNode>().Single(n => n.Text == "SEARCHING").Nodes.Cast<TreeNode>().Single().Text);
			}
		}

		[Fact]
		public void RunningAFindTemplateOnAGroupListsItsWorkstationsWithTheTemplateFields()
		{
			Click(Node("WORKSTATIONS"), "menuItem6");
			Rename(tree.SelectedNode, "Office");
			foreach (string name in new[] { "PC1", "PC2" })
			{
				Click(Node("WORKSTATIONS", "Office"), "menuItem3");
				Rename(tree.SelectedNode, name);
			}
			Click(Node("SEARCHING"), "menuItem22");
			Rename(tree.SelectedNode, "Servers");
			// the find template form saves the fields checked in its tree
			Click(Node("SEARCHING", "Servers"), "menuItem23", editor =>
			{
				TreeView fields = editor.Controls.OfType<TreeView>().Single();
				fields.Nodes[0].Nodes[0].Checked = true;
				editor.AcceptButton.PerformClick();
			});
			// opened again, it ticks the saved field in its tree
			bool ticked = false;
			Click(Node("SEARCHING", "Servers"), "menuItem23", editor =>
			{
				ticked = editor.Controls.OfType<TreeView>().Single().Nodes[0].Nodes[0].Checked;
				editor.Close();
			});
			Assert.True(ticked);

			// a right click on the group takes its workstations, the find submenu runs the template on them
			type.GetMethod("SetWorkstationListsFromNode", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { Node("WORKSTATIONS", "Office") });
			Field<System.Windows.Forms.MenuItem>("menuItem40").MenuItems[0].PerformClick();
			Form search = Application.OpenForms.Cast<Form>().Single(f => f.GetType().Name == "SearchForm");
			ListView list = List(search.GetType().GetField("searchPage").GetValue(search));
			Assert.Equal(2, list.Columns.Count);
			Assert.Equal(new[] { "PC1", "PC2" }, Enumerable.Range(0, list.Items.Count).Select(i => list.Items[i, 0].Text).OrderBy(n => n));
		}
	}
}
