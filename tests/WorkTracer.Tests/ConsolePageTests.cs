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
	}
}
