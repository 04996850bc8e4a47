namespace WorkTracerPlugins.Workstation
{
	/// <summary>
	/// The keys of a custom value record ("Name=…\nType=…\nValue=…\nValueType=…\n") that the custom values page
	/// writes and reads, and that CyraTia.DataBase.Workstation.CommonCustomSettings reads by "Name" and "Value".
	/// </summary>
	internal static class ItemValue
	{
		public const string Name = "Name=";
		public const string Type = "Type=";
		public const string ValueStr = "Value=";
		public const string ValueType = "ValueType=";
	}
}
