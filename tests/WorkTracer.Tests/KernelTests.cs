using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using WorkTracer.Plugin;
using Xunit;

namespace WorkTracer.Tests
{
	public class KernelTests
	{
		// The public classes of the program that derive directly from the base: the ones Kernel must offer.
		private static Type[] PluginClasses(Type baseType)
		{
			return typeof(Kernel).Assembly.GetTypes()
				.Where(t => t.IsClass && t.IsPublic && t.BaseType == baseType)
				.OrderBy(t => t.FullName).ToArray();
		}

		private static Type[] TypesOf(IEnumerable plugins)
		{
			return plugins.Cast<object>().Select(p => p.GetType()).OrderBy(t => t.FullName).ToArray();
		}

		[Fact]
		public void PluginsAreFoundInTheProgramAndCreatedForEachBaseType()
		{
			Assert.Equal(PluginClasses(typeof(TreePlugin)), TypesOf(Kernel.GetTreePlugins()));
			Assert.Equal(PluginClasses(typeof(WorkstationMenuPlugin)), TypesOf(Kernel.GetWorkstationActionPlugins()));
			Assert.Equal(PluginClasses(typeof(EmployeeMenuPlugin)), TypesOf(Kernel.GetEmployeeActionPlugins()));
			Assert.Equal(PluginClasses(typeof(SnmpDeviceMenuPlugin)), TypesOf(Kernel.GetSnmpDeviceActionPlugins()));
			Assert.Equal(PluginClasses(typeof(WSReportPlugin)), TypesOf(Kernel.GetWSReportPlugins()));
			Assert.Equal(PluginClasses(typeof(EmpReportPlugin)), TypesOf(Kernel.GetEmpReportPlugins()));
		}

		[Fact]
		public void PagesAreListedByDisplayNameAndCreatedByIt()
		{
			string[] names;
			System.Drawing.Image[] icons;
			Type[] pages = PluginClasses(typeof(WorkstationControlPlugin));
			Kernel.GetWorkstationPlugins(out names, out icons);
			Assert.Equal(names.Length, icons.Length);
			foreach (Type page in pages)
			{
				string name = ((IPlugin)Activator.CreateInstance(page)).DisplayName;
				if (string.IsNullOrEmpty(name))
				{
					Assert.DoesNotContain(name, names);
					continue;
				}
				Assert.Contains(name, names);
				Assert.IsType(page, Kernel.CreateWorkstationPlugin(name));
			}
			Assert.Null(Kernel.CreateWorkstationPlugin("no such page"));

			Kernel.GetEmployeePlugins(out names, out icons);
			foreach (string name in names)
				Assert.Equal(name, Kernel.CreateEmployeePlugin(name).DisplayName);
		}

		// Empties the kernel's stored user names and passwords, as a new run starts.
		private static void ForgetAllCredentials()
		{
			foreach (string field in new[] { "userNames", "userPwds" })
				((Hashtable)typeof(Kernel).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		}

		[Fact]
		public void CredentialsSurviveSerializationEncrypted()
		{
			Kernel.SetUserPassword("ws1.corp.local", @"CORP\alice", "pa55-word");
			string serialized = Kernel.UsersSerialize();
			string plain = string.Join("", serialized.Split('\n').Where(s => s.Length > 0)
				.Select(s => System.Text.Encoding.Unicode.GetString(Convert.FromBase64String(s))));
			Assert.DoesNotContain("pa55-word", plain);
			Assert.DoesNotContain("alice", plain);

			// A new run starts with an empty cache and reads the saved one.
			ForgetAllCredentials();
			Kernel.UsersDeSerialize(serialized);

			string user, pwd;
			Assert.True(Kernel.GetUserPassword(@"CORP\alice", out user, out pwd));
			Assert.Equal(@"CORP\alice", user);
			Assert.Equal("pa55-word", pwd);

			// no user: the host's credentials are forgotten
			Assert.True(Kernel.SetUserPassword("ws1.corp.local", null, null));
			Assert.False(Kernel.GetUserPassword("ws1.corp.local", out user, out pwd));

			// the password dialog lists the stored users by name; the one chosen brings its own password, also after an entry without a name
			ForgetAllCredentials();
			Kernel.SetUserPassword("nobody", "", "none");
			Kernel.SetUserPassword("bobs-pc", "bob", "bobs-word");
			using (WorkTracer.Windows.Forms.DlgUserPassword dialog = new WorkTracer.Windows.Forms.DlgUserPassword())
			{
				Type type = dialog.GetType();
				type.GetMethod("DlgUserPassword_Load", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[] { dialog, EventArgs.Empty });
				((System.Windows.Forms.ComboBox)type.GetField("mCmbUser", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog)).SelectedItem = "bob";
				type.GetMethod("mCmbUser_SelectionChangeCommitted", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[] { dialog, EventArgs.Empty });
				Assert.Equal("bobs-word", dialog.Password);
			}
		}

		[Fact]
		public void RunningCallsAreCountedOnceWhenCompletedOnesAreDropped()
		{
			// an empty cache of its own, so that the calls are scanned in the order they are added
			FieldInfo cache = typeof(AsyncCallsCache).GetField("objAsyncCallsCache", BindingFlags.NonPublic | BindingFlags.Static);
			object calls = cache.GetValue(null);
			cache.SetValue(null, new System.Collections.Generic.Dictionary<string, object>());
			try
			{
				IAsyncResult running = new System.Threading.Tasks.TaskCompletionSource<bool>().Task;
				AsyncCallsCache.Add("scan", "a", running);
				AsyncCallsCache.Add("scan", "b", running);
				AsyncCallsCache.Add("scan", "done", System.Threading.Tasks.Task.FromResult(true));
				Assert.Equal(2, AsyncCallsCache.GetExecThreadsCount());
			}
			finally
			{
				cache.SetValue(null, calls);
			}
		}
	}
}
