using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using WorkTracer.Windows.Forms;
using WorkTracerPlugins.Workstation;
using WorkTracerPlugins.Workstation.Dialogs;
using Xunit;
using static WorkTracer.Tests.WindowTestTools;
using Button = System.Windows.Forms.Button;
using ListView = WorkTracer.Windows.Forms.ListView;
using Timer = System.Windows.Forms.Timer;
using TreeView = WorkTracer.Windows.Forms.TreeView;

namespace WorkTracer.Tests
{
	/// <summary>The main window's way to the IP scan and the plugin pages, the plugins' menus and the RDP page's disconnect.</summary>
	public class WorkstationAndNetworkToolsTests
	{
		static readonly Type mainForm = MainWindow;

		/// <summary>Runs the action (which opens a modal window) and hands the first open form of type T to inspect, then closes it.</summary>
		static void WhileModal<T>(Action open, Action<T> inspect) where T : Form
		{
			WhileModal(open, inspect, f => true);
		}

		static void WhileModal<T>(Action open, Action<T> inspect, Func<T, bool> which) where T : Form
		{
			using (Timer timer = new Timer { Interval = 100 })
			{
				timer.Tick += delegate
				{
					T form = Application.OpenForms.OfType<T>().FirstOrDefault(which);
					if (form == null)
						return;
					timer.Stop();
					inspect(form);
					form.Close();
				};
				timer.Start();
				open();
			}
		}

		[Fact]
		public void TheSnmpTreeMenuOpensTheIpScanWithTheSnmpQuery()
		{
			using (Form form = (Form)Activator.CreateInstance(mainForm, true))
			{
				form.Show();
				bool? resolveSnmp = null;
				WhileModal<DlgIpScan>(() => ((ToolStripMenuItem)Field(form, "toolStripMenuItem29")).PerformClick(),
					dlg => resolveSnmp = ((CheckBox)Field(dlg, "checkBoxResolveSnmp")).Checked);
				Assert.True(resolveSnmp);
			}
		}

		[Fact]
		public void ADoubleClickOnAPluginRowOpensThatPluginsPage()
		{
			using (Form form = (Form)Activator.CreateInstance(mainForm, true))
			{
				form.Show();
				TreeView tree = (TreeView)Field(form, "treeView");
				tree.SelectedNode = tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "PLUGINS");
				ListView list = (ListView)Field(form, "listView_WorkstationGroups");
				int row = Enumerable.Range(0, list.Items.Count).Single(i => list.Items[i].Text == "P_Ping");

				mainForm.GetMethod("listView_WorkstationGroups_MouseDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic)
					.Invoke(form, new object[] { list.Items[row], row, 0, System.Drawing.Rectangle.Empty });
				Application.DoEvents();
				TreeNodeEx selected = (TreeNodeEx)tree.SelectedNode;
				Assert.IsType<PingPage>(selected.Value);
				Assert.True(((Control)selected.Value).Visible);
			}
		}

		[Fact]
		public void TheSnmpDeviceNetworkMenuPingsItsOneDevice()
		{
			WorkTracer.Plugin.SnmpDeviceMenuPlugin plugin = Kernel.GetSnmpDeviceActionPlugins().Single(p => p is WorkTracerPlugins.SnmpDevice.SnmpDeviceNetworkMenu);
			ToolStripMenuItem menu = plugin.MenuItem;
			Assert.IsType<ToolStripSeparator>(menu.DropDownItems[4]);
			using (ContextMenuStrip strip = new ContextMenuStrip())
			{
				strip.Items.Add(menu);
				strip.Show(0, 0);
				plugin.SnmpDeviceList.Clear();
				menu.ShowDropDown();
				Assert.False(menu.DropDownItems[0].Enabled);
				menu.HideDropDown();

				CyraTia.DataBase.SnmpDevice device = new CyraTia.DataBase.SnmpDevice();
				device.IP = "127.0.0.1";
				plugin.SnmpDeviceList.Add(device);
				menu.ShowDropDown();
				Assert.True(menu.DropDownItems[0].Enabled);
				menu.DropDownItems[0].PerformClick();
			}
			DlgPing ping = Application.OpenForms.OfType<DlgPing>().Single();
			try
			{
				RichTextBox output = (RichTextBox)Field(ping, "txt_Output");
				Assert.True(WaitFor(() => output.Text.Contains("127.0.0.1"), 10000), output.Text);
			}
			finally
			{
				ping.Close();
			}
		}

		[Fact]
		public void TheRemoteDesktopPageShowsASessionThatTheControlEndsDisconnected()
		{
			string[] names;
			System.Drawing.Image[] icons;
			Kernel.GetWorkstationPlugins(out names, out icons);
			using (Form host = new Form())
			{
				WorkTracer.Plugin.WorkstationControlPlugin page = Kernel.CreateWorkstationPlugin(names.Single(n => n.StartsWith("TERMINAL_SERVICES_PLUGIN_TITLE")));
				host.Controls.Add(page);
				// the table of sessions is keyed by the DNS name, the control connects to the address (a name no other test
				// pings, so the check of the host is not answered from its cache with the name itself)
				page.WorkstationInfo = PluginReportsTests.StoredWorkstation.Create("LOCALHOST");
				host.Show();
				Button console = (Button)Field(page, "consoleButton");
				Control panel = (Control)Field(page, "panel1");
				console.PerformClick();
				AxMSTSCLib.AxMsRdpClient2 rdp = panel.Controls.OfType<AxMSTSCLib.AxMsRdpClient2>().Single();
				Assert.NotEqual("LOCALHOST", rdp.Server);

				rdp.Disconnect();
				Assert.DoesNotContain(rdp, panel.Controls.OfType<Control>());
				Assert.True(console.Enabled);
				Assert.False(((Button)Field(page, "disconnectButton")).Enabled);
				Assert.True(((Control)Field(page, "panel2")).Visible);

				console.PerformClick();
				Assert.Equal(1, panel.Controls.OfType<AxMSTSCLib.AxMsRdpClient2>().Single().Connected);
			}
		}

		[Fact]
		public void TheServicesMenuCopiesTheSelectedService()
		{
			string file = Path.Combine(Path.GetTempPath(), "services-copy-" + Guid.NewGuid().ToString("N") + ".db");
			Torbetra.Configuration.FreeAllConnections();
			Torbetra.Configuration.ConnectionString = "Data Source=" + file + ";Version=3;FailIfMissing=False;UseUTF16Encoding=True;";
			try
			{
				CyraTia.DataBase.BaseObject.CreateAllObjects();
				CyraTia.DataBase.Workstation ws = CyraTia.DataBase.Workstation.CreateInstance();
				ws.DisplayName = "PC-05";
				ws.Save();
				ws.Services = new string[] { "DisplayName=Print Spooler\nName=Spooler\nState=Stopped\nStartMode=Auto\n" };
				using (Form host = new Form())
				{
					WorkstationServicesPage page = new WorkstationServicesPage();
					host.Controls.Add(page);
					host.Show();
					page.WorkstationInfo = ws;

					((ListView)Field(page, "listView_services")).Selection.ItemIndex = 0;
					System.Windows.Forms.ContextMenu menu = (System.Windows.Forms.ContextMenu)Field(page, "contextMenu_list");
					menu.MenuItems.Cast<System.Windows.Forms.MenuItem>().Single(m => m.Text == "Копировать").PerformClick();
					Assert.Contains("Name=Spooler", Clipboard.GetText());
				}
			}
			finally
			{
				Torbetra.Configuration.FreeAllConnections();
				System.Data.SQLite.SQLiteConnection.ClearAllPools();
				File.Delete(file);
			}
		}

		[Fact]
		public void AnErrorOnTheWindowThreadShowsTheException()
		{
			StringWriter log = new StringWriter();
			TextWriterTraceListener listener = new TextWriterTraceListener(log);
			Trace.Listeners.Add(listener);
			try
			{
				MethodInfo handler = mainForm.Assembly.GetType("WorkTracerConsole.Programm", true)
					.GetMethod("Application_ThreadException", BindingFlags.Static | BindingFlags.NonPublic);
				WhileModal<Form>(() => handler.Invoke(null, new object[] { null, new ThreadExceptionEventArgs(new InvalidOperationException("disk gone")) }),
					box => { }, f => f.GetType().Name == "MessageBoxForm");
				listener.Flush();
				Assert.Contains("System.InvalidOperationException: disk gone", log.ToString());
			}
			finally
			{
				Trace.Listeners.Remove(listener);
			}
		}
	}
}
