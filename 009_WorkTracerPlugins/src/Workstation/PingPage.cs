/*
 * Presents the ping dialog as a display page in the "Remote" tree group, with its name, image and
 * description read from localized resources. The page is hidden at the end of construction. When
 * the host first makes it visible, the VisibleChanged handler creates the dialog once and strips
 * its window frame. It also hides the dialog's bt_Close button, shows its settings, and embeds it
 * as a child control filling the page.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

namespace WorkTracerPlugins.Workstation
{
    public class PingPage : WorkTracer.Plugin.TreePlugin
    {
        /// <summary>
        /// Null until the first time the page becomes visible, then reused for every later showing.
        /// </summary>
        private WorkTracerPlugins.Workstation.Dialogs.DlgPing dlgPing1;
        private System.ComponentModel.Container components;
        public override string DisplayName
        {
            get { return Localization.Resources.GetString("P_Ping"); }
        }

        public override Image Image
        {
            get
            {
                return Localization.Resources.GetImage("wanted_32");
            }
        }

        public override string Description
        {
            get
            {
                return Localization.Resources.GetString("ping_description");
            }
        }

        public override WorkTracer.Plugin.PluginCategory Category
        {
            get
            {
                return WorkTracer.Plugin.PluginCategory.DisplayPage;
            }
        }


        public override string TreeGroup
        {
            get
            {
                return "Remote";
            }
        }


        public PingPage():
            base()
        {
            InitializeComponent();
            CustomInitialize();
            // Hiding the page here means the handler sees Visible as false and builds nothing yet.
            // Creation waits for the host to show the page.
            this.Visible = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void PluginPage_Load(object sender, EventArgs e)
        {

        }
        private void InitializeComponent()
        {
            this.Name = "Plugin_Page";
            this.Size = new System.Drawing.Size(976, 602);
            this.Load += new System.EventHandler(this.PluginPage_Load);
            this.VisibleChanged += new EventHandler(Plugin_VisibleChanged);
        }

        protected void CustomInitialize()
        {

        }

        private void Plugin_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                if (dlgPing1 == null)
                {
                    dlgPing1 = new WorkTracerPlugins.Workstation.Dialogs.DlgPing();
                    dlgPing1.ShowInTaskbar = false;
                    dlgPing1.FormBorderStyle = FormBorderStyle.None;
                    // The embedded dialog loses its own close button.
                    dlgPing1.bt_Close.Visible = false;
                    dlgPing1.SettingsVisible = true;

                    // Clearing TopLevel lets the form be added to this page's Controls collection.
                    // A top-level form cannot be parented inside another control.
                    dlgPing1.TopLevel = false;
                    this.Controls.Add(dlgPing1);

                    dlgPing1.Show();
                    dlgPing1.Dock = DockStyle.Fill;
                }
            }
        }
    }

}
