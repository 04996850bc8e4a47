namespace WorkTracerPlugins.Workstation.Dialogs {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using RenneVan;
    using WorkTracer;
    using WorkTracer.Windows.Forms;

    /// <summary>
    /// Lists the TCP ports of a host that accept a connection, in a range of ports.
    /// </summary>
    public class DlgPortScan : System.Windows.Forms.Form {
        PortScanClass obj;
        _IPortScanEvents_PortScanInfoEnumFuncEventHandler evFunction;
        string _HostNames;
        bool _bScan;

        public string HostNames {
            get { return _HostNames; }
            set { _HostNames = value; }
        }

        public DlgPortScan() {
            InitializeComponent();
            CustomInitialize();
        }

        private void Load_Event(object sender, EventArgs e) {
            textBox_Host.Text = HostNames;
            if (HostNames != null) {
                OnStartClick(this, EventArgs.Empty);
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
            this.num_FirstPort = new System.Windows.Forms.NumericUpDown();
            this.num_LastPort = new System.Windows.Forms.NumericUpDown();
            this.button_StartStop = new WorkTracer.Windows.Forms.Button();
            this.richTextBox_Result = new WorkTracer.Windows.Forms.RichTextBoxEx();
            ((ISupportInitialize)(this.num_FirstPort)).BeginInit();
            ((ISupportInitialize)(this.num_LastPort)).BeginInit();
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
            this.bt_Close.TabIndex = 4;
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
            this.panel_MessageTitle.Text = "Enter the host and the ports to scan and click Start.";
            this.panel_MessageTitle.TextAlign = ContentAlignment.MiddleLeft;
            this.panel_MessageTitle.Theme = ControlThemes.XP;
            // 
            // richTextBox_Result
            // 
            this.richTextBox_Result.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.richTextBox_Result.Location = new Point(4, 30);
            this.richTextBox_Result.Name = "richTextBox_Result";
            this.richTextBox_Result.ReadOnly = true;
            this.richTextBox_Result.Size = new Size(636, 316);
            this.richTextBox_Result.TabIndex = 5;
            // 
            // textBox_Host
            // 
            this.textBox_Host.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.textBox_Host.Location = new Point(8, 354);
            this.textBox_Host.Name = "textBox_Host";
            this.textBox_Host.Size = new Size(150, 20);
            this.textBox_Host.TabIndex = 0;
            // 
            // num_FirstPort
            // 
            this.num_FirstPort.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.num_FirstPort.Location = new Point(164, 354);
            this.num_FirstPort.Maximum = 65535;
            this.num_FirstPort.Minimum = 1;
            this.num_FirstPort.Name = "num_FirstPort";
            this.num_FirstPort.Size = new Size(70, 20);
            this.num_FirstPort.TabIndex = 1;
            this.num_FirstPort.Value = 1;
            // 
            // num_LastPort
            // 
            this.num_LastPort.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.num_LastPort.Location = new Point(240, 354);
            this.num_LastPort.Maximum = 65535;
            this.num_LastPort.Minimum = 1;
            this.num_LastPort.Name = "num_LastPort";
            this.num_LastPort.Size = new Size(70, 20);
            this.num_LastPort.TabIndex = 2;
            this.num_LastPort.Value = 1024;
            // 
            // button_StartStop
            // 
            this.button_StartStop.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.button_StartStop.FlatStyle = FlatStyle.Popup;
            this.button_StartStop.Location = new Point(316, 353);
            this.button_StartStop.Name = "button_StartStop";
            this.button_StartStop.Size = new Size(86, 21);
            this.button_StartStop.TabIndex = 3;
            this.button_StartStop.Text = "&Start";
            this.button_StartStop.Click += new EventHandler(this.OnStartClick);
            // 
            // DlgPortScan
            // 
            this.AcceptButton = this.button_StartStop;
            this.CancelButton = this.bt_Close;
            this.ClientSize = new Size(644, 378);
            this.Controls.Add(this.richTextBox_Result);
            this.Controls.Add(this.button_StartStop);
            this.Controls.Add(this.num_LastPort);
            this.Controls.Add(this.num_FirstPort);
            this.Controls.Add(this.textBox_Host);
            this.Controls.Add(this.panel_MessageTitle);
            this.Controls.Add(this.bt_Close);
            this.Name = "DlgPortScan";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Port Scan";
            this.Closing += new CancelEventHandler(this.DlgClosing);
            this.Load += new EventHandler(this.Load_Event);
            ((ISupportInitialize)(this.num_FirstPort)).EndInit();
            ((ISupportInitialize)(this.num_LastPort)).EndInit();
            this.ResumeLayout(false);
        }

        protected void CustomInitialize() {
            bt_Close.Text = Tools.Translate(bt_Close.Text);
            button_StartStop.Text = Tools.Translate(button_StartStop.Text);
            panel_MessageTitle.Text = Tools.Translate(panel_MessageTitle.Text);
            this.Text = Tools.Translate(this.Text);

            try {
                obj = new PortScanClass();
                evFunction = new _IPortScanEvents_PortScanInfoEnumFuncEventHandler(this.PortScanInfoEnumFunc);
                obj.PortScanInfoEnumFunc += evFunction;
            } catch { this.Enabled = false; }
        }

        #endregion

        private void DlgClosing(object sender, CancelEventArgs e) {
            if (_bScan) {
                OnStartClick(this, EventArgs.Empty);
            }
        }

        private void OnCloseClick(object sender, EventArgs e) {
            this.Close();
        }

        private void OnStartClick(object sender, EventArgs e) {
            if (!_bScan) {
                richTextBox_Result.Clear();
                try {
                    obj.Start(textBox_Host.Text.Trim(), (uint)num_FirstPort.Value, (uint)num_LastPort.Value, 0);
                }
                catch (Exception ex) {
                    richTextBox_Result.AppendText(Tools.Translate("Error") + ": " + ex.Message + '\n');
                    return;
                }
                _bScan = true;
                textBox_Host.Enabled = false;
                button_StartStop.Text = Tools.Translate("Stop");
                panel_MessageTitle.Text = Tools.Translate("Scanning") + " → " + textBox_Host.Text;
            }
            else {
                _bScan = false;
                try { obj.stop(); } catch { }
                if (!Created) return;
                textBox_Host.Enabled = true;
                button_StartStop.Text = Tools.Translate("&Start");
            }
        }

        private void PortScanInfoEnumFunc(uint code, uint address, uint port, out bool stopScan) {
            stopScan = false;
            if (this.IsHandleCreated) {
                this.BeginInvoke(new PortInvoker(this.dlgInvokePort), new object[] { code, address, port });
            }
        }

        private void dlgInvokePort(uint code, uint address, uint port) {
            if (!this.Created) return;
            if (code == 0) {
                richTextBox_Result.AppendText(DlgTraceRoute.IPToString(address) + ":");
                richTextBox_Result.SelectionColor = Color.Green;
                richTextBox_Result.AppendText(port.ToString() + " " + Tools.Translate("open") + '\n');
                richTextBox_Result.SelectionColor = Color.Black;
            }
            else {
                if (_bScan) OnStartClick(this, EventArgs.Empty);
                richTextBox_Result.SetSelectionBoldOn();
                richTextBox_Result.AppendText(Tools.Translate("The scan is complete.") + '\n');
                richTextBox_Result.SetSelectionBoldOff();
            }
        }

        delegate void PortInvoker(uint code, uint address, uint port);

        #region Designer Generated Member Variables

        public WorkTracer.Windows.Forms.Button bt_Close;
        private WorkTracer.Windows.Forms.Label panel_MessageTitle;
        private System.Windows.Forms.TextBox textBox_Host;
        private System.Windows.Forms.NumericUpDown num_FirstPort;
        private System.Windows.Forms.NumericUpDown num_LastPort;
        private WorkTracer.Windows.Forms.Button button_StartStop;
        private RichTextBoxEx richTextBox_Result;
        private Container components = null;

        #endregion
    }
}
