using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using WorkTracer.Windows.WMI;
using WorkTracerPlugins.Workstation;
using Xunit;
using ListView = WorkTracer.Windows.Forms.ListView;

namespace WorkTracer.Tests
{
	/// <summary>
	/// The workstation pages on the WMI stand-in (stubs/System.Management): each test writes the data file of the
	/// host 127.0.0.2 (it answers ping on the loopback), stores a workstation with that DNS name in an SQLite file and
	/// runs the page's own update with the host's user and password in the program's credential cache.
	/// </summary>
	public class WmiPagesTests : IDisposable
	{
		const string Host = "127.0.0.2";
		readonly string folder = Path.Combine(Path.GetTempPath(), "wmi-" + Guid.NewGuid().ToString("N"));
		readonly string db;
		readonly CyraTia.DataBase.Workstation ws;

		public WmiPagesTests()
		{
			Directory.CreateDirectory(folder);
			Environment.SetEnvironmentVariable("WORKTRACER_WMI", folder);
			db = Path.Combine(folder, "pages.db");
			Torbetra.Configuration.FreeAllConnections();
			Torbetra.Configuration.ConnectionString = "Data Source=" + db + ";Version=3;FailIfMissing=False;UseUTF16Encoding=True;";
			CyraTia.DataBase.BaseObject.CreateAllObjects();
			ws = CyraTia.DataBase.Workstation.CreateInstance();
			ws.DisplayName = "PC-ACCOUNTING";
			ws.DnsName = Host;
			ws.Save();
			Kernel.SetUserPassword(Host, "admin", "secret");
			WMICommon.ResetConnectionCache();
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("WORKTRACER_WMI", null);
			Torbetra.Configuration.FreeAllConnections();
			System.Data.SQLite.SQLiteConnection.ClearAllPools();
			Directory.Delete(folder, true);
		}

		/// <summary>Writes the host's data file: the classes of root\cimv2 and the registry section given.</summary>
		void Data(string classes, string registry = "")
		{
			File.WriteAllText(Path.Combine(folder, Host + ".xml"), "<host user='admin' password='secret'><namespace name='root\\cimv2'>"
				+ classes + "</namespace><registry>" + registry + "</registry></host>");
		}

		static object Field(object page, string name)
		{
			return page.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(page);
		}

		/// <summary>Shows the workstation, runs the page's update as its refresh button does (without the dialogs), then shows it again.</summary>
		static void Update(WorkTracer.Plugin.WorkstationControlPlugin page, WorkTracer.Data.IWorkstation ws)
		{
			page.WorkstationInfo = ws;
			page.GetType().GetMethod("UpdateList", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, new object[] { ws, true });
			page.WorkstationInfo = ws;
		}

		[Fact]
		public void DiskPageShowsTheHostsLogicalDisks()
		{
			Data("<class name='Win32_LogicalDisk'>"
				+ "<instance><p name='DeviceID'>C:</p><p name='VolumeName'>System</p><p name='FileSystem'>NTFS</p><p name='Size' type='uint64'>400</p><p name='FreeSpace' type='uint64'>100</p></instance>"
				+ "<instance><p name='DeviceID'>D:</p><p name='VolumeName'>Data</p><p name='FileSystem'>FAT32</p><p name='Size' type='uint64'>200</p><p name='FreeSpace' type='uint64'>50</p></instance></class>");
			using (Form host = new Form())
			{
				WorkstationDiskPage page = new WorkstationDiskPage();
				host.Controls.Add(page);
				host.Show();
				Update(page, ws);

				ListView list = (ListView)Field(page, "ListView");
				Assert.Equal(new[] { "C: System NTFS", "D: Data FAT32" }, Enumerable.Range(0, list.Items.Count).Select(i => list.Items[i, 0].Text + " " + list.Items[i, 1].Text + " " + list.Items[i, 2].Text));
				Assert.Equal(0.75f, (float)list.Items[0, 5].Value);
			}
		}
	}
}
