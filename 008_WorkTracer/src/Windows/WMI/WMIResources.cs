using System;

namespace WorkTracer.Windows.WMI
{
	/// <summary>
	/// WMICommon's message texts; a text with no translation is its key.
	/// </summary>
	public class MessagesResource
	{
		public static string BadHost1 { get { return Tools.Translate("BadHost1"); } }
		public static string CheckterFailedByCheckterFailed { get { return Tools.Translate("CheckterFailedByCheckterFailed"); } }
		public static string CheckterFailedByConnect { get { return Tools.Translate("CheckterFailedByConnect"); } }
		public static string CheckterFailedByException { get { return Tools.Translate("CheckterFailedByException"); } }
		public static string CheckterFailedByWMI { get { return Tools.Translate("CheckterFailedByWMI"); } }
		public static string CheckterRefuss { get { return Tools.Translate("CheckterRefuss"); } }
		public static string Err { get { return Tools.Translate("Err"); } }
		public static string ErrorCode { get { return Tools.Translate("ErrorCode"); } }
		public static string ErrorCodeHelp { get { return Tools.Translate("ErrorCodeHelp"); } }
		public static string QuotedPrintable { get { return Tools.Translate("QuotedPrintable"); } }
		public static string QuotedPrintable2 { get { return Tools.Translate("QuotedPrintable2"); } }
		public static string ServerAlreadyCheckterFailed { get { return Tools.Translate("ServerAlreadyCheckterFailed"); } }
		public static string User { get { return Tools.Translate("User"); } }
		public static string Ver126 { get { return Tools.Translate("Ver126"); } }
		public static string WMIdoesnotexist { get { return Tools.Translate("WMIdoesnotexist"); } }
	}

	/// <summary>
	/// The keys of the "name=value" records that WMICommon.MergeList reads and writes.
	/// </summary>
	public class UserInterfaceResource
	{
		public const string BID = "BID";
		public const string ClientId = "ClientId";
		public const string Code = "Code";
		public const string Conclusion = "Conclusion";
		public const string Date = "Date";
		public const string Host = "Host";
		public const string Name = "Name";
		public const string OS = "OS";
		public const string PID = "PID";
	}

	/// <summary>
	/// WMICommon's fixed values: the title of its messages and the marks MergeList puts on records.
	/// </summary>
	public class ConstResource
	{
		public static string FormTitle { get { return Tools.Translate("FormTitle"); } }
		/// <summary>Compared with a record's Conclusion in lower case.</summary>
		public const string OK = "ok";
		/// <summary>The line that marks a merged record as concluded.</summary>
		public const string HeaderOK = UserInterfaceResource.Conclusion + "=" + OK + "\n";
		public const string MirrorHeader0 = "MirrorHeader0";
		public const string MirrorHeader1 = "MirrorHeader1";
		public const string mirrorDir1 = "mirrorDir1";
	}
}
