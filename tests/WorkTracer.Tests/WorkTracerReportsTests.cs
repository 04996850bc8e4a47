using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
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
		public void ListWithoutColumnsMakesNoReportAndNothingIsSaved()
		{
			Assert.Null(Report.MakeXmlReportFromListView(new ListView(), "Empty", ImageFormat.Png));
			Assert.False(Report.SaveReportAsHtmlFile(null, Path.GetTempFileName()));
		}
	}
}
