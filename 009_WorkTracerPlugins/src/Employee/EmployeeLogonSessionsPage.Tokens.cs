namespace WorkTracerPlugins.Employee
{
	/// <summary>
	/// The keys and text pieces of the logon sessions page: text and image keys (a text with no
	/// translation is its key), the keys of the session records (the names WMISession writes, User
	/// among them, and State, which only terminal session records hold), the session states as the sessions
	/// report names them, and the report file extensions.
	/// </summary>
	public class Tokens
	{
		public const string BUTTON_REFRESH = "BUTTON_REFRESH";
		public const string HTM = ".htm";
		public const string HTML = ".html";
		public const string IMAGE_EMPLOYEE_LOGON_SESSION_LOCAL_ACTIVE = "IMAGE_EMPLOYEE_LOGON_SESSION_LOCAL_ACTIVE";
		public const string IMAGE_EMPLOYEE_LOGON_SESSION_LOCAL_INACTIVE = "IMAGE_EMPLOYEE_LOGON_SESSION_LOCAL_INACTIVE";
		public const string IMAGE_EMPLOYEE_LOGON_SESSION_REMOTE_ACTIVE = "IMAGE_EMPLOYEE_LOGON_SESSION_REMOTE_ACTIVE";
		public const string IMAGE_EMPLOYEE_LOGON_SESSION_REMOTE_INACTIVE = "IMAGE_EMPLOYEE_LOGON_SESSION_REMOTE_INACTIVE";
		public const string IMAGE_EMPLOYEE_LOGON_SESSION_STATE_CONNECTED = "IMAGE_EMPLOYEE_LOGON_SESSION_STATE_CONNECTED";
		public const string IMAGE_EMPLOYEE_LOGON_SESSION_STATE_DISCONNECTED = "IMAGE_EMPLOYEE_LOGON_SESSION_STATE_DISCONNECTED";
		public const string MHT = ".mht";
		public const string MHTML = ".mhtml";
		public const string PLUGIN_LOGON_SESSIONS_DESCRIPTION = "PLUGIN_LOGON_SESSIONS_DESCRIPTION";
		public const string PLUGIN_LOGON_SESSIONS_IMAGE = "PLUGIN_LOGON_SESSIONS_IMAGE";
		public const string PLUGIN_LOGON_SESSIONS_LOGIN_TIME = "PLUGIN_LOGON_SESSIONS_LOGIN_TIME";
		public const string PLUGIN_LOGON_SESSIONS_NAME = "PLUGIN_LOGON_SESSIONS_NAME";
		public const string PLUGIN_LOGON_SESSIONS_NAME_SUFFIX = "";
		public const string PLUGIN_LOGON_SESSIONS_REPORT_TITLE = "PLUGIN_LOGON_SESSIONS_REPORT_TITLE";
		public const string PLUGIN_LOGON_SESSIONS_STATE = "PLUGIN_LOGON_SESSIONS_STATE";
		public const string PLUGIN_LOGON_SESSIONS_TYPE = "PLUGIN_LOGON_SESSIONS_TYPE";
		public const string PLUGIN_LOGON_SESSIONS_WORKSTATION = "PLUGIN_LOGON_SESSIONS_WORKSTATION";
		public const string RTF = ".rtf";
		public const string SAVE_FILE_DIALOG_EXPORT_LOG_ON_SESSION = "MHTML (*.mht)|*.mht|HTML (*.html)|*.html|XML (*.xml)|*.xml|RTF (*.rtf)|*.rtf|Excel (*.xls)|*.xls";
		public const string STATE_ACTIVE = "Active";
		public const string STATE_ACTIVE_DESCRIPTION = "STATE_ACTIVE_DESCRIPTION";
		public const string STATE_CLOSED = "Closed";
		public const string STATE_CONNECTED = "Connected";
		public const string STATE_CONNECT_QUERIED = "ConnectQuery";
		public const string STATE_CONNECT_QUERIED_DESCRIPTION = "STATE_CONNECT_QUERIED_DESCRIPTION";
		public const string STATE_DISCONNECTED = "Disconnected";
		public const string STATE_DOWN = "Down";
		public const string STATE_ERROR = "Error";
		public const string STATE_IDLE = "Idle";
		public const string STATE_INIT = "Init";
		public const string STATE_LISTEN = "Listen";
		public const string STATE_LISTEN_DESCRIPTION = "STATE_LISTEN_DESCRIPTION";
		public const string STATE_RESET = "Reset";
		public const string STATE_SHADOW = "Shadow";
		public const string STATE_SHADOW_DESCRIPTION = "STATE_SHADOW_DESCRIPTION";
		public const string STATE_UNKNOWN = "Unknown";
		public const string S_COMMA = ", ";
		public const string S_ITEM_CONNECT_TYPE = "LogonType";
		public const string S_ITEM_LOGIN_TIME = "StartTime";
		public const string S_ITEM_SEPARATOR = "\n";
		public const string S_ITEM_SESSION_NAME = "Name";
		public const string S_ITEM_STATE = "State";
		public const string S_ITEM_STATE_DESCRIPTION = "Description";
		public const string S_ITEM_USER_NAME = "User";
		public const string S_LIST_IS_EMPTY = "S_LIST_IS_EMPTY";
		public const string S_LIST_UPDATED_DATE_PREFIX = "";
		public const string S_MHTML = ".mht";
		public const string S_SESSIONS = "Sessions";
		public const string S_SPACE = " ";
		public const string S_UNDERSCORE = "_";
		public const string S_ZAP23 = "\t";
		public const string XLS = ".xls";
		public const string XML = ".xml";
	}
}
