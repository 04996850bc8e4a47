namespace WorkTracerPlugins.Workstation.Dialogs {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Net;
    using System.Windows.Forms;
    using WorkTracer;
    using WorkTracer.Windows.Forms;

    /// <summary>
    /// Looks a host name or an address up in the DNS: the name, its aliases and its addresses.
    /// </summary>
    public class DlgDnsLookup : System.Windows.Forms.Form {
        string _HostName;
        bool _bLookup;

        public string HostName {
            get { return _HostName; }
            set { _HostName = value; }
        }

        public DlgDnsLookup() {
            InitializeComponent();
            CustomInitialize();
        }

        private void Load_Event(object sender, EventArgs e) {
            textBox_Host.Text = HostName;
            if (HostName != null) {
                OnLookupClick(this, EventArgs.Empty);
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Initialize Component

        private void InitializeComponent() {
            this.bt_Close = new WorkTracer.Windows.Forms.Button();
            this.panel_MessageTitle = new WorkTracer.Windows.Forms.Label();
            this.textBox_Host = new System.Windows.Forms.TextBox();
            this.button_Lookup = new WorkTracer.Windows.Forms.Button();
            this.richTextBox_Result = new WorkTracer.Windows.Forms.RichTextBoxEx();
            this.panel_Contents = new WorkTracer.Windows.Forms.Panel();
            this.panel_Contents.SuspendLayout();
            this.SuspendLayout();
            // 
            // bt_Close
            // 
            this.bt_Close.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.bt_Close.DialogResult = DialogResult.Cancel;
            this.bt_Close.FlatStyle = FlatStyle.Popup;
            this.bt_Close.Location = new Point(554, 353);
            this.bt_Close.Name = "bt_Close";
            this.bt_Close.Size = new Size(86, 21);
            this.bt_Close.TabIndex = 2;
            this.bt_Close.Text = "Close";
            this.bt_Close.Click += new EventHandler(this.OnCloseClick);
            // 
            // panel_MessageTitle
            // 
            this.panel_MessageTitle.BorderStyle = BorderStyle.Fixed3D;
            this.panel_MessageTitle.Dock = DockStyle.Top;
            this.panel_MessageTitle.FirstColor = Color.White;
            this.panel_MessageTitle.Name = "panel_MessageTitle";
            this.panel_MessageTitle.SecondColor = Color.LightGray;
            this.panel_MessageTitle.Size = new Size(644, 25);
            this.panel_MessageTitle.Text = "Enter a host name or an IP address and click Lookup.";
            this.panel_MessageTitle.TextAlign = ContentAlignment.MiddleLeft;
            this.panel_MessageTitle.Theme = ControlThemes.XP;
            // 
            // textBox_Host
            // 
            this.textBox_Host.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.textBox_Host.Location = new Point(8, 354);
            this.textBox_Host.Name = "textBox_Host";
            this.textBox_Host.Size = new Size(150, 20);
            this.textBox_Host.TabIndex = 0;
            // 
            // button_Lookup
            // 
            this.button_Lookup.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.button_Lookup.FlatStyle = FlatStyle.Popup;
            this.button_Lookup.Location = new Point(164, 353);
            this.button_Lookup.Name = "button_Lookup";
            this.button_Lookup.Size = new Size(86, 21);
            this.button_Lookup.TabIndex = 1;
            this.button_Lookup.Text = "&Lookup";
            this.button_Lookup.Click += new EventHandler(this.OnLookupClick);
            // 
            // richTextBox_Result
            // 
            this.richTextBox_Result.BorderStyle = BorderStyle.None;
            this.richTextBox_Result.Dock = DockStyle.Fill;
            this.richTextBox_Result.Name = "richTextBox_Result";
            this.richTextBox_Result.ReadOnly = true;
            this.richTextBox_Result.TabIndex = 3;
            // 
            // panel_Contents
            // 
            this.panel_Contents.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panel_Contents.BackColor = Color.White;
            this.panel_Contents.BorderStyle = BorderStyle.Fixed3D;
            this.panel_Contents.Controls.Add(this.richTextBox_Result);
            this.panel_Contents.Location = new Point(0, 25);
            this.panel_Contents.Name = "panel_Contents";
            this.panel_Contents.Size = new Size(644, 320);
            this.panel_Contents.Theme = ControlThemes.XP;
            // 
            // DlgDnsLookup
            // 
            this.AcceptButton = this.button_Lookup;
            this.CancelButton = this.bt_Close;
            this.ClientSize = new Size(644, 378);
            this.Controls.Add(this.panel_Contents);
            this.Controls.Add(this.button_Lookup);
            this.Controls.Add(this.textBox_Host);
            this.Controls.Add(this.panel_MessageTitle);
            this.Controls.Add(this.bt_Close);
            this.Name = "DlgDnsLookup";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "DNS Lookup";
            this.Load += new EventHandler(this.Load_Event);
            this.panel_Contents.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        protected void CustomInitialize() {
            bt_Close.Text = Tools.Translate(bt_Close.Text);
            button_Lookup.Text = Tools.Translate(button_Lookup.Text);
            panel_MessageTitle.Text = Tools.Translate(panel_MessageTitle.Text);
            this.Text = Tools.Translate(this.Text);
        }

        #endregion

        private void OnCloseClick(object sender, EventArgs e) {
            this.Close();
        }

        private void OnLookupClick(object sender, EventArgs e) {
            string host = textBox_Host.Text.Trim();
            if (_bLookup || host.Length == 0) {
                return;
            }
            _bLookup = true;
            button_Lookup.Enabled = false;
            richTextBox_Result.Clear();
            panel_MessageTitle.Text = Tools.Translate("Lookup") + " → " + host;
            Dns.BeginGetHostEntry(host, new AsyncCallback(this.LookupDone), host);
        }

        private void LookupDone(IAsyncResult ar) {
            IPHostEntry entry = null;
            string error = null;
            try {
                entry = Dns.EndGetHostEntry(ar);
            }
            catch (Exception ex) {
                error = ex.Message;
            }
            if (this.IsHandleCreated) {
                this.BeginInvoke(new LookupInvoker(this.ShowResult), new object[] { (string)ar.AsyncState, entry, error });
            }
        }

        private void ShowResult(string host, IPHostEntry entry, string error) {
            _bLookup = false;
            button_Lookup.Enabled = true;
            richTextBox_Result.SetSelectionBoldOn();
            richTextBox_Result.AppendText(host + '\n');
            richTextBox_Result.SetSelectionBoldOff();
            if (entry == null) {
                richTextBox_Result.SelectionColor = Color.Red;
                richTextBox_Result.AppendText(Tools.Translate("Error") + ": " + error + '\n');
                richTextBox_Result.SelectionColor = Color.Black;
                return;
            }
            richTextBox_Result.AppendText(Tools.Translate("Name") + ": " + entry.HostName + '\n');
            foreach (string alias in entry.Aliases) {
                richTextBox_Result.AppendText(Tools.Translate("Alias") + ": " + alias + '\n');
            }
            foreach (IPAddress address in entry.AddressList) {
                richTextBox_Result.AppendText(Tools.Translate("Address") + ": ");
                richTextBox_Result.SelectionColor = Color.Green;
                richTextBox_Result.AppendText(address.ToString() + '\n');
                richTextBox_Result.SelectionColor = Color.Black;
            }
        }

        delegate void LookupInvoker(string host, IPHostEntry entry, string error);

        #region Designer Generated Member Variables

        public WorkTracer.Windows.Forms.Button bt_Close;
        private WorkTracer.Windows.Forms.Label panel_MessageTitle;
        private System.Windows.Forms.TextBox textBox_Host;
        private WorkTracer.Windows.Forms.Button button_Lookup;
        private RichTextBoxEx richTextBox_Result;
        private WorkTracer.Windows.Forms.Panel panel_Contents;
        private Container components = null;

        #endregion
    }
}
