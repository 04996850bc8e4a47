using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Xml;
using WorkTracer.Reporting;
using Xunit;
using ListView = WorkTracer.Windows.Forms.ListView;

namespace WorkTracer.Tests
{
	public class WorkTracerReportsTests
	{
		static ListView StationList()
		{
			ListView list = new ListView();
			list.Columns.Add("Name", 150);
			list.Columns.Add("Address", 50);
			list.Images.Add(new Bitmap(4, 4));
			list.Items.Add(new string[] { "station1", "127.0.0.1" });
			list.Items.Add(new string[] { "station2", "127.0.0.2" });
			list.Items[1, 0].ImageIndex = 0;
			return list;
		}

		[Fact]
		public void ListOfRowsBecomesAnXmlReportAndAnHtmlPage()
		{
			XmlDocument report = Report.MakeXmlReportFromListView(StationList(), "Stations", ImageFormat.Png);
			Assert.NotNull(report);

			string dir = Path.Combine(Path.GetTempPath(), "wt-report-" + System.Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			try
			{
				string xmlFile = Path.Combine(dir, "stations.xml");
				Assert.True(Report.SaveReportAsXmlFile(report, xmlFile));
				XmlDocument saved = new XmlDocument();
				saved.Load(xmlFile);
				XmlNamespaceManager ns = new XmlNamespaceManager(saved.NameTable);
				ns.AddNamespace("h", "http://www.w3.org/1999/xhtml");
				XmlNodeList headers = saved.SelectNodes("//h:th", ns);
				Assert.Equal(new[] { "Name", "Address" }, new[] { headers[0].InnerText, headers[1].InnerText });
				// each column's share of the list's width
				Assert.Equal("75", headers[0].Attributes["ps-grid-column"].Value);
				XmlNodeList cells = saved.SelectNodes("//h:tr/h:td", ns);
				Assert.Equal(new[] { "station1", "127.0.0.1", "station2", "127.0.0.2" },
					new[] { cells[0].InnerText, cells[1].InnerText, cells[2].InnerText, cells[3].InnerText });

				string htmlFile = Path.Combine(dir, "stations.html");
				Assert.True(Report.SaveReportAsHtmlFile(report, htmlFile));
				string html = File.ReadAllText(htmlFile);
				Assert.Contains("<title>Stations</title>", html);
				Assert.Contains("<th>Name</th>", html);
				Assert.Contains("<td>127.0.0.2</td>", html);
				// the row's icon travels inside the page, the resource section does not show
				Assert.Contains("<img src=\"data:image/png;base64,", html);
				Assert.DoesNotContain("ps-resource", html);

				Assert.True(Report.SaveReportAsMHtmlFile(report, Path.Combine(dir, "stations.mht")));
			}
			finally
			{
				Directory.Delete(dir, true);
			}
		}

		[Fact]
		public void ReportTemplatesAreAddedListedTypedRenamedAndDeleted()
		{
			string old = Kernel.LocalAppDataDir;
			string dir = Path.Combine(Path.GetTempPath(), "wt-templates-" + System.Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			Kernel.LocalAppDataDir = dir;
			try
			{
				Assert.True(ReportTemplate.AddReportTemplate("Stations", ReportTemplate.ReportType.Tables));
				Assert.True(ReportTemplate.AddReportTemplate("Totals", ReportTemplate.ReportType.Total));
				Assert.True(ReportTemplate.IsReportTemplateExist("Stations"));
				Assert.Equal(new[] { "Stations", "Totals" }, ReportTemplate.GetReportTemplates().OrderBy(n => n).ToArray());
				// the type is read back from the template as it was written
				Assert.Equal(ReportTemplate.ReportType.Tables, ReportTemplate.GetReportTemplateType("Stations"));
				Assert.Equal(ReportTemplate.ReportType.Total, ReportTemplate.GetReportTemplateType("Totals"));

				Assert.True(ReportTemplate.RenameReportTemplate("Stations", "Machines"));
				Assert.False(ReportTemplate.IsReportTemplateExist("Stations"));
				Assert.Equal(ReportTemplate.ReportType.Tables, ReportTemplate.GetReportTemplateType("Machines"));
				Assert.True(ReportTemplate.DeleteReportTemplate("Machines"));
				Assert.Equal(new[] { "Totals" }, ReportTemplate.GetReportTemplates());
			}
			finally
			{
				Kernel.LocalAppDataDir = old;
				Directory.Delete(dir, true);
			}
		}

		[Fact]
		public void ListWithoutColumnsMakesNoReportAndNothingIsSaved()
		{
			Assert.Null(Report.MakeXmlReportFromListView(new ListView(), "Empty", ImageFormat.Png));
			Assert.False(Report.SaveReportAsHtmlFile(null, Path.GetTempFileName()));
		}
	}
}

namespace WorkTracer.Tests
{
	using WorkTracer.Network;
	using WorkTracer.Windows.WMI;

	public class WorkTracerWMINetworkTests
	{
		[Fact]
		public void RefreshedDisksReplaceTheStoredOnesAndKeepTheirClientId()
		{
			string[] stored = { "DeviceID=C:\nSize=100\nClientId=7\n", "DeviceID=D:\nSize=50\n" };
			string[] read = { "DeviceID=C:\nSize=200\n", "DeviceID=E:\nSize=10\n" };

			string[] merged = WMIDisk.MergeList(stored, read, false);

			Assert.Equal(3, merged.Length);
			// the disk read again takes the new values and keeps the id given to it before
			Assert.Equal("200", Tools.GetValueFromSprList(merged[0], "Size"));
			Assert.Equal("7", Tools.GetValueFromSprList(merged[0], "ClientId"));
			// a disk no longer read and a new disk stay, marked as concluded
			Assert.Equal(new[] { "D:", "E:" }, new[] { Tools.GetValueFromSprList(merged[1], "DeviceID"), Tools.GetValueFromSprList(merged[2], "DeviceID") });
			Assert.Equal(new[] { "ok", "ok" }, new[] { Tools.GetValueFromSprList(merged[1], "Conclusion"), Tools.GetValueFromSprList(merged[2], "Conclusion") });
			// the next refresh drops the concluded disk that is still missing
			string[] next = WMIDisk.MergeList(merged, read, false);
			Assert.Equal(new[] { "C:", "E:" }, new[] { Tools.GetValueFromSprList(next[0], "DeviceID"), Tools.GetValueFromSprList(next[1], "DeviceID") });
			// nothing stored yet: the list read is kept as it is
			Assert.Same(read, WMIDisk.MergeList(null, read, false));
		}

		[Fact]
		public void LocalHostIsOnlineAtItsLoopbackAddress()
		{
			string ip;
			Assert.True(BaseNetwork.IsHostOnline("localhost", out ip));
			Assert.Equal("127.0.0.1", ip);
			Assert.Equal("127.0.0.1", BaseNetwork.GetIPsByHostName("localhost")[0]);
		}
	}
}
