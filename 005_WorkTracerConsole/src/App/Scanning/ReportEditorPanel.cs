using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using WorkTracer;
using WorkTracerConsole;

namespace App.Scanning
{
    /// <summary>
    /// The report page of the main window: the fields of the selected report template, the Report/Item nodes (key,
    /// name) that ReportTemplate writes and reads and the report editor (ReportEditorForm) keeps with their ReportValue.
    /// </summary>
    internal class ReportEditorPanel : WorkTracer.Windows.Forms.UserControl
    {
        private System.Windows.Forms.Label headTitle;
        private WorkTracer.Windows.Forms.ListView listView;
        private string reportName;

        public ReportEditorPanel()
        {
            headTitle = new System.Windows.Forms.Label();
            headTitle.Dock = DockStyle.Top;
            headTitle.Height = 24;
            headTitle.Font = new System.Drawing.Font(headTitle.Font, System.Drawing.FontStyle.Bold);
            listView = new WorkTracer.Windows.Forms.ListView();
            listView.Dock = DockStyle.Fill;
            listView.Columns.Add(凃.掎("Field"), 200);
            listView.Columns.Add(凃.掎("Title"), 200);
            listView.Columns.Add(凃.掎("Value"), 200);
            Controls.Add(listView);
            Controls.Add(headTitle);
            Dock = DockStyle.Fill;
        }

        /// <summary>
        /// The report template shown; setting it reads the template's fields.
        /// </summary>
        public string ReportName
        {
            get { return reportName; }
            set
            {
                reportName = value;
                headTitle.Text = value;
                ((ArrayList)listView.Items).Clear();
                string source = FastString.IsEmpty(value) ? null : WorkTracer.Reporting.ReportTemplate.GetReportTemplate(value);
                if (!FastString.IsEmpty(source))
                {
                    try
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.XmlResolver = null;
                        xmlDoc.LoadXml(source);
                        XmlNode fields = XmlTools.GetXmlNode(xmlDoc, "Report");
                        for (int i = 0; fields != null && i < fields.ChildNodes.Count; i++)
                        {
                            string key = XmlTools.GetAttirbuteString(fields.ChildNodes[i], "key");
                            if (FastString.IsEmpty(key))
                            {
                                continue;
                            }
                            string title = XmlTools.GetAttirbuteString(fields.ChildNodes[i], "name");
                            listView.Items.Add(new string[] { key, FastString.IsEmpty(title) ? key : title,
                                XmlTools.GetAttirbuteString(fields.ChildNodes[i], "ReportValue") });
                        }
                    }
                    catch (Exception ex)
                    {
                        MessagesStream.Exception(ex);
                    }
                }
                listView.Refresh();
            }
        }
    }
}
