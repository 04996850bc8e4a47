using System;
using System.IO;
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
