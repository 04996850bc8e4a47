using System;
using System.Text;

using UpdateSupport;

namespace UpdateSupport
{
	public class LicenseKey : ILicenseKey
	{
		private const string LICENSE_TYPE = "LICENSE KEY";

		private uint m_user_id;
		private string m_project;
		private string m_name;
		private string m_company;
		private string m_mail;
		private string m_public_key;
		private string m_private_key;
		private string m_signer;
		private string m_license_number;
		private uint m_issue_time;
		private int m_licenses_amount = -1;

		private LicenseTypeEnum m_license_type;
		private BindingTypeEnum m_binding_type;
		private ExpirationTypeEnum m_expiration_type;
		private uint m_expiration;
		Certificate m_cert;

		private LicenseKey()
		{
		}

		/// <summary>
		/// Returns the license number
		/// </summary>
		public string LicenseNumber
		{
			get {return m_license_number;}
		}
		/// <summary>
		/// Returns the license issue date
		/// </summary>
		public DateTime IssueDate
		{
			get { return DateTimeHelper.TimeTToDateTime(m_issue_time);}
		}
		/// <summary>
		/// Returns the user id
		/// </summary>
		public UInt32 UserID
		{
			get { return m_user_id;}
		}
		/// <summary>
		/// Returns the project name
		/// </summary>
		public string Project
		{
			get { return m_project;}
		}
		/// <summary>
		/// returns the user name
		/// </summary>
		public string Name
		{
			get { return m_name;}
		}
		/// <summary>
		/// returns the company
		/// </summary>
		public string Company
		{
			get { return m_company;}
		}
		/// <summary>
		/// returns the mail
		/// </summary>
		public string Mail
		{
			get { return m_mail;}
		}
		/// <summary>
		/// Returns public key
		/// </summary>
		public string PublicKey
		{
			get { return m_public_key;}
		}

		/// <summary>
		/// Returns private key
		/// </summary>
		public string PrivateKey
		{
			get { return m_private_key;}
		}

		/// <summary>
		/// Returns true if the license was signed
		/// </summary>
		public bool IsSigned
		{
			get {return m_cert.IsSigned;}
		}

		/// <summary>
		/// Returns license signer
		/// </summary>
		public string Signer
		{
			get {return m_signer;}
		}
		/// <summary>
		/// Returns licenses amout
		/// </summary>
		public int AmountOfLicenses
		{
			get { return m_licenses_amount;}
		}
		/// <summary>
		/// Returns license type
		/// </summary>
		public LicenseTypeEnum LicenseType
		{
			get {return m_license_type;}
		}
		/// <summary>
		/// Returns the license binding type
		/// </summary>
		public BindingTypeEnum BindingType
		{
			get {return m_binding_type;}
		}
		/// <summary>
		/// returns the lience expiration type
		/// </summary>
		public ExpirationTypeEnum ExpirationType
		{
			get {return m_expiration_type;}
		}
		/// <summary>
		/// Returns the license expiration time
		/// </summary>
		public uint Expiration
		{
			get {return m_expiration;}
		}

		private static string BindingTypeToString(BindingTypeEnum type)
		{
			return ((uint)type).ToString();
		}

		private static BindingTypeEnum StringToBindingType(string s_type)
		{
		  uint n;
		  if (uint.TryParse(s_type, out n) && Enum.IsDefined(typeof(BindingTypeEnum), (int)n))
			return (BindingTypeEnum)n;
		  if (s_type == null || s_type.Length == 0 || s_type == "Unknown")
		  {
			return BindingTypeEnum.Unknown;
		  }
		  else if (s_type == "BindingByUserName")
		  {
			return BindingTypeEnum.BindingByUserName;
		  }
		  else if(s_type == "BindingByOsId")
		  {
			return BindingTypeEnum.BindingByOsID;
		  }
		  else if (s_type == "BindingByHardwareId")
		  {
			return BindingTypeEnum.BindingByHardwareID;
		  }
		  else if(s_type == "BindingByTokenID")
		  {
			return BindingTypeEnum.BindingByTokenID;
		  }
		  else if(s_type == "NotLimited")
		  {
			return BindingTypeEnum.NotLimited;
		  }
		  else
			return BindingTypeEnum.Unknown;
		}

		private static string ExpirationTypeToString(ExpirationTypeEnum type)
		{
			return ((uint)type).ToString();
		} 

		private static ExpirationTypeEnum StringToExpirationType(string s_type)
		{
		  uint n;
		  if (uint.TryParse(s_type, out n) && Enum.IsDefined(typeof(ExpirationTypeEnum), (int)n))
			return (ExpirationTypeEnum)n;
		  if (s_type == null || s_type.Length == 0 || s_type == "Unknown")
		  {
			return ExpirationTypeEnum.Unknown;
		  }
		  else if (s_type == "ExpiredByDate")
		  {
			return ExpirationTypeEnum.ExpiredByDate;
		  }
		  else if(s_type == "ExpiredByDateRange")
		  {
			return ExpirationTypeEnum.ExpiredByDateRange;
		  }
		  else if(s_type == "NotLimited")
		  {
			return ExpirationTypeEnum.NotLimited;
		  }
		  else
			return ExpirationTypeEnum.Unknown;
		}

		private static LicenseTypeEnum StringToType(string str)
		{
			uint n;
			if(uint.TryParse(str, out n) && Enum.IsDefined(typeof(LicenseTypeEnum), (int)n))
				return (LicenseTypeEnum)n;
			if(str == "Feeware")
				return LicenseTypeEnum.Freeware;
			else if(str == "Shareware")
				return LicenseTypeEnum.Shareware;
			else if(str == "Commercial")
				return LicenseTypeEnum.Commercial;
			else if(str == "Demo")
				return LicenseTypeEnum.Demo;
			else if(str == "Adware")
				return LicenseTypeEnum.Adware;
			else if(str == "Testing")
				return LicenseTypeEnum.Testing;
			else if(str == "Education")
				return LicenseTypeEnum.Education;
			return LicenseTypeEnum.Unknown;
		}

		private static string TypeToString(LicenseTypeEnum type)
		{
			return ((uint)type).ToString();
		} 
		/// <summary>
		/// The enumeration of the license types
		/// </summary>
		public enum LicenseTypeEnum
		{
			/// <summary>
			/// Unknown
			/// </summary>
			Unknown,
			/// <summary>
			/// Freeware distribution
			/// </summary>
			Freeware,
			/// <summary>
			/// Shareware distribution
			/// </summary>
			Shareware,
			/// <summary>
			/// Commercial distribution
			/// </summary>
			Commercial,
			/// <summary>
			/// Demo distribution
			/// </summary>
			Demo,
			/// <summary>
			/// Adware distribution
			/// </summary>
			Adware,
			/// <summary>
			/// Testing distribution
			/// </summary>
			Testing,
			/// <summary>
			/// Education distribution 
			/// </summary>
			Education
		}
		/// <summary>
		/// The enumeration of the license binding types 
		/// </summary>
		public enum BindingTypeEnum
		{
			/// <summary>
			/// Unknown binding type
			/// </summary>
			Unknown,
			/// <summary>
			/// The license is bound by customer name
			/// </summary>
			BindingByUserName,
			/// <summary>
			/// The license is bound by system serial number
			/// </summary>
			BindingByOsID,
			/// <summary>
			/// The license is bound by machine signature
			/// </summary>
			BindingByHardwareID,
			/// <summary>
			/// The license is bound by token serial number
			/// </summary>
			BindingByTokenID,
			/// <summary>
			/// Not binded licenses
			/// </summary>
			NotLimited
		}
		/// <summary>
		/// The enumeration of the license expiration types
		/// </summary>
		public enum ExpirationTypeEnum
		{
			/// <summary>
			/// Unknown expiration type
			/// </summary>
			Unknown,
			/// <summary>
			/// snapshot version expires 
			/// </summary>
			ExpiredByDate,
			/// <summary>
			/// Trial or demo version expires
			/// </summary>
			ExpiredByDateRange,
			/// <summary>
			/// Non expired version
			/// </summary>
			NotLimited
		}
		/// <summary>
		/// Thrown when a certificate is not a license key
		/// </summary>
		public class BadLicenseTypeException: Exception
		{
			public BadLicenseTypeException() : base("Bad license type!") { }
		}

		public void Sign(RSAHelper rsa, string in_signer, bool update_date)
		{
			if(in_signer != null)
			{
				m_signer = in_signer;
				m_cert.SetField("Signer", ""+in_signer);
			}
			if(update_date)
			{
				DateTime now = DateTime.Now;
				uint t = DateTimeHelper.DateTimeToTimeT(now);
				m_cert.SetField("IssueTime", ""+t);
			}
			m_cert.Sign(rsa);
		}
		public void Sign(RSAHelper rsa, string in_signer)
		{
			Sign(rsa, in_signer, false);
		}
		public void Sign(RSAHelper rsa)
		{
			Sign(rsa, null, false);
		}
		public void UnSign()
		{
			m_cert.Unsign();
			m_cert.RemoveField("Signature");
		}
		public bool ValidateSign(RSAHelper rsa)
		{
			return m_cert.ValidateSign(rsa);
		}
		public static LicenseKey LoadFromFile(string file_name)
		{
			LicenseKey key = new LicenseKey();
			key.m_cert = Certificate.Load(file_name);
			if(key.m_cert.Type != LICENSE_TYPE)
				throw new LicenseKey.BadLicenseTypeException();
			key.InternalInit();
			return key;
		}

		/// <summary>
		/// Loads the license from string
		/// </summary>
		/// <param name="license_cert"> A string representation of the license </param>
		public static LicenseKey LoadFromString( string license_cert )
		{
			LicenseKey key = new LicenseKey();
			key.m_cert = Certificate.CertificateFromString(license_cert);
			if( key.m_cert.Type != LICENSE_TYPE)
				throw new BadLicenseTypeException();
			
			key.InternalInit();
			return key;
		}

		public void Save(string file_name)
		{
			m_cert.Save(file_name);
		}

		public static LicenseKey CreateLicense(string project, UInt32 id, string user_name, string company, string user_mail, string public_key, string private_key)
		{
			return CreateLicense(project, id, user_name, company, user_mail, public_key, private_key, null, null);
		}
		public static LicenseKey CreateLicense(string project, uint user_id, string user_name, string company, string user_mail, string public_key, string private_key,
			RSAHelper sign_key, string signer)
		{
			return CreateLicense(project, user_id, user_name, company, user_mail, public_key, private_key, 0, sign_key, signer);
		}
		public static LicenseKey CreateLicense(string project, uint user_id, string user_name, string company, string user_mail, string public_key, string private_key, uint issue_time,
			RSAHelper sign_key, string signer)
		{
			return CreateLicense(project, user_id, user_name, company, user_mail, public_key, private_key, 
				LicenseTypeEnum.Unknown, issue_time, BindingTypeEnum.Unknown, ExpirationTypeEnum.Unknown, 0, sign_key, signer);
		}
		public static LicenseKey CreateLicense(string project, uint user_id, string user_name, string company, string user_mail, string public_key, 
			string private_key, LicenseTypeEnum license_type, uint issue_time, BindingTypeEnum binding_type, ExpirationTypeEnum expiration_type,
			uint expiration, RSAHelper sign_key, string signer)
		{
			return CreateLicense(project, user_id, user_name, company, user_mail, public_key, private_key, license_type, 
					issue_time, binding_type, expiration_type, expiration, sign_key, signer, -1);
		}
		public static LicenseKey CreateLicense(string project, uint user_id, string user_name, string company, string user_mail, 
			string public_key, string private_key, LicenseTypeEnum license_type, uint issue_time, BindingTypeEnum binding_type,
			ExpirationTypeEnum expiration_type, uint expiration, RSAHelper sign_key, string signer, int amount_of_licenses)
		{
			LicenseKey key = new LicenseKey();
			
			key.m_cert = new Certificate(LICENSE_TYPE); //creating
			key.m_cert.SetField("Project", project);
			
			key.m_project = project;
			
			key.m_cert.SetField("UserID", user_id.ToString());
			key.m_user_id = user_id;
			
			key.m_cert.SetField("Name", user_name);
			key.m_name = user_name;
			
			key.m_cert.SetField("Company", company);
			key.m_company = company;
			
			key.m_cert.SetField("Mail", user_mail);
			key.m_mail = user_mail;
			
			key.m_cert.SetField("PublicKey", public_key);
			key.m_public_key = public_key;
			
			key.m_cert.SetField("PrivateKey", private_key);
			key.m_private_key = private_key;
							
			if(issue_time == 0)
				issue_time = UpdateSupport.DateTimeHelper.DateTimeToTimeT(System.DateTime.Now);

			key.m_cert.SetField("IssueTime", issue_time.ToString());
			key.m_issue_time = issue_time;
			
			if(amount_of_licenses >= 0)
			{
				key.m_cert.SetField("AmountOfLicenses", amount_of_licenses.ToString());
				key.m_licenses_amount = amount_of_licenses;
			}

			if(license_type != LicenseTypeEnum.Unknown)
			{
				key.m_cert.SetField("LicenseType", TypeToString(license_type));
				key.m_license_type = license_type;
			}

			if(binding_type != BindingTypeEnum.Unknown)
			{
				key.m_cert.SetField("BindingType", BindingTypeToString(binding_type));
				key.m_binding_type = binding_type;
			}

			if(expiration_type != ExpirationTypeEnum.Unknown)
			{
				key.m_cert.SetField("ExpirationType", ExpirationTypeToString(expiration_type) + "-" + expiration.ToString());
				key.m_expiration_type = expiration_type;
				key.m_expiration = expiration;
			}
			if(signer != null)
			{
				key.m_cert.SetField("Signer", signer);
				key.m_signer = signer;
			}
			if(sign_key != null)
			{
				key.m_cert.Sign(sign_key);
			}
			
			key.m_license_number = key.GeneranteLicenseNumber();
			return key;
		}
		/// <summary>
		/// Converts a license to string
		/// </summary>
		/// <returns>License as a string</returns>
		public string LicenseToString()
		{
			return m_cert.CertificateToString();
		}
		public string GetPassword(string salt)
		{
			return CryptoHelper.GetHash(m_private_key, salt, BinaryRepresentationType.Base64);;
		}
		override public string ToString()
		{ 
			return m_cert.CertificateToString();
		}

		private void InternalInit()
		{
			m_project = m_cert.GetField("Project");
			string val = m_cert.GetField("UserID");
			if(val != null) 
				m_user_id = System.Convert.ToUInt32(val);
			m_name = m_cert.GetField("Name");
			
			m_company = m_cert.GetField("Company");
			m_mail = m_cert.GetField("Mail");
			m_public_key = m_cert.GetField("PublicKey");
			m_private_key = m_cert.GetField("PrivateKey");
			m_signer = m_cert.GetField("Signer");
			val = m_cert.GetField("IssueTime");
			if( val != null) 
				m_issue_time = System.Convert.ToUInt32(val);

			val = m_cert.GetField("AmountOfLicenses");
			if(val != null)
				m_licenses_amount = System.Convert.ToInt32(val);
			
			val = m_cert.GetField("LicenseType");
			if(val != null && val != "")
				m_license_type = StringToType(val);
			
			val = m_cert.GetField("ExpirationType");
			if(val != null && val != "")
			{
				string[] exp_time = val.Split('-');
				if(exp_time != null && exp_time.Length > 1)
				{
					m_expiration_type = StringToExpirationType(exp_time[0]);
					try{
						m_expiration = System.Convert.ToUInt32(exp_time[1]);
					}
					catch{}
				}
			}
			val = m_cert.GetField("BindingType");
			if(val != null && val != "")
				m_binding_type = StringToBindingType(val);

			m_license_number = GeneranteLicenseNumber();
		} 
		private string GeneranteLicenseNumber()
		{
			StringBuilder builder = new StringBuilder();
			builder.AppendFormat("{0:x}", StringHelper.GetCRC32(m_project));
			builder.Append("-");
			builder.AppendFormat("{0:x}", m_user_id);
			builder.Append("-");
			builder.AppendFormat("{0:x}", m_issue_time);
			return builder.ToString();
		}
	}
}
