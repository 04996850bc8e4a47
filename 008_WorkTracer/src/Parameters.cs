using System;

namespace WorkTracerObjects
{
	/// <summary>
	/// Names of the environment the program reads.
	/// </summary>
	public class Parameters
	{
		/// <summary>The variable naming the folder Kernel falls back to when it can't make its own data folder.</summary>
		public const string WorkTracerLog = "TEMP";
	}
}
