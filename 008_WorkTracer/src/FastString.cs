using System;
using System.Security.Cryptography;
using System.Text;

namespace WorkTracer
{
    /// <summary>
    /// String helpers (the members the data layer calls)
    /// </summary>
    public static class FastString
    {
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

        /// <summary>
        /// Two account names are equal, case aside; a name without a domain equals the same name in any domain
        /// </summary>
        public static bool IsEqualAccounts(string account1, string account2)
        {
            if (string.Equals(account1, account2, StringComparison.OrdinalIgnoreCase))
                return true;
            if (account1 == null || account2 == null || (account1.Contains("\\") && account2.Contains("\\")))
                return false;
            return string.Equals(account1.Substring(account1.IndexOf('\\') + 1), account2.Substring(account2.IndexOf('\\') + 1), StringComparison.OrdinalIgnoreCase);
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
