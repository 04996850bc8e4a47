using System;
using System.Windows.Forms;
using WorkTracer;
using WorkTracerConsole;

namespace App.Scanning
{
    /// <summary>
    /// The log page of the main window: the messages that MessagesStream logs, newest last.
    /// </summary>
    internal class LogPage : WorkTracer.Windows.Forms.UserControl
    {
        private WorkTracer.Windows.Forms.ListView listView;

        public LogPage()
        {
            listView = new WorkTracer.Windows.Forms.ListView();
            listView.Dock = DockStyle.Fill;
            listView.Columns.Add(凃.掎("Time"), 130);
            listView.Columns.Add(凃.掎("Type"), 80);
            listView.Columns.Add(凃.掎("Source"), 140);
            listView.Columns.Add(凃.掎("Message"), 400);
            Controls.Add(listView);
            Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Adds one logged message; the arguments are those of MessagesStream.LogMessageProvider.
        /// </summary>
        public void AddMessage(int code, string name, string type, string message, string extra)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MessagesStream.LogMessageProviderHandle(AddMessage), code, name, type, message, extra);
                return;
            }
            string text = string.IsNullOrEmpty(extra) ? message : message + " " + extra;
            listView.Items.Add(new string[] { DateTime.Now.ToString(), type, name, text });
            if (Visible)
            {
                listView.Refresh();
            }
        }

        /// <summary>
        /// Shows the messages logged while the page was hidden.
        /// </summary>
        public void Fake()
        {
            listView.Refresh();
        }
    }
}
