using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CyraTia.DataBase;
using WorkTracer.Windows.Forms;

namespace WorkTracer.Tests
{
	/// <summary>
	/// What the window tests share: a field of a form or control that the code keeps to itself, and waiting for the
	/// window's work while its thread handles the messages.
	/// </summary>
	static class WindowTestTools
	{
		/// <summary>The program's main window.</summary>
		public static readonly Type MainWindow = typeof(TreeNodeEx).Assembly.GetType("WorkTracerConsole.MainForm", true);

		/// <summary>
		/// Creates and shows the main window, then handles its messages until the network's domains, which its constructor
		/// reads on a pool thread, are in its tree: that fill opens the database again, and the tree is built anew.
		/// </summary>
		public static Form ShowMainWindow()
		{
			int opened = 0;
			WorkTracer.Data.WorkTracerDataBaseTools.DataBaseHandler count = delegate { opened++; };
			WorkTracer.Data.WorkTracerDataBaseTools.DBOpened += count;
			WorkTracer.Data.WorkTracerDataBaseTools.DBOpenError += count;
			try
			{
				Form form = (Form)Activator.CreateInstance(MainWindow, true);
				form.Show();
				WaitFor(() => opened >= 2);
				return form;
			}
			finally
			{
				WorkTracer.Data.WorkTracerDataBaseTools.DBOpened -= count;
				WorkTracer.Data.WorkTracerDataBaseTools.DBOpenError -= count;
			}
		}

		/// <summary>
		/// What the tests do with the about box that the main window shows as it starts while the box's "show at start"
		/// setting is on (as it is in a new state): close it, as a user does.
		/// </summary>
		public static Action<Form> AboutBoxAtStart = about => about.Close();

		static WindowTestTools()
		{
			Application.Idle += delegate
			{
				// the box of the window's start (shown from its OnShown), not one a test opens from the menu
				foreach (Form about in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "AboutDialog2" && f.Visible && !f.InvokeRequired).ToList())
					if (new System.Diagnostics.StackTrace().GetFrames().Any(frame => frame.GetMethod().Name == "OnShown" && frame.GetMethod().DeclaringType == MainWindow))
						AboutBoxAtStart(about);
			};
		}

		/// <summary>The field of that name of the owner's class or of one of its bases.</summary>
		public static object Field(object owner, string name)
		{
			for (Type type = owner.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				if (field != null)
					return field.GetValue(owner);
			}
			throw new MissingFieldException(name);
		}

		public static T Field<T>(object owner, string name)
		{
			return (T)Field(owner, name);
		}

		/// <summary>Handles the window messages until the condition holds or the time is up; tells whether it holds.</summary>
		public static bool WaitFor(Func<bool> condition, int milliseconds = 20000)
		{
			DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
			while (!condition() && DateTime.Now < end)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(20);
			}
			return condition();
		}
	}

	/// <summary>
	/// A test on the main window's local SQLite database, kept in the folder given (XDG_DATA_HOME, where the program
	/// creates it); the test's end closes the connections, restores the variable and deletes the folder.
	/// </summary>
	public abstract class LocalDatabaseTest : IDisposable
	{
		protected static readonly Type type = WindowTestTools.MainWindow;
		protected readonly string folder;
		readonly string oldDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

		protected LocalDatabaseTest(string folder)
		{
			this.folder = folder;
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
			WorkTracerConsole.Configuration.Settings.UseLocalDateBaseConnection = true;
		}

		/// <summary>A new folder's path in the temp folder, named for the test.</summary>
		protected static string TempFolder(string name)
		{
			return Path.Combine(Path.GetTempPath(), name + "-" + Guid.NewGuid().ToString("N"));
		}

		public virtual void Dispose()
		{
			Processor.Default = Processor.Base;
			Torbetra.Configuration.FreeAllConnections();
			SQLiteConnection.ClearAllPools();
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", oldDataHome);
			if (Directory.Exists(folder))
				Directory.Delete(folder, true);
		}
	}
}
