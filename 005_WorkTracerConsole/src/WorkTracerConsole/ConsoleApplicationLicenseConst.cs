/*
 * Holds static product and licensing settings: the edition flag, the trial rules, product links,
 * per-user data folders and the current license. IsTrial works from CurrentLicense, the trial flag
 * and the trial window, and LicenseCount is built on IsTrial. CurrentLicense stays null until a
 * caller assigns it, and until then both properties act as if no license exists. AffiliateId is
 * kept in a file under LocalDataPath and is read from there again on each call.
 */
using System;
using System.IO;

namespace WorkTracerConsole
{
	class ConsoleApplicationLicenseConst
	{
		static private string defaultAffiliateId = 儻.凓.曓("");
		static private string productName = 儻.凓.曓("");
		static private bool isRestrictedEdition = false;
		static private bool isTrialEnabled = false;
		static private int trialLicenseCount = 50;
		/// <summary>
		/// If set, this needs at least two entries, index 0 for the start and 1 for the end,
		/// because IsTrial reads both.
		/// </summary>
		static private DateTime[] trialPeriod = null;

		static public bool IsRestrictedEdition
		{
			get
			{
				return isRestrictedEdition;
			}
		}

		static public bool IsTrial
		{
			get
			{
				// An existing license always overrides the trial.
				if (CurrentLicense != null && CurrentLicense.IsLicenseExist)
				{
					return false;
				}
				if (!isTrialEnabled)
				{
					return false;
				}
				if (trialPeriod != null && trialPeriod.Length != 0)
				{
					// A time exactly equal to either bound still counts as inside the window.
					if (DateTime.Now < trialPeriod[0] || DateTime.Now > trialPeriod[1])
					{
						return false;
					}
				} else 
					if (准.掽()) {
					return false;
				}
				return true;
			}
		}

		static public string AffiliateId
		{
			get
			{
				String eval = defaultAffiliateId;
				try
				{
					String fPath = LocalDataPath;
					fPath += 儻.凓.曓("");
					if (File.Exists(fPath))
					{
						StreamReader r = new StreamReader(fPath);
						eval = r.ReadToEnd();
						r.Close();
					}
					// If the file's text is empty, the default is returned and also written back
					// through the setter, so the file exists on the next read.
					if (WorkTracer.FastString.IsEmpty(eval))
					{
						eval = defaultAffiliateId;
						AffiliateId = defaultAffiliateId;
					}
					return eval;
				}
				catch
				{
					// Any I/O error returns whatever eval held at that point, either the default
					// or the text already read.
					return eval;
				}
			}
			set
			{
				try
				{
					String fPath = LocalDataPath;
					fPath += 儻.凓.曓("");
					// The file is overwritten, and errors are swallowed, so a failed write passes
					// silently.
					StreamWriter w = new StreamWriter(fPath);
					w.Write(value);
					w.Close();
				}
				catch
				{
				}
			}
		}

		static public string ProductTitle
		{
			get
			{
				return productName + (IsRestrictedEdition ? 儻.凓.曓("") : "");
			}
		}

		static public string PurchaseText
		{
			get
			{
                if (IsRestrictedEdition)
				{
					// The restricted edition gets null here and from PurchaseUrl and HomePageUrl,
					// while OrderUrl still returns a string.
					return null;
				}
				return 凃.掎(儻.凓.曓(""));
			}
		}

		static public string PurchaseUrl
		{
			get
			{
				if (IsRestrictedEdition)
				{
					return null;
				}
				if (System.Globalization.CultureInfo.CurrentCulture.Name.ToLower().StartsWith(儻.凓.曓("")))
				{
					return 儻.凓.曓("");
				}
				return 儻.凓.曓("");
			}
		}

		static public string HomePageUrl
		{
			get
			{
				if (IsRestrictedEdition)
				{
					return null;
				}
				if (System.Globalization.CultureInfo.CurrentCulture.Name.ToLower().StartsWith(儻.凓.曓("")))
				{
					return 儻.凓.曓("");
				}
				return 儻.凓.曓("");
			}
		}

		static public string OrderUrl
		{
			get
			{
				if (IsRestrictedEdition)
				{
					return 儻.凓.曓("");
				}

				if (System.Globalization.CultureInfo.CurrentCulture.Name.ToLower().StartsWith(儻.凓.曓("")))
				{
					// Reading AffiliateId here can touch the file system and may write the default
					// affiliate file.
					return 儻.凓.曓("") + ProductId + 儻.凓.曓("") + AffiliateId + 儻.凓.曓("") + System.Globalization.CultureInfo.CurrentCulture.Name;
				}
				return 儻.凓.曓("") + ProductId + 儻.凓.曓("") + AffiliateId + 儻.凓.曓("") + System.Globalization.CultureInfo.CurrentCulture.Name;
			}
		}

		static public string SupportAddress
		{
			get
			{
				return 儻.凓.曓("");
			}
		}

		static public string UpdateAddress
		{
			get
			{
				return 儻.凓.曓("");
			}
		}

		static public string ProductId
		{
			get
			{
				return 儻.凓.曓("");
			}
		}

		static public string RegistryKey
		{
			get
			{
				return 儻.凓.曓("");
			}
		}

		static public string RoamingDataPath
		{
			get
			{
				try
				{
					String path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
					path += 儻.凓.曓("");
					// The folder is created on first access, and if that fails, a fixed fallback
					// is returned instead.
					if (!Directory.Exists(path))
					{
						Directory.CreateDirectory(path);
					}
					return path;
				}
				catch
				{
					return 儻.凓.曓("");
				}
			}
		}

		static public string LocalDataPath
		{
			get
			{
				try
				{
					String path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
					path += 儻.凓.曓("");
					if (!Directory.Exists(path))
					{
						Directory.CreateDirectory(path);
					}
					return path;
				}
				catch
				{
					return 儻.凓.曓("");
				}
			}
		}

		static private WorkTracer.License license;
		static public WorkTracer.License CurrentLicense
		{
			get
			{
				return license;
			}
			set
			{
				license = value;
			}
		}

		static public int LicenseCount
		{
			get
			{
				// Trial is checked first, so during a trial the result is 50 even if a license is
				// set, with no license it is 10, and otherwise it is the license's
				// ActualAmountOfLicenses.
				if (IsTrial)
				{
					return trialLicenseCount;
				}

				if (CurrentLicense == null)
				{
					return 10;
				}
				return CurrentLicense.ActualAmountOfLicenses;
			}
		}
	}
}
