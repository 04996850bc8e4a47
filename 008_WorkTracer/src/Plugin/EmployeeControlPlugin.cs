/*
 * Base user control for panels that show one employee and refresh that employee's data in the
 * background. Setting EmployeeInfo keeps the previous value and shows progress if AsyncCallsCache
 * holds a pending entry for this control type and employee. It then calls the UpdateEmployeeInfo
 * hook on the UI thread. UpdateListBegin claims that entry, runs the UpdateList hook on a pool
 * thread, releases the entry, hides the progress bar and re-applies EmployeeInfo so that the view
 * is redrawn.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using WorkTracer;
using WorkTracer.Data;

namespace WorkTracer.Plugin
{
	public class EmployeeControlPlugin : UserControl
	{
		public delegate void VoidDelegate();
		private IEmployee employee_info;
		private object last_employee_info = null;
		/// <summary>
		/// While OnChangeEmployee runs, a nested EmployeeInfo set still stores its value but skips
		/// the refresh.
		/// </summary>
		private bool Updated = false;
		/// <summary> 
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		public virtual string DisplayName
		{
			get
			{
				return null;
			}
		}
		public virtual Image Image
		{
			get
			{
				return null;
			}
		}
		public virtual string Description
		{
			get
			{
				return null;
			}
		}
		public virtual PluginCategory Category
		{
			get
			{
				return PluginCategory.Unknown;
			}
		}
		public IEmployee EmployeeInfo
		{
			get
			{
				return employee_info;
			}
			set
			{
				// This runs before OnChangeEmployee, so a worker's EmployeeInfo = EmployeeInfo
				// also makes LastEmployeeInfo the current employee.
				LastEmployeeInfo = employee_info;
				employee_info = value;
				OnChangeEmployee(value);
			}
		}
		public object LastEmployeeInfo
		{
			get
			{
				return last_employee_info;
			}
			set
			{
				last_employee_info = value;
			}
		}
		public virtual void UpdateEmployeeInfo(IEmployee employee)
		{
		}
		private void OnChangeEmployee(IEmployee employee)
		{
			if (Updated) return;
			try
			{
				Updated=true;
				// The subkey is the ID text followed by DisplayName: ID 7 and name "x" give "7x",
				// with the runtime type name as the key's name part. A null employee throws here,
				// and the empty catch skips the refresh.
				if (AsyncCallsCache.Check(GetType().Name,employee.ID.ToString() + employee.DisplayName))
				{
					SetProgress(0);
				}
				else
				{
					SetProgress(-1);
				}
				if (this.InvokeRequired)
				{
					// Invoke blocks until the hook finishes on the UI thread, so Updated stays set
					// for that whole time.
					this.Invoke(new VoidDelegate(delegate { UpdateEmployeeInfo(employee); }));
				}
				else
				{
					this.UpdateEmployeeInfo(employee);
				}
			}
			catch {}
			finally
			{
				Updated=false;
			}
		}
		public EmployeeControlPlugin()
		{
			InitializeComponent();
			Dock = DockStyle.Fill;
		}
		protected override void Dispose(bool disposing)
		{
			if ( disposing )
			{
				if ( components != null )
				{
					components.Dispose();
				}
				try
				{
					// This goes through the setter, so the old employee is recorded and
					// OnChangeEmployee runs with null.
					EmployeeInfo = null;
				}catch{}
			}
			base.Dispose( disposing );
		}
		#region 组件设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion
		protected ProgressBar Base_ProgressBar;
		protected Button Base_bt_Update;
		/// <summary>
		/// Only the sign matters because the bar is a marquee. A value of 0 or more shows the bar
		/// and disables the button; a negative value hides the bar and enables the button.
		/// </summary>
		protected void SetProgress(float progress)
		{
			// The controls are looked up once among the direct children, and the last match wins.
			// If either the ProgressBar or the Button is missing, the method does nothing.
			if (Base_ProgressBar==null) 
			{
				foreach (Control c in Controls)
				{
					if (c is ProgressBar)
					{
						Base_ProgressBar = c as ProgressBar;
					}
				}
				if (Base_ProgressBar==null) return;
			}
			if (Base_bt_Update==null) 
			{
				foreach (Control c in Controls)
				{
					if (c is Button)
					{
						Base_bt_Update = c as Button;
					}
				}
				if (Base_bt_Update==null) return;
			}
			if (this.InvokeRequired)
			{
				this.Invoke(new VoidDelegate(delegate { SetProgress(progress); }));
				return;
			}
			if (Base_ProgressBar.Style != ProgressBarStyle.Marquee)
			{
				Base_ProgressBar.Style = ProgressBarStyle.Marquee;
			}
			if (Base_ProgressBar.ForeColor != Color.RoyalBlue)
			{
				Base_ProgressBar.ForeColor = Color.RoyalBlue;
			}
			if (progress < 0)
			{
				Base_ProgressBar.Visible=false;
				Base_bt_Update.Enabled=true;
			}
			else
			{
				Base_ProgressBar.Visible=true;
				Base_bt_Update.Enabled=false;
			}
		}
		/// <summary>
		/// Reloads the current employee silently, except when source is this control itself.
		/// </summary>
		protected virtual void EmployeeControlPlugin_RequiredReload(object source)
		{
			if (EmployeeInfo!=null)
			if (source==null || (!object.Equals(source,this)))
			UpdateListBegin(EmployeeInfo,true);
		}
		protected virtual void UpdateListBegin(IEmployee employee,bool isSilent)
		{
			if (employee==null) return;
			// A pending entry for this type and employee makes the call return at once, so only
			// one update per pair runs.
			if (AsyncCallsCache.Check(GetType().Name,employee.ID.ToString() + employee.DisplayName))
			{
				return;
			}
			// A null placeholder is stored; Check treats it as running until the worker removes
			// it.
			AsyncCallsCache.Add(GetType().Name,employee.ID.ToString() + employee.DisplayName,null);
			SetProgress(1);
           
			// UnsafeQueueUserWorkItem does not carry the caller's execution context to the worker.
			ThreadPool.UnsafeQueueUserWorkItem
			(
				delegate(object in_value) 
				{
                    var in_employee = (IEmployee)in_value;

					try
					{
						UpdateList(employee,isSilent);
					}
					catch(Exception err)
					{
						// Errors are only reported, so the entry is still released and the
						// progress bar hidden below.
						MessagesStream.Exception(err);
					}
					AsyncCallsCache.Remove(GetType().Name,in_employee.ID.ToString() + in_employee.DisplayName);
					SetProgress(-1);
					// The self-assignment re-runs OnChangeEmployee so that the new data is shown,
					// but only if the user hasn't switched employee in the meantime.
					if (in_employee==EmployeeInfo) EmployeeInfo=EmployeeInfo;
				},employee
			);
		}
		protected virtual void UpdateList(IEmployee employee,bool isSilent)
		{
		}
		/// <summary>
		/// Same flow as the two-argument overload, with reScan passed on. It uses the same cache
		/// key, so it won't start while the other overload's update is pending.
		/// </summary>
		protected virtual void UpdateListBegin(IEmployee employee, bool isSilent, bool reScan)
		{
            if (employee == null) return;

            if (AsyncCallsCache.Check(GetType().Name, employee.ID.ToString() + employee.DisplayName))
            {
                return;
            }
            AsyncCallsCache.Add(GetType().Name, employee.ID.ToString() + employee.DisplayName, null);
            SetProgress(1);
          
            ThreadPool.UnsafeQueueUserWorkItem
            (
                delegate(object in_value)
                {
                    var in_employee = (IEmployee)in_value;
                    try
                    {
                        UpdateList(employee, isSilent, reScan);
                    }
                    catch (Exception err)
                    {
                        MessagesStream.Exception(err);
                    }
                    AsyncCallsCache.Remove(GetType().Name, in_employee.ID.ToString() + in_employee.DisplayName);
                    SetProgress(-1);
                    if (in_employee == EmployeeInfo)
                        EmployeeInfo = EmployeeInfo;
                }, employee
            );
		}
		protected virtual void UpdateList(IEmployee employee, bool isSilent, bool reScan)
		{
		}
	}
}
