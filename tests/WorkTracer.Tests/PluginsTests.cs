using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using WorkTracerPlugins.Workstation;
using WorkTracerPlugins.Workstation.Dialogs;
using Xunit;
using static WorkTracer.Tests.WindowTestTools;

namespace WorkTracer.Tests
{
	public class PluginsTests
	{
		/// <summary>Shows the tree page in a window, as the main window does on its selection, and hands back the dialog it hosts.</summary>
		static TDialog ShowPage<TDialog>(Control page, Form host) where TDialog : Form
		{
			page.Dock = DockStyle.Fill;
			host.Controls.Add(page);
			host.Show();
			page.Visible = true;
			return page.Controls.OfType<TDialog>().Single();
		}

		[Fact]
		public void PingPageShowsTheRepliesOfLoopback()
		{
			using (Form host = new Form())
			{
				DlgPing dlg = ShowPage<DlgPing>(new PingPage(), host);
				Button go = (Button)Field(dlg, "bt_Go");
				((TextBox)Field(dlg, "txt_HostName")).Text = "127.0.0.1";
				go.PerformClick();

				RichTextBox output = (RichTextBox)Field(dlg, "txt_Output");
				bool replied = WaitFor(() => output.Text.Contains("127.0.0.1"), 10000);
				go.PerformClick();
				Assert.True(replied, output.Text);
			}
		}

		[Fact]
		public void TraceRoutePageListsTheHopToLoopbackAndItsEnd()
		{
			using (Form host = new Form())
			{
				DlgTraceRoute dlg = ShowPage<DlgTraceRoute>(new TraceRoutePage(), host);
				((TextBox)Field(dlg, "textBox_Host")).Text = "127.0.0.1";
				((Button)Field(dlg, "button_StartStop")).PerformClick();

				RichTextBox result = (RichTextBox)Field(dlg, "richTextBox_Result");
				Assert.True(WaitFor(() => result.Text.Contains("[127.0.0.1]") && result.Text.Contains("정상수신"), 15000), result.Text);
			}
		}

		[Fact]
		public void IpScanPageListsLoopbackWhenItAnswers()
		{
			using (Form host = new Form())
			{
				DlgIpScan dlg = ShowPage<DlgIpScan>(new IpScanPage(), host);
				uint loopback = (uint)System.Net.IPAddress.Loopback.Address;
				((WorkTracer.Windows.Forms.Controls.IPEditBox)Field(dlg, "maskedTextBoxIPStart")).IP = loopback;
				((WorkTracer.Windows.Forms.Controls.IPEditBox)Field(dlg, "maskedTextBoxIPEnd")).IP = loopback;
				((Button)Field(dlg, "buttonStart")).PerformClick();

				WorkTracer.Windows.Forms.ListView list = (WorkTracer.Windows.Forms.ListView)Field(dlg, "listViewResult");
				Assert.True(WaitFor(() => list.Items.Count == 1 && list.Items[0, 0].Text == "127.0.0.1", 10000));
			}
		}

		[Fact]
		public void ThePagesKeepTheirFieldsAndButtonsOutOfTheirResultList()
		{
			foreach (Func<Control> create in new Func<Control>[] { () => new PingPage(), () => new IpScanPage(), () => new TraceRoutePage() })
				using (Form host = new Form { ClientSize = new System.Drawing.Size(976, 602) })
				{
					Form dlg = ShowPage<Form>(create(), host);
					Control list = dlg.Controls.Cast<Control>().Single(c => c.Dock == DockStyle.Fill);
					Assert.All(dlg.Controls.Cast<Control>().Where(c => c.Visible && c.Dock == DockStyle.None),
						c => Assert.True(dlg.ClientRectangle.Contains(c.Bounds) && !list.Bounds.IntersectsWith(c.Bounds), dlg.Name + " " + c.Bounds));
				}
		}

		[Fact]
		public void DnsLookupPageAnswersLocalhostWithLoopback()
		{
			using (Form host = new Form())
			{
				DlgDnsLookup dlg = ShowPage<DlgDnsLookup>(new DnsLookup(), host);
				((TextBox)Field(dlg, "textBox_Host")).Text = "localhost";
				((Button)Field(dlg, "button_Lookup")).PerformClick();

				RichTextBox result = (RichTextBox)Field(dlg, "richTextBox_Result");
				Assert.True(WaitFor(() => result.Text.Contains("Address: 127.0.0.1"), 10000), result.Text);
			}
		}
		[Fact]
		public void TerminalClientPageConnectsTheRemoteDesktopToTheWorkstationAndDisconnectsIt()
		{
			string[] names;
			System.Drawing.Image[] icons;
			Kernel.GetWorkstationPlugins(out names, out icons);
			using (Form host = new Form())
			{
				WorkTracer.Plugin.WorkstationControlPlugin page = Kernel.CreateWorkstationPlugin(names.Single(n => n.StartsWith("TERMINAL_SERVICES_PLUGIN_TITLE")));
				page.Dock = DockStyle.Fill;
				host.Controls.Add(page);
				page.WorkstationInfo = PluginReportsTests.StoredWorkstation.Create("127.0.0.1");
				host.Show();

				((Button)Field(page, "consoleButton")).PerformClick();
				AxMSTSCLib.AxMsRdpClient2 rdp = ((Control)Field(page, "panel1")).Controls.OfType<AxMSTSCLib.AxMsRdpClient2>().Single();
				Assert.Equal(1, rdp.Connected);
				Assert.Equal("connect 127.0.0.1 " + page.Width + "x" + (page.Height - ((Control)Field(page, "LM_Root")).Height), rdp.Requests.Single());

				((Button)Field(page, "disconnectButton")).PerformClick();
				Assert.Equal(0, rdp.Connected);
				Assert.Equal("disconnect", rdp.Requests.Last());
			}
		}

		[Fact]
		public void ServicesPageListsTheServicesStoredForTheWorkstation()
		{
			string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "services-page-" + Guid.NewGuid().ToString("N") + ".db");
			Torbetra.Configuration.FreeAllConnections();
			Torbetra.Configuration.ConnectionString = "Data Source=" + file + ";Version=3;FailIfMissing=False;UseUTF16Encoding=True;";
			try
			{
				CyraTia.DataBase.BaseObject.CreateAllObjects();
				CyraTia.DataBase.Workstation ws = CyraTia.DataBase.Workstation.CreateInstance();
				ws.DisplayName = "PC-05";
				ws.Save();
				ws.Services = new string[] { "DisplayName=Print Spooler\nName=Spooler\nState=Stopped\nStartMode=Auto\nDescription=Queues print jobs\n" };

				using (Form host = new Form())
				{
					WorkstationServicesPage page = new WorkstationServicesPage();
					host.Controls.Add(page);
					host.Show();
					page.WorkstationInfo = ws;

					WorkTracer.Windows.Forms.ListView list = (WorkTracer.Windows.Forms.ListView)Field(page, "listView_services");
					Assert.Equal(1, list.Items.Count);
					Assert.Equal(new[] { "Print Spooler", "Spooler", "Stopped", "Auto", "Queues print jobs" }, Enumerable.Range(0, 5).Select(c => list.Items[0, c].Text));
					Assert.Equal(1, list.Items[0].ImageIndex);
					Assert.Equal(2, ((ComboBox)Field(page, "comboBox_time")).Items.Count);
				}
				CyraTia.DataBase.Query values = new CyraTia.DataBase.Query(CyraTia.DataBase.WorkstationValue.TypeObject);
				values.Attributes.Add(CyraTia.DataBase.WorkstationValue._NameAttributes);
				Assert.True(WaitFor(() => values.Run().Count == 1, 5000));
			}
			finally
			{
				Torbetra.Configuration.FreeAllConnections();
				System.Data.SQLite.SQLiteConnection.ClearAllPools();
				System.IO.File.Delete(file);
			}
		}
	}
}
