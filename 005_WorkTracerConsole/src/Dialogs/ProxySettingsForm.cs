using System;
using System.Windows.Forms;
using WorkTracerConsole;

namespace Dialogs
{
	/// <summary>
	/// The proxy through which the licence and update pages reach the update server: kept in the console's
	/// settings (UseProxy, ProxyUrl, ProxyPort, UseProxyAuth, ProxyUser, ProxyPassword).
	/// </summary>
	internal class ProxySettingsForm : Form
	{
		private CheckBox checkUseProxy;
		private TextBox textHost;
		private TextBox textPort;
		private CheckBox checkUseAuth;
		private TextBox textUser;
		private TextBox textPassword;
		private Button buttonOk;
		private Button buttonCancel;

		/// <summary>The proxy host, or null when no proxy is used.</summary>
		public static string ProxyHost
		{
			get { return Configuration.Settings.UseProxy ? Configuration.Settings.ProxyUrl : null; }
		}

		public static ushort ProxyPort
		{
			get
			{
				ushort port;
				return ushort.TryParse(Configuration.Settings.ProxyPort, out port) ? port : (ushort)0;
			}
		}

		public static string ProxyUser
		{
			get { return Configuration.Settings.UseProxyAuth ? Configuration.Settings.ProxyUser : null; }
		}

		public static string ProxyPassword
		{
			get { return Configuration.Settings.UseProxyAuth ? Configuration.Settings.ProxyPassword : null; }
		}

		public static string USE_PROXY
		{
			get { return ProxyHost; }
		}

		public static ushort PROXY_PORT
		{
			get { return ProxyPort; }
		}

		public static string PROXY_USERNAME
		{
			get { return ProxyUser; }
		}

		public static string PROXY_PASSWORD
		{
			get { return ProxyPassword; }
		}

		public ProxySettingsForm()
		{
			InitializeComponent();
			checkUseProxy.Checked = Configuration.Settings.UseProxy;
			textHost.Text = Configuration.Settings.ProxyUrl;
			textPort.Text = Configuration.Settings.ProxyPort;
			checkUseAuth.Checked = Configuration.Settings.UseProxyAuth;
			textUser.Text = Configuration.Settings.ProxyUser;
			textPassword.Text = Configuration.Settings.ProxyPassword;
			UpdateEnabled(null, EventArgs.Empty);
		}

		private void InitializeComponent()
		{
			checkUseProxy = new CheckBox();
			textHost = new TextBox();
			textPort = new TextBox();
			checkUseAuth = new CheckBox();
			textUser = new TextBox();
			textPassword = new TextBox();
			buttonOk = new Button();
			buttonCancel = new Button();
			SuspendLayout();
			checkUseProxy.Text = 凃.掎("Use a proxy server");
			checkUseProxy.SetBounds(12, 12, 260, 20);
			checkUseProxy.CheckedChanged += new EventHandler(UpdateEnabled);
			AddLabel(凃.掎("Address"), 40);
			textHost.SetBounds(110, 38, 160, 20);
			AddLabel(凃.掎("Port"), 66);
			textPort.SetBounds(110, 64, 60, 20);
			checkUseAuth.Text = 凃.掎("The proxy asks for a password");
			checkUseAuth.SetBounds(12, 92, 260, 20);
			checkUseAuth.CheckedChanged += new EventHandler(UpdateEnabled);
			AddLabel(凃.掎("User"), 120);
			textUser.SetBounds(110, 118, 160, 20);
			AddLabel(凃.掎("Password"), 146);
			textPassword.SetBounds(110, 144, 160, 20);
			textPassword.UseSystemPasswordChar = true;
			buttonOk.Text = 凃.掎("OK");
			buttonOk.SetBounds(114, 180, 75, 23);
			buttonOk.Click += new EventHandler(buttonOk_Click);
			buttonCancel.Text = 凃.掎("Cancel");
			buttonCancel.SetBounds(195, 180, 75, 23);
			buttonCancel.DialogResult = DialogResult.Cancel;
			Controls.AddRange(new Control[] { checkUseProxy, textHost, textPort, checkUseAuth, textUser, textPassword, buttonOk, buttonCancel });
			AcceptButton = buttonOk;
			CancelButton = buttonCancel;
			ClientSize = new System.Drawing.Size(284, 215);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = 凃.掎("Proxy settings");
			ResumeLayout(false);
		}

		private void AddLabel(string text, int top)
		{
			Label label = new Label();
			label.Text = text;
			label.SetBounds(28, top, 80, 20);
			Controls.Add(label);
		}

		private void UpdateEnabled(object sender, EventArgs e)
		{
			textHost.Enabled = textPort.Enabled = checkUseAuth.Enabled = checkUseProxy.Checked;
			textUser.Enabled = textPassword.Enabled = checkUseProxy.Checked && checkUseAuth.Checked;
		}

		private void buttonOk_Click(object sender, EventArgs e)
		{
			ushort port;
			if (checkUseProxy.Checked && !ushort.TryParse(textPort.Text, out port))
			{
				textPort.Focus();
				return;
			}
			Configuration.Settings.UseProxy = checkUseProxy.Checked;
			Configuration.Settings.ProxyUrl = textHost.Text;
			Configuration.Settings.ProxyPort = textPort.Text;
			Configuration.Settings.UseProxyAuth = checkUseAuth.Checked;
			Configuration.Settings.ProxyUser = textUser.Text;
			Configuration.Settings.ProxyPassword = textPassword.Text;
			Configuration.Settings.Save();
			Configuration.SetGlobalProxy();
			DialogResult = DialogResult.OK;
			Close();
		}
	}
}
