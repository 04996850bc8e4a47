using System;

namespace WorkTracer.DevClient
{
	/// <summary>
	/// The names of the icons the import windows load (Tools.LoadIconFromResource).
	/// </summary>
	public class MDIConstants
	{
		public const string IconServer = "IconServer";
		public const string IconServerFolder = "IconServerFolder";
		public const string IconPrinter = "IconPrinter";
	}
}
