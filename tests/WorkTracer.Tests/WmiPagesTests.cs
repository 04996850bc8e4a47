using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using WorkTracer.Windows.WMI;
using WorkTracerPlugins.Employee;
using WorkTracerPlugins.Workstation;
using WorkTracerPlugins.Workstation.Dialogs;
using Xunit;
using static WorkTracer.Tests.WindowTestTools;
using ListView = WorkTracer.Windows.Forms.ListView;

namespace WorkTracer.Tests
{
	/// <summary>
	/// The workstation pages on the WMI stand-in (stubs/System.Management): each test writes the data file of the
	/// host 127.0.0.2 (it answers ping on the loopback), stores a workstation with that DNS name in an SQLite file and
	/// runs the page's own code with the host's user and password in the program's credential cache.
	/// </summary>
	public class WmiPagesTests : IDisposable
	{
		const string Host = "127.0.0.2";
		readonly string folder = Path.Combine(Path.GetTempPath(), "wmi-" + Guid.NewGuid().ToString("N"));
		internal readonly CyraTia.DataBase.Workstation ws;
		readonly Form form = new Form();
		// main windows of other tests listen to the log that the lists' merge writes to from the pages' threads
		static readonly FieldInfo logListeners = typeof(MessagesStream).GetField("LogMessageProvider", BindingFlags.Static | BindingFlags.NonPublic);
		readonly object listeners = logListeners.GetValue(null);

		public WmiPagesTests()
		{
			logListeners.SetValue(null, null);
			Directory.CreateDirectory(folder);
			Environment.SetEnvironmentVariable("WORKTRACER_WMI", folder);
			Torbetra.Configuration.FreeAllConnections();
			Torbetra.Configuration.ConnectionString = "Data Source=" + Path.Combine(folder, "pages.db") + ";Version=3;FailIfMissing=False;UseUTF16Encoding=True;";
			CyraTia.DataBase.BaseObject.CreateAllObjects();
			ws = CyraTia.DataBase.Workstation.CreateInstance();
			ws.DisplayName = "PC-ACCOUNTING";
			ws.DnsName = Host;
			ws.Save();
			Kernel.SetUserPassword(Host, "admin", "secret");
			WMICommon.ResetConnectionCache();
			form.Show();
		}

		public void Dispose()
		{
			// the pages store what they read on a thread of their own: let it end before the database goes
			Assert.True(WaitFor(() => !(bool)Field(ws, "_SaveExRequired") && !(bool)Field(ws, "_SaveThreadRunning"), 15000));
			form.Dispose();
			logListeners.SetValue(null, listeners);
			Environment.SetEnvironmentVariable("WORKTRACER_WMI", null);
			Torbetra.Configuration.FreeAllConnections();
			System.Data.SQLite.SQLiteConnection.ClearAllPools();
			Directory.Delete(folder, true);
		}

		/// <summary>Writes the host's data file: the classes of root\cimv2 and the registry keys given.</summary>
		internal void Data(string classes, string registry = "")
		{
			File.WriteAllText(Path.Combine(folder, Host + ".xml"), "<host user='admin' password='secret'><namespace name='root\\cimv2'>"
				+ classes + "</namespace><registry>" + registry + "</registry></host>");
		}

		static string Instance(params string[] properties)
		{
			return "<instance>" + string.Concat(properties.Select(p => p.StartsWith("<") ? p : "<p name='" + p.Substring(0, p.IndexOf('=')) + "'>" + p.Substring(p.IndexOf('=') + 1) + "</p>")) + "</instance>";
		}

		static object Call(object o, string name, params object[] args)
		{
			return o.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
				.Single(m => m.Name == name && m.GetParameters().Length == args.Length && m.DeclaringType == o.GetType()).Invoke(o, args);
		}

		static string[] Column(ListView list, int column)
		{
			return Enumerable.Range(0, list.Items.Count).Select(i => list.Items[i, column].Text).ToArray();
		}

		internal T Page<T>() where T : Control, new()
		{
			T page = new T();
			form.Controls.Add(page);
			return page;
		}

		/// <summary>Shows the workstation, runs the page's update as its refresh button does (without the dialogs), then shows it again.</summary>
		void Update(WorkTracer.Plugin.WorkstationControlPlugin page)
		{
			page.WorkstationInfo = ws;
			Call(page, "UpdateList", ws, true);
			page.WorkstationInfo = ws;
		}

		[Fact]
		public void TheProgramAndTheTestsLoadTheStandInNotTheFrameworksSystemManagement()
		{
			Assembly wmi = typeof(WMICommon).Assembly.GetReferencedAssemblies().Where(a => a.Name == "System.Management").Select(Assembly.Load).Single();
			Assert.Same(wmi, typeof(System.Management.ManagementScope).Assembly);
			Assert.Empty(wmi.GetName().GetPublicKeyToken());
			Assert.Equal(Path.GetDirectoryName(typeof(WMICommon).Assembly.Location), Path.GetDirectoryName(wmi.Location));
		}

		[Fact]
		public void AHostWithoutDataIsUnreachableAndAWrongPasswordIsRefused()
		{
			string error;
			Assert.Null(WMICommon.ConnectToWMI(null, Host, out error));
			Assert.Contains("RPC server is unavailable", error);

			Data("");
			Kernel.SetUserPassword(Host, "admin", "wrong");
			WMICommon.ResetConnectionCache();
			Assert.Null(WMICommon.ConnectToWMI(null, Host, out error));
			Assert.Contains("Access is denied", error);
		}

		[Fact]
		public void DiskPageShowsTheHostsLogicalDisks()
		{
			Data("<class name='Win32_LogicalDisk'>"
				+ Instance("DeviceID=C:", "VolumeName=System", "FileSystem=NTFS", "<p name='Size' type='uint64'>400</p>", "<p name='FreeSpace' type='uint64'>100</p>")
				+ Instance("DeviceID=D:", "VolumeName=Data", "FileSystem=FAT32", "<p name='Size' type='uint64'>200</p>", "<p name='FreeSpace' type='uint64'>50</p>") + "</class>");
			WorkstationDiskPage page = Page<WorkstationDiskPage>();
			Update(page);

			ListView list = (ListView)Field(page, "ListView");
			Assert.Equal(new[] { "C: System NTFS", "D: Data FAT32" }, Enumerable.Range(0, list.Items.Count).Select(i => list.Items[i, 0].Text + " " + list.Items[i, 1].Text + " " + list.Items[i, 2].Text));
			Assert.Equal(0.75f, (float)list.Items[0, 5].Value);
		}

		const string Spooler = "<class name='Win32_Service'><instance><p name='Name'>Spooler</p><p name='DisplayName'>Print Spooler</p>"
			+ "<p name='PathName'>spoolsv.exe</p><p name='State'>Running</p><p name='StartMode'>Auto</p><p name='StartName'>LocalSystem</p>"
			+ "<p name='ServiceType'>Own Process</p><p name='AcceptPause' type='boolean'>false</p><p name='AcceptStop' type='boolean'>true</p></instance></class>";

		string ServiceProperty(string name)
		{
			string error, properties;
			Assert.True(WMIService.GetServiceProperty(WMICommon.ConnectToWMI(null, Host, out error), "Spooler", out properties, out error), error);
			return Tools.GetValueFromSprList(properties, name, '\n');
		}

		[Fact]
		public void ServicesPageListsStopsAndStartsAServiceAndChangesItsStartMode()
		{
			Data(Spooler);
			WorkstationServicesPage page = Page<WorkstationServicesPage>();
			Update(page);
			Assert.Equal(new[] { "Running" }, Column((ListView)Field(page, "listView_services"), 2));

			Call(page, "DoChangeServices", ws, "Spooler", "StopService");
			Assert.Equal("Stopped", ServiceProperty("State"));
			Call(page, "DoChangeServices", ws, "Spooler", "StartService");
			Assert.Equal("Running", ServiceProperty("State"));
			Call(page, "DoChangeServicesStartMode", ws, "Spooler", "Disabled");
			Assert.Equal("Disabled", ServiceProperty("StartMode"));
		}

		[Fact]
		public void ServicePropertiesShowTheLogonAccountAndApplyKeepsTheNamesWhileChangingTheStartMode()
		{
			Data(Spooler);
			using (DlgServiceProperties dlg = new DlgServiceProperties())
			{
				dlg.WorkstationInfo = ws;
				string properties, error;
				WMIService.GetServiceProperty(WMICommon.ConnectToWMI(null, Host, out error), "Spooler", out properties, out error);
				dlg.Service = properties;
				Assert.Equal("LocalSystem", ((TextBox)Field(dlg, "txtAccount")).Text);

				((ComboBox)Field(dlg, "cmbStartMode")).SelectedIndex = 1;
				dlg.IsModified = true;
				Call(dlg, "OnClickApply", dlg, EventArgs.Empty);
				Assert.Equal("Manual", ServiceProperty("StartMode"));
				Assert.Equal("Print Spooler", ServiceProperty("DisplayName"));
				Assert.Equal("spoolsv.exe", ServiceProperty("PathName"));
			}
		}

		[Fact]
		public void RegistryPageListsAKeysValuesSetsOneAndFindsAKey()
		{
			Data("", "<key path='HKEY_LOCAL_MACHINE\\SOFTWARE\\Acme\\Ledger'><value name='Server' type='REG_SZ'>ledger01</value>"
				+ "<value name='Port' type='REG_DWORD'>8443</value><value name='Modules' type='REG_MULTI_SZ'><v>invoices</v><v>payroll</v></value></key>");
			WorkstationRegistryPage page = Page<WorkstationRegistryPage>();
			page.WorkstationInfo = ws;
			ListView values = (ListView)Field(page, "lstParams");
			const string key = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Acme\\Ledger";

			Call(page, "ReadKeyValues", ws, key);
			Assert.Equal(new[] { "Server", "Port", "Modules" }, Column(values, 0).Skip(1));
			Assert.Equal("ledger01", values.Items[1, 2].Text);
			Assert.Contains("8443", values.Items[2, 2].Text);

			Assert.True((bool)Call(page, "SetValue", ws, key, "Server", WMIRegistry.REG_SZ, "ledger02"));
			Call(page, "ReadKeyValues", ws, key);
			Assert.Equal("ledger02", values.Items[1, 2].Text);

			// a new search while one still runs: the first ends (showing its progress through the window's thread), the second runs
			Call(page, "FindRegistryKey", ws, "HKEY_LOCAL_MACHINE", "", "Ledger", true, true, true, false, false);
			Call(page, "FindRegistryKey", ws, "HKEY_LOCAL_MACHINE", "", "Ledger", true, true, true, false, false);
			Assert.True(WaitFor(() => ((IAsyncResult)Field(page, "delegateFindAR")).IsCompleted, 15000));
			Call(page, "DoFindRegistryKey", ws, "HKEY_LOCAL_MACHINE", "", "Ledger", true, true, true, false, false);
			Assert.Equal(key, ws.Registry);
		}

		[Fact]
		public void EventLogPageListsTheJournalsEventsAndTheFilterKeepsTheErrors()
		{
			Data("<class name='Win32_NTLogEvent'>"
				+ Instance("LogFile=System", "SourceName=Service Control Manager", "<p name='TimeGenerated' type='datetime'>20240305093000.000000+060</p>",
					"<p name='EventType' type='uint8'>3</p>", "Type=Information", "<p name='EventIdentifier' type='uint32'>7036</p>", "<p name='RecordNumber' type='uint32'>1</p>")
				+ Instance("LogFile=System", "SourceName=Disk", "<p name='TimeGenerated' type='datetime'>20240306101500.000000+060</p>",
					"<p name='EventType' type='uint8'>1</p>", "Type=Error", "<p name='EventIdentifier' type='uint32'>7</p>", "ComputerName=PC-ACCOUNTING")
				+ Instance("LogFile=Application", "SourceName=MsiInstaller", "<p name='EventType' type='uint8'>1</p>", "Type=Error") + "</class>");
			WorkstationEventLogPage page = Page<WorkstationEventLogPage>();
			page.WorkstationInfo = ws;
			((ComboBox)Field(page, "cb_Journal")).SelectedIndex = 0;
			ListView list = (ListView)Field(page, "listView1");

			Call(page, "UpdateItems", ws);
			Assert.Equal(new[] { "Service Control Manager", "Disk" }, Column(list, 0));
			Assert.Equal(new[] { "2024.03.06", "10:15:00", "1", "7", "PC-ACCOUNTING" }, new[] { 1, 2, 3, 5, 7 }.Select(c => list.Items[1, c].Text));
			Assert.Equal(1, list.Items[1].ImageIndex);

			Timer ok = new Timer { Interval = 100 };
			ok.Tick += delegate
			{
				DlgEventFilter filter = Application.OpenForms.OfType<DlgEventFilter>().FirstOrDefault();
				if (filter != null)
				{
					ok.Stop();
					filter.ch_Informations.Checked = false;
					filter.DialogResult = DialogResult.OK;
				}
			};
			ok.Start();
			Call(page, "b_Filter_Click", page, EventArgs.Empty);
			Assert.True(WaitFor(() => Field(page, "readThread") == null, 15000));
			Assert.Equal(new[] { "Disk" }, Column(list, 0));
		}

		[Fact]
		public void PrintersPagePausesAPrinterAndAddsAndDeletesAConnection()
		{
			Data("<class name='Win32_Printer'>" + Instance("Name=HP LaserJet", "Caption=HP LaserJet", "Status=OK", "<p name='Network' type='boolean'>false</p>") + "</class>");
			WorkstationPrintersPage page = Page<WorkstationPrintersPage>();
			Update(page);
			ListView list = (ListView)Field(page, "listView");
			Assert.Equal(new[] { "HP LaserJet OK" }, Enumerable.Range(0, list.Items.Count).Select(i => list.Items[i, 0].Text + " " + list.Items[i, 1].Text));

			Call(page, "UpdatePrinterProperties", ws, "HP LaserJet", "Pause");
			Assert.True(WaitFor(() => Column(list, 1).SequenceEqual(new[] { "Degraded" }), 15000));

			Call(page, "AddPrinter", ws, "\\\\printsrv\\floor2");
			Assert.True(WaitFor(() => Column(list, 0).Contains("\\\\printsrv\\floor2"), 15000));
			Assert.Equal("floor2", list.Items[Array.IndexOf(Column(list, 0), "\\\\printsrv\\floor2"), 3].Text);

			Call(page, "UpdatePrinterProperties", ws, "\\\\printsrv\\floor2", "DeletePrinterConnection");
			string[] left;
			string error;
			Assert.True(WaitFor(() => WMIPrinter.GetPrinters(WMICommon.ConnectToWMI(null, Host, out error), out left, out error, null, null, null) && left.Length == 1, 15000));
		}

		[Fact]
		public void DriversPageStoresTheHostsDriversForTheWorkstation()
		{
			Data("<class name='Win32_SystemDriver'>" + Instance("Name=disk", "State=Running", "StartMode=Boot") + "</class>");
			WorkstationDriversPage page = Page<WorkstationDriversPage>();
			Update(page);
			Assert.Contains("State=Running", Assert.Single(ws.Drivers));
			// a menu command with no row selected does nothing
			((ListView)Field(page, "listView")).Selection.ItemIndex = -1;
			Call(page, "menuItemStart_Click", page, EventArgs.Empty);
		}

		[Fact]
		public void HardwarePageListsTheDevices()
		{
			Data("<class name='Win32_PnPEntity'>" + Instance("Name=Intel Core i5", "Description=Processor", "PNPClass=Processor", "DeviceID=ACPI\\CPU0") + "</class>");
			WorkstationHardWarePage page = Page<WorkstationHardWarePage>();
			Update(page);
			ListView list = (ListView)Field(page, "listView");
			Assert.Equal(new[] { "Intel Core i5", "Processor", "Processor" }, new[] { 0, 1, 2 }.Select(c => list.Items[0, c].Text));
		}

		[Fact]
		public void NetworkPageListsTheAdapters()
		{
			Data("<class name='Win32_NetworkAdapterConfiguration'>" + Instance("<p name='Index' type='uint32'>1</p>", "Description=Ethernet", "MACAddress=00:1A:2B:3C:4D:5E",
				"<p name='IPAddress' type='string[]'><v>192.168.10.23</v></p>", "<p name='IPSubnet' type='string[]'><v>255.255.255.0</v></p>") + "</class>");
			WorkstationNetworkPage page = Page<WorkstationNetworkPage>();
			Update(page);
			ListView list = (ListView)Field(page, "_NetworkList");
			Assert.Equal(new[] { "Ethernet", "192.168.10.23", "00:1A:2B:3C:4D:5E", "255.255.255.0" }, new[] { 0, 1, 2, 3 }.Select(c => list.Items[0, c].Text));
		}

		[Fact]
		public void CustomValuesPageReadsTheRegistryValueAnEntryNames()
		{
			Data("", "<key path='HKEY_LOCAL_MACHINE\\SOFTWARE\\Acme'><value name='Server' type='REG_SZ'>ledger01</value></key>");
			WorkstationCustomPage page = Page<WorkstationCustomPage>();
			page.WorkstationInfo = ws;
			ListView list = (ListView)Field(page, "m_ListView");
			Call(page, "m_MenuItemAddNone_Click", page, EventArgs.Empty);
			list.Items[0, 0].Text = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Acme\\Server";
			Call(page, "UpdateCustomValueFromListView");

			Call(page, "DiscoverModleProc", ws, false);
			Assert.Equal("ledger01", list.Items[0, 2].Text);
		}

		static readonly string Sessions = "<class name='Win32_LogonSession'>"
			+ Instance("LogonId=41", "<p name='LogonType' type='uint32'>2</p>", "<p name='StartTime' type='datetime'>20240307081500.000000+060</p>")
			+ Instance("LogonId=42", "<p name='LogonType' type='uint32'>10</p>") + "</class><class name='Win32_LoggedOnUser'>"
			+ Instance("Antecedent=\\\\PC\\root\\cimv2:Win32_Account.Domain=\"PC-ACCOUNTING\",Name=\"anna\"", "Dependent=\\\\PC\\root\\cimv2:Win32_LogonSession.LogonId=\"41\"")
			+ Instance("Antecedent=\\\\PC\\root\\cimv2:Win32_Account.Domain=\"PC-ACCOUNTING\",Name=\"boris\"", "Dependent=\\\\PC\\root\\cimv2:Win32_LogonSession.LogonId=\"42\"") + "</class>";

		[Fact]
		public void LogonSessionsPageShowsTheSessionsOfTheEmployeesAccount()
		{
			Data(Sessions);
			CyraTia.DataBase.Employee anna = CyraTia.DataBase.Employee.CreateInstance();
			anna.DisplayName = "Anna";
			anna.Accounts = new[] { "anna" };
			anna.Save();
			// a main window of an earlier test may have queued its tree's reload, which refills this list: Mono runs it even after the window is disposed
			for (DateTime end = DateTime.Now.AddSeconds(1); DateTime.Now < end; System.Threading.Thread.Sleep(50))
				Application.DoEvents();
			var loaded = WorkTracer.Data.WorkTracerDataBaseTools.Workstations.ToArray();
			WorkTracer.Data.WorkTracerDataBaseTools.Workstations.Clear();
			WorkTracer.Data.WorkTracerDataBaseTools.Workstations.Add(ws);
			try
			{
				EmployeeLogonSessionsPage page = Page<EmployeeLogonSessionsPage>();
				page.EmployeeInfo = anna; // starts the page's own update from the stored sessions: let it end first
				Assert.True(WaitFor(() => !AsyncCallsCache.Check(page.GetType().Name, anna.ID + anna.DisplayName) && !((ProgressBar)Field(page, "progressBar")).Visible, 15000));
				Call(page, "UpdateList", anna, false, true);
				page.EmployeeInfo = anna;

				ListView list = (ListView)Field(page, "listView");
				Assert.Equal(1, list.Items.Count);
				Assert.Equal("41", list.Items[0, 0].Text);
				Assert.Contains("User=PC-ACCOUNTING\\anna", (string)list.Items[0, 0].Value);
				// the logon type stands under its own header
				Assert.Equal(WorkTracerPlugins.LanguageManager.TranslateString(Tokens.PLUGIN_LOGON_SESSIONS_TYPE), list.Columns[2].Text);
				Assert.Equal("2", list.Items[0, 2].Text);
			}
			finally
			{
				WorkTracer.Data.WorkTracerDataBaseTools.Workstations.Clear();
				WorkTracer.Data.WorkTracerDataBaseTools.Workstations.AddRange(loaded);
			}
		}

		[Fact]
		public void TheWorkstationsRefreshStoresWhatTheHostReports()
		{
			Data("<class name='Win32_OperatingSystem'>" + Instance("Caption=Windows 10 Pro", "Version=10.0.19045", "SerialNumber=00330-80000-00000-AA123", "CSName=PC-ACCOUNTING") + "</class>"
				+ "<class name='Win32_SystemDriver'>" + Instance("Name=disk", "State=Running") + "</class><class name='Win32_LogicalDisk'>" + Instance("DeviceID=C:") + "</class>"
				+ "<class name='Win32_NetworkAdapterConfiguration'>" + Instance("<p name='IPAddress' type='string[]'><v>192.168.10.23</v><v>fe80::1</v></p>") + "</class>");
			string error;
			Assert.True(ws.Update(WMICommon.ConnectToWMI(null, Host, out error), null, null, null));

			CyraTia.DataBase.Query stored = new CyraTia.DataBase.Query(CyraTia.DataBase.WorkstationValue.TypeObject);
			stored.Attributes.Add(CyraTia.DataBase.WorkstationValue._NameAttributes);
			Assert.True(WaitFor(() => stored.Run().Cast<CyraTia.DataBase.WorkstationValue>().Select(v => v.Name).Intersect(new[] { "Drivers", "Disks" }).Count() == 2, 15000));
			Assert.Contains("Caption=Windows 10 Pro", ws.SystemInfo);

			// the workstations info report reads the system under the workstation's own names
			System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
			xml.LoadXml(PluginReportsTests.MakeReport<WorkstationsInfoReport>(ws));
			Assert.Equal(new[] { "DnsNameProperty " + Host, "ProductIDProperty 00330-80000-00000-AA123", "OSProperty Windows 10 Pro", "OSVersionProperty 10.0.19045",
				"IPAddProperty 192.168.10.23,fe80::1," }, xml.SelectNodes("//Prop").Cast<System.Xml.XmlNode>().Select(p => p["Key"].InnerText + " " + p["Value"].InnerText));
		}

		[Fact]
		public void SessionsReportListsTheStationsSessionsWithTheirUser()
		{
			Data(Sessions);
			string html = PluginReportsTests.MakeReport<WorkstationSessionsReport>(ws);
			Assert.Contains("<td align=\"center\">41</td><td align=\"center\"></td><td align=\"center\">PC-ACCOUNTING\\anna</td>", html);
			Assert.Contains("<td align=\"center\">42</td><td align=\"center\"></td><td align=\"center\">PC-ACCOUNTING\\boris</td>", html);
		}

		[Fact]
		public void TheShutdownMenuRestartsAndShutsDownTheStationOnlyAfterTheYesNoBoxSaysYes()
		{
			Data("<class name='Win32_OperatingSystem'>" + Instance("Caption=Windows 10 Pro") + "</class>");
			// the workstation action as the main window loads it, on the station selected there
			WorkstationShutdownMenu plugin = Kernel.GetWorkstationActionPlugins().OfType<WorkstationShutdownMenu>().Single();
			plugin.Parent = form;
			plugin.WorkstationList.Add(ws);
			string log = Path.Combine(folder, Host + ".log");
			Func<DialogResult, int, string> click = (answer, item) =>
			{
				using (Timer timer = new Timer { Interval = 100 })
				{
					timer.Tick += delegate { foreach (WorkTracer.Windows.Forms.DlgYesNo box in Application.OpenForms.OfType<WorkTracer.Windows.Forms.DlgYesNo>().ToList()) box.DialogResult = answer; };
					timer.Start();
					plugin.MenuItem.MenuItems[item].PerformClick();
				}
				if (answer != DialogResult.Yes)
					return null;
				using (WorkTracer.Windows.Forms.DlgWorkstationProgress progress = Application.OpenForms.OfType<WorkTracer.Windows.Forms.DlgWorkstationProgress>().Single())
				{
					Assert.True(WaitFor(() => progress.IsCompleted, 15000));
					return ((ListView)Field(progress, "listView")).Items[0, 1].Text;
				}
			};

			Assert.Null(click(DialogResult.No, 0));
			Assert.Empty(Application.OpenForms.OfType<WorkTracer.Windows.Forms.DlgWorkstationProgress>());
			Assert.False(File.Exists(log));
			Assert.Equal("Workstation.Reboot.Complete", click(DialogResult.Yes, 1));
			Assert.Equal("Workstation.Shutdown.Complete", click(DialogResult.Yes, 0));
			// the restart asks for a reboot (2), the shutdown for a shutdown (1)
			Assert.Equal(new[] { "Flags=2 Reserved=", "Flags=1 Reserved=" }, File.ReadAllLines(log).Where(l => l.Contains(" Win32Shutdown ")).Select(l => l.Substring(l.IndexOf(" Win32Shutdown ") + 15)));
		}
	}
}
