using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace WorkTracer.Tests
{
	public class MainFormTests
	{
		[Fact]
		public void TheMainWindowShowsTheTreeRootsOfItsDesignerAndThePluginItems()
		{
			Type type = WindowTestTools.MainWindow;
			using (Form form = WindowTestTools.ShowMainWindow())
			{

				WorkTracer.Windows.Forms.TreeView tree = form.Controls.OfType<WorkTracer.Windows.Forms.TreeView>().Single();
				Assert.True(tree.Visible);
				// Workstations, SNMP devices, employees, Active Directory, access points, plugins, search, tasks, log, reports
				Assert.Equal(10, tree.Nodes.Count);
				foreach (TreeNode root in tree.Nodes)
				{
					Assert.IsType<WorkTracer.Windows.Forms.TreeNodeEx>(root);
				}
				Assert.NotNull(form.MainMenuStrip);
				Assert.NotEmpty(form.MainMenuStrip.Items);
				Assert.NotEmpty(form.Controls.OfType<WorkTracer.Windows.Forms.ToolBar>().Single().Buttons);

				// the plugins: each tree plugin is a node under the plugins root, each action plugin an item of its menu
				TreeNode plugins = tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "PLUGINS");
				Assert.Equal(Kernel.GetTreePlugins().Select(p => p.GetType()).OrderBy(t => t.Name),
					plugins.Nodes.Cast<WorkTracer.Windows.Forms.TreeNodeEx>().Select(n => n.Value.GetType()).OrderBy(t => t.Name));
				Assert.Contains(plugins.Nodes.Cast<WorkTracer.Windows.Forms.TreeNodeEx>(), n => n.Value.GetType().Name == "PingPage");
				Menu.MenuItemCollection workstationActions = ((MenuItem)type.GetField("menuItemTools_ADAction",
					System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(form)).MenuItems;
				Assert.Subset(new System.Collections.Generic.HashSet<string>(workstationActions.Cast<MenuItem>().Select(m => m.Text)),
					new System.Collections.Generic.HashSet<string>(Kernel.GetWorkstationActionPlugins().Select(p => p.MenuItem.Text)));
				Assert.NotEmpty(Kernel.GetWorkstationActionPlugins());
				Menu.MenuItemCollection employeeActions = ((MenuItem)type.GetField("menuItemUserAction",
					System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(form)).MenuItems;
				Assert.Subset(new System.Collections.Generic.HashSet<string>(employeeActions.Cast<MenuItem>().Select(m => m.Text)),
					new System.Collections.Generic.HashSet<string>(Kernel.GetEmployeeActionPlugins().Select(p => p.MenuItem.Text)));
				Assert.NotEmpty(Kernel.GetEmployeeActionPlugins());
			}
		}
	}
}
