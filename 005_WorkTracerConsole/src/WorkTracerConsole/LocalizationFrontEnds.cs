using System;
using System.Drawing;
using System.Windows.Forms;

// The console's translation front-ends: each hands on to 凃, the console's translation and image class.
// A text with no translation comes back as the key it was given.

namespace WorkTracerConsole
{
	internal class AssemblyResources
	{
		internal static Bitmap GetBitmap(string name)
		{
			return 凃.GetCachedImage(name) as Bitmap;
		}

		internal static Icon GetIcon(string name, int size)
		{
			return 凃.GetIcon(name, size);
		}

		internal static string GetTitle(string key)
		{
			return 凃.Translate(key);
		}

		internal static void GetTitle(Control ctrl)
		{
			凃.Translate(ctrl);
		}

		internal static void GetTitle(Menu menu)
		{
			凃.Translate(menu);
		}
	}

	internal class ConfigLocalization
	{
		internal static string GetText(string key)
		{
			return 凃.Translate(key);
		}

		internal static Image GetImage(string name)
		{
			return 凃.GetCachedImage(name);
		}
	}

	internal class LocalText
	{
		internal static string Translate(string key)
		{
			return 凃.Translate(key);
		}

		internal static void Translate(Control ctrl)
		{
			凃.Translate(ctrl);
		}

		internal static void Translate(Menu menu)
		{
			凃.Translate(menu);
		}

		internal static Image GetImage(string name)
		{
			return 凃.GetCachedImage(name);
		}
	}

	internal class Localization
	{
		internal static string Translate(string key)
		{
			return 凃.Translate(key);
		}

		internal static string GetText(string key)
		{
			return 凃.Translate(key);
		}

		internal static Image GetImage(string name)
		{
			return 凃.GetCachedImage(name);
		}
	}

	internal class LanguageExChange
	{
		internal static string GetSysString(string key)
		{
			return 凃.Translate(key);
		}
	}

	internal class Messages
	{
		internal static string MSG_INTERNET_SEND_TEXT1
		{
			get { return 凃.Translate("MSG_INTERNET_SEND_TEXT1"); }
		}

		internal static string MSG_INTERNET_SEND_TEXT2
		{
			get { return 凃.Translate("MSG_INTERNET_SEND_TEXT2"); }
		}
	}
}

namespace WorkTracerConsole.I18N
{
	internal enum IconeTypeKiwi
	{
		plugin,
		employeeplugin
	}

	/// <summary>
	/// The keys of the employee editor's texts.
	/// </summary>
	internal class I18NKeyKiwi
	{
		internal const string Absenteeism = "Absenteeism";
		internal const string AddonManager = "AddonManager";
		internal const string Administrator = "Administrator";
		internal const string AllFiles = "AllFiles";
		internal const string BaseInfo = "BaseInfo";
		internal const string Boy = "Boy";
		internal const string BranchManager = "BranchManager";
		internal const string Company = "Company";
		internal const string Depiction = "Depiction";
		internal const string Dept = "Dept";
		internal const string DownLoad = "DownLoad";
		internal const string Email = "Email";
		internal const string Employee = "Employee";
		internal const string FirstName = "FirstName";
		internal const string Free = "Free";
		internal const string Gender = "Gender";
		internal const string Girl = "Girl";
		internal const string LastName = "LastName";
		internal const string Leave = "Leave";
		internal const string Logon = "Logon";
		internal const string NotSet = "NotSet";
		internal const string Office = "Office";
		internal const string OfficeManager = "OfficeManager";
		internal const string Outsourcing = "Outsourcing";
		internal const string PleaseSelectCurrentEmployeeImage = "PleaseSelectCurrentEmployeeImage";
		internal const string Post = "Post";
		internal const string Qq = "Qq";
		internal const string Status = "Status";
		internal const string UpLoad = "UpLoad";
		internal const string UserInfo = "UserInfo";
		internal const string WorkInfo = "WorkInfo";
		internal const string Working = "Working";
		internal const string WorkTracerEmployeePicture = "WorkTracerEmployeePicture";
	}

	internal class KiwiI18NManager
	{
		internal static string GetString(string key)
		{
			return 凃.Translate(key);
		}

		internal static Image GetImage(IconeTypeKiwi icon)
		{
			return 凃.GetCachedImage(icon.ToString());
		}
	}
}
