/*
 * Adds a Shutdown menu with two entries, shutdown and reboot, for the selected workstations. Each
 * entry asks for confirmation first. It then opens a progress dialog and starts a delegate with
 * BeginInvoke, which walks WorkstationList on a background thread. For each machine it connects
 * over WMI and calls Win32_OperatingSystem.Win32Shutdown. Each step is reported to the dialog as a
 * fraction of progress plus a text and a state, and OnCompleted is raised when the walk ends.
 */
using System;
using System.Drawing;
using System.ComponentModel;

using WorkTracer;
using WorkTracer.Data;
using WorkTracer.Plugin;
using WorkTracer.Windows.Forms;

using WorkTracer.Windows.WMI;
using System.Management;


namespace WorkTracerPlugins.Workstation
{
	public class WorkstationShutdownMenu : WorkstationMenuPlugin
	{
		public override string DisplayName
		{
			get { return Resources.T("Workstation.Menu.Shutdown"); }
		}

		public override Image Image
		{
			get { return Resources.i("text.Plugin.Workstation.Shutdown"); }
		}

		public override string Description
		{
			get { return Resources.T("Workstation.Menu.Shutdown.Description"); }
		}

		public override PluginCategory Category
		{
			get { return PluginCategory.General; }
		}

		#region 메뉴
		private MenuItem miWorkstationShutdown;
		/// <summary>
		/// The submenu is built on first access and cached, so each later get returns the same item
		/// with its two click handlers attached once.
		/// </summary>
		public override MenuItem MenuItem
		{
			get
			{
				if (miWorkstationShutdown == null)
				{
					miWorkstationShutdown = new MenuItem();
					miWorkstationShutdown.Text = DisplayName;
					miWorkstationShutdown.Image = Image;

					MenuItem menuShutdown = null;
					MenuItem menuReboot = null;

					menuShutdown = new MenuItem();
					menuShutdown.Text = Resources.T("Workstation.Shutdown");
					menuShutdown.Image = Resources.i("Workstation.Shutdown");
					menuShutdown.Click += new EventHandler(menuShutdown_Click);
					
					menuReboot = new MenuItem();
					menuReboot.Text = Resources.T("Workstation.Reboot");
					menuReboot.Image = Resources.i("Workstation.Reboot");
					menuReboot.Click += new EventHandler(menuReboot_Click);

					
					miWorkstationShutdown.MenuItems.Add(menuShutdown);
					miWorkstationShutdown.MenuItems.Add(menuReboot);
				}

				return miWorkstationShutdown;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && miWorkstationShutdown != null)
			{
				miWorkstationShutdown.Dispose();
			}

			// The field is cleared even when not disposing, so a later MenuItem get would build a
			// fresh menu.
			miWorkstationShutdown = null;
			base.Dispose(disposing);
		}

		void menuShutdown_Click(object sender, EventArgs e)
		{
			// Any answer other than Yes, including closing the dialog, cancels without contacting
			// a workstation.
			if (DlgYesNo.ShowModal(this.Parent, Resources.T("Workstation.Shutdown.Confirm"), Resources.T("text.Confirm")) != System.Windows.Forms.DialogResult.Yes) return;
			InvokeShutdown();
		}

		void menuReboot_Click(object sender, EventArgs e)
		{
			if (DlgYesNo.ShowModal(this.Parent, Resources.T("Workstation.Reboot.Confirm"), Resources.T("text.Confirm")) != System.Windows.Forms.DialogResult.Yes) return;
			InvokeReboot();
		}
		
		#endregion


		#region 원격 종료

		delegate void ShutdownTaskHandler(DlgWorkstationProgress aTaskForm);
		/// <summary>
		/// Runs on the thread started by InvokeShutdown and handles workstations one at a time in
		/// list order. If WorkstationList is null it returns at once, without setting IsCompleted
		/// and without calling OnCompleted.
		/// </summary>
		void EndTask(DlgWorkstationProgress aTaskForm)
		{
			if (WorkstationList == null) return;
			for (int i = 0; i < WorkstationList.Count; i++)
			{
				try
				{
					IWorkstation workstation = WorkstationList[i] as IWorkstation;

					if (aTaskForm != null)
					{
						// Cancellation is checked before each workstation, so the machine already
						// being handled still finishes.
						if (aTaskForm.IsRequiredBreak) break;
					}

					DoEndTask(workstation, aTaskForm);
				}
				catch { }
				// The pause follows every workstation, so 10 machines add at least 5 seconds of
				// waiting on top of the WMI calls.
				System.Threading.Thread.Sleep(500);
			}

			if (aTaskForm != null)
			{
				aTaskForm.IsCompleted = true;
			}

			aTaskForm = null;

			// Raised after a full walk and also after a cancelled one.
			OnCompleted();
		}

		ShutdownTaskHandler shutdownTask;
		void InvokeShutdown()
		{
			// The delegate is created once and reused for every later shutdown request.
			if (shutdownTask == null) shutdownTask = new ShutdownTaskHandler(EndTask);

			DlgWorkstationProgress lshSilent = new DlgWorkstationProgress();
			lshSilent.CaptionText = "강제 종료";

			lshSilent.AddWorkstationList(WorkstationList);
			lshSilent.Show();

			// BeginInvoke returns at once and EndTask runs on a thread-pool thread. The progress
			// dialog is the only place where results appear.
			shutdownTask.BeginInvoke(lshSilent, null, null);
		}

		/// <summary>
		/// Reports progress at 0.2 before connecting, at 0.4 once connected, and at 1.0 when done
		/// or failed. It returns true only when Win32Shutdown returns 0; EndTask ignores this
		/// result.
		/// </summary>
		bool DoEndTask(IWorkstation aWorkstation, DlgWorkstationProgress aTaskForm)
		{
			// State Informataion
			if (aTaskForm != null)
			{
				aTaskForm.SetWorkstationState(aWorkstation, 0.2f,
					Resources.T("Workstation.Shutdown.Try"),
					ProgressState.Normal);
			}

			// WMI 관리 영역 연결 설정
			string lshError = null;
			// A null scope means the connection failed. The text from the out parameter is shown
			// if there is one; otherwise the generic permission-denied text is shown.
			ManagementScopeEx lmsScope = WMICommon.ConnectToWMI(aTaskForm, aWorkstation.DnsName, out lshError);

			if (lmsScope == null)
			{
				if (aTaskForm != null)
				{
					aTaskForm.SetWorkstationState(aWorkstation, 1.0f,
						lshError == null ? Resources.T("Workstation.Shutdown.PermissionDenied") : lshError,
						ProgressState.Error);
				}
				return false;
			}

			// 스위치 문자열 준비
			if (aTaskForm != null)
			{
				aTaskForm.SetWorkstationState(aWorkstation, 0.4f,
					Resources.T("Workstation.Shutdown.Type"),
					ProgressState.Success);
			}

			try
			{
				ManagementClass lcClass = new ManagementClass(lmsScope, 
					new ManagementPath(@"Win32_OperatingSystem"),
					new ObjectGetOptions());

				lcClass.GetMethodParameters("Win32Shutdown");

				// The first entry, 1, is the Win32Shutdown flags value that requests a shutdown.
				object[] lpParams = new object[4]{
					1,
					null,
					null,
					0
					};

				// InvokeMethod returns the WMI method's return value boxed as an object. It is
				// unboxed to uint, and any nonzero value is treated as a failure.
				uint lnRet = (uint)lcClass.InvokeMethod("Win32Shutdown", lpParams);

				if (lnRet != 0)
				{
					string lshResult = null;
					// Codes 2, 3, 8, 9 and 21 map to localized texts. Any other code, for example
					// 5, is turned into the system message for that error number through
					// Win32Exception.
					switch (lnRet)
					{
						case 2:
							lshResult = Resources.T("Workstation.Shutdown.Error.AccessDenied");
							break;
						case 3:
							lshResult = Resources.T("Workstation.Shutdown.Error.Context");
							break;
						case 8:
							lshResult = Resources.T("Workstation.Shutdown.Error.UnknownError");
							break;
						case 9:
							lshResult = Resources.T("Workstation.Shutdown.Error.ShuttingDown");
							break;
						case 21:
							lshResult = Resources.T("Workstation.Shutdown.Error.InvalidParameter");
							break;
						default:
							lshResult = new Win32Exception((int)lnRet).Message;
							break;
					}

					if (aTaskForm != null)
					{
						aTaskForm.SetWorkstationState(aWorkstation, 1.0f,
							lshResult, ProgressState.Error);
					}
					return false;
				}

				// 결과 출력하고 끝내기
				if (aTaskForm != null)
				{
					aTaskForm.SetWorkstationState(aWorkstation, 1.0f,
						Resources.T("Workstation.Shutdown.Complete"), ProgressState.Success);
				}

				return true;
			}
			catch (Exception lcException)
			{
				if (aTaskForm != null)
				{
					aTaskForm.SetWorkstationState(aWorkstation, 1.0f,
						lcException.Message, ProgressState.Error);
				}
			}
				
			return false;
		}
		#endregion


		#region 원격 종료(재시작)

		delegate void RebootTaskHandler(DlgWorkstationProgress aTaskForm);
		/// <summary>
		/// Same walk, cancel check, swallowed exceptions and 500 ms pause as EndTask; the only
		/// difference is that each workstation goes to DoEndTask2.
		/// </summary>
		void EndTaskReboot(DlgWorkstationProgress aTaskForm)
		{
			if (WorkstationList == null) return;
			for (int i = 0; i < WorkstationList.Count; i++)
			{
				try
				{
					IWorkstation workstation = WorkstationList[i] as IWorkstation;

					if (aTaskForm != null)
					{
						if (aTaskForm.IsRequiredBreak) break;
					}

					DoEndTask2(workstation, aTaskForm);
				}
				catch { }
				System.Threading.Thread.Sleep(500);
			}

			if (aTaskForm != null)
			{
				aTaskForm.IsCompleted = true;
			}

			aTaskForm = null;

			OnCompleted();
		}

		RebootTaskHandler rebootTask;
		void InvokeReboot()
		{
			// Kept separate from shutdownTask so each action reuses its own cached delegate.
			if (rebootTask == null) rebootTask = new RebootTaskHandler(EndTaskReboot);

			DlgWorkstationProgress lshSilent = new DlgWorkstationProgress();
			lshSilent.CaptionText = "강제 종료 후 재시작";

			lshSilent.AddWorkstationList(WorkstationList);
			lshSilent.Show();

			rebootTask.BeginInvoke(lshSilent, null, null);
		}

		/// <summary>
		/// Same steps and progress fractions as DoEndTask, but it uses the reboot texts and reports
		/// success with ProgressState.Success2 instead of Success.
		/// </summary>
		bool DoEndTask2(IWorkstation aWorkstation, DlgWorkstationProgress aTaskForm)
		{
			// State Informataion
			if (aTaskForm != null)
			{
				aTaskForm.SetWorkstationState(aWorkstation, 0.2f,
					Resources.T("Workstation.Reboot.Try"),
					ProgressState.Normal);
			}

			// WMI 관리 영역 연결 설정
			string lshError = null;
			ManagementScopeEx lmsScope = WMICommon.ConnectToWMI(aTaskForm, aWorkstation.DnsName, out lshError);

			if (lmsScope == null)
			{
				if (aTaskForm != null)
				{
					aTaskForm.SetWorkstationState(aWorkstation, 1.0f,
						lshError == null ? Resources.T("Workstation.Reboot.PermissionDenied") : lshError,
						ProgressState.Error);
				}
				return false;
			}

			// 스위치 문자열 준비
			if (aTaskForm != null)
			{
				aTaskForm.SetWorkstationState(aWorkstation, 0.4f,
					Resources.T("Workstation.Reboot.Type"),
					ProgressState.Success2);
			}

			try
			{
				ManagementClass lcClass = new ManagementClass(lmsScope, 
					new ManagementPath(@"Win32_OperatingSystem"),
					new ObjectGetOptions());

				lcClass.GetMethodParameters("Win32Shutdown");

				// The flags value 2 requests a reboot instead of a shutdown; the rest of the call
				// is the same as in DoEndTask.
				object[] lpParams = new object[4]{
					2,
					null,
					null,
					0
					};

				uint lnRet = (uint)lcClass.InvokeMethod("Win32Shutdown", lpParams);

				if (lnRet != 0)
				{
					string lshResult = null;
					switch (lnRet)
					{
						case 2:
							lshResult = Resources.T("Workstation.Reboot.Error.AccessDenied");
							break;
						case 3:
							lshResult = Resources.T("Workstation.Reboot.Error.Context");
							break;
						case 8:
							lshResult = Resources.T("Workstation.Reboot.Error.UnknownError");
							break;
						case 9:
							lshResult = Resources.T("Workstation.Reboot.Error.ShuttingDown");
							break;
						case 21:
							lshResult = Resources.T("Workstation.Reboot.Error.InvalidParameter");
							break;
						default:
							lshResult = new Win32Exception((int)lnRet).Message;
							break;
					}

					if (aTaskForm != null)
					{
						aTaskForm.SetWorkstationState(aWorkstation, 1.0f,
							lshResult, ProgressState.Error);
					}
					return false;
				}

				// 결과 출력하고 끝내기
				if (aTaskForm != null)
				{
					aTaskForm.SetWorkstationState(aWorkstation, 1.0f,
						Resources.T("Workstation.Reboot.Complete"),
						ProgressState.Success2);
				}

				return true;
			}
			catch (Exception lcException)
			{
				if (aTaskForm != null)
				{
					aTaskForm.SetWorkstationState(aWorkstation, 1.0f,
						lcException.Message, ProgressState.Error);
				}
			}

			return false;
		}
		#endregion
	}
}
