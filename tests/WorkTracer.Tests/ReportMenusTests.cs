using System;
using System.Collections;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using CyraTia.DataBase;
using WorkTracer.Reporting;
using WorkTracer.Windows.Forms;
using Xunit;
using MenuItem = WorkTracer.Windows.Forms.MenuItem;
using Button = System.Windows.Forms.Button;
using ComboBox = System.Windows.Forms.ComboBox;
using Timer = System.Windows.Forms.Timer;

namespace WorkTracer.Tests
{
	/// <summary>
	/// The report menus as a user drives them: the menu item, the report chooser, the file dialog (answered with a
	/// file name), the progress window, the file written. Workstations and employees are stored in a local SQLite
	/// database through the data layer and read back from it.
	/// </summary>
	public class ReportMenusTests : IDisposable
	{
		readonly string dir = Path.Combine(Path.GetTempPath(), "report-menus-" + Guid.NewGuid().ToString("N"));
		readonly Form window = new Form();

		public ReportMenusTests()
		{
			Directory.CreateDirectory(dir);
			Torbetra.Configuration.FreeAllConnections();
			Torbetra.Configuration.ConnectionString = "Data Source=" + Path.Combine(dir, "WorkTracer.db") + ";Version=3;FailIfMissing=False;UseUTF16Encoding=True;";
			Processor.Default = new Processor();
			BaseObject.CreateAllObjects();
			window.Show();
		}

		public void Dispose()
		{
			foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f != window).ToList())
				form.Dispose();
			window.Dispose();
			Processor.Default = Processor.Base;
			Torbetra.Configuration.FreeAllConnections();
			SQLiteConnection.ClearAllPools();
			Directory.Delete(dir, true);
		}

		/// <summary>Two workstations with their inventory, saved through the data layer and fetched back.</summary>
		static ArrayList StoredWorkstations()
		{
			WorkstationGroup group = WorkstationGroup.CreateInstance();
			group.Name = "Office";
			foreach (string name in new[] { "pc-01", "pc-02" })
			{
				Workstation ws = Workstation.CreateInstance();
				ws.DnsName = ws.DisplayName = name;
				group.Workstations.Add(ws);
			}
			group.Save();
			ArrayList list = new ArrayList();
			foreach (Workstation ws in group.Workstations)
			{
				string name = ws.DnsName;
				// each list is saved by the workstation in the background: one after the other
				ws.Disks = new[] { "DeviceID=C:\nDriveType=3\nFileSystem=NTFS\nFreeSpace=1073741824\nSize=4294967296\nVolumeName=Disk of " + name + "\n" };
				Thread.Sleep(500);
				ws.Network = new[] { "Description=Adapter of " + name + "\nIndex=7\nIPAddress=127.0.0.1\nIPSubnet=255.0.0.0\nMACAddress=00:00:00:00:00:01\n" };
				Thread.Sleep(500);
				ws.Softwares = new[] { "Product=Editor of " + name + "\tVersion=2.1\tVendor=Example Co" };
				Thread.Sleep(500);
				BaseObject.FetchCacheClear();
				list.Add(Workstation.FetchByDnsName(name));
			}
			return list;
		}

		/// <summary>Answers the next file dialog with the path, and the report chooser with OK.</summary>
		static Timer Answer(string path)
		{
			Timer timer = new Timer { Interval = 100 };
			timer.Tick += delegate
			{
				foreach (DlgCustomReport chooser in Application.OpenForms.OfType<DlgCustomReport>().ToList())
					chooser.DialogResult = DialogResult.OK;
				Form fileDialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.AcceptButton != null && Controls(f).OfType<ComboBox>().Any());
				if (fileDialog != null && path != null)
				{
					Controls(fileDialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
					path = null;
					((Button)fileDialog.AcceptButton).PerformClick();
				}
			};
			timer.Start();
			return timer;
		}

		static System.Collections.Generic.IEnumerable<Control> Controls(Control parent)
		{
			foreach (Control child in parent.Controls)
			{
				yield return child;
				foreach (Control grandChild in Controls(child))
					yield return grandChild;
			}
		}

		static string WaitFor(string path)
		{
			for (int i = 0; i < 600 && !File.Exists(path); i++)
			{
				Application.DoEvents();
				Thread.Sleep(50);
			}
			Thread.Sleep(300);
			return File.ReadAllText(path);
		}

		static void Click(MenuItem menu, params string[] path)
		{
			foreach (string text in path)
				menu = menu.MenuItems.Cast<MenuItem>().Last(m => m.Text == text);
			menu.PerformClick();
		}

		[Fact]
		public void WorkstationReportsOfTwoStoredWorkstationsAreSavedAsXmlAndHtml()
		{
			ArrayList workstations = StoredWorkstations();
			WorkstationReportMenu menu = new WorkstationReportMenu { Parent = window };
			MenuItem reports = menu.MenuItem;

			// the custom report: every report the chooser offers, into one XML file
			menu.WorkstationList = new ArrayList(workstations);
			string xmlFile = Path.Combine(dir, "all.xml");
			using (Answer(xmlFile))
				Click(reports, "FmMain_btnCustomReportSimple", "FmMain_btnCustomReportSimple");
			XmlDocument xml = new XmlDocument();
			xml.LoadXml(WaitFor(xmlFile));
			string text = xml.DocumentElement.InnerText;
			foreach (string name in new[] { "pc-01", "pc-02" })
			{
				Assert.Contains("C: (Disk of " + name + ")", text);
				Assert.Contains("<td width='15%'>Adapter of " + name + "</td>", text);
				Assert.Contains("<td>Editor of " + name + "</td><td>Example Co</td><td>2.1</td>", text);
			}

			// one report as an HTML page: the report is there as HTML
			menu.WorkstationList = new ArrayList(workstations);
			string htmlFile = Path.Combine(dir, "disks.html");
			using (Answer(htmlFile))
				Click(reports, "FmMain_btnCustomReportSimple", "pluginDiskReport");
			string html = WaitFor(htmlFile);
			Assert.Contains("<div class=\"LeftDiv\"><img class=\"Logo\" src=\"icons/partition_ntfs.png\" alt=\"Logo\"/> 磁盘 C: (Disk of pc-01)</div>", html);
			Assert.Contains("C: (Disk of pc-02)", html);
		}

		[Fact]
		public void EmployeesReportOfTwoEmployeesIsSavedAsHtml()
		{
			EmployeeGroup staff = EmployeeGroup.CreateInstance();
			staff.Name = "Staff";
			foreach (string name in new[] { "Ann", "Bob" })
			{
				Employee employee = Employee.CreateInstance();
				employee.DisplayName = employee.FirstName = name;
				employee.Post = "Admin of " + name;
				staff.Employees.Add(employee);
			}
			staff.Save();
			EmployeeReportMenu menu = new EmployeeReportMenu { Parent = window };
			menu.EmployeeList = new ArrayList(staff.Employees.Select(e => Employee.Fetch(e.ID)).ToList());

			string file = Path.Combine(dir, "employees.html");
			using (Answer(file))
				Click(menu.MenuItem, Kernel.GetEmpReportPlugins().Single().DisplayName);
			string html = WaitFor(file);
			Assert.Contains("Admin of Ann", html);
			Assert.Contains("Admin of Bob", html);
			Assert.Contains("<TABLE WIDTH=\"100%\"", html);
		}

		[Fact]
		public void ReportProgressWindowSavesItsRowsThroughWordAndExcel()
		{
			DlgWorkstationProgress progress = new DlgWorkstationProgress();
			progress.CaptionText = "Disks";
			ArrayList workstations = new ArrayList();
			foreach (string name in new[] { "pc-01", "pc-02" })
			{
				Workstation ws = Workstation.CreateInstance();
				ws.DnsName = ws.DisplayName = name;
				workstations.Add(ws);
			}
			progress.AddWorkstationList(workstations);
			progress.Show();
			progress.SetWorkstationState((Workstation)workstations[1], 1, "saved", ProgressState.Error);
			progress.IsCompleted = true;
			Button save = (Button)typeof(DlgWorkstationProgress).GetField("button_更新", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(progress);

			foreach (string extension in new[] { ".doc", ".xls" })
			{
				string file = Path.Combine(dir, "progress" + extension);
				using (Answer(file))
				{
					try
					{
						save.PerformClick();
					}
					catch (System.ComponentModel.Win32Exception)
					{
						// then the window opens the saved file through the desktop, which Mono can't here
					}
				}
				string[] lines = WaitFor(file).Split(new[] { "\r\n", "\n" }, StringSplitOptions.None).Select(l => l.TrimStart('\uFEFF')).ToArray();
				Assert.Contains("Disks", lines);
				Assert.Contains("pc-02\tsaved", lines);
				Assert.Contains(lines, l => l.StartsWith("pc-01\t"));
			}
			// a font set where no range is chosen fails, and says so
			WorkTracer.Reporting.Office.Excel excel = WorkTracer.Reporting.Office.Excel.CreateApplication();
			Assert.True(excel.CreateWorkbook());
			Assert.False(excel.Font("Bold", true));
		}
	}
}
