using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace WorkTracer.Tests
{
	public class ConsolePageTests
	{
		private static object CreateConsoleObject(string typeName)
		{
			return Activator.CreateInstance(typeof(License).Assembly.GetType(typeName, true), true);
		}

		[Fact]
		public void TheFieldPickerClosesOnOkAndStaysOpenWhenItsTemplateCannotBeSaved()
		{
			foreach (string report in new[] { null, "Missing" + Guid.NewGuid().ToString("N") })
			{
				using (Form picker = (Form)CreateConsoleObject("Dialogs.ReportSelectionForm"))
				{
					picker.GetType().GetMethod("LoadReport").Invoke(picker, new object[] { report });
					picker.Show();
					((Button)picker.GetType().GetField("ButtonOK", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(picker)).PerformClick();
					Assert.Equal(report == null ? DialogResult.OK : DialogResult.None, picker.DialogResult);
				}
			}
		}

		[Fact]
		public void TheWorkstationPageShowsATabForEachPluginPageKernelOffers()
		{
			string[] names;
			System.Drawing.Image[] icons;
			Kernel.GetWorkstationPlugins(out names, out icons);
			Control page = (Control)CreateConsoleObject("App.Scanning.WorkstationPage");
			TabControl tabs = (TabControl)page.GetType().GetField("tabControl").GetValue(page);
			string[] shown = tabs.TabPages.Cast<TabPage>().Select(t => t.Text).ToArray();
			Assert.Equal(names.Where(n => Kernel.CreateWorkstationPlugin(n) != null).ToArray(), shown);

			// a page turned off leaves the tabs, and comes back when turned on
			MethodInfo setState = page.GetType().GetMethod("setPluginState");
			setState.Invoke(page, new object[] { shown[0], false });
			Assert.DoesNotContain(shown[0], tabs.TabPages.Cast<TabPage>().Select(t => t.Text));
			setState.Invoke(page, new object[] { shown[0], true });
			Assert.Contains(shown[0], tabs.TabPages.Cast<TabPage>().Select(t => t.Text));
		}

		[Fact]
		public void TheUpdateListsLatestVersionIsReadFromItsRoot()
		{
			// the names are those the page asks for (the hidden strings, which this build hands back as they are)
			System.Xml.XmlDocument list = new System.Xml.XmlDocument();
			list.AppendChild(list.CreateElement("Ӫ"));
			list.DocumentElement.SetAttribute("ӫ", "99.0");
			Control page = (Control)CreateConsoleObject("WorkTracerConsole.UpdatePage");
			page.GetType().GetMethod("UpdateXMLDocument", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, new object[] { list });
			Assert.True(WindowTestTools.Field<bool>(page, "new_version_present"));
		}

		[Fact]
		public void TheSettingsPagesLieBesideTheSettingsToolBar()
		{
			using (Form host = new Form { ClientSize = new System.Drawing.Size(1017, 875) })
			{
				// as the main window: added hidden, shown when its node is selected
				Control settings = (Control)CreateConsoleObject("WorkTracerConsole.MainControl");
				settings.Visible = false;
				host.Controls.Add(settings);
				host.Show();
				settings.Show();
				Control toolBar = WindowTestTools.Field<Control>(settings, "toolBar"), pages = WindowTestTools.Field<Control>(settings, "activePanel");
				Assert.False(toolBar.Bounds.IntersectsWith(pages.Bounds), toolBar.Bounds + " " + pages.Bounds);
			}
		}
	}
}
