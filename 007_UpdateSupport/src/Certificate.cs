using System;
using System.Collections;
using System.IO;
using System.Text;

namespace UpdateSupport
{
	/// <summary>
	/// A typed list of named fields, signed with an RSA key.
	/// Text form:
	///   -----BEGIN {Type}-----
	///   {Name}: {Value}
	///   -----END {Type}-----
	/// Values are kept on one line, trimmed. Lines outside BEGIN/END are ignored. The signature is the field "Signature",
	/// made over the type and every other field.
	/// </summary>
	public class Certificate
	{
		private const string SIGNATURE = "Signature";
		private const string BEGIN = "-----BEGIN ";
		private const string END = "-----END ";
		private const string DASHES = "-----";

		private string m_type;
		private ArrayList m_names = new ArrayList();
		private Hashtable m_values = new Hashtable();

		public class BadCertificateException : Exception
		{
			public BadCertificateException() : base("Bad certificate!") { }
		}

		public Certificate(string type)
		{
			m_type = type;
		}

		public string Type
		{
			get { return m_type; }
			set { m_type = value; }
		}

		public bool IsSigned
		{
			get { return GetField(SIGNATURE) != null; }
		}

		public void SetField(string name, string value)
		{
			if (!m_values.ContainsKey(name))
				m_names.Add(name);
			m_values[name] = value == null ? "" : value.Replace("\r", " ").Replace("\n", " ").Trim();
		}

		/// <summary>
		/// Returns the field value, null if there is no such field
		/// </summary>
		public string GetField(string name)
		{
			return (string)m_values[name];
		}

		public void RemoveField(string name)
		{
			m_names.Remove(name);
			m_values.Remove(name);
		}

		public void Sign(RSAHelper rsa)
		{
			Unsign();
			SetField(SIGNATURE, rsa.GetSign(GetSignedText()));
		}

		public void Unsign()
		{
			RemoveField(SIGNATURE);
		}

		public bool ValidateSign(RSAHelper rsa)
		{
			string sign = GetField(SIGNATURE);
			return sign != null && rsa.VerifySign(GetSignedText(), sign);
		}

		private string GetSignedText()
		{
			StringBuilder builder = new StringBuilder(m_type);
			foreach (string name in m_names)
			{
				if (name != SIGNATURE)
					builder.Append("\r\n").Append(name).Append(": ").Append(m_values[name]);
			}
			return builder.ToString();
		}

		public string CertificateToString()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append(BEGIN).Append(m_type).Append(DASHES).Append("\r\n");
			foreach (string name in m_names)
				builder.Append(name).Append(": ").Append(m_values[name]).Append("\r\n");
			builder.Append(END).Append(m_type).Append(DASHES).Append("\r\n");
			return builder.ToString();
		}

		override public string ToString()
		{
			return CertificateToString();
		}

		public static Certificate CertificateFromString(string str)
		{
			if (str == null)
				throw new BadCertificateException();
			Certificate cert = null;
			foreach (string raw_line in str.Split('\n'))
			{
				string line = raw_line.Trim();
				if (cert == null)
				{
					if (line.StartsWith(BEGIN) && line.EndsWith(DASHES) && line.Length > BEGIN.Length + DASHES.Length)
						cert = new Certificate(line.Substring(BEGIN.Length, line.Length - BEGIN.Length - DASHES.Length));
					continue;
				}
				if (line == END + cert.m_type + DASHES)
					return cert;
				int pos = line.IndexOf(':');
				if (pos <= 0)
					throw new BadCertificateException();
				cert.SetField(line.Substring(0, pos), line.Substring(pos + 1));
			}
			throw new BadCertificateException();
		}

		public static Certificate Load(string file_name)
		{
			return CertificateFromString(File.ReadAllText(file_name));
		}

		public void Save(string file_name)
		{
			File.WriteAllText(file_name, CertificateToString());
		}
	}
}
