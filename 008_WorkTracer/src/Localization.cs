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
	/// The strings of the report menus by key; a key with no string is handed back (translated).
	/// The file types and the frame of the report document are fixed values, not texts.
	/// </summary>
	public class L
	{
		public class R
		{
			private static readonly System.Collections.Hashtable values = new System.Collections.Hashtable();

			static R()
			{
				// the extensions the employee report menu tells its files apart by
				values["FileExtensionXml"] = ".xml";
				values["FileExtensionHtml"] = ".html";
				values["FileExtensionHtm"] = ".htm";
				values["FileExtensionMhtml"] = ".mhtml";
				values["FileExtensionMht"] = ".mht";
				values["FileExtensionDoc"] = ".doc";
				values["FileExtensionXls"] = ".xls";
				values["FmMain_ReportFilesFilter"] = "HTML (*.html)|*.html;*.htm|MHTML (*.mht)|*.mht;*.mhtml|XML (*.xml)|*.xml|Word (*.doc)|*.doc|Excel (*.xls)|*.xls";
				values["DlgCustomReportReportTitleDelimiter"] = "_";
				values["DlgCustomReportReportTitleFormat"] = ".html";
				// the document frame that Report.MakeXmlReportFromListView writes around a report
				values["XmlHeader"] = "<html><head><title xmlns=\"http://www.w3.org/1999/xhtml\">";
				values["XmlHeaderBetween1"] = "</title></head><body xmlns=\"http://www.w3.org/1999/xhtml\"><div id=\"ps/content/перечень_работ\"><div id=\"ps/content/перечень_работ.содержание\"><div>";
				values["XmlHeaderBetween2"] = "</div>";
				values["XmlFooter"] = "</div></div><div ps-section=\"ps/footer\">";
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
