/*
 * Adds a workstation menu command whose one submenu entry sends a message to the listed
 * workstations. The MenuItem getter builds the parent item and its child the first time it is
 * read. Clicking the child joins the DnsName of each IWorkstation in WorkstationList into one
 * comma-separated string. It passes that string to a DlgNetSend and shows the dialog modelessly.
 * Dispose releases the menu that was built.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Net.Sockets;

using WorkTracer.Data;
using WorkTracer.Plugin;
using WorkTracer.Windows.Forms;

using WorkTracerPlugins.Workstation.Dialogs;

namespace WorkTracerPlugins.Workstation
{
	/// <summary>
	/// WorkstationMessages에 대한 요약 설명입니다.
	/// </summary>
	public class WorkstationMessages : WorkstationMenuPlugin
	{
		/// <summary>
		/// This is created lazily by the MenuItem getter and disposed and cleared in Dispose.
		/// </summary>
		private WorkTracer.Windows.Forms.MenuItem _MenuItem = null;
		/// <summary>
		/// Each click replaces this with a new dialog; the previous one is only dereferenced here,
		/// not closed.
		/// </summary>
		private DlgNetSend _Dialog;

        public override string DisplayName
        {
            get
            {
                return LanguageManager.GetMessage("Plugin_Workstation_Messages_DisplayName");
            }
        }

        public override System.Drawing.Image Image
        {
            get
            {
                return LanguageManager.GetImage("CmdMessage.png");
            }
        }

        public override string Description
        {
            get
            {
                return LanguageManager.GetMessage("MENU_WORKSTATION_MESSAGE");
            }
        }

		public override PluginCategory Category
		{
			get
			{
				return PluginCategory.Command;
			}
		}

		public override WorkTracer.Windows.Forms.MenuItem MenuItem
		{
			get
			{
				// The menu is built only once, so every later read returns the same instance and
				// SendMessage is attached to the child a single time.
				if(_MenuItem == null)
				{
					_MenuItem = new WorkTracer.Windows.Forms.MenuItem();
                    _MenuItem.Text = DisplayName;
                    _MenuItem.Image = Image;

                    WorkTracer.Windows.Forms.MenuItem mnu = null;

                    mnu = new WorkTracer.Windows.Forms.MenuItem();
                    mnu.Text = LanguageManager.GetMessage("INTERNET_MESSAGE");
                    mnu.Image = LanguageManager.GetImage("MnuSendMessage.png");
                    mnu.Click += new EventHandler(SendMessage);
                    _MenuItem.MenuItems.Add(mnu);
				}
				return _MenuItem;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && _MenuItem != null)
			{
				_MenuItem.Dispose();
			}

			// This is cleared even when not disposing, so a later read of MenuItem would build a
			// fresh menu.
			_MenuItem = null;

			base.Dispose(disposing);
		}

		private void SendMessage(object sender, System.EventArgs e)
		{
            try
            {
                _Dialog = new DlgNetSend();

                String szHosts = "";

                // Entries that are not IWorkstation are skipped. For example, workstations named
                // "pc1" and "pc2" give "pc1,pc2".
                for (int i = 0; i < WorkstationList.Count; i++)
                {
                    IWorkstation ws = WorkstationList[i] as IWorkstation;
                    if (ws != null)
                    {
                        // Only the first name goes in without a leading comma.
                        if (szHosts.Length == 0)
                        {
                            szHosts += ws.DnsName;
                        }
                        else
                        {
                            szHosts += "," + ws.DnsName;
                        }
                    }
                }

                _Dialog.HostNames = szHosts;

                // If no workstation qualifies, the dialog is still created but never shown.
                if (szHosts.Length > 0)
                {
                    _Dialog.Show();
                }
            }
            catch { }
		}
	}
}
