using System;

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

		/// <summary>Accounts are equal without regard to case, with or without their domain part.</summary>
		public static bool IsEqualAccounts(string a, string b)
		{
			if (IsEqualCaseUnsensitive(a, b))
				return true;
			if (a == null || b == null)
				return false;
			return IsEqualCaseUnsensitive(a.Substring(a.LastIndexOf('\\') + 1), b.Substring(b.LastIndexOf('\\') + 1));
		}

		public static int GetStringHash(string s)
		{
			if (s == null)
				return 0;
			int hash = 0;
			foreach (char c in s)
				hash = unchecked(hash * 31 + c);
			return hash;
		}

		public static string GetStringHashAsString(string s)
		{
			return GetStringHash(s).ToString("X8");
		}
	}
}
