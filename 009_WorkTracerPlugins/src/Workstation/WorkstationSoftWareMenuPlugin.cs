using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Management;

using WorkTracer;
using WorkTracer.Data;
using WorkTracer.Windows.Forms;
using WorkTracer.Windows.WMI;
using WorkTracer.Plugin;
using WorkTracerPlugins.Workstation.Dialogs;

using MenuItem = WorkTracer.Windows.Forms.MenuItem;

namespace WorkTracerPlugins.Workstation
{
	public partial class WorkstationSoftWareMenu : WorkstationMenuPlugin
	{
		private MenuItem mnuMain = null;
		private float m_fShareProgress = 1.0f;

		private float m_fProgress;

		private delegate void InstallAsyncMethod(string strSoftWareOrFix, DlgWorkstationProgress progressDlg);
		private InstallAsyncMethod m_fxMethod;

		public WorkstationSoftWareMenu()
		{
		}

		public override string DisplayName
		{
			get { return i18n._T(TextTable.ID.MenuWorkstationPushSoftware); }
		}

		public override System.Drawing.Image Image
		{
			get { return WorkTracerPlugins.Properties.Resources.folder16; }
		}

		public override string Description
		{
			get { return i18n._T(TextTable.ID.WorkstationPushSoftware); }
		}

		public override PluginCategory Category
		{
			get { return PluginCategory.None; }
		}

		public override MenuItem MenuItem
		{
			get
			{
				if (mnuMain == null)
				{
					mnuMain = new MenuItem();
					mnuMain.Text = DisplayName;
					mnuMain.Image = Image;

					MenuItem mnuInstallSoftware = new MenuItem();
					mnuInstallSoftware.Text = i18n._T(56);
					mnuInstallSoftware.Image = WorkTracerPlugins.Properties.Resources.folder16;
					mnuInstallSoftware.Click += new EventHandler(OnClicked_InstallSoftWare);
					mnuMain.MenuItems.Add(mnuInstallSoftware);
				}

				return mnuMain;
			}
		}

		protected override void Dispose(bool bIsDiposing)
		{
			if (bIsDiposing)
			{
				this.mnuMain.Dispose();
			}

			this.mnuMain = null;
			base.Dispose(bIsDiposing);
		}

#region Event Handlers

		private void OnClicked_InstallSoftWare(object sender, EventArgs e)
		{
			OpenFileDialog ofdSelectFile = new OpenFileDialog();
			ofdSelectFile.Title = i18n._T(49);
			ofdSelectFile.InitialDirectory = "C:\\";
			ofdSelectFile.Filter = "All Filles|*.*";
			ofdSelectFile.FilterIndex = 0;
			ofdSelectFile.RestoreDirectory = true;
			ofdSelectFile.CheckFileExists = false;

			if (DialogResult.OK != ofdSelectFile.ShowDialog() || ofdSelectFile.FileName == null) return;

			InstallSoftWareAndFix(ofdSelectFile.FileName);
		}

		private void OnClicked_UninstallSoftWare(object sender, EventArgs e)
		{
		}

#endregion
		/// <summary>
		/// 소프트웨어를 설치한다.
		/// </summary>
		/// <param name="strSoftWareOrFixFilePath">설치할 소프트웨어 파일</param>
		private void InstallSoftWareAndFix(string strSoftWareOrFixFilePath)
		{
			if (m_fxMethod == null) m_fxMethod = new InstallAsyncMethod(DoStaff);

			DlgWorkstationProgress progressDlg = new DlgWorkstationProgress();
			progressDlg.CaptionText = i18n._T(55);
			progressDlg.AddWorkstationList(this.WorkstationList);
			progressDlg.Show();

			m_fxMethod.BeginInvoke(strSoftWareOrFixFilePath, progressDlg, null, null);
			
		}

		private void DoStaff(string filePath, DlgWorkstationProgress progressDlg)
		{
			if (WorkstationList == null)
				return;

			m_fProgress = 0.6f;
			m_fShareProgress = 0.4f;

			for (int i = 0; i < WorkstationList.Count; ++i)
			{
				try
				{
					IWorkstation workstation = WorkstationList[i] as IWorkstation;
					if ((progressDlg != null) && (progressDlg.IsRequiredBreak))
					{
						break;
					}

					if (Path.GetExtension(filePath).ToLower() == ".msi")
					{
						if ( workstation.WorkstationType == WorkstationTypeEnum.WorkTracer || filePath.IndexOf("MSIEXEC.EXE") != 0)
						{
							InstallMSIByFile(workstation, filePath, progressDlg);
						}
						else
						{
							InstallMSIAndShutdown(workstation, filePath, progressDlg);
						}
					}
					else
					{
						if (InstallExeByClass(workstation, filePath, progressDlg))
						{
							for (int j = 0; j < 10; ++j)
							{
								System.Threading.Thread.Sleep(500);
								if (progressDlg != null)
									progressDlg.SetWorkstationState(workstation, 0.5f + ((float)j / 100),
										i18n._T(3021), ProgressState.PROGRESS_STATE_ACTIVE);
							}

							ForceShutdownWorkTracerClient(workstation, progressDlg);
							if (progressDlg != null)
								progressDlg.SetWorkstationState(workstation, 1.0f, i18n._T(XmlData.TextID.Install),
									ProgressState.PROGRESS_STATE_COMPLETED_SUCCESS);
						}
					}
				}
				catch
				{

				}
				System.Threading.Thread.Sleep(500);
			}

			if (progressDlg != null)
				progressDlg.IsCompleted = true;

			progressDlg = null;

			base.OnCompleted();
		}

		/// <summary>
		/// 공유 방식을 통해서 파일을 설치한다.
		/// </summary>
		/// <param name="workstation">설치할 워크스테이션 정보</param>
		/// <param name="strFilePath">설치할 파일 경로</param>
		/// <returns>설치 성공 여부</returns>
		private bool InstallMSIByFile(IWorkstation workstation, string strFilePath, DlgWorkstationProgress progressDlg)
		{
			// 프로그래스 다이얼로그 업데이트
			if (progressDlg != null) progressDlg.SetWorkstationState(workstation, 0.1f, i18n._T(3019), ProgressState.PROGRESS_STATE_STARTED);

			// WMI 관리 인터페이스에 연결하는 부분
			string strErrorMessage = null;                                                                         // 에러 메시지
			ManagementScopeEx managementScope = WMICommon.ConnectToWMI(progressDlg, workstation.DnsName, out strErrorMessage);

			if (managementScope == null)
			{
				// 프로그래스 다이얼로그 업데이트
				if (progressDlg != null) progressDlg.SetWorkstationState(workstation, 1.0f, strErrorMessage == null ? i18n._T(3022) : strErrorMessage, ProgressState.PROGRESS_STATE_ERROR);
				return false;
			}

			// 설치할 소프트웨어 또는 패치 파일을 공유해준다.
			string
				strShareRemotePath =
					@"\\" + workstation.DnsName +
					@"\admin$\TEMP";
			try
			{
				// 설치할 파일의 공유를 끊는다(이미 공유를 하고 있는 경우를 위해)
				Win32.CloseRemoteShare(strShareRemotePath);
			}
			catch
			{
			}

			try
			{
				if (!Win32.OpenRemoteShare(strShareRemotePath, managementScope.Username, managementScope.Password))
				{
					// 프로그래스 다이얼로그 업데이트
					if (progressDlg != null) progressDlg.SetWorkstationState(workstation, 1.0f, i18n._T(3020) + @"[" + strShareRemotePath, ProgressState.PROGRESS_STATE_ERROR);
					return false;
				}
			}
			catch (System.Exception e)
			{
				// 프로그래스 다이얼로그 업데이트
				if (progressDlg != null) progressDlg.SetWorkstationState(workstation, 1.0f, e.Message, ProgressState.PROGRESS_STATE_ERROR);
				return false;
			}
			
			try
			{
				// 파일명 획득
				string strFileName = Path.GetFileName(strFilePath);

				// 원격지 공유폴더에 파일 존재하면 덮어쓰고 없으면 복사한다.
				try
				{
					File.Copy(strFilePath, strShareRemotePath + @"\" + strFileName, true);
				}
				catch (System.Exception e)
				{
					// 프로그래스 다이얼로그 업데이트
					if (progressDlg != null) progressDlg.SetWorkstationState(workstation, 1.0f, e.Message, ProgressState.PROGRESS_STATE_ERROR);
					return false;
				}

				

				// 설치 파일의 이름
				string strRemoteInstallCmdFilePath = @"c:\Windows\TEMP\" + strFileName;

				// WMI를 통한 파일 설치
				InstallExeByClass(workstation, strRemoteInstallCmdFilePath, progressDlg);

				// 5초 동안 대기한다.
				for (int i = 0; i < 10; ++i)
				{
					System.Threading.Thread.Sleep(500);
					if (progressDlg != null) progressDlg.SetWorkstationState(workstation, 0.5f + ((float)i / 100), i18n._T(3021), ProgressState.PROGRESS_STATE_ACTIVE);
				}

				// 원격지의 소프트웨어를 강제로 종료한다.
				ForceShutdownWorkTracerClient(workstation, progressDlg);

				// 원격지의 파일을 삭제한다.
				for (int i = 0; i < 10; ++i)
				{
					try
					{
						File.Delete(strShareRemotePath + @"\" + strFileName);
						break;
					}
					catch
					{
						System.Threading.Thread.Sleep(1000);
					}
				}

				// 프로그래스 다이얼로그 업데이트
				if (progressDlg != null) progressDlg.SetWorkstationState(workstation, 1.0f, i18n._T(XmlData.TextID.Install), ProgressState.PROGRESS_STATE_COMPLETED_SUCCESS);
				return true;
			}
			finally
			{
				// Open함수에서 실패 했을 수도 있으므로 예외처리
				try
				{
					Win32.CloseRemoteShare(strShareRemotePath);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// WMI를 통해서 MSI 파일을 설치하고 원격지의 소프트웨어를 종료한다.
		/// </summary>
		/// <param name="workstation">설치할 워크스테이션 정보</param>
		/// <param name="strFilePath">설치할 파일 경로</param>
		/// <returns>설치 성공 여부</returns>
		private bool InstallMSIAndShutdown(IWorkstation workstation, string strFilePath, DlgWorkstationProgress progressDlg)
		{
			bool bResult = InstallMSIByClass(workstation, strFilePath, progressDlg);
			if (bResult)
			{
				for (int i = 0; i < 10; ++i)
				{
					System.Threading.Thread.Sleep(500);
					if (progressDlg != null) progressDlg.SetWorkstationState(workstation, 0.5f + ((float)i / 100), i18n._T(3021), ProgressState.PROGRESS_STATE_ACTIVE);
				}

				// 원격지의 소프트웨어를 강제로 종료한다.
				ForceShutdownWorkTracerClient(workstation, progressDlg);

				// 프로그래스 다이얼로그 업데이트
				if (progressDlg != null) progressDlg.SetWorkstationState(workstation, 1.0f, i18n._T(XmlData.TextID.Install), ProgressState.PROGRESS_STATE_COMPLETED_SUCCESS);
			}

			return bResult;
		}

		/// <summary>
		/// WMI의 Class를 IExecute를 통해서 파일을 설치한다.
		/// </summary>
		/// <param name="workstation">설치할 워크스테이션 정보</param>
		/// <param name="strFilePath">설치할 파일 경로</param>
		/// <returns>설치 성공 여부</returns>
		private bool InstallMSIByClass(IWorkstation workstation, string strFilePath, DlgWorkstationProgress progressDlg)
		{
			// 프로그래스 다이얼로그 업데이트
			if (progressDlg != null) progressDlg.SetWorkstationState(workstation, 0.1f,
																	 i18n._T(3019),
																	 ProgressState.PROGRESS_STATE_STARTED);

			// WMI 관리 인터페이스에 연결하는 부분
			string strErrorMessage = null;                                                                         // 에러 메시지
			ManagementScopeEx managementScope =
				WMICommon.ConnectToWMI(progressDlg, workstation.DnsName, out strErrorMessage);

			if (managementScope == null)
			{
				// 프로그래스 다이얼로그 업데이트
				if (progressDlg != null) progressDlg.SetWorkstationState(workstation, 1.0f,
																		 strErrorMessage == null
																			? i18n._T(3022)
																			: strErrorMessage,
																		 ProgressState.PROGRESS_STATE_ERROR);
				return false;
			}

			// 프로그래스 다이얼로그 업데이트
			if (progressDlg != null) progressDlg.SetWorkstationState(workstation, 0.3f, i18n._T(3023),
																	 ProgressState.PROGRESS_STATE_SUCCESS);

			try
			{
				////////////////////////////////////////////////////////////////
				// Win32_Product 클래스의 Install Method의 파라미터를 읽어온다.
				////////////////////////////////////////////////////////////////
				ManagementPath path = new ManagementPath("Win32_Product");
				ObjectGetOptions options = new ObjectGetOptions();

				ManagementClass lpClass = new ManagementClass();
				lpClass.Scope = managementScope;   // 지정된 네트워크의 WMI에 연결한다.
				lpClass.Path = path;                  // Win32_Product의 클래스에 연결한다.
				lpClass.Options = options;

				// 실행시킬 메서드 파라미터 값
				lpClass.GetMethodParameters("Install");

				// 파라미터 초기화
				object[] methodParams = new object[] { strFilePath, null, true };
				uint nResult = (uint)lpClass.InvokeMethod("Install", methodParams);

				if ((uint)0 != nResult)
				{
					// 에러 메시지 읽어오기
					string strExecuteErrorMessage = null;

					switch (nResult)
					{
						case (uint)2147549445: strExecuteErrorMessage = i18n._T(3025); break;
						default: strExecuteErrorMessage = new System.ComponentModel.Win32Exception((int)nResult).Message; break;
					}

					// 프로그래스 다이얼로그 업데이트
					if (progressDlg != null) progressDlg.SetWorkstationState(workstation, 1.0f, strExecuteErrorMessage,
																			 ProgressState.PROGRESS_STATE_ERROR);
					return false;
				}

				// 프로그래스 다이얼로그 업데이트
				if (progressDlg != null) progressDlg.SetWorkstationState(workstation, 0.5f, i18n._T(3021),
																		 ProgressState.PROGRESS_STATE_SUCCESS);

				return true;
			}
			catch (System.Exception e)
			{
				// 프로그래스 다이얼로그 업데이트
				if (progressDlg != null) progressDlg.SetWorkstationState(workstation, 1.0f, e.Message,
																		 ProgressState.PROGRESS_STATE_ERROR);
				return false;
			}
		}

		/// <summary>
		/// WMI의 Class를 IExecute를 통해서 파일을 설치한다.
		/// </summary>
		/// <param name="workstation">설치할 워크스테이션 정보</param>
		/// <param name="strFilePath">설치할 파일 경로</param>
		/// <returns>설치 성공 여부</returns>
		private bool InstallExeByClass(IWorkstation workstation, string strFilePath, DlgWorkstationProgress progressDlg)
		{
			// 프로그래스 다이얼로그 업데이트
			if (progressDlg != null) progressDlg.SetWorkstationState(workstation, 0.2f,
																	 i18n._T(3023),
																	 ProgressState.PROGRESS_STATE_STARTED);

			// WMI 관리 인터페이스에 연결하는 부분
			string strErrorMessage = null;                                                                         // 에러 메시지
			ManagementScopeEx managementScope =
				WMICommon.ConnectToWMI(progressDlg, workstation.DnsName, out strErrorMessage);

			if (managementScope == null)
			{
				// 프로그래스 다이얼로그 업데이트
				if (progressDlg != null) progressDlg.SetWorkstationState(workstation, 1.0f,
																		 strErrorMessage == null
																			? i18n._T(3022)
																			: strErrorMessage,
																		 ProgressState.PROGRESS_STATE_ERROR);
				return false;
			}

			// 프로그래스 다이얼로그 업데이트
			if (progressDlg != null) progressDlg.SetWorkstationState(workstation, 0.4f, i18n._T(3023),
																	 ProgressState.PROGRESS_STATE_SUCCESS);

			try
			{
				////////////////////////////////////////////////////////////////
				// Win32_Process 클래스의 Create Method의 파라미터를 읽어온다.
				////////////////////////////////////////////////////////////////
				ManagementPath path = new ManagementPath(@"Win32_Process");
				ObjectGetOptions options = new ObjectGetOptions();

				ManagementClass lpClass = new ManagementClass();
				lpClass.Scope = managementScope;   // 지정된 네트워크의 WMI에 연결한다.
				lpClass.Path = path;                  // Win32_Process의 클래스에 연결한다.
				lpClass.Options = options;

				// 실행시킬 메서드 파라미터 값
				lpClass.GetMethodParameters("Create");

				// 파라미터 초기화
				object[] methodParams = new object[] { strFilePath, null, null, 0 };
				uint nResult = (uint)lpClass.InvokeMethod("Create", methodParams);

				if ((uint)0 != nResult)
				{
					// 에러 메시지 읽어오기
					string strExecuteErrorMessage = null;

					switch (nResult)
					{
						case (uint)3: strExecuteErrorMessage = i18n._T(3028); break;
						case (uint)2: strExecuteErrorMessage = i18n._T(3029); break;
						case (uint)8: strExecuteErrorMessage = i18n._T(3030); break;
						case (uint)9: strExecuteErrorMessage = i18n._T(3031); break;
						case (uint)21: strExecuteErrorMessage = i18n._T(3032); break;
						default: strExecuteErrorMessage = new System.ComponentModel.Win32Exception((int)nResult).Message; break;
					}

					// 프로그래스 다이얼로그 업데이트
					if (progressDlg != null) progressDlg.SetWorkstationState(workstation, 1.0f, strExecuteErrorMessage,
																			 ProgressState.PROGRESS_STATE_ERROR);
					return false;
				}

				// 프로그래스 다이얼로그 업데이트
				if (progressDlg != null) progressDlg.SetWorkstationState(workstation, 0.5f, i18n._T(3021),
																		 ProgressState.PROGRESS_STATE_SUCCESS);

				return true;
			}
			catch (System.Exception e)
			{
				// 프로그래스 다이얼로그 업데이트
				if (progressDlg != null)
					progressDlg.SetWorkstationState(workstation, 1.0f, e.Message, ProgressState.PROGRESS_STATE_ERROR);
				return false;
			}
		}
	}
}
