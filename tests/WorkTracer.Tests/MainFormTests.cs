using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace WorkTracer.Tests
{
	public class MainFormTests
	{
		[Fact]
		public void TheMainWindowShowsTheTreeRootsOfItsDesigner()
		{
			Type type = typeof(WorkTracer.Windows.Forms.TreeNodeEx).Assembly.GetType("WorkTracerConsole.MainForm", true);
			using (Form form = (Form)Activator.CreateInstance(type, true))
			{
				form.Show();
				Application.DoEvents();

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
			}
		}
	}
}
