using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UpdateSupport;
using Xunit;

namespace WorkTracer.Tests
{
	public class ConsoleTests
	{
		[Fact]
		public void AMissingLicenceIsNotEnabled()
		{
			License license = new License("ConsoleTests.Missing." + Guid.NewGuid().ToString("N"));
			Assert.False(license.IsLicenseExist);
			Assert.False(license.IsActivated);
			Assert.False(license.IsEnable);
			Assert.Equal(License.FreeAmountOfLicenses, license.ActualAmountOfLicenses);
		}

		[Fact]
		public void ALicenceWithoutSignatureAndActivationIsNotEnabled()
		{
			string project = "ConsoleTests.Unsigned." + Guid.NewGuid().ToString("N");
			string file = License.GetLicenseFileName(project);
			LicenseKey.CreateLicense(project, 7, "user", "company", "user@example.com", "", "").Save(file);
			try
			{
				License license = new License(project);
				Assert.True(license.IsLicenseExist);
				Assert.Equal("user", license.UserName);
				Assert.False(license.IsActivated);
				Assert.False(license.IsEnable);
				Assert.Equal(License.FreeAmountOfLicenses, license.ActualAmountOfLicenses);
			}
			finally
			{
				File.Delete(file);
			}
		}

		[Fact]
		public void AnUnreadableLicenceFileCountsAsNoLicence()
		{
			string project = "ConsoleTests.Broken." + Guid.NewGuid().ToString("N");
			string file = License.GetLicenseFileName(project);
			File.WriteAllText(file, "not a licence");
			try
			{
				License license = new License(project);
				Assert.False(license.IsLicenseExist);
				Assert.False(license.IsEnable);
			}
			finally
			{
				File.Delete(file);
			}
		}

		[Fact]
		public void TheSearchFormListsTheObjectsWithTheFieldsOfTheFindTemplate()
		{
			string name = "ConsoleTests.Find." + Guid.NewGuid().ToString("N");
			// the template as TemplateFindForm saves its last filter
			WorkTracer.Reporting.FindTemplate.SetFindTemplate(name,
				"<WTForm.name><LastFilter.name>" +
				"<Filter.name Comment=\"Computer\" Name=\"DisplayName\" Value=\"Contains\" Number=\"1\" Color=\"\" />" +
				"<Filter.name Comment=\"\" Name=\"IP\" Value=\"\" Number=\"2\" Color=\"\" />" +
				"</LastFilter.name></WTForm.name>");
			try
			{
				System.Windows.Forms.Form form = (System.Windows.Forms.Form)Activator.CreateInstance(
					typeof(License).Assembly.GetType("Dialogs.SearchForm", true), true);
				object page = form.GetType().GetField("searchPage").GetValue(form);
				page.GetType().GetField("冕").SetValue(page, name);
				page.GetType().GetField("冘").SetValue(page, new ArrayList { "ws1", "ws2" });
				page.GetType().GetMethod("斀").Invoke(page, new object[] { null, EventArgs.Empty });

				Windows.Forms.ListView list = (Windows.Forms.ListView)page.GetType()
					.GetField("listView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
				Assert.Equal(3, list.Columns.Count);
				Assert.Equal("Computer", list.Columns[1].Text);
				Assert.Equal("IP", list.Columns[2].Text);
				Assert.Equal(2, list.Items.Count);
				Assert.Equal("ws2", list.Items[1, 0].Text);
			}
			finally
			{
				WorkTracer.Reporting.FindTemplate.DeleteFindTemplate(name);
			}
		}

		[Fact]
		public void TheLocalDatabaseSettingGivesASQLiteConnectionString()
		{
			WorkTracerConsole.Configuration.Settings.UseLocalDateBaseConnection = true;
			Assert.True(WorkTracerConsole.Configuration.InitializeProcessor());
			string connection = Torbetra.Configuration.ConnectionString;
			Assert.StartsWith("Data Source=", connection);
			Assert.Contains("WorkTracer.db;Version=3;", connection);
		}
	}
}
