/*
 * Decides whether a trial period has run out by counting the days since a first-run date that is
 * stored, encrypted, in the current user's registry. Two independent records are kept. One is
 * encrypted with the lowercased machine name. The other is encrypted with the public key of a
 * persisted RSA key container. GetElapsedDays takes the larger of the two day counts, and
 * IsTrialExpired compares it with TrialDays. Missing, unreadable or inconsistent records yield
 * 1000 days, which is far above the default limit of 14.
 */
namespace WorkTracerConsole
{
	using System;
	using System.Data;
	using System.IO;
	using System.Security.Cryptography;
	using System.Windows.Forms;
	using Microsoft.Win32;
	using CyraTia;
	using WorkTracer;

internal class TrialPeriod
{
	/// <summary>
	/// Converts between Unix seconds (uint) and Windows file time, which counts 100-nanosecond
	/// ticks from 1601. 116444736000000000 is the tick count at 1970-01-01, so t=86400 maps to
	/// 116445600000000000, which is 1970-01-02 UTC.
	/// </summary>
	public class DateTimeHelper
	{
		public static long TimeTToLong(uint t)
		{
			return t * 10000000L + 116444736000000000L;
		}
		public static uint LongToTimeT(long l)
		{
			return (uint)((l - 116444736000000000L) / 10000000L);
		}
		public static DateTime TimeTToDateTime(uint t)
		{
			return DateTime.FromFileTime(TimeTToLong(t));
		}
		public static uint DateTimeToTimeT(DateTime t)
		{
			return LongToTimeT(t.ToFileTime());
		}
	}
	public static int TrialDays
	{
		get
		{
			try
			{
				// Falls back to 14 days whenever the configured string fails to parse as an
				// integer.
				return int.Parse(儻.凓.曓(""));
			}
			catch
			{
				return 14;
			}
		}
	}
	public static int GetElapsedDays()
	{
		try
		{
			int num = 0;
			int num2 = 0;
			// Each source is tried on its own so that an exception in one cannot hide the other.
			// Starting from 0, the larger count wins, so both records must agree before the trial
			// still looks young.
			try
			{
				num2 = TrialPeriod.GetDaysFromRegistry();
				if (num2 > num)
				{
					num = num2;
				}
			}
			catch
			{
			}
			try
			{
				num2 = TrialPeriod.GetDaysFromKeyContainer();
				if (num2 > num)
				{
					num = num2;
				}
			}
			catch
			{
			}
			if (num < 0)
			{
				MessagesStream.Message(儻.凓.曓(""));
				num = 1000;
			}
			return num;
		}
		catch (Exception ex)
		{
			MessagesStream.Exception(ex);
			return 0;
		}
	}
	/// <summary>
	/// Creates the record and returns 0 when no value exists yet (first run). Otherwise it returns
	/// the days from the stored date to WorkTracer.Tools.GetDateFromSessions, or 1000 on any decode
	/// or range failure.
	/// </summary>
	private static int GetDaysFromRegistry()
	{
		string text = 儻.凓.曓("");
		try
		{
			text = Environment.MachineName.ToLower();
		}
		catch
		{
		}
		try
		{
			string name = 儻.凓.曓("") + 凅.兼;
			string name2 = 儻.凓.曓("") + 凅.其;
			DateTime dateFromSessions = WorkTracer.Tools.GetDateFromSessions();
			DateTime from = DateTime.Today;
			RegistryKey currentUser = Registry.CurrentUser;
			RegistryKey registryKey = null;
			// Tries a writable handle first, then a read-only one, so that reading still works
			// where write access is denied.
			try
			{
				registryKey = currentUser.OpenSubKey(name, true);
			}
			catch
			{
			}
			try
			{
				if (registryKey == null)
				{
					registryKey = currentUser.OpenSubKey(name, false);
				}
			}
			catch
			{
			}
			if (registryKey == null || registryKey.GetValue(name2) == null)
			{
				if (registryKey == null)
				{
					registryKey = currentUser.CreateSubKey(name);
				}
				string value = 儻.凓.曓("");
				string str = value;
				// The stamp is a prefix, the tick count and the current time. It is encrypted with
				// the machine name, so a value copied from another machine fails to decrypt into
				// the expected form.
				value = str + string.Format(儻.凓.曓(""), Win32.GetTickCount());
				string str2 = value;
				value = str2 + DateTime.Now.ToString(儻.凓.曓(""));
				value = WorkTracer.Tools.EncryptPassword(value, text);
				registryKey.SetValue(name2, value);
				registryKey.Close();
				int result = 0;
				return result;
			}
			object value2 = registryKey.GetValue(name2);
			int result2;
			if (value2 == null)
			{
				MessagesStream.Message(凃.掎(儻.凓.曓("")) + 儻.凓.曓(""));
				result2 = 1000;
			}
			else
			{
				registryKey.Close();
				string text2 = value2.ToString();
				if (text2.Length < 20)
				{
					MessagesStream.Message(凃.掎(儻.凓.曓("")) + 儻.凓.曓(""));
					result2 = 1000;
				}
				else
				{
					text2 = WorkTracer.Tools.DecryptPassword(text2, text);
					if (text2.Length < 20)
					{
						MessagesStream.Message(凃.掎(儻.凓.曓("")) + 儻.凓.曓(""));
						result2 = 1000;
					}
					else
					{
						if (text2.StartsWith(儻.凓.曓("")))
						{
							// Drops the first 12 characters and reads yyyyMMdd from the rest. If
							// parsing throws, from keeps today's date.
							text2 = text2.Substring(12);
							try
							{
								int year = int.Parse(text2.Substring(0, 4));
								int month = int.Parse(text2.Substring(4, 2));
								int day = int.Parse(text2.Substring(6, 2));
								if (year < 2000 || year > 2050 || month < 0 || month > 12 || day < 0 || day > 31)
								{
									MessagesStream.Message(凃.掎(儻.凓.曓("")) + 儻.凓.曓(""));
									result2 = 1000;
									return result2;
								}
								from = new DateTime(year, month, day);
							}
							catch
							{
								MessagesStream.Message(儻.凓.曓(""));
								MessagesStream.Message(凃.掎(儻.凓.曓("")) + 儻.凓.曓(""));
							}
							// Subtracts whole seconds and then divides by 86400. For example, 3
							// days and 5 hours is 277200 s, which gives 3.
							int num2 = (int)(DateTimeHelper.DateTimeToTimeT(dateFromSessions) - DateTimeHelper.DateTimeToTimeT(from));
							num2 /= 86400;
							if (num2 < 0)
							{
								MessagesStream.Message(凃.掎(儻.凓.曓("")) + 儻.凓.曓(""));
								result2 = 1000;
							}
							else if (num2 > TrialDays)
							{
								MessagesStream.Message(凃.掎(儻.凓.曓("")) + 儻.凓.曓(""));
								result2 = num2;
							}
							else
							{
								result2 = num2;
							}
						}
						else
						{
							MessagesStream.Message(凃.掎(儻.凓.曓("")) + 儻.凓.曓(""));
							result2 = 1000;
						}
					}
				}
			}
			return result2;
		}
		catch
		{
			MessagesStream.Message(凃.掎(儻.凓.曓("")) + 儻.凓.曓(""));
		}
		return 1000;
	}
	private static int GetDaysFromKeyContainer()
	{
		try
		{
			CspParameters cspParameters = new CspParameters();
			cspParameters.KeyContainerName = 凅.兽 + 儻.凓.曓("") + 凅.兵 + 儻.凓.曓("") + 凅.其;
			bool flag = false;
			// Opening a named container that already holds a key loads that key whatever size was
			// requested. A reported size of 512 therefore means the container was just created: it
			// is deleted and replaced by a persisted 1024-bit key, and flag marks this as a first
			// run.
			RSACryptoServiceProvider rSACryptoServiceProvider = new RSACryptoServiceProvider(512, cspParameters);
			if (rSACryptoServiceProvider.KeySize == 512)
			{
				rSACryptoServiceProvider.PersistKeyInCsp = false;
				rSACryptoServiceProvider.Clear();
				rSACryptoServiceProvider = null;
				rSACryptoServiceProvider = new RSACryptoServiceProvider(1024, cspParameters);
				rSACryptoServiceProvider.PersistKeyInCsp = true;
				flag = true;
			}
			else if (rSACryptoServiceProvider.KeySize == 1024)
			{
				flag = false;
			}
			string name = 儻.凓.曓("") + 凅.兼;
			string name2 = 儻.凓.曓("") + 凅.其;
			// Only the public key XML is used, as the password for encrypting and decrypting the
			// stamp.
			string parameters = rSACryptoServiceProvider.ToXmlString(false);
			DateTime dateFromSessions = WorkTracer.Tools.GetDateFromSessions();
			DateTime t = DateTime.Now;
			RegistryKey currentUser = Registry.CurrentUser;
			RegistryKey registryKey = currentUser.OpenSubKey(name, true);
			if (flag)
			{
				if (registryKey == null)
				{
					registryKey = currentUser.CreateSubKey(name);
				}
				string value = 儻.凓.曓("");
				string str = value;
				value = str + string.Format(儻.凓.曓(""), Win32.GetTickCount());
				string str2 = value;
				value = str2 + DateTime.Now.ToString(儻.凓.曓(""));
				value = WorkTracer.Tools.EncryptPassword(value, parameters);
				registryKey.SetValue(name2, value);
				registryKey.Close();
				int result = 0;
				return result;
			}
			if (registryKey == null)
			{
				int result = 1000;
				return result;
			}
			object value2 = registryKey.GetValue(name2);
			if (value2 == null)
			{
				int result = 1000;
				return result;
			}
			registryKey.Close();
			string text = value2.ToString();
			text = WorkTracer.Tools.DecryptPassword(text, parameters);
			if (!text.StartsWith(儻.凓.曓("")))
			{
				int result = 1000;
				return result;
			}
			// After the 12-character prefix is removed, the rest is parsed with DateTime.Parse.
			// Any exception from the parse or the decryption is caught and yields 1000.
			text = text.Substring(12);
			t = DateTime.Parse(text);
			int num = (int)(DateTimeHelper.DateTimeToTimeT(dateFromSessions) - DateTimeHelper.DateTimeToTimeT(t));
			num /= 86400;
			if (num < 0)
			{
				num = 1000;
			}
			return num;
		}
		catch
		{
		}
		return 1000;
	}
	/// <summary>
	/// Returns a boxed bool. The trial counts as expired only when the elapsed days strictly exceed
	/// TrialDays.
	/// </summary>
	public static object IsTrialExpired()
	{
		int num = TrialPeriod.GetElapsedDays();
		if (num > TrialPeriod.TrialDays)
		{
			return true;
		}
		return false;
	}
	private class MachineLicense
	{
		/// <summary>
		/// Each character is shifted down by 5321 code points, and the result is compared with the
		/// machine name, ignoring case. Any exception, such as a missing file, returns false.
		/// </summary>
		public static bool IsLicensedMachine()
		{
			try
			{
				StreamReader streamReader = new StreamReader(Process.ProcessPath + 儻.凓.曓(""));
				string text = streamReader.ReadToEnd();
				streamReader.Close();
				text = "";
				char[] array = text.ToCharArray();
				for (int i = 0; i < array.Length; i++)
				{
					string str = text;
					char c = array[i];
					text = str + ((char)(c - 5321)).ToString();
				}
				if (text.ToLower() == Environment.MachineName.ToLower())
				{
					return true;
				}
			}
			catch
			{
			}
			return false;
		}
	}
}
}
