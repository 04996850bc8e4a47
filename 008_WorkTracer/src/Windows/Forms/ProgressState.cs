using System;

namespace WorkTracer.Windows.Forms
{
	/// <summary>
	/// The state of an item that a progress dialog or a plugin reports.
	/// </summary>
	public enum ProgressState
	{
		Unknown,
		Completed,
		Completion,
		Connect,
		Connecting,
		End,
		Ended,
		Error,
		Excite,
		ExecuteProp,
		Fail,
		Failed,
		Finished,
		InProgress,
		InfoLevel2,
		Init,
		Install,
		Normal,
		Ok,
		PROGRESS_STATE_ACTIVE,
		PROGRESS_STATE_COMPLETED_SUCCESS,
		PROGRESS_STATE_ERROR,
		PROGRESS_STATE_STARTED,
		PROGRESS_STATE_SUCCESS,
		Processing,
		Progress,
		Reboot,
		Refresh,
		Refreshing,
		RefreshingFailed,
		ReportError,
		Run,
		Running,
		Scanning,
		Shutdown,
		Start,
		Started,
		Starting,
		Succeeded,
		SuccessfullyRefreshed,
		Warning,
		WasUpdated,
		beginning,
		finished,
		ok,
		progressEx,
		// the shutdown menu's states of a station being shut down and restarted: the progress dialogs' Shutdown and Reboot
		Success = Shutdown,
		Success2 = Reboot,
		// the progress windows' completed and error states under the names the employee accounts menu gives them
		Successfully = Completed,
		Partially = Error
	}
}
