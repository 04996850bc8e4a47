using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using WorkTracer;

// The localisation front-ends that the plugin files call under their own names, each handing on
// to the program's one translation (Tools): a text with no translation is the key it is given.

namespace WorkTracerPlugins
{
	public class LanguagePack
	{
		public static string ToString(string key)
		{
			return Tools.Translate(key);
		}

		public static Image ToMessageIcon(string name)
		{
			return Tools.GetImage(name);
		}
	}
	public class LanguageManager
	{
		public static string G(string key)
		{
			return Tools.Translate(key);
		}

		public static string Get(string key)
		{
			return Tools.Translate(key);
		}

		public static string TranslateString(string key)
		{
			return Tools.Translate(key);
		}

		public static string GetMessage(string key)
		{
			return Tools.Translate(key);
		}

		public static Image GetImage(string name)
		{
			return Tools.GetImage(name);
		}

		public static Image GetImageFromResources(string name)
		{
			return Tools.GetImage(name);
		}

		public static int GetRandom()
		{
			return Language.GetRandomInteger();
		}

		public static Image GetImgFromRes(string name)
		{
			return Tools.GetImage(name);
		}

		/// <summary>The bytes of the resource embedded under the name; null where the program holds none.</summary>
		public static byte[] GetFileFromRes(string name)
		{
			return Tools.ReadBytes(name);
		}

		public static byte[] GetFile(string name)
		{
			return Tools.ReadBytes(name);
		}

		public static byte[] GetScript(string name)
		{
			return Tools.ReadBytes(name);
		}

		/// <summary>The bytes of the file of that name beside the program; null where there is none.</summary>
		public static byte[] GetFileFromAppDir(string name)
		{
			string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
			return File.Exists(path) ? File.ReadAllBytes(path) : null;
		}
	}

	public class Resource
	{
		public const string ResWorkstationUsersReportImg = "WorkstationUsersReport";

		public static string GetString(string key)
		{
			return Tools.Translate(key);
		}

		public static string GetValue(string key)
		{
			return Tools.Translate(key);
		}

		public static Image Get(string name)
		{
			return Tools.GetImage(name);
		}

		public static Image GetImage(string name)
		{
			return Tools.GetImage(name);
		}

		/// <summary>The bytes of the resource embedded under the name; null where the program holds none.</summary>
		public static byte[] Read(string name)
		{
			return Tools.ReadBytes(name);
		}

		public static byte[] ReadBinary(string name)
		{
			return Tools.ReadBytes(name);
		}

		public static byte[] LoadResource(string name)
		{
			return Tools.ReadBytes(name);
		}

		public static byte[] LoadScript(string name)
		{
			return Tools.ReadBytes(name);
		}
	}

	public class PluginResources
	{
		public static readonly PluginResources Instance = new PluginResources();

		public string GetString(string key)
		{
			return Tools.Translate(key);
		}

		public Image GetImage(string name)
		{
			return Tools.GetImage(name);
		}

		/// <summary>The bytes of the resource embedded under the name; null where the program holds none.</summary>
		public byte[] GetBinary(string name)
		{
			return Tools.ReadBytes(name);
		}

		public byte[] GetEmbeddedBinary(string name)
		{
			return Tools.ReadBytes(name);
		}
	}

	public class Util
	{
		public class FS
		{
			public static string Lookup(string key)
			{
				return Tools.Translate(key);
			}

			public static Image LookupImage(string name)
			{
				return Tools.GetImage(name);
			}

			/// <summary>The bytes of the resource embedded under the name; null where the program holds none.</summary>
			public static byte[] LookupByte(string name)
			{
				return Tools.ReadBytes(name);
			}
		}
	}

	public class T
	{
		public static string _(string key)
		{
			return Tools.Translate(key);
		}

		public static Image GetImageFromCurrentAssembly(string name)
		{
			return Tools.GetImage(name);
		}

		/// <summary>The bytes of the resource embedded under the name; null where the program holds none.</summary>
		public static byte[] GetResource(string name)
		{
			return Tools.ReadBytes(name);
		}
	}

	/// <summary>
	/// The pages' texts and images; inside the plugins it stands before the database's Language
	/// table class, which the pages never mean.
	/// </summary>
	public class Language
	{
		private static readonly Random random = new Random();

		public static string Get(string key)
		{
			return Tools.Translate(key);
		}

		public static string T(string key)
		{
			return Tools.Translate(key);
		}

		public static Image GetImage(string name)
		{
			return Tools.GetImage(name);
		}

		/// <summary>Translates the text the control shows.</summary>
		public static void TL(Control control)
		{
			Tools.Language.DoControl(control);
		}

		public static int GetRandomInteger()
		{
			lock (random)
			{
				return random.Next();
			}
		}

		/// <summary>The text as RTF text: backslashes and braces escaped, other than ASCII as \uN?.</summary>
		public static string EscapeRtf(string text)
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

		public class Strings
		{
			public static string GetString(string key)
			{
				return Tools.Translate(key);
			}

			public static Image GetImage(string name)
			{
				return Tools.GetImage(name);
			}

			public static int GetRandomValue()
			{
				return GetRandomInteger();
			}

			/// <summary>Translates the texts of the menu's items.</summary>
			public static void TranslateContextMenu(Menu menu)
			{
				foreach (System.Windows.Forms.MenuItem item in menu.MenuItems)
				{
					item.Text = Tools.Translate(item.Text);
					TranslateContextMenu(item);
				}
			}
		}

		public class LanguageManager : WorkTracerPlugins.LanguageManager
		{
		}
	}

	/// <summary>The text keys of the employee messages menu.</summary>
	public class LNG
	{
		public const string EMPLOYEE_MESSAGES_MENU = "EMPLOYEE_MESSAGES_MENU";
		public const string EMPLOYEE_MESSAGES_MENU_SEND_UP = "EMPLOYEE_MESSAGES_MENU_SEND_UP";
		public const string PLUGIN_EMPLOYEE_MESSAGES_DESCRIPTION = "PLUGIN_EMPLOYEE_MESSAGES_DESCRIPTION";
	}

	public class Loc
	{
		public static string Get(string key)
		{
			return Tools.Translate(key);
		}

		public static Image GetImage(string name)
		{
			return Tools.GetImage(name);
		}

		public static Bitmap GetBitmap(string name)
		{
			return new Bitmap(Tools.GetImage(name));
		}
	}

	public class Locale
	{
		public static string GetText(string key)
		{
			return Tools.Translate(key);
		}
	}

	public class ML
	{
		/// <summary>The texts of the remote desktop properties dialog.</summary>
		public class Strings
		{
			public static string BUTTON_CANCEL { get { return Tools.Translate("BUTTON_CANCEL"); } }
			public static string BUTTON_OK { get { return Tools.Translate("BUTTON_OK"); } }
			public static string CHECKED_CONNECT_TO_SERVER_CONSOLE { get { return Tools.Translate("CHECKED_CONNECT_TO_SERVER_CONSOLE"); } }
			public static string DLG_TITLE { get { return Tools.Translate("DLG_TITLE"); } }
			public static string DOMAIN_NAME { get { return Tools.Translate("DOMAIN_NAME"); } }
			public static string GROUP_COLOR_DEPTH { get { return Tools.Translate("GROUP_COLOR_DEPTH"); } }
			public static string GROUP_DESKTOP_SIZE { get { return Tools.Translate("GROUP_DESKTOP_SIZE"); } }
			public static string LABEL_LARGER { get { return Tools.Translate("LABEL_LARGER"); } }
			public static string LABEL_SMALLER { get { return Tools.Translate("LABEL_SMALLER"); } }
			public static string PASSWORD { get { return Tools.Translate("PASSWORD"); } }
			public static string SERVER { get { return Tools.Translate("SERVER"); } }
			public static string TAB_PAGE_CONNECTION { get { return Tools.Translate("TAB_PAGE_CONNECTION"); } }
			public static string TAB_PAGE_DISPLAY { get { return Tools.Translate("TAB_PAGE_DISPLAY"); } }
			public static string TEXT_COLOR_DEPTH_HINT { get { return Tools.Translate("TEXT_COLOR_DEPTH_HINT"); } }
			public static string USER_NAME { get { return Tools.Translate("USER_NAME"); } }
			public static string VALUE_DESKTOP_SIZES_1 { get { return Tools.Translate("VALUE_DESKTOP_SIZES_1"); } }
			public static string VALUE_DESKTOP_SIZES_2 { get { return Tools.Translate("VALUE_DESKTOP_SIZES_2"); } }
			public static string VALUE_DESKTOP_SIZES_3 { get { return Tools.Translate("VALUE_DESKTOP_SIZES_3"); } }
			public static string VALUE_DESKTOP_SIZES_4 { get { return Tools.Translate("VALUE_DESKTOP_SIZES_4"); } }
			public static string VALUE_DESKTOP_SIZES_5 { get { return Tools.Translate("VALUE_DESKTOP_SIZES_5"); } }
		}
	}

	/// <summary>The table of the code's hidden strings: their values are hidden, so every entry is empty.</summary>
	public class ProjectData
	{
		public class SecStrings
		{
			public static readonly string[] SecStringTable = new string[67].Select(s => "").ToArray();
		}
	}

	public class Res
	{
		public static string GetString(string key)
		{
			return Tools.Translate(key);
		}

		public static Bitmap GetBitmap(string name)
		{
			return new Bitmap(Tools.GetImage(name));
		}
	}

	public class i18n
	{
		public static string _T(int id)
		{
			return Tools.Translate(id.ToString());
		}

		public static string _T(TextTable.ID id)
		{
			return Tools.Translate(id.ToString());
		}
	}

	public class TextTable
	{
		public enum ID
		{
			MenuPluginDnsLookup,
			PluginDnsLookup,
			MenuWorkstationPushSoftware,
			WorkstationPushSoftware
		}
	}
}

namespace WorkTracerPlugins.Localization
{
	public class Resources : WorkTracer.Localization.Resources
	{
	}

	public class Localizer : WorkTracer.Localization.Resources
	{
	}
}

namespace WorkTracerPlugins.Workstation
{
	public class Resources
	{
		public static string T(string key)
		{
			return Tools.Translate(key);
		}

		public static Image i(string name)
		{
			return Tools.GetImage(name);
		}
	}
}

namespace WorkTracerPlugins.Resources
{
	/// <summary>The text keys of the local users report.</summary>
	public class Strings
	{
		public const string WorkstationUsersReport_DisplayName = "WorkstationUsersReport_DisplayName";
		public const string Connecting = "Connecting";
		public const string FailedConnectToWS = "FailedConnectToWS";
		public const string Unchanged = "Unchanged";
		public const string Skipped = "Skipped";
		public const string UserName = "UserName";
		public const string Workstation = "Workstation";
		public const string Domains = "Domains";
		public const string Comment = "Comment";
		public const string NoLocalUsers = "NoLocalUsers";
		public const string UserNotLogged = "UserNotLogged";
		public const string BuiltinComment = "BuiltinComment";
		public const string GetUserAndGroups = "GetUserAndGroups";
		public const string NotConnectedToLocalUser = "NotConnectedToLocalUser";
		public const string QueriedLocalUserAndGroups = "QueriedLocalUserAndGroups";
	}

	/// <summary>
	/// The pieces of the local users report: per workstation a table whose header row holds the title,
	/// the workstation and the column names, then a row per user; the images, style and script follow
	/// as the other workstation reports add them.
	/// </summary>
	public class HTML
	{
		public const string WorkstationUserSprList = "<!--users-->";
		public const string BodyUser = "<table class='InfoTable Users'><tr><th>";
		public const string EmbededValue = "</th><th>";
		public const string BodyUserEnd = "</th></tr>" + WorkstationUserSprList + "</table>\n";
		public const string BodyUserAlter2 = "<tr><td colspan='6'>";
		public const string BodyUserAlter2End = "</td></tr>";
		public const string UserRow = "<tr";
		public const string Null = "";
		public const string UserEnabled = " class='Enabled'";
		public const string UserName = "><td colspan='2'>";
		public const string AccountName = "</td><td>";
		public const string SID = "</td><td>";
		public const string Domain = "</td><td>";
		public const string ShowReLogin = "</td><td>";
		public const string Comment = "</td></tr>";
		public const string BodyEnd = "";
		public const string Logo = "logo";
		public const string Header = "header";
		public const string ImageType = ".png";
		public const string ImageBase64 = "<img class='Resource' src='";
		public const string ImageName = "' data='";
		public const string Base64ImageValue = "' />";
		public const string Css = "wsusers.css";
		public const string CSSStylesheet = "<style class='Resource'>";
		public const string CssValue = "</style>";
		public const string Javascript = "wsusers.js";
		public const string JavascriptSrc = "<script class='Resource'>";
		public const string JavascriptValue = "</script>";
		public const string HTMLEnd = "";
	}
}

namespace Torbetra.Localization
{
	/// <summary>The IP scan dialog's texts, through the program's translation: a text with no translation is its key.</summary>
	public class StringLocalizer
	{
		public static readonly StringLocalizer Instance = new StringLocalizer();

		public string LocalizeString(string key)
		{
			return Tools.Translate(key);
		}

		/// <summary>Translates the text the control shows.</summary>
		public void LocalizeString(Control control)
		{
			Tools.Language.DoControl(control);
		}
	}
}

namespace Torbetra.Data
{
	/// <summary>The IP scan dialog's images by name.</summary>
	public class Configuration
	{
		public static readonly Configuration Instance = new Configuration();

		public Image CreateImageFromStringResourceReference(string name)
		{
			return Tools.GetImage(name);
		}
	}
}
