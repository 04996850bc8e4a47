using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using WorkTracer.Reporting;
using Xunit;
using ListView = WorkTracer.Windows.Forms.ListView;

namespace WorkTracer.Tests
{
	public class ReportEditorTests
	{
		static Form OpenEditor(string report, out ListView list, out TreeView tree)
		{
			Form form = (Form)Activator.CreateInstance(typeof(Kernel).Assembly.GetType("Dialogs.ReportEditorForm", true), true);
			Assert.True((bool)form.GetType().GetMethod("SetReport").Invoke(form, new object[] { report }));
			list = (ListView)form.GetType().GetField("listView1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
			tree = (TreeView)form.GetType().GetField("treeView1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
			return form;
		}

		[Fact]
		public void TheEditorShowsTheTemplateFieldsAddsACheckedFieldAndSavesThemBack()
		{
			string old = Kernel.LocalAppDataDir;
			string dir = Path.Combine(Path.GetTempPath(), "wt-editor-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			Kernel.LocalAppDataDir = dir;
			try
			{
				ReportTemplate.SetReportTemplate("Fields", "<Report type=\"Tables View\">" +
					"<Item key=\"Extra.Field\" name=\"Title\" ReportValue=\"v1\" ReportKind=\"k1\" ORDER=\"1\" /></Report>");
				ListView list;
				TreeView tree;
				Form form = OpenEditor("Fields", out list, out tree);
				Assert.Equal(1, list.Items.Count);
				Assert.Equal("Extra.Field", list.Items[0, 0].Text);
				Assert.Equal("Title", list.Items[0, 1].Text);

				// checking a leaf of the tree adds its path; the apply button writes the list into the template
				TreeNode leaf = tree.Nodes[0].Nodes[0];
				leaf.Checked = true;
				Assert.Equal(2, list.Items.Count);
				string path = list.Items[1, 0].Text;
				form.GetType().GetMethod("button2_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
				form.Dispose();

				form = OpenEditor("Fields", out list, out tree);
				Assert.Equal(2, list.Items.Count);
				Assert.Equal("Extra.Field", list.Items[0, 0].Text);
				Assert.Equal("Title", list.Items[0, 1].Text);
				Assert.Equal("v1", list.Items[0, 1].Value);
				Assert.Equal("k1", list.Items[0, 1].Value2);
				Assert.Equal(path, list.Items[1, 0].Text);
				Assert.True(tree.Nodes[0].Nodes[0].Checked);

				// unchecking it takes its row away
				tree.Nodes[0].Nodes[0].Checked = false;
				Assert.Equal(1, list.Items.Count);
				form.Dispose();
			}
			finally
			{
				Kernel.LocalAppDataDir = old;
				Directory.Delete(dir, true);
			}
		}
	}
}
