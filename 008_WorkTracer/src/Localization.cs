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
	/// The strings of the report menus by key; a key with no string is translated (the file types and the file
	/// filter are in the text table). The frame of the report document is a fixed value, not a text.
	/// </summary>
	public class L
	{
		public class R
		{
			private static readonly System.Collections.Hashtable values = new System.Collections.Hashtable();

			static R()
			{
				// the document frame that Report.MakeXmlReportFromListView writes around a report; the plugins' reports
				// are HTML (and XML) documents, not parts of this one, so the frame carries them as text
				values["XmlHeader"] = "<html><head><title xmlns=\"http://www.w3.org/1999/xhtml\">";
				values["XmlHeaderBetween1"] = "</title></head><body xmlns=\"http://www.w3.org/1999/xhtml\"><div id=\"ps/content/перечень_работ\"><div id=\"ps/content/перечень_работ.содержание\"><div>";
				values["XmlHeaderBetween2"] = "</div><![CDATA[";
				values["XmlFooter"] = "]]></div></div><div ps-section=\"ps/footer\">";
				values["XmlFooter2"] = "</div>";
				values["XmlFooterEnd"] = "</body></html>";
			}

			public static string Get(string key)
			{
				string value = key == null ? null : values[key] as string;
				return value ?? Tools.Translate(key);
			}
		}
	}
}
