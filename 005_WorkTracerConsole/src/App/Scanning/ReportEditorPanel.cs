using System;
using System.Windows.Forms;

namespace App.Scanning
{
    /// <summary>
    /// The report page of the main window: the report editor (ReportEditorForm) shown inside the page
    /// for the selected report template.
    /// </summary>
    internal class ReportEditorPanel : WorkTracer.Windows.Forms.UserControl
    {
        private Dialogs.ReportEditorForm editor;
        private string reportName;

        public ReportEditorPanel()
        {
            editor = new Dialogs.ReportEditorForm();
            editor.TopLevel = false;
            editor.FormBorderStyle = FormBorderStyle.None;
            editor.Dock = DockStyle.Fill;
            Controls.Add(editor);
            editor.Show();
            Dock = DockStyle.Fill;
        }

        /// <summary>
        /// The report template shown; setting it loads the template into the editor.
        /// </summary>
        public string ReportName
        {
            get { return reportName; }
            set
            {
                reportName = value;
                editor.SetReport(value);
            }
        }
    }
}
