/*
 * A Windows Forms dialog runs a route trace through a RenneVan.TraceRouteClass instance and prints
 * each reported hop into a read-only rich text box. One button toggles between start and stop, and
 * a shared _bTest flag records which state the dialog is in. The trace object reports progress
 * through the PingInfoEnumFunc event. That handler never touches controls itself: it queues one of
 * three dlgInvoke methods with BeginInvoke. The message and error handlers stop the trace before
 * writing, and closing the form also stops a running trace. A settings button shows or hides one
 * option, and its state is read only when a trace starts.
 */
namespace WorkTracerPlugins.Workstation.Dialogs {
    using System;
    using WorkTracer.Windows.Forms;
    using System.Windows.Forms;
    using System.Net;
    using RenneVan;
    using System.ComponentModel;
    using System.Drawing;
    using WorkTracerPlugins.Workstation;

    /// <summary>
    /// DlgTraceRoute에 대한 요약 설명입니다.
    /// </summary>
    public partial class DlgTraceRoute : System.Windows.Forms.Form {
        /// <summary>
        /// Backing store for HostName; it is read once in Load_Event.
        /// </summary>
        string IsString;
        /// <summary>
        /// Trace engine created in InitTraceRouteClass; it stays null if that creation threw, and
        /// the form is then disabled.
        /// </summary>
        RenneVan.TraceRouteClass obj;
        /// <summary>
        /// Keeps the delegate that is subscribed to obj.PingInfoEnumFunc, so the same instance
        /// stays referenced for the life of the form.
        /// </summary>
        RenneVan._IPingEvents_PingInfoEnumFuncEventHandler ev2Function;
        /// <summary>
        /// True while a trace is running; every OnStartClick call flips it and takes the matching
        /// start or stop branch.
        /// </summary>
        bool _bTest;

        /// <summary>
        /// Set this before the form loads; a non-null value makes Load_Event start a trace at once.
        /// </summary>
        public string HostName {
            get { return IsString; }
            set { IsString = value; }
        }

        /// <summary>
        /// The getter reads Control.Visible, which is false whenever the form itself is not
        /// showing, not only after Hide.
        /// </summary>
        public bool SettingsVisible {
            get { return groupBox_Settings.Visible; }
            set {
                if (value == false) {
                    groupBox_Settings.Hide();
                    // panel_Message is docked at the bottom behind the settings group box, so its
                    // height makes room for the box; 91 matches the designer size used when the
                    // box is shown.
                    panel_Message.Height = 32;
                    button_Settings.Image = LanguagePack.ToMessageIcon("Icons.msg_Settings.ico");
                } else {
                    groupBox_Settings.Show();
                    panel_Message.Height = 91;
                    button_Settings.Image = LanguagePack.ToMessageIcon("Icons.msg_restore.ico");
                }
            }
        }

		#region Constructor

        public DlgTraceRoute() {
            //
            // Windows Form 디자이너 지원에 필요합니다.
            //
            InitializeComponent();

            // Runs after InitializeComponent because it rewrites texts and images on controls that
            // InitializeComponent creates.
            this.CustomInitialize();
        }

        private void Load_Event(object sender, EventArgs e) {
            // A null HostName leaves the box empty and skips the auto-start; an empty string is
            // not null and still starts a trace.
            textBox_Host.Text = HostName;
            if (HostName != null) {
                OnStartClick(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 사용중인 모든 리소스를 정리합니다.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // components is never assigned, so only the base class disposes the child controls.
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

		#region Initialize Component

        private void InitializeComponent() {
            this.bt_Close = new WorkTracer.Windows.Forms.Button();
            this.panel_MessageTitle = new WorkTracer.Windows.Forms.Label();
            this.panel_Message = new WorkTracer.Windows.Forms.Label();
            this.textBox_Host = new System.Windows.Forms.TextBox();
            this.button_StartStop = new WorkTracer.Windows.Forms.Button();
            this.richTextBox_Result = new WorkTracer.Windows.Forms.RichTextBoxEx();
            this.panel_Contents = new WorkTracer.Windows.Forms.Panel();
            this.groupBox_Settings = new System.Windows.Forms.GroupBox();
            this.checkBox_ResolutionHost = new System.Windows.Forms.CheckBox();
            this.button_Settings = new WorkTracer.Windows.Forms.Button();
            ((System.Windows.Forms.Control)(this.panel_Contents)).SuspendLayout();
            this.groupBox_Settings.SuspendLayout();
            this.SuspendLayout();
            // 
            // bt_Close
            // 
            ((System.Windows.Forms.Control)(this.bt_Close)).Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            ((System.Windows.Forms.Button)(this.bt_Close)).DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bt_Close.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            ((System.Windows.Forms.ButtonBase)(this.bt_Close)).FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            ((System.Windows.Forms.ButtonBase)(this.bt_Close)).ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            ((System.Windows.Forms.Control)(this.bt_Close)).Location = new System.Drawing.Point(554, 353);
            ((System.Windows.Forms.Control)(this.bt_Close)).Name = "bt_Close";
            this.bt_Close.SecondColor = System.Drawing.Color.DarkGray;
            ((System.Windows.Forms.Control)(this.bt_Close)).Size = new System.Drawing.Size(86, 21);
            ((System.Windows.Forms.Control)(this.bt_Close)).TabIndex = 2;
            ((System.Windows.Forms.Control)(this.bt_Close)).Text = "닫기";
            ((System.Windows.Forms.Control)(this.bt_Close)).Click += new System.EventHandler(this.OnCloseClick);
            // 
            // panel_MessageTitle
            // 
            this.panel_MessageTitle.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            ((System.Windows.Forms.Control)(this.panel_MessageTitle)).Dock = System.Windows.Forms.DockStyle.Top;
            this.panel_MessageTitle.FirstColor = System.Drawing.Color.White;
            this.panel_MessageTitle.Image = null;
            ((System.Windows.Forms.Control)(this.panel_MessageTitle)).Location = new System.Drawing.Point(0, 0);
            ((System.Windows.Forms.Control)(this.panel_MessageTitle)).Name = "panel_MessageTitle";
            this.panel_MessageTitle.SecondColor = System.Drawing.Color.LightGray;
            ((System.Windows.Forms.Control)(this.panel_MessageTitle)).Size = new System.Drawing.Size(644, 25);
            ((System.Windows.Forms.Control)(this.panel_MessageTitle)).TabIndex = 4;
            ((System.Windows.Forms.Control)(this.panel_MessageTitle)).TabStop = false;
            this.panel_MessageTitle.Text = "추적하려는 IP를 입력하고 실행버튼을 클릭하세요.";
            this.panel_MessageTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.panel_MessageTitle.Theme = WorkTracer.Windows.Forms.ControlThemes.XP;
            // 
            // panel_Message
            // 
            this.panel_Message.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            ((System.Windows.Forms.Control)(this.panel_Message)).Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel_Message.FirstColor = System.Drawing.Color.White;
            this.panel_Message.Image = null;
            ((System.Windows.Forms.Control)(this.panel_Message)).Location = new System.Drawing.Point(0, 287);
            ((System.Windows.Forms.Control)(this.panel_Message)).Name = "panel_Message";
            this.panel_Message.SecondColor = System.Drawing.Color.LightGray;
            ((System.Windows.Forms.Control)(this.panel_Message)).Size = new System.Drawing.Size(644, 91);
            ((System.Windows.Forms.Control)(this.panel_Message)).TabIndex = 4;
            ((System.Windows.Forms.Control)(this.panel_Message)).TabStop = false;
            this.panel_Message.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.panel_Message.Theme = WorkTracer.Windows.Forms.ControlThemes.XP;
            // 
            // textBox_Host
            // 
            ((System.Windows.Forms.Control)(this.textBox_Host)).Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            ((System.Windows.Forms.Control)(this.textBox_Host)).Location = new System.Drawing.Point(8, 354);
            ((System.Windows.Forms.Control)(this.textBox_Host)).Name = "textBox_Host";
            ((System.Windows.Forms.Control)(this.textBox_Host)).Size = new System.Drawing.Size(150, 20);
            ((System.Windows.Forms.Control)(this.textBox_Host)).TabIndex = 0;
            ((System.Windows.Forms.Control)(this.textBox_Host)).Text = "";
            // 
            // button_StartStop
            // 
            ((System.Windows.Forms.Control)(this.button_StartStop)).Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.button_StartStop.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            ((System.Windows.Forms.ButtonBase)(this.button_StartStop)).FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            ((System.Windows.Forms.ButtonBase)(this.button_StartStop)).ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            ((System.Windows.Forms.Control)(this.button_StartStop)).Location = new System.Drawing.Point(164, 353);
            ((System.Windows.Forms.Control)(this.button_StartStop)).Name = "button_StartStop";
            this.button_StartStop.SecondColor = System.Drawing.Color.DarkGray;
            ((System.Windows.Forms.Control)(this.button_StartStop)).Size = new System.Drawing.Size(86, 21);
            ((System.Windows.Forms.Control)(this.button_StartStop)).TabIndex = 1;
            ((System.Windows.Forms.Control)(this.button_StartStop)).Text = "실행(&G)";
            ((System.Windows.Forms.Control)(this.button_StartStop)).Click += new System.EventHandler(this.OnStartClick);
            // 
            // richTextBox_Result
            // 
            ((System.Windows.Forms.Control)(this.richTextBox_Result)).Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            ((System.Windows.Forms.Control)(this.richTextBox_Result)).BackColor = System.Drawing.SystemColors.Window;
            ((System.Windows.Forms.TextBoxBase)(this.richTextBox_Result)).BorderStyle = System.Windows.Forms.BorderStyle.None;
            ((System.Windows.Forms.Control)(this.richTextBox_Result)).Location = new System.Drawing.Point(3, 3);
            ((System.Windows.Forms.TextBoxBase)(this.richTextBox_Result)).MaxLength = 3000;
            ((System.Windows.Forms.Control)(this.richTextBox_Result)).Name = "richTextBox_Result";
            ((System.Windows.Forms.TextBoxBase)(this.richTextBox_Result)).ReadOnly = true;
            ((System.Windows.Forms.Control)(this.richTextBox_Result)).Size = new System.Drawing.Size(639, 258);
            ((System.Windows.Forms.Control)(this.richTextBox_Result)).TabIndex = 3;
            ((System.Windows.Forms.Control)(this.richTextBox_Result)).Text = "";
            // 
            // panel_Contents
            // 
            ((System.Windows.Forms.Control)(this.panel_Contents)).BackColor = System.Drawing.Color.White;
            this.panel_Contents.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            ((System.Windows.Forms.Control)(this.panel_Contents)).Controls.Add((System.Windows.Forms.Control)(this.richTextBox_Result));
            ((System.Windows.Forms.Control)(this.panel_Contents)).Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_Contents.FirstColor = System.Drawing.Color.White;
            ((System.Windows.Forms.Control)(this.panel_Contents)).Location = new System.Drawing.Point(0, 25);
            ((System.Windows.Forms.Control)(this.panel_Contents)).Name = "panel_Contents";
            this.panel_Contents.SecondColor = System.Drawing.Color.LightGray;
            ((System.Windows.Forms.Control)(this.panel_Contents)).Size = new System.Drawing.Size(644, 262);
            ((System.Windows.Forms.Control)(this.panel_Contents)).TabIndex = 8;
            this.panel_Contents.Theme = WorkTracer.Windows.Forms.ControlThemes.XP;
            // 
            // groupBox_Settings
            // 
            ((System.Windows.Forms.Control)(this.groupBox_Settings)).Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            ((System.Windows.Forms.Control)(this.groupBox_Settings)).Controls.Add((System.Windows.Forms.Control)(this.checkBox_ResolutionHost));
            ((System.Windows.Forms.Control)(this.groupBox_Settings)).Location = new System.Drawing.Point(4, 290);
            ((System.Windows.Forms.Control)(this.groupBox_Settings)).Name = "groupBox_Settings";
            ((System.Windows.Forms.Control)(this.groupBox_Settings)).Size = new System.Drawing.Size(638, 58);
			((System.Windows.Forms.Control)(this.groupBox_Settings)).TabIndex = 9;
            this.groupBox_Settings.TabStop = false;
            this.groupBox_Settings.Text = "Ping 설정값";
            // 
            // checkBox_ResolutionHost
            // 
            ((System.Windows.Forms.Control)(this.checkBox_ResolutionHost)).Location = new System.Drawing.Point(16, 20);
            ((System.Windows.Forms.Control)(this.checkBox_ResolutionHost)).Name = "checkBox_ResolutionHost";
            ((System.Windows.Forms.Control)(this.checkBox_ResolutionHost)).Size = new System.Drawing.Size(224, 24);
			((System.Windows.Forms.Control)(this.checkBox_ResolutionHost)).TabIndex = 37;
            this.checkBox_ResolutionHost.Text = "경로에 있는 호스트명 확인";
            // 
            // button_Settings
            // 
            ((System.Windows.Forms.Control)(this.button_Settings)).Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.button_Settings.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            ((System.Windows.Forms.ButtonBase)(this.button_Settings)).FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            ((System.Windows.Forms.ButtonBase)(this.button_Settings)).ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            ((System.Windows.Forms.Control)(this.button_Settings)).Location = new System.Drawing.Point(257, 353);
            ((System.Windows.Forms.Control)(this.button_Settings)).Name = "button_Settings";
            this.button_Settings.SecondColor = System.Drawing.Color.DarkGray;
            ((System.Windows.Forms.Control)(this.button_Settings)).Size = new System.Drawing.Size(107, 21);
            ((System.Windows.Forms.Control)(this.button_Settings)).TabIndex = 2;
            ((System.Windows.Forms.Control)(this.button_Settings)).Text = "설정(&R)";
            ((System.Windows.Forms.Control)(this.button_Settings)).Click += new System.EventHandler(this.OnSettingsClick);
            // 
            // DlgTraceRoute
            // 
            this.AcceptButton = this.button_StartStop;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.bt_Close;
            this.ClientSize = new System.Drawing.Size(644, 378);
            this.Controls.Add(this.button_Settings);
            this.Controls.Add(this.groupBox_Settings);
            this.Controls.Add(this.panel_Contents);
            this.Controls.Add(this.button_StartStop);
            this.Controls.Add(this.textBox_Host);
            this.Controls.Add(this.panel_MessageTitle);
            this.Controls.Add(this.bt_Close);
            this.Controls.Add(this.panel_Message);
            this.Name = "ping";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			((System.Windows.Forms.Control)(this)).Text = "에코요청 테스트";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.DlgClosing);
            this.Load += new System.EventHandler(this.Load_Event);
            ((System.Windows.Forms.Control)(this.panel_Contents)).ResumeLayout(false);
            this.groupBox_Settings.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Passes every designer text through LanguagePack, assigns icons, collapses the settings
        /// area and then creates the trace engine.
        /// </summary>
        protected void CustomInitialize() {
			// Internationalization
            bt_Close.Text = LanguagePack.ToString(bt_Close.Text);
            button_StartStop.Text = LanguagePack.ToString(button_StartStop.Text);
			((Control)button_Settings).Text = LanguagePack.ToString(((Control)button_Settings).Text);
            this.Text = LanguagePack.ToString(this.Text);
            groupBox_Settings.Text = LanguagePack.ToString(groupBox_Settings.Text);
            checkBox_ResolutionHost.Text = LanguagePack.ToString(checkBox_ResolutionHost.Text);
            panel_MessageTitle.Text = LanguagePack.ToString(panel_MessageTitle.Text);
            panel_MessageTitle.Image = LanguagePack.ToMessageIcon("Icons.msg_Information.ico");

            // Images
            button_StartStop.Image = LanguagePack.ToMessageIcon("Icons.msg_Start.ico");
            button_Settings.Image = LanguagePack.ToMessageIcon("Icons.msg_Settings.ico");
            bt_Close.Image = LanguagePack.ToMessageIcon("Icons.msg_Close.ico");

            // Sets the collapsed layout before the first show, so the settings group starts hidden
            // with the shorter message panel.
            SettingsVisible = false;

			// Execute
            try {
                // If the trace object cannot be created, the catch disables the whole form, so no
                // click can reach the null obj.
                InitTraceRouteClass();
			} catch { this.Enabled = false; }
        }

        /// <summary>
        /// Subscribing here means callbacks can arrive as soon as Start is called on obj.
        /// </summary>
        private void InitTraceRouteClass() {
            obj = new RenneVan.TraceRouteClass();
            ev2Function = new RenneVan._IPingEvents_PingInfoEnumFuncEventHandler(this.PingInfoEnumFunc);
            obj.PingInfoEnumFunc += ev2Function;
        }

        /// <summary>
        /// Routes a running trace through OnStartClick's stop branch, so obj.stop is called before
        /// the form goes away.
        /// </summary>
        private void DlgClosing(object sender, CancelEventArgs e) {
            if (_bTest == true) {
                OnStartClick(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Acts as a toggle. When _bTest is false it starts a trace with the host text; otherwise
        /// it stops the trace and restores the idle controls.
        /// </summary>
        private void OnStartClick(object sender, EventArgs e) {
            if (_bTest == false) {
                _bTest = true;
                richTextBox_Result.Clear();
                // The base flag value is 8, and ticking the host-name checkbox adds bit 2, giving
                // 10.
                uint flags = 8;
                if (checkBox_ResolutionHost.Checked) {
                    flags |= 2;
                }

                richTextBox_Result.SetSelectionBoldOn();
                richTextBox_Result.AppendText(LanguagePack.ToString("수행중입니다.(프로세스가 가끔씩 느려질 수 있습니다.)") + '\n');
                richTextBox_Result.SetSelectionBoldOff();

                try {
                    // The controls are locked and the button changes to stop only after Start
                    // returns; if Start throws, none of these lines run.
                    StartTest(textBox_Host.Text, 0, 0, flags);
                    textBox_Host.Enabled = false;
                    groupBox_Settings.Enabled = false;
                    button_StartStop.Image = LanguagePack.ToMessageIcon("Icons.msg_Restore.ico");
                    button_StartStop.Text = LanguagePack.ToString("정지");
                    panel_MessageTitle.Text = @"「" + LanguagePack.ToString("수행중") + @"」" + @"→" + textBox_Host.Text;
                }
                catch (Exception ex) {
                    richTextBox_Result.SetSelectionBoldOn();
                    richTextBox_Result.AppendText(LanguagePack.ToString("오류") + @"「" + LanguagePack.ToString(ex.Message) + '\n');
                    richTextBox_Result.SetSelectionBoldOff();
                    // Clearing the flag after a failed start means the next click tries to start
                    // again instead of stopping.
                    _bTest = false;
                }
            }
            else {
                _bTest = false;
                StopTest();
                // When this is reached from DlgClosing or after the handle is gone, the trace is
                // still stopped but no control is touched.
                if(Created == false) return;
                groupBox_Settings.Enabled = true;
                textBox_Host.Enabled = true;
                button_StartStop.Image = LanguagePack.ToMessageIcon("Icons.msg_Start.ico");
                button_StartStop.Text = LanguagePack.ToString("실행(&G)");
            }
        }

		private void OnCloseClick(object sender, EventArgs e) {
            this.Close();
		}

        private void OnSettingsClick(object sender, EventArgs e) {
            SettingsVisible = !SettingsVisible;
        }

		#endregion

		#region Extend Functions

        /// <summary>
        /// Event handler for the trace object. It sets terminate_test to false before the switch,
        /// so this handler never asks the engine to end the trace. Codes 0 to 3 each get a fixed
        /// handling, and any other code is treated as an error whose number is uData.
        /// </summary>
        private void PingInfoEnumFunc(uint code, uint uAddr, uint uData, uint uTime, string hostname, uint sent, uint recv, out bool terminate_test) {
            terminate_test = false;
            switch (code) {
            case 0:
                // The array follows PingInvoker's parameter order (uData, uAddr, hostname, recv,
                // sent, uTime), not the order of this handler's own parameters; BeginInvoke binds
                // by position.
                this.BeginInvoke(new PingInvoker(this.dlgInvokePing), new object[] { uData, uAddr, hostname, recv, sent, uTime });
                break;
            case 1:
                // The message cases go through dlgInvokeMessage, which also stops the trace, so
                // each of codes 1, 2 and 3 ends the run in the UI.
                this.BeginInvoke(new MessageInvoker(this.dlgInvokeMessage), new object[] { LanguagePack.ToString("지연시간이 초과됨") });
                break;
            case 2:
                this.BeginInvoke(new MessageInvoker(this.dlgInvokeMessage), new object[] { LanguagePack.ToString("지정된 IP포트가 비정상 응답 함") });
                break;
            case 3:
                this.BeginInvoke(new MessageInvoker(this.dlgInvokeMessage), new object[] { LanguagePack.ToString("테스트가 완료됨") });
                break;
            default:
                this.BeginInvoke(new PingErrorInvoker(this.dlgInvokePingError), new object[] { uData });
                break;
            }
        }

        /// <summary>
        /// Writes one hop line, or a bold result line when uTime is 1. The user's selection is
        /// saved first and restored at the end.
        /// </summary>
        private void dlgInvokePing(uint uData, uint uAddr, string hostname, uint recv, uint sent, uint uTime) {     // PingInfo에 대한 델리겠다. safe call을 구현하기 위해 정의
            if (!this.Created) return;    // 폼이 비정상적으로 종료됐을때 크래쉬가 일어나므로 방지핚다.
            int lSelStrat = richTextBox_Result.SelectionStart;
            int lSelLength = richTextBox_Result.SelectionLength;

            // In the uTime == 1 case, uData 4 selects the second result text and any other value
            // keeps the first.
            if (uTime == 1) {
                string strText = LanguagePack.ToString("세대교체됨");
                if (uData == 4) {
                    strText = LanguagePack.ToString("정상수신");
                }
                // Moves the caret to the end so the bold formatting applies to the appended line
                // rather than to whatever the user selected.
                richTextBox_Result.SelectionStart = richTextBox_Result.TextLength;
                richTextBox_Result.SelectionLength = 0;
                richTextBox_Result.SetSelectionBoldOn();
                richTextBox_Result.AppendText(LanguagePack.ToString("결과") + @"「" + strText + '\n');
                richTextBox_Result.SetSelectionBoldOff();
                richTextBox_Result.SelectionStart = lSelStrat;
                richTextBox_Result.SelectionLength = lSelLength;
                return;
            }
            richTextBox_Result.SelectionStart = 0;
            richTextBox_Result.SelectionLength = 0;
            richTextBox_Result.SelectionColor = Color.Black;
            richTextBox_Result.AppendText(@"「" + recv.ToString() + @"」" + " "); // trace route의 홉 값 출력
            // A blank host name, which is likely when host-name lookup is off, prints only the
            // bracketed address.
            if (hostname != null && hostname != "") {
                richTextBox_Result.SelectionColor = Color.Blue;
                richTextBox_Result.AppendText(hostname + @"「");
                richTextBox_Result.SelectionColor = Color.Black;
            }
            richTextBox_Result.AppendText("[");
            richTextBox_Result.SelectionColor = Color.Green;
            richTextBox_Result.AppendText(IPToString(uAddr));   // 핑을 수행중인 IP에 대한 정보 출력
            richTextBox_Result.SelectionColor = Color.Black;
            richTextBox_Result.AppendText("]");
            // No red status text is added for uData 0 or IP_TTL_EXPIRED_TRANSIT (11013). Any other
            // code gets GetIpStatusString's text, and an unlisted code adds only the opening
            // bracket because the looked-up string is null.
            switch (uData) {
            case 0:
            case IPStatus.IP_TTL_EXPIRED_TRANSIT:
                break;
            default:
                richTextBox_Result.SelectionColor = Color.Red;
                richTextBox_Result.AppendText(@"「" + IPStatus.GetIpStatusString(uData));
                richTextBox_Result.SelectionColor = Color.Black;
                break;
            }
            richTextBox_Result.AppendText("】\n");
            richTextBox_Result.SelectionStart = lSelStrat;
            richTextBox_Result.SelectionLength = lSelLength;
        }

        /// <summary>
        /// Stops a running trace first, so the start button and host box become usable again, then
        /// appends the message in bold at the end of the text.
        /// </summary>
        private void dlgInvokeMessage(string strMessage) {
            if (_bTest == true) OnStartClick(this, EventArgs.Empty);
            if (!this.Created) return;    // 폼이 비정상적으로 종료됐을때 크래쉬가 일어나므로 방지핚다.
            int lSelStrat = richTextBox_Result.SelectionStart;
            int lSelLength = richTextBox_Result.SelectionLength;

            richTextBox_Result.SelectionStart = richTextBox_Result.TextLength;
            richTextBox_Result.SelectionLength = 0;
            richTextBox_Result.SetSelectionBoldOn();
            richTextBox_Result.AppendText(strMessage + '\n');
            richTextBox_Result.SetSelectionBoldOff();
            richTextBox_Result.SelectionStart = lSelStrat;
            richTextBox_Result.SelectionLength = lSelLength;
        }

        /// <summary>
        /// Stops a running trace, then writes a bold error line. Error code 1 maps to one fixed
        /// text and every other code maps to the generic text.
        /// </summary>
        private void dlgInvokePingError(uint uErrorCode) {
            if (_bTest == true) OnStartClick(this, EventArgs.Empty);
            if (!this.Created) return;    // 폼이 비정상적으로 종료됐을때 크래쉬가 일어나므로 방지핚다.
            string strErrString = new System.ComponentModel.Win32Exception((int)uErrorCode).Message;
            switch (uErrorCode) {
            case 1:
                strErrString = LanguagePack.ToString("잘못된 인터페이스");
                break;
            default:
                strErrString = LanguagePack.ToString("시스템 오류");
                break;
            }
            int lSelStrat = richTextBox_Result.SelectionStart;
            int lSelLength = richTextBox_Result.SelectionLength;

            richTextBox_Result.SelectionStart = richTextBox_Result.TextLength;
            richTextBox_Result.SelectionLength = 0;
            richTextBox_Result.SetSelectionBoldOn();
            richTextBox_Result.AppendText(LanguagePack.ToString("오류") + @"「" + strErrString + @"」" + '\n');   // Trace Route 도중에 일어난 오류 출력
            richTextBox_Result.SetSelectionBoldOff();
            richTextBox_Result.SelectionStart = lSelStrat;
            richTextBox_Result.SelectionLength = lSelLength;
        }

        private bool VerifyListener(string hostname, uint timeout, uint interval, uint flags)
		{
			try
			{
				return true;
			}
			catch { return false; }
		}
        /// <summary>
        /// timeout and interval arrive here as 0 from OnStartClick and are handed to the engine
        /// unchanged.
        /// </summary>
        private void StartTest(string hostname, uint timeout, uint interval, uint flags) {
            obj.Start(hostname, timeout, interval, flags);
        }

        /// <summary>
        /// Any exception from stopping is swallowed, so the stop branch of OnStartClick always goes
        /// on to reset the UI.
        /// </summary>
        private void StopTest() {
            try {
                FinalizeConnection();
            }
            catch { }
        }
        private void FinalizeConnection() {
            obj.stop();
        }
        public static string IPToString(uint uIP) {
            try
            {
                return new IPAddress((long)uIP).ToString();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// IP_STATUS 값에 대한 정보 확인을 돕는 클래스
        /// </summary>
        public class IPStatus {
            /// <summary>
            /// Codes are offsets from this base, for example IP_REQ_TIMED_OUT is 11000 + 10 =
            /// 11010.
            /// </summary>
            public const uint IP_STATUS_BASE = 11000;

            public const uint IP_SUCCESS = 0;
            public const uint IP_BUF_TOO_SMALL = (IP_STATUS_BASE + 1);
            public const uint IP_DEST_NET_UNREACHABLE = (IP_STATUS_BASE + 2);
            public const uint IP_DEST_HOST_UNREACHABLE = (IP_STATUS_BASE + 3);
            public const uint IP_DEST_PROT_UNREACHABLE = (IP_STATUS_BASE + 4);
            public const uint IP_DEST_PORT_UNREACHABLE = (IP_STATUS_BASE + 5);
            public const uint IP_NO_RESOURCES = (IP_STATUS_BASE + 6);
            public const uint IP_BAD_OPTION = (IP_STATUS_BASE + 7);
            public const uint IP_HW_ERROR = (IP_STATUS_BASE + 8);
            public const uint IP_PACKET_TOO_BIG = (IP_STATUS_BASE + 9);
            public const uint IP_REQ_TIMED_OUT = (IP_STATUS_BASE + 10);
            public const uint IP_BAD_REQ = (IP_STATUS_BASE + 11);
            public const uint IP_BAD_ROUTE = (IP_STATUS_BASE + 12);
            public const uint IP_TTL_EXPIRED_TRANSIT = (IP_STATUS_BASE + 13);
            public const uint IP_TTL_EXPIRED_REASSEM = (IP_STATUS_BASE + 14);
            public const uint IP_PARAM_PROBLEM = (IP_STATUS_BASE + 15);
            public const uint IP_SOURCE_QUENCH = (IP_STATUS_BASE + 16);
            public const uint IP_OPTION_TOO_BIG = (IP_STATUS_BASE + 17);
            public const uint IP_BAD_DESTINATION = (IP_STATUS_BASE + 18);

            /// <summary>
            /// Returns fixed Korean text for each listed code and null for anything else; callers
            /// append the result directly.
            /// </summary>
            public static string GetIpStatusString(uint uIpErrorCode) {
                switch (uIpErrorCode) {
                case IP_SUCCESS: return "성공적으로 완료함";
                case IP_BUF_TOO_SMALL: return "응답을 수신하기에 프로토콜 버퍼의 크기가 작음";
                case IP_DEST_NET_UNREACHABLE: return "네트워크에 도달할 수 없음";
                case IP_DEST_HOST_UNREACHABLE: return "대상 컴퓨터에 도달할 수 없음";
                case IP_DEST_PROT_UNREACHABLE: return "프로토콜에 도달할 수 없음";
                case IP_DEST_PORT_UNREACHABLE: return "포트에 도달할 수 없음";
                case IP_NO_RESOURCES: return "리소스가 여유롭지 않아 작업을 완료 할 수 없음";
                case IP_BAD_OPTION: return "지원되지 않는 IP 옵션 이므로 요청이 거절됨";
                case IP_HW_ERROR: return "하드웨어 오류가 발생함";
                case IP_PACKET_TOO_BIG: return "패킷의 크기가 큼";
                case IP_REQ_TIMED_OUT: return "요청시간이 초과됨";
                case IP_BAD_REQ: return "절차적 오류가 발생함";
                case IP_BAD_ROUTE: return "대상 컴퓨터에 경로가 없음";
                case IP_TTL_EXPIRED_TRANSIT: return "트랜짓에 TTL이 만료됨";
                case IP_TTL_EXPIRED_REASSEM: return "작용시 TTL이 만료됨";
                case IP_PARAM_PROBLEM: return "잘못된 IP 데이터 그램에 대한 규정된 매개변수 문제 발생함";
                case IP_SOURCE_QUENCH: return "프로젝트에 유입된 패킷이 버려진버퍼가 초과되었음";
                case IP_OPTION_TOO_BIG: return "요청이 거절됨";
                case IP_BAD_DESTINATION: return "간이망이 활성화됨";
                default: return null;
                }
            }
        }

        /// <summary>
        /// Parameter order here must match the object arrays built in PingInfoEnumFunc.
        /// </summary>
        delegate void PingInvoker(uint uData, uint uAddr, string hostname, uint recv, uint sent, uint uTime);
        delegate void MessageInvoker(string strMessage);
        delegate void PingErrorInvoker(uint uErrorCode);
        #endregion

        #region Designer Generated Member Variables

        public WorkTracer.Windows.Forms.Button bt_Close;
        private WorkTracer.Windows.Forms.Label panel_MessageTitle;
        private RichTextBoxEx richTextBox_Result;
        private System.Windows.Forms.TextBox textBox_Host;
        private WorkTracer.Windows.Forms.Label panel_Message;
        private WorkTracer.Windows.Forms.Button button_StartStop;
        private WorkTracer.Windows.Forms.Panel panel_Contents;
        private WorkTracer.Windows.Forms.Button button_Settings;
        private System.Windows.Forms.GroupBox groupBox_Settings;
        private System.Windows.Forms.CheckBox checkBox_ResolutionHost;
        /// <summary>
        /// Stays null because nothing assigns it, which is why Dispose checks it before use.
        /// </summary>
        private Container components = null;

        #endregion
    }
}
