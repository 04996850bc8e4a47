using System;

using UpdateSupport;

namespace UpdateSupport
{
	public class ActivationKey : ILicenseKey
	{
		private const string ACTIVATION_KEY_TYPE = "ACTIVATION KEY";
		private const string ACTIVATION_REQUEST_TYPE = "ACTIVATION REQUEST";

		private UInt32 m_id;
		private string m_project;
		private string m_binding;
		private string m_public_key;
		private string m_check_hash;
		private bool m_is_request;
		private uint m_activation_id;
		private string m_signer;
		private Certificate m_cert;

		public UInt32 ID
		{
			get {return m_id;}
		}
		public string Project
		{
			get {return m_project;}
		}

		public bool IsSigned
		{
			get {return m_cert.IsSigned;}
		}

		public string Signer
		{
			get {return m_signer;}
		}

		public string Binding
		{
			get {return m_binding;}
		}

		public UInt32 ActivationID
		{
			get {return m_activation_id;}
		}

		private ActivationKey()
		{
		}
		public static ActivationKey CreateActivationRequest(UInt32 id, string project, string binding, string public_key, string private_key)
		{
			ActivationKey key = new ActivationKey();
			key.m_cert = new Certificate(ACTIVATION_REQUEST_TYPE);
			key.m_cert.SetField("ID", id.ToString());
			key.m_id = id;
			key.m_cert.SetField("Project", project);
			key.m_project = project;
			
			key.m_cert.SetField("Binding", binding);
			key.m_binding = binding;
			
			key.m_cert.SetField("PublicKey", public_key);
			key.m_public_key= public_key;
			
			key.m_check_hash = CryptoHelper.GetHash(private_key, binding);

			key.m_cert.SetField("CheckHash", key.m_check_hash);
			key.m_is_request = true;
			
			return key;
		}	 

		public static ActivationKey CreateActivationKey(string project, UInt32 id, string binding, uint activation_id, RSAHelper rsa_key, string signer)
		{
			ActivationKey key = new ActivationKey();
			key.m_cert = new Certificate(ACTIVATION_KEY_TYPE);
			
			key.m_cert.SetField("ID", id.ToString());
			key.m_id = id;
			key.m_cert.SetField("Project", project);
			key.m_project = project;

			key.m_cert.SetField("Binding", binding);
			key.m_binding = binding;

			key.m_cert.SetField("Signer", signer);
			key.m_signer = signer;

			key.m_cert.SetField("ActivationID", activation_id.ToString());
			key.m_activation_id = activation_id;
			
			key.m_is_request = false;
			key.m_cert.Sign(rsa_key);
			return key;
		}
		public static ActivationKey MakeActivationKey(ActivationKey request, uint activation_id, RSAHelper rsa_key, string signer)
		{
			ActivationKey key = new ActivationKey();
			key.m_cert = Certificate.CertificateFromString(request.m_cert.ToString());
			
			key.m_cert.RemoveField("PublicKey");
			key.m_public_key = null;
			
			key.m_cert.RemoveField("CheckHash");
			key.m_check_hash = null;
			
			key.m_cert.SetField("Signer", signer);
			key.m_signer = signer;
			
			key.m_cert.SetField("Signer", signer);
			key.m_signer = signer;

			key.m_cert.SetField("ActivationID", activation_id.ToString());
			key.m_activation_id = activation_id;
			
			key.m_cert.Type = ACTIVATION_KEY_TYPE;
			key.m_cert.Sign( rsa_key);
			return key;
		}
		public bool IsValidActivationRequest(string private_key)
		{
			if(!m_is_request)
				return false;
			
			return CryptoHelper.IsValidHash(private_key, m_binding, m_cert.GetField("CheckHash"));
		}
		public bool ValidateSign(RSAHelper rsa)
		{
			return m_cert.ValidateSign(rsa);
		}
		public void Save(string file_name)
		{
			m_cert.Save(file_name);
		}
		public string ActivationKeyToString()
		{
			return m_cert.CertificateToString();
		}
		override public string ToString()
		{
			return m_cert.CertificateToString();
		}
		public static ActivationKey LoadFromString(string activation_key)
		{
			ActivationKey key = new ActivationKey();
			key.m_cert = Certificate.CertificateFromString(activation_key);
			if(key.m_cert.Type == ACTIVATION_KEY_TYPE)
			{
				key.m_is_request = false;
			}
			else if(key.m_cert.Type == ACTIVATION_REQUEST_TYPE)
			{
				key.m_is_request = true;
			}
			else
			{
				throw new ActivationKey.BadActivationKeyTypeException();
			}
			key.InternalInit();
			return key;
		}
		public static ActivationKey LoadFromFile(string file_name)
		{
			ActivationKey key = new ActivationKey();
			key.m_cert = Certificate.Load(file_name);
			if(key.m_cert.Type == ACTIVATION_KEY_TYPE)
			{
				key.m_is_request = false;
			}
			else if(key.m_cert.Type == ACTIVATION_REQUEST_TYPE)
			{
				key.m_is_request = true;
			}
			else
			{
				throw new ActivationKey.BadActivationKeyTypeException();
			}
			key.InternalInit();
			return key;
		}

		private void InternalInit()
		{
			m_project = m_cert.GetField("Project");
			m_id = System.Convert.ToUInt32(m_cert.GetField("ID"));
			m_binding = m_cert.GetField("Binding");
			if(m_is_request)
			{
				m_public_key = m_cert.GetField("PublicKey");
				m_check_hash = m_cert.GetField("CheckHash");
			}
			else
			{
				m_signer = m_cert.GetField("Signer");
				string val = m_cert.GetField("ActivationID");
				m_activation_id = Convert.ToUInt32(val);
			}
		}
		public class BadActivationKeyTypeException: Exception
		{
			public BadActivationKeyTypeException() : base("Bad license type!") { }
		}
	}
}
