using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CyraTia.DataBase;
using WorkTracer.Windows.Forms;
using WorkTracerPlugins.Workstation;
using WorkTracerPlugins.Workstation.Dialogs;
using Xunit;
using static WorkTracer.Tests.WindowTestTools;

namespace WorkTracer.Tests
{
	/// <summary>
	/// The Windows network of the netapi32/mpr stand-ins (stubs/native) from a data file in a temp folder: the main
	/// window's network tree and the net send of a workstation's message action.
	/// </summary>
	public class WindowsNetworkTests : LocalDatabaseTest
	{
		public WindowsNetworkTests() : base(TempFolder("network"))
		{
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, "network.txt"),
				"# domain, then its servers\nCORP " + System.Net.Dns.GetHostName() + " 127.0.0.2 fileserver\nLAB lab1 lab2\n");
			Environment.SetEnvironmentVariable("WORKTRACER_NETWORK", Path.Combine(folder, "network.txt"));
		}

		public override void Dispose()
		{
			Environment.SetEnvironmentVariable("WORKTRACER_NETWORK", null);
			base.Dispose();
		}

		[Fact]
		public void TheNetworkRootListsTheDomainsAndExpandingADomainLoadsIt()
		{
			// a main window started earlier in this process without a network left its empty domain list in the cache
			typeof(WorkTracer.Network.BaseNetwork).GetField("_networkDomains", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			using (Form form = (Form)Activator.CreateInstance(type, true))
			{
				form.Show();
				TreeNodeEx root = (TreeNodeEx)Field(form, "treeNodeEx5");
				Assert.True(WaitFor(() => string.Join(";", root.Nodes.Cast<TreeNode>().Select(n => n.Text)) == "CORP;LAB"));
				TreeNodeEx corp = (TreeNodeEx)root.Nodes[0];
				Assert.Equal(10, corp.Type);   // TreeNodeType.ComputersDomain
				Assert.Equal(">", Assert.Single(corp.Nodes.Cast<TreeNode>()).Text);

				// expanding asks for the domain's computers in the background; the hidden LDAP path of load_domain
				// ends that load here, and the domain keeps its placeholder
				corp.Expand();
				Assert.Equal("STATUS_Refreshing", Assert.Single(corp.Nodes.Cast<TreeNode>()).Text);
				Assert.True(WaitFor(() => corp.Nodes.Count == 1 && corp.Nodes[0].Text == ">"));
			}
		}

		[Fact]
		public void TheWorkstationMessageActionSendsTheTextToEachWorkstation()
		{
			string host = System.Net.Dns.GetHostName();
			WorkstationMessages plugin = new WorkstationMessages();
			// hosts that answer here, named as no other test names them (BaseNetwork.IsHostOnline keeps its answers)
			foreach (string name in new[] { host, "127.0.0.2" })
			{
				Workstation workstation = Workstation.CreateInstance();
				workstation.DnsName = name;
				plugin.WorkstationList.Add(workstation);
			}
			plugin.MenuItem.MenuItems[0].PerformClick();
			using (DlgNetSend dialog = Application.OpenForms.OfType<DlgNetSend>().Single())
			{
				Assert.Equal(host + ",127.0.0.2", dialog.HostNames);
				((TextBox)Field(dialog, "textBox_Message")).Text = "Backup at 6\nplease log off";
				((System.Windows.Forms.Button)Field(dialog, "button_Send")).PerformClick();

				RichTextBox result = (RichTextBox)Field(dialog, "richTextBox_Result");
				Assert.True(WaitFor(() => result.Lines.Count(l => l.Length > 0) == 2), result.Text);
				Assert.Equal(new[] { host + ": Sent", "127.0.0.2: Sent" }, result.Lines.Where(l => l.Length > 0));
				Assert.Equal(new[] { host + "\t" + host + "\tBackup at 6\\nplease log off", "127.0.0.2\t" + host + "\tBackup at 6\\nplease log off" },
					File.ReadAllLines(Path.Combine(folder, "messages.txt")));

				// a name that is not on the network is refused
				string error;
				Assert.False(WorkTracer.Network.BaseNetwork.NetSend("127.0.0.3", "x", out error));
				Assert.Equal("NetSendInvalidComputerMsg", error);
			}
		}
	}
}
