// Globals, AppState, AppInfo and AppSettings are the console's app state under the names its parts call it by.
global using Globals = WorkTracerConsole.凅;
global using AppState = WorkTracerConsole.凅;
global using AppInfo = WorkTracerConsole.凅;
global using AppSettings = WorkTracerConsole.凅;
using System;
using System.IO;

namespace WorkTracerConsole
{
	/// <summary>
	/// The state of the console that every part reads: names, version, paths and the licence.
	/// The plain names (Globals, AppState, AppInfo, AppSettings) are the same values as the short ones.
	/// </summary>
	internal static class 凅
	{
		// project name: names the licence files and the trial key container
		internal static string 兽 = 儻.凓.曓("");
		// registry key and value of the trial stamp
		internal static string 兼 = 儻.凓.曓("");
		internal static string 其 = 儻.凓.曓("");
		// licence manager link of the about box
		internal static string 典 = 儻.凓.曓("");
		internal static string SupportUrl = 儻.凓.曓("");

		// version of the program; the update page sets the one it installed
		internal static string 兵 = typeof(凅).Assembly.GetName().Version.ToString();

		internal static string 兾
		{
			get { return ConsoleApplicationLicenseConst.ProductTitle; }
		}

		internal static string 兹
		{
			get { return ConsoleApplicationLicenseConst.PurchaseUrl; }
		}

		internal static string 兺
		{
			get { return ConsoleApplicationLicenseConst.HomePageUrl; }
		}

		internal static string 养
		{
			get { return ConsoleApplicationLicenseConst.SupportAddress; }
		}

		internal static bool 关
		{
			get { return ConsoleApplicationLicenseConst.IsRestrictedEdition; }
		}

		// the licence; read from its files on first use when LoadLicense has not read it yet
		internal static WorkTracer.License 冁
		{
			get
			{
				if (ConsoleApplicationLicenseConst.CurrentLicense == null)
				{
					ConsoleApplicationLicenseConst.CurrentLicense = new WorkTracer.License(兽);
				}
				return ConsoleApplicationLicenseConst.CurrentLicense;
			}
			set { ConsoleApplicationLicenseConst.CurrentLicense = value; }
		}

		// the number of computers the licence allows
		internal static int 冂
		{
			get { return ConsoleApplicationLicenseConst.LicenseCount; }
		}

		internal static WorkTracer.License License
		{
			get { return 冁; }
			set { 冁 = value; }
		}

		internal static WorkTracer.License LocalUser
		{
			get { return 冁; }
		}

		internal static string ProjectName
		{
			get { return 兽; }
		}

		internal static string ProjectTitle
		{
			get { return 兾; }
		}

		internal static string ProductName
		{
			get { return 兾; }
		}

		internal static string ProductEdition
		{
			get { return 冁 == null ? "" : 冁.Description; }
		}

		internal static string Version
		{
			get { return 兵; }
			set { 兵 = value; }
		}

		internal static string BuildNumber
		{
			get { return 兵; }
		}

		internal static string ProductVersion
		{
			get { return 兵; }
		}

		internal static string SupportAddress
		{
			get { return 养; }
		}

		internal static string SupportMail
		{
			get { return 养; }
		}

		internal static int AmountOfComputers
		{
			get { return 冂; }
		}

		internal static string DataPath
		{
			get { return ConsoleApplicationLicenseConst.LocalDataPath; }
		}

		internal static string CommonPath
		{
			get { return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData); }
		}
	}

	/// <summary>
	/// The trial state: 掽 tells whether the trial period is over.
	/// </summary>
	internal static class 准
	{
		internal static bool 掽()
		{
			return (bool)TrialPeriod.IsTrialExpired();
		}
	}

	/// <summary>
	/// 兲 turns the translation of texts off.
	/// </summary>
	internal static class 凄
	{
		internal static bool 兲 = false;
	}

	/// <summary>
	/// The console roles that choose the branches of the main tree.
	/// </summary>
	internal static class ConsoleRoleSettings
	{
		internal static string SupperRoleName = 儻.凓.曓("");
		internal static string CurrentName = 儻.凓.曓("");
		internal static string AllModeMode = 儻.凓.曓("");
		internal static string MySelfOnlyMode = 儻.凓.曓("");
		internal static string MyWorkstationAndShowAllMode = 儻.凓.曓("");
		internal static string CurrentMode = 儻.凓.曓("");
	}

	internal static class CONST
	{
		internal const string DATA_BASE_FILE_NAME = "WorkTracer.db";
	}
}
