namespace WorkTracerPlugins.Workstation
{
	/// <summary>
	/// The keys and text pieces of the network page: text and image keys, the keys of the adapter
	/// records that WMINetwork writes (Win32_NetworkAdapterConfiguration), the clipboard's RTF pieces
	/// and the report file extensions and save filter that the other workstation pages use.
	/// </summary>
	public class NetworkPageMessage
	{
		public const string CodeUI = "Network";
		public const string CodeTitle = "NetworkTitle";
		public const string CodeMenu = "NetworkMenu";
		public const string CodeName = "Network";
		public const string CodeAddressR = "IP Address";
		public const string CodeMAC = "Mac";
		public const string CodeBit = "Net mask";
		public const string CodeIPGate = "Gateway";
		public const string CodeCopy = "Copy";
		public const string CodeSave = "Save";
		public const string CodeReload = "Reload";
		public const string CodeReloadSave = "ReloadSave";
		public const string CodeFilter = "HTML (*.html)|*.html|MHTML (*.mht)|*.mht|XML (*.xml)|*.xml|Word (*.doc)|*.doc|Excel (*.xls)|*.xls";

		public const string KeyName = "Description";
		public const string KeyIP = "IPAddress";
		public const string KeyMAC = "MACAddress";
		public const string KeyBit = "IPSubnet";
		public const string KeyGateway = "DefaultIPGateway";

		public const string MsgNum = "";
		public const string MsgEnd = "";
		public const string MsgMark = " - ";
		public const string MsgLine = "\n";
		public const string MsgMinus = "-";
		public const string MsgSave = ".html";
		public const string MsgNoValue = "MsgNoValue";
		public const string MsgConnect = "Connect";
		public const string MsgNotConnect = "NotConnect";
		public const string WMIConnectError = "WMIConnectError";

		public const string RtfHeader = @"{\rtf1\ansi\deff0";
		public const string RtfLine = @"\par ";
		public const string RtfImageTabCaption = @"\tab ";
		public const string RtfItemCaption = "";
		public const string RtfTab = @"\tab ";
		public const string RtfTabStop = @"\tab ";
		public const string RtfEnd = "}";
		public const string TakeChar = "\t";
		public const string PutChar = "\r\n";

		public const string WorkTracerReportFileExtension = ".xml";
		public const string HtmlReportFileExtension = ".html";
		public const string HtmReportFileExtension = ".htm";
		public const string MimeHtmlReportFileExtension = ".mht";
		public const string MhtmlReportFileExtension = ".mhtml";
		public const string DocReportFileExtension = ".doc";
		public const string XlsReportFileExtension = ".xls";
	}
}
