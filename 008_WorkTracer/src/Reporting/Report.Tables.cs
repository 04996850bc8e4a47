namespace WorkTracer.Reporting
{
	/// <summary>
	/// The HTML pieces a workstation report is put together from: a block per workstation (its header and a row per
	/// item), then the legend with the item icons. Each %…% mark is replaced by the report.
	/// </summary>
	public partial class Report
	{
		public const string WS_HEADER_TYPE = "%WS_TYPE%";
		public const string WS_HEADER_TYPETEXT = "%WS_TYPETEXT%";
		public const string WS_HEADER_COLSPAN = "%WS_COLSPAN%";
		public const string WS_HEADER_NAME = "%WS_NAME%";
		public const string WS_HEADER_CODE = "%WS_CODE%";
		public const string WS_HEADER_DNSNAME = "%WS_DNSNAME%";
		public const string WS_HEADER_ADDRESSNAME = "%WS_ADDRESSNAME%";
		public const string WS_HEADER_ADDRESS = "%WS_ADDRESS%";
		public const string WS_HEADER_DESCRIPTION_NAME = "%WS_DESCRIPTION_NAME%";
		public const string WS_HEADER_CONTENT = "%WS_CONTENT%";
		public const string WS_HEADER = "<table class='" + WS_HEADER_TYPE + "' width='100%'>"
			+ "<tr><th colspan=" + WS_HEADER_COLSPAN + ">" + WS_HEADER_TYPETEXT + " " + WS_HEADER_NAME + " (" + WS_HEADER_CODE + ") " + WS_HEADER_DNSNAME + "</th></tr>"
			+ "<tr><td colspan=" + WS_HEADER_COLSPAN + ">" + WS_HEADER_ADDRESSNAME + ": " + WS_HEADER_ADDRESS + " " + WS_HEADER_DESCRIPTION_NAME + "</td></tr>"
			+ WS_HEADER_CONTENT + "</table>";

		public const string TABLE_ICON = "%TABLE_ICON%";
		public const string TABLE_NAME = "%TABLE_NAME%";
		public const string TABLE_VERSION = "%TABLE_VERSION%";
		public const string TABLE_DESCRIPTION = "%TABLE_DESCRIPTION%";
		public const string TABLE_DETAIL = "%TABLE_DETAIL%";
		public const string TABLE_ROW = "<tr><td>" + TABLE_ICON + "</td><td>" + TABLE_NAME + "</td><td>" + TABLE_VERSION + "</td><td>" + TABLE_DESCRIPTION + "</td>" + TABLE_DETAIL + "</tr>";

		public const string TABLE_EMPTY_VALUE = "%TABLE_EMPTY_VALUE%";
		public const string TABLE_EMPTY_COLSPAN = "%TABLE_EMPTY_COLSPAN%";
		public const string TABLE_EMPTY = "<tr><td colspan=" + TABLE_EMPTY_COLSPAN + ">" + TABLE_EMPTY_VALUE + "</td></tr>";

		public const string TABLE_BASE64_TYPE = "%TABLE_BASE64_TYPE%";
		public const string TABLE_BASE64_DATA = "%TABLE_BASE64_DATA%";
		public const string TABLE_BASE64 = "<img width=16 align=absmiddle title='" + TABLE_BASE64_TYPE + "' src='data:image/bmp;base64," + TABLE_BASE64_DATA + "'>";

		public const string TABEL_HEADER = "<div class='Legend'>";
		public const string TABLE_FOOTER = "</div>";
	}
}
