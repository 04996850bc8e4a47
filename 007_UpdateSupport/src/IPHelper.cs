namespace UpdateSupport
{
	public class IPHelper
	{
		/// <summary>
		/// Compars two ip adresses
		/// </summary>
		/// <param name="ip1"> firs ip address</param>
		/// <param name="ip2">second ip address</param>
		/// <returns>1 ifip1 > ip2, -1 if ip1 < ip2, 0 otherwise</returns>
		public static int IPCmp(uint ip1, uint ip2)
		{
			if ((ip1 & 0xff) > (ip2 & 0xff)) return 1;
			if ((ip1 & 0xff) < (ip2 & 0xff)) return -1;
			if ((ip1 >> 8 & 0xff) > (ip2 >> 8 & 0xff)) return 1;
			if ((ip1 >> 8 & 0xff) < (ip2 >> 8 & 0xff)) return -1;
			if ((ip1 >> 16 & 0xff) > (ip2 >> 16 & 0xff)) return 1;
			if ((ip1 >> 16 & 0xff) < (ip2 >> 16 & 0xff)) return -1;
			if ((ip1 >> 24 & 0xff) > (ip2 >> 24 & 0xff)) return 1;
			if ((ip1 >> 24 & 0xff) < (ip2 >> 24 & 0xff)) return -1;
			return 0;
		}

		/// <summary>
		/// Converts ip address in ulong to string 
		/// </summary>
		/// <param name="ip">ip address</param>
		/// <returns>ip address as a string, null if ip is wrong</returns>
		public static string IPToString(uint ip)
		{
			try
			{
				System.Net.IPAddress IP = new System.Net.IPAddress(ip);
				return IP.ToString();
			}
			catch
			{
			}
			return null;
		}

		/// <summary>
		/// Converts ip address as a string to ulong
		/// </summary>
		/// <param name="ip">ip address as a string</param>
		/// <returns> ip address, 0 if error</returns>
		public static uint StringToIP(string ip)
		{
			try
			{
				System.Net.IPAddress IP = System.Net.IPAddress.Parse(ip);
				return (uint)IP.Address;
			}
			catch
			{
			}
			return 0;
		}
	}
}
