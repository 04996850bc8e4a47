using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Xml;
using WorkTracer.Data;
using WorkTracer.Plugin;
using WorkTracerPlugins.Employee;
using WorkTracerPlugins.Workstation;
using Xunit;

namespace WorkTracer.Tests
{
	public class PluginReportsTests
	{
		/// <summary>A workstation that keeps what is stored in it, as the program's workstation objects do.</summary>
		internal class StoredWorkstation : RealProxy
		{
			readonly Dictionary<string, object> values = new Dictionary<string, object>();

			StoredWorkstation() : base(typeof(IWorkstation)) { }

			public static IWorkstation Create(string dnsName)
			{
				IWorkstation ws = (IWorkstation)new StoredWorkstation().GetTransparentProxy();
				ws.DnsName = dnsName;
				return ws;
			}

			public override IMessage Invoke(IMessage message)
			{
				IMethodCallMessage call = (IMethodCallMessage)message;
				object result = null;
				if (call.MethodName.StartsWith("set_"))
					values[call.MethodName.Substring(4)] = call.InArgs[0];
				else if (call.MethodName == "ToString")
					result = values["DnsName"];
				else if (call.MethodName.StartsWith("get_") && !values.TryGetValue(call.MethodName.Substring(4), out result))
				{
					System.Type type = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
					result = type.IsValueType ? System.Activator.CreateInstance(type) : null;
				}
				return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
			}
		}

		internal static string MakeReport<T>(params IWorkstation[] workstations) where T : WSReportPlugin
		{
			T plugin = Kernel.GetWSReportPlugins().OfType<T>().Single();
			return plugin.MakeReport(new ArrayList(workstations), false, false, null, null);
		}

		[Fact]
		public void DiskReportListsTheStoredLogicalDisksButNotTheRemovableOnes()
		{
			IWorkstation ws = StoredWorkstation.Create("pc-01");
			ws.Disks = new string[]
			{
				"DeviceID=C:\nDescription=Local Fixed Disk\nDriveType=3\nFileSystem=NTFS\nFreeSpace=1073741824\nSize=4294967296\nVolumeName=System\n",
				"DeviceID=E:\nDescription=Removable Disk\nDriveType=2\nFileSystem=FAT32\nVolumeName=Stick\n",
			};

			string html = MakeReport<WorkstationDiskReport>(ws);

			Assert.Contains("pc-01", html);
			Assert.Contains("C: (System)", html);
			Assert.Contains("4096M", html);
			Assert.Contains("1024M", html);
			Assert.Contains("（25%）", html);
			Assert.DoesNotContain("Stick", html);
		}

		[Fact]
		public void PrintersReportListsTheStoredPrintersInAWellFormedDocument()
		{
			IWorkstation ws = StoredWorkstation.Create("pc-05");
			ws.Printers = new string[] { "localname=HP LaserJet\ndriver=HP PCL 6\nport=LPT1:\nconnector=1\nsharename=\nattributes=4\n" };

			string xml = MakeReport<WorkstationPrintersReport>(ws);

			XmlDocument document = new XmlDocument();
			document.LoadXml(xml);
			XmlElement printer = (XmlElement)document.SelectSingleNode("/root/workstations/workstation[@name='pc-05']/printer");
			Assert.Equal("HP LaserJet", printer.GetAttribute("name"));
			Assert.Equal("PARALLEL", printer.GetAttribute("con"));
		}

		[Fact]
		public void NetworkReportListsTheStoredAdapters()
		{
			IWorkstation ws = StoredWorkstation.Create("pc-02");
			ws.Network = new string[] { "Description=Loopback adapter\nIndex=7\nIPAddress=127.0.0.1\nIPSubnet=255.0.0.0\nMACAddress=00:00:00:00:00:00\n" };

			string html = MakeReport<WorkstationNetworkReport>(ws);

			Assert.Contains("<td width='10%'>7</td><td width='15%'>Loopback adapter</td><td width='20%'>00:00:00:00:00:00</td><td width='20%'>127.0.0.1</td><td width='20%'>255.0.0.0</td>", html);
		}

		[Fact]
		public void HardwareReportListsTheStoredDevicesButNotThePrinters()
		{
			IWorkstation ws = StoredWorkstation.Create("pc-06");
			ws.WorkstationType = WorkstationTypeEnum.Computer;
			ws.Hardwares = new string[]
			{
				"Name=Loopback NIC\nDescription=Network adapter\nDeviceID=NIC\nPNPClass=Net\n",
				"Name=Hall printer\nDescription=Laser\nDeviceID=Printer\nPNPClass=Printer\n",
			};

			string html = MakeReport<WorkstationHardWareReport>(ws);

			Assert.Contains("Common_Name_Computer pc-06", html);
			Assert.Contains("<td>Loopback NIC</td><td>Network adapter</td>", html);
			Assert.DoesNotContain("Hall printer", html);
		}

		[Fact]
		public void SoftwareReportListsTheStoredPrograms()
		{
			IWorkstation ws = StoredWorkstation.Create("pc-03");
			ws.Softwares = new string[] { "Product=Editor\tVersion=2.1\tVendor=Example Co\tInstallDate=20240101" };
			ws.WorkstationType = WorkstationTypeEnum.Windows;

			string html = MakeReport<WorkstationSoftWareReport>(ws);

			Assert.Contains("<td>Editor</td><td>Example Co</td><td>2.1</td><td>20240101", html);
			Assert.Contains("pc-03", html);
			// the station's part begins with the header and its system's heading
			Assert.Contains("WorkstationReport.ReportPlugin1.HTMLHeaderWorkstationReport.ReportPlugin1.HTMLWindows", html);
		}

		[Fact]
		public void WorkstationsInfoReportWritesTheStoredPropertiesAsXml()
		{
			IWorkstation ws = StoredWorkstation.Create("srv-01");
			ws.Description = "File server";
			ws.WorkstationType = WorkstationTypeEnum.Server;
			ws.IP = "127.0.0.1;127.0.0.2";
			ws.OwnerID = -1;

			XmlDocument xml = new XmlDocument();
			xml.LoadXml(MakeReport<WorkstationsInfoReport>(ws));

			Dictionary<string, string> props = xml.SelectNodes("/WorkstationInfo/Stations/Prop").Cast<XmlNode>()
				.ToDictionary(p => p["Key"].InnerText, p => p["Value"].InnerText);
			Assert.Equal("srv-01", props["DnsNameProperty"]);
			Assert.Equal("File server", props["DescriptionProperty"]);
			Assert.Equal("WS_Type_Server", props["WorkstationType"]);
			Assert.Equal("127.0.0.1,127.0.0.2", props["IPAddProperty"]);
		}

		[Fact]
		public void SessionsReportSaysWhenAWorkstationHasNoSessions()
		{
			string html = MakeReport<WorkstationSessionsReport>(StoredWorkstation.Create("pc-04"));

			Assert.Contains("pc-04", html);
			Assert.EndsWith("</body></html>", html);
		}

		[Fact]
		public void EmployeesReportListsTheEmployeesDataAndTheirDirectoryState()
		{
			CyraTia.DataBase.Employee emp = new CyraTia.DataBase.Employee();
			emp.FirstName = "Ann";
			emp.Post = "Admin <IT>";
			emp.SetTempSettings(AD.t1, new string[] { "name ann|pwdmod 2024-01-01|" });
			emp.Photo = new byte[] { 1, 2, 3 };
			EmployeesInfoReport plugin = Kernel.GetEmpReportPlugins().OfType<EmployeesInfoReport>().Single();

			string html = plugin.MakeReport(new ArrayList { emp }, false, false, null, null);

			// the photo's block holds its bytes, and no other block takes its id
			Assert.Contains("<DIV ID=\"photo0\" STYLE=\"display:none\">AQID</DIV>", html);
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(html, "ID=\"photo0\"").Cast<object>());

			Assert.Contains("Ann", html);
			Assert.Contains("Admin &lt;IT&gt;", html);
			Assert.Contains("2024-01-01", html);
		}
	}
}
