/*
 * Hosts the net-send dialog inside a tree page that starts hidden. The dialog is built the first
 * time the page becomes visible. It is turned into a borderless child control that fills the page,
 * and the same instance is shown again on every later showing.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using System.Drawing;

using WorkTracer;
using WorkTracer.Data;
using WorkTracer.Plugin;
using WorkTracerPlugins.Workstation.Dialogs;

namespace WorkTracerPlugins.Workstation
{
	public class NetSendPage : TreePlugin
	{
		private DlgNetSend dlgNetSend;


		private System.ComponentModel.Container components = null;

		public override string DisplayName
		{
			get { return Resources.T("Workstation.Menu.NetSend"); }
		}

		public override Image Image
		{
			get { return Resources.i("text.Plugin.Workstation.NetSend"); }
		}

		public override string Description
		{
			get { return Resources.T("Workstation.Menu.NetSend.Description"); }
		}

		public override PluginCategory Category
		{
			get { return PluginCategory.General_View; }
		}

		public override string TreeGroup
		{
			get { return "Group.Workstation"; }
		}

		public NetSendPage()
		{
			InitializeComponent();
			CustomInitialize();

			// The page starts hidden, so the dialog is built only when the host makes the page
			// visible and VisibleChanged runs.
			this.Visible = false;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			//
			// NetSendPage
			//
			this.Size = new System.Drawing.Size(976, 602);
			this.VisibleChanged += new EventHandler(NetSendPage_VisibleChanged);
		}

		void NetSendPage_SizeChanged(object sender, EventArgs e)
		{
		}
		#endregion

		protected void CustomInitialize()
		{
		}

		void NetSendPage_VisibleChanged(object sender, EventArgs e)
		{
			if (this.Visible)
			{
				// The dialog is created only once and is kept across hide and show cycles; hiding
				// the page never disposes or rebuilds it.
				if (dlgNetSend == null)
				{
					dlgNetSend = new DlgNetSend();

					dlgNetSend.ShowInTaskbar = false;
					dlgNetSend.FormBorderStyle = FormBorderStyle.None;
					dlgNetSend.Dock = DockStyle.Fill;
					dlgNetSend.bt_Close.Enabled = false;
					dlgNetSend.SettingsVisible = true;
					// A Form must have TopLevel set to false before WinForms lets it be added to a
					// Controls collection, so this must come before the Add below.
					dlgNetSend.TopLevel = false;

					this.Controls.Add(dlgNetSend);	
				}

				// Show runs on each change to visible, including the first, because adding a form
				// as a child does not show it.
				dlgNetSend.Show();
			}
		}
	}
}
