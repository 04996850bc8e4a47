using System;

namespace WorkTracer
{
	/// <summary>
	/// String helper of the code's string hiding: hands its argument back unchanged.
	/// </summary>
	public class StringDecoder
	{
		public static string Decode(string str)
		{
			return str;
		}
	}
}
