/*
 * Produces a random four-character challenge and a URL that carries it encrypted, which the
 * ImageSecurity handler decrypts and draws. The password is one string per application, kept in
 * HttpApplicationState and created on first use. The salt is the current time rendered with a
 * fixed format pattern, so the URL decrypts only while that formatted time still matches. Both
 * Generate overloads build the same cipher text, and the second also puts width and height into
 * the URL.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Web;

namespace Torbetra.Web
{
    public class AntiSpamImage
    {
        public static void Generate(out string strText, out string strImageURL)
        {
            strText = "";
            string enstr = "";
            strText = RandomText.Create();
            string encrypt_flag_string = StringDecoder.Decode("刎刏刑刌冎刑");
            try
            {
                if (System.Web.HttpContext.Current.Application[StringDecoder.Decode("刎刏")] == null)
                {
                    // The first call seeds the shared password from the current time plus twelve
                    // random characters, and later calls reuse it; any exception here, such as
                    // when there is no HttpContext, is swallowed and the built-in default password
                    // is used.
                    System.Web.HttpContext.Current.Application[StringDecoder.Decode("刎刏")] = System.DateTime.Now.ToString() + RandomText.Create() + RandomText.Create() + RandomText.Create();
                }
                encrypt_flag_string = (string)(System.Web.HttpContext.Current.Application[StringDecoder.Decode("刎刏")]);
            }
            catch
            {
            }
            enstr = TextCipher.Encrypt((strText), encrypt_flag_string, System.Text.Encoding.Unicode.GetBytes(System.DateTime.Now.ToString(StringDecoder.Decode("刋刍刍刍刋刍刏"))));
            // The cipher text goes into the URL as-is, between a fixed prefix and suffix.
            strImageURL = StringDecoder.Decode("冟") + enstr + StringDecoder.Decode("冂");
        }
        public static void Generate(int width, int height, out string strText, out string strImageURL)
        {
            strText = "";
            string enstr = "";
            strText = RandomText.Create();
            string encrypt_flag_string = StringDecoder.Decode("刎刏刑刌冎刑");
            try
            {
                if (System.Web.HttpContext.Current.Application[StringDecoder.Decode("刎刏")] == null)
                {

                    System.Web.HttpContext.Current.Application[StringDecoder.Decode("刎刏")] = System.DateTime.Now.ToString() + RandomText.Create() + RandomText.Create() + RandomText.Create();
                }
                encrypt_flag_string = (string)(System.Web.HttpContext.Current.Application[StringDecoder.Decode("刎刏")]);
            }
            catch
            {
            }
            enstr = TextCipher.Encrypt((strText), encrypt_flag_string, System.Text.Encoding.Unicode.GetBytes(System.DateTime.Now.ToString(StringDecoder.Decode("刋刍刍刍刋刍刏"))));
            // Same as the other overload, except that width and height are inserted ahead of the
            // cipher text, each followed by its own literal.
            strImageURL = StringDecoder.Decode("冟") + width.ToString() + StringDecoder.Decode("ᚃᛆ᚜") + height.ToString() + StringDecoder.Decode("ᚃᛁ᚜") + enstr + StringDecoder.Decode("冂");
        }
    }

    internal static class RandomText
    {
        /// <summary>
        /// Return a random string
        /// </summary>
        public static string Create()
        {
            string rndstr = "";
            char[] ch = StringDecoder.Decode("刉刈刌刑刎刌刑刌刍刊刉刑刌刌刌刌刌").ToCharArray();
            int len = ch.Length;
            for (int i = 0; i < 4; i++)
            {
                // TrueRandom.Next(len - 1) returns 0 through len - 1 inclusive, so every character
                // of the set can be picked; the four picks are independent and may repeat.
                int rndptn = TrueRandom.Next(len - 1);
                rndstr = rndstr + ch[rndptn].ToString();
            }
            return rndstr;
        }
    }
}
