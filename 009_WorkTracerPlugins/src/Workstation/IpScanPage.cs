/*
 * Presents the IP scan dialog as a display page in the "Remote" tree group, taking its name, image
 * and description from localized resources. The constructor wires the VisibleChanged handler and
 * then hides the page, so the dialog is built only when the host first shows it. The dialog form
 * is then made into a borderless child control, added to the page and docked to fill it. Later
 * visibility changes reuse that same instance.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

namespace WorkTracerPlugins.Workstation
{
    public class IpScanPage : WorkTracer.Plugin.TreePlugin
    {
        /// <summary>
        /// Stays null until the page is first shown. The null check in Plugin_VisibleChanged keeps
        /// this the only embedded dialog.
        /// </summary>
        private WorkTracerPlugins.Workstation.Dialogs.DlgIpScan dlgIpScan1;
        private System.ComponentModel.Container components;
        public override string DisplayName
        {
            get { return Localization.Resources.GetString("PageScan"); }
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
                return Localization.Resources.GetString("scan_description");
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
        public IpScanPage():
            base()
        {
            InitializeComponent();
            CustomInitialize();
            // Starting hidden makes the dialog's creation wait until the host shows the page. The
            // handler ignores this change because Visible is false.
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
                if (dlgIpScan1 == null)
                {
                    dlgIpScan1 = new WorkTracerPlugins.Workstation.Dialogs.DlgIpScan();
                    dlgIpScan1.ShowInTaskbar = false;
                    dlgIpScan1.FormBorderStyle = FormBorderStyle.None;
                    dlgIpScan1.set_SettingsVisible(true);

                    // A Form must stop being top-level before it can be added to another control's
                    // Controls collection, so this has to come before the Add.
                    dlgIpScan1.TopLevel = false;
                    this.Controls.Add(dlgIpScan1);

                    dlgIpScan1.Show();
                    // Docking after Show keeps the embedded form stretched over the whole page as
                    // the page is resized.
                    dlgIpScan1.Dock = DockStyle.Fill;
                }
            }
        }
    }
}
