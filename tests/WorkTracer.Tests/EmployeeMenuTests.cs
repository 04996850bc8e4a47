using System;
using System.DirectoryServices;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CyraTia.DataBase;
using WorkTracer.Windows.Forms;
using WorkTracerPlugins.Workstation.Dialogs;
using Xunit;
using MenuItem = System.Windows.Forms.MenuItem;
using Timer = System.Windows.Forms.Timer;

namespace WorkTracer.Tests
{
	/// <summary>
	/// The employees' action menu (the drop-down of the toolbar button after Actions) on the group Staff of two employees
	/// whose accounts (name@domain) are users of the directory of <see cref="LdapServer"/>, reached as the domain
	/// "localhost" with the credentials that the AD dialogs' password prompt stores; the employees are in the local
	/// database in a temp folder.
	/// </summary>
	public class EmployeeMenuTests : LocalDatabaseTest, IClassFixture<LdapServer>
	{
		readonly string oldPath = Environment.GetEnvironmentVariable("PATH");
		readonly Form form;

		public EmployeeMenuTests() : base(TempFolder("employee-menu"))
		{
			Directory.CreateDirectory(folder);
			Kernel.SetUserPassword("localhost", "cn=admin", "secret");
			form = WindowTestTools.ShowMainWindow();
			EmployeeGroup staff = EmployeeGroup.CreateInstance();
			staff.Name = "Staff";
			foreach (string account in new[] { "jsmith", "alee" })
			{
				Employee employee = Employee.CreateInstance();
				employee.DisplayName = account;
				employee.Accounts = new[] { account + "@localhost.local" };
				employee.Mail = account + "@corp.local";
				staff.Employees.Add(employee);
			}
			staff.Save();
		}

		public override void Dispose()
		{
			foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList())
				open.Dispose();
			form.Dispose();
			Kernel.SetUserPassword("localhost", "cn=admin", null);
			typeof(Kernel).GetField("userName", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			Environment.SetEnvironmentVariable("PATH", oldPath);
			base.Dispose();
		}

		/// <summary>
		/// Gives the employee menus the employees as a right click on their node does (Mono shows that node's own menu
		/// modally, so it is left out), then clicks the item of the employee menu's employee actions found by the path.
		/// </summary>
		void Click(string node, string[] path, Action<Form> answer)
		{
			EmployeeGroup staff = EmployeeGroup.FetchByName("Staff", 0);
			if (node == "Staff")
				type.GetMethod("SetEmployeeListsFromGroup", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { staff });
			else
				type.GetMethod("SetEmployeeListsFromEmployee", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form,
					new object[] { staff.Employees.Cast<Employee>().Single(e => e.DisplayName == node) });
			Menu menu = ((ToolBarButton)type.GetField("toolBarButton10", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form)).DropDownMenu;
			MenuItem item = menu.MenuItems[2];   // the employee actions, after the two AD items
			foreach (string text in path)
				item = item.MenuItems.Cast<MenuItem>().Single(m => m.Text == text);
			using (Timer timer = new Timer { Interval = 100 })
			{
				timer.Tick += delegate
				{
					foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
						answer(dialog);
				};
				timer.Start();
				item.PerformClick();
			}
		}

		/// <summary>The rows of the progress window once it has completed: each employee's state.</summary>
		static string[] States()
		{
			DlgEmployeeProgress progress = null;
			for (DateTime end = DateTime.Now.AddSeconds(20); (progress == null || !progress.IsCompleted) && DateTime.Now < end; Thread.Sleep(50))
			{
				Application.DoEvents();
				progress = Application.OpenForms.OfType<DlgEmployeeProgress>().LastOrDefault();
			}
			Assert.True(progress.IsCompleted);
			WorkTracer.Windows.Forms.ListView rows = (WorkTracer.Windows.Forms.ListView)typeof(DlgEmployeeProgress)
				.GetField("m_lvMain", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(progress);
			string[] states = Enumerable.Range(0, rows.Items.Count).Select(i => rows.Items[i].Text + " " + rows.Items[i, 1].Text).ToArray();
			progress.Dispose();
			return states;
		}

		static string Flags(string account)
		{
			using (DirectorySearcher search = new DirectorySearcher(new DirectoryEntry("LDAP://localhost"), "(sAMAccountName=" + account + ")"))
				return search.FindOne().GetDirectoryEntry().Properties["userAccountControl"].Value.ToString();
		}

		static void Yes(Form dialog)
		{
			if (dialog is DlgYesNo)
				dialog.DialogResult = DialogResult.Yes;
		}

		[Fact]
		public void DisablingOneAccountAndEnablingTheGroupChangesTheDirectoryAndShowsEachAccountsState()
		{
			Click("jsmith", new[] { "IDS_UNLOCK_ACCOUNTS", "IDS_DISABLE_ACCOUNT" }, Yes);
			Assert.Equal(new[] { "jsmith IDS_ACCOUNT_DISABLED_ON_DOMAIN\n" }, States());
			Assert.Equal(new[] { "514", "512" }, new[] { Flags("jsmith"), Flags("alee") });

			Click("Staff", new[] { "IDS_UNLOCK_ACCOUNTS", "IDS_ENABLE_ACCOUNT" }, Yes);
			Assert.Equal(new[] { "jsmith IDS_ACCOUNT_ENABLED_ON_DOMAIN\n", "alee IDS_ACCOUNT_ENABLED\n" }, States());
			Assert.Equal(new[] { "512", "512" }, new[] { Flags("jsmith"), Flags("alee") });
		}

		[Fact]
		public void TheNewPasswordIsAskedOnTheWindowsThreadAndTwoDifferentEntriesAreRefused()
		{
			bool asked = false, refused = false;
			Click("Staff", new[] { "IDS_UNLOCK_ACCOUNTS", "IDS_SET_ACCOUNT_PASSWORD" }, dialog =>
			{
				Yes(dialog);
				DlgNewPassword password = dialog as DlgNewPassword;
				if (password != null && !asked)
				{
					asked = !password.InvokeRequired;
					password.ed_Password.Text = "one";
					password.ed_PasswordConfirm.Text = "two";
					Control ok = (Control)typeof(DlgNewPassword).GetField("button_ok", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(password);
					password.BeginInvoke((Action)(() => ((IButtonControl)ok).PerformClick()));
				}
				if (dialog is DlgMessage)
				{
					refused = true;
					dialog.DialogResult = DialogResult.OK;
				}
			});
			Assert.True(asked);
			Assert.True(refused);
			// the job stops there
			Application.DoEvents();
			Assert.Empty(Application.OpenForms.OfType<DlgEmployeeProgress>());
		}

		[Fact]
		public void AUnitsNodeGivesTheMenusItsEmployeesAlone()
		{
			// an organizational unit of the directory tree: its node and its subunit hold no employee
			Employee ann = Employee.CreateInstance();
			ann.DisplayName = "Ann";
			TreeNodeEx unit = new TreeNodeEx("ou=Sales");
			unit.AddToNodes("ou=East").AddToNodes("Ann", ann);
			type.GetMethod("SetEmployeeListsFromNode", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { unit });
			var reports = (WorkTracer.Reporting.EmployeeReportMenu)type.GetField("EmployeeReportMenuPlugin", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
			Assert.Same(ann, Assert.Single(reports.EmployeeList.Cast<object>()));
		}

		[Fact]
		public void TheMessagesItemOpensTheMailLinkOfBothEmployees()
		{
			// Mono opens no link through the desktop, but starts a program of the link's name found on the PATH: a mail
			// handler that notes the link it was started as
			string bin = Path.Combine(folder, "bin"), opened = Path.Combine(folder, "opened");
			Directory.CreateDirectory(bin);
			string handler = Path.Combine(bin, "mailto:jsmith@corp.local;alee@corp.local");
			File.WriteAllText(handler, "#!/bin/sh\nbasename \"$0\" > " + opened + "\n");
			System.Diagnostics.Process.Start("chmod", "+x \"" + handler + "\"").WaitForExit();
			Environment.SetEnvironmentVariable("PATH", bin + ":" + oldPath);

			Click("Staff", new[] { "EMPLOYEE_MESSAGES_MENU_SEND_UP", "EMPLOYEE_MESSAGES_MENU" }, dialog => { });
			for (DateTime end = DateTime.Now.AddSeconds(20); !File.Exists(opened) && DateTime.Now < end; Thread.Sleep(50)) { }
			Thread.Sleep(200);
			Assert.Equal("mailto:jsmith@corp.local;alee@corp.local\n", File.ReadAllText(opened));
		}
	}
}
