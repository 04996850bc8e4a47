using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CyraTia.DataBase;
using WorkTracer.Data;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace WorkTracer.Tests
{
	/// <summary>
	/// The console's database settings page and Configuration, with the folder the code keeps its local database in
	/// (Mono's LocalApplicationData, from XDG_DATA_HOME) pointed at a temp folder. One folder for the class: Mono
	/// keeps the settings file where it first saved it.
	/// </summary>
	public class ConsoleDatabaseTests : LocalDatabaseTest
	{
		static readonly string dataHome = TempFolder("console-db");
		readonly WorkTracerConsole.Settings settings = WorkTracerConsole.Configuration.Settings;
		readonly Form form = new Form();
		readonly Control page;
		string opened, failed;

		public ConsoleDatabaseTests() : base(dataHome)
		{
			settings.DateBaseServer = "";
			settings.DateBaseName = "";
			page = (Control)Activator.CreateInstance(typeof(License).Assembly.GetType("WorkTracerConsole.DatabaseSettingsControl", true), true);
			form.Controls.Add(page);
			form.Show();
			form.Activate();
			WorkTracerDataBaseTools.DBOpened += Opened;
			WorkTracerDataBaseTools.DBOpenError += Failed;
		}

		void Opened(string database)
		{
			opened = database;
		}

		void Failed(string message)
		{
			failed = message;
		}

		public override void Dispose()
		{
			WorkTracerDataBaseTools.DBOpened -= Opened;
			WorkTracerDataBaseTools.DBOpenError -= Failed;
			form.Dispose();
			settings.UseLocalDateBaseConnection = true;
			settings.DateBaseServer = "";
			settings.DateBaseName = "";
			settings.Save();
			base.Dispose();
		}

		T Field<T>(string name)
		{
			return (T)page.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
		}

		void Click(string handler)
		{
			page.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[] { null, EventArgs.Empty });
			// until the connect job has told its result and handed the buttons back
			for (int i = 0; i < 500 && ((opened == null && failed == null) || !Field<Control>("connectButton").Enabled); i++)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(20);
			}
		}

		[Fact]
		public void TheLocalChoiceCreatesTheDatabaseInTheUsersFolderAndConnects()
		{
			Field<RadioButton>("localConnectionRadioButton").Checked = true;
			Click("CreateDatabaseButtonClick");

			string file = Path.Combine(dataHome, "WorkTracer", "WorkTracer.db");
			Assert.True(File.Exists(file), Torbetra.Configuration.ConnectionString);
			Assert.Equal("Data Source=" + file + ";Version=3;FailIfMissing=False;UseUTF16Encoding=True;", Torbetra.Configuration.ConnectionString);
			Assert.Null(failed);
			Assert.Equal(settings.DateBaseName, opened);
			Assert.True(User.CreateInstance().IsTableExist);
			Assert.Equal(Environment.MachineName, Assert.Single(WorkstationGroup.Fetch(1).Workstations).DnsName, true);
		}

		[Fact]
		public void ACreationThatFailsSavesNoDefaultGroupsAndTellsNoUpdate()
		{
			int updates = 0;
			EventHandler updated = delegate { updates++; };
			WorkTracerDataBaseTools.DBUpdated += updated;
			Field<RadioButton>("remoteConnectionRadioButton").Checked = true;
			Field<Control>("serverComboBox").Text = "127.0.0.1";   // no database server answers here
			Field<Control>("databaseNameComboBox").Text = "WorkTracer";
			using (Timer close = new Timer { Interval = 100 })
			{
				close.Tick += delegate
				{
					foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
						box.Close();
				};
				close.Start();
				Click("CreateDatabaseButtonClick");
			}
			WorkTracerDataBaseTools.DBUpdated -= updated;
			Assert.Equal(0, updates);
			Assert.Equal("WorkTracer", settings.DateBaseName);
		}

		[Fact]
		public void TheRemoteChoiceGivesTheServersConnectionString()
		{
			Field<RadioButton>("remoteConnectionRadioButton").Checked = true;
			Field<Control>("serverComboBox").Text = "127.0.0.1";
			Field<Control>("databaseNameComboBox").Text = "WorkTracer";
			Field<RadioButton>("windowsAuthRadioButton").Checked = true;
			Click("ConnectButtonClick");

			Assert.False(settings.UseLocalDateBaseConnection);
			Assert.Equal("Server=127.0.0.1;Database=WorkTracer;Integrated Security=SSPI;", Torbetra.Configuration.ConnectionString);
		}
	}
}
