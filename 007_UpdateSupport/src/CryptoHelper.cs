using System;
using System.Security.Cryptography;

namespace UpdateSupport
{
	/// <summary>
	/// Salted hashes of a secret key (licence passwords, activation request check hashes)
	/// </summary>
	public class CryptoHelper
	{
		public static string GetHash(string key, string salt)
		{
			return GetHash(key, salt, BinaryRepresentationType.Base64);
		}

		/// <summary>
		/// MD5 of the salt followed by the key, in the given representation
		/// </summary>
		public static string GetHash(string key, string salt, BinaryRepresentationType type)
		{
			byte[] src = StringHelper.StringToByteArray(salt + key, BinaryRepresentationType.None);
			HashAlgorithm alg = new MD5CryptoServiceProvider();
			return StringHelper.ByteArrayToString(alg.ComputeHash(src), type);
		}

		/// <summary>
		/// Returns true if the hash was made from this key and salt
		/// </summary>
		public static bool IsValidHash(string key, string salt, string hash)
		{
			return hash != null && hash == GetHash(key, salt);
		}
	}
}
