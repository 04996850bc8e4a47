using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CyraTia.DataBase;
using WorkTracer.Windows.Forms;
using Button = System.Windows.Forms.Button;
using ComboBox = System.Windows.Forms.ComboBox;
using ContextMenu = System.Windows.Forms.ContextMenu;
using ListView = WorkTracer.Windows.Forms.ListView;
using Splitter = System.Windows.Forms.Splitter;
using TreeView = WorkTracer.Windows.Forms.TreeView;
using Xunit;
using static WorkTracer.Tests.WindowTestTools;

namespace WorkTracer.Tests
{
	/// <summary>
	/// The main window's menu bar and the jobs behind it, each from its item as a user clicks it, on the local SQLite
	/// database (XDG_DATA_HOME in a temp folder of the test).
	/// </summary>
	public class MainWindowMenuTests : IDisposable
	{
		static readonly Type type = MainWindow;
		readonly string oldDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
		readonly List<string> homes = new List<string>();
		readonly List<Exception> errors = new List<Exception>();

		public MainWindowMenuTests()
		{
			UseDatabase("a");
			WorkTracerConsole.Configuration.Settings.UseLocalDateBaseConnection = true;
			Application.ThreadException += Failed;
		}

		void Failed(object sender, ThreadExceptionEventArgs e)
		{
			errors.Add(e.Exception);
		}

		public void Dispose()
		{
			Application.ThreadException -= Failed;
			CloseDatabase();
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", oldDataHome);
			foreach (string home in homes)
				if (Directory.Exists(home))
					Directory.Delete(home, true);
		}

		/// <summary>The next window opens (or creates) the database in a folder of its own.</summary>
		string UseDatabase(string name)
		{
			CloseDatabase();
			string home = Path.Combine(Path.GetTempPath(), "main-menu-" + name + "-" + Guid.NewGuid().ToString("N"));
			homes.Add(home);
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
			return home;
		}

		static void CloseDatabase()
		{
			Processor.Default = Processor.Base;
			Torbetra.Configuration.FreeAllConnections();
			SQLiteConnection.ClearAllPools();
		}

		static TreeNodeEx Node(Form form, string root, params string[] path)
		{
			TreeNode node = Field<TreeView>(form, "treeView").Nodes.Cast<TreeNode>().Single(n => n.Text == root);
			foreach (string name in path)
				node = node.Nodes.Cast<TreeNode>().Single(n => n.Text == name);
			return (TreeNodeEx)node;
		}

		/// <summary>Clicks a menu item; each dialog it opens is handed to answer, which closes it.</summary>
		static void Click(Form form, string item, Action<Form> answer = null)
		{
			object menuItem = Field<object>(form, item);
			using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 })
			{
				timer.Tick += delegate
				{
					Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
					if (dialog != null && answer != null)
						answer(dialog);
				};
				timer.Start();
				if (menuItem is ToolStripItem)
					((ToolStripItem)menuItem).PerformClick();
				else
					((System.Windows.Forms.MenuItem)menuItem).PerformClick();
			}
		}

		/// <summary>Types the file name into Mono's file dialog and presses its Save or Open button.</summary>
		static void ChooseFile(Form dialog, string file)
		{
			dialog.Controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
			dialog.Controls.OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
		}

		static bool Written(string file)
		{
			try
			{
				return new BaseObjectList().ReadFromFile(file);
			}
			catch (Exception)
			{
				return false;
			}
		}

		[Fact]
		public void ThePcListExportedFromOneDatabaseIsImportedIntoAnother()
		{
			string file = Path.Combine(UseDatabase("export"), "pc-list");
			using (Form form = ShowMainWindow())
			{
				Workstation desk = Workstation.CreateInstance();
				desk.DisplayName = "Desk";
				desk.DnsName = "desk.example";
				desk.WorkstationGroupID = ((WorkstationGroup)Node(form, "WORKSTATIONS", "12").Value).ID;
				desk.Save();
				Click(form, "toolStripMenuItem14", dialog => ChooseFile(dialog, file));
				// the export writes in the background: until the file is written whole
				Assert.True(WaitFor(() => Written(file)));
			}

			UseDatabase("import");
			using (Form form = ShowMainWindow())
			{
				Assert.Null(Workstation.FetchByDnsName("desk.example"));
				Click(form, "toolStripMenuItem15", dialog => ChooseFile(dialog, file));
				// the import reopens the database: the tree shows the station
				Assert.True(WaitFor(() => Node(form, "WORKSTATIONS", "12").Nodes.Cast<TreeNode>().Any(n => n.Text == "Desk")));
				Assert.Equal("desk.example", ((Workstation)Node(form, "WORKSTATIONS", "12", "Desk").Value).DnsName);
			}
			Assert.Empty(errors);
		}

		[Fact]
		public void MonitoringShowsWhichWorkstationsAnswerPing()
		{
			using (Form form = ShowMainWindow())
			{
				WorkstationGroup group = (WorkstationGroup)Node(form, "WORKSTATIONS", "12").Value;
				foreach (string host in new[] { "127.0.0.2", "10.255.255.1" })
				{
					Workstation station = Workstation.CreateInstance();
					station.DisplayName = station.DnsName = host;
					station.WorkstationGroupID = group.ID;
					station.Save();
				}
				WorkTracer.Data.WorkTracerDataBaseTools.OnDBUpdated();
				TreeNodeEx up = Node(form, "WORKSTATIONS", "12", "127.0.0.2"), down = Node(form, "WORKSTATIONS", "12", "10.255.255.1");
				// a station whose state is not known yet is shown as not answering
				Assert.Equal(Field<int>(form, "imageNodeComputerOffline"), up.ImageIndex);

				Click(form, "toolStripMenuItem11");
				Assert.True(Field<ToolStripMenuItem>(form, "toolStripMenuItem11").Checked);
				// the ping loop gives the station that answers the computer image, the other keeps the offline one
				Hashtable power = Field<Hashtable>(form, "戫");
				Assert.True(WaitFor(() => up.ImageIndex == Field<int>(form, "imageNodeComputer") && power.Count == 3));
				Assert.Equal(Field<int>(form, "imageNodeComputerOffline"), down.ImageIndex);
				Assert.Equal((int)WorkTracer.Data.WorkstationPowerStateEnum.Shutdown, power[((Workstation)down.Value).ID]);

				Click(form, "toolStripMenuItem11");
				Assert.False(Field<bool>(form, "isWorkPing"));
			}
			Assert.Empty(errors);
		}
			[Fact]
		public void PageSelectionAndAConsoleUserAddedWhoIsListedAfterARestart()
		{
			int workstationPages = 0, employeePages = 0;
			using (Form form = ShowMainWindow())
			{
				Click(form, "toolStripMenuItem19", dialog => { workstationPages = Field<ListView>(dialog, "listView").Items.Count; dialog.Close(); });
				Click(form, "toolStripMenuItem20", dialog => { employeePages = Field<ListView>(dialog, "listView").Items.Count; dialog.Close(); });
				bool added = false;
				Click(form, "toolStripMenuItem21", dialog =>
				{
					if (dialog is DlgUserPassword)
					{
						Field<ComboBox>(dialog, "mCmbUser").Text = "operator";
						Field<TextBox>(dialog, "mTxtPassword").Text = "secret";
						Field<Button>(dialog, "mButOK").PerformClick();
					}
					else if (!added)
					{
						added = true;
						// the button opens the next dialog: after this tick, so that the timer answers that one too
						dialog.BeginInvoke((MethodInvoker)delegate { Field<Button>(dialog, "buttonAdd").PerformClick(); });
					}
					else
						dialog.Close();
				});
				form.Close();
			}
			Assert.NotEqual(0, workstationPages);
			Assert.NotEqual(0, employeePages);
			Kernel.SetUserPassword("operator", "operator", null);

			using (Form form = ShowMainWindow())
			{
				string[] users = null;
				Click(form, "toolStripMenuItem21", dialog =>
				{
					users = Field<ListView>(dialog, "listViewUsers").Items.Cast<ListView.Item>().Select(i => i.Text).ToArray();
					dialog.Close();
				});
				Assert.Contains("operator", users);
				form.Close();
			}
			Kernel.SetUserPassword("operator", "operator", null);
			Assert.Empty(errors);
		}

		[Fact]
		public void AboutAndTheEntryDialogOpenWithoutAnErrorAndTheHelpTextsPageShowsUnderSettings()
		{
			using (Form form = ShowMainWindow())
			{
				string about = null;
				Click(form, "toolStripMenuItem25", dialog => { about = dialog.Text; dialog.Close(); });
				Assert.StartsWith("About", about);
				// the about box with its "show at start" box: what the user leaves there is kept
				Click(form, "toolStripMenuItem32", dialog => { Field<CheckBox>(dialog, "ch_ShowAtStartup").Checked = false; dialog.Close(); });
				Assert.False(Field<bool>(form, "懅"));

				// a new computer account in a domain container: the entry dialog opens with the name box in focus
				TreeView tree = Field<TreeView>(form, "treeView");
				TreeNodeEx container = Node(form, "ACTIVEDIRECTORY").AddToNodes("OU", 11);
				tree.Focus();
				tree.SelectedNode = container;
				bool nameFocused = false;
				Click(form, "menuItem7", dialog => { nameFocused = Field<TextBox>(dialog, "ed_Name").Focused; dialog.DialogResult = DialogResult.Cancel; });
				Assert.True(nameFocused);

				tree.SelectedNode = Node(form, "TASKS", "About");
				Assert.True(Field<Control>(form, "pageAbout").Visible);
				Assert.Equal("CultureTextControl", Field<Control>(form, "pageAbout").GetType().Name);
			}
			Assert.Empty(errors);
		}

		[Fact]
		public void ARestartRestoresTheExpandedNodesAndTheSplitter()
		{
			using (Form form = ShowMainWindow())
			{
				Node(form, "WORKSTATIONS").Expand();
				Node(form, "WORKSTATIONS", "12").Expand();
				Node(form, "EMPLOYEES").Expand();
				Node(form, "ACTIVEDIRECTORY").Collapse();
				Field<Splitter>(form, "splitter1").SplitPosition = 321;
				form.Close();
			}
			using (Form form = ShowMainWindow())
			{
				Assert.True(Node(form, "WORKSTATIONS").IsExpanded);
				Assert.True(Node(form, "WORKSTATIONS", "12").IsExpanded);
				Assert.True(Node(form, "EMPLOYEES").IsExpanded);
				Assert.False(Node(form, "ACTIVEDIRECTORY").IsExpanded);
				Assert.Equal(321, Field<Splitter>(form, "splitter1").SplitPosition);
			}
		}

		[Fact]
		public void TheSnmpDevicePageSavesTheDevice()
		{
			using (Form form = ShowMainWindow())
			{
				SnmpDevice device = SnmpDevice.CreateInstance();
				device.DisplayName = "router";
				device.IP = "127.0.0.1";
				device.SnmpDeviceGroupID = ((SnmpDeviceGroup)Node(form, "SNMP_DEVICES", "12").Value).ID;
				device.Save();
				WorkTracer.Data.WorkTracerDataBaseTools.OnDBUpdated();
				Field<TreeView>(form, "treeView").SelectedNode = Node(form, "SNMP_DEVICES", "12", "router");
				Control page = Field<Control>(form, "pageSnmpDevice");
				Assert.True(page.Visible);
				Field<TextBox>(page, "mTbx_DisplayName").Text = "core router";
				Field<TextBox>(page, "mTbx_Community").Text = "watch";
				Field<Button>(page, "mBtn_OK").PerformClick();
				SnmpDevice saved = SnmpDevice.Fetch(device.ID);
				Assert.Equal("core router", saved.DisplayName);
				Assert.Equal("watch", saved.Community);
			}
		}

		[Fact]
		public void TheEmployeeListShowsAllAndDeletesAnEmployee()
		{
			using (Form form = ShowMainWindow())
			{
				TreeView tree = Field<TreeView>(form, "treeView");
				ListView list = Field<ListView>(form, "listView_EmployeeGroups");
				tree.SelectedNode = Node(form, "EMPLOYEES");
				Click(form, "menuItem19");
				Assert.True(Field<System.Windows.Forms.MenuItem>(form, "menuItem19").Checked);
				Assert.Equal(Environment.UserName, Assert.Single(list.Items.Cast<ListView.Item>()).Text);

				tree.SelectedNode = Node(form, "EMPLOYEES", "12");
				list.Focus();
				list.Selection.ItemIndex = 0;
				Click(form, "menuItem18", dialog => dialog.DialogResult = DialogResult.Yes);
				Assert.Empty(Node(form, "EMPLOYEES", "12").Nodes);
			}
			Assert.Empty(errors);
		}

		[Fact]
		public void TheViewMenuNavigatesAndTheActionsMenuJumpsToAStationAndOpensTheLicencePage()
		{
			using (Form form = ShowMainWindow())
			{
				TreeView tree = Field<TreeView>(form, "treeView");
				tree.SelectedNode = Node(form, "EMPLOYEES");
				tree.SelectedNode = Node(form, "REPORTS");
				Click(form, "toolStripMenuItem7");
				Assert.Equal("EMPLOYEES", tree.SelectedNode.Text);
				Click(form, "toolStripMenuItem8");
				Assert.Equal("REPORTS", tree.SelectedNode.Text);

				ContextMenu actions = Field<ContextMenu>(form, "menuTools");
				typeof(ContextMenu).GetMethod("OnPopup", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(actions, new object[] { EventArgs.Empty });
				Field<System.Windows.Forms.MenuItem>(form, "menuItem29").MenuItems.Cast<System.Windows.Forms.MenuItem>().Single(m => m.Text == "12").PerformClick();
				Assert.Same(Node(form, "WORKSTATIONS", "12"), tree.SelectedNode);

				// the licence jump: the settings node with its licence page
				Click(form, "toolStripMenuItem26");
				Assert.Equal("TASKS", tree.SelectedNode.Text);
				Assert.True(Field<Control>(Field<Control>(form, "pageConfigure"), "LicenseConfigPage").Visible);
				Click(form, "menuItemFile_Preferences");
				Assert.Equal("TASKS", tree.SelectedNode.Text);
			}
			Assert.Empty(errors);
		}
	}
}
