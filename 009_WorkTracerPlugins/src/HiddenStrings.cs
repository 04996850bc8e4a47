using System;
using System.Drawing;
using WorkTracer;

namespace 儺
{
	/// <summary>
	/// String helper of the code's string hiding: hands its argument back unchanged.
	/// </summary>
	public class 冾
	{
		public static string 循(string s)
		{
			return s;
		}
	}
}

namespace l
{
	/// <summary>
	/// Text, image and resource lookups of the code's string hiding, handed on to Tools:
	/// a text with no translation is its key.
	/// </summary>
	public class 冼
	{
		private static readonly Random random = new Random();

		public static string 徝(string key)
		{
			return Tools.Translate(key);
		}

		public static void 徝(System.Windows.Forms.Control control)
		{
			Tools.Language.DoControl(control);
		}

		public static Image 徘(string name)
		{
			return Tools.GetImage(name);
		}

		public static byte[] 徙(string name)
		{
			return Tools.ReadBytes(name);
		}

		public static byte[] 徛(string name)
		{
			return Tools.ReadBytes(name);
		}

		public static string 徣(string s)
		{
			return s;
		}

		public static int 御()
		{
			lock (random)
			{
				return random.Next();
			}
		}
	}
}
