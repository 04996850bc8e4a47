namespace WorkTracerPlugins.Workstation.Dialogs {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;
    using WorkTracer;
    using WorkTracer.Network;
    using WorkTracer.Windows.Forms;

    /// <summary>
    /// Sends a message to the messenger service of one or more hosts (names split by commas).
    /// </summary>
    public class DlgNetSend : System.Windows.Forms.Form {

        public string HostNames {
            get { return textBox_Hosts.Text; }
            set { textBox_Hosts.Text = value; }
        }

        public bool SettingsVisible {
            get { return groupBox_Settings.Visible; }
            set { groupBox_Settings.Visible = value; }
        }

        public DlgNetSend() {
            InitializeComponent();
            CustomInitialize();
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
            this.groupBox_Settings = new System.Windows.Forms.GroupBox();
            this.textBox_Hosts = new System.Windows.Forms.TextBox();
            this.textBox_Message = new System.Windows.Forms.TextBox();
            this.button_Send = new WorkTracer.Windows.Forms.Button();
            this.richTextBox_Result = new WorkTracer.Windows.Forms.RichTextBoxEx();
            this.groupBox_Settings.SuspendLayout();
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
            this.panel_MessageTitle.Text = "Enter the message and click Send.";
            this.panel_MessageTitle.TextAlign = ContentAlignment.MiddleLeft;
            this.panel_MessageTitle.Theme = ControlThemes.XP;
            // 
            // groupBox_Settings
            // 
            this.groupBox_Settings.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox_Settings.Controls.Add(this.textBox_Hosts);
            this.groupBox_Settings.Location = new Point(4, 30);
            this.groupBox_Settings.Name = "groupBox_Settings";
            this.groupBox_Settings.Size = new Size(636, 48);
            this.groupBox_Settings.Text = "Recipients";
            // 
            // textBox_Hosts
            // 
            this.textBox_Hosts.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textBox_Hosts.Location = new Point(8, 18);
            this.textBox_Hosts.Name = "textBox_Hosts";
            this.textBox_Hosts.Size = new Size(620, 20);
            this.textBox_Hosts.TabIndex = 0;
            // 
            // textBox_Message
            // 
            this.textBox_Message.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textBox_Message.Location = new Point(4, 84);
            this.textBox_Message.Multiline = true;
            this.textBox_Message.Name = "textBox_Message";
            this.textBox_Message.Size = new Size(636, 120);
            this.textBox_Message.TabIndex = 1;
            // 
            // richTextBox_Result
            // 
            this.richTextBox_Result.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.richTextBox_Result.Location = new Point(4, 210);
            this.richTextBox_Result.Name = "richTextBox_Result";
            this.richTextBox_Result.ReadOnly = true;
            this.richTextBox_Result.Size = new Size(636, 136);
            this.richTextBox_Result.TabIndex = 2;
            // 
            // button_Send
            // 
            this.button_Send.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.button_Send.FlatStyle = FlatStyle.Popup;
            this.button_Send.Location = new Point(8, 353);
            this.button_Send.Name = "button_Send";
            this.button_Send.Size = new Size(86, 21);
            this.button_Send.TabIndex = 3;
            this.button_Send.Text = "&Send";
            this.button_Send.Click += new EventHandler(this.OnSendClick);
            // 
            // DlgNetSend
            // 
            this.CancelButton = this.bt_Close;
            this.ClientSize = new Size(644, 378);
            this.Controls.Add(this.richTextBox_Result);
            this.Controls.Add(this.textBox_Message);
            this.Controls.Add(this.groupBox_Settings);
            this.Controls.Add(this.button_Send);
            this.Controls.Add(this.panel_MessageTitle);
            this.Controls.Add(this.bt_Close);
            this.Name = "DlgNetSend";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Send Message";
            this.groupBox_Settings.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        protected void CustomInitialize() {
            bt_Close.Text = Tools.Translate(bt_Close.Text);
            button_Send.Text = Tools.Translate(button_Send.Text);
            groupBox_Settings.Text = Tools.Translate(groupBox_Settings.Text);
            panel_MessageTitle.Text = Tools.Translate(panel_MessageTitle.Text);
            this.Text = Tools.Translate(this.Text);
        }

        #endregion

        private void OnCloseClick(object sender, EventArgs e) {
            this.Close();
        }

        private void OnSendClick(object sender, EventArgs e) {
            string message = textBox_Message.Text;
            string[] hosts = HostNames.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
            if (message.Length == 0 || hosts.Length == 0) {
                return;
            }
            button_Send.Enabled = false;
            richTextBox_Result.Clear();
            Thread thread = new Thread(delegate () {
                foreach (string host in hosts) {
                    string error;
                    bool sent = BaseNetwork.NetSend(host.Trim(), message, out error);
                    if (this.IsHandleCreated) {
                        this.BeginInvoke(new ResultInvoker(this.ShowResult), new object[] { host.Trim(), sent, error });
                    }
                }
                if (this.IsHandleCreated) {
                    this.BeginInvoke(new MethodInvoker(delegate { button_Send.Enabled = true; }));
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        private void ShowResult(string host, bool sent, string error) {
            richTextBox_Result.AppendText(host + ": ");
            richTextBox_Result.SelectionColor = sent ? Color.Green : Color.Red;
            richTextBox_Result.AppendText((sent ? Tools.Translate("Sent") : Tools.Translate("Error") + " " + error) + '\n');
            richTextBox_Result.SelectionColor = Color.Black;
        }

        delegate void ResultInvoker(string host, bool sent, string error);

        #region Designer Generated Member Variables

        public WorkTracer.Windows.Forms.Button bt_Close;
        private WorkTracer.Windows.Forms.Label panel_MessageTitle;
        private System.Windows.Forms.GroupBox groupBox_Settings;
        private System.Windows.Forms.TextBox textBox_Hosts;
        private System.Windows.Forms.TextBox textBox_Message;
        private WorkTracer.Windows.Forms.Button button_Send;
        private RichTextBoxEx richTextBox_Result;
        private Container components = null;

        #endregion
    }
}
