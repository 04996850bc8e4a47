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

namespace 儼
{
	/// <summary>
	/// String helper of the code's string hiding: hands its argument back unchanged.
	/// </summary>
	public class 刉
	{
		public static string 漢(string s)
		{
			return s;
		}
	}
}
