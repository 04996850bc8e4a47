using System;
using System.Windows.Forms;

namespace Dialogs
{
	/// <summary>
	/// A window that shows the result of a find template (searchPage).
	/// </summary>
	internal class SearchForm : Form
	{
		public App.Scanning.ScanResultsView searchPage;

		public SearchForm()
		{
			searchPage = new App.Scanning.ScanResultsView();
			Controls.Add(searchPage);
			ClientSize = new System.Drawing.Size(640, 480);
			StartPosition = FormStartPosition.CenterScreen;
			Text = WorkTracerConsole.凃.掎("Search");
		}
	}
}
