using System;
using System.IO;
using UpdateSupport;

namespace WorkTracer
{
	/// <summary>
	/// The licence of the program: the licence key and the activation key that the licence page imports,
	/// read from their files in the program's data folder. The licence is enabled only when both keys exist,
	/// are signed, belong to this project and to each other, the activation is bound to this machine and
	/// the licence has not expired.
	/// </summary>
	public class License
	{
		private string projectName;
		private LicenseKey licenseKey;
		private ActivationKey activateKey;

		public License(string project_name)
		{
			projectName = project_name;
			try
			{
				if (File.Exists(GetLicenseFileName(project_name)))
				{
					licenseKey = LicenseKey.LoadFromFile(GetLicenseFileName(project_name));
				}
			}
			catch (Exception e)
			{
				MessagesStream.Exception(e);
				licenseKey = null;
			}
			try
			{
				if (File.Exists(GetActivationFileName(project_name)))
				{
					activateKey = ActivationKey.LoadFromFile(GetActivationFileName(project_name));
				}
			}
			catch (Exception e)
			{
				MessagesStream.Exception(e);
				activateKey = null;
			}
		}

		private static string GetDataFolder()
		{
			string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WorkTracer");
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}
			return path;
		}

		public static string GetLicenseFileName(string project_name)
		{
			return Path.Combine(GetDataFolder(), project_name + ".license");
		}

		public static string GetActivationFileName(string project_name)
		{
			return Path.Combine(GetDataFolder(), project_name + ".activation");
		}

		public object LicenseKeyObj
		{
			get { return licenseKey; }
		}

		public object ActivateKeyObj
		{
			get { return activateKey; }
		}

		public bool IsLicenseExist
		{
			get { return licenseKey != null; }
		}

		/// <summary>
		/// What the activation is bound to on this machine, as the licence's binding type asks.
		/// </summary>
		public string BuindingID
		{
			get
			{
				if (licenseKey != null && licenseKey.BindingType == LicenseKey.BindingTypeEnum.BindingByUserName)
				{
					return Environment.UserName.ToLower();
				}
				return Environment.MachineName.ToLower();
			}
		}

		public bool IsActivated
		{
			get
			{
				if (licenseKey == null || activateKey == null || !activateKey.IsSigned)
				{
					return false;
				}
				if (licenseKey.BindingType == LicenseKey.BindingTypeEnum.NotLimited)
				{
					return true;
				}
				return activateKey.Project == licenseKey.Project
					&& activateKey.ID == licenseKey.UserID
					&& activateKey.Binding == BuindingID;
			}
		}

		public bool IsExpired
		{
			get
			{
				if (licenseKey == null)
				{
					return true;
				}
				switch (licenseKey.ExpirationType)
				{
					case LicenseKey.ExpirationTypeEnum.ExpiredByDate:
						return DateTime.Now > DateTimeHelper.TimeTToDateTime(licenseKey.Expiration);
					case LicenseKey.ExpirationTypeEnum.ExpiredByDateRange:
						return DateTime.Now > licenseKey.IssueDate.AddDays(licenseKey.Expiration);
					default:
						return false;
				}
			}
		}

		public bool IsEnable
		{
			get
			{
				return licenseKey != null && licenseKey.IsSigned && licenseKey.Project == projectName
					&& IsActivated && !IsExpired;
			}
		}

		public string ProjectName
		{
			get { return licenseKey == null ? projectName : licenseKey.Project; }
		}

		public string LicenseNumber
		{
			get { return licenseKey == null ? "" : licenseKey.LicenseNumber; }
		}

		public DateTime IssueDate
		{
			get { return licenseKey == null ? DateTime.Now : licenseKey.IssueDate; }
		}

		public string UserName
		{
			get { return licenseKey == null ? "" : licenseKey.Name; }
		}

		public string CompanyName
		{
			get { return licenseKey == null ? "" : licenseKey.Company; }
		}

		/// <summary>
		/// The number of licences the key grants; -1 where it sets no limit.
		/// </summary>
		public int AmountOfLicenses
		{
			get { return licenseKey == null ? 0 : licenseKey.AmountOfLicenses; }
		}

		/// <summary>
		/// The number of computers the free version manages, as the console's licence constants count it.
		/// </summary>
		public const int FreeAmountOfLicenses = 10;

		/// <summary>
		/// The number of licences in force: the free number unless the licence is enabled.
		/// </summary>
		public int ActualAmountOfLicenses
		{
			get
			{
				if (!IsEnable)
				{
					return FreeAmountOfLicenses;
				}
				return AmountOfLicenses < 0 ? int.MaxValue : AmountOfLicenses;
			}
		}

		/// <summary>
		/// The state of the licence, as the licence page and the about box show it.
		/// </summary>
		public string Description
		{
			get
			{
				if (licenseKey == null)
				{
					return Tools.Translate("No licence");
				}
				if (IsExpired)
				{
					return Tools.Translate("The licence has expired");
				}
				if (!IsActivated)
				{
					return Tools.Translate("The licence is not activated");
				}
				if (!IsEnable)
				{
					return Tools.Translate("The licence is not valid");
				}
				return Tools.Translate("Licensed") + " (" + licenseKey.LicenseType + ")";
			}
		}
	}
}
