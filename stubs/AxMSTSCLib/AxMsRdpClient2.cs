// STAND-IN for the Remote Desktop ActiveX control (AxMSTSCLib.AxMsRdpClient2) that the terminal
// client page embeds. The control and its RDP session exist only on Windows; this plain control
// lets the page run: it keeps the settings the page gives it (server, user, domain, desktop size,
// colour depth, full screen, console session), records each connect and disconnect request in
// Requests, and reports the connection state back through Connected and the control's events.
// It shows no remote desktop.

namespace AxMSTSCLib
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    public delegate void IMsTscAxEvents_OnDisconnectedEventHandler(object sender, IMsTscAxEvents_OnDisconnectedEvent e);
    public delegate void IMsTscAxEvents_OnConfirmCloseEventHandler(object sender, IMsTscAxEvents_OnConfirmCloseEvent e);

    public class IMsTscAxEvents_OnDisconnectedEvent
    {
        public int discReason;

        public IMsTscAxEvents_OnDisconnectedEvent(int discReason)
        {
            this.discReason = discReason;
        }
    }

    public class IMsTscAxEvents_OnConfirmCloseEvent
    {
        public bool pfAllowClose = true;
    }

    /// <summary>The advanced settings the page sets: the password and the console session.</summary>
    public class MsRdpClientAdvancedSettings
    {
        public string ClearTextPassword { get; set; }
        public bool ConnectToServerConsole { get; set; }
    }

    public class AxMsRdpClient2 : Control
    {
        const int DisconnectedByUser = 1;

        readonly MsRdpClientAdvancedSettings advancedSettings = new MsRdpClientAdvancedSettings();
        readonly List<string> requests = new List<string>();
        bool fullScreen;

        public event EventHandler OnConnected;
        public event IMsTscAxEvents_OnDisconnectedEventHandler OnDisconnected;
        public event EventHandler OnEnterFullScreenMode;
        public event EventHandler OnLeaveFullScreenMode;
        public event IMsTscAxEvents_OnConfirmCloseEventHandler OnConfirmClose;
        public event EventHandler OnRequestLeaveFullScreen;
        public event EventHandler OnRequestContainerMinimize;

        public string Server { get; set; }
        public string UserName { get; set; }
        public string Domain { get; set; }
        public int DesktopWidth { get; set; }
        public int DesktopHeight { get; set; }
        public int ColorDepth { get; set; }
        public string FullScreenTitle { get; set; }

        /// <summary>0 not connected, 1 connected.</summary>
        public short Connected { get; private set; }

        public MsRdpClientAdvancedSettings AdvancedSettings3
        {
            get { return advancedSettings; }
        }

        /// <summary>What the page asked for, in order: "connect server WxH", "disconnect".</summary>
        public IList<string> Requests
        {
            get { return requests; }
        }

        public bool FullScreen
        {
            get { return fullScreen; }
            set
            {
                if (fullScreen == value)
                    return;
                fullScreen = value;
                EventHandler handler = value ? OnEnterFullScreenMode : OnLeaveFullScreenMode;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }
        }

        public void Connect()
        {
            requests.Add("connect " + Server + " " + DesktopWidth + "x" + DesktopHeight);
            Connected = 1;
            if (OnConnected != null)
                OnConnected(this, EventArgs.Empty);
        }

        public void Disconnect()
        {
            requests.Add("disconnect");
            if (Connected == 0)
                return;
            Connected = 0;
            if (OnDisconnected != null)
                OnDisconnected(this, new IMsTscAxEvents_OnDisconnectedEvent(DisconnectedByUser));
        }
    }
}
