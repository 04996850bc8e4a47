using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dialogs
{
	/// <summary>
	/// Turns the plugin pages of the workstation page on and off, as PageSelectionForm2 does for the employee page.
	/// </summary>
	internal class PageSelectionForm : Form
	{
		private App.Scanning.WorkstationPage workstationPage;
		private WorkTracer.Windows.Forms.ListView listView;
		private WorkTracer.Windows.Forms.Button okButton;

		public PageSelectionForm()
		{
			listView = new WorkTracer.Windows.Forms.ListView();
			listView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			listView.SetBounds(8, 8, 446, 242);
			listView.Editable = false;
			listView.Columns.Add(WorkTracerConsole.凃.掎("列表"), 170);
			listView.Columns.Add(WorkTracerConsole.凃.掎("描述"), 250);
			listView.ItemCheckChanged += new WorkTracer.Windows.Forms.ListView.ItemCheckChangedHandler(listView_ItemCheckChanged);
			okButton = new WorkTracer.Windows.Forms.Button();
			okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			okButton.SetBounds(374, 254, 80, 22);
			okButton.Text = WorkTracerConsole.凃.掎("确定");
			okButton.DialogResult = DialogResult.OK;
			Controls.Add(okButton);
			Controls.Add(listView);
			CancelButton = okButton;
			ClientSize = new Size(462, 283);
			StartPosition = FormStartPosition.CenterParent;
			Text = WorkTracerConsole.凃.掎("提取设置");
		}

		public bool ShowPages(App.Scanning.WorkstationPage ws_page)
		{
			workstationPage = ws_page;
			if (ws_page == null)
			{
				return false;
			}
			string[] names;
			string[] texts;
			Image[] images;
			bool[] values;
			ws_page.GetPluginsInfo(out names, out texts, out images, out values);
			for (int i = 0; i < names.Length; i++)
			{
				int item = listView.Items.Add(new string[] { names[i], texts[i] });
				listView.Items[item].ImageIndex = listView.Images.Add(images[i]);
				listView.Items[item].Value = values[i];
				listView.Items[item].ValueType = WorkTracer.Windows.Forms.ListView.Item.ValueTypeEnum.Boolean;
			}
			listView.Refresh();
			return true;
		}

		private void listView_ItemCheckChanged(WorkTracer.Windows.Forms.ListView.Item item, int ItemIndex, int ColumnIndex)
		{
			workstationPage.setPluginState(item.Text, (bool)item.Value);
		}
	}
}
