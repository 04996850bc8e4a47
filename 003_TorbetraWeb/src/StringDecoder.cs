/*
 * Reverses two fixed transforms, one on characters and one on bytes, to recover the text literals
 * the other classes pass through it. Decode shifts each character down by an amount that grows
 * with its position. DecodeUnicode and DecodeUtf8 decode Base64, undo a keyed byte stream, then
 * read the bytes as UTF-16 or UTF-8.
 */
using System;
using System.Text;

namespace Torbetra.Web
{
    /// <summary>
    /// 字符串解码
    /// </summary>
    internal class StringDecoder
    {
        public static string Decode(string str)
        {
            // Null and empty input are returned unchanged.
            if (str == null || str.Length == 0)
            {
                return str;
            }
            char[] chars = str.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                // The character at index i is lowered by 5725 + i, so index 0 drops by 5725 and
                // index 3 by 5728; the result is cast back to char, and a value below zero wraps.
                chars[i] = (char)(chars[i] - (5725 + i));
            }
            return new string(chars);
        }

        public static string DecodeUnicode(string str)
        {
            try
            {
                // Any exception, such as one from invalid Base64, yields null instead.
                return Encoding.Unicode.GetString(Unscramble(str));
            }
            catch
            {
                return null;
            }
        }

        public static string DecodeUtf8(string str)
        {
            try
            {
                return Encoding.UTF8.GetString(Unscramble(str));
            }
            catch
            {
                return null;
            }
        }

        private static byte[] Unscramble(string str)
        {
            uint seedA = 591983395u;
            uint seedB = 1916441025u;
            byte[] bytes = Convert.FromBase64String(str);
            byte previous = 19;
            for (int i = 0; i < bytes.Length; i++)
            {
                // Two generators advance for each byte, each mixing in the previous recovered
                // byte; the products wrap at 2^32 in an unchecked context before the modulo.
                seedA = (seedA * 4343255u + previous + 5235457u) % 4294967294u;
                seedB = (seedB * 5354354u + previous + 22646641u) % 4294967294u;
                bytes[i] = (byte)(bytes[i] - (byte)seedB);
                // Only the low 8 bits of each seed matter, because seedB is cast to byte for the
                // subtraction and the XOR result is cast back to byte.
                bytes[i] = (byte)(bytes[i] ^ seedA);
                // Each recovered byte feeds the next step, so one wrong input byte corrupts every
                // later byte.
                previous = bytes[i];
            }
            return bytes;
        }
    }
}
