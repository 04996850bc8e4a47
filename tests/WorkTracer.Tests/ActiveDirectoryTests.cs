using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CyraTia.DataBase;
using WorkTracer.Windows.Forms;
using WorkTracer.Windows.Forms.AD;
using Timer = System.Windows.Forms.Timer;
using TreeView = WorkTracer.Windows.Forms.TreeView;
using ListView = WorkTracer.Windows.Forms.ListView;
using Xunit;
using static WorkTracer.Tests.WindowTestTools;

namespace WorkTracer.Tests
{
	/// <summary>
	/// Debian's slapd on 127.0.0.1:389 with the AD schema and a directory (Ldap/slapd.sh, Ldap/directory.ldif) in a
	/// temp folder, started and stopped by pid.
	/// </summary>
	public class LdapServer : IDisposable
	{
		readonly string dir = Path.Combine(Path.GetTempPath(), "slapd-" + Guid.NewGuid().ToString("N"));
		readonly int pid;

		public LdapServer() : this(Path.Combine(Path.GetDirectoryName(typeof(LdapServer).Assembly.Location), "Ldap", "directory.ldif")) { }

		protected LdapServer(string ldif)
		{
			ProcessStartInfo start = new ProcessStartInfo("/bin/sh", Path.Combine(Path.GetDirectoryName(typeof(LdapServer).Assembly.Location), "Ldap", "slapd.sh") + " " + dir + " " + ldif);
			start.UseShellExecute = false;
			using (System.Diagnostics.Process script = System.Diagnostics.Process.Start(start))
				script.WaitForExit();
			// the script returns once the server serves and has written its pid
			pid = int.Parse(File.ReadAllText(Path.Combine(dir, "slapd.pid")).Trim());
		}

		public void Dispose()
		{
			using (System.Diagnostics.Process slapd = System.Diagnostics.Process.GetProcessById(pid))
			{
				slapd.Kill();
				slapd.WaitForExit();
			}
			Directory.Delete(dir, true);
		}
	}

	/// <summary>
	/// The AD import dialogs on the directory of <see cref="LdapServer"/>, reached as the domain "localhost" of the
	/// Windows network stand-in's data file; the main window's imports store into the local database in a temp folder.
	/// </summary>
	public class ActiveDirectoryTests : LocalDatabaseTest, IClassFixture<LdapServer>
	{
		public ActiveDirectoryTests() : base(TempFolder("ad"))
		{
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, "network.txt"), "localhost localhost\n");
			Environment.SetEnvironmentVariable("WORKTRACER_NETWORK", Path.Combine(folder, "network.txt"));
			// the domain list of an earlier window of this process is cached
			typeof(WorkTracer.Network.BaseNetwork).GetField("_networkDomains", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		}

		public override void Dispose()
		{
			Environment.SetEnvironmentVariable("WORKTRACER_NETWORK", null);
			base.Dispose();
		}

		static string Names(TreeNodeCollection nodes)
		{
			return string.Join(";", nodes.Cast<TreeNode>().Select(n => n.Text + (n.Nodes.Count > 0 ? "{" + Names(n.Nodes) + "}" : "")));
		}

		/// <summary>
		/// Clicks the item and, once the dialog T is shown, chooses the domain "localhost" in its list (as a user's choice
		/// commits it), selects the tree's top node, clicks the select button and then OK; gives back the tree as it was listed.
		/// </summary>
		static string ChooseAll<T>(System.Windows.Forms.MenuItem item, string combo, string tree, string select, string ok, out T shown) where T : Form
		{
			string listed = null;
			T found = null;
			using (Timer timer = new Timer { Interval = 100 })
			{
				timer.Tick += delegate
				{
					T dialog = Application.OpenForms.OfType<T>().FirstOrDefault();
					if (dialog == null || !dialog.Visible)
						return;
					System.Windows.Forms.ComboBox domains = (System.Windows.Forms.ComboBox)Field(dialog, combo);
					int index = domains.Items.IndexOf("localhost");
					if (index < 0)
						return;
					timer.Stop();
					found = dialog;
					domains.SelectedIndex = index;
					typeof(System.Windows.Forms.ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(domains, new object[] { EventArgs.Empty });
					TreeView view = (TreeView)Field(dialog, tree);
					listed = Names(view.Nodes);
					view.SelectedNode = view.Nodes[0];
					((System.Windows.Forms.Button)Field(dialog, select)).PerformClick();
					((System.Windows.Forms.Button)Field(dialog, ok)).PerformClick();
				};
				timer.Start();
				item.PerformClick();
			}
			shown = found;
			return listed;
		}

		[Fact]
		public void TheComputersImportListsTheDomainsComputersAndStoresThemInTheGroupsOfTheirUnits()
		{
			int updates = 0;
			EventHandler updated = delegate { updates++; };
			using (Form form = ShowMainWindow())
			{
				// after the window's own refresh: the import on its pool thread tells each stored computer and its end
				WorkTracer.Data.WorkTracerDataBaseTools.DBUpdated += updated;
				string listed = ChooseAll<ADComputersImport>((System.Windows.Forms.MenuItem)Field(form, "menuItemTools_AdConnectToOrganizationalUnit"),
					"comboBoxDomains", "listView1", "buttonExplore", "big_buttonOk", out _);
				// the computer in the organizational unit is listed in it
				Assert.Equal("localhost:389{dc=local{dc=corp{cn=WS1;ou=Servers{cn=SRV1}}}}", listed);
				TreeNode root = ((TreeView)Field(form, "treeView")).Nodes.Cast<TreeNode>().Single(n => n.Text == "WORKSTATIONS");
				Assert.True(WaitFor(() => Names(root.Nodes) == "12{" + Environment.MachineName + "};Servers{cn=SRV1};cn=WS1"), Names(root.Nodes));
				Workstation server = Workstation.Fetch(Workstation.FetchByDnsName("srv1.corp.local").ID);
				Assert.Equal("Windows Server 2019 Standard", server.OS);
				// the computer outside any unit goes to the group whose name is hidden (empty): none, so the root
				Assert.Equal(0, Workstation.FetchByDnsName("ws1.corp.local").WorkstationGroupID);
				Assert.True(WaitFor(() => updates == 3));
				WorkTracer.Data.WorkTracerDataBaseTools.DBUpdated -= updated;
			}
		}

		[Fact]
		public void TheUsersImportListsTheDomainsUsersAndStoresThemAsEmployees()
		{
			using (Form form = ShowMainWindow())
			{
				string listed = ChooseAll<ADUsersImport>((System.Windows.Forms.MenuItem)Field(form, "menuItemTools_AdConnectToDomain"),
					"ComboLoadADDomains", "TreeADDomains", "ButtonCheckForSelectAll", "ButtonOK", out _);
				Assert.Equal("localhost:389{dc=local{dc=corp{ou=Staff{cn=John Smith};cn=Anna Lee}}}", listed);
				TreeNode root = ((TreeView)Field(form, "treeView")).Nodes.Cast<TreeNode>().Single(n => n.Text == "EMPLOYEES");
				// the user outside any unit goes to the group whose name is hidden ("13")
				Assert.Equal("12{" + Environment.UserName + "};13{Anna Lee};Staff{John Smith}", Names(root.Nodes));
				Employee john = Employee.Fetch(Employee.FetchByAccount("jsmith").ID);
				Assert.Equal(new[] { "John", "Smith", "Room 12" }, new[] { john.FirstName, john.LastName, john.Office });
			}
		}

		[Fact]
		public void ThePrintersImportOfThePrintersPageAddsTheDomainsPrinterToTheWorkstation()
		{
			// the page of a workstation on the WMI stand-in
			using (WmiPagesTests wmi = new WmiPagesTests())
			{
				wmi.Data("<class name='Win32_Printer'/>");
				WorkTracerPlugins.Workstation.WorkstationPrintersPage page = wmi.Page<WorkTracerPlugins.Workstation.WorkstationPrintersPage>();
				page.WorkstationInfo = wmi.ws;
				// its constructor sets the load dialog's filter from the text table
				string listed = ChooseAll<ADPrintersImport>((System.Windows.Forms.MenuItem)Field(page, "menuItemImport"),
					"cmbDomain", "tvPrinters", "btnRemove", "btnOk", out _);
				Assert.Equal("localhost:389{dc=local{dc=corp{ou=Servers{cn=Printer1;cn=Printer2}}}}", listed);
				// the directory's UNC names are added as the station's printer connections, which the page then lists
				ListView list = (ListView)Field(page, "listView");
				Assert.True(WaitFor(() => list.Items.Count == 2, 15000));
				Assert.Equal(new[] { @"\\srv1.corp.local\Printer1", @"\\srv1.corp.local\Printer2" }, new[] { list.Items[0, 0].Text, list.Items[1, 0].Text }.OrderBy(s => s));
			}
		}
	}
}
