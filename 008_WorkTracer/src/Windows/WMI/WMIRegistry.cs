/*
 * Reads and edits the registry of a local or remote Windows machine, and searches it.
 * ConnectToRegistry builds a ManagementClassEx bound to the StdRegProv WMI class, trying stored,
 * current-process and prompted credentials in turn. It caches that object per host name and tags
 * it with a connection type. Each read (subkeys, value names, all values, one value) checks the
 * tag and goes through WMI, through the local .NET registry, or through the remote registry
 * service under impersonation that Authenticate sets up and UnAuthenticate ends. Writes and
 * deletes always go through WMI, and Find walks the tree recursively through the read dispatchers,
 * reporting progress through a FindContext.
 */
using System;
using System.Text;
using System.Management;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using WorkTracer.Network;
using WorkTracer.Windows.Forms;
using WorkTracer.Data;
using System.Security.Principal;

namespace WorkTracer.Windows.WMI
{
	/// <summary>
	/// Системный класс для работы с реестром ОС.
	/// </summary>
	public class WMIRegistry
	{
	//=== Класс для поиска по реестра =========================================
		//	Используется при вызове функции Find.

		public delegate void FindProgressHandle(FindContext context, out bool cancel);

		/// <summary>
		/// Класс для поиска по реестра. Используется при вызове функции
		/// Find.
		/// </summary>
		public class FindContext
		{
			/// <summary>
			/// Прогресс поиска. Диапазон изменения - 0.0 .. 100.0
			/// </summary>
			public float progress = 0;
			/// <summary>
			/// Информация о рабочей станции "WorkTracer.Data.IWorkstation".
			/// </summary>
			public IWorkstation workstation_info;
			/// <summary>
			/// Платформа WMI для доступа к реестру
			/// </summary>
			public ManagementClass reg_provider;
			/// <summary>
			/// Искомый текст
			/// </summary>
			public string find_text;
			/// <summary>
			/// Ключ, определяющий, надо ли искть на полное или частичное совпадение
			/// </summary>
			public bool fl_word_wholly;
			/// <summary>
			/// Ключ, определяющий, надо ли искать на совпадение ключи
			/// </summary>
			public bool fl_find_in_keys;
			/// <summary>
			/// Ключ, определяющий, надо ли искать на совпадение имена
			/// </summary>
			public bool fl_find_in_value_names = false;
			/// <summary>
			/// Ключ, определяющий, надо ли искать на совпадение значения
			/// </summary>
			public bool fl_find_in_values = false;
			/// <summary>
			/// Путь к найденному ключу
			/// </summary>
			public string find_path;
			/// <summary>
			/// Имя найденного значения
			/// </summary>
			public string find_value_name;
			/// <summary>
			/// Делегат. Функция будет вызываться при изменении строки поиска.
			/// Эта функция должна обязательно проверять параметр "out"
			/// </summary>
			public FindProgressHandle fProgress;
			/// <summary>
			/// Последний путь, по которому производился поиск.
			/// Используется при прерывании поиска.
			/// </summary>
			public string LastBreakPath;
			/// <summary>
			/// Время последнего вызова fProgress.
			/// </summary>
			public uint last_refresh_time;
			/// <summary>
			/// Share of the progress range given to the key now being searched. Find divides it
			/// evenly among that key's subkeys and stores the child's share here before each
			/// recursive call. For example, 100 at the root with five hives gives 20 per hive, and
			/// a hive with four subkeys then gives 5 per subkey.
			/// </summary>
			public float progress_delta = 1;
		}
	//------------------------------------------------------------------------

		private static string s_VALUE                = "sValue";
		private static string s_uVALUE               = "uValue";
		private static string s_GetStringValue       = "GetStringValue";
		private static string s_GetExpandedStringValue = "GetExpandedStringValue";
		private static string s_GetDWORDValue        = "GetDWORDValue";
		private static string s_GetBinaryValue       = "GetBinaryValue";
		private static string s_GetMultiStringValue  = "GetMultiStringValue";
		private static string s_GetStringValueNames  = "EnumValues";
		private static string s_SetStringValue       = "SetStringValue";
		private static string s_SetExpandedStringValue = "SetExpandedStringValue";
		private static string s_SetMultiStringValue  = "SetMultiStringValue";
		private static string s_SetDWORDValue        = "SetDWORDValue";
		private static string s_SetBinaryValue       = "SetBinaryValue";
		private static string s_DeleteValue          = "DeleteValue";
		private static string s_EnumKey              = "EnumKey";

		/// <summary>
		/// Hive names a key path must begin with. A path has the form hive\sub\path, and the text
		/// after the first backslash is the subkey path. s_HKLM holds the same text as
		/// s_HKEY_LOCAL_MACHINE, so its test selects the same hive again.
		/// </summary>
		private static string s_HKEY_CLASSES_ROOT     = "HKEY_CLASSES_ROOT";
		private static string s_HKEY_CURRENT_USER     = "HKEY_CURRENT_USER";
		private static string s_HKEY_LOCAL_MACHINE    = "HKEY_LOCAL_MACHINE";
		private static string s_HKLM                  = "HKEY_LOCAL_MACHINE";
		private static string s_HKEY_USERS            = "HKEY_USERS";
		private static string s_HKEY_CURRENT_CONFIG   = "HKEY_CURRENT_CONFIG";

		/// <summary>
		/// Input parameter object kept across calls so that GetMethodParameters is not repeated.
		/// Each use sets hDefKey and sSubKeyName on it just before InvokeMethod, so values from an
		/// earlier call never carry into a new one.
		/// </summary>
		private static ManagementBaseObject s_methodParams      = null;
		/// <summary>
		/// Names of StdRegProv input properties. s_Methoc names the Types output of EnumValues, and
		/// s_sNames names the array returned by both EnumKey and EnumValues.
		/// </summary>
		private static string s_hDefKey                         = "hDefKey";
		private static string s_sSubKeyName                     = "sSubKeyName";
		private static string s_sValueName                      = "sValueName";
		private static string s_Methoc                          = "Types";
		private static string s_sNames                          = "sNames";

		/// <summary>
		/// Input objects for the five typed Get methods. GetRegistryValues_WMI or GetValue_WMI
		/// creates all five on its first call, from the provider passed to that call. Before each
		/// invocation they are refilled with the root, the subkey path and the value name.
		/// </summary>
		private static ManagementBaseObject MANAG_CLASS__GetStringValue         = null;
		private static ManagementBaseObject MANAG_CLASS__GetExpandedStringValue = null;
		private static ManagementBaseObject MANAG_CLASS__GetMultiStringValue    = null;
		private static ManagementBaseObject MANAG_CLASS__GetDWORDValue          = null;
		private static ManagementBaseObject MANAG_CLASS__GetBinaryValue         = null;

		/// <summary>
		/// Connections cached under the hash code of the lowercased host name, so PC1 and pc1 share
		/// one entry. The values are ManagementClassEx objects.
		/// </summary>
		private static System.Collections.Hashtable ht_cached_Host = new System.Collections.Hashtable();
		/// <summary>
		/// Tick count of the last ConnectToRegistry call. The cache is emptied when the next call
		/// comes more than 60000 ticks later.
		/// </summary>
		private static uint last_clear_time = 0;


		/// <summary>
		/// Registry value type codes matching the Windows REG_* values. They serve as the vtype
		/// inputs and outputs here and are used to read the Types array returned by EnumValues.
		/// </summary>
		public const int REG_SZ        = 1;
		public const int REG_EXPAND_SZ = 2;
		public const int REG_BINARY    = 3;
		public const int REG_DWORD     = 4;
		public const int REG_MULTI_SZ  = 7;

		/// <summary>
		/// Ссылка на ветку реестра HKEY_CLASSES_ROOT
		/// </summary>
		public const uint HKEY_CLASSES_ROOT   = 0x80000000;
		/// <summary>
		/// Ссылка на ветку реестра HKCU
		/// </summary>
		public const uint HKEY_CURRENT_USER   = 0x80000001;
		/// <summary>
		/// Ссылка на ветку реестра HKEY_LOCAL_MACHINE
		/// </summary>
		public const uint HKEY_LOCAL_MACHINE  = 0x80000002;
		/// <summary>
		/// Ссылка на ветку реестра HKEY_USERS
		/// </summary>
		public const uint HKEY_USERS          = 0x80000003;
		/// <summary>
		/// Ссылка на ветку реестра HKEY_CURRENT_CONFIG
		/// </summary>
		public const uint HKEY_CURRENT_CONFIG = 0x80000005;

		/// <summary>
		/// Native calls behind Authenticate and UnAuthenticate. LogonUser yields a token for the
		/// given account, DuplicateToken turns it into an impersonation token, and CloseHandle
		/// releases both.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("advapi32.dll", SetLastError=true)]
		public static extern bool LogonUser(string lpszUsername, string lpszDomain, string lpszPassword, int dwLogonType, int dwLogonProvider, ref IntPtr phToken);
		[System.Runtime.InteropServices.DllImport("kernel32.dll", CharSet=CharSet.Auto)]
		public static extern bool CloseHandle(IntPtr handle);
		[System.Runtime.InteropServices.DllImport("advapi32.dll", CharSet=CharSet.Auto, SetLastError=true)]
		public static extern bool DuplicateToken(IntPtr ExistingTokenHandle, int SECURITY_IMPERSONATION_LEVEL, ref IntPtr DuplicateTokenHandle);

		//---------------------------------------------------------------------

		/// <summary>
		/// ФУНКЦИЯ ДОСТУПА К РЕЕСТРУ УДАЛЕННОЙ РАБОЧЕЙ СТАНЦИИ
		/// Возвращает уже установленное соединение, если имеет на него права, или пытается установить
		/// соединение с введёнными пользователем именем и паролем доступа к WMI вашей машины.
		/// </summary>
		/// <param name="owner">Контрол, с которого вызвали ShowDialog, за место имени и пароля</param>
		/// <param name="hostname">Имя хоста, к которому надо подключиться</param>
		/// <returns>Выдаёт явно созданный ManagementClass</returns>
		static public ManagementClassEx ConnectToRegistry( Control owner, string hostname )
		{
			// Hands all the work to the overload below and only adds the error box. A null
			// message, including the suppressed remote-version case, shows nothing.
			string message;
			ManagementClassEx flt = WMIRegistry.ConnectToRegistry( owner, hostname, out message );
			// A non-null message is shown in an error box whose caption joins the
			// Tools.multilanguage text with the host name. The result is returned unchanged, so
			// null still means there is no connection.
			if( message != null )
				MessagesStream.ShowMessageError( owner, message, Tools.multilanguage("Ошибка соединения с хостом") + "\n" + hostname, owner == null );
			return flt;
		}

		/// <summary>
		/// Returns a connected StdRegProv wrapper for hostname, or null, and sets message to the
		/// reason when one is known. Null with a null message means the user cancelled the
		/// credential dialog, no attempt connected and none produced an error text, or the
		/// remote-version exception was seen. Every exception is caught and turned into the
		/// message, including the one a null hostname causes.
		/// </summary>
		static public ManagementClassEx ConnectToRegistry( Control owner, string hostname, out string message )
		{
			message = null;
			try
			{
				// The cache key ignores letter case. A null hostname throws here and ends in the
				// outer catch.
				int hostname_hash_code = hostname.ToLower().GetHashCode();

				// last_clear_time is updated on every call. The cache is therefore cleared only
				// after a pause of more than 60000 ticks between two calls, not every 60000 ticks
				// of use.
				if( Win32.GetTickCount() - WMIRegistry.last_clear_time > 60000 )
					WMIRegistry.ht_cached_Host.Clear();
				WMIRegistry.last_clear_time = Win32.GetTickCount();

				// A cached wrapper is reused only while its scope still reports a connection. Any
				// exception while checking it is ignored, and a new connection is built.
				if( ht_cached_Host.Contains(hostname_hash_code) ) {
					try {
						ManagementClassEx flt = ht_cached_Host[hostname_hash_code] as ManagementClassEx;
						if( flt != null )
							if( flt.Scope.IsConnected )
								return flt;
					}
					catch {
					}
				}
				// Drops a stale or disconnected entry so that the Hashtable.Add after a successful
				// connect does not meet an existing key.
				try {
					if(  ht_cached_Host.Contains(hostname_hash_code) )
						ht_cached_Host.Remove( hostname_hash_code );
				}
				catch {
				}

				// hostname_short keeps the name as given, for the credential-store lookups.
				// hostname_adress receives the address found by IsHostOnline and is used to build
				// every WMI path.
				string hostname_adress = hostname, hostname_short = hostname_adress;
				// An offline host ends the call before any WMI connection is attempted.
				if( !BaseNetwork.IsHostOnline(hostname, out hostname_adress) ) {
					message = Tools.multilanguage("Хост выключен или не в сети");
					return null;
				}

				ManagementClassEx ObjReg = null;
				ManagementScopeEx scope = null;
				// u and p hold the credentials of the attempt that connected. They are stored on
				// the wrapper at the end and, after attempt 4, remembered for the host.
				string u = null, p = null;

				// Попытка №1
				if( Kernel.GetUserPassword(hostname_short, out u, out p) ) {
					// Attempt 1 connects to the ROOT\default namespace, where StdRegProv lives,
					// using credentials remembered for this host name.
					scope = new ManagementScopeEx(@"\\" + hostname_adress +  @"\ROOT\default", u, p);
					scope.WSName = hostname;
					try {
						scope.Connect();
						if( !scope.IsConnected )
							scope = null;
					}	catch(System.Exception e){ scope = null;
						// The text RPC server is unavailable means the host cannot be reached at
						// all. The remaining attempts are then skipped, and the inner exception
						// text is reported when there is one. Any other error only clears scope
						// and lets the next attempt run.
						if( e.Message.IndexOf("RPC server is unavailable") >= 0 ) {
							if( e.InnerException != null )
								message = e.InnerException.Message;
							else
								message = e.Message;
							return null;
						}
					}
				}

				// Попытка №2
				if( scope == null ) {
					// Attempt 2 passes no credentials, so the connection runs as the identity of
					// the current process.
					scope = new ManagementScopeEx(@"\\" + hostname_adress +  @"\ROOT\default");
					scope.WSName = hostname;
					try {
						scope.Connect();
						if( !scope.IsConnected )
							scope = null;
					}	catch(System.Exception e){ scope = null;
						if( e.Message.IndexOf("RPC server is unavailable") >= 0 ) {
							if( e.InnerException != null )
								message = e.InnerException.Message;
							else
								message = e.Message;
							return null;
						}
					}
				}

				// Попытка №3
				if( scope == null ) {
					// Attempt 3 takes the credentials stored under an empty host name. It tries
					// them only if their user name differs from the one attempt 1 used, so the
					// same account is not tried twice. When attempt 1 left u null, any entry found
					// is tried.
					string temp_u = u;
					if( Kernel.GetUserPassword("", out u, out p) ) { // возможно было введено имя пользователя и пароль
						if( temp_u == null || temp_u != u ) { // и они не совпадают со старыми...
							scope = new ManagementScopeEx(@"\\" + hostname_adress +  @"\ROOT\default", u, p);
							scope.WSName = hostname;
							try {
								scope.Connect();
								if( !scope.IsConnected )
									scope = null;
							}
							catch(System.Exception e){ scope = null;
								if( e.Message.IndexOf("RPC server is unavailable") >= 0 ) {
									if( e.InnerException != null )
										message = e.InnerException.Message;
									else
										message = e.Message;
									return null;
								}
							}
						}
					}
				}
	
				// Попытка №4
				if( scope == null && owner != null )
				{
					// Устанавливает связь по предложеннии имени пользователя и пароля
					DlgUserPassword dlg = new DlgUserPassword();
					// Attempt 4 runs only when there is an owner window. Cancelling the dialog
					// returns null with no message.
					if( dlg.ShowDialog(owner) != DialogResult.OK )
						return null;

					u = dlg.UserName;
					p = dlg.Password;

					scope = new ManagementScopeEx(@"\\" + hostname_adress +  @"\ROOT\default", u, p);
					scope.WSName = hostname;
					try {
						scope.Connect();
						if( !scope.IsConnected )
							scope = null;
					} catch(System.Exception e) {
						// Unlike the earlier attempts, any exception here ends the call with its
						// message, since no attempt is left.
						if( e.InnerException != null )
							message = e.InnerException.Message;
						else
							message = e.Message;
						return null;
					}
					// Credentials typed by the user are saved under the host name only after they
					// actually connected, so attempt 1 finds them next time.
					if( scope != null && scope.IsConnected == true )
						Kernel.SetUserPassword(hostname,u,p);
				}
	
	
				try {
					if( scope == null ) {
						// no attempt connected: no provider of another host's registry is made or cached for this one
						return null;
					} else {
						// The wrapper binds the connected scope to the StdRegProv class. Every
						// later WMI call in this class is invoked on it.
						ObjReg = new ManagementClassEx( scope, new ManagementPath("StdRegProv"), new ObjectGetOptions() );
					}
					ObjReg.WSName = hostname;
				}
				catch(System.Exception e) {
					if( e.InnerException != null )
						message = e.InnerException.Message;
					else
						message = e.Message;
					return null;
				}
				// The wrapper is cached before its address and credentials are filled in. The
				// table holds a reference to this same object, so it sees those fields too. A
				// failure to add is ignored.
				try {
					if( ObjReg != null )
						ht_cached_Host.Add( hostname_hash_code, ObjReg );
				} catch {
				}
				
				// DnsName, UserName and Password are read later by the remote-registry readers, to
				// open the remote hive and to impersonate.
				ObjReg.DnsName = hostname_adress;
				ObjReg.UserName = u;
				ObjReg.Password = p;

				// h is the first label of a dotted name, uppercased, for the local-machine test;
				// for example, ws7.corp.local gives WS7. A name without a dot keeps its case in h,
				// and the second comparison with hostname.ToUpper covers that case.
				string h = hostname;
				if( h != null && h.IndexOf(".") > 0 ) {
					h = h.Substring(0, h.IndexOf(".") );
					h = h.ToUpper();
				}

				// Credentials that LogonUser accepts mark the wrapper RemoteReg, and later reads
				// then use the remote registry service under impersonation. The impersonation is
				// undone at once because each read sets it up again.
				if( hostname != null && scope.Username != null &&
					scope.Password != null && Authenticate(hostname_adress, scope.Username, scope.Password) ) {
					ObjReg.TypeConnection = ManagementClassEx.TypeConnect.RemoteReg;
					UnAuthenticate();
				}
				else if( scope.Username == null && scope.Password == null &&
					(hostname==null || System.Net.Dns.GetHostName().ToUpper()==h || System.Net.Dns.GetHostName().ToUpper()==hostname.ToUpper()) ) {
					// With no credentials and a name matching this machine, the connection is
					// marked Local, and reads use the .NET registry directly.
					ObjReg.TypeConnection = ManagementClassEx.TypeConnect.Local;
				}
				else {
					// The opened remote key is discarded. Only NotImplementedException is
					// swallowed, so any other error from this call ends in the outer catch, and
					// the connect returns null with that message.
					try { Microsoft.Win32.RegistryKey.OpenRemoteBaseKey( Microsoft.Win32.RegistryHive.CurrentUser,
						hostname_adress); } catch( NotImplementedException ) { } // Mono has no remote registry: StdRegProv serves
					// All other cases are marked RemoteWMI, and reads for them go through
					// StdRegProv methods.
					ObjReg.TypeConnection = ManagementClassEx.TypeConnect.RemoteWMI;
				}

				return ObjReg;
			}
			catch(System.Exception e1)
			{
				// A particular Russian-language exception text about the remote Windows version is
				// swallowed with a null message, so the wrapper shows no error box. It is matched
				// against the full ToString, which also includes inner exceptions.
				if( e1.ToString().Contains("Версия Windows на удаленном хосте не поддерживает удаленный доступ") ) {
					message = null;
					return null;
				}
				message = e1.Message;
				return null;
			}
		}

		//---------------------------------------------------------------------

		/// <summary>
		/// Функция получения списка раделов внутри данного
		/// </summary>
		public static string[] GetRegistrySubKeys(ManagementClass provider, string key)
		{
			// Dispatch rule shared by all the read functions. A plain ManagementClass, a RemoteWMI
			// tag or an unset tag of zero uses WMI, and Local uses this machine's registry. Any
			// other tag, such as RemoteReg, uses the remote registry service.
			ManagementClassEx reg = provider as ManagementClassEx;
			if( reg == null || reg.TypeConnection == ManagementClassEx.TypeConnect.RemoteWMI || reg.TypeConnection == 0 )
				return WMIRegistry.GetRegistrySubKeys_WMI(provider, key);

			if( reg.TypeConnection == ManagementClassEx.TypeConnect.Local )
				return WMIRegistry.GetRegistrySubKeys_Local( key );

			// RemoteReg connections, and any tag other than those handled above, end up here.
			return WMIRegistry.GetRegistrySubKeys_Remote( reg, key );
		}

		//---------------------------------------------------------------------

		static string[] GetRegistrySubKeys_Remote(ManagementClassEx provider, string key)
		{
			if( provider == null )
				return null;
			try {
				// A null, empty or backslash-led key means the level above the hives. The five
				// hive names are then returned as its subkeys without touching the registry.
				if( key == null || key.Length == 0 || key[0] == '\\' )
					return new string[]{ s_HKEY_CLASSES_ROOT, s_HKEY_CURRENT_USER, s_HKEY_LOCAL_MACHINE, s_HKEY_USERS, s_HKEY_CURRENT_CONFIG };

				// Impersonation is set up only when the wrapper has a user name. The finally below
				// undoes it, even on the early returns.
				if( provider.UserName != null )
					Authenticate(provider.DnsName, provider.UserName, provider.Password);
				try {
					// Each hive test overwrites r, so the last matching name wins. A key that
					// matches no hive name reads this machine's HKEY_LOCAL_MACHINE, not the remote
					// one.
					Microsoft.Win32.RegistryKey r = Microsoft.Win32.Registry.LocalMachine;
					if( FastString.StartWith(key, s_HKEY_CLASSES_ROOT) )
						r = Microsoft.Win32.RegistryKey.OpenRemoteBaseKey( Microsoft.Win32.RegistryHive.ClassesRoot, provider.DnsName );
					if( FastString.StartWith(key, s_HKEY_CURRENT_USER) )
						r = Microsoft.Win32.RegistryKey.OpenRemoteBaseKey( Microsoft.Win32.RegistryHive.CurrentUser, provider.DnsName );
					if( FastString.StartWith(key, s_HKEY_LOCAL_MACHINE) )
						r = Microsoft.Win32.RegistryKey.OpenRemoteBaseKey( Microsoft.Win32.RegistryHive.LocalMachine, provider.DnsName );
					if( FastString.StartWith(key, s_HKLM) )
						r = Microsoft.Win32.RegistryKey.OpenRemoteBaseKey( Microsoft.Win32.RegistryHive.LocalMachine, provider.DnsName );
					if( FastString.StartWith(key, s_HKEY_USERS) )
						r = Microsoft.Win32.RegistryKey.OpenRemoteBaseKey( Microsoft.Win32.RegistryHive.Users, provider.DnsName );
					if( FastString.StartWith(key, s_HKEY_CURRENT_CONFIG) )
						r = Microsoft.Win32.RegistryKey.OpenRemoteBaseKey( Microsoft.Win32.RegistryHive.CurrentConfig, provider.DnsName );

					// The subkey path is everything after the first backslash; for example,
					// HKEY_USERS\.DEFAULT\Software gives .DEFAULT\Software. For a bare hive name
					// it stays empty, so the hive itself is opened.
					string key_path = "";
					int p = key.IndexOf('\\');
					if( p >= 0 )
						key_path = key.Substring( p + 1 );

					// A missing subkey gives null, not an empty array. Any exception, such as
					// access denied, also yields null through the outer catch.
					Microsoft.Win32.RegistryKey regkey = r.OpenSubKey( key_path );
					if( regkey == null )
						return null;

					string[] keys = regkey.GetSubKeyNames();
					regkey.Close();

					return keys;
				}
				finally {
					UnAuthenticate();
				}
			}
			catch {
				return null;
			}
		}

		//---------------------------------------------------------------------

		static string[] GetRegistrySubKeys_Local(string key)
		{
			try {
				if( key == null || key.Length == 0 || key[0] == '\\' )
					return new string[]{ s_HKEY_CLASSES_ROOT, s_HKEY_CURRENT_USER, s_HKEY_LOCAL_MACHINE, s_HKEY_USERS, s_HKEY_CURRENT_CONFIG };

				// Same hive selection as the remote variant, but on this machine's static hive
				// keys, with HKEY_LOCAL_MACHINE as the fallback.
				Microsoft.Win32.RegistryKey r = Microsoft.Win32.Registry.LocalMachine;
				if( FastString.StartWith(key, s_HKEY_CLASSES_ROOT) )
					r = Microsoft.Win32.Registry.ClassesRoot;
				if( FastString.StartWith(key, s_HKEY_CURRENT_USER) )
					r = Microsoft.Win32.Registry.CurrentUser;
				if( FastString.StartWith(key, s_HKEY_LOCAL_MACHINE) )
					r = Microsoft.Win32.Registry.LocalMachine;
				if( FastString.StartWith(key, s_HKLM) )
					r = Microsoft.Win32.Registry.LocalMachine;
				if( FastString.StartWith(key, s_HKEY_USERS) )
					r = Microsoft.Win32.Registry.Users;
				if( FastString.StartWith(key, s_HKEY_CURRENT_CONFIG) )
					r = Microsoft.Win32.Registry.CurrentConfig;

				string key_path = "";
				int p = key.IndexOf('\\');
				if( p >= 0 )
					key_path = key.Substring( p + 1 );

				// OpenSubKey with only a name opens the key read-only. The key is closed after its
				// subkey names are taken.
				Microsoft.Win32.RegistryKey regkey = r.OpenSubKey( key_path );
				if( regkey == null )
					return null;

				string[] keys = regkey.GetSubKeyNames();
				regkey.Close();

				return keys;
			}
			catch {
				return null;
			}
		}

		//--------------------------------------------------------------------

		static string[] GetRegistrySubKeys_WMI(ManagementClass provider, string key)
		{
			// A null provider gives null at once. Every other failure, including a throwing
			// InvokeMethod, also ends as null through the catch.
			if( provider == null )
				return null;
			try
			{
				if( key == null || key.Length == 0 || key[0] == '\\' )
					return new string[]{ s_HKEY_CLASSES_ROOT, s_HKEY_CURRENT_USER, s_HKEY_LOCAL_MACHINE, s_HKEY_USERS, s_HKEY_CURRENT_CONFIG };

				// Hives map to the predefined handle values that StdRegProv expects in hDefKey.
				// Later matches win, and HKEY_LOCAL_MACHINE is the fallback.
				uint root = HKEY_LOCAL_MACHINE;
				if( FastString.StartWith( key, s_HKEY_CLASSES_ROOT) )
					root = HKEY_CLASSES_ROOT;
				if( FastString.StartWith( key, s_HKEY_CURRENT_USER) )
					root = HKEY_CURRENT_USER;
				if( FastString.StartWith( key, s_HKEY_LOCAL_MACHINE) )
					root = HKEY_LOCAL_MACHINE;
				if( FastString.StartWith( key, s_HKLM) )
					root = HKEY_LOCAL_MACHINE;
				if( FastString.StartWith( key, s_HKEY_USERS) )
					root = HKEY_USERS;
				if( FastString.StartWith( key, s_HKEY_CURRENT_CONFIG) )
					root = HKEY_CURRENT_CONFIG;

				string key_path = "";
				int p = key.IndexOf('\\');
				if( p >= 0 ) key_path = key.Substring(p+1);

				// The input object is fetched once and reused, and an empty sSubKeyName enumerates
				// the hive itself.
				if( s_methodParams == null )
					s_methodParams = provider.GetMethodParameters(s_EnumKey);
 				s_methodParams.SetPropertyValue(s_hDefKey, root);
				s_methodParams.SetPropertyValue(s_sSubKeyName, key_path  );
				ManagementBaseObject outParams = provider.InvokeMethod(s_EnumKey,
					s_methodParams, new InvokeMethodOptions() );
				if( outParams == null )
					return null;
				// Only sNames is read from the output, and the as cast gives null when it is
				// missing. The output object is disposed once the array is taken.
				string[] keys = outParams[s_sNames] as string[];
				outParams.Dispose();

				return keys;
			}
			catch {
				return null;
			}
		}

		//=====================================================================

		static readonly string[] service_value_names = {""};

		/// <summary>
		/// Функция получения списка значений из определённого раздела реестра.
		/// </summary>
		public static bool GetRegistryValueNames(ManagementClass provider, string key, out string[] names)
		{
			// Same dispatch as GetRegistrySubKeys.
			ManagementClassEx reg = provider as ManagementClassEx;
			if( reg == null || reg.TypeConnection == ManagementClassEx.TypeConnect.RemoteWMI || reg.TypeConnection == 0 )
				return WMIRegistry.GetRegistryValueNames_WMI(provider, key, out names);

			if( reg.TypeConnection == ManagementClassEx.TypeConnect.Local )
				return WMIRegistry.GetRegistryValueNames_Local( key, out names );

			return WMIRegistry.GetRegistryValueNames_Remote( reg, key, out names );
		}

		//---------------------------------------------------------------------

		/// <summary>
		/// Функция получения списка значений из определённого раздела реестра.
		/// </summary>
		public static bool GetRegistryValueNames_Local(string key, out string[] names)
		{
			// names starts as the placeholder, so every return, false ones included, leaves a
			// non-null array. True with the placeholder means a root-level key.
			names = service_value_names;
			try {
				if( key == null || key.Length == 0 || key[0] == '\\' )
					return true;

				Microsoft.Win32.RegistryKey r = Microsoft.Win32.Registry.LocalMachine;
				// Unlike the other readers, this chain uses else-if, so the first matching hive
				// name wins. The result is the same with the current names, since no hive name
				// begins with another.
				if( FastString.StartWith(key, s_HKEY_CLASSES_ROOT) )
					r = Microsoft.Win32.Registry.ClassesRoot;
				else if( FastString.StartWith(key, s_HKEY_CURRENT_USER) )
					r = Microsoft.Win32.Registry.CurrentUser;
				else if( FastString.StartWith(key, s_HKEY_LOCAL_MACHINE) )
					r = Microsoft.Win32.Registry.LocalMachine;
				else if( FastString.StartWith(key, s_HKLM) )
					r = Microsoft.Win32.Registry.LocalMachine;
				else if( FastString.StartWith(key, s_HKEY_USERS) )
					r = Microsoft.Win32.Registry.Users;
				else if( FastString.StartWith(key, s_HKEY_CURRENT_CONFIG) )
					r = Microsoft.Win32.Registry.CurrentConfig;

				string key_path = "";
				int p = key.IndexOf('\\');
				if( p >= 0 )
					key_path = key.Substring( p + 1 );

				Microsoft.Win32.RegistryKey regkey = r.OpenSubKey(key_path);
				if( regkey == null )
					return false;

				// GetValueNames lists a set default value as an empty string, which Find then
				// skips.
				names = regkey.GetValueNames();
				regkey.Close();

				return true;
			}
			catch
			{
				return false;
			}
		}

		//---------------------------------------------------------------------

		/// <summary>
		/// Функция получения списка значений из определённого раздела реестра
		/// удалённого компьютера через службу удалённого реестра.
		/// </summary>
		public static bool GetRegistryValueNames_Remote(ManagementClassEx provider, string key, out string[] names)
		{
			names = service_value_names;
			if( provider == null ) return false;
			try {
				if( key == null || key.Length == 0 || key[0] == '\\' )
					return true;

				// The credentials stored on the wrapper by ConnectToRegistry drive impersonation
				// while the remote hive is opened. UnAuthenticate in the finally reverses it on
				// every path.
				if( provider.UserName != null )
					Authenticate(provider.DnsName, provider.UserName, provider.Password);
				try {
					// r starts null here, so a key that matches no hive name returns false instead
					// of falling back to a hive.
					Microsoft.Win32.RegistryKey r = null;
					if( FastString.StartWith(key, s_HKEY_CLASSES_ROOT) )
						r = Microsoft.Win32.RegistryKey.OpenRemoteBaseKey( Microsoft.Win32.RegistryHive.ClassesRoot, provider.DnsName );
					if( FastString.StartWith(key, s_HKEY_CURRENT_USER) )
						r = Microsoft.Win32.RegistryKey.OpenRemoteBaseKey( Microsoft.Win32.RegistryHive.CurrentUser, provider.DnsName );
					if( FastString.StartWith(key, s_HKEY_LOCAL_MACHINE) )
						r = Microsoft.Win32.RegistryKey.OpenRemoteBaseKey( Microsoft.Win32.RegistryHive.LocalMachine, provider.DnsName );
					if( FastString.StartWith(key, s_HKLM) )
						r = Microsoft.Win32.RegistryKey.OpenRemoteBaseKey( Microsoft.Win32.RegistryHive.LocalMachine, provider.DnsName );
					if( FastString.StartWith(key, s_HKEY_USERS) )
						r = Microsoft.Win32.RegistryKey.OpenRemoteBaseKey( Microsoft.Win32.RegistryHive.Users, provider.DnsName );
					if( FastString.StartWith(key, s_HKEY_CURRENT_CONFIG) )
						r = Microsoft.Win32.RegistryKey.OpenRemoteBaseKey( Microsoft.Win32.RegistryHive.CurrentConfig, provider.DnsName );
					if( r == null )
						return false;

					string key_path = "";
					int p = key.IndexOf('\\');
					if( p >= 0 )
						key_path = key.Substring( p + 1 );

					Microsoft.Win32.RegistryKey regkey = r.OpenSubKey(key_path);
					if( regkey == null )
						return false;

					names = regkey.GetValueNames();
					regkey.Close();
				}
				finally {
					UnAuthenticate();
				}
				// Reached only when the key opened. The finally has already ended impersonation by
				// this point.
				return true;
			}
			catch
			{
				return false;
			}
		}

		//---------------------------------------------------------------------

		/// <summary>
		/// Функция получения списка значений из определённого раздела реестра.
		/// </summary>
		public static bool GetRegistryValueNames_WMI(ManagementClass provider, string key, out string[] names)
		{
			names = service_value_names;
			if( provider == null ) return false;
			try
			{
				if( key == null || key.Length == 0 || key[0] == '\\' )
					return true;

				uint root = HKEY_LOCAL_MACHINE;
				if( FastString.StartWith( key, s_HKEY_CLASSES_ROOT) )
					root = HKEY_CLASSES_ROOT;
				if( FastString.StartWith( key, s_HKEY_CURRENT_USER) )
					root = HKEY_CURRENT_USER;
				if( FastString.StartWith( key, s_HKEY_LOCAL_MACHINE) )
					root = HKEY_LOCAL_MACHINE;
				if( FastString.StartWith( key, s_HKLM) )
					root = HKEY_LOCAL_MACHINE;
				if( FastString.StartWith( key, s_HKEY_USERS) )
					root = HKEY_USERS;
				if( FastString.StartWith( key, s_HKEY_CURRENT_CONFIG) )
					root = HKEY_CURRENT_CONFIG;

				// key_path stays null for a bare hive name with no backslash. That case and a
				// trailing backslash both return true with the placeholder, so hive roots report
				// no values here.
				string key_path = null;
				int p = key.IndexOf('\\');
				if( p >= 0 ) key_path = key.Substring(p+1);
				if( key_path == null || key_path.Length == 0 )
					return true;

				// A fresh EnumValues input object is fetched on every call here rather than
				// cached. A throw or a null output returns false.
				ManagementBaseObject sobj = provider.GetMethodParameters(s_GetStringValueNames);
				ManagementBaseObject outParams = null;
				try {
					sobj.SetPropertyValue(s_hDefKey, root );
					sobj.SetPropertyValue(s_sSubKeyName, key_path  );

					outParams = provider.InvokeMethod(s_GetStringValueNames,
						sobj, new InvokeMethodOptions() );
					if( outParams == null )
						return false;
				}
				catch {
					return false;
				}
				// sNames and Types come back as parallel arrays. A key without values keeps the
				// placeholder and returns true.
				String[] nms = outParams[s_sNames] as String[];
				int[] tps = outParams[s_Methoc] as int[];

				if( nms == null || nms.Length == 0 )
					return true;

				names = nms;
				return true;
			}
			catch
			{
				return false;
			}
		}

		//=====================================================================

		/// <summary>
		/// Функция получения списка значений и типов из опредёлённого раздела
		/// реестра.
		/// </summary>
		public static bool GetRegistryValues(ManagementClass provider, string key, out string[] names, out int[] vtypes, out object[] values, out string[] values_s )
		{
			// Same dispatch as GetRegistrySubKeys. On every path the four outputs are parallel
			// arrays indexed by value.
			ManagementClassEx reg = provider as ManagementClassEx;
			if( reg == null || reg.TypeConnection == ManagementClassEx.TypeConnect.RemoteWMI || reg.TypeConnection == 0 )
				return WMIRegistry.GetRegistryValues_WMI(provider, key, out names, out vtypes, out values, out values_s );

			if( reg.TypeConnection == ManagementClassEx.TypeConnect.Local )
				return WMIRegistry.GetRegistryValues_Local(key, out names, out vtypes, out values, out values_s );

			return WMIRegistry.GetRegistryValues_Remote(reg, key, out names, out vtypes, out values, out values_s );
		}

		//---------------------------------------------------------------------

		/// <summary>
		/// Функция получения списка значений и типов из опредёлённого раздела
		/// реестра.
		/// </summary>
		public static bool GetRegistryValues_Local(string key, out string[] names, out int[] vtypes, out object[] values, out string[] values_s )
		{
			// The defaults describe one empty REG_SZ value, which is what root-level keys and
			// failures return.
			names = service_value_names;
			vtypes = new int[]{ REG_SZ };
			values = new object[1];
			values_s = service_value_names;
			try {
				if( key == null || key.Length == 0 || key[0] == '\\' )
					return true;

				Microsoft.Win32.RegistryKey r = Microsoft.Win32.Registry.LocalMachine;
				if( FastString.StartWith(key, s_HKEY_CLASSES_ROOT) )
					r = Microsoft.Win32.Registry.ClassesRoot;
				if( FastString.StartWith(key, s_HKEY_CURRENT_USER) )
					r = Microsoft.Win32.Registry.CurrentUser;
				if( FastString.StartWith(key, s_HKEY_LOCAL_MACHINE) )
					r = Microsoft.Win32.Registry.LocalMachine;
				if( FastString.StartWith(key, s_HKLM) )
					r = Microsoft.Win32.Registry.LocalMachine;
				if( FastString.StartWith(key, s_HKEY_USERS) )
					r = Microsoft.Win32.Registry.Users;
				if( FastString.StartWith(key, s_HKEY_CURRENT_CONFIG) )
					r = Microsoft.Win32.Registry.CurrentConfig;

				string key_path = "";
				int p = key.IndexOf('\\');
				if( p >= 0 ) key_path = key.Substring(p+1);

				Microsoft.Win32.RegistryKey regkey = r.OpenSubKey(key_path);
				if( regkey == null )
					return false;

				// The .NET reader gives no type list, so each type is inferred from the boxed
				// value below. A REG_EXPAND_SZ value comes back as an already expanded string and
				// is reported as REG_SZ.
				names = regkey.GetValueNames();

				if( names != null ) {
					vtypes = new int[names.Length];
					values = new object[names.Length];
					values_s = new string[names.Length];
					for( int i = 0; i < names.Length; i++ )
					{
						values[i] = regkey.GetValue(names[i]);

						// A value that reads as null keeps type 0 and a null display string, and
						// Find skips it.
						if( values[i] == null )
							continue;

						// Any other CLR type, such as a long from a QWORD value, stays REG_SZ with
						// the type name as its display text.
						Type t = values[i].GetType();
						values_s[i] = t.ToString();

						vtypes[i] = REG_SZ;

						if( t == typeof(String) ) {
							vtypes[i] = REG_SZ;
							values_s[i] = values[i].ToString();
						}
						else if( t == typeof(String[]) ) {
							vtypes[i] = REG_MULTI_SZ;
							values_s[i] = WMIRegistry.StringMassToString((string[])values[i]);
						}
						else if( t == typeof(Int32) || t == typeof(UInt32) ) {
							vtypes[i] = REG_DWORD;
							// A DWORD is boxed as Int32 and reinterpreted as unsigned for display.
							// For example, -1 becomes 0xFFFFFFFF, shown as FFFFFFFF   4294967295
							// d.
							values_s[i] = WMIRegistry.UInt32ToHexDecString( 
								(UInt32)(Int32)values[i] );
						}
						else if( t == typeof(byte[]) ) {
							vtypes[i] = REG_BINARY;
							values_s[i] = WMIRegistry.BytesToHexString(
								values[i] as byte[]);
						}
					}
				}
				regkey.Close();
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Функция получения списка значений и типов из опредёлённого раздела
		/// реестра удалённого компьютера через службу удалённого реестра.
		/// </summary>
		public static bool GetRegistryValues_Remote(ManagementClassEx provider, string key, out string[] names, out int[] vtypes, out object[] values, out string[] values_s )
		{
			names = service_value_names;
			vtypes = new int[]{ REG_SZ };
			values = new object[1];
			values_s = service_value_names;
			try {
				if( key == null || key.Length == 0 || key[0] == '\\' )
					return true;

				// Same conversion as GetRegistryValues_Local, but on a remote hive opened under
				// impersonation. Because r starts null, a key that matches no hive name returns
				// false.
				Microsoft.Win32.RegistryKey r = null;
				if( provider.UserName != null )
					Authenticate(provider.DnsName, provider.UserName, provider.Password);
				try {
					if( FastString.StartWith(key, s_HKEY_CLASSES_ROOT) )
						r = Microsoft.Win32.RegistryKey.OpenRemoteBaseKey( Microsoft.Win32.RegistryHive.ClassesRoot, provider.DnsName );
					if( FastString.StartWith(key, s_HKEY_CURRENT_USER) )
						r = Microsoft.Win32.RegistryKey.OpenRemoteBaseKey( Microsoft.Win32.RegistryHive.CurrentUser, provider.DnsName );
					if( FastString.StartWith(key, s_HKEY_LOCAL_MACHINE) )
						r = Microsoft.Win32.RegistryKey.OpenRemoteBaseKey( Microsoft.Win32.RegistryHive.LocalMachine, provider.DnsName );
					if( FastString.StartWith(key, s_HKLM) )
						r = Microsoft.Win32.RegistryKey.OpenRemoteBaseKey( Microsoft.Win32.RegistryHive.LocalMachine, provider.DnsName );
					if( FastString.StartWith(key, s_HKEY_USERS) )
						r = Microsoft.Win32.RegistryKey.OpenRemoteBaseKey( Microsoft.Win32.RegistryHive.Users, provider.DnsName );
					if( FastString.StartWith(key, s_HKEY_CURRENT_CONFIG) )
						r = Microsoft.Win32.RegistryKey.OpenRemoteBaseKey( Microsoft.Win32.RegistryHive.CurrentConfig, provider.DnsName );
					if( r == null )
						return false;

					string key_path = "";
					int p = key.IndexOf('\\');
					if( p >= 0 ) key_path = key.Substring(p+1);

					Microsoft.Win32.RegistryKey regkey = r.OpenSubKey(key_path);
					if( regkey == null )
						return false;

					names = regkey.GetValueNames();

					if( names != null ) {
						vtypes = new int[names.Length];
						values = new object[names.Length];
						values_s = new string[names.Length];
						for( int i = 0; i < names.Length; i++ )
						{
							values[i] = regkey.GetValue(names[i]);

							if( values[i] == null )
								continue;

							Type t = values[i].GetType();
							values_s[i] = t.ToString();

							vtypes[i] = REG_SZ;

							if( t == typeof(String) ) {
								vtypes[i] = REG_SZ;
								values_s[i] = values[i].ToString();
							}
							else if( t == typeof(String[]) ) {
								vtypes[i] = REG_MULTI_SZ;
								values_s[i] = WMIRegistry.StringMassToString((string[])values[i]);
							}
							else if( t == typeof(Int32) || t == typeof(UInt32) ) {
								vtypes[i] = REG_DWORD;
								values_s[i] = WMIRegistry.UInt32ToHexDecString( 
									(UInt32)(Int32)values[i] );
							}
							else if( t == typeof(byte[]) ) {
								vtypes[i] = REG_BINARY;
								values_s[i] = WMIRegistry.BytesToHexString(
									values[i] as byte[]);
							}
						}
					}
					// The key is closed before the finally, so it is released while impersonation
					// is still active.
					regkey.Close();
				}
				finally {
					UnAuthenticate();
				}
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Функция получения списка значений и типов из опредёлённого раздела
		/// реестра.
		/// </summary>
		public static bool GetRegistryValues_WMI(ManagementClass provider, string key, out string[] names, out int[] vtypes, out object[] values, out string[] values_s )
		{
			names = service_value_names;
			vtypes = new int[]{ REG_SZ };
			values = new object[1];
			values_s = service_value_names;
			if( provider == null ) return false;
			try {
				if( key == null || key.Length == 0 || key[0] == '\\' )
					return true;

				uint root = HKEY_LOCAL_MACHINE;
				if( FastString.StartWith( key, s_HKEY_CLASSES_ROOT) )
					root = HKEY_CLASSES_ROOT;
				if( FastString.StartWith( key, s_HKEY_CURRENT_USER) )
					root = HKEY_CURRENT_USER;
				if( FastString.StartWith( key, s_HKEY_LOCAL_MACHINE) )
					root = HKEY_LOCAL_MACHINE;
				if( FastString.StartWith( key, s_HKLM) )
					root = HKEY_LOCAL_MACHINE;
				if( FastString.StartWith( key, s_HKEY_USERS) )
					root = HKEY_USERS;
				if( FastString.StartWith( key, s_HKEY_CURRENT_CONFIG) )
					root = HKEY_CURRENT_CONFIG;

				// A bare hive name or a trailing backslash leaves the placeholder and returns
				// true, as in GetRegistryValueNames_WMI.
				string key_path = null;
				int p = key.IndexOf('\\');
				if( p >= 0 ) key_path = key.Substring(p+1);
				if( key_path == null || key_path.Length == 0 )
					return true;

				ManagementBaseObject outParams = null;
				try {
					// Reuses the static input object and resets both inputs before the EnumValues
					// call.
					if( s_methodParams == null )
						s_methodParams = provider.GetMethodParameters(s_GetStringValueNames);
 					s_methodParams.SetPropertyValue(s_hDefKey, root );
					s_methodParams.SetPropertyValue(s_sSubKeyName, key_path );

					outParams = provider.InvokeMethod(s_GetStringValueNames,
						s_methodParams, new InvokeMethodOptions() );
					if( outParams == null )
						return false;
				}
				catch {
					return false;
				}
				String[] nms = outParams[s_sNames] as String[];
				// Types holds each value's REG_* code in the same order as sNames. vtypes is
				// returned as that array itself.
				int[] tps = outParams[s_Methoc] as Int32[];
				outParams.Dispose();
				outParams = null;

				if( nms == null || nms.Length == 0 )
					return true;

				names = nms;
				vtypes = tps;
				values = new object[nms.Length];
				values_s = new string[nms.Length];

				// Only the first of the five typed input objects is tested, and all five are then
				// created together. They are kept for later calls, whichever provider those calls
				// pass.
				if( MANAG_CLASS__GetStringValue == null ) {
					MANAG_CLASS__GetStringValue = provider.GetMethodParameters(WMIRegistry.s_GetStringValue);
					MANAG_CLASS__GetExpandedStringValue = provider.GetMethodParameters(WMIRegistry.s_GetExpandedStringValue);
					MANAG_CLASS__GetMultiStringValue = provider.GetMethodParameters(WMIRegistry.s_GetMultiStringValue);
					MANAG_CLASS__GetDWORDValue = provider.GetMethodParameters(WMIRegistry.s_GetDWORDValue);
					MANAG_CLASS__GetBinaryValue = provider.GetMethodParameters(WMIRegistry.s_GetBinaryValue);
				}

 				for( int i = 0; i < nms.Length; i++ )
				{
					// Makes one typed Get call per value, chosen by its type code. Codes outside
					// the five handled ones leave both the value and its display text null.
					switch( tps[i] ) {
					case REG_SZ:
							MANAG_CLASS__GetStringValue.SetPropertyValue(s_hDefKey, root );
							MANAG_CLASS__GetStringValue.SetPropertyValue(s_sSubKeyName, key_path );
							MANAG_CLASS__GetStringValue.SetPropertyValue(s_sValueName, nms[i] );
							outParams = provider.InvokeMethod(WMIRegistry.s_GetStringValue,MANAG_CLASS__GetStringValue,new InvokeMethodOptions() );
							// String results are stored as text in both the value and the display
							// outputs.
							if( outParams[WMIRegistry.s_VALUE] != null ) {
								values_s[i] = outParams[WMIRegistry.s_VALUE].ToString();
								values[i] = outParams[WMIRegistry.s_VALUE].ToString();
							}
							break;
					case REG_EXPAND_SZ:
							MANAG_CLASS__GetExpandedStringValue.SetPropertyValue(s_hDefKey, root );
							MANAG_CLASS__GetExpandedStringValue.SetPropertyValue(s_sSubKeyName, key_path  );
							MANAG_CLASS__GetExpandedStringValue.SetPropertyValue(s_sValueName, nms[i] );
							outParams = provider.InvokeMethod(WMIRegistry.s_GetExpandedStringValue,MANAG_CLASS__GetExpandedStringValue,new InvokeMethodOptions() );
							if( outParams[WMIRegistry.s_VALUE] != null ) {
								values_s[i] = outParams[WMIRegistry.s_VALUE].ToString();
								values[i] = outParams[WMIRegistry.s_VALUE].ToString();
							}
							break;
					case REG_MULTI_SZ:
							MANAG_CLASS__GetMultiStringValue.SetPropertyValue(s_hDefKey, root );
							MANAG_CLASS__GetMultiStringValue.SetPropertyValue(s_sSubKeyName, key_path  );
							MANAG_CLASS__GetMultiStringValue.SetPropertyValue(s_sValueName, nms[i] );
							outParams = provider.InvokeMethod(WMIRegistry.s_GetMultiStringValue,MANAG_CLASS__GetMultiStringValue,new InvokeMethodOptions() );
							if( outParams[WMIRegistry.s_VALUE] != null ) {
								// A multi-string keeps its array as the value and is joined for
								// display.
								values[i] = outParams[WMIRegistry.s_VALUE] as string[];
								values_s[i] = WMIRegistry.StringMassToString( outParams[WMIRegistry.s_VALUE] as string[] );
							}
							break;
					case REG_DWORD:
							MANAG_CLASS__GetDWORDValue.SetPropertyValue(s_hDefKey, root );
							MANAG_CLASS__GetDWORDValue.SetPropertyValue(s_sSubKeyName, key_path  );
							MANAG_CLASS__GetDWORDValue.SetPropertyValue(s_sValueName, nms[i] );
							outParams = provider.InvokeMethod(WMIRegistry.s_GetDWORDValue,MANAG_CLASS__GetDWORDValue,new InvokeMethodOptions() );
							if( outParams[WMIRegistry.s_uVALUE] != null ) {
								// DWORD results arrive in uValue and are unboxed as uint. For
								// example, 10 displays as 0000000A   10 d.
								values[i] = (uint)outParams[WMIRegistry.s_uVALUE];
								values_s[i] = WMIRegistry.UInt32ToHexDecString( (uint)outParams[WMIRegistry.s_uVALUE] );
							}
							break;
					case REG_BINARY:
							MANAG_CLASS__GetBinaryValue.SetPropertyValue(s_hDefKey, root );
							MANAG_CLASS__GetBinaryValue.SetPropertyValue(s_sSubKeyName, key_path  );
							MANAG_CLASS__GetBinaryValue.SetPropertyValue(s_sValueName, nms[i] );
							outParams = provider.InvokeMethod(WMIRegistry.s_GetBinaryValue,MANAG_CLASS__GetBinaryValue,new InvokeMethodOptions() );
							if( outParams[WMIRegistry.s_uVALUE] != null ) {
								// Binary data also arrives in uValue, here as a byte array shown
								// as two hex digits per byte; for example, {1, 171} becomes 01AB.
								values[i] = outParams[WMIRegistry.s_uVALUE] as byte[];
								values_s[i] = WMIRegistry.BytesToHexString( outParams[WMIRegistry.s_uVALUE] as byte[] );
							}
							break;
					}
					// Each output object is disposed and cleared, so the next iteration starts
					// without it. An exception from any Get call ends the loop, and the whole call
					// returns false.
					if( outParams != null )
						outParams.Dispose();
					outParams = null;
				}

				return true;
			}
			catch {
				return false;
			}
		}

		//=====================================================================

		/// <summary>
		/// Создаёт на уделённой базе подраздел реестра.
		/// </summary>
		public static bool CreateKey(ManagementClass provider, string key)
		{
			// Writes go through StdRegProv whatever the connection tag. A null or empty key, or
			// one naming only a hive, returns false without calling WMI.
			if( key == null || key.Length == 0 )
				return false;

			uint root = HKEY_LOCAL_MACHINE;
			if( FastString.StartWith( key, s_HKEY_CLASSES_ROOT) )
				root = HKEY_CLASSES_ROOT;
			if( FastString.StartWith( key, s_HKEY_CURRENT_USER) )
				root = HKEY_CURRENT_USER;
			if( FastString.StartWith( key, s_HKEY_LOCAL_MACHINE) )
				root = HKEY_LOCAL_MACHINE;
			if( FastString.StartWith( key, s_HKLM) )
				root = HKEY_LOCAL_MACHINE;
			if( FastString.StartWith( key, s_HKEY_USERS) )
				root = HKEY_USERS;
			if( FastString.StartWith( key, s_HKEY_CURRENT_CONFIG) )
				root = HKEY_CURRENT_CONFIG;

			string key_path = null;
			int p = key.IndexOf('\\');
			if( p >= 0 ) key_path = key.Substring( p + 1 );
			if( key_path == null || key_path.Length == 0 )
				return false;

			// InvokeMethod with an argument array fills the method's inputs in order, here hDefKey
			// and sSubKeyName, and returns its ReturnValue. A non-zero Windows error code is
			// raised as an exception carrying its system message, such as the access-denied text
			// for 5. Nothing is caught here, so WMI errors and a null provider also throw.
			uint result = (uint) provider.InvokeMethod( "CreateKey",
				new object[]{ root, key_path } );
			if( result != 0 )
				throw new System.Exception( new Win32Exception((int)result).Message );

			return true;
		}

		/// <summary>
		/// Удаление подключа реестра
		/// </summary>
		public static bool DeleteKey(ManagementClass provider, string key)
		{
			// Same root and path parsing as CreateKey. A failure code from StdRegProv DeleteKey is
			// thrown in the same way.
			if( key == null || key.Length == 0 )
				return false;

			uint root = HKEY_LOCAL_MACHINE;
			if( FastString.StartWith( key, s_HKEY_CLASSES_ROOT) )
				root = HKEY_CLASSES_ROOT;
			if( FastString.StartWith( key, s_HKEY_CURRENT_USER) )
				root = HKEY_CURRENT_USER;
			if( FastString.StartWith( key, s_HKEY_LOCAL_MACHINE) )
				root = HKEY_LOCAL_MACHINE;
			if( FastString.StartWith( key, s_HKLM) )
				root = HKEY_LOCAL_MACHINE;
			if( FastString.StartWith( key, s_HKEY_USERS) )
				root = HKEY_USERS;
			if( FastString.StartWith( key, s_HKEY_CURRENT_CONFIG) )
				root = HKEY_CURRENT_CONFIG;

			string key_path = null;
			int p = key.IndexOf('\\');
			if( p >= 0 ) key_path = key.Substring( p + 1 );
			if( key_path == null || key_path.Length == 0 )
				return false;

			uint result =  (uint) provider.InvokeMethod( "DeleteKey",
				new object[]{ root, key_path } );
			if( result != 0 )
				throw new System.Exception( new Win32Exception((int)result).Message );

			return true;
		}

		//=====================================================================

		/// <summary>
		/// Устанавливает значение в реестре.
		/// </summary>
		public static bool SetValue(ManagementClass provider, string key, string name, int vtype, object val)
		{
			// A missing key or a bare hive name returns false before any WMI call.
			if( key == null ) return false;
			if( key.Length == 0 )
				return false;

			uint root = HKEY_LOCAL_MACHINE;
			if( FastString.StartWith( key, s_HKEY_CLASSES_ROOT) )
				root = HKEY_CLASSES_ROOT;
			if( FastString.StartWith( key, s_HKEY_CURRENT_USER) )
				root = HKEY_CURRENT_USER;
			if( FastString.StartWith( key, s_HKEY_LOCAL_MACHINE) )
				root = HKEY_LOCAL_MACHINE;
			if( FastString.StartWith( key, s_HKLM) )
				root = HKEY_LOCAL_MACHINE;
			if( FastString.StartWith( key, s_HKEY_USERS) )
				root = HKEY_USERS;
			if( FastString.StartWith( key, s_HKEY_CURRENT_CONFIG) )
				root = HKEY_CURRENT_CONFIG;

			string key_path = null;
			int p = key.IndexOf('\\');
			if( p >= 0 ) key_path = key.Substring( p + 1 );
			if( key_path == null || key_path.Length == 0 )
				return false;

			string meth = null;
			// vtype picks the typed Set method, and an unknown code returns false. val is passed
			// unchanged as that method's data input, so it must have the form the method takes,
			// for instance a string array for REG_MULTI_SZ or a byte array for REG_BINARY.
			switch( vtype ) {
			case REG_SZ:        meth = WMIRegistry.s_SetStringValue; break;
			case REG_EXPAND_SZ: meth = WMIRegistry.s_SetExpandedStringValue; break;
			case REG_MULTI_SZ:  meth = WMIRegistry.s_SetMultiStringValue; break;
			case REG_DWORD:     meth = WMIRegistry.s_SetDWORDValue; break;
			case REG_BINARY:    meth = WMIRegistry.s_SetBinaryValue; break;
			}
			if( meth == null )
				return false;

			// Arguments follow the StdRegProv order: root, subkey path, value name, data.
			uint result =  (uint) provider.InvokeMethod( meth,
				new object[]{ root, key_path, name, val } );
			// A non-zero code is thrown with its system message. Callers get false only for input
			// rejected before the WMI call.
			if( result != 0 )
				throw new System.Exception( new Win32Exception((int)result).Message );

			return true;
		}

		/// <summary>
		/// Reads one value through the same dispatch as GetRegistrySubKeys. Each variant returns
		/// true both for a root-level key and for a value that does not exist, leaving val null, so
		/// callers must test val as well as the result.
		/// </summary>
		public static bool GetValue(ManagementClass provider, string key, string name, out int vtype, out object val, out string val_s)
		{
			ManagementClassEx reg = provider as ManagementClassEx;
			if( reg == null || reg.TypeConnection == ManagementClassEx.TypeConnect.RemoteWMI || reg.TypeConnection == 0 ) {
				return WMIRegistry.GetValue_WMI(provider,key,name,out vtype, out val, out val_s);
			}

			if( reg.TypeConnection == ManagementClassEx.TypeConnect.Local )
				return WMIRegistry.GetValue_Local(key,name,out vtype, out val, out val_s);

			return WMIRegistry.GetValue_Remote(reg,key,name,out vtype, out val, out val_s);
		}


		/// <summary>
		/// Finds the value by scanning GetValueNames for an exact, case-sensitive match instead of
		/// asking for it by name. The type is then inferred from the boxed value as in
		/// GetRegistryValues_Local. A null value or no match leaves REG_SZ, null and null.
		/// </summary>
		public static bool GetValue_Local(string key, string name, out int vtype, out object val, out string val_s)
		{
			vtype = WMIRegistry.REG_SZ;
			val = null;
			val_s = null;
			try {
				if( key == null || key.Length == 0 || key[0] == '\\' )
					return true;

				Microsoft.Win32.RegistryKey r = Microsoft.Win32.Registry.LocalMachine;
				if( FastString.StartWith(key, s_HKEY_CLASSES_ROOT) )
					r = Microsoft.Win32.Registry.ClassesRoot;
				if( FastString.StartWith(key, s_HKEY_CURRENT_USER) )
					r = Microsoft.Win32.Registry.CurrentUser;
				if( FastString.StartWith(key, s_HKEY_LOCAL_MACHINE) )
					r = Microsoft.Win32.Registry.LocalMachine;
				if( FastString.StartWith(key, s_HKLM) )
					r = Microsoft.Win32.Registry.LocalMachine;
				if( FastString.StartWith(key, s_HKEY_USERS) )
					r = Microsoft.Win32.Registry.Users;
				if( FastString.StartWith(key, s_HKEY_CURRENT_CONFIG) )
					r = Microsoft.Win32.Registry.CurrentConfig;

				string key_path = "";
				int p = key.IndexOf('\\');
				if( p >= 0 ) key_path = key.Substring( p + 1 );

				Microsoft.Win32.RegistryKey regkey = r.OpenSubKey( key_path );
				if( regkey == null )
					return false;

				string[] names = regkey.GetValueNames();

				if( names != null ) {
					for( int i = 0; i < names.Length; i++ )
					{
						if( names[i] != name )
							continue;

						val = regkey.GetValue(names[i]);
						if( val == null ) break;

						Type t = val.GetType();
						val_s = t.ToString();

						vtype = WMIRegistry.REG_SZ;

						if( t == typeof(String) ) {
							vtype = WMIRegistry.REG_SZ;
							val_s = val.ToString();
							break;
						}
						if( t == typeof(String[]) ) {
							vtype = WMIRegistry.REG_MULTI_SZ;
							val_s = WMIRegistry.StringMassToString((string[])val);
							break;
						}
						if( t == typeof(Int32) || t == typeof(UInt32) ) {
							vtype = WMIRegistry.REG_DWORD;
							val_s = WMIRegistry.UInt32ToHexDecString( 
								(UInt32)(Int32)val );
							break;
						}
						if( t == typeof(byte[]) ) {
							vtype = WMIRegistry.REG_BINARY;
							val_s = WMIRegistry.BytesToHexString(
								val as byte[]);
							break;
						}
					}
				}
				// The key is closed whether or not the name was found, so true here does not mean
				// the value exists.
				regkey.Close();
				return true;
			}
			catch
			{
				return false;
			}
		}

		//---------------------------------------------------------------------

		/// <summary>
		/// Считывает одно значение из реестра удалённого компьютера через
		/// службу удалённого реестра.
		/// </summary>
		public static bool GetValue_Remote(ManagementClassEx provider, string key, string name, out int vtype, out object val, out string val_s)
		{
			vtype = WMIRegistry.REG_SZ;
			val = null;
			val_s = null;
			try {
				if( key == null || key.Length == 0 || key[0] == '\\' )
					return true;

				Microsoft.Win32.RegistryKey r = null;
				if( provider.UserName != null )
					Authenticate(provider.DnsName, provider.UserName, provider.Password);
				try {
					if( FastString.StartWith(key, s_HKEY_CLASSES_ROOT) )
						r = Microsoft.Win32.RegistryKey.OpenRemoteBaseKey( Microsoft.Win32.RegistryHive.ClassesRoot, provider.DnsName );
					if( FastString.StartWith(key, s_HKEY_CURRENT_USER) )
						r = Microsoft.Win32.RegistryKey.OpenRemoteBaseKey( Microsoft.Win32.RegistryHive.CurrentUser, provider.DnsName );
					if( FastString.StartWith(key, s_HKEY_LOCAL_MACHINE) )
						r = Microsoft.Win32.RegistryKey.OpenRemoteBaseKey( Microsoft.Win32.RegistryHive.LocalMachine, provider.DnsName );
					if( FastString.StartWith(key, s_HKLM) )
						r = Microsoft.Win32.RegistryKey.OpenRemoteBaseKey( Microsoft.Win32.RegistryHive.LocalMachine, provider.DnsName );
					if( FastString.StartWith(key, s_HKEY_USERS) )
						r = Microsoft.Win32.RegistryKey.OpenRemoteBaseKey( Microsoft.Win32.RegistryHive.Users, provider.DnsName );
					if( FastString.StartWith(key, s_HKEY_CURRENT_CONFIG) )
						r = Microsoft.Win32.RegistryKey.OpenRemoteBaseKey( Microsoft.Win32.RegistryHive.CurrentConfig, provider.DnsName );
					if( r == null )
						return false;

					string key_path = "";
					int p = key.IndexOf('\\');
					if( p >= 0 ) key_path = key.Substring( p + 1 );

					Microsoft.Win32.RegistryKey regkey = r.OpenSubKey( key_path );
					if( regkey == null )
						return false;

					// Unlike the local variant, this reads the value directly by name, so the
					// lookup follows the registry's own case-insensitive matching.
					val = regkey.GetValue(name);
					if( val != null ) {
						Type t = val.GetType();
						val_s = t.ToString();

						vtype = WMIRegistry.REG_SZ;

						if( t == typeof(String) ) {
							vtype = WMIRegistry.REG_SZ;
							val_s = val.ToString();
						}
						else if( t == typeof(String[]) ) {
							vtype = WMIRegistry.REG_MULTI_SZ;
							val_s = WMIRegistry.StringMassToString((string[])val);
						}
						else if( t == typeof(Int32) || t == typeof(UInt32) ) {
							vtype = WMIRegistry.REG_DWORD;
							val_s = WMIRegistry.UInt32ToHexDecString( 
								(UInt32)(Int32)val );
						}
						else if( t == typeof(byte[]) ) {
							vtype = WMIRegistry.REG_BINARY;
							val_s = WMIRegistry.BytesToHexString(
								val as byte[]);
						}
					}
					regkey.Close();
				}
				finally {
					UnAuthenticate();
				}
				return true;
			}
			catch
			{
				return false;
			}
		}

		//---------------------------------------------------------------------

		/// <summary>
		/// Считывает одно значение из реестра кампьютера
		/// </summary>
		public static bool GetValue_WMI(ManagementClass provider, string key, string name, out int vtype, out object val, out string val_s)
		{
			vtype = WMIRegistry.REG_SZ;
			val = null;
			val_s = null;
			if( provider == null ) return false;
			try
			{
				if( key == null || key.Length == 0 || key[0] == '\\' )
					return true;

				uint root = HKEY_LOCAL_MACHINE;
				if( FastString.StartWith( key, s_HKEY_CLASSES_ROOT) )
					root = HKEY_CLASSES_ROOT;
				if( FastString.StartWith( key, s_HKEY_CURRENT_USER) )
					root = HKEY_CURRENT_USER;
				if( FastString.StartWith( key, s_HKEY_LOCAL_MACHINE) )
					root = HKEY_LOCAL_MACHINE;
				if( FastString.StartWith( key, s_HKLM) )
					root = HKEY_LOCAL_MACHINE;
				if( FastString.StartWith( key, s_HKEY_USERS) )
					root = HKEY_USERS;
				if( FastString.StartWith( key, s_HKEY_CURRENT_CONFIG) )
					root = HKEY_CURRENT_CONFIG;

				string key_path = null;
				int p = key.IndexOf('\\');
				if( p >= 0 ) key_path = key.Substring(p+1);
				if( key_path == null || key_path.Length == 0 )
					return true;

				ManagementBaseObject outParams = null;
				try {
					// Enumerates all the key's values to learn the type code of the wanted one,
					// because StdRegProv has a separate Get method for each type.
					if( s_methodParams == null )
						s_methodParams = provider.GetMethodParameters(s_GetStringValueNames);
 					s_methodParams.SetPropertyValue(s_hDefKey, root );
					s_methodParams.SetPropertyValue(s_sSubKeyName, key_path );

					outParams = provider.InvokeMethod(s_GetStringValueNames,
						s_methodParams, new InvokeMethodOptions() );
					if( outParams == null )
						return false;
				}
				catch {
					return false;
				}
				String[] nms = outParams[s_sNames] as String[];
				int[] tps = outParams[s_Methoc] as Int32[];
				outParams.Dispose();
				outParams = null;

				// A key with no values returns true with val still null.
				if( nms == null || nms.Length == 0 )
					return true;

				if( MANAG_CLASS__GetStringValue == null ) {
					MANAG_CLASS__GetStringValue = provider.GetMethodParameters(s_GetStringValue);
					MANAG_CLASS__GetExpandedStringValue = provider.GetMethodParameters(s_GetExpandedStringValue);
					MANAG_CLASS__GetMultiStringValue = provider.GetMethodParameters(s_GetMultiStringValue);
					MANAG_CLASS__GetDWORDValue = provider.GetMethodParameters(s_GetDWORDValue);
					MANAG_CLASS__GetBinaryValue = provider.GetMethodParameters(s_GetBinaryValue);
				}

 				for( int i = 0; i < nms.Length; i++ )
				{
					// The name match is exact and case-sensitive, and only the first match is
					// read.
					if( nms[i] != name )
						continue;

					switch( tps[i] ) {
					case REG_SZ:
							MANAG_CLASS__GetStringValue.SetPropertyValue(s_hDefKey, root );
							MANAG_CLASS__GetStringValue.SetPropertyValue(s_sSubKeyName, key_path  );
							MANAG_CLASS__GetStringValue.SetPropertyValue(s_sValueName, nms[i] );
							outParams = provider.InvokeMethod(s_GetStringValue,MANAG_CLASS__GetStringValue,new InvokeMethodOptions() );
							if( outParams[s_VALUE] != null ) {
								val_s = outParams[s_VALUE].ToString();
								val = outParams[s_VALUE].ToString();
							}
							break;
					case REG_EXPAND_SZ:
							MANAG_CLASS__GetExpandedStringValue.SetPropertyValue(s_hDefKey, root );
							MANAG_CLASS__GetExpandedStringValue.SetPropertyValue(s_sSubKeyName, key_path  );
							MANAG_CLASS__GetExpandedStringValue.SetPropertyValue(s_sValueName, nms[i] );
							outParams = provider.InvokeMethod(s_GetExpandedStringValue,MANAG_CLASS__GetExpandedStringValue,new InvokeMethodOptions() );
							if( outParams[s_VALUE] != null ) {
								val_s = outParams[s_VALUE].ToString();
								val = outParams[s_VALUE].ToString();
							}
							break;
					case REG_MULTI_SZ:
							MANAG_CLASS__GetMultiStringValue.SetPropertyValue(s_hDefKey, root );
							MANAG_CLASS__GetMultiStringValue.SetPropertyValue(s_sSubKeyName, key_path  );
							MANAG_CLASS__GetMultiStringValue.SetPropertyValue(s_sValueName, nms[i] );
							outParams = provider.InvokeMethod(s_GetMultiStringValue,MANAG_CLASS__GetMultiStringValue,new InvokeMethodOptions() );
							if( outParams[s_VALUE] != null ) {
								val = outParams[s_VALUE] as string[];
								val_s = WMIRegistry.StringMassToString( outParams[s_VALUE] as string[] );
							}
							break;
					case REG_DWORD:
							MANAG_CLASS__GetDWORDValue.SetPropertyValue(s_hDefKey, root );
							MANAG_CLASS__GetDWORDValue.SetPropertyValue(s_sSubKeyName, key_path  );
							MANAG_CLASS__GetDWORDValue.SetPropertyValue(s_sValueName, nms[i] );
							outParams = provider.InvokeMethod(s_GetDWORDValue,MANAG_CLASS__GetDWORDValue,new InvokeMethodOptions() );
							if( outParams[s_uVALUE] != null ) {
								val = (uint)outParams[s_uVALUE];
								val_s = WMIRegistry.UInt32ToHexDecString( (uint)outParams[s_uVALUE] );
							}
							break;
					case REG_BINARY:
							MANAG_CLASS__GetBinaryValue.SetPropertyValue(s_hDefKey, root );
							MANAG_CLASS__GetBinaryValue.SetPropertyValue(s_sSubKeyName, key_path  );
							MANAG_CLASS__GetBinaryValue.SetPropertyValue(s_sValueName, nms[i] );
							outParams = provider.InvokeMethod(s_GetBinaryValue,MANAG_CLASS__GetBinaryValue,new InvokeMethodOptions() );
							if( outParams[s_uVALUE] != null ) {
								val = outParams[s_uVALUE] as byte[];
								val_s = WMIRegistry.BytesToHexString( outParams[s_uVALUE] as byte[] );
							}
							break;
					}
					if( outParams != null )
						outParams.Dispose();
					outParams = null;

					// Leaves the loop after the matching value, whether or not its type code was
					// one of the five handled.
					break;
				}

				return true;
			}
			catch {
				return false;
			}
		}

		//=====================================================================

		/// <summary>
		/// Удаляет значение из реестра.
		/// </summary>
		public static bool DeleteValue(ManagementClass provider, string key, string name)
		{
			if( key == null || key.Length == 0 )
				return false;

			uint root = HKEY_LOCAL_MACHINE;
			if( FastString.StartWith( key, s_HKEY_CLASSES_ROOT) )
				root = HKEY_CLASSES_ROOT;
			if( FastString.StartWith( key, s_HKEY_CURRENT_USER) )
				root = HKEY_CURRENT_USER;
			if( FastString.StartWith( key, s_HKEY_LOCAL_MACHINE) )
				root = HKEY_LOCAL_MACHINE;
			if( FastString.StartWith( key, s_HKLM) )
				root = HKEY_LOCAL_MACHINE;
			if( FastString.StartWith( key, s_HKEY_USERS) )
				root = HKEY_USERS;
			if( FastString.StartWith( key, s_HKEY_CURRENT_CONFIG) )
				root = HKEY_CURRENT_CONFIG;

			string key_path = null;
			int p = key.IndexOf('\\');
			if( p >= 0 ) key_path = key.Substring( p + 1 );
			if( key_path == null || key_path.Length == 0 )
				return false;

			uint result =  (uint) provider.InvokeMethod(s_DeleteValue,
				new object[]{ root, key_path, name } );
			if( result != 0 )
				throw new System.Exception( new Win32Exception((int)result).Message );

			return true;
		}

		/// <summary>
		/// Производит сканирование текущей ветви реестра и её дочерних ветвей и значений
		/// на заранее требуемое совпадение. Начать поиск рекомендуется с корневой ветви
		/// </summary>
		public static bool Find(string key, string path, byte deep, ref FindContext found_context )
		{
			// Depth-first search from key. It returns true on a match, setting find_path and, for
			// value hits, find_value_name. It also returns true when fProgress asks to stop,
			// setting LastBreakPath to the key being scanned. path is an optional resume path
			// below key: at each level only its first segment is entered, and once its end is
			// reached all later siblings are scanned normally.
			string cur_direct_path = path;
			string[] names;
			int[] types;
			string[] values_s;
			object[] values;
			try {
				// The current key's values are checked before its subkeys. GetRegistryValues,
				// which reads every value, is called only when value data is searched; searching
				// names alone needs only the name list.
				if( found_context.fl_find_in_value_names || found_context.fl_find_in_values ) {
					names = null;
					types = null;
					values_s = null;
					values = null;
					bool res = false;
					try {
						if( !found_context.fl_find_in_values ) {
							res = WMIRegistry.GetRegistryValueNames( found_context.reg_provider, key, out names);
						} else {
							res = WMIRegistry.GetRegistryValues( found_context.reg_provider, key, out names, out types, out values, out values_s );
						}
					} catch {};
					// Read failures are ignored here and just skip the value checks. The
					// placeholder's empty name never matches, because empty entries are skipped.
					if( res && names != null ) {
						// fl_word_wholly switches between case-insensitive equality and a
						// case-insensitive substring search. The first match ends the whole
						// search.
						if( found_context.fl_find_in_value_names ) {
							for( int i = 0; i < names.Length; i++ )
								if( names[i] != null && names[i].Length > 0 )
									if( ( found_context.fl_word_wholly ?
										FastString.IsEqualCaseUnsensitive(names[i],found_context.find_text) :
										FastString.IndexOfCaseUnsensitive(names[i],found_context.find_text) >= 0 ) ) {
										found_context.find_path = key;
										found_context.find_value_name = names[i];
										return true;
									}
						}

						// Value matches compare the display strings. DWORDs are found by their hex
						// or decimal text, binary data by its hex digits and multi-strings by
						// their joined form. find_value_name gets the name at the same index.
						if( values_s != null && found_context.fl_find_in_values ) {
							for( int i = 0; i < values_s.Length; i++ )
								if( values_s[i] != null && values_s[i].Length > 0 )
									if( ( found_context.fl_word_wholly ?
										FastString.IsEqualCaseUnsensitive(values_s[i],found_context.find_text) :
										FastString.IndexOfCaseUnsensitive(values_s[i],found_context.find_text) >= 0 ) ) {
										found_context.find_path = key;
										found_context.find_value_name = names[i];
										return true;
									}
						}

					}
					names = null;
					types = null;
					values_s = null;
					values = null;
				}
			}
			catch( System.Exception ) {
				return false;
			}

			// The resume path is split into the segment for this level and the rest. For example,
			// at key "" with HKEY_CURRENT_USER\Software\X, only HKEY_CURRENT_USER is entered, and
			// Software\X is passed down.
			int q;
			if( path != null )
				if( ( q = path.IndexOf('\\') ) >= 0 ) {
					cur_direct_path = path.Substring(0,q);
					path = path.Substring(q+1);
					// A remainder that is empty or starts with a backslash counts as finished. An
					// empty first segment turns off the filtering at this level.
					if( path.Length == 0 || path[0] == '\\' )
						path = null;
					if( cur_direct_path.Length == 0 || cur_direct_path[0] == '\\' )
						cur_direct_path = null;
				} else
					path = null;
			
			// At key "" the hive names come back as subkeys, which starts the walk at the top.
			string[] keys = GetRegistrySubKeys(found_context.reg_provider,key);
			if( keys == null || keys.Length == 0 ) return false;

			// progress is a local running total that starts from the context's value at entry.
			// Each child adds its share before it is visited, and the context is reset to this
			// total on every iteration, so values written deeper in the tree are replaced when the
			// loop here moves on.
			float progress = found_context.progress;
			// For example, a share of 20 over 4 subkeys gives 5 per subkey, so after the third
			// subkey the total has grown by 15.
			float progress_delta = found_context.progress_delta / keys.Length;
			try
			{
				bool b;
				int i, l = keys.Length;
				for( i = 0; i < l; i++ )
				{
					progress += progress_delta;
					// Empty names are skipped, but their share is still added, so the total still
					// covers the full share.
					if( keys[i] == null || keys[i].Length == 0 ) continue;

					found_context.progress = progress;

					// While a resume segment is set, every sibling other than it is skipped. The
					// segment is matched by exact, case-sensitive name.
					if( cur_direct_path != null && cur_direct_path != keys[i] ) {
						keys[i] = null;
						l = keys.Length;
						continue;
					}

					// Key names are matched only when no resume segment or remainder is left, so
					// the key a resume path leads to is entered but not reported again. find_path
					// is the full path of the matching child.
					if( deep >= 0 && cur_direct_path == null && found_context.fl_find_in_keys ) {
						if( found_context.fl_word_wholly ) {
							if( path == null && FastString.IsEqualCaseUnsensitive(keys[i],found_context.find_text) ) {
								found_context.find_path = key + @"\" + keys[i];
								return true;
							}
						} else if( path == null && FastString.IndexOfCaseUnsensitive(keys[i],found_context.find_text) >= 0 ) {
							found_context.find_path = key + @"\" + keys[i];
							return true;
						}
					}

					// Clearing the segment here lets the siblings after the resume key be scanned
					// normally.
					cur_direct_path = null;
					// The callback runs at most once every 50 ticks. A cancel request records the
					// key being scanned in LastBreakPath and returns true, so the caller must tell
					// it apart from a match by looking at the context.
					if( Win32.GetTickCount() - found_context.last_refresh_time > 50 )
						if( found_context.fProgress != null ) {
							found_context.last_refresh_time = Win32.GetTickCount();
							b = false;
							found_context.fProgress(found_context, out b);
							if( b ) {
								found_context.LastBreakPath = key;
								return true;
							}
						}
					// Gives the child its share before recursing. The child path has no leading
					// backslash when key is empty; for example, "" and HKEY_USERS give HKEY_USERS.
					found_context.progress_delta = progress_delta;
					if( Find( ( key.Length > 0 ? key + @"\" : "" ) + keys[i], path, (byte)(deep+1), ref found_context ) )
						return true;
					// The rest of the resume path is used only for the first child entered, so
					// later siblings are searched in full.
					keys[i] = null;
					path = null;
					cur_direct_path = null;
				}

			}
			catch {
			}

			// Exceptions while walking the subkeys are swallowed and reported as not found.
			return false;
		}

		//=====================================================================

		/// <summary>
		/// Преобразует DWORD-значение в HEX-DEC строку.
		/// </summary>
		public static string UInt32ToHexDecString(uint value)
		{
			// Formats eight uppercase, zero-padded hex digits, then three spaces, the decimal
			// value and " d". For example, 255 gives 000000FF   255 d.
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("{0:X8}",value);
			return sb.ToString().Replace("  ", " 0") + "   " + value.ToString() + " d";
		}

		/// <summary>
		/// Функция для преобразования HEX-DEC строки в DWORD-значение.
		/// </summary>
		public static uint HexDecStringToUInt32(string text)
		{
			// Accepts either 0x followed by hex digits, with everything from the first space on
			// dropped, or a plain decimal number. Null, empty text and any parse error give 0. For
			// example, 0x000000FF   255 d gives 255, and 42 gives 42.
			if( text == null || text.Length == 0 )
				return 0;

			try {
				if( FastString.StartWith(text,"0x") ) {
					text = text.Substring( 2 );
					int l = text.IndexOf( ' ' );
					if( l >= 0 ) text = text.Substring(0,l);
					return UInt32.Parse(text, System.Globalization.NumberStyles.HexNumber);
				}
				return UInt32.Parse( text );
			}
			catch {
				return 0;
			}
		}

		/// <summary>
		/// Функция для преобразования последовательности байтов в HEX-строку.
		/// </summary>
		public static string BytesToHexString(byte[] bytes)
		{
			if( bytes == null )
				return "";
			try {
				// Each byte becomes two uppercase hex digits with no separator. A null array gives
				// an empty string.
				StringBuilder sb = new StringBuilder();
				int i;
				for( i = 0; i < bytes.Length; i++ )
					sb.AppendFormat("{0:X2}",bytes[i]);
				string result = sb.ToString();
				FastString.Replace(result, ' ', '0');
				FastString.Replace(result, ',', ' ');
				return result;
			}
			catch {
				return "";
			}
		}

		/// <summary>
		/// Функция для преобразования HEX-строки в массив байтов.
		/// </summary>
		public static byte[] HexStringToBytes(string text)
		{
			// The text is uppercased and only hex digits are kept, so spaces, commas and other
			// separators are ignored. Pairs of digits become bytes, and a lone last digit is
			// padded with 0. For example, 1a 2 becomes 1A2, giving {0x1A, 0x20}.
			if( text == null || text.Length == 0 ) return new byte[0];
			string temp = "";
			text = text.ToUpper();
			for( int i = 0; i < text.Length; i++ )
				if( text[i] >= '0' && text[i] <= '9' || text[i] == 'A'||text[i] == 'B'||
					text[i] == 'C'||text[i] == 'D'||text[i] == 'E'||text[i] == 'F' )
					temp += text[i].ToString();

			text = temp;
			if( text.Length == 0 ) return new byte[0];

			try {
				// (length + 1) / 2 leaves room for that padded last byte.
				byte[] b = new byte[(text.Length+1)/2];
				for( int i = 0; i < text.Length; i += 2 )
				{
					string t;
					if( i+1 < text.Length )
						t = text.Substring(i,2);
					else t = text.Substring(i,1) + "0";
					try {
						b[i/2] = Byte.Parse(t, System.Globalization.NumberStyles.HexNumber);
					}
					catch {
						// A pair that fails to parse stops the loop and leaves the remaining bytes
						// zero.
						break;
					}
				}
				return b;
			}
			catch {
				return new byte[0];
			}
		}



		/// <summary>
		/// Функция для преобразования массива строк в одну строку.
		/// </summary>
		public static string StringMassToString(string[] so)
		{
			if( so == null )
				return "";
			try {
				// Joins the elements with the two characters backslash and zero, since the
				// verbatim string holds no NUL character. For example, {"a","b"} gives the four
				// characters a\0b.
				return string.Join( @"\0", so );
			}
			catch {
				return "";
			}
		}


		/// <summary>
		/// Функция для преобразования одной строки в массив строк.
		/// </summary>
		public static string[] StringToStringMass(string so)
		{
			if( so == null || so.Length == 0 )
				return new string[0];
			// Each backslash-zero pair is first shortened to a single backslash, and the text is
			// then split only on newline characters. Empty or null input gives an empty array.
			so = so.Replace( @"\0", @"\" );
			try {
				return so.Split( new char[]{ '\n' } );
			}
			catch {
				return new string[0];
			}
		}

		//=====================================================================

		static System.Security.Principal.WindowsImpersonationContext imp = null;
		/// <summary>
		/// Impersonation state shared by Authenticate and UnAuthenticate. Only one impersonation
		/// can be active at a time, and Authenticate ends the previous one first.
		/// </summary>
		static IntPtr tokenHandle = new IntPtr(0), tokenDuplicate = new IntPtr(0);

		/// <summary>
		/// Функция, пытающаяся произвести установку связи.
		/// </summary>
		/// <param name="hostname">Хост, с которым устанавливается связь.</param>
		/// <param name="username_domainuser">Имя пользователя в форме ... + '\\' + <имя пользователя>.
		/// Или просто имя пользователя.</param>
		/// <param name="password">Пароль доступа</param>
		/// <returns>Удалось ли установить связь.</returns>
		public static bool Authenticate(string hostname, string username_domainuser, string password)
		{
			// Ending any earlier impersonation first stops the static token fields from being
			// overwritten while their handles are still open.
			UnAuthenticate();

			if( username_domainuser == null || username_domainuser.Length == 0 )
				return false;

			tokenHandle = new IntPtr(0);
			tokenDuplicate = new IntPtr(0);

			try
			{
				string domain = GetDomain_DomainUser(username_domainuser);
				string user = GetUser_DomainUser(username_domainuser);
				string pwd = password;
				tokenHandle = IntPtr.Zero;
				tokenDuplicate = IntPtr.Zero;
				// Вызываем LogonUser
				bool returnValue = LogonUser(user, domain, pwd,
					2, // LOGON32_LOGON_INTERACTIVE
					0, // LOGON32_PROVIDER_DEFAULT
					ref tokenHandle);
				if (false == returnValue ) {
					return false;
				}

				// Делаем копию токена
				bool retVal = DuplicateToken(tokenHandle, 2, ref tokenDuplicate);
				// When this fails, only the logon token is open, so only it is closed.
				if(false == retVal) 
				{
					CloseHandle(tokenHandle);
					return false;
				}
				// Создаем экземпляр WindowsIdentity и Имперсонируем пользователя
				WindowsIdentity newId = new WindowsIdentity(tokenDuplicate);
				// Impersonation stays in force on this thread until UnAuthenticate calls Undo, and
				// both token handles stay open until then.
				imp = newId.Impersonate();
			}
			catch (Exception) 
			{
				// Any exception releases whatever was opened so far and returns false.
				UnAuthenticate();
				return false;
			} 
			return true;
		}

		/// <summary>
		/// Функция, освобождающая установленную связь.
		/// </summary>
		public static void UnAuthenticate()
		{
			// Each step checks for a null context or a zero handle, so this can be called when
			// nothing is active. The thread identity is reverted before the tokens are closed.
			if( imp != null )
				imp.Undo();
			imp = null;

			if( tokenHandle != IntPtr.Zero )
				CloseHandle(tokenHandle);
			tokenHandle = IntPtr.Zero;

			if( tokenDuplicate != IntPtr.Zero )
				CloseHandle(tokenDuplicate);
			tokenDuplicate = IntPtr.Zero;
		}

		public static string GetUser_DomainUser( string domain_user )
		{
			int i = domain_user.IndexOf( '\\', 0 );
			if( i > 0 )
				return domain_user.Substring(i+1);

			i = domain_user.IndexOf( '@', 0 );
			if( i < 0 )
				return domain_user;
			return domain_user.Substring(0,i);
		}

		public static string GetDomain_DomainUser( string domain_user )
		{
			int i = domain_user.IndexOf( '\\', 0 );
			if( i > 0 )
				return domain_user.Substring(0,i);

			i = domain_user.IndexOf( '@', 0 );
			if( i < 0 )
				return "";
			return domain_user.Substring(i+1);
		}

	}
}
