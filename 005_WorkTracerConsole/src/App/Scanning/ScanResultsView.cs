using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using WorkTracer;
using WorkTracerConsole;

namespace App.Scanning
{
    /// <summary>
    /// The result of a find template: one row for each searched object, one column for each field of the
    /// template's last filter (the WTForm.name/LastFilter.name nodes that TemplateFindForm saves).
    /// </summary>
    internal class ScanResultsView : WorkTracer.Windows.Forms.UserControl
    {
        private System.Windows.Forms.Label headTitle;
        private WorkTracer.Windows.Forms.ListView listView;

        /// <summary>The name of the find template.</summary>
        public string 冕;

        /// <summary>The objects searched (workstations, employees, devices).</summary>
        public ArrayList 冘;

        public ScanResultsView()
        {
            headTitle = new System.Windows.Forms.Label();
            headTitle.Dock = DockStyle.Top;
            headTitle.Height = 24;
            headTitle.Font = new System.Drawing.Font(headTitle.Font, System.Drawing.FontStyle.Bold);
            listView = new WorkTracer.Windows.Forms.ListView();
            listView.Dock = DockStyle.Fill;
            Controls.Add(listView);
            Controls.Add(headTitle);
            Dock = DockStyle.Fill;
        }

        /// <summary>
        /// The find template shown; setting it runs the search.
        /// </summary>
        public string FindName
        {
            get { return 冕; }
            set
            {
                冕 = value;
                斀(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Runs the search: reads the template's fields and lists the objects with their values.
        /// </summary>
        public void 斀(object sender, EventArgs e)
        {
            headTitle.Text = 冕;
            ((ArrayList)listView.Items).Clear();
            ((ArrayList)listView.Columns).Clear();
            listView.Columns.Add(凃.掎("Name"), 200);
            ArrayList fields = new ArrayList();
            string source = FastString.IsEmpty(冕) ? null : WorkTracer.Reporting.FindTemplate.GetFindTemplate(冕);
            if (!FastString.IsEmpty(source))
            {
                try
                {
                    XmlDocument xd = new XmlDocument();
                    xd.XmlResolver = null;
                    xd.LoadXml(source);
                    XmlNode filter = XmlTools.GetXmlNode(XmlTools.GetXmlNode(xd, "WTForm.name"), "LastFilter.name");
                    for (int i = 0; filter != null && i < filter.ChildNodes.Count; i++)
                    {
                        string field = XmlTools.GetAttirbuteString(filter.ChildNodes[i], "Name");
                        if (FastString.IsEmpty(field))
                        {
                            continue;
                        }
                        string title = XmlTools.GetAttirbuteString(filter.ChildNodes[i], "Comment");
                        fields.Add(field);
                        listView.Columns.Add(FastString.IsEmpty(title) ? field : title, 150);
                    }
                }
                catch (Exception ex)
                {
                    MessagesStream.Exception(ex);
                }
            }
            if (冘 != null)
            {
                foreach (object item in 冘)
                {
                    string[] row = new string[fields.Count + 1];
                    row[0] = "" + item;
                    CyraTia.DataBase.BaseObject data = item as CyraTia.DataBase.BaseObject;
                    for (int i = 0; data != null && i < fields.Count; i++)
                    {
                        row[i + 1] = "" + data[(string)fields[i]];
                    }
                    listView.Items.Add(row);
                }
            }
            listView.Refresh();
        }
    }
}
