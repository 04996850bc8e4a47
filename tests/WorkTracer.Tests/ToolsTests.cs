using Xunit;

namespace WorkTracer.Tests
{
	public class ToolsTests
	{
		[Fact]
		public void ValuesAreReadFromTheListsThePagesStore()
		{
			// A WMI object as WMIDriver stores it: one "Name=value" line per property.
			string driver = "Name=Beep\nState=Running\nStartMode=Auto\n";
			Assert.Equal("Running", Tools.GetValueFromSprList(driver, "State"));
			Assert.Equal("Beep", Tools.GetValueFromSprList(driver, "Name"));
			Assert.Null(Tools.GetValueFromSprList(driver, "PathName"));

			// An account as EmployeeAccountsMenu stores it: name, tab, value; a name is not the start of a longer one.
			string account = "DOMAIN_CONTROLLER\tdc1\nDOMAIN\tCORP\nCOMPUTER_CONTROLLER\tws1\n";
			Assert.Equal("CORP", Tools.GetValueFromSprList(account, "DOMAIN", '\n'));
			Assert.Equal("dc1", Tools.GetValueFromSprList(account, "DOMAIN_CONTROLLER", '\n'));
			Assert.Null(Tools.GetValueFromSprList(account, "COMPUTER", '\n'));

			// The tool bar state: the name carries its own '='.
			Assert.Equal("False", Tools.GetValueFromSprList("Id0=True;Id1=False;Id10=True;", "Id1=", ";"));
			// A local user line: the name carries the separator around it.
			Assert.Equal("S-1-5-21", Tools.GetValueFromSprList("Name: alice SID: S-1-5-21 Domain: CORP", " SID: ", " "));

			string changed = Tools.SetValueToSprList(driver, "State", "Stopped");
			Assert.Equal("Stopped", Tools.GetValueFromSprList(changed, "State"));
			Assert.Equal("Auto", Tools.GetValueFromSprList(changed, "StartMode"));
			Assert.Equal("1", Tools.GetValueFromSprList(Tools.SetValueToSprList(changed, "ClientId", "1"), "ClientId"));
		}

		[Fact]
		public void PasswordsDecryptOnlyWithTheirKey()
		{
			string encrypted = Tools.EncryptPassword("pa55-word", "key");
			Assert.DoesNotContain("pa55", encrypted);
			Assert.Equal("pa55-word", Tools.DecryptPassword(encrypted, "key"));
			Assert.NotEqual("pa55-word", Tools.DecryptPassword(encrypted, "other key"));
		}
	}
}
