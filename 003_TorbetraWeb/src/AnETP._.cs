/*
 * Turns a string into Base64 cipher text and back with Rijndael, deriving both the key and the IV
 * from a password and salt through PasswordDeriveBytes. Encrypt and Decrypt must get the same
 * password and the same salt bytes, because nothing about the key is stored with the cipher text.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;
namespace Torbetra.Web
{
    /// <summary>
    /// 加密类
    /// </summary>
    internal static class TextCipher
    {
        /// <summary>
        /// 加密函数
        /// </summary>
        /// <param name="clearText">原始字符</param>
        /// <param name="password">密码</param>
        /// <param name="salt">salt字符</param>
        /// <returns></returns>
        public static string Encrypt(string clearText, string password, byte[] salt)
        {
            byte[] clearBytes = System.Text.Encoding.Unicode.GetBytes(clearText);
            // The key is taken first and the IV second from the same derived stream, so the two
            // differ; Decrypt repeats this 32-then-16 order, and changing the order on only one
            // side breaks decryption.
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, salt);
            MemoryStream ms = new MemoryStream();
            Rijndael alg = Rijndael.Create();
            alg.Key = pdb.GetBytes(32);
            alg.IV = pdb.GetBytes(16);
            CryptoStream cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(clearBytes, 0, clearBytes.Length);
            // Closing the CryptoStream flushes the final padded block into the MemoryStream;
            // reading ms before this would miss that block.
            cs.Close();
            byte[] encryptedData = ms.ToArray();
            return Convert.ToBase64String(encryptedData);
        }
        /// <summary>
        /// 解密函数
        /// </summary>
        /// <param name="cipherText">加密字符</param>
        /// <param name="password">密码</param>
        /// <param name="salt">salt字符</param>
        /// <returns></returns>
        public static string Decrypt(string cipherText, string password, byte[] salt)
        {
            // Throws FormatException if the input is not valid Base64.
            byte[] cipherBytes = Convert.FromBase64String(cipherText);
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, salt);
            MemoryStream ms = new MemoryStream();
            Rijndael alg = Rijndael.Create();
            alg.Key = pdb.GetBytes(32);
            alg.IV = pdb.GetBytes(16);
            CryptoStream cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(cipherBytes, 0, cipherBytes.Length);
            // The padding is checked when the last block is flushed here, so a wrong password or
            // salt usually shows up as a CryptographicException rather than as garbled text.
            cs.Close();
            byte[] decryptedData = ms.ToArray();
            // Unicode here is UTF-16, the same encoding Encrypt used for the clear text.
            return System.Text.Encoding.Unicode.GetString(decryptedData);
        }
    }
}
