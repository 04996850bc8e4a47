using System;
using System.Security.Cryptography;
using System.Text;

namespace WorkTracer
{
	/// <summary>
	/// String tests and searches the code uses everywhere (null-safe, ordinal).
	/// </summary>
	public class FastString
	{
		public static bool IsEmpty(string s)
		{
			return s == null || s.Length == 0;
		}

		public static bool StartWith(string s, string prefix)
		{
			if (s == null || prefix == null)
				return false;
			return s.StartsWith(prefix, StringComparison.OrdinalIgnoreCase);
		}

		public static bool IsEqualCaseUnsensitive(string a, string b)
		{
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		public static int IndexOf(string s, string value)
		{
			if (s == null || value == null)
				return -1;
			return s.IndexOf(value, StringComparison.Ordinal);
		}

		public static int IndexOfCaseUnsensitive(string s, string value)
		{
			if (s == null || value == null)
				return -1;
			return s.IndexOf(value, StringComparison.OrdinalIgnoreCase);
		}

		public static string Replace(string s, char oldChar, char newChar)
		{
			if (s == null)
				return null;
			return s.Replace(oldChar, newChar);
		}

		/// <summary>
		/// Two account names are equal, case aside; a name without a domain equals the same name in any domain
		/// </summary>
		public static bool IsEqualAccounts(string a, string b)
		{
			if (IsEqualCaseUnsensitive(a, b))
				return true;
			if (a == null || b == null || (a.Contains("\\") && b.Contains("\\")))
				return false;
			return IsEqualCaseUnsensitive(a.Substring(a.IndexOf('\\') + 1), b.Substring(b.IndexOf('\\') + 1));
		}

		/// <summary>
		/// Non-negative hash of a string, the same on every run (it names table and column aliases)
		/// </summary>
		public static int GetStringHash(string s)
		{
			return BitConverter.ToInt32(Hash(s), 0) & int.MaxValue;
		}

		/// <summary>
		/// SHA-256 of the string as hex (the stored password hash)
		/// </summary>
		public static string GetStringHashAsString(string s)
		{
			return BitConverter.ToString(Hash(s)).Replace("-", "");
		}

		static byte[] Hash(string s)
		{
			using (SHA256 sha = SHA256.Create())
			{
				return sha.ComputeHash(Encoding.UTF8.GetBytes(s ?? ""));
			}
		}
	}
}
