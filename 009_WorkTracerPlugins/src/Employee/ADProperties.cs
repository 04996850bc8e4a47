namespace WorkTracerPlugins.Employee
{
	/// <summary>
	/// The employee's directory entries as the directory import keeps them (temp setting "ADProperties",
	/// one "name value|name value|..." record per entry), and the names read from them.
	/// </summary>
	public class AD
	{
		public const string t1 = "ADProperties";
		public const string a13 = "name";
		public const string a4 = "pwdmod";
		public const string a9 = "expire";
		public const string a12 = "a12";
		public const string a2 = "a2";
	}

	public class AutoDetection
	{
		public const string s25 = "s25";
	}
}
