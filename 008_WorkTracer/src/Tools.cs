using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace WorkTracer
{
	/// <summary>
	/// Helpers the whole program shares: value lists, texts, images, report names and password encryption.
	/// </summary>
	public class Tools
	{
		#region Value lists ("name=value" entries joined by a separator)

		private const string SprListSeparator = "\n";

		public static string GetValueFromSprList(string list, string name)
		{
			return GetValueFromSprList(list, name, SprListSeparator);
		}

		public static string GetValueFromSprList(string list, string name, char separator)
		{
			return GetValueFromSprList(list, name, separator.ToString());
		}

		/// <summary>
		/// Finds the entry that starts with name and returns the rest of it, up to the separator.
		/// A '=' or tab between name and value is skipped; a name that ends in its own delimiter
		/// (such as "Id0=" or " SID: ") is taken as it is.
		/// </summary>
		public static string GetValueFromSprList(string list, string name, string separator)
		{
			if (FastString.IsEmpty(list) || FastString.IsEmpty(name))
				return null;
			if (FastString.IsEmpty(separator))
				separator = SprListSeparator;
			bool nameHasDelimiter = IsSprDelimiter(name[name.Length - 1]) || name.StartsWith(separator);
			int index = -1;
			while ((index = list.IndexOf(name, index + 1, StringComparison.Ordinal)) >= 0)
			{
				if (index > 0 && !nameHasDelimiter && string.CompareOrdinal(list, index - separator.Length, separator, 0, separator.Length) != 0)
					continue;
				int start = index + name.Length;
				if (!nameHasDelimiter && start < list.Length)
				{
					if (IsSprDelimiter(list[start]))
						start++;
					else if (string.CompareOrdinal(list, start, separator, 0, separator.Length) != 0)
						continue;
				}
				int end = list.IndexOf(separator, start, StringComparison.Ordinal);
				return end < 0 ? list.Substring(start) : list.Substring(start, end - start);
			}
			return null;
		}

		private static bool IsSprDelimiter(char c)
		{
			return c == '=' || c == '\t' || c == ':' || c == ' ';
		}

		/// <summary>Sets the value of the entry "name=value", appending the entry if the list has none.</summary>
		public static string SetValueToSprList(string list, string name, string value)
		{
			if (FastString.IsEmpty(name))
				return list;
			string entry = name + "=" + value;
			string[] entries = (list ?? "").Split(new string[] { SprListSeparator }, StringSplitOptions.None);
			for (int i = 0; i < entries.Length; i++)
			{
				if (entries[i] == name || entries[i].StartsWith(name + "=", StringComparison.Ordinal))
				{
					entries[i] = entry;
					return string.Join(SprListSeparator, entries);
				}
			}
			if (FastString.IsEmpty(list))
				return entry + SprListSeparator;
			if (!list.EndsWith(SprListSeparator))
				list += SprListSeparator;
			return list + entry + SprListSeparator;
		}

		#endregion

		#region Texts

		/// <summary>The program's one translation front-end: a text with no translation is its key.</summary>
		public static string Translate(string key)
		{
			return key;
		}

		public static string LoadString(string key)
		{
			return Translate(key);
		}

		public static string GetResString(string key)
		{
			return Translate(key);
		}

		public static string getString(string key)
		{
			return Translate(key);
		}

		public static string TransString(string key)
		{
			return Translate(key);
		}

		public static string 毳(string key)
		{
			return Translate(key);
		}

		public static string XmlEncode(string text)
		{
			return text == null ? null : System.Security.SecurityElement.Escape(text);
		}

		#endregion

		#region Images

		/// <summary>
		/// An image embedded in the program under the given name; a blank placeholder where the program holds none.
		/// </summary>
		public static Image GetImage(string name)
		{
			Assembly assembly = typeof(Tools).Assembly;
			if (!FastString.IsEmpty(name))
			{
				foreach (string resource in assembly.GetManifestResourceNames())
				{
					if (resource == name || resource.EndsWith("." + name, StringComparison.OrdinalIgnoreCase))
					{
						using (Stream stream = assembly.GetManifestResourceStream(resource))
						{
							return new Bitmap(Image.FromStream(stream));
						}
					}
				}
			}
			return new Bitmap(16, 16);
		}

		public static Image getImage(string name)
		{
			return GetImage(name);
		}

		public static Image 毫(string name)
		{
			return GetImage(name);
		}

		/// <summary>The colour made lighter (amount &gt; 0) or darker (amount &lt; 0).</summary>
		public static Color ColorModif(Color color, int amount)
		{
			return Color.FromArgb(color.A, Math.Max(0, Math.Min(255, color.R + amount)),
				Math.Max(0, Math.Min(255, color.G + amount)), Math.Max(0, Math.Min(255, color.B + amount)));
		}

		/// <summary>A new bitmap of the given size holding the image.</summary>
		public static Image ScaleImage(int width, int height, Image image)
		{
			if (image == null || width <= 0 || height <= 0)
				return null;
			Bitmap bitmap = new Bitmap(width, height);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.InterpolationMode = InterpolationMode.HighQualityBicubic;
				g.DrawImage(image, 0, 0, width, height);
			}
			return bitmap;
		}

		#endregion

		/// <summary>The time stamp that begins the file name of a saved report.</summary>
		public static string GetTimeForReport()
		{
			return DateTime.Now.ToString("yyyyMMdd_HHmmss");
		}

		#region Passwords

		private static byte[] PasswordKey(string key)
		{
			using (SHA256 sha = SHA256.Create())
			{
				return sha.ComputeHash(Encoding.UTF8.GetBytes(key ?? ""));
			}
		}

		/// <summary>Encrypts text with key (AES); the result is printable text.</summary>
		public static string EncryptPassword(string text, string key)
		{
			if (text == null)
				return null;
			using (Aes aes = Aes.Create())
			{
				aes.Key = PasswordKey(key);
				aes.GenerateIV();
				using (ICryptoTransform encryptor = aes.CreateEncryptor())
				{
					byte[] plain = Encoding.UTF8.GetBytes(text);
					byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
					byte[] result = new byte[aes.IV.Length + cipher.Length];
					aes.IV.CopyTo(result, 0);
					cipher.CopyTo(result, aes.IV.Length);
					return Convert.ToBase64String(result);
				}
			}
		}

		/// <summary>Decrypts what EncryptPassword made with the same key; "" if it can't.</summary>
		public static string DecryptPassword(string text, string key)
		{
			if (text == null)
				return null;
			try
			{
				byte[] data = Convert.FromBase64String(text);
				using (Aes aes = Aes.Create())
				{
					aes.Key = PasswordKey(key);
					byte[] iv = new byte[aes.BlockSize / 8];
					Array.Copy(data, iv, iv.Length);
					aes.IV = iv;
					using (ICryptoTransform decryptor = aes.CreateDecryptor())
					{
						return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length));
					}
				}
			}
			catch (Exception)
			{
				return "";
			}
		}

		#endregion
	}
}
