namespace WorkTracerPlugins.Workstation.Dialogs
{
	/// <summary>
	/// The keys of a service record as WMIService.GetServices writes it (the Win32_Service property
	/// names the services page reads too) and the values Win32_Service gives them.
	/// </summary>
	public class ServiceEntry
	{
		public const string NAME = "Name";
		public const string DISPLAYNAME = "DisplayName";
		public const string DESCRIPTION = "Description";
		public const string PATHNAME = "PathName";
		public const string STARTMODE = "StartMode";
		public const string ACCOUNT = "StartName";
		public const string SERVICETYPE = "ServiceType";
		public const string ACCEPTOPTIONS = "AcceptPause";
		public const string ACCEPTSTOP = "AcceptStop";
		public const string STATUS = "State";

		public const string START_AUTO = "Auto";
		public const string START_MANUAL = "Manual";
		public const string START_DISABLED = "Disabled";

		public const string STOPPED = "Stopped";
		public const string START_PENDING = "Start Pending";
		public const string STOP_PENDING = "Stop Pending";
		public const string RUNNING = "Running";
		public const string CONTINUE_PENDING = "Continue Pending";
		public const string PAUSE_PENDING = "Pause Pending";
		public const string PAUSED = "Paused";
		public const string UNKNOWN = "Unknown";

		public const string KERNELDRIVER = "Kernel Driver";
		public const string FILESYSTEMDRIVER = "File System Driver";
		public const string ADAPTER = "Adapter";
		public const string RECOGNIZERDRIVER = "Recognizer Driver";
		public const string OWNPROCESS = "Own Process";
		public const string SHAREPROCESS = "Share Process";
		public const string INTERACTIVEPROCESS = "Interactive Process";
	}
}
