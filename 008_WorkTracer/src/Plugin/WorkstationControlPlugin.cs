/*
 * Base user control for panels that show one workstation, keyed in AsyncCallsCache by type name
 * plus workstation ID and DnsName. Setting WorkstationInfo keeps the previous value, shows
 * progress when an entry is pending, and calls UpdateWorkstationInfo on the UI thread.
 * UpdateListBegin claims the entry, runs UpdateList on a pool thread, releases the entry and
 * re-applies WorkstationInfo to redraw. OnProgress rescales progress only for the current
 * workstation. OnRequiredReload raises the static RequiredReload event, which is shared by all
 * instances.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.ComponentModel;
using System.Management;
using WorkTracer;
using WorkTracer.Data;

namespace WorkTracer.Plugin
{
	public class WorkstationControlPlugin : UserControl,IPlugin
	{
		public delegate void VoidDelegate();
		public delegate void RequiredReloadHandle(object source);
		/// <summary>
		/// The event is static, so one OnRequiredReload call reaches every subscribed handler,
		/// whichever instance subscribed it.
		/// </summary>
		public static event RequiredReloadHandle RequiredReload;
		private IWorkstation workstation_info;

		public IWorkstation WorkstationInfo
		{
			get
			{
				return workstation_info;
			}
			set
			{
				LastWorkstationInfo=workstation_info;
				workstation_info=value;
				OnChangeWorkstation(value);
			}
		}
		private IWorkstation last_workstation_info = null;
		/// <summary>
		/// While OnChangeWorkstation runs, a nested WorkstationInfo set only stores its value.
		/// </summary>
		private bool Updated = false;
		public IWorkstation LastWorkstationInfo
		{
			get
			{
				return last_workstation_info;
			}
			set
			{
				last_workstation_info=value;
			}
		}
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
		public virtual int Index
		{
			get
			{
				return -1;
			}
		}
		public virtual void UpdateWorkstationInfo(IWorkstation workstation)
		{
		}
		private void OnChangeWorkstation(IWorkstation workstation)
		{
			if (Updated) return;
			try
			{
				Updated=true;
				// The subkey is the ID text followed by DnsName: ID 3 and "pc1" give "3pc1".
				if (AsyncCallsCache.Check(GetType().Name,workstation.ID.ToString() + workstation.DnsName))
				{
					SetProgress(0);
				}
				else
				{
					SetProgress(-1);
				}
				if (this.InvokeRequired)
				{
					// Invoke blocks until the hook returns, which keeps Updated set during it.
					this.Invoke(new VoidDelegate(delegate { UpdateWorkstationInfo(workstation); }));
				}
				else
				{
					UpdateWorkstationInfo(workstation);
				}
			}
			catch {}
			finally
			{
				Updated=false;
			}
		}
		public virtual void OnFastShowWorkstationInfo(IWorkstation workstation)
		{
			// Writing the field directly skips the setter, so LastWorkstationInfo, the progress
			// check and UpdateWorkstationInfo are all bypassed; only the fast-show hook runs.
			workstation_info=workstation;
			FastShowWorkstationInfo(workstation);
		}
		protected virtual void FastShowWorkstationInfo(IWorkstation workstation)
		{}
		public WorkstationControlPlugin()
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
				// OnChangeWorkstation runs with null, and its catch absorbs the resulting
				// exception.
				WorkstationInfo=null;
			}
			base.Dispose( disposing );
		}
		/// <summary> 
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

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
		/// The bar is a marquee, so only the sign counts. Zero or above shows the bar and disables
		/// the button; a negative value hides the bar and enables the button.
		/// </summary>
		protected void SetProgress(float progress)
		{
			// The controls are found once among the direct children, and the last match wins. If
			// either is missing, the method does nothing.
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
		/// Skips the reload when this control is the one that raised it.
		/// </summary>
		protected virtual void WorkstationControlPlugin_RequiredReload(object source)
		{
			if (WorkstationInfo!=null)
			if (source==null || (!object.Equals(source,this)))
			UpdateListBegin(WorkstationInfo,true);
		}
		protected virtual void UpdateListBegin(IWorkstation workstation,bool isSilent)
		{
			if (workstation==null) return;
			// One update at a time per type and workstation: a pending entry makes the call
			// return.
			if (AsyncCallsCache.Check(GetType().Name,workstation.ID.ToString() + workstation.DnsName))
			{
				return;
			}
			// The null placeholder counts as running for Check until the worker removes it.
			AsyncCallsCache.Add(GetType().Name,workstation.ID.ToString() + workstation.DnsName,null);
			SetProgress(1);

            // Runs without the caller's execution context, with the workstation passed as state.
            System.Threading.ThreadPool.UnsafeQueueUserWorkItem
            (
                delegate
                    (
                        object in_value
                    )
                {
                    var in_workstation = (IWorkstation)in_value;
                    try
                    {
                        UpdateList(workstation, isSilent);
                    }
                    catch (Exception err)
                    {
                        // The exception is only reported, so the cleanup below still runs.
                        MessagesStream.Exception(err);
                    }
                    AsyncCallsCache.Remove(GetType().Name, in_workstation.ID.ToString()+in_workstation.DnsName);
                    SetProgress(-1);
                    // Re-applies the value to redraw, but only if this is still the workstation
                    // shown.
                    if (in_workstation == WorkstationInfo)
                        WorkstationInfo = WorkstationInfo;
                },workstation
            );
		}
		protected virtual void UpdateList(IWorkstation workstation,bool isSilent)
		{
		}
		/// <summary>
		/// Maps progress into 0.1..1.0: 0 gives 0.1, 0.5 gives 0.55 and 1 gives 1.0. Any input
		/// above about -0.11 shows the bar. Updates for any other target are ignored, and cancel is
		/// always false.
		/// </summary>
		protected virtual void OnProgress(ManagementScope scope,float progress,out bool cancel,object target)
		{
			cancel=false;
			if (WorkstationInfo!=null)
			if (object.Equals(WorkstationInfo,target))
			SetProgress(progress*0.9f+0.1f);
		}
		/// <summary>
		/// Passes source to every handler, and does nothing when no handler is subscribed.
		/// </summary>
		public static void OnRequiredReload(object source)
		{
			if (RequiredReload == null)
			{
				return;
			}
			else
			{
				RequiredReload(source);
			}
		}

	}
}
