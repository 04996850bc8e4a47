using System;
using System.Text;

namespace UpdateSupport
{
	/// <summary>
	/// Converts strings and byte arrays in the given binary representation
	/// </summary>
	public class StringHelper
	{
		private static uint[] crc_table;

		/// <summary>
		/// Text to bytes: None, ASCII, Unicode, UTF7 and UTF8 encode the text itself,
		/// Base64, Hex and UUEncode decode a text made by ByteArrayToString.
		/// </summary>
		public static byte[] StringToByteArray(string str, BinaryRepresentationType type)
		{
			if (str == null)
				return null;
			switch (type)
			{
				case BinaryRepresentationType.ASCII:
					return Encoding.ASCII.GetBytes(str);
				case BinaryRepresentationType.Unicode:
					return Encoding.Unicode.GetBytes(str);
				case BinaryRepresentationType.UTF7:
					return Encoding.UTF7.GetBytes(str);
				case BinaryRepresentationType.Base64:
					return Convert.FromBase64String(str);
				case BinaryRepresentationType.Hex:
				{
					byte[] buf = new byte[str.Length / 2];
					for (int i = 0; i < buf.Length; i++)
						buf[i] = Convert.ToByte(str.Substring(i * 2, 2), 16);
					return buf;
				}
				case BinaryRepresentationType.UUEncode:
					return UUDecode(str);
				default:
					return Encoding.UTF8.GetBytes(str);
			}
		}

		/// <summary>
		/// Bytes to text, the reverse of StringToByteArray
		/// </summary>
		public static string ByteArrayToString(byte[] buf, BinaryRepresentationType type)
		{
			if (buf == null)
				return null;
			switch (type)
			{
				case BinaryRepresentationType.ASCII:
					return Encoding.ASCII.GetString(buf);
				case BinaryRepresentationType.Unicode:
					return Encoding.Unicode.GetString(buf);
				case BinaryRepresentationType.UTF7:
					return Encoding.UTF7.GetString(buf);
				case BinaryRepresentationType.Base64:
					return Convert.ToBase64String(buf);
				case BinaryRepresentationType.Hex:
				{
					StringBuilder builder = new StringBuilder(buf.Length * 2);
					foreach (byte b in buf)
						builder.Append(b.ToString("x2"));
					return builder.ToString();
				}
				case BinaryRepresentationType.UUEncode:
					return UUEncode(buf);
				default:
					return Encoding.UTF8.GetString(buf);
			}
		}

		/// <summary>
		/// CRC-32 (polynomial 0xEDB88320) of the UTF-8 bytes of the string
		/// </summary>
		public static uint GetCRC32(string str)
		{
			if (crc_table == null)
			{
				uint[] table = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++)
						c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
					table[n] = c;
				}
				crc_table = table;
			}
			uint crc = 0xFFFFFFFF;
			foreach (byte b in StringToByteArray(str == null ? "" : str, BinaryRepresentationType.None))
				crc = crc_table[(crc ^ b) & 0xFF] ^ (crc >> 8);
			return crc ^ 0xFFFFFFFF;
		}

		// uuencode body: one line of at most 45 bytes, its length char first
		private static string UUEncode(byte[] buf)
		{
			StringBuilder builder = new StringBuilder();
			for (int pos = 0; pos < buf.Length; pos += 45)
			{
				int len = Math.Min(45, buf.Length - pos);
				builder.Append(UUChar(len));
				for (int i = 0; i < len; i += 3)
				{
					int b0 = buf[pos + i];
					int b1 = i + 1 < len ? buf[pos + i + 1] : 0;
					int b2 = i + 2 < len ? buf[pos + i + 2] : 0;
					builder.Append(UUChar(b0 >> 2));
					builder.Append(UUChar(((b0 << 4) | (b1 >> 4)) & 0x3F));
					builder.Append(UUChar(((b1 << 2) | (b2 >> 6)) & 0x3F));
					builder.Append(UUChar(b2 & 0x3F));
				}
				builder.Append('\n');
			}
			return builder.ToString();
		}

		private static char UUChar(int val)
		{
			return val == 0 ? '`' : (char)(val + 32);
		}

		private static byte[] UUDecode(string str)
		{
			System.IO.MemoryStream stream = new System.IO.MemoryStream();
			foreach (string line in str.Replace("\r", "").Split('\n'))
			{
				if (line.Length == 0)
					continue;
				int len = (line[0] - 32) & 0x3F;
				for (int i = 1; len > 0; i += 4)
				{
					int c0 = (line[i] - 32) & 0x3F, c1 = (line[i + 1] - 32) & 0x3F;
					int c2 = (line[i + 2] - 32) & 0x3F, c3 = (line[i + 3] - 32) & 0x3F;
					stream.WriteByte((byte)((c0 << 2) | (c1 >> 4)));
					if (--len > 0)
						stream.WriteByte((byte)((c1 << 4) | (c2 >> 2)));
					if (len > 0 && --len > 0)
						stream.WriteByte((byte)((c2 << 6) | c3));
					if (len > 0)
						len--;
				}
			}
			return stream.ToArray();
		}
	}
}
