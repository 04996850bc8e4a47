using System;

namespace WorkTracer
{
	/// <summary>
	/// The parts of the command line that Process cuts away to find the program's own file.
	/// </summary>
	public class CommonResourceBase
	{
		public const string ExpansionExecution = ".exe";
		public const string ApplicationArgList = "\"";
		/// <summary>The separator of the lines of a "name=value" record.</summary>
		public const string ApplicationSpace = "\n";
	}
}
