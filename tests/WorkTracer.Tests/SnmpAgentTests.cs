using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CyraTia.DataBase;
using WorkTracer.Windows.Forms;
using ListView = WorkTracer.Windows.Forms.ListView;
using TreeView = WorkTracer.Windows.Forms.TreeView;
using Xunit;
using static WorkTracer.Tests.WindowTestTools;

namespace WorkTracer.Tests
{
	/// <summary>Debian's snmpd on 127.0.0.1:161 with its own configuration, started and stopped by pid.</summary>
	public class SnmpAgent : IDisposable
	{
		public const string SystemName = "worktracer-agent";
		readonly string dir = Path.Combine(Path.GetTempPath(), "snmpd-" + Guid.NewGuid().ToString("N"));
		readonly System.Diagnostics.Process agent;

		public SnmpAgent()
		{
			Directory.CreateDirectory(dir);
			File.WriteAllText(Path.Combine(dir, "snmpd.conf"), "rocommunity public 127.0.0.1\nsysName " + SystemName + "\n");
			ProcessStartInfo start = new ProcessStartInfo("/usr/sbin/snmpd", "-f -Ln -C -c " + Path.Combine(dir, "snmpd.conf") + " udp:127.0.0.1:161");
			start.UseShellExecute = false;
			start.EnvironmentVariables["SNMP_PERSISTENT_DIR"] = dir;
			agent = System.Diagnostics.Process.Start(start);
			// ready when the loopback port 161 (0x00A1) is bound
			for (int i = 0; i < 100 && !File.ReadAllText("/proc/net/udp").Contains("0100007F:00A1"); i++)
				System.Threading.Thread.Sleep(50);
		}

		public void Dispose()
		{
			agent.Kill();
			agent.WaitForExit();
			Directory.Delete(dir, true);
		}
	}

	/// <summary>
	/// SNMP devices read through the wsnmp32 stand-in (stubs/native) from the real agent: the device page's update
	/// button, the group's refresh item, and a device that does not answer; on the local database in a temp folder.
	/// The IP scan's SNMP column, read through the network component's stand-in (stubs/RenneVan).
	/// </summary>
	public class SnmpAgentTests : LocalDatabaseTest, IClassFixture<SnmpAgent>
	{
		public SnmpAgentTests() : base(TempFolder("snmp-db"))
		{
		}

		static TreeNodeEx Node(Form form, params string[] path)
		{
			TreeNode node = Field<TreeView>(form, "treeView").Nodes.Cast<TreeNode>().Single(n => n.Text == "SNMP_DEVICES");
			foreach (string name in path)
				node = node.Nodes.Cast<TreeNode>().Single(n => n.Text == name);
			return (TreeNodeEx)node;
		}

		/// <summary>Right-clicks the node (the menu fills its device list) and clicks the menu's item.</summary>
		static void MenuClick(Form form, TreeNode node, string item)
		{
			TreeView tree = Field<TreeView>(form, "treeView");
			tree.Focus();
			tree.SelectedNode = node;
			type.GetMethod("treeView_MouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form,
				new object[] { tree, new MouseEventArgs(MouseButtons.Right, 1, node.Bounds.X + 2, node.Bounds.Y + 2, 0) });
			Field<ContextMenuStrip>(form, "contextMenuStripEmployeeDir").Close();
			Field<ToolStripMenuItem>(form, item).PerformClick();
		}

		/// <summary>Clicks the menu's "add" item on the node and gives the new node the name typed in.</summary>
		static TreeNodeEx Add(Form form, TreeNode parent, string item, string name)
		{
			MenuClick(form, parent, item);
			TreeNodeEx node = (TreeNodeEx)Field<TreeView>(form, "treeView").SelectedNode;
			type.GetMethod("TreeView1_AfterLabelEdit", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, new NodeLabelEditEventArgs(node, name) });
			node.Text = name;
			return node;
		}

		static SnmpDevice AddDevice(Form form, TreeNode group, string name, string community)
		{
			SnmpDevice device = (SnmpDevice)Add(form, group, "toolStripMenuItem2", name).Value;
			device.IP = "127.0.0.1";
			device.Community = community;
			device.Save();
			return device;
		}

		static string ShownSystemName(Form form)
		{
			ListView info = Field<ListView>(Field<object>(form, "pageSnmpDevice"), "mInfoList");
			return Enumerable.Range(0, info.Items.Count).Where(i => info.Items[i, 0].Text == "sysName").Select(i => info.Items[i, 1].Text).SingleOrDefault();
		}

		[Fact]
		public void TheDevicePagesUpdateButtonShowsTheAgentsSystemNameAndARestartShowsItAgain()
		{
			using (Form form = ShowMainWindow())
			{
				AddDevice(form, Add(form, Node(form), "toolStripMenuItem1", "Routers"), "core", "public");
				Field<TreeView>(form, "treeView").SelectedNode = Node(form, "Routers", "core");
				Assert.Null(ShownSystemName(form));

				// the interfaces tab's update button
				object page = Field<object>(form, "pageSnmpDevice");
				Field<System.Windows.Forms.TabControl>(page, "tabControl").SelectedTab = Field<TabPage>(page, "mTbpg_Info");
				Field<System.Windows.Forms.Button>(page, "mBtn_AddToCalc").PerformClick();
				Assert.Equal(SnmpAgent.SystemName, ShownSystemName(form));
				Assert.True(Field<System.Windows.Forms.Button>(page, "mBtn_AddToCalc").Enabled);
			}
			using (Form form = ShowMainWindow())
			{
				Field<TreeView>(form, "treeView").SelectedNode = Node(form, "Routers", "core");
				Assert.Equal(SnmpAgent.SystemName, ShownSystemName(form));
			}
		}

		[Fact]
		public void TheGroupsRefreshReadsAndStoresEveryDeviceOfTheGroup()
		{
			using (Form form = ShowMainWindow())
			{
				TreeNode group = Add(form, Node(form), "toolStripMenuItem1", "Switches");
				SnmpDevice first = AddDevice(form, group, "first", "public");
				SnmpDevice second = AddDevice(form, group, "second", "");   // no community: "public"
				SnmpDevice other = AddDevice(form, Add(form, Node(form), "toolStripMenuItem1", "Printers"), "other", "public");

				// a group with no device first: its refresh ends, so the next one runs
				foreach (TreeNode refreshed in new[] { Add(form, Node(form), "toolStripMenuItem1", "Empty"), group })
				{
					MenuClick(form, refreshed, "toolStripMenuItem30");
					for (int i = 0; i < 400 && (Field<System.Threading.Thread>(form, "threadSnmpDevices").IsAlive
						|| AsyncCallsCache.Check(type.ToString(), StringDecoder.Decode(""))); i++)
					{
						Application.DoEvents();
						System.Threading.Thread.Sleep(50);
					}
				}
				BaseObject.FetchCacheClear();
				Assert.Contains("sysName=\"" + SnmpAgent.SystemName + "\"", SnmpDevice.Fetch(first.ID).XmlContent);
				Assert.Contains("sysName=\"" + SnmpAgent.SystemName + "\"", SnmpDevice.Fetch(second.ID).XmlContent);
				Assert.Null(SnmpDevice.Fetch(other.ID).XmlContent);
			}
		}

		[Fact]
		public void TheIpScansSnmpColumnShowsTheAgentsSystemNameAndZeroWhereNoAgentAnswers()
		{
			// as the SNMP menu's IP scan opens it (ShowWorkstationNetDlg), over the agent's address and one without an agent
			using (WorkTracerPlugins.Workstation.Dialogs.DlgIpScan dlg = new WorkTracerPlugins.Workstation.Dialogs.DlgIpScan { checkBoxResolveSnmp = { Checked = true } })
			{
				dlg.Show();
				Field<WorkTracer.Windows.Forms.Controls.IPEditBox>(dlg, "maskedTextBoxIPStart").IP = (uint)System.Net.IPAddress.Parse("127.0.0.1").Address;
				Field<WorkTracer.Windows.Forms.Controls.IPEditBox>(dlg, "maskedTextBoxIPEnd").IP = (uint)System.Net.IPAddress.Parse("127.0.0.2").Address;
				Field<System.Windows.Forms.Button>(dlg, "buttonStart").PerformClick();

				ListView list = Field<ListView>(dlg, "listViewResult");
				Func<int, string> row = i => list.Items[i, 0].Text + " " + list.Items[i, 2].Text;
				Assert.True(WaitFor(() => list.Items.Count == 2 && row(0) == "127.0.0.1 " + SnmpAgent.SystemName && row(1) == "127.0.0.2 0", 15000),
					string.Join(", ", Enumerable.Range(0, list.Items.Count).Select(row)));
				Assert.Equal(Field<int>(dlg, "imageSnmp"), list.Items[0, 0].ImageIndex);
				Assert.NotEqual(Field<int>(dlg, "imageSnmp"), list.Items[1, 0].ImageIndex);
			}
		}

		[Fact]
		public void ADeviceThatDoesNotAnswerGetsTheErrorInsteadOfItsName()
		{
			SnmpDevice device = new SnmpDevice();
			device.IP = "127.0.0.1";
			device.Community = "not-this-one";
			// the agent's silence (the stand-in's timeout) reaches the callback while UpdateInfo2 waits: an error, no name
			Assert.True(device.UpdateInfo2());
			Assert.StartsWith("<SNMPInfo sysName=\"Error: ", device.XmlContent);

			device.Community = "public";
			Assert.True(device.UpdateInfo2());
			Assert.Equal("<SNMPInfo sysName=\"" + SnmpAgent.SystemName + "\"><Interfaces/><Links/></SNMPInfo>", device.XmlContent);
		}
	}
}
