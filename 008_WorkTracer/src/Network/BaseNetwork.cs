/*
 * Finds Windows network domains, workstations and SQL Server hosts, tests whether a host answers,
 * and sends messenger-service messages, all through static methods over Win32 network APIs. Public
 * entry points such as GetDomainList, GetWorkstationList and NetSend call a private worker inside
 * try/catch, so an exception becomes a false return, an error text in strerr and a placeholder
 * list. Domain names come from two sources, NetServerEnum through the nested NetworkBrowser and
 * the WNet resource walk in ServerEnum. The two lists are merged, and a second-source name that
 * matches a first-source name ignoring case is dropped. IsHostOnline resolves a name to its first
 * address, probes it through an external helper and caches each answer for 10000 ticks in static
 * fields guarded by IsHostOnline_Lock.
 */
using System;
using System.Collections;
using System.DirectoryServices;
using System.Runtime.InteropServices;
using System.Runtime;
using System.Net.Sockets;
using System.Net;
using System.Security.Principal;
using System.Security;
using System.Data.SqlClient;


namespace WorkTracer.Network
{
	public class BaseNetwork
	{		
		/// <summary>
		/// Win32 and LAN Manager status codes; the switch in _NetSend matches the first three by
		/// the literal numbers 5, 87 and 50 rather than by these names, so editing a value here
		/// does not change that switch.
		/// </summary>
		private const int ERROR_ACCESS_DENIED = 5;	
		private const int ERROR_INVALID_PARAMETER = 87;
		private const int ERROR_NOT_SUPPORTED = 50;        
		private const int NERR_NameNotFound = 2273;
		private const int NERR_NetworkError = 2136;
		private const int NERR_Success = 0;
		/// <summary>
		/// Means NetServerEnum filled the buffer with only part of the list; _GetSQLServerList
		/// still reads the entries that came back.
		/// </summary>
		private const int ERROR_MORE_DATA = 234;

		/// <summary>
		/// Bit flags for the servertype argument of NetServerEnum; several can be ORed together to
		/// ask for more than one kind of host.
		/// </summary>
		private const uint SV_TYPE_DOMAIN_ENUM      = 0x80000000;
		private const uint SV_TYPE_DOMAIN_CTRL      = 0x00000008;
		private const uint SV_TYPE_DOMAIN_MASTER    = 0x00080000;
		private const uint SV_TYPE_DOMAIN_MEMBER    = 0x00000100;
		private const uint SV_TYPE_WORKSTATION      = 0x00000001;
		private const uint SV_TYPE_SQLSERVER        = 0x00000004;

		/// <summary>
		/// Process-wide lists shared by every caller; once one of these holds a non-empty array,
		/// the cached getters return a copy of it instead of asking the network again.
		/// </summary>
		private static string[] _networkDomains = null;		
		private static string[] _networkHostList = null;		
		private static string[] _networkSQLHostList = null;		

		/// <summary>
		/// Pointer form of NetServerEnum; the buffer it returns through bufptr is allocated by the
		/// system and has to be released with NetApiBufferFree.
		/// </summary>
		[DllImport("Netapi32.dll", EntryPoint = "NetServerEnum", CharSet = CharSet.Auto)]
		internal static extern unsafe int NetServerEnum(string servername, uint level, byte** bufptr, uint prefmaxlen, uint* entriesread, uint* totalentries, uint servertype, string domain, uint* resume_handle);

		[DllImport("Netapi32.dll", EntryPoint = "NetApiBufferFree", CharSet = CharSet.Auto)]
		internal static extern int NetApiBufferFree(IntPtr Buffer);

		/// <summary>
		/// Takes raw pointers to Unicode strings; BufferLen is the message length in bytes, not
		/// characters.
		/// </summary>
		[DllImport("NetApi32", EntryPoint = "NetMessageBufferSend")]
		public static extern int NetMessageBufferSend(IntPtr ServerName, IntPtr MsgName, IntPtr FromName, IntPtr Buffer, ulong BufferLen);

		/// <summary>
		/// Always enumerates afresh. On an exception it returns false with a one-element array
		/// holding an empty string, so the caller still gets a non-empty array.
		/// </summary>
		public static bool GetDomainList(out string[] phostlist, out string strerr)
		{			
			phostlist = null;
			strerr = null;			
			try
			{                
                return _GetDomainList(out phostlist, out strerr);
			}
			catch (System.Exception ex)
			{
				strerr = ex.Message;
               
				phostlist = new string[] 
				{
					""
				};
				return false;
			}
		}

		/// <summary>
		/// Copies each cached name into a new array, so a caller that edits the result cannot alter
		/// _networkDomains. An empty or null cache falls through to a full enumeration.
		/// </summary>
		public static bool GetDomainListCached(out string[] phostlist, out string strerr)
		{
			phostlist = null;
			strerr = null;

			if (_networkDomains != null && _networkDomains.Length > 0)
			{
				phostlist = new string[_networkDomains.Length];
				for (int i=0;i<_networkDomains.Length;i++)
				{
					phostlist[i] = _networkDomains[i].ToString();
				}
				return true;
			}

			try
			{
				return _GetDomainList(out phostlist, out strerr);
			}
			catch (System.Exception ex)
			{
				strerr = ex.Message;

				phostlist = new string[] 
				{
					""
				};
				_networkDomains = new string[] 
				{
					""
				};
				return false;
			}
		}
		
		/// <summary>
		/// Appends every NetServerEnum domain first, then each WNet domain that is not already
		/// among them ignoring case. Example: {"WORK","Sales"} plus {"sales","HR"} gives
		/// {"WORK","Sales","HR"}. A source that returned null is skipped, and getNetworkDomains
		/// returns null after its own failure.
		/// </summary>
		public static bool _GetDomainList(out string[] phostlist, out string strerr)
		{			
			phostlist = null;
			strerr = null;	
	
			try
			{
                ArrayList Network1 = new ArrayList();

                NetworkBrowser nb = new NetworkBrowser();
                ArrayList Network = nb.getNetworkDomains();
                ArrayList Network2 = BaseNetwork.ServerEnum.EnumerateDomains();

                if (Network != null)
                {
                    for (int i = 0; i < Network.Count; i++)
                    {
                        Network1.Add((string)Network[i]);
                    }
                }

                if (Network2 != null)
                {
                    for (int i = 0; i < Network2.Count; i++)
                    {
                        bool bFound = false;
                        // The null test inside the loop condition lets the WNet names pass through
                        // unchanged when the NetServerEnum source failed.
                        for (int j = 0; Network != null && j < Network.Count; j++)
                        {
                            if (((string)Network[j]).ToUpper() == ((string)Network2[i]).ToUpper())
                            {
                                bFound = true;
                                break;
                            }
                        }
                        if (!bFound)
                        {
                            Network1.Add((string)Network2[i]);
                        }
                    }
                }

                phostlist = new string[Network1.Count];
                for (int i = 0; i < Network1.Count; i++)
                {
                    phostlist[i] = (string)Network1[i];
                }

                // phostlist is never null at this point; an empty merge becomes a single empty
                // string, and the cache is set to that same placeholder.
                if (phostlist == null || phostlist.Length == 0)
                {
                    phostlist = new string[] { "" };
                    _networkDomains = new string[] { "" };
                }

				return true;
			}
			catch (System.Exception ex) 
			{   
				strerr = ex.Message;

				phostlist = new string[] 
				{
					""
				};
				_networkDomains = new string[] 
				{
					""
				};
				return false;
			}
		}

        /// <summary>
        /// When enumeration throws, the local machine name becomes the only entry in both the
        /// result and _networkHostList, and false is returned.
        /// </summary>
        public static bool GetWorkstationList(out string[] phostlist, out string strerr)
        {
            phostlist = null; ;
            strerr = null;

            try
            {
                return _GetWorkstationList_OLD(out phostlist, out strerr);
            }
            catch (System.Exception ex)
            {
				phostlist = new string[] 
				{
					System.Net.Dns.GetHostName()
				};
				_networkHostList = new string[] 
				{
                    System.Net.Dns.GetHostName()
				};
				strerr = ex.Message;
                return false;
            }
        }
        

        /// <summary>
        /// Returns true even when the browser reports failure with null; in that case phostlist
        /// stays null.
        /// </summary>
        private static bool _GetWorkstationList_OLD(out string[] phostlist, out string strerr)      
        {
			phostlist = null;
			strerr = null;	

            NetworkBrowser ns = new NetworkBrowser();
            ArrayList Network = ns.getNetworkComputers();

            if (Network != null)
            {
                phostlist = new string[Network.Count];
                for (int i = 0; i < Network.Count; i++)
                {
                    phostlist[i] = (string)Network[i];
                }
            }

            return true;
        }

		/// <summary>
		/// Returns true only when the enumerator yields a non-null array. A null result gives false
		/// with an empty array and strerr left null, and an exception also resets
		/// _networkSQLHostList to empty.
		/// </summary>
		public static bool GetSQLServerList(out string[] phostlist, out string strerr)
		{
			phostlist = null;
			strerr = null;	
			
			try
			{
				SQLInfoEnumerator sqlenum = new SQLInfoEnumerator();
				phostlist = sqlenum.EnumerateSQLServers();

				if (phostlist != null)
				{
					return true;
				}
				
				phostlist = new string[0];
				return false;
			}
			catch (System.Exception ex)
			{				
				phostlist = new string[0];
				_networkSQLHostList = new string[0];
				strerr = ex.Message;
				return false;
			}
		}
		
		/// <summary>
		/// Serves the cached SQL host list when it is non-empty, turning null entries into empty
		/// strings. Otherwise it makes one NetServerEnum call at level 101 with only the SQL Server
		/// flag and a preferred length of 10240 bytes, and keeps whatever entries that single call
		/// returns.
		/// </summary>
		private static unsafe bool _GetSQLServerList(out string[] phostlist, out string strerr)
		{
			phostlist = null;
			strerr = null;	
	
			if (_networkSQLHostList != null && _networkSQLHostList.Length > 0)
			{
				phostlist = new string[_networkSQLHostList.Length];
				for (int i=0;i<_networkSQLHostList.Length;i++)
				{
					if (_networkSQLHostList[i] == null)
					{
						phostlist[i] = "";
					}
					else
					{
						phostlist[i] = _networkSQLHostList[i].ToString();
					}
				}
				return true;
			}
			SERVER_INFO_101 svrinfo = new SERVER_INFO_101();
			byte* bufptr;			
			uint entriesread = 0;
			uint totalentries=0;
			uint resume_handle=0;
			string server_name = null;
			uint server_type = SV_TYPE_SQLSERVER;
			uint dw_prefmaxlen = 10240;
			string domain = null;
			uint level = 101;	
	
			// A null server name asks the local computer, and a null domain means the primary
			// domain.
			int ret = NetServerEnum(server_name, level, &bufptr, dw_prefmaxlen, &entriesread, &totalentries, server_type, domain, &resume_handle);

			if (ret == NERR_Success || ret == ERROR_MORE_DATA)
			{
				phostlist = new string[entriesread];
				_networkSQLHostList = new string[entriesread];
				for (int i=0;i<(int)entriesread;i++)
				{
					// Steps through the returned array at a fixed 24-byte stride. Each record is
					// marshalled into the same reused svrinfo object, and its name is copied into
					// both the result and the cache.
					IntPtr Current = new IntPtr(bufptr+(i*24));
					Marshal.PtrToStructure(Current, svrinfo);
					phostlist[i] = svrinfo.sv101_name;
					_networkSQLHostList[i] = phostlist[i].ToString();
				}
			}
			
			// The buffer is released whether or not the call succeeded.
			NetApiBufferFree(new IntPtr(bufptr));			

			// A failed status leaves phostlist null, so this path turns it into an empty array and
			// still reports true.
			if (phostlist == null || phostlist.Length == 0)
			{
				phostlist = new string[] {};
				return true;
			}
			return true;
		}		

		/// <summary>
		/// Uses 500 as the timeout passed down to the probe.
		/// </summary>
		public static bool IsHostOnline(string hostname)
		{
			string strIP;
			return IsHostOnline(hostname, 500, out strIP);
		}

		public static bool IsHostOnline(string hostname, out string strIP)
		{
			return IsHostOnline(hostname, 500, out strIP);
		}

		public static bool IsHostOnline(string hostname, uint timeout)
		{
			string strIP;
			return IsHostOnline(hostname, timeout, out strIP);
		}		
				
		/// <summary>
		/// Single-entry cache holding the most recently probed host name, its address, the tick of
		/// the check and the answer.
		/// </summary>
		private static string PREV_hostname = null;
		private static string PREV_IP = null;
		private static uint PREV_time_check = 0;
		private static bool PREV_is_online = false;
		/// <summary>
		/// Per-host caches keyed by the host name's GetHashCode, holding the check tick and the
		/// answer. A hit here leaves strIP equal to the host name rather than the cached address.
		/// </summary>
		private static Hashtable PREV_time_check_by_host = new Hashtable();
		private static Hashtable PREV_is_online_by_host = new Hashtable();


		public static bool IsHostOnline(string pHostname, uint timeout, out string strIP)
		{
			return IsHostOnline(pHostname, timeout, out strIP, true);
		}
		
		/// <summary>
		/// Once set by a failure, every later call returns true without probing for the rest of the
		/// process.
		/// </summary>
		private static bool IsHostOnline_disabled = false;
		/// <summary>
		/// Lower-cased local machine name; a query for this machine is always answered as online.
		/// </summary>
		private static string _mycompname = System.Net.Dns.GetHostName().ToLower();

		/// <summary>
		/// Re-entrancy flag for _IsHostOnline; while it is set, a nested probe returns true at
		/// once.
		/// </summary>
		private static bool IsHostOnline_IsChecking = false;

		public static object IsHostOnline_Lock = new object();
		/// <summary>
		/// Answers true without probing for an empty name, for the local machine, and after probing
		/// has been disabled. Otherwise it checks both caches, resolves the name, probes the first
		/// address and stores the answer in both caches. strIP starts as the host name and becomes
		/// the probed address only when the host answers.
		/// </summary>
		public static bool IsHostOnline(string pHostname, uint timeout, out string strIP, bool useCache)
		{
			strIP = pHostname;

			if (FastString.IsEmpty(pHostname))
			{
				return true;
			}

			// Computed before the try block so both locked sections use the same cache key.
			int kk = pHostname.GetHashCode();

			try
			{	
				if (IsHostOnline_disabled || pHostname == null || pHostname.Length == 0)
				{
					return true;
				}

				if (pHostname.ToLower() == "" || pHostname.ToLower() == _mycompname)
				{
					return true;
				}

				// This lock has no braces, so it covers only the following if statement; it is
				// released before the second locked section starts.
				lock(IsHostOnline_Lock)
				if (useCache)
				{
					if (PREV_hostname != null && PREV_hostname == pHostname)
					{
						// A cached answer younger than 10000 ticks of Win32.GetTickCount is
						// reused. Example: a check at tick 50000 is reused at 58000 (8000 <
						// 10000), but at 61000 it is discarded and the host is probed again.
						if ((Win32.GetTickCount() - PREV_time_check) < 10000)
						{
							strIP = PREV_IP;
							return PREV_is_online;
						}
						else
						{
							PREV_hostname = null;
							PREV_IP = null;
							PREV_is_online = true;
						}
					}

					// Looks up the per-host tables, which cover any earlier host, not just the
					// last one.
					if (PREV_is_online_by_host.Contains(kk) && PREV_time_check_by_host.Contains(kk))
					{
						uint prevTimeCheck_byHostname = (uint)PREV_time_check_by_host[kk];

						if ((Win32.GetTickCount() - prevTimeCheck_byHostname) < 10000)
						{
							return (bool)PREV_is_online_by_host[kk];																		
						}
						else
						{
							// Stale per-host entries are removed so the probe below stores a fresh
							// pair.
							if (PREV_time_check_by_host.Contains(kk))
							{
								PREV_time_check_by_host.Remove(kk);
							}
							if (PREV_is_online_by_host.Contains(kk))
							{
								PREV_is_online_by_host.Remove(kk);
							}
						}
					}
				}
			}
			catch
			{
			}

			// Repeats the per-host lookup under the lock, because another thread may have stored a
			// fresh answer after the first section released it. Any remaining entry for this key
			// is then removed before probing.
			lock(IsHostOnline_Lock)
			{
				try
				{
					if (useCache)
					{
						if (PREV_is_online_by_host.Contains(kk) && PREV_time_check_by_host.Contains(kk))
						{
							uint prevTimeCheck_byHostname = (uint)PREV_time_check_by_host[kk];

							if ((Win32.GetTickCount() - prevTimeCheck_byHostname) < 10000)
							{
								return (bool)PREV_is_online_by_host[kk];																		
							}
						}
						if (PREV_time_check_by_host.Contains(kk))
						{
							PREV_time_check_by_host.Remove(kk);
						}
						if (PREV_is_online_by_host.Contains(kk))
						{
							PREV_is_online_by_host.Remove(kk);
						}
					}

					// Starts as offline, so a name that resolves to no address is reported as not
					// online.
					bool bres = false;

					strIP = pHostname;

					try
					{
						if (!bres)
						{					
							// Only the first resolved address is probed; any other addresses are
							// ignored.
							string[] ips = GetIPsByHostName(pHostname);
							if (ips != null && ips.Length > 0)
							{
								string ip = ips[0];
								bres = _IsHostOnline(ip, timeout);

								if (bres)
								{
									strIP = ip;
								}
							}
						}
					}
					catch
					{
						// A failure during resolution or probing disables all later probing, and
						// the value set here is then overwritten by bres below.
						IsHostOnline_disabled = true;
						PREV_is_online = true;
					}

					// Both caches are updated. Each Remove comes before its Add because
					// Hashtable.Add throws when the key is already present.
					PREV_is_online = bres;
					PREV_IP = strIP;
					PREV_hostname = pHostname.ToString();
					PREV_time_check = Win32.GetTickCount();
				
					if (PREV_is_online_by_host.Contains(kk))
					{
						PREV_is_online_by_host.Remove(kk);
					}
					PREV_is_online_by_host.Add(kk, PREV_is_online);

					if (PREV_time_check_by_host.Contains(kk))
					{
						PREV_time_check_by_host.Remove(kk);
					}
					PREV_time_check_by_host.Add(kk, PREV_time_check);

					return PREV_is_online;
				}
				catch (System.Exception ex)
				{
					// Any other failure is logged, disables probing for the process and reports
					// the host as online.
					MessagesStream.Exception(ex);
					IsHostOnline_disabled = true;
					return true;
				}
			}
		}
		
		/// <summary>
		/// Returns true while another probe is in progress, and also when the probe throws, so an
		/// error is reported as online. The flag is cleared in finally, so an exception cannot
		/// leave it set.
		/// </summary>
		private static bool _IsHostOnline(string hostname, uint timeout)
		{
			if (IsHostOnline_IsChecking)
			{
				return true;
			}
			
			try
			{				
				IsHostOnline_IsChecking = true;
				return _IsHostOnline_old(hostname, timeout);				
			}
			catch
			{
				return true;
			}
			finally
			{
				IsHostOnline_IsChecking = false;
			}
		}
		
		private static RenneVan.NetInfoClass noc = null;
		/// <summary>
		/// Creates the probe helper on first use and keeps it in noc for later calls. An exception
		/// from the helper is logged and answered as online.
		/// </summary>
		private static bool _IsHostOnline_old(string hostname, uint timeout)
		{
			if (noc == null)
			{
				if (typeof(RenneVan.NetInfoClass) == null || typeof(RenneVan.NetInfoClass).Assembly == null)
				{
					return true;
				}
				noc = new RenneVan.NetInfoClass();
			}
			
			try
			{
				bool bRes = noc.IsWindowsHostOnline(hostname, timeout);
				return bRes;
			}
			catch (System.Exception ex)
			{
				MessagesStream.Exception(ex);
				return true;
			}
		}
		
		public static object GetIPsByHostName_Lock = new object();
		/// <summary>
		/// Tries the full name with Dns.GetHostByName, and if that fails and the name contains a
		/// dot, retries with the part before the first dot. Example: "pc1.corp.local" failing falls
		/// back to "pc1". Returns every address as a string, or null when nothing resolves; all
		/// exceptions are swallowed.
		/// </summary>
		public static string[] GetIPsByHostName(string hostname)
		{
			string[] ips = null;
			try
			{
				IPHostEntry ipha = null;

				string sServerWithoutDomain = hostname;

				// Always true here, because ips was just set to null.
				if (ips == null)
				{
					sServerWithoutDomain = hostname;
					if (ipha == null)
					{
						try
						{
							ipha = Dns.GetHostByName(sServerWithoutDomain);
						}
						catch
						{
						}
					}
					if (ipha == null)
					{
						try
						{
							// A name that starts with a dot (index 0) is not shortened.
							int i = sServerWithoutDomain.IndexOf('.');
							if (i > 0)
							{
								sServerWithoutDomain = sServerWithoutDomain.Substring(0, i);
								ipha = Dns.GetHostByName(sServerWithoutDomain);
							}
						}
						catch
						{
						}
					}
					
					if (ipha != null && ipha.AddressList != null && ipha.AddressList.Length > 0)
					{
						ips = new string[ipha.AddressList.Length];
						for (int i=0;i<ipha.AddressList.Length;i++)
						{
							ips[i] = ipha.AddressList[i].ToString();
						}
					}
				}
				
				// Reached when the first pass produced no addresses, including when the full name
				// resolved to an entry with an empty address list; it retries the short name once
				// more.
				if (ips == null)
				{
					sServerWithoutDomain = hostname;
					int i = sServerWithoutDomain.IndexOf('.');
					if (i > 0)
					{
						sServerWithoutDomain = sServerWithoutDomain.Substring(0, i);
						try
						{
							ipha = Dns.GetHostByName(sServerWithoutDomain);							
						}
						catch
						{
						}
						if (ipha != null && ipha.AddressList != null && ipha.AddressList.Length > 0)
						{
							ips = new string[ipha.AddressList.Length];
							for (i=0;i<ipha.AddressList.Length;i++)
							{
								ips[i] = ipha.AddressList[i].ToString();
							}
						}
					}
				}
			}
			catch
			{
			}

			return ips;
		}
		
		/// <summary>
		/// Yields the address of the string's first character, for passing as a Unicode string
		/// pointer to NetMessageBufferSend.
		/// </summary>
		private static IntPtr GetPtr(string s)
		{
			unsafe
			{
				fixed (char *ch = s)
				{
					return (IntPtr)ch;
				}
			}
		}

		/// <summary>
		/// Converts any exception from the send into false with its message in strerr.
		/// </summary>
		public static bool NetSend(string sto, string sString, out string strerr)
		{
			strerr = null;		
			try
			{
				return _NetSend(sto, sString, out strerr);
			}
			catch (System.Exception ex)
			{
				strerr = ex.Message;
				return false;
			}
		}

		/// <summary>
		/// Refuses to send to a host that IsHostOnline reports offline. Otherwise it passes the
		/// local host name as server and sender, the target as recipient and the text as the
		/// message. A positive status is mapped to a localized text and yields false.
		/// </summary>
		private static bool _NetSend(string sto, string sString, out string strerr)
		{	
			strerr = null;		
			
			if (!IsHostOnline(sto))
			{
				strerr = Tools.LoadString("NetworkHostOffline");
				return false;
			}

			string hostname = Dns.GetHostName();

			ulong bufferLen;	
			int nStatus;
			IntPtr hFrom, hString, hTo;
			try
			{
				// The length is given in bytes of UTF-16: a 5-character message gives 10.
				bufferLen = (ulong)sString.Length*2;
				hFrom = GetPtr(hostname);
				hString = GetPtr(sString);
				hTo = GetPtr(sto);
			}
			catch (System.Exception ex)
			{
				strerr = ex.Message;
				return false;
			}

			nStatus = NetMessageBufferSend(hFrom,hTo,hFrom,hString,bufferLen);

			if (nStatus > 0)
			{
				// Generic text kept for any status that the switch does not name.
				strerr = Tools.LoadString("NetworkSendCompliteWithErrors");

				switch (nStatus)
				{
					case 5:
						strerr = Tools.LoadString("NetSendAccessDeniedMsg");
						break;
					case 87:
						strerr = Tools.LoadString("NetSendInvalidParameterMsg");
						break;
					case 50:
						strerr = Tools.LoadString("NetSendNotSupportedMsg");	
						break;
					case NERR_NameNotFound:
						strerr = Tools.LoadString("NetSendInvalidComputerMsg");	
						break;
					case NERR_NetworkError:
						strerr = Tools.LoadString("NetSendNotLocalDomainMsg");	
						break;
				}
				return false;
			}			
			
			return true;
		}


        /// <summary>
        /// Wraps NetServerEnum at level 100 with MAX_PREFERRED_LENGTH of -1, which asks the system
        /// to allocate a buffer large enough for the whole list. Each getter returns the collected
        /// names, or shows a message box and returns null when an exception occurs.
        /// </summary>
        public sealed class NetworkBrowser
        {
            [DllImport("Netapi32", CharSet = CharSet.Auto, SetLastError = true)]
            [System.Security.SuppressUnmanagedCodeSecurity]
            public static extern int NetServerEnum(
                string ServerNane, // must be null
                int dwLevel,
                ref IntPtr pBuf,
                int dwPrefMaxLen,
                out int dwEntriesRead,
                out int dwTotalEntries,
                int dwServerType,
                string domain, // null for login domain
                out int dwResumeHandle // must be zero
                );

            [DllImport("Netapi32", SetLastError = true)]
            [System.Security.SuppressUnmanagedCodeSecurity]
            public static extern int NetApiBufferFree(
                IntPtr pBuf);

            /// <summary>
            /// MSDN Library => NetServerEnum (SERVER_INFO_100)
            /// </summary>
            public struct _SERVER_INFO_100
            {
                /// <summary>
                /// Platform id first, then a pointer to a Unicode name, matching the level-100
                /// record that NetServerEnum returns.
                /// </summary>
                internal int sv100_platform_id;
                [MarshalAs(UnmanagedType.LPWStr)]
                internal string sv100_name;
            }

            public NetworkBrowser()
            {

            }

            public ArrayList getNetworkComputers()
            {

                ArrayList networkComputers = new ArrayList();

                const int MAX_PREFERRED_LENGTH = -1;
                int SV_TYPE_WORKSTATION = 1;
                int SV_TYPE_SERVER = 2;
                IntPtr buffer = IntPtr.Zero;
                IntPtr tmpBuffer = IntPtr.Zero;
                int entriesRead = 0;
                int totalEntries = 0;
                int resHandle = 0;
                // Marshal.SizeOf gives the record stride used to step from one returned entry to
                // the next.
                int sizeofINFO = Marshal.SizeOf(typeof(_SERVER_INFO_100));

                try
                {
                    // Workstation and server flags ORed together (1 | 2 = 3), so both kinds of
                    // computer are listed.
                    int ret = NetServerEnum(null, 100, ref buffer,
                        MAX_PREFERRED_LENGTH,
                        out  entriesRead,
                        out totalEntries, SV_TYPE_WORKSTATION | SV_TYPE_SERVER, null, out resHandle);
                    //Если вызов успешно завершен
                    if (ret == 0)
                    {
                        for (int i = 0; i < totalEntries; i++)
                        {
                            tmpBuffer = new System.IntPtr(buffer.ToInt64() + (i * sizeofINFO));
                            _SERVER_INFO_100 svrInfo = (_SERVER_INFO_100)
                                Marshal.PtrToStructure(tmpBuffer, typeof(_SERVER_INFO_100));

                            networkComputers.Add(svrInfo.sv100_name);
                        }
                    }
                }
                catch (Exception err)
                {
                    System.Windows.Forms.MessageBox.Show("getNetworkComputers Failed : " + err.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    return null;
                }
                finally
                {
                    // The buffer is freed in every case, including when the call failed.
                    NetApiBufferFree(buffer);
                }
                return networkComputers;

            }

            public ArrayList getNetworkDomains()
            {
                ArrayList domainComputers = new ArrayList();

                // The domain-enumeration flag makes NetServerEnum return domain names rather than
                // computer names.
                const int SV_TYPE_DOMAIN_ENUM = unchecked((int)0x80000000);
                const int MAX_PREFERRED_LENGTH = -1;
                IntPtr buffer = IntPtr.Zero;
                IntPtr tmpBuffer = IntPtr.Zero;
                int entriesRead = 0;
                int totalEntries = 0;
                int resHandle = 0;
                int sizeofINFO = Marshal.SizeOf(typeof(_SERVER_INFO_100));

                try
                {
                    int ret = NetServerEnum(null, 100, ref buffer,
                        MAX_PREFERRED_LENGTH,
                        out  entriesRead,
                        out totalEntries,
                        SV_TYPE_DOMAIN_ENUM,
                        null,
                        out resHandle);
                    //Если вызов прошел успешно
                    if (ret == 0)
                    {
                        for (int i = 0; i < totalEntries; i++)
                        {
                            tmpBuffer = new System.IntPtr(buffer.ToInt64() + (i * sizeofINFO));
                            _SERVER_INFO_100 svrInfo = (_SERVER_INFO_100)
                                Marshal.PtrToStructure(tmpBuffer, typeof(_SERVER_INFO_100));
                            domainComputers.Add(svrInfo.sv100_name);
                        }
                    }
                }
                catch (Exception err)
                {
                    System.Windows.Forms.MessageBox.Show("getNetworkDomains Failed : " + err.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    return null;
                }
                finally
                {
                    NetApiBufferFree(buffer);

                }
                return domainComputers;

            }


        } 

        /// <summary>
        /// Walks network resources with the WNet functions from Mpr.dll through their ANSI entry
        /// points. The constructor fills svrList eagerly, and the static EnumerateDomains collects
        /// domain names into its own list.
        /// </summary>
        public class ServerEnum : IEnumerable
        {
            [DllImport("Mpr.dll", EntryPoint = "WNetOpenEnumA")]
            static extern ERROR WNetOpenEnum(ResourceScope dwScope, ResourceType dwType, 
                ResourceUsage dwUsage, NetResource p, out IntPtr lphEnum);

            [DllImport("Mpr.dll", EntryPoint = "WNetCloseEnum")]
            static extern ERROR WNetCloseEnum(IntPtr hEnum);

            [DllImport("Mpr.dll", EntryPoint = "WNetEnumResourceA")]
            static extern ERROR WNetEnumResource(IntPtr hEnum, ref uint lpcCount,
                IntPtr buffer, ref uint lpBufferSize);

            /// <summary>
            /// Only success and end-of-list are named; any other result ends the enumeration loop
            /// early.
            /// </summary>
            enum ERROR
            {
                NO_ERROR = 0,
                ERROR_NO_MORE_ITEMS = 259, 
            }
            public enum ResourceScope
            {
                RESOURCE_CONNECTED = 1,
                RESOURCE_GLOBALNET = 2,
                RESOURCE_REMEMBERED = 3,
                RESOURCE_RECENT = 4,
                RESOURCE_CONTEXT = 5
            }

            public enum ResourceType
            {
                RESOURCETYPE_ANY = 0,
                RESOURCETYPE_DISK = 1,
                RESOURCETYPE_PRINT = 2,
                RESOURCETYPE_RESERVED = 3,
            }

            public enum ResourceUsage
            {
                RESOURCEUSAGE_CONNECTABLE = 0x00000001,
                RESOURCEUSAGE_CONTAINER = 0x00000002,
                RESOURCEUSAGE_NOLOCALDEVICE	= 0x00000004,
                RESOURCEUSAGE_SIBLING = 0x00000008,	
                RESOURCEUSAGE_ATTACHED = 0x00000010,
                /// <summary>
                /// Combines connectable, container and attached: 0x1 | 0x2 | 0x10 = 0x13.
                /// </summary>
                RESOURCEUSAGE_ALL = (RESOURCEUSAGE_CONNECTABLE | RESOURCEUSAGE_CONTAINER | RESOURCEUSAGE_ATTACHED),
            }

            public enum ResourceDisplayType
            {
                RESOURCEDISPLAYTYPE_GENERIC = 0,
                RESOURCEDISPLAYTYPE_DOMAIN = 1,
                RESOURCEDISPLAYTYPE_SERVER = 2,
                RESOURCEDISPLAYTYPE_SHARE = 3,
                RESOURCEDISPLAYTYPE_FILE = 4,
                RESOURCEDISPLAYTYPE_GROUP = 5,
                RESOURCEDISPLAYTYPE_NETWORK = 6,
                RESOURCEDISPLAYTYPE_ROOT = 7,
                RESOURCEDISPLAYTYPE_SHAREADMIN = 8,
                RESOURCEDISPLAYTYPE_DIRECTORY = 9,
                RESOURCEDISPLAYTYPE_TREE = 10,
                RESOURCEDISPLAYTYPE_NDSCONTAINER = 11,
            }

            /// <summary>
            /// Sequential layout mirroring the NETRESOURCE structure; with no CharSet given, its
            /// strings are marshalled as ANSI, which matches the ANSI entry points.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)] 
            class NetResource
            {
                public ResourceScope dwScope;
                public ResourceType dwType;
                public ResourceDisplayType dwDisplayType;
                public ResourceUsage dwUsage;
                public string lpLocalName;
                public string lpRemoteName;
                public string lpComment;
                public string lpProvider;
            }

            ArrayList svrList = new ArrayList();

            public int Count
            {
                get
                {
                    return svrList.Count;
                }
            }

            /// <summary>
            /// Uses one 16 KB unmanaged buffer and asks for one entry per call. Each entry is
            /// copied into pContainer itself, so the container object is overwritten by each child,
            /// and its remote name is added to svrList. When the remote name equals one of two
            /// fixed names, it recurses with that entry as the new container.
            /// </summary>
            void EnumerateServers(NetResource pContainer, ResourceScope scope,
                ResourceType type, ResourceUsage usage, ResourceDisplayType displaytype)
            {
                const uint SIZE = 16384;	// enum 16Kb at a time
                uint bufSize = SIZE;

                IntPtr buffer = Marshal.AllocHGlobal((int)bufSize);
                IntPtr handle = IntPtr.Zero;

                ERROR result;

                uint numEntries = 1;

                result = WNetOpenEnum(scope, type, usage, pContainer, out handle);

                if (result == ERROR.NO_ERROR)
                {
                    // loop through results for servers and add to list
                    do
                    {
                        result = WNetEnumResource (handle, ref numEntries, 
                            buffer, ref bufSize);

                        if (result == ERROR.NO_ERROR)
                        {
                            Marshal.PtrToStructure(buffer, pContainer);
                            svrList.Add(pContainer.lpRemoteName);

                            if (pContainer.lpRemoteName == "CMS")
                            {
                                EnumerateServers(pContainer, scope, type, usage, displaytype);
                            }

                            if (pContainer.lpRemoteName == "melreza")
                            {
                                EnumerateServers(pContainer, scope, type, usage, displaytype);
                            }
                        }
                        else if (result != ERROR.ERROR_NO_MORE_ITEMS)
                        {
                            break ;
                        }
                    }
                    while(result != ERROR.ERROR_NO_MORE_ITEMS);

                    // The handle is closed only when WNetOpenEnum succeeded; the buffer is freed
                    // in both cases.
                    WNetCloseEnum (handle);
                }

                Marshal.FreeHGlobal (buffer);
            }

            /// <summary>
            /// Starts from a blank NetResource with add set to false, so entries at the first level
            /// are not collected.
            /// </summary>
            static public ArrayList EnumerateDomains()
            {
                NetResource nr = new NetResource();
                ArrayList domainList = new ArrayList();

                EnumerateDomains(nr, domainList, false);

                return domainList;
            }

            /// <summary>
            /// Enumerates global-network containers. Names are added only when add is true, which
            /// happens below a container whose remote name equals the fixed name; the recursion
            /// passes true from there on.
            /// </summary>
            static void EnumerateDomains(NetResource pContainer,
                ArrayList domainList, bool add)
            {
                const uint SIZE = 16384; // enum 16Kb at a time
                uint bufSize = SIZE;

                IntPtr buffer = Marshal.AllocHGlobal((int)bufSize);
                IntPtr handle = IntPtr.Zero;

                ERROR result;

                uint numEntries = 1;

                result = WNetOpenEnum(ResourceScope.RESOURCE_GLOBALNET, 
                    ResourceType.RESOURCETYPE_ANY,
                    ResourceUsage.RESOURCEUSAGE_CONTAINER, pContainer, out handle);

                if (result == ERROR.NO_ERROR)
                {
                    // loop through results for servers and add to list
                    do
                    {
                        result = WNetEnumResource(handle, ref numEntries,
                            buffer, ref bufSize);

                        if (result == ERROR.NO_ERROR)
                        {
                            Marshal.PtrToStructure(buffer, pContainer);
                            if(add)
                            {
                                domainList.Add(pContainer.lpRemoteName);
                            }
                            if (pContainer.lpRemoteName == "CMS")
                            {
                                EnumerateDomains(pContainer, domainList, true);
                            }

                        }
                        else if (result != ERROR.ERROR_NO_MORE_ITEMS)
                        {
                            break ;
                        }
                    }
                    while(result != ERROR.ERROR_NO_MORE_ITEMS);

                    WNetCloseEnum (handle);
                }

                Marshal.FreeHGlobal (buffer);
            }
            /// <summary>
            /// Enumeration runs inside the constructor, so Count and GetEnumerator reflect the
            /// network at construction time only.
            /// </summary>
            public ServerEnum(ResourceScope scope, 
                ResourceType type, ResourceUsage usage, 
                ResourceDisplayType displaytype)
            {
                NetResource containerResource = new NetResource();
                EnumerateServers(containerResource, scope, type, usage, displaytype);
            }

            /// <summary>
            /// Enumerates the remote names collected by the constructor.
            /// </summary>
            public IEnumerator GetEnumerator()
            {
                return svrList.GetEnumerator();
            }


        }

        /// <summary>
        /// Параметры, относящиеся к структуре SERVER_INFO_101, которая возвращается 
        /// результатами функции NetServerEnum. Из библиотеки Microsoft Platform SDK.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class SERVER_INFO_101
        {
            public uint sv101_platform_id;			// код платформы сервера

            /// <summary>
            /// LPTStr lets PtrToStructure read the name pointer as a platform string, Unicode on
            /// NT-based Windows.
            /// </summary>
            [MarshalAs (UnmanagedType.LPTStr)]
            public string sv101_name;				// строка с именем компьютера NULL-terminated

            public uint  sv101_version_major;		// актуальная версия сервера

            public uint  sv101_version_minor;		// актуальная версия сервера

            public uint  sv101_type;				// Флаги, указывающие на сервис,
            // выполняемый на сервере

            [MarshalAs (UnmanagedType.LPTStr)]
            public string sv101_comment;			// Примечание, ассоциированное с сервером
        };

        /// <summary>
        /// Class form of the level-100 record, with the same field order as the nested
        /// _SERVER_INFO_100 struct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class SERVER_INFO_100
        {
            public uint sv100_platform_id;		// код платформы

            [MarshalAs (UnmanagedType.LPTStr)]
            public string sv100_name;				// строка с именем компьютера NULL-terminated
        };
	}
}
