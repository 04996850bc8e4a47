using System;
using System.Drawing;

namespace WorkTracer.Localization
{
	/// <summary>
	/// The texts and images of the program by key, through Tools: a text with no translation is its key.
	/// </summary>
	public class Resources
	{
		/// <summary>Texts by key.</summary>
		public class TextTable
		{
			public string this[string key]
			{
				get { return Tools.Translate(key); }
			}
		}

		/// <summary>Images by name.</summary>
		public class ImageTable
		{
			public Image this[string name]
			{
				get { return Tools.GetImage(name); }
			}
		}

		public static readonly TextTable Dictionary = new TextTable();
		public static readonly ImageTable Images = new ImageTable();

		public static string GetString(string key)
		{
			return Tools.Translate(key);
		}

		public static Image GetImage(string name)
		{
			return Tools.GetImage(name);
		}
	}

	public class Text
	{
		public static string Get(string key)
		{
			return Tools.Translate(key);
		}
	}
}

namespace WorkTracer
{
	/// <summary>
	/// The strings of the report menus by key; a key with no string is handed back.
	/// </summary>
	public class L
	{
		public class R
		{
			public static string Get(string key)
			{
				return Tools.Translate(key);
			}
		}
	}
}
