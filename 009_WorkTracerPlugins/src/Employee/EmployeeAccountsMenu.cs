/*
 * Adds a submenu to the employee list that unlocks, disables or enables the Windows accounts of
 * the selected employees, or sets a new password on them. Each click handler asks for confirmation
 * on the UI thread, then ProcessEmployee shows a progress dialog and starts AsyncDlgProcedure on a
 * thread-pool thread through a delegate's BeginInvoke. That worker walks the employees and picks a
 * per-employee method by matching the packet name string; each of those methods walks the
 * employee's accounts and reports progress and a text result to the dialog. Unlock, disable and
 * enable read the account's userAccountControl flags through GetAccountInfo, change one bit and
 * write the value back, either to the domain or to the computer over WMI. The password path writes
 * the password directly, and it takes the password from the NewPassword field, which the UI thread
 * sets before the worker starts.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.DirectoryServices;
using WorkTracer;
using WorkTracer.Plugin;
using WorkTracer.Windows.Forms;
using WorkTracer.Windows.WMI;
using CyraTia.DataBase;

namespace WorkTracerPlugins.Employee
{
	public class EmployeeAccountsMenu: EmployeeMenuPlugin 
  {
    /// <summary>
    /// Bit in the userAccountControl value that DisableAccount sets and EnableAccount clears.
    /// </summary>
    private const uint UF_ACCOUNTDISABLE = 0x0002;
    /// <summary>
    /// Bit that UnlockAccount clears; an account whose flags lack it is reported as not locked and
    /// is not written.
    /// </summary>
    private const uint UF_LOCKOUT = 0x0010;

    public override string DisplayName
    {
			get
      {
        return Res.GetString("IDS_UNLOCK_ACCOUNTS");
			}
		}
    public override Image Image
    {
			get
      {
        return Res.GetBitmap("IDB_UNLOCK_ACCOUNTS");
			}
		}

		public override string Description
    {
			get
      {
        return Res.GetString("IDS_DESCRIPTION_UNLOCK_ACCOUNTS");
			}
		}

    public override PluginCategory Category
    {
			get
      {
				return PluginCategory.Tools;
			}
		}

		/// <summary>
		/// Built on the first read and cached in _MenuItem, so every later read returns the same
		/// submenu with the same handlers attached. The order is unlock, disable, a separator,
		/// enable, a separator and set password.
		/// </summary>
		public override WorkTracer.Windows.Forms.MenuItem MenuItem
    {
			get
      {
				if(_MenuItem == null)
        {
					_MenuItem = new WorkTracer.Windows.Forms.MenuItem();
          _MenuItem.Text = DisplayName;
          _MenuItem.Image= Image;

          WorkTracer.Windows.Forms.MenuItem		UnlockAccountItem = null;
					WorkTracer.Windows.Forms.MenuItem		DisableAccountItem = null;
					WorkTracer.Windows.Forms.MenuItem		EnableAccountItem = null;
					WorkTracer.Windows.Forms.MenuItem		SetNewPasswordItem = null;

					UnlockAccountItem = new WorkTracer.Windows.Forms.MenuItem();
					UnlockAccountItem.Text = Res.GetString("IDS_UNLOCK_ACCOUNT");
          UnlockAccountItem.Image  = Res.GetBitmap("IDB_UNLOCK_ACCOUNT");
          UnlockAccountItem.Click += new EventHandler(this.On_Unlock_Account);

          DisableAccountItem = new WorkTracer.Windows.Forms.MenuItem();
					DisableAccountItem.Text = Res.GetString("IDS_DISABLE_ACCOUNT");
          DisableAccountItem.Image  = Res.GetBitmap("IDB_DISABLE_ACCOUNT");
          DisableAccountItem.Click += new EventHandler(this.On_Disable_Account);

          EnableAccountItem = new WorkTracer.Windows.Forms.MenuItem();
					EnableAccountItem.Text = Res.GetString("IDS_ENABLE_ACCOUNT");
          EnableAccountItem.Image  = Res.GetBitmap("IDB_ENABLE_ACCOUNT");
          EnableAccountItem.Click += new EventHandler(this.On_Enable_Account);

          SetNewPasswordItem= new WorkTracer.Windows.Forms.MenuItem();
					SetNewPasswordItem.Text = Res.GetString("IDS_SET_ACCOUNT_PASSWORD");
          SetNewPasswordItem.Image  = Res.GetBitmap("IDB_SET_ACCOUNT_PASSWORD");
          SetNewPasswordItem.Click += new EventHandler(this.On_Set_Account_Password);

					_MenuItem.MenuItems.Add(UnlockAccountItem);
					_MenuItem.MenuItems.Add(DisableAccountItem);
          _MenuItem.MenuItems.Add(new WorkTracer.Windows.Forms.MenuItem("-"));
					_MenuItem.MenuItems.Add(EnableAccountItem);
          _MenuItem.MenuItems.Add(new WorkTracer.Windows.Forms.MenuItem("-"));
					_MenuItem.MenuItems.Add(SetNewPasswordItem);
				}
				return _MenuItem;
			}
		}
		/// <summary>
		/// Created by the first read of MenuItem, then disposed and cleared by Dispose.
		/// </summary>
		private WorkTracer.Windows.Forms.MenuItem _MenuItem;
		/// <summary>
		/// The menu is disposed only when disposing is true, but the reference is dropped in both
		/// cases before the base class runs.
		/// </summary>
		protected override void Dispose(bool disposing)
    {
      if(disposing)
      {
        _MenuItem.Dispose();
      }
      _MenuItem = null;
			base.Dispose(disposing);
		}

    /// <summary>
    /// Does nothing when no employee is selected or when the user does not answer Yes. Otherwise it
    /// passes the selection on with "UNLOCK_ACCOUNT", which AsyncDlgProcedure compares exactly.
    /// </summary>
    private void On_Unlock_Account(Object sender, EventArgs e)
    {
      if(EmployeeList.Count == 0)
        return;

      if(DlgYesNo.ShowModal(
						this.Parent,
						Res.GetString("IDS_ACCEPT_UNLOCK_ACCOUNT") +
						":\n",
						Res.GetString("IDS_UNLOCK_ACCOUNT"))
        != DialogResult.Yes)
			{
				return;
			}

			ProcessEmployee(
				EmployeeList,
				"UNLOCK_ACCOUNT",
				Res.GetString("IDS_UNLOCK_ACCOUNT")
      );
    }
    /// <summary>
    /// Same confirm-then-dispatch flow as unlocking, with the packet name "DISABLE_ACCOUNT".
    /// </summary>
    private void On_Disable_Account(Object sender, EventArgs e)
    {
      if(EmployeeList.Count == 0)
        return;

      if(DlgYesNo.ShowModal(
						this.Parent,
						Res.GetString("IDS_ACCEPT_DISABLE_ACCOUNT") +
						":\n",
						Res.GetString("IDS_DISABLE_ACCOUNT"))
        != DialogResult.Yes)
			{
				return;
			}

			ProcessEmployee(
        EmployeeList,
				"DISABLE_ACCOUNT",
				Res.GetString("IDS_DISABLE_ACCOUNT")
      );
    }
    /// <summary>
    /// Same confirm-then-dispatch flow as unlocking, with the packet name "ENABLE_ACCOUNT".
    /// </summary>
    private void On_Enable_Account(Object sender, EventArgs e)
    {
      if(EmployeeList.Count == 0)
        return;

      if(DlgYesNo.ShowModal(
						this.Parent,
						Res.GetString("IDS_ACCEPT_ENABLE_ACCOUNT") +
						":\n",
						Res.GetString("IDS_ENABLE_ACCOUNT"))
        != DialogResult.Yes)
			{
				return;
			}

			ProcessEmployee(
        EmployeeList,
				"ENABLE_ACCOUNT",
				Res.GetString("IDS_ENABLE_ACCOUNT")
      );
    }
    /// <summary>
    /// Unlike the other handlers, the confirmation text ends with the number of selected employees.
    /// After a Yes, the new-password dialog must also return OK, or nothing is started.
    /// </summary>
    private void On_Set_Account_Password(Object sender, EventArgs e)
    {
      if(EmployeeList.Count == 0)
        return;

      if(DlgYesNo.ShowModal(
						this.Parent,
						Res.GetString("IDS_ACCEPT_SET_ACCOUNT_PASSWORD") +
						":\n" + EmployeeList.Count.ToString(),
						Res.GetString("IDS_SET_ACCOUNT_PASSWORD"))
        != DialogResult.Yes)
			{
				return;
			}

      // the new password is asked on the window's thread, as the confirmation is
      WorkTracerPlugins.Workstation.Dialogs.
          DlgNewPassword new_password_dlg = 
          new WorkTracerPlugins.Workstation.
          Dialogs.DlgNewPassword();
      if(new_password_dlg.ShowDialog(this.Parent) != 
          DialogResult.OK)
        return;
      // Kept in a field because the delegate passes only the list, the packet name and the dialog
      // to the worker; the worker copies it once when it starts.
      NewPassword = new_password_dlg.ed_Password.Text;

			ProcessEmployee(
        EmployeeList,
				"SET_ACCOUNT_PASSWORD",
				Res.GetString("IDS_SET_ACCOUNT_PASSWORD")
      );
    }

    /// <summary>
    /// The delegate is created on the first call and reused afterwards. Before the work starts, the
    /// progress dialog gets its caption and the employee list and is shown modeless.
    /// </summary>
    private void ProcessEmployee(ArrayList EmployeeList, 
        string packet_name, string message)
    {
      if(AsyncDlgDelegate == null)
        AsyncDlgDelegate =  
          new AsyncDlgDelegateType(AsyncDlgProcedure);
      DlgEmployeeProgress dlg = 
          new DlgEmployeeProgress();
      dlg.CaptionText = message;
      dlg.AddEmployeeList(EmployeeList);
      dlg.Show();

      // Runs AsyncDlgProcedure on a thread-pool thread with no callback, so the click handler
      // returns at once; the end of the work is visible only through the dialog's IsCompleted.
      AsyncDlgDelegate.BeginInvoke(EmployeeList, 
          packet_name, dlg, null, null);
    }

    /// <summary>
    /// Signature matches AsyncDlgProcedure, so that method can be run asynchronously through
    /// BeginInvoke.
    /// </summary>
    private delegate void AsyncDlgDelegateType(
      ArrayList EmployeeList, string packet_name, DlgEmployeeProgress dlg);

    private AsyncDlgDelegateType AsyncDlgDelegate;
    /// <summary>
    /// Written by On_Set_Account_Password just before ProcessEmployee runs, and read by the worker
    /// only for "SET_ACCOUNT_PASSWORD".
    /// </summary>
    private string NewPassword;
    /// <summary>
    /// Runs off the UI thread. A null list returns at once without setting IsCompleted on the
    /// dialog.
    /// </summary>
    private void AsyncDlgProcedure(
      ArrayList EmployeeList,
      string packet_name, DlgEmployeeProgress progress_dlg)
    {
      if(EmployeeList == null)
        return;

      // The field is copied once here, so every employee in this run gets the same password.
      string new_password = null;
      if(packet_name == "SET_ACCOUNT_PASSWORD")
        new_password = NewPassword;

			// Each employee is handled inside its own try with an empty catch, so an exception
			// thrown for one employee is dropped and the loop moves on to the next.
			for(int i=0;i<EmployeeList.Count;i++)
			{
        try
        {
          // An element that is not an employee becomes null. The per-employee method then throws
          // on its Accounts, and the catch skips that element.
          CyraTia.DataBase.Employee employee = 
              EmployeeList[i] as CyraTia.DataBase.Employee;
          // Cancellation is checked only before each employee starts, so an employee already being
          // processed always finishes its accounts.
          if(progress_dlg!=null && 
              progress_dlg.IsRequiredBreak)
          {
            break;
          }
          // The packet name chooses at most one operation. An unknown name does nothing for any
          // employee, but the dialog is still marked completed.
          if(packet_name == "UNLOCK_ACCOUNT")
          {
            UnlockAccount(employee, progress_dlg);
          }
          if(packet_name == "DISABLE_ACCOUNT")
          {
            DisableAccount(employee, progress_dlg);
          }
          if(packet_name == "ENABLE_ACCOUNT")
          {
            EnableAccount(employee, progress_dlg);
          }
          if(packet_name == "SET_ACCOUNT_PASSWORD")
          {
            SetAccountPassword(employee, 
                progress_dlg, new_password);
          }
        }
        catch
        {
        }
      }
      // Reached both after the last employee and after a cancel break.
      if(progress_dlg != null)
        progress_dlg.IsCompleted = true;
    }
    /// <summary>
    /// Returns false only when the employee has no accounts, which the dialog shows as success with
    /// a message. Otherwise it returns true, even if some accounts failed; those failures appear
    /// only in the final dialog state.
    /// </summary>
    private bool UnlockAccount(CyraTia.DataBase.Employee employee, 
        DlgEmployeeProgress progress_dlg)
    {
      if(employee.Accounts == null ||
          employee.Accounts.Length == 0)
      {
        if(progress_dlg != null)
          progress_dlg.SetState(employee, 1, 
            Res.GetString("IDS_THERE_ARE_NO_ACCOUNTS"),
            ProgressState.Successfully);
        return false;
      }
      if(progress_dlg != null)
        progress_dlg.SetState(employee, 0, 
          Res.GetString("IDS_OPERATION_BEGINNING"),
          ProgressState.Processing);

			string err;
			string result = null;
      bool error = false;
      for(int i=0; i<employee.Accounts.Length; i++)
			{
        string account_name = employee.Accounts[i];

        // The first half of the bar is spread over the accounts, and the final SetState jumps to
        // 1. With 4 accounts, index 0 reports 0.125 and index 3 reports 0.5.
        if(progress_dlg != null)
          progress_dlg.SetState(employee, 
          (i+1.0f)*0.5f/employee.Accounts.Length, 
            Res.GetString("IDS_REQUEST_ACCOUNT_INFORMATION"),
            ProgressState.Processing);

				// Returns key/tab/value lines, or null with err set when the account could not be
				// read.
				string info = GetAccountInfo(employee.Accounts[i], out err);
        { if(err != null)
				{
          error = true;
          // The account name and a tab are prefixed only when the employee has several accounts,
          // so a single account's result is just the messages.
          result += (employee.Accounts.Length==1 ? "" :
            account_name + "\t") + err + "\n";
				}
				else
				{
				  // The flag text is stored under DOMAIN when it came from the domain and under
				  // COMPUTER when it came from WMI; despite its name, this variable holds that
				  // flag text.
				  string domain = Tools.GetValueFromSprList(info, "DOMAIN", '\n');
          if(FastString.IsEmpty(domain))
          {
            domain = Tools.GetValueFromSprList(info, "COMPUTER", '\n');
            // Null means neither key is present. This counts as an error and moves on to the next
            // account.
            if(domain == null)
            {
              result += Res.GetString("IDS_NOT_ACCESSED") + " " + 
                account_name + "\n";
              error = true;
              continue;
            }
          }
          // Empty flag text leaves flags at 0, so the lockout test below reports the account as
          // not locked.
          uint flags = 0;
          if(!FastString.IsEmpty(domain))
          {
            try
            {
              // A non-numeric value is reported as not accessed and the account is skipped, but
              // the error flag is not set, so the final state can still be Successfully.
              flags = uint.Parse(domain);
            }
            catch
            {
              result += Res.GetString("IDS_NOT_ACCESSED") + " " + 
                account_name + "\n";
              continue;
            }
          }

					// Example: flags 0x0210 carry the lockout bit and become 0x0200 after clearing
					// it, while flags 0x0200 are reported as not locked.
					if((flags & UF_LOCKOUT) == 0)
					{
            result += (employee.Accounts.Length==1 ? "" :
              account_name + "\t") + 
              Res.GetString("IDS_ACCOUNT_NOT_LOCKED") + "\n";
            continue;
					}

					flags &= ~UF_LOCKOUT;
					// The write goes to the domain when a domain controller key is present, and
					// otherwise to the computer. When neither key is present, nothing is written
					// and nothing is added to the result.
					string domain_name = Tools.GetValueFromSprList(info, "DOMAIN_CONTROLLER", '\n');
					string computer_name = Tools.GetValueFromSprList(info, "COMPUTER_CONTROLLER", '\n');
					if(!FastString.IsEmpty(domain_name))
					{
						// When no entry comes back, the account is skipped without a message and
						// without marking an error.
						DirectoryEntry de = WorkTracer.Windows.WMI.LDAPDomain.
              ConnectToDomain(domain_name, null, out err);
            if(de != null)
            { 
              // The whole flag value is written back as an int, with only the lockout bit changed.
              WorkTracer.Windows.WMI.LDAPDomain.SetUserProperties(de, 
                  account_name, "userAccountControl", (int)flags, out err);
              if(err != null)
              {
                error = true;
                result += (employee.Accounts.Length==1 ? "" :
                    account_name + "\t") + err + "\n";
              }
              else
              {
                result += (employee.Accounts.Length==1 ? "" :
                  account_name + "\t") + 
                  Res.GetString("IDS_ACCOUNT_UNLOCKED_ON_DOMAIN") + "\n";
              }
            }
					}
					else
          if(!FastString.IsEmpty(computer_name))
					{
            ManagementScopeEx scope = WorkTracer.Windows.WMI.WMICommon.
              ConnectToWMI(null, computer_name, out err);
						if(scope != null)
						{
              WorkTracer.Windows.WMI.LDAP.SetPropertiesLocalUser(
                  scope, account_name, "userAccountControl", (int)flags, out err);
              if(err != null)
              {
                error = true;
                result += (employee.Accounts.Length==1 ? "" :
                    account_name + "\t") + err + "\n";
              }
              else
              {
                result += (employee.Accounts.Length==1 ? "" :
                  account_name + "\t") + 
                  Res.GetString("IDS_ACCOUNT_UNLOCKED_ON_COMPUTER") + "\n";
              }
						}
					}
				}
        }
			}
      // Any recorded error makes the state Partially. Otherwise the collected messages are shown,
      // or the generic completed text when none were collected.
      if(error)
      {
        if(progress_dlg != null)
          progress_dlg.SetState(employee, 1, result, 
            ProgressState.Partially);
      }
      else
      {
        if(progress_dlg != null)
          progress_dlg.SetState(employee, 1, 
            result == null ? Res.GetString("IDS_OPERATION_COMPLETED") : result, 
            ProgressState.Successfully);
      }
      return true;
    }
    /// <summary>
    /// Follows the same flow and return values as UnlockAccount, but sets the disable bit instead
    /// of clearing the lockout bit.
    /// </summary>
    private bool DisableAccount(CyraTia.DataBase.Employee employee, 
        DlgEmployeeProgress progress_dlg)
    {
      if(employee.Accounts == null ||
          employee.Accounts.Length == 0)
      {
        if(progress_dlg != null)
          progress_dlg.SetState(employee, 1, 
            Res.GetString("IDS_THERE_ARE_NO_ACCOUNTS"),
            ProgressState.Successfully);
        return false;
      }
      if(progress_dlg != null)
        progress_dlg.SetState(employee, 0, 
          Res.GetString("IDS_OPERATION_BEGINNING"),
          ProgressState.Processing);

			string err;
			string result = null;
      bool error = false;
      for(int i=0; i<employee.Accounts.Length; i++)
			{
        string account_name = employee.Accounts[i];
        // Null or empty account names are skipped before any request and leave no trace in the
        // result.
        if(employee.Accounts[i]==null ||
            employee.Accounts[i].Length==0)
          continue;

        if(progress_dlg != null)
          progress_dlg.SetState(employee, 
          (i+1.0f)*0.5f/employee.Accounts.Length, 
            Res.GetString("IDS_REQUEST_ACCOUNT_INFORMATION"),
            ProgressState.Processing);

				string info = GetAccountInfo(employee.Accounts[i], out err);
        { if(err != null)
				{
          error = true;
          result += (employee.Accounts.Length==1 ? "" :
            account_name + "\t") + err + "\n";
				}
				else
				{
				  string domain = Tools.GetValueFromSprList(info, "DOMAIN", '\n');
          if(FastString.IsEmpty(domain))
          {
            domain = Tools.GetValueFromSprList(info, "COMPUTER", '\n');
            if(domain == null)
            {
              result += Res.GetString("IDS_NOT_ACCESSED") + " " + 
                account_name + "\n";
              error = true;
              continue;
            }
          }
          uint flags = 0;
          if(!FastString.IsEmpty(domain))
					{
            try
            {
              flags = uint.Parse(domain);
            }
            catch
            {
              result += Res.GetString("IDS_NOT_ACCESSED") + " " + 
                account_name + "\n";
              continue;
            }
          }

					// An account that already carries the bit is reported as disabled and is not
					// written.
					if((flags & UF_ACCOUNTDISABLE) != 0)
					{
            result += (employee.Accounts.Length==1 ? "" :
              account_name + "\t") + 
              Res.GetString("IDS_ACCOUNT_DISABLED") + "\n";
            continue;
					}

					// Example: flags 0x0200 become 0x0202.
					flags |= UF_ACCOUNTDISABLE;
					string domain_name = Tools.GetValueFromSprList(info, "DOMAIN_CONTROLLER", '\n');
					string computer_name = Tools.GetValueFromSprList(info, "COMPUTER_CONTROLLER", '\n');
					if(!FastString.IsEmpty(domain_name))
					{
						DirectoryEntry de = WorkTracer.Windows.WMI.LDAPDomain.
              ConnectToDomain(domain_name, null, out err);
            if(de != null)
            { 
              WorkTracer.Windows.WMI.LDAPDomain.SetUserProperties(de, 
                  account_name, "userAccountControl", (int)flags, out err);
              if(err != null)
              {
                error = true;
                result += (employee.Accounts.Length==1 ? "" :
                    account_name + "\t") + err + "\n";
              }
              else
              {
                result += (employee.Accounts.Length==1 ? "" :
                  account_name + "\t") + 
                  Res.GetString("IDS_ACCOUNT_DISABLED_ON_DOMAIN") + "\n";
              }
            }
					}
					else
          if(!FastString.IsEmpty(computer_name))
					{
            ManagementScopeEx scope = WorkTracer.Windows.WMI.WMICommon.
              ConnectToWMI(null, computer_name, out err);
						if(scope != null)
						{
              WorkTracer.Windows.WMI.LDAP.SetPropertiesLocalUser(
                  scope, account_name, "userAccountControl", (int)flags, out err);
              if(err != null)
              {
                error = true;
                result += (employee.Accounts.Length==1 ? "" :
                    account_name + "\t") + err + "\n";
              }
              else
              {
                result += (employee.Accounts.Length==1 ? "" :
                  account_name + "\t") + 
                  Res.GetString("IDS_ACCOUNT_DISABLED_ON_COMPUTER") + "\n";
              }
						}
					}
				}
        }
			}
      if(error)
      {
        if(progress_dlg != null)
          progress_dlg.SetState(employee, 1, result, 
            ProgressState.Partially);
      }
      else
      {
        if(progress_dlg != null)
          progress_dlg.SetState(employee, 1, 
            result == null ? Res.GetString("IDS_OPERATION_COMPLETED") : result, 
            ProgressState.Successfully);
      }
      return true;
    }
    /// <summary>
    /// Follows the same flow and return values as UnlockAccount, but clears the disable bit.
    /// </summary>
    private bool EnableAccount(CyraTia.DataBase.Employee employee, 
        DlgEmployeeProgress progress_dlg)
    {
      if(employee.Accounts == null ||
          employee.Accounts.Length == 0)
      {
        if(progress_dlg != null)
          progress_dlg.SetState(employee, 1, 
            Res.GetString("IDS_THERE_ARE_NO_ACCOUNTS"),
            ProgressState.Successfully);
        return false;
      }
      if(progress_dlg != null)
        progress_dlg.SetState(employee, 0, 
          Res.GetString("IDS_OPERATION_BEGINNING"),
          ProgressState.Processing);

			string err;
			string result = null;
      bool error = false;
      for(int i=0; i<employee.Accounts.Length; i++)
			{
        string account_name = employee.Accounts[i];

        if(progress_dlg != null)
          progress_dlg.SetState(employee, 
          (i+1.0f)*0.5f/employee.Accounts.Length, 
            Res.GetString("IDS_REQUEST_ACCOUNT_INFORMATION"),
            ProgressState.Processing);

				string info = GetAccountInfo(employee.Accounts[i], out err);
        { if(err != null)
				{
          error = true;
          result += (employee.Accounts.Length==1 ? "" :
            account_name + "\t") + err + "\n";
				}
				else
				{
				  string domain = Tools.GetValueFromSprList(info, "DOMAIN", '\n');
          if(FastString.IsEmpty(domain))
          {
            domain = Tools.GetValueFromSprList(info, "COMPUTER", '\n');
            if(domain == null)
            {
              result += Res.GetString("IDS_NOT_ACCESSED") + " " + 
                account_name + "\n";
              error = true;
              continue;
            }
          }
          uint flags = 0;
          if(!FastString.IsEmpty(domain))
					{
            try
            {
              flags = uint.Parse(domain);
            }
            catch
            {
              result += Res.GetString("IDS_NOT_ACCESSED") + " " + 
                account_name + "\n";
              continue;
            }
          }

					// Flags without the disable bit, including empty flag text parsed as 0, are
					// reported as already enabled and are not written.
					if((flags & UF_ACCOUNTDISABLE) == 0)
					{
            result += (employee.Accounts.Length==1 ? "" :
              account_name + "\t") + 
              Res.GetString("IDS_ACCOUNT_ENABLED") + "\n";
            continue;
					}

					// Example: flags 0x0202 become 0x0200.
					flags &= ~UF_ACCOUNTDISABLE;
					string domain_name = Tools.GetValueFromSprList(info, "DOMAIN_CONTROLLER", '\n');
					string computer_name = Tools.GetValueFromSprList(info, "COMPUTER_CONTROLLER", '\n');
					if(!FastString.IsEmpty(domain_name))
					{
						DirectoryEntry de = WorkTracer.Windows.WMI.LDAPDomain.
              ConnectToDomain(domain_name, null, out err);
            if(de != null)
            { 
              WorkTracer.Windows.WMI.LDAPDomain.SetUserProperties(de, 
                  account_name, "userAccountControl", (int)flags, out err);
              if(err != null)
              {
                error = true;
                result += (employee.Accounts.Length==1 ? "" :
                    account_name + "\t") + err + "\n";
              }
              else
              {
                result += (employee.Accounts.Length==1 ? "" :
                  account_name + "\t") + 
                  Res.GetString("IDS_ACCOUNT_ENABLED_ON_DOMAIN") + "\n";
              }
            }
					}
					else
          if(!FastString.IsEmpty(computer_name))
					{
            ManagementScopeEx scope = WorkTracer.Windows.WMI.WMICommon.
              ConnectToWMI(null, computer_name, out err);
						if(scope != null)
						{
              WorkTracer.Windows.WMI.LDAP.SetPropertiesLocalUser(
                  scope, account_name, "userAccountControl", (int)flags, out err);
              if(err != null)
              {
                error = true;
                result += (employee.Accounts.Length==1 ? "" :
                    account_name + "\t") + err + "\n";
              }
              else
              {
                result += (employee.Accounts.Length==1 ? "" :
                  account_name + "\t") + 
                  Res.GetString("IDS_ACCOUNT_ENABLED_ON_COMPUTER") + "\n";
              }
						}
					}
				}
        }
			}
      if(error)
      {
        if(progress_dlg != null)
          progress_dlg.SetState(employee, 1, result, 
            ProgressState.Partially);
      }
      else
      {
        if(progress_dlg != null)
          progress_dlg.SetState(employee, 1, 
            result == null ? Res.GetString("IDS_OPERATION_COMPLETED") : result, 
            ProgressState.Successfully);
      }
      return true;
    }
    /// <summary>
    /// Account information is never read here. Each account is passed to the string overload with
    /// the same password, and the return values match UnlockAccount.
    /// </summary>
    private bool SetAccountPassword(CyraTia.DataBase.Employee employee, 
        DlgEmployeeProgress progress_dlg, string password)
    {
      if(employee.Accounts == null ||
          employee.Accounts.Length == 0)
      {
        if(progress_dlg != null)
          progress_dlg.SetState(employee, 1, 
            Res.GetString("IDS_THERE_ARE_NO_ACCOUNTS"),
            ProgressState.Successfully);
        return false;
      }
      if(progress_dlg != null)
        progress_dlg.SetState(employee, 0, 
          Res.GetString("IDS_OPERATION_BEGINNING"),
          ProgressState.Processing);

			string err;
			string result = null;
      bool error = false;
      for(int i=0; i<employee.Accounts.Length; i++)
			{
        string account_name = employee.Accounts[i];
        if(progress_dlg != null)
          progress_dlg.SetState(employee, 
          (i+1.0f)*0.5f/employee.Accounts.Length, 
            Res.GetString("IDS_SET_NEW_ACCOUNT_PASSWORD"),
            ProgressState.Processing);

        // A false return counts as an error, and the text left in err is added to the result.
        bool ret = SetAccountPassword(account_name, password, out err);
        if(!ret)
        {
					error = true;
          result += (employee.Accounts.Length==1 ? "" :
            account_name + "\t") + 
            err + "\n";
        }
        else
        {
          result += (employee.Accounts.Length==1 ? "" :
            account_name + "\t") + 
            Res.GetString("IDS_ACCOUNT_PASSWORD_CHANGED") + 
            "\n";
        }
			}
      if(error)
      {
        if(progress_dlg != null)
          progress_dlg.SetState(employee, 1, result, 
            ProgressState.Partially);
      }
      else
      {
        if(progress_dlg != null)
          progress_dlg.SetState(employee, 1, 
            result == null ? Res.GetString("IDS_OPERATION_COMPLETED") : result, 
            ProgressState.Successfully);
      }
      return true;
    }

    private bool SetAccountPassword(string account_name, 
        string password, out string err)
    {
      err = null;
      if(FastString.IsEmpty(account_name))
        return false;

			string domain_name = account_name;

      string domain = domain_name;
      int i = domain.IndexOf('@');
      if(i >= 0)
      {
        domain = domain.Substring(i+1);
        i = domain.IndexOf('.');
        if(i >= 0)
          domain = domain.Substring(0, i);
      }
      else
      {
        i = domain.IndexOf('.');
        if(i >= 0)
        {
          domain = domain.Substring(i+1);
          i = domain.IndexOf('.');
          if(i >= 0)
            domain = domain.Substring(0, i);
        }
        else
        {
          i = domain.IndexOf('\\');
          if(i >= 0)
            domain = domain.Substring(0, i);
        }
      }

      // A name containing a dot tries the domain first and falls back to WMI on the derived name;
      // a name without a dot tries WMI first and then the domain.
      if(account_name.IndexOf('.') >= 0)
      {
				DirectoryEntry de = WorkTracer.Windows.WMI.LDAPDomain.
          ConnectToDomain(domain, null, out err);
        if(de != null)
        { 
          WorkTracer.Windows.WMI.LDAPDomain.SetUserPassword(de, 
              account_name, password, out err);
          if(err != null)
            return false;
        }
        else
        {
          ManagementScopeEx scope = WorkTracer.Windows.WMI.WMICommon.
            ConnectToWMI(null, domain, out err);
					if(scope != null)
					{
            WorkTracer.Windows.WMI.LDAP.SetPasswordLocalUser(
                scope, account_name, password, out err);
            if(err != null)
              return false;
					}
				}
			}
			else
      {
        ManagementScopeEx scope = WorkTracer.Windows.WMI.WMICommon.
          ConnectToWMI(null, domain, out err);
				if(scope != null)
				{
          WorkTracer.Windows.WMI.LDAP.SetPasswordLocalUser(
                scope, account_name, password, out err);
          if(err != null)
            return false;
				}
				else
        {
          DirectoryEntry de = WorkTracer.Windows.WMI.LDAPDomain.
            ConnectToDomain(domain, null, out err);
          if(de != null)
          { 
            WorkTracer.Windows.WMI.LDAPDomain.SetUserPassword(de, 
                account_name, password, out err);
            if(err != null)
              return false;
          }
        }
      }
      // Any message still left in err, such as one from a connection attempt, makes the result
      // false.
      if(err != null)
        return false;

      return true;
		}
    /// <summary>
    /// Builds newline-separated key/tab/value text for one account. It uses the same target-name
    /// derivation and the same choice of which source to try first as the password setter, and
    /// returns null with err set on a failed read or when neither source connects.
    /// </summary>
    private string GetAccountInfo(string account_name, out string err)
    {
      err = null;
      // The NAME line always comes first, ahead of whatever the source returns.
      string res = "NAME\t" + account_name + "\n";

			string domain_name = account_name;

      string domain = domain_name;

      int i = domain.IndexOf('@');
      if(i >= 0)
      {
        domain = domain.Substring(i+1);
        i = domain.IndexOf('.');
        if(i >= 0)
          domain = domain.Substring(0, i);
      }
      else
      {
        i = domain.IndexOf('.');
        if(i >= 0)
        {
          domain = domain.Substring(i+1);
          i = domain.IndexOf('.');
          if(i >= 0)
            domain = domain.Substring(0, i);
        }
        else
        {
          i = domain.IndexOf('\\');
          if(i >= 0)
            domain = domain.Substring(0, i);
        }
      }

      if(account_name.IndexOf('.') >= 0)
      {
				DirectoryEntry de = WorkTracer.Windows.WMI.LDAPDomain.
          ConnectToDomain(domain, null, out err);
        if(de != null)
        { 
          // The user info is appended directly after the NAME line, which is why a newline is
          // added before the controller key below.
          res += WorkTracer.Windows.WMI.LDAPDomain.GetUserInfo(de, 
              account_name, out err);
          // the controller on a line of its own after the user info ("name: value; " entries), and the account flags
          // under the key of the side that answered, as the unlock, disable and enable read them (attribute names in
          // lower case: Mono's DirectoryEntry hands them out so)
          res += "\nDOMAIN_CONTROLLER\t" + domain + "\n";
          res += "DOMAIN\t" + Tools.GetValueFromSprList(res.ToLower(), "useraccountcontrol: ", "; ") + "\n";
          // err is checked only after the text is built, so a failed read discards everything and
          // returns null.
          if(err != null)
            return null;
        }
        else
        {
          ManagementScopeEx scope = WorkTracer.Windows.WMI.WMICommon.
            ConnectToWMI(null, domain, out err);
					if(scope != null)
					{
            res += WorkTracer.Windows.WMI.LDAP.GetUserInfo(scope, 
                account_name, out err);
            // COMPUTER_CONTROLLER records the host that answered; the unlock, disable and enable
            // methods use it as the target for the write.
            res += "COMPUTER_CONTROLLER\t" + domain + "\n";
            // The WMI output is searched in lower case for "useraccountcontrol = " up to the end
            // of the line, and the value found is stored under COMPUTER.
            res += "COMPUTER\t" + Tools.GetValueFromSprList(res.ToLower(), "useraccountcontrol = ", '\n') + "\n";
            if(err != null)
              return null;
					}
					else
					{
						// Reached only when both the domain and WMI connections give nothing back.
						err = Res.GetString("IDS_CAN_NOT_GET_ACCOUNT_INFO") + " " + 
              account_name;
            return null;
					}
				}
			}
			else
      {
        // Names without a dot ask the local computer over WMI first and fall back to the domain
        // below.
        ManagementScopeEx scope = WorkTracer.Windows.WMI.WMICommon.
          ConnectToWMI(null, domain, out err);
				if(scope != null)
				{
          res += WorkTracer.Windows.WMI.LDAP.GetUserInfo(scope, 
              account_name, out err);
          res += "COMPUTER_CONTROLLER\t" + domain + "\n";
          res += "COMPUTER\t" + Tools.GetValueFromSprList(res.ToLower(), "useraccountcontrol = ", '\n') + "\n";
          if(err != null)
            return null;
				}
				else
				{
						DirectoryEntry de = WorkTracer.Windows.WMI.LDAPDomain.
              ConnectToDomain(domain, null, out err);
          if(de != null)
          { 
            res += WorkTracer.Windows.WMI.LDAPDomain.GetUserInfo(de, 
                account_name, out err);
            // Same keys and parsing as in the domain branch above, so callers read both paths
            // alike.
            res += "\nDOMAIN_CONTROLLER\t" + domain + "\n";
            res += "DOMAIN\t" + Tools.GetValueFromSprList(res.ToLower(), "useraccountcontrol: ", "; ") + "\n";
            if(err != null)
              return null;
          }
					else
					{
						// Reached only when both connections give nothing back.
						err = Res.GetString("IDS_CAN_NOT_GET_ACCOUNT_INFO") + " " + 
              account_name;
            return null;
					}
        }
      }
      return res;
    }
	}
}
