/*
 * Adds an employee menu entry whose one child item opens the default mail client addressed to the
 * selected employees who have an e-mail. The menu is built on first access and kept in a field
 * until Dispose releases it. Clicking the child item passes the current employee list to a
 * delegate run through BeginInvoke, so collecting addresses and starting the mail process happen
 * off the calling thread. Exceptions on that thread are reported through MessagesStream.
 */
using System;
using System.Collections;
using System.Drawing;
using WorkTracer;
using WorkTracer.Plugin;
using WorkTracer.Windows.Forms;
using CyraTia;

namespace WorkTracerPlugins.Employee
{	
	/// <summary>
	///     Сообщения сотруднику.
	/// </summary>
	public class EmployeeMessages : EmployeeMenuPlugin
	{   
		public override string DisplayName
		{
			get 
			{ 
				return Language.Get(LNG.EMPLOYEE_MESSAGES_MENU_SEND_UP);
			}
		}
		
		public override Image Image
		{
			get 
			{ 
				return Language.GetImage(LNG.EMPLOYEE_MESSAGES_MENU_SEND_UP);
			}
		}

		public override string Description
		{
			get
			{
				return Language.Get(LNG.PLUGIN_EMPLOYEE_MESSAGES_DESCRIPTION);
			}
		}

		public override PluginCategory Category
		{
			get
			{
				return PluginCategory.Relative;
			}
		}

		public override MenuItem MenuItem
		{
			get
			{
				// Built once, so later calls return the same item and the Click handler is
				// attached only once.
				if (mi == null)
				{
					mi = new MenuItem ();
					mi.Text = DisplayName;
					mi.Image = Image;

					MenuItem mid = null;
					mid = new MenuItem ();
					mid.Text = Language.Get(LNG.EMPLOYEE_MESSAGES_MENU);
					mid.Image = Language.GetImage(LNG.EMPLOYEE_MESSAGES_MENU);
					mid.Click += new EventHandler (miMsg_Click);
					mi.MenuItems.Add (mid);
				}
				return mi;
			}
		}

		MenuItem mi;

		/// <summary>
		///     Очищает все ресурсы, занятые объектом EmployeeMessages.
		/// </summary>   
		protected override void Dispose(bool disposing)
		{
			if (disposing && mi != null)
				mi.Dispose();
			mi = null;	
			
			base.Dispose(disposing);
		}

		private void miMsg_Click (object sender, EventArgs e)
		{
			// With no employees selected, no background call is started.
			if (EmployeeList.Count == 0) return;
			BeginSendMessages(EmployeeList);
		}
		
		#region open client
		private delegate void SendMessageServiceInvoker (ArrayList clients);
		SendMessageServiceInvoker dlg;

		private void BeginSendMessages (ArrayList clients)
		{
			// The delegate is created once and reused. No callback or EndInvoke is used, so errors
			// surface only through the catch in SendMessages.
			if (dlg == null) dlg = new SendMessageServiceInvoker (SendMessages);
			dlg.BeginInvoke (clients, null, null);
		}

		private void SendMessages (ArrayList clients)
		{
			try
			{
				string s = null;
				
				// Entries that are not Employee, and employees with an empty Mail, are skipped;
				// mails a and b give "a;b".
				for (int i = 0; i < clients.Count; i++)
				{
					CyraTia.DataBase.Employee employee = clients [i] as CyraTia.DataBase.Employee;
					if (employee != null)
					{
						if (!FastString.IsEmpty (employee.Mail))
						{
							if (s == null || s.Length == 0) s = employee.Mail;
							else s += ";" + employee.Mail;
						}
					}
				}

				if (FastString.IsEmpty (s))
				{
					// no mails
					return;
				}
		
				string msg = "mailto:" + s;
		
				string subject = "";
				string TEXT = "";
				string newLine = msg + subject + TEXT;
				// "%0D%0A" is replaced before "%0A" so that a CR-LF pair becomes one break and no
				// "%0D" is left behind.
				newLine = newLine.Replace ("%0D%0A", "\r\n      ");
				newLine = newLine.Replace ("%0A", "\r\n      ");

				// Starting a mailto: URI opens the handler registered for that scheme.
				System.Diagnostics.Process.Start (newLine);
			}
			catch(Exception e)
			{
				MessagesStream.Exception (e);
			}
		}
		#endregion
    }
}
