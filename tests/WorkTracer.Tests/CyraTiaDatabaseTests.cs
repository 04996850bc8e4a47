using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Security.Authentication;
using System.Web;
using System.Web.Hosting;
using CyraTia.DataBase;
using Xunit;

namespace WorkTracer.Tests
{
	/// <summary>
	/// The local database as the console makes it: its SQLite connection string, a new Processor, and the tables
	/// CreateAllObjects builds from the shipped schema in a file made here.
	/// </summary>
	public class CyraTiaDatabaseTests : IDisposable
	{
		readonly string file = Path.Combine(Path.GetTempPath(), "cyratia-db-" + Guid.NewGuid().ToString("N") + ".db");

		public CyraTiaDatabaseTests()
		{
			Torbetra.Configuration.FreeAllConnections();
			Torbetra.Configuration.ConnectionString = "Data Source=" + file + ";Version=3;FailIfMissing=False;UseUTF16Encoding=True;";
			Processor.Default = new Processor();
		}

		public void Dispose()
		{
			Processor.Default = Processor.Base;
			Torbetra.Configuration.FreeAllConnections();
			SQLiteConnection.ClearAllPools();
			File.Delete(file);
		}

		static void Reopen()
		{
			Torbetra.Configuration.FreeAllConnections();
			BaseObject.FetchCacheClear();
		}

		static User AddUser(string name, string password)
		{
			User user = User.CreateInstance();
			user.Name = name;
			user.Password = password;
			user.Save();
			return user;
		}

		[Fact]
		public void ANewDatabaseIsMadeFromTheSchema()
		{
			File.WriteAllText(file, "not a database");
			Assert.False(User.CreateInstance().IsTableExist);
			DataBaseQuery query = new DataBaseQuery();
			query.DropDataBase("WorkTracer");
			query.CreateDataBase("WorkTracer");
			BaseObject.CreateAllObjects();
			Assert.True(User.CreateInstance().IsTableExist);
			Assert.True(EmployeeGroup.CreateInstance().IsTableExist);
			Assert.True(Employee.CreateInstance().IsTableExist);
			Assert.True(UserRole.CreateInstance().IsTableExist);
			Assert.True(LogonHistory.CreateInstance().IsTableExist);
		}

		[Fact]
		public void GroupsAndEmployeesAreAddedRenamedDeletedAndReadBackAfterReopening()
		{
			BaseObject.CreateAllObjects();
			EmployeeGroup staff = EmployeeGroup.CreateInstance();
			staff.Name = "Staff";
			staff.Parent = 0;
			staff.Description = null;
			staff.Save();
			EmployeeGroup office = EmployeeGroup.CreateInstance();
			office.Name = "Office";
			office.Parent = staff.ID;
			office.Save();
			Employee ann = Employee.CreateInstance();
			ann.DisplayName = "Ann";
			Employee bob = Employee.CreateInstance();
			bob.DisplayName = "Bob";
			office.Employees.Add(ann);
			office.Employees.Add(bob);
			office.Save();
			Assert.True(ann.ID > 0 && bob.ID > ann.ID);

			office.Name = "Back office";
			office.Save();
			ann.DisplayName = "Anna";
			ann.Save();
			bob.Delete();

			Reopen();
			EmployeeGroup root = EmployeeGroup.FetchByName("Staff", 0);
			Assert.Equal(staff.ID, root.ID);
			EmployeeGroup child = Assert.Single(root.ChildEmployeeGroups);
			Assert.Equal("Back office", child.Name);
			Employee read = Assert.Single(child.Employees);
			Assert.Equal("Anna", read.DisplayName);
			Assert.Equal(child.ID, read.EmployeeGroupID);

			// an employee removed by name leaves the group for good
			child.Remove("Anna");
			child.Save();
			Reopen();
			Assert.Empty(EmployeeGroup.FetchByName("Back office", staff.ID).Employees);
		}

		static WorkstationGroup AddWorkstationGroup(string name, params string[] workstations)
		{
			WorkstationGroup group = WorkstationGroup.CreateInstance();
			group.Name = name;
			group.Parent = 0;
			foreach (string ws in workstations)
				Assert.Equal(group.Workstations.Count, group.AddByDnsName(ws));
			group.Save();
			return group;
		}

		[Fact]
		public void AWorkstationGroupListsOnlyItsOwnWorkstationsAfterReopening()
		{
			BaseObject.CreateAllObjects();
			WorkstationGroup office = AddWorkstationGroup("Office", "Zeta", "Alpha");
			WorkstationGroup lab = AddWorkstationGroup("Lab", "Lab1");

			Reopen();
			List<string> names = new List<string>();
			foreach (Workstation ws in WorkstationGroup.Fetch(office.ID).Workstations)
				names.Add(ws.DisplayName);
			Assert.Equal(new[] { "Alpha", "Zeta" }, names);
			Workstation lab1 = Assert.Single(WorkstationGroup.Fetch(lab.ID).Workstations);
			Assert.Equal("lab1", lab1.DnsName);
			Assert.Equal(lab.ID, lab1.WorkstationGroupID);
		}

		[Fact]
		public void AnSnmpDeviceGroupListsOnlyItsOwnDevicesAfterReopening()
		{
			BaseObject.CreateAllObjects();
			SnmpDeviceGroup routers = SnmpDeviceGroup.CreateInstance();
			routers.Name = "Routers";
			routers.Parent = 0;
			routers.AddByDnsName("Gate");
			Assert.Equal(1, routers.AddByDnsName("Core"));
			routers.Save();
			SnmpDeviceGroup printers = SnmpDeviceGroup.CreateInstance();
			printers.Name = "Printers";
			printers.Parent = 0;
			printers.AddByDnsName("Hall");
			printers.Save();

			Reopen();
			List<string> names = new List<string>();
			foreach (SnmpDevice d in SnmpDeviceGroup.FetchByName("Routers", 0).SnmpDevices)
				names.Add(d.DisplayName);
			Assert.Equal(new[] { "Core", "Gate" }, names);
			Assert.Equal("hall", Assert.Single(SnmpDeviceGroup.Fetch(printers.ID).SnmpDevices).DnsName);
		}

		[Fact]
		public void AnEventIsReadBackWithItsWorkstation()
		{
			BaseObject.CreateAllObjects();
			Workstation ws = Workstation.CreateInstance();
			ws.DisplayName = "PC1";
			ws.Save();
			Event ev = Event.CreateInstance();
			ev.Workstation = ws;
			ev.Message = "started";
			ev.Save();

			Reopen();
			Query q = new Query(Event.TypeObject);
			q.Attributes.Add(Event._AllAttributes);
			Event read = (Event)Assert.Single(q.Run());
			Assert.Equal("started", read.Message);
			Assert.Equal("PC1", read.Workstation.DisplayName);
			Workstation unsaved = Workstation.CreateInstance();
			read.Workstation = unsaved;
			Assert.Same(unsaved, read.Workstation);
		}

		[Fact]
		public void CriteriaCompareWithTheTextValueNotWithAColumnOfThatName()
		{
			BaseObject.CreateAllObjects();
			EmployeeGroup staff = EmployeeGroup.CreateInstance();
			staff.Name = "Staff";
			staff.Parent = 0;
			staff.Save();
			EmployeeGroup named = EmployeeGroup.CreateInstance();
			named.Name = "Name";
			named.Parent = 0;
			named.Save();
			Assert.Equal(named.ID, EmployeeGroup.FetchByName("Name", 0).ID);
		}

		[Fact]
		public void LogonChecksTheUsersPassword()
		{
			Assert.ThrowsAny<Exception>(() => Processor.Default.Logon("anna", "secret", ""));
			BaseObject.CreateAllObjects();
			AddUser("anna", "secret");
			AddUser("bob", "other");

			User user = Processor.Default.Logon("anna", "secret", "");
			Assert.Equal("anna", user.Name);
			Assert.True(user.IsAuthenticated);
			Assert.Equal("guest", Processor.Default.Logon("anna", "other", "").Name);
			Assert.Equal("guest", Processor.Default.Logon("nobody", "secret", "").Name);
		}

		[Fact]
		public void UserRolesAreSavedAndCheckedAtLogon()
		{
			BaseObject.CreateAllObjects();
			Role admin = Role.CreateInstance();
			admin.Name = "Administrator";
			admin.Save();
			Role guest = Role.CreateInstance();
			guest.Name = "Guest";
			guest.Save();
			User anna = AddUser("anna", "secret");
			anna.IsAdmin = true;
			anna.AddRole(admin);
			anna.Save();
			User bob = AddUser("bob", "other");
			bob.AddRole(guest.ID);
			bob.Save();

			Reopen();
			User user = Processor.Default.Logon("anna", "secret", "");
			Assert.True(user.IsAdmin);
			Assert.True(user.IsInRole(admin));
			Assert.True(user.IsInRole("Administrator"));
			Assert.False(user.IsInRole(guest.ID));
			User other = Processor.Default.Logon("bob", "other", "");
			Assert.False(other.IsAdmin || other.IsInRole(admin.ID));
			UserRole link = UserRole.CreateInstance();
			Role unsaved = Role.CreateInstance();
			link.Role = unsaved;
			Assert.Same(unsaved, link.Role);
		}

		[Fact]
		public void TheQueryServerLeavesDeletesToAdministrators()
		{
			BaseObject.CreateAllObjects();
			AddUser("bob", "other");
			User anna = AddUser("anna", "secret");
			anna.IsAdmin = true;
			anna.Save();
			Workstation ws = Workstation.CreateInstance();
			ws.DisplayName = "PC1";
			ws.Save();
			HttpContext.Current = new HttpContext(new SimpleWorkerRequest("/", Path.GetTempPath(), "", "", TextWriter.Null));
			try
			{
				string bob = Processor.Default.Logon("bob", "other", "").AuthenticatedID;
				string admin = Processor.Default.Logon("anna", "secret", "").AuthenticatedID;
				Processor.Default = new QueryServerProcessor();
				DeleteQuery delete = new DeleteQuery(Workstation.TypeObject);
				delete.UserAuthenticatedID = bob;
				Assert.Throws<AuthenticationException>(() => delete.Delete());
				delete.UserAuthenticatedID = admin;
				Assert.Equal(1, delete.Delete());
			}
			finally
			{
				HttpContext.Current = null;
			}
		}
	}
}
