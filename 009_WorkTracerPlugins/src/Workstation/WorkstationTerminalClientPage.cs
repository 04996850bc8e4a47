/*
 * Hosts embedded Remote Desktop client controls (AxMsRdpClient2) inside a workstation page, at
 * most one per workstation, kept in a Hashtable keyed by the hash code of the lowercased DNS name.
 * The buttons create or reuse that client, apply settings parsed from the workstation's
 * RDPConfigure string, connect, switch to full screen, edit those settings in a dialog, or
 * disconnect. panel2 is the placeholder shown whenever no live session is displayed. Client events
 * and workstation switches toggle between the placeholder and the client and keep the console,
 * disconnect and full-screen buttons' Enabled states in step. _mstsc exists only after
 * CustomInitialize, which runs the first time the page becomes visible.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using WorkTracer;
using WorkTracer.Data;
using WorkTracer.Plugin;
using WorkTracer.Windows.Forms;
using WorkTracer.Windows.Forms.Controls;
using WorkTracer.Localization;
using 冾 = 儺.冾;

namespace WorkTracerPlugins.Workstation
{
	/// <summary>
	/// Plugin page in the Equipment category that shows a remote desktop session for the selected
	/// workstation.
	/// </summary>
	public class WorkstationTerminalClientPage : WorkTracer.Plugin.WorkstationControlPlugin
	{
		#region Данные
		/// <summary>
		/// Maps the int hash of WorkstationInfo.DnsName.ToLower() to that workstation's client
		/// control. Names differing only in case share one entry. It stays null until
		/// CustomInitialize and is emptied in Dispose.
		/// </summary>
		private System.Collections.Hashtable _mstsc;
		/// <summary>
		/// Bottom-docked strip 29 pixels high; its height is subtracted from the page height
		/// whenever a client is sized, so the session never covers the buttons.
		/// </summary>
		private WorkTracer.Windows.Forms.Label LM_Root;
		private WorkTracer.Windows.Forms.Button consoleButton;
		private WorkTracer.Windows.Forms.Button disconnectButton;
		private WorkTracer.Windows.Forms.Button propertiesButton;
		private WorkTracer.Windows.Forms.Button fullScreenButton;
		private System.Windows.Forms.Label label2;
		/// <summary>
		/// Fill-docked panel that hosts both the placeholder and every client control, and scrolls
		/// when the remote desktop is larger than the page.
		/// </summary>
		private System.Windows.Forms.Panel panel1;
		/// <summary>
		/// Centered placeholder holding label2, which starts a connection like the console button.
		/// Showing it and hiding the client is the "no session" state.
		/// </summary>
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label3;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// The three delegates are created on first use and then reused for every Invoke or
		/// BeginInvoke call.
		/// </summary>
		private MSRDStatusHandler delegateUpdateMSRDStatus;
		private HideHandler delegateHide;
		private DisconnectHandler delegateDisconnect;
		/// <summary>
		/// Ensures CustomInitialize runs only once, on the first time the page becomes visible.
		/// </summary>
		private bool firstVisible = true;
		#endregion
		#region Аннотации
		public override string DisplayName
		{
			get
			{
				// The menu name is the localized title plus a fixed suffix from the string table;
				// Description returns the title alone.
				return WorkTracer.Localization.Resources.Dictionary[ resources.TERMINAL_SERVICES_PLUGIN_TITLE ] + 冾.循("ᙽᙾ");
			}
		}
		public override System.Drawing.Image Image
		{
			get
			{
				return WorkTracer.Localization.Resources.Images[resources.EQUIPMENT_IMAGE16];
			}
		}
		public override string Description
		{
			get
			{
				return WorkTracer.Localization.Resources.Dictionary[ resources.TERMINAL_SERVICES_PLUGIN_TITLE ];
			}
		}
		/// <summary>
		/// Категория плагина
		/// </summary>
		public override WorkTracer.Plugin.PluginCategory Category
		{
			get
			{
				return WorkTracer.Plugin.PluginCategory.Equipment;
			}
		}
		public override int Index
		{
			get
			{
				return 13;
			}
		}
		#endregion
		#region Конструктор/деструктор
		public WorkstationTerminalClientPage()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Only empties the client table. Client controls still parented in panel1 go away with the
		/// page's control tree when the base disposes it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if( components != null ) 
					components.Dispose();
				if (_mstsc != null)
					_mstsc.Clear();
				_mstsc = null;
			}
			base.Dispose (disposing);
		}
		#endregion
		#region Component Designer generated code
		private void WorkstationTerminalClientPage_Load(object sender, System.EventArgs e)
		{
		}
		/// <summary>
		/// The initial Text values set here are dictionary keys that CustomInitialize later
		/// replaces with translations. Every focusable control, and the page itself, routes Enter
		/// to WorkstationTerminalClientPage_Enter, so focusing any part of the page hands focus to
		/// the live session.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager(typeof(WorkstationTerminalClientPage));
			this.LM_Root = new WorkTracer.Windows.Forms.Label();
			this.consoleButton = new WorkTracer.Windows.Forms.Button();
			this.disconnectButton = new WorkTracer.Windows.Forms.Button();
			this.propertiesButton = new WorkTracer.Windows.Forms.Button();
			this.fullScreenButton = new WorkTracer.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// LM_Root
			// 
			this.LM_Root.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.LM_Root.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.LM_Root.FirstColor = System.Drawing.Color.White;
			this.LM_Root.Image = null;
			this.LM_Root.Location = new System.Drawing.Point(0, 575);
			this.LM_Root.Name = 冾.循("");
			this.LM_Root.SecondColor = System.Drawing.Color.LightGray;
			this.LM_Root.Size = new System.Drawing.Size(976, 29);
			this.LM_Root.TabIndex = 0;
			this.LM_Root.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.LM_Root.Theme = WorkTracer.Windows.Forms.ControlThemes.Silver;
			this.LM_Root.Enter += new System.EventHandler(this.LM_Root_Enter);
			// 
			// consoleButton
			// 
			this.consoleButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.consoleButton.BackColor = System.Drawing.SystemColors.Control;
			this.consoleButton.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			this.consoleButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.consoleButton.Image = (System.Drawing.Image)resourceManager.GetObject(冾.循(""));
			this.consoleButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.consoleButton.Location = new System.Drawing.Point(8, 579);
			this.consoleButton.Name = 冾.循("");
			this.consoleButton.SecondColor = System.Drawing.Color.DarkGray;
			this.consoleButton.Size = new System.Drawing.Size(104, 22);
			this.consoleButton.TabIndex = 1;
			this.consoleButton.Text = 冾.循("");
			this.consoleButton.Click += new System.EventHandler(this.consoleButton_Click);
			this.consoleButton.Enter += new System.EventHandler(this.WorkstationTerminalClientPage_Enter);
			// 
			// disconnectButton
			// 
			this.disconnectButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.disconnectButton.BackColor = System.Drawing.SystemColors.Control;
			this.disconnectButton.Enabled = false;
			this.disconnectButton.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			this.disconnectButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.disconnectButton.ForeColor = System.Drawing.Color.Black;
			this.disconnectButton.Image = (System.Drawing.Image)resourceManager.GetObject(冾.循(""));
			this.disconnectButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.disconnectButton.Location = new System.Drawing.Point(116, 579);
			this.disconnectButton.Name = 冾.循("");
			this.disconnectButton.SecondColor = System.Drawing.Color.DarkGray;
			this.disconnectButton.Size = new System.Drawing.Size(104, 22);
			this.disconnectButton.TabIndex = 2;
			this.disconnectButton.Text = 冾.循("");
			this.disconnectButton.Click += new System.EventHandler(this.disconnectButton_Click);
			this.disconnectButton.Enter += new System.EventHandler(this.WorkstationTerminalClientPage_Enter);
			// 
			// propertiesButton
			// 
			this.propertiesButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.propertiesButton.BackColor = System.Drawing.SystemColors.Control;
			this.propertiesButton.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			this.propertiesButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.propertiesButton.Image = (System.Drawing.Image)resourceManager.GetObject(冾.循(""));
			this.propertiesButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.propertiesButton.Location = new System.Drawing.Point(224, 579);
			this.propertiesButton.Name = 冾.循("");
			this.propertiesButton.SecondColor = System.Drawing.Color.DarkGray;
			this.propertiesButton.Size = new System.Drawing.Size(104, 22);
			this.propertiesButton.TabIndex = 3;
			this.propertiesButton.Text = 冾.循("");
			this.propertiesButton.Click += new System.EventHandler(this.properties_Click);
			this.propertiesButton.Enter += new System.EventHandler(this.WorkstationTerminalClientPage_Enter);
			// 
			// fullScreenButton
			// 
			this.fullScreenButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.fullScreenButton.BackColor = System.Drawing.SystemColors.Control;
			this.fullScreenButton.Enabled = false;
			this.fullScreenButton.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			this.fullScreenButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.fullScreenButton.Image = (System.Drawing.Image)resourceManager.GetObject(冾.循(""));
			this.fullScreenButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.fullScreenButton.Location = new System.Drawing.Point(846, 579);
			this.fullScreenButton.Name = 冾.循("");
			this.fullScreenButton.SecondColor = System.Drawing.Color.DarkGray;
			this.fullScreenButton.Size = new System.Drawing.Size(127, 22);
			this.fullScreenButton.TabIndex = 4;
			this.fullScreenButton.Text = 冾.循("");
			this.fullScreenButton.Click += new System.EventHandler(this.fullScreenButton_Click);
			this.fullScreenButton.Enter += new System.EventHandler(this.WorkstationTerminalClientPage_Enter);
			// 
			// label2
			// 
			this.label2.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.label2.Cursor = System.Windows.Forms.Cursors.Hand;
			this.label2.Font = new System.Drawing.Font(冾.循(""), 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
			this.label2.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.label2.Location = new System.Drawing.Point(37, 21);
			this.label2.Name = 冾.循("");
			this.label2.Size = new System.Drawing.Size(133, 101);
			this.label2.TabIndex = 0;
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.label2.Click += new System.EventHandler(this.consoleButton_Click);
			this.label2.Enter += new System.EventHandler(this.WorkstationTerminalClientPage_Enter);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.panel2);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = 冾.循("");
			this.panel1.Size = new System.Drawing.Size(976, 575);
			this.panel1.TabIndex = 5;
			this.panel1.Enter += new System.EventHandler(this.WorkstationTerminalClientPage_Enter);
			// 
			// panel2
			// 
			this.panel2.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.panel2.Controls.Add(this.label3);
			this.panel2.Controls.Add(this.label4);
			this.panel2.Controls.Add(this.label2);
			this.panel2.Location = new System.Drawing.Point(385, 217);
			this.panel2.Name = 冾.循("");
			this.panel2.Size = new System.Drawing.Size(206, 141);
			this.panel2.TabIndex = 1;
			// 
			// label3
			// 
			this.label3.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.label3.Font = new System.Drawing.Font(冾.循(""), 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
			this.label3.Location = new System.Drawing.Point(101, 110);
			this.label3.Name = 冾.循("");
			this.label3.Size = new System.Drawing.Size(89, 17);
			this.label3.TabIndex = 1;
			this.label3.Text = 冾.循("");
			// 
			// label4
			// 
			this.label4.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.label4.Font = new System.Drawing.Font(冾.循(""), 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
			this.label4.Location = new System.Drawing.Point(15, 17);
			this.label4.Name = 冾.循("");
			this.label4.TabIndex = 1;
			this.label4.Text = 冾.循("");
			this.label4.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			// 
			// WorkstationTerminalClientPage
			// 
			this.BackColor = System.Drawing.SystemColors.ControlDark;
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.fullScreenButton);
			this.Controls.Add(this.propertiesButton);
			this.Controls.Add(this.disconnectButton);
			this.Controls.Add(this.consoleButton);
			this.Controls.Add(this.LM_Root);
			this.Name = 冾.循("");
			this.Size = new System.Drawing.Size(976, 604);
			this.Load += new System.EventHandler(this.WorkstationTerminalClientPage_Load);
			this.Enter += new System.EventHandler(this.WorkstationTerminalClientPage_Enter);
			this.VisibleChanged += new System.EventHandler(this.WorkstationTerminalClientPage_VisibleChanged);
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
		#region Инициализация
		/// <summary>
		/// Runs once, on the first time the page becomes visible. Each caption is looked up using
		/// its current text as the key, so a second run would look up already-translated text. It
		/// also creates the client table and swaps in the shared images.
		/// </summary>
		protected void CustomInitialize()
		{
			consoleButton.Text = WorkTracer.Localization.Resources.Dictionary[ consoleButton.Text ];
			disconnectButton.Text = WorkTracer.Localization.Resources.Dictionary[ disconnectButton.Text ];
			propertiesButton.Text = WorkTracer.Localization.Resources.Dictionary[ propertiesButton.Text ];
			fullScreenButton.Text = WorkTracer.Localization.Resources.Dictionary[ fullScreenButton.Text ];
			label2.Text = WorkTracer.Localization.Resources.Dictionary[ label2.Text ];
			_mstsc = new System.Collections.Hashtable();
			this.BackColor = System.Drawing.SystemColors.ControlDark;
			label2.Image = WorkTracer.Localization.Resources.Images[ 冾.循("") ];
			consoleButton.Image = WorkTracer.Localization.Resources.Images[ 冾.循("") ];
			disconnectButton.Image = WorkTracer.Localization.Resources.Images[ 冾.循("") ];
			propertiesButton.Image = WorkTracer.Localization.Resources.Images[ 冾.循("") ];
			fullScreenButton.Image = WorkTracer.Localization.Resources.Images[ 冾.循("") ];
		}
		/// <summary>
		/// After the one-time initialization, it refocuses the current workstation's client
		/// whenever the page is shown again, but only while the placeholder is hidden, which means
		/// a session is on screen.
		/// </summary>
		private void WorkstationTerminalClientPage_VisibleChanged(object sender, System.EventArgs e)
		{
			if( Visible && firstVisible )
			{
				firstVisible = false;
				CustomInitialize();
			}
			if( Visible && WorkstationInfo != null )
			{
				// Each lookup builds the same key, so "WS01.corp" and "ws01.CORP" both resolve to
				// one client.
				int sl_hashCode = WorkstationInfo.DnsName.ToLower().GetHashCode();
				if( _mstsc.Contains( sl_hashCode ) )
				{
					AxMSTSCLib.AxMsRdpClient2 mstsc = _mstsc[ sl_hashCode ] as AxMSTSCLib.AxMsRdpClient2;
					if( mstsc != null && !panel2.Visible )
						mstsc.Focus();
				}
			}
		}
		/// <summary>
		/// Runs only when the workstation actually changes. It hides the previous workstation's
		/// client, then brings up the new one's client if it is still connected, so several
		/// sessions can stay open while only one is visible.
		/// </summary>
		public override void UpdateWorkstationInfo( IWorkstation workstation )
		{
			if( workstation != LastWorkstationInfo )
			{
				if( LastWorkstationInfo != null )
				{
					// If the previous workstation had no DNS name, it shows the placeholder and
					// stops, so the new workstation's client is not brought forward in this call.
					if( LastWorkstationInfo.DnsName == null )
					{
						panel2.Show();
						return;
					}
					int sl_lastHashCode = LastWorkstationInfo.DnsName.ToLower().GetHashCode();
					if( _mstsc.Contains( sl_lastHashCode ) )
					{
						AxMSTSCLib.AxMsRdpClient2 lastMstsc = _mstsc[ sl_lastHashCode ] as AxMSTSCLib.AxMsRdpClient2;
						if( lastMstsc != null )
						{
							panel2.Show();
							lastMstsc.Hide();
						}
					}
				}
				if( workstation != null )
				{
					if( WorkstationInfo.DnsName == null )
					{
						panel2.Show();
						return;
					}
					int sl_hashCode = WorkstationInfo.DnsName.ToLower().GetHashCode();
					if( _mstsc.Contains( sl_hashCode ) )
					{
						AxMSTSCLib.AxMsRdpClient2 mstsc = _mstsc[ sl_hashCode ] as AxMSTSCLib.AxMsRdpClient2;
						// Any positive Connected value counts as a live session worth showing
						// again.
						if( mstsc != null && mstsc.Connected > 0 )
						{
							panel2.Hide();
							// AutoScrollMinSize is set to the remote desktop size around Show. For
							// example, a 1024x768 desktop in the 976x575 panel at design size
							// produces scroll bars.
							panel1.AutoScrollMinSize = new Size( mstsc.DesktopWidth, mstsc.DesktopHeight );
							mstsc.Show();
							panel1.AutoScrollMinSize = new Size( mstsc.DesktopWidth, mstsc.DesktopHeight );
							mstsc.Dock = System.Windows.Forms.DockStyle.Fill;
							mstsc.Location = new System.Drawing.Point(0, 0);
							mstsc.Focus();
							consoleButton.Enabled = false;
							disconnectButton.Enabled = true;
							fullScreenButton.Enabled = true;
							return;
						}
					}
					else
					{
						// Reached only when no client is cached for this workstation. A cached
						// client that is not connected leaves the buttons as they were.
						consoleButton.Enabled = true;
						disconnectButton.Enabled = false;
						fullScreenButton.Enabled = false;
					}
				}
			}
		}
		#endregion
		#region Обработчики событий для элементов управления
		/// <summary>
		/// Focus landing on the bottom strip is forwarded so the session keeps keyboard input.
		/// </summary>
		private void LM_Root_Enter(object sender, System.EventArgs e)
		{
			WorkstationTerminalClientPage_Enter( this, EventArgs.Empty );
		}
		/// <summary>
		/// Looks up the current workstation's client and focuses it. It does nothing if no client
		/// exists for that workstation yet.
		/// </summary>
		private void WorkstationTerminalClientPage_Enter(object sender, System.EventArgs e)
		{
			int sl_hashCode = WorkstationInfo.DnsName.ToLower().GetHashCode();
			AxMSTSCLib.AxMsRdpClient2 mstsc = null;
			if( _mstsc.Contains( sl_hashCode ) ) 
				mstsc = _mstsc[ sl_hashCode ] as AxMSTSCLib.AxMsRdpClient2;
			if( mstsc == null ) return;
			// Активируем клиентский сеанс.
			mstsc.Focus();
		}
		/// <summary>
		/// Connect flow: check the host is online, get or create the client, size it, apply the
		/// stored settings, then call mstsc_Connect. The outer catch logs anything thrown by the
		/// earlier steps, such as the key computation.
		/// </summary>
		private void consoleButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				int sl_hashCode = WorkstationInfo.DnsName.ToLower().GetHashCode();
				
				// Сначала пинганем машину
				string host = WorkstationInfo.DnsName;
				// An offline host ends the click silently. The resolved address is discarded here
				// because mstsc_Connect probes the host again and uses its own result.
				if( !WorkTracer.Network.BaseNetwork.IsHostOnline( WorkstationInfo.DnsName, out host ) ) return;

				panel2.Show();
				AxMSTSCLib.AxMsRdpClient2 mstsc = null;
				// A new client starts hidden with all session events wired. It is parented to
				// panel1 behind the placeholder and added to the table last, so a failure before
				// Add leaves no table entry.
				if( !_mstsc.Contains( sl_hashCode ) )
				{
					try
					{
						// Создадим экземпляр клиента терминала
						mstsc = new AxMSTSCLib.AxMsRdpClient2();
						mstsc.Enabled = true;
						mstsc.Location = new System.Drawing.Point(0, 0);
						mstsc.Name = 冾.循("");
						mstsc.Dock = DockStyle.Fill;
						mstsc.TabIndex = 0;
						// Client size is the page minus the bottom strip, for example 976x(604-29)
						// = 976x575 at design size.
						mstsc.Size = new Size( this.Size.Width, this.Size.Height - LM_Root.Height );
						mstsc.Visible = false;
						mstsc.OnConnected += new System.EventHandler(this.axMsRdpClient2_OnConnected);
						mstsc.OnDisconnected += new AxMSTSCLib.IMsTscAxEvents_OnDisconnectedEventHandler(this.axMsRdpClient2_OnDisconnected);
						mstsc.OnLeaveFullScreenMode += new System.EventHandler(this.axMsRdpClient2_OnLeaveFullScreenMode);
						mstsc.OnEnterFullScreenMode += new System.EventHandler(this.axMsRdpClient2_OnEnterFullScreenMode);
						mstsc.OnConfirmClose += new AxMSTSCLib.IMsTscAxEvents_OnConfirmCloseEventHandler(this.axMsRdpClient2_OnConfirmClose);
						mstsc.OnRequestLeaveFullScreen += new System.EventHandler(this.axMsRdpClient2_OnRequestLeaveFullScreen);
						mstsc.OnRequestContainerMinimize += new System.EventHandler(this.axMsRdpClient2_OnRequestContainerMinimize);
					
						panel1.Controls.Add( mstsc );
						panel2.Show();
						mstsc.Hide();
						panel2.SendToBack();
						_mstsc.Add( sl_hashCode, mstsc );
					}
					catch( System.Exception ex ) 
					{
						WorkTracer.MessagesStream.Exception( ex );
					}
				}
				else 
				{
					mstsc = _mstsc[ sl_hashCode ] as AxMSTSCLib.AxMsRdpClient2;
				}
				// A null client here means creation threw before assignment or the cached entry is
				// not a client. The placeholder stays and nothing connects.
				if( mstsc == null )
				{
					panel2.Show();
					return;
				}
				
				try
				{
					mstsc.Size = new Size( this.Size.Width, this.Size.Height - LM_Root.Height );
					mstsc.Location = new System.Drawing.Point(0, 0);

					panel2.Hide();
					mstsc.Show();
					consoleButton.Enabled = false;
					disconnectButton.Enabled = true;
					// Full screen stays disabled until mstsc_Connect sees a live connection.
					fullScreenButton.Enabled = false;

					// Установить параметры соединения
					string strConnectionConfig = WorkstationInfo.RDPConfigure;
					// RDPConfigure is read by key/terminator lookups in the order user, domain,
					// password, console flag, desktop size and color depth, matching the fields
					// properties_Click writes. The password is decrypted before it is handed to
					// the control.
					if( strConnectionConfig != null && strConnectionConfig.Length > 0 )
					{
						mstsc.UserName = WorkTracer.Tools.GetValueFromSprList( strConnectionConfig, 冾.循(""), 冾.循("ᙧ") );
						mstsc.Domain = WorkTracer.Tools.GetValueFromSprList( strConnectionConfig, 冾.循(""), 冾.循("ᙧ") );
						mstsc.AdvancedSettings3.ClearTextPassword = WorkTracer.Tools.DecryptPassword( WorkTracer.Tools.GetValueFromSprList( strConnectionConfig, 冾.循(""), 冾.循("ᙧ") ), 冾.循("") );
						string _strConnectionToServerConsole = WorkTracer.Tools.GetValueFromSprList( strConnectionConfig, 冾.循(""), 冾.循("ᙧ") );
						string _strDesktopSize = WorkTracer.Tools.GetValueFromSprList( strConnectionConfig, 冾.循(""), 冾.循("ᙧ") );
						string _strDesktopColorsSize = WorkTracer.Tools.GetValueFromSprList( strConnectionConfig, 冾.循(""), 冾.循("ᙧ") );
						// A missing or non-numeric color depth is ignored, keeping the control's
						// current ColorDepth.
						try { mstsc.ColorDepth = System.Int32.Parse( _strDesktopColorsSize ); } catch {}

						// The console flag is true only when the stored value matches, ignoring
						// case, the literal properties_Click writes for a checked box.
						mstsc.AdvancedSettings3.ConnectToServerConsole = _strConnectionToServerConsole.ToLower() == 冾.循("") ? true : false;
						WorkTracerPlugins.Workstation.Dialogs.DlgRdpProperties.DesktopSizes ds =
							WorkTracerPlugins.Workstation.Dialogs.DlgRdpProperties.DesktopSizesFromString( _strDesktopSize );
						// Fixed sizes set exact dimensions. AutoSize fits the page minus the
						// strip, and FullScreen uses the virtual screen spanning all monitors. Any
						// other value leaves the desktop size unchanged.
						switch( ds )
						{
							case WorkTracerPlugins.Workstation.Dialogs.DlgRdpProperties.DesktopSizes.Size_640by480:
								mstsc.DesktopWidth = 640;
								mstsc.DesktopHeight = 480;
								mstsc.FullScreen = false;
								break;
							case WorkTracerPlugins.Workstation.Dialogs.DlgRdpProperties.DesktopSizes.Size_800by600:
								mstsc.DesktopWidth = 800;
								mstsc.DesktopHeight = 600;
								mstsc.FullScreen = false;
								break;
							case WorkTracerPlugins.Workstation.Dialogs.DlgRdpProperties.DesktopSizes.Size_1024by768:
								mstsc.DesktopWidth = 1024;
								mstsc.DesktopHeight = 768;
								mstsc.FullScreen = false;
								break;
							case WorkTracerPlugins.Workstation.Dialogs.DlgRdpProperties.DesktopSizes.Size_AutoSize:
								mstsc.DesktopWidth = this.Size.Width;
								mstsc.DesktopHeight = this.Size.Height - LM_Root.Height;
								mstsc.FullScreen = false;
								break;
							case WorkTracerPlugins.Workstation.Dialogs.DlgRdpProperties.DesktopSizes.Size_FullScreen:
								mstsc.DesktopWidth = System.Windows.Forms.SystemInformation.VirtualScreen.Width;
								mstsc.DesktopHeight = System.Windows.Forms.SystemInformation.VirtualScreen.Height;
								mstsc.FullScreen = true;
								break;
						}
					}
					else
					{
						// With no stored settings, the session fits the page at 16-bit color with
						// empty credentials and no console session.
						mstsc.DesktopWidth = this.Size.Width;
						mstsc.DesktopHeight = this.Size.Height - LM_Root.Height;
						mstsc.FullScreen = false;
						mstsc.UserName = "";
						mstsc.Domain = "";
						mstsc.ColorDepth = 16;
						mstsc.AdvancedSettings3.ClearTextPassword = "";
						mstsc.AdvancedSettings3.ConnectToServerConsole = false;
					}
					panel1.AutoScrollMinSize = new Size( mstsc.DesktopWidth, mstsc.DesktopHeight );

					// Soft connect
					mstsc_Connect( WorkstationInfo, mstsc );
				}
				catch(System.Exception ex )
				{
					// Any failure while configuring or connecting returns to the placeholder,
					// posts the localized connect error, and logs the exception.
					panel2.Show();
					WorkTracer.MessagesStream.Message( WorkTracer.Localization.Resources.Dictionary[ resources.TERMINAL_SERVICES_CONNECT_ERROR ] );
					WorkTracer.MessagesStream.Exception( ex );
				}
			}
			catch(System.Exception ex ) { WorkTracer.MessagesStream.Exception( ex ); }
		}
		/// <summary>
		/// The connected event is marshalled to the UI thread through BeginInvoke, which then shows
		/// and focuses the client.
		/// </summary>
		private void axMsRdpClient2_OnConnected(object sender, System.EventArgs e)
		{
			mstsc_BeginUpdateMSRDStatus( sender as AxMSTSCLib.AxMsRdpClient2, true );
		}
		private void axMsRdpClient2_OnEnterFullScreenMode(object sender, System.EventArgs e)
		{
			AxMSTSCLib.AxMsRdpClient2 mstsc = sender as AxMSTSCLib.AxMsRdpClient2;
			if( mstsc == null ) return;
			// The full-screen title bar shows the DNS name of the currently selected workstation.
			mstsc.FullScreenTitle = this.WorkstationInfo.DnsName;
		}
		private void axMsRdpClient2_OnLeaveFullScreenMode(object sender, System.EventArgs e)
		{
			AxMSTSCLib.AxMsRdpClient2 mstsc = sender as AxMSTSCLib.AxMsRdpClient2;
			if( mstsc == null ) return;
			mstsc.Focus();
		}
		/// <summary>
		/// Closing from the session tears the client down synchronously and re-enables only the
		/// console button, so the next click creates a fresh client.
		/// </summary>
		private void axMsRdpClient2_OnConfirmClose(object sender, AxMSTSCLib.IMsTscAxEvents_OnConfirmCloseEvent e)
		{
			mstsc_BeginDisconnect( sender as AxMSTSCLib.AxMsRdpClient2 );
			panel2.Show();
			consoleButton.Enabled = true;
			disconnectButton.Enabled = false;
			fullScreenButton.Enabled = false;
		}
		/// <summary>
		/// Both this request and the minimize request below are answered by leaving full screen
		/// rather than minimizing the host window.
		/// </summary>
		private void axMsRdpClient2_OnRequestLeaveFullScreen(object sender, System.EventArgs e)
		{
			AxMSTSCLib.AxMsRdpClient2 mstsc = sender as AxMSTSCLib.AxMsRdpClient2;
			if( mstsc == null ) return;
			mstsc.FullScreen = false;
		}
		private void axMsRdpClient2_OnRequestContainerMinimize(object sender, System.EventArgs e)
		{
			AxMSTSCLib.AxMsRdpClient2 mstsc = sender as AxMSTSCLib.AxMsRdpClient2;
			if( mstsc == null ) return;
			mstsc.FullScreen = false;
		}
		/// <summary>
		/// After the session ends, the client is hidden and then dropped from the table and panel1
		/// by mstsc_BeginDisconnect, so a reconnect builds a new client.
		/// </summary>
		private void axMsRdpClient2_OnDisconnected(object sender, AxMSTSCLib.IMsTscAxEvents_OnDisconnectedEvent e)
		{
			panel2.Show();
			(sender as AxMSTSCLib.AxMsRdpClient2).Hide();
			mstsc_BeginDisconnect( sender as AxMSTSCLib.AxMsRdpClient2 );
			panel2.Show();
			consoleButton.Enabled = true;
			disconnectButton.Enabled = false;
			fullScreenButton.Enabled = false;
		}
		/// <summary>
		/// Hides the client and ends the session, but leaves the table entry in place. Removal is
		/// left to axMsRdpClient2_OnDisconnected.
		/// </summary>
		private void disconnectButton_Click(object sender, System.EventArgs e)
		{
			panel2.Show();
			int sl_hashCode = WorkstationInfo.DnsName.ToLower().GetHashCode();
			AxMSTSCLib.AxMsRdpClient2 mstsc = null;
			if( _mstsc.Contains( sl_hashCode ) ) 
				mstsc = _mstsc[ sl_hashCode ] as AxMSTSCLib.AxMsRdpClient2;
			if( mstsc == null ) return;
			try
			{
				mstsc.Hide();
				mstsc.Disconnect();
				consoleButton.Enabled = true;
				disconnectButton.Enabled = false;
				fullScreenButton.Enabled = false;
			}
			catch{}
		}
		/// <summary>
		/// Fills the dialog from RDPConfigure, or from defaults when it is empty. On OK it rebuilds
		/// the whole string and stores it back. A client that is already open is not reconfigured;
		/// the new values apply at the next connect.
		/// </summary>
		private void properties_Click(object sender, System.EventArgs e)
		{
			WorkTracerPlugins.Workstation.Dialogs.DlgRdpProperties dlgRdpProperties = new WorkTracerPlugins.Workstation.Dialogs.DlgRdpProperties();

			// Установить параметры соединения
			string strConnectionConfig = WorkstationInfo.RDPConfigure;
			if( strConnectionConfig != null && strConnectionConfig.Length > 0 )
			{
				dlgRdpProperties.ed_UserName.Text = WorkTracer.Tools.GetValueFromSprList( strConnectionConfig, 冾.循(""), 冾.循("ᙧ") );
				dlgRdpProperties.ed_Domain.Text = WorkTracer.Tools.GetValueFromSprList( strConnectionConfig, 冾.循(""), 冾.循("ᙧ") );
				dlgRdpProperties.ed_Password.Text = WorkTracer.Tools.DecryptPassword( WorkTracer.Tools.GetValueFromSprList( strConnectionConfig, 冾.循(""), 冾.循("ᙧ") ), 冾.循("") );
				string _strConnectionToServerConsole = WorkTracer.Tools.GetValueFromSprList( strConnectionConfig, 冾.循(""), 冾.循("ᙧ") );
				string _strDesktopSize = WorkTracer.Tools.GetValueFromSprList( strConnectionConfig, 冾.循(""), 冾.循("ᙧ") );
				string _strDesktopColorsSize = WorkTracer.Tools.GetValueFromSprList( strConnectionConfig, 冾.循(""), 冾.循("ᙧ") );
				dlgRdpProperties.ch_ConnectToServerConsole.Checked = _strConnectionToServerConsole.ToLower() == 冾.循("") ? true : false;
				dlgRdpProperties.DesktopSize = WorkTracerPlugins.Workstation.Dialogs.DlgRdpProperties.DesktopSizesFromString( _strDesktopSize );
				try{ dlgRdpProperties.ColorDepth = System.Int32.Parse( _strDesktopColorsSize ); }catch{}
			}
			else
			{
				dlgRdpProperties.ed_UserName.Text = "";
				dlgRdpProperties.ed_Domain.Text = "";
				dlgRdpProperties.ed_Password.Text = "";
				dlgRdpProperties.ch_ConnectToServerConsole.Checked = false;
				dlgRdpProperties.DesktopSize = WorkTracerPlugins.Workstation.Dialogs.DlgRdpProperties.DesktopSizes.Size_AutoSize;
				dlgRdpProperties.ColorDepth = 16;
			}

			// The server field shows WorkstationInfo.ToString() and is written back as the first
			// entry.
			dlgRdpProperties.ed_Server.Text = WorkstationInfo.ToString();

			if( dlgRdpProperties.ShowDialog( this ) != DialogResult.OK ) return;

			// Appending to a null string in C# treats it as empty, so the rebuild starts cleanly.
			// The entries follow the order the reads expect, with the password encrypted.
			strConnectionConfig = null;
			strConnectionConfig += 冾.循("") + dlgRdpProperties.ed_Server.Text + 冾.循("ᙧ");
			strConnectionConfig += 冾.循("") + dlgRdpProperties.ed_UserName.Text + 冾.循("ᙧ");
			strConnectionConfig += 冾.循("") + dlgRdpProperties.ed_Domain.Text + 冾.循("ᙧ");
			strConnectionConfig += 冾.循("") + WorkTracer.Tools.EncryptPassword( dlgRdpProperties.ed_Password.Text, 冾.循("") ) + 冾.循("ᙧ");
			strConnectionConfig += 冾.循("") + ( dlgRdpProperties.ch_ConnectToServerConsole.Checked ? 冾.循("") : 冾.循("") ) + 冾.循("ᙧ");
			strConnectionConfig += 冾.循("") + WorkTracerPlugins.Workstation.Dialogs.DlgRdpProperties.DesktopSizesToString( dlgRdpProperties.DesktopSize ) + 冾.循("ᙧ");
			strConnectionConfig += 冾.循("") + dlgRdpProperties.ColorDepth + 冾.循("ᙧ");

			WorkstationInfo.RDPConfigure = strConnectionConfig;

			// Returns focus to the session, if one exists, after the modal dialog closes.
			WorkstationTerminalClientPage_Enter( this, EventArgs.Empty );
		}

		#region Расширенный режим просмотра
		/// <summary>
		/// Focuses the current client before switching it to full screen. It does nothing when no
		/// client exists.
		/// </summary>
		private void fullScreenButton_Click(object sender, System.EventArgs e)
		{
			int sl_hashCode = WorkstationInfo.DnsName.ToLower().GetHashCode();
			AxMSTSCLib.AxMsRdpClient2 mstsc = null;
			if( _mstsc.Contains( sl_hashCode ) ) 
				mstsc = _mstsc[ sl_hashCode ] as AxMSTSCLib.AxMsRdpClient2;
			if( mstsc == null ) return;
			mstsc.Focus();
			mstsc.FullScreen = true;
		}
		#endregion
		#endregion
		#region Обработчики событий
		/// <summary>
		/// Posts the status update to the UI thread without waiting. Exceptions from BeginInvoke,
		/// such as a missing window handle, are swallowed.
		/// </summary>
		private void mstsc_BeginUpdateMSRDStatus( AxMSTSCLib.AxMsRdpClient2 mstsc, bool connected )
		{
			if( mstsc == null ) return;
			if( delegateUpdateMSRDStatus == null ) delegateUpdateMSRDStatus = new MSRDStatusHandler( mstsc_UpdateMSRDStatus );
			try { BeginInvoke( delegateUpdateMSRDStatus, new object[]{ mstsc, connected } ); }
			catch {}
		}
		/// <summary>
		/// true shows the client at page size minus the strip and focuses it; false returns to the
		/// placeholder. In this code only true is passed.
		/// </summary>
		private void mstsc_UpdateMSRDStatus( AxMSTSCLib.AxMsRdpClient2 mstsc, bool connected )
		{
			if( mstsc == null ) return;
			if( connected )
			{
				panel2.Hide();
				mstsc.Size = new Size( this.Size.Width, this.Size.Height - LM_Root.Height );
				mstsc.Location = new System.Drawing.Point(0, 0);
				mstsc.Show();
				mstsc.Focus();
				return;
			}
			else
			{
				panel2.Show();
				mstsc.Hide();
				return;
			}
		}
		/// <summary>
		/// Posts the hide asynchronously, so it runs after the current event handler finishes.
		/// </summary>
		private void mstsc_BeginHide( AxMSTSCLib.AxMsRdpClient2 mstsc )
		{
			if( mstsc == null ) return;
			if( delegateHide == null ) delegateHide = new HideHandler( mstsc_Hide );
			try { BeginInvoke( delegateHide, new object[]{ mstsc } ); }
			catch {}
		}
		private void mstsc_Hide( AxMSTSCLib.AxMsRdpClient2 mstsc )
		{
			if( mstsc == null ) return;
			try
			{
				panel2.Show();
				mstsc.Hide();
			}
			catch {}
		}
		/// <summary>
		/// Opens a WMI scope on the current workstation's DNS name. If that fails, it shows the
		/// error text in an information box and returns null.
		/// </summary>
		private WorkTracer.Windows.WMI.ManagementScopeEx GetWMIConnection()
		{
			IWorkstation workstation = WorkstationInfo;
			string errmsg = null;
			WorkTracer.Windows.WMI.ManagementScopeEx m_ms = WorkTracer.Windows.WMI.WMICommon.ConnectToWMI( this, workstation.DnsName, out errmsg );
			if( m_ms == null )
			{
				WorkTracer.MessagesStream.ShowMessageError( this, errmsg, WorkTracer.Localization.Resources.Dictionary[resources.LABEL_INFORMATION], 
					workstation != WorkstationInfo );
				return null;
			}
			return m_ms;
		}
		/// <summary>
		/// Drops any existing session, checks that the host is reachable, and connects to the
		/// address the probe returns, which may differ from the DNS name. Buttons are set from
		/// Connected right after Connect; OnConnected later shows the client.
		/// </summary>
		private void mstsc_Connect( IWorkstation workstation, AxMSTSCLib.AxMsRdpClient2 mstsc )
		{
			try
			{
				if( mstsc.Connected > 0 ) mstsc.Disconnect();
			}
			catch {}
			try
			{
				// Получим видимый сетевой адрес (скользнет по VPN)
				string host = WorkstationInfo.DnsName;
				if( !WorkTracer.Network.BaseNetwork.IsHostOnline( workstation.DnsName, out host ) )
				{
					consoleButton.Enabled = true;
					disconnectButton.Enabled = false;
					fullScreenButton.Enabled = false;
					panel2.Show();
					mstsc.Hide();
					return;
				}

				mstsc.Server = host;
				mstsc.Connect();
				if( mstsc.Connected > 0 )
				{
					consoleButton.Enabled = false;
					disconnectButton.Enabled = true;
					fullScreenButton.Enabled = true;
				}
				else
				{
					consoleButton.Enabled = true;
					disconnectButton.Enabled = false;
					fullScreenButton.Enabled = false;
					panel2.Show();
					mstsc.Hide();
				}
			}
			catch
			{
				panel2.Show();
			}
		}
		/// <summary>
		/// Unlike the two status helpers, this runs synchronously through Invoke, so teardown
		/// finishes before the calling event handler continues.
		/// </summary>
		private void mstsc_BeginDisconnect( AxMSTSCLib.AxMsRdpClient2 mstsc )
		{
			if( delegateDisconnect == null ) delegateDisconnect = new DisconnectHandler( mstsc_Disconnect );
			try { Invoke( delegateDisconnect, new object[]{ mstsc } ); }
			catch {}
		}
		/// <summary>
		/// Removes every table key that points to this client and takes the client out of panel1.
		/// It then disconnects and disposes the client if it is still connected, or queues a hide
		/// if it is not.
		/// </summary>
		private void mstsc_Disconnect( AxMSTSCLib.AxMsRdpClient2 mstsc )
		{
			panel2.Show();
			if( mstsc == null ) return;
			try
			{
				// The keys are copied first, because removing entries while enumerating a
				// Hashtable's Keys collection throws.
				foreach( object sl_HashCode in new System.Collections.ArrayList( _mstsc.Keys ) )
				{
					if( _mstsc[ sl_HashCode ] == mstsc )
					{
						_mstsc.Remove( sl_HashCode );
						panel1.Controls.Remove( mstsc );
					}
				}
				if( mstsc.Connected > 0 )
				{
					try
					{
						mstsc.Disconnect();
						mstsc.Dispose();
					}
					catch{}
				}
				else
				{
					try {mstsc_BeginHide( mstsc ); }
					catch{}
				}
			}
			catch {}
		}
		#endregion
		/// <summary>
		/// Each signature matches its target method, so the object arrays passed to Invoke and
		/// BeginInvoke must supply arguments in this order.
		/// </summary>
		private delegate void MSRDStatusHandler( AxMSTSCLib.AxMsRdpClient2 mstsc, bool connected );
		private delegate void HideHandler( AxMSTSCLib.AxMsRdpClient2 mstsc );
		private delegate void DisconnectHandler( AxMSTSCLib.AxMsRdpClient2 mstsc );
	}
}
