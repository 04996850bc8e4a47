using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using WorkTracer.Reporting;

namespace WorkTracer
{
	/// <summary>
	/// Helpers the whole program shares: value lists, texts, images, report names and password encryption.
	/// </summary>
	public class Tools
	{
		#region Value lists ("name=value" entries joined by a separator)

		private const string SprListSeparator = "\n";

		public static string GetValueFromSprList(string list, string name)
		{
			return GetValueFromSprList(list, name, SprListSeparator);
		}

		public static string GetValueFromSprList(string list, string name, char separator)
		{
			return GetValueFromSprList(list, name, separator.ToString());
		}

		/// <summary>
		/// Finds the entry that starts with name (in any case, as WMI names are) and returns the rest of it, up to the separator.
		/// A '=', tab, ':' or space between name and value is skipped; a name that ends in its own delimiter
		/// (such as "Id0=" or " SID: ") is taken as it is.
		/// </summary>
		public static string GetValueFromSprList(string list, string name, string separator)
		{
			if (FastString.IsEmpty(list) || FastString.IsEmpty(name))
				return null;
			if (FastString.IsEmpty(separator))
				separator = SprListSeparator;
			bool nameHasDelimiter = IsSprDelimiter(name[name.Length - 1]) || name.StartsWith(separator);
			int index = -1;
			while ((index = list.IndexOf(name, index + 1, StringComparison.OrdinalIgnoreCase)) >= 0)
			{
				if (index > 0 && !nameHasDelimiter && (index < separator.Length || string.CompareOrdinal(list, index - separator.Length, separator, 0, separator.Length) != 0))
					continue;
				int start = index + name.Length;
				if (!nameHasDelimiter && start < list.Length)
				{
					if (IsSprDelimiter(list[start]))
						start++;
					else if (string.CompareOrdinal(list, start, separator, 0, separator.Length) != 0)
						continue;
				}
				int end = list.IndexOf(separator, start, StringComparison.Ordinal);
				return end < 0 ? list.Substring(start) : list.Substring(start, end - start);
			}
			return null;
		}

		private static bool IsSprDelimiter(char c)
		{
			return c == '=' || c == '\t' || c == ':' || c == ' ';
		}

		/// <summary>Sets the value of the entry "name=value", appending the entry if the list has none.</summary>
		public static string SetValueToSprList(string list, string name, string value)
		{
			if (FastString.IsEmpty(name))
				return list;
			string entry = name + "=" + value;
			string[] entries = (list ?? "").Split(new string[] { SprListSeparator }, StringSplitOptions.None);
			for (int i = 0; i < entries.Length; i++)
			{
				if (entries[i] == name || entries[i].StartsWith(name + "=", StringComparison.Ordinal))
				{
					entries[i] = entry;
					return string.Join(SprListSeparator, entries);
				}
			}
			if (FastString.IsEmpty(list))
				return entry + SprListSeparator;
			if (!list.EndsWith(SprListSeparator))
				list += SprListSeparator;
			return list + entry + SprListSeparator;
		}

		public static string HtmlEncodeStringList(string[] list)
		{
			return Report.HtmlEncodeStringList(list);
		}

		public static string[] HtmlDecodeStringList(string s)
		{
			return Report.HtmlDecodeStringList(s);
		}

		#endregion

		#region Texts

		private static CultureInfo appCulture = CultureInfo.CurrentCulture;

		/// <summary>The culture the program's texts are in.</summary>
		public static CultureInfo AppCulture
		{
			get { return appCulture; }
		}

		public static void TrSetLanguage(CultureInfo culture)
		{
			appCulture = culture;
		}

		/// <summary>The program's text table (Texts.resx): the texts the code needs in a given form.</summary>
		private static readonly System.Resources.ResourceManager texts = new System.Resources.ResourceManager("WorkTracer.Texts", typeof(Tools).Assembly);

		/// <summary>The program's one translation front-end: the text table's text, else the key.</summary>
		public static string Translate(string key)
		{
			return (key == null ? null : texts.GetString(key, CultureInfo.InvariantCulture)) ?? key;
		}

		public static string LoadString(string key)
		{
			return Translate(key);
		}

		public static string GetResString(string key)
		{
			return Translate(key);
		}

		public static string getString(string key)
		{
			return Translate(key);
		}

		public static string TransString(string key)
		{
			return Translate(key);
		}

		public static string 毳(string key)
		{
			return Translate(key);
		}

		public static string Tr(string key)
		{
			return Translate(key);
		}

		public static string LoadStringResource(string key)
		{
			return Translate(key);
		}

		public static string mlsDefaultToken(string key)
		{
			return Translate(key);
		}

		public static string LangStr(string key)
		{
			return Translate(key);
		}

		public static string multilanguage(string key)
		{
			return Translate(key);
		}

		public static string getNameSpaceOfClass(string className)
		{
			return Translate(className);
		}

		/// <summary>A number the program keeps among its texts; -1 where it has none.</summary>
		public static int LoadInt(string key)
		{
			int value;
			return int.TryParse(LoadString(key), out value) ? value : -1;
		}

		/// <summary>The text without its '&amp;' shortcut marks ("&amp;&amp;" stays a single '&amp;').</summary>
		public static string GetHideShortcutText(string text)
		{
			if (text == null)
				return null;
			return text.Replace("&&", "\0").Replace("&", "").Replace("\0", "&");
		}

		/// <summary>The width in pixels of the text, shortcut marks left out, in the default font.</summary>
		public static int GetShortcutTextWidth(string text)
		{
			return TextRenderer.MeasureText(GetHideShortcutText(text) ?? "", Control.DefaultFont).Width;
		}

		public static string CrLfToBreak(string text)
		{
			if (text == null)
				return null;
			return text.Replace("\r\n", "<br/>").Replace("\n", "<br/>");
		}

		public static string XmlEncode(string text)
		{
			return XmlTools.XmlEncode(text);
		}

		/// <summary>The texts and images of the pages, through the same translation.</summary>
		public class Language
		{
			public static string Translate(string key)
			{
				return Tools.Translate(key);
			}

			public static string GetString(string key)
			{
				return Tools.Translate(key);
			}

			public static Image GetImage(string name)
			{
				return Tools.GetImage(name);
			}

			public static void Translate(Control control)
			{
				DoControl(control);
			}

			/// <summary>Translates the text a control or menu item shows.</summary>
			public static void DoControl(System.ComponentModel.Component item)
			{
				Control control = item as Control;
				if (control != null)
					control.Text = Tools.Translate(control.Text);
				System.Windows.Forms.MenuItem menuItem = item as System.Windows.Forms.MenuItem;
				if (menuItem != null)
					menuItem.Text = Tools.Translate(menuItem.Text);
			}

			/// <summary>The text written for a rich text document: backslash and braces escaped, other than ASCII as \uN?.</summary>
			public static string LanguageRtf(string text)
			{
				if (text == null)
					return null;
				StringBuilder rtf = new StringBuilder();
				foreach (char c in text)
				{
					if (c == '\\' || c == '{' || c == '}')
						rtf.Append('\\').Append(c);
					else if (c > 127)
						rtf.Append("\\u").Append((int)(short)c).Append('?');
					else
						rtf.Append(c);
				}
				return rtf.ToString();
			}
		}

		#endregion

		#region Images

		/// <summary>
		/// An image embedded in the program under the given name; a blank placeholder where the program holds none.
		/// </summary>
		public static Image GetImage(string name)
		{
			Image image = FastString.IsEmpty(name) ? null : ResourceLoader.GetImage(name);
			return image ?? new Bitmap(16, 16);
		}

		public static Image getImage(string name)
		{
			return GetImage(name);
		}

		public static Image 毫(string name)
		{
			return GetImage(name);
		}

		public static Image GetIconImage(string name)
		{
			return GetImage(name);
		}

		public static Image ImageFromResource(string name)
		{
			return GetImage(name);
		}

		public static Image LoadBitmap(string name)
		{
			return GetImage(name);
		}

		public static Image LoadImage(string name)
		{
			return GetImage(name);
		}

		public static Image LoadIcon(string name)
		{
			return GetImage(name);
		}

		public static Image LoadIconFromResource(string name)
		{
			return GetImage(name);
		}

		public static Image LargeImageEx(string name)
		{
			return GetImage(name);
		}

		public static Image mayaku(string name)
		{
			return GetImage(name);
		}

		/// <summary>An image from its text form (Base64); a blank placeholder where the text holds none.</summary>
		public static Image FromString(string text)
		{
			try
			{
				using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(text)))
				{
					return new Bitmap(Image.FromStream(stream));
				}
			}
			catch (Exception)
			{
				return new Bitmap(16, 16);
			}
		}

		/// <summary>The bytes of the resource embedded under the name; null where the program holds none.</summary>
		public static byte[] BytesEx(string name)
		{
			return ResourceLoader.GetBytes(name);
		}

		public static byte[] ReadBytes(string name)
		{
			return ResourceLoader.GetBytes(name);
		}

		/// <summary>The text of the resource embedded under the name; null where the program holds none.</summary>
		public static string ReadString(string name)
		{
			return ResourceLoader.GetString(name);
		}

		/// <summary>The colour made lighter (amount &gt; 0) or darker (amount &lt; 0).</summary>
		public static Color ColorModif(Color color, int amount)
		{
			return Torbetra.Windows.ColorHelper.GetDeltaColor(color, amount);
		}

		/// <summary>A new bitmap of the given size holding the image.</summary>
		public static Image ScaleImage(int width, int height, Image image)
		{
			if (image == null || width <= 0 || height <= 0)
				return null;
			Bitmap bitmap = new Bitmap(width, height);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.InterpolationMode = InterpolationMode.HighQualityBicubic;
				g.DrawImage(image, 0, 0, width, height);
			}
			return bitmap;
		}

		#endregion

		private static System.Random random = new System.Random();

		public static int Random()
		{
			lock (random) { return random.Next(); }
		}

		/// <summary>Milliseconds since the system started, never negative.</summary>
		public static int GetTickCount()
		{
			return Environment.TickCount & int.MaxValue;
		}

		/// <summary>Today's date, the date the program's sessions run on.</summary>
		public static DateTime GetDateFromSessions()
		{
			return DateTime.Now;
		}

		/// <summary>The time stamp that begins the file name of a saved report.</summary>
		public static string GetTimeForReport()
		{
			return DateTime.Now.ToString("yyyyMMdd_HHmmss");
		}

		#region Passwords

		/// <summary>Encrypts text with key; the result is printable text.</summary>
		public static string EncryptPassword(string text, string key)
		{
			if (text == null)
				return null;
			return Torbetra.Web.TextCipher.Encrypt(text, key ?? "", null);
		}

		/// <summary>Decrypts what EncryptPassword made with the same key; "" if it can't.</summary>
		public static string DecryptPassword(string text, string key)
		{
			if (text == null)
				return null;
			try
			{
				return Torbetra.Web.TextCipher.Decrypt(text, key ?? "", null);
			}
			catch (Exception)
			{
				return "";
			}
		}

		#endregion
	}
}
