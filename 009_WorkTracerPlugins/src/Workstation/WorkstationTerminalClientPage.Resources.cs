namespace WorkTracerPlugins.Workstation
{
	/// <summary>The text and image keys of the terminal client page.</summary>
	public class resources
	{
		public const string TERMINAL_SERVICES_PLUGIN_TITLE = "TERMINAL_SERVICES_PLUGIN_TITLE";
		public const string TERMINAL_SERVICES_CONNECT_ERROR = "TERMINAL_SERVICES_CONNECT_ERROR";
		public const string LABEL_INFORMATION = "LABEL_INFORMATION";
		public const string EQUIPMENT_IMAGE16 = "EQUIPMENT_IMAGE16";
	}
}
