using System;
using System.Drawing;
using System.Windows.Forms;

// The text and image front-ends of the console's pages: each hands on to 凃, the console's translation
// and image class. A text with no translation comes back as the key it was given.

namespace WorkTracerConsole
{
	internal class StringLibrary
	{
		internal static string SafeDelayedStringConvert(string key)
		{
			return 凃.Translate(key);
		}

		internal static void SafeDelayedStringConvert(Control ctrl)
		{
			凃.Translate(ctrl);
		}

		internal static void SafeDelayedStringConvert(Menu menu)
		{
			凃.Translate(menu);
		}

		/// <summary>The text escaped for a rich text document.</summary>
		internal static string ToRtf(string text)
		{
			return WorkTracer.Tools.Language.LanguageRtf(text);
		}
	}

	internal class WorkTracerResources
	{
		internal static readonly WorkTracerResources Instance = new WorkTracerResources();

		internal Image GetImageByKey(string key)
		{
			return 凃.GetCachedImage(key);
		}
	}
}

namespace WorkTracerConsole.Html
{
	/// <summary>The pieces of the HTML table that the pages copy to the clipboard.</summary>
	internal class HtmlClip
	{
		internal const string Header = "<html><body><table>";
		internal const string RowBegin = "<tr>";
		internal const string CollumnBegin = "<td>";
		internal const string CollumnEnd = "</td>";
		internal const string RowEnd = "</tr>";
		internal const string Footer = "</table></body></html>";
	}
}
