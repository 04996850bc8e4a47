/*
 * Connects to the ROOT\CIMV2 WMI namespace of remote hosts, turns WQL results into text records,
 * and merges or compares record lists by key. ConnectToWMI resolves the host through BaseNetwork,
 * then tries credentials stored for the host, the current account, a general stored credential and
 * finally a dialog. Each connected scope is cached under the hash of the lower-cased host name.
 * Static fields shared by all callers remember the last failing host and its message for 5
 * seconds, and the cache is dropped when no connection was attempted for 10 seconds. Callers get a
 * scope first and pass it to GetObjectList, while MergeList and IsEqualLists work on the resulting
 * record strings.
 */
using System;
using System.Collections;
using System.DirectoryServices;
using System.Management;
using System.Threading;
using System.Windows.Forms;
using WorkTracer.Network;
using WorkTracer.Windows.Forms;

namespace WorkTracer.Windows.WMI
{
	/// <summary>
	/// ホストのWMI接続コマンド集
	/// </summary>
	public class WMICommon
	{
		/// <summary>
		/// プログレスバーを表示する形式をとる処理メソッドです。
		/// このメソッドを使用する場合、引数に渡す処理メソッドは、
		/// このメソッドと同じ引数リストと戻り値を持ったメソッドにす
		/// る必要があります。
		/// </summary>
		/// <param name="scope">現在のスコープ</param>
		/// <param name="percent">現在の進捗(1.0~-1.0)    -1.0で無限ループプログレスバーの開始</param>
		/// <param name="bNext">次の処理に移るか(基本的にはtrueに)</param>
		/// <param name="obj">外部から渡されるオブジェクト</param>
		public delegate void ProgressHandle(ManagementScope scope, float percent, out bool bNext, object obj);
		/// <summary>
		/// ManagementScopeの接続キャッシュです
		/// </summary>
		private static Hashtable ManagementScopeCacheList = new Hashtable();
		/// <summary>
		/// Tick count stamped at the start of every full ConnectToWMI call; it drives the 10-second
		/// cache expiry.
		/// </summary>
		private static uint WMIConnectionErrorTimer = 0;
		/// <summary>
		/// Host of the most recent failure; its message is kept in WMIConnectionErrorDetail.
		/// </summary>
		private static string WMIConnectionError = null;
		private static string WMIConnectionErrorDetail = null;
		/// <summary>
		/// Tick count of that failure; 0 means no failure is recorded, and a failure older than
		/// 5000 ms is cleared at the next check.
		/// </summary>
		private static uint WMIConnectionTimer = 0;
		/// <summary>
		/// Whether the recorded failure showed WMI missing on the host; it is replayed to callers
		/// while the failure is remembered.
		/// </summary>
		private static bool WMIConnectionIsNotExistWMI = false;
		/// <summary>
		/// 各ホストでキャッシュしていた接続をリセットさせます。
		/// </summary>
		public static void ResetConnectionCache()
		{
			// Clears the failure record as well as the cache, so the next ConnectToWMI tries the
			// host again instead of replaying an old error.
			WMIConnectionError = null;
			WMIConnectionErrorDetail = null;
			WMIConnectionTimer = 0;
			WMIConnectionErrorTimer = 0;
			ManagementScopeCacheList.Clear();
		}
		/// <summary>
		/// 対象ホストのWMI接続を取得します。
		/// </summary>
		/// <param name="parent">失敗したであろうコントロール</param>
		/// <param name="host">対象ホストのホスト名または、接続用のホスト名を指定します</param>
		/// <returns>ManagementScopeオブジェクト</returns>
		public static ManagementScopeEx ConnectToWMI(Control parent, string host)
		{
			string errorMessage = null;
			// The message is shown only when set; when a user cancels the credential dialog it
			// stays null, so nothing is shown.
			ManagementScopeEx scope = ConnectToWMI(parent, host, out errorMessage);
			if (errorMessage != null) {
				MessagesStream.ShowMessageError(parent, errorMessage, ConstResource.FormTitle + "  " + host, parent == null);
			}
			return scope;
		}
		/// <summary>
		/// 接続試行中のホスト
		/// </summary>
		private static string busyHost = null;
		/// <summary>
		/// 対象ホストに接続したことのあるホストかどうか
		/// </summary>
		/// <param name="host">対象とするホスト名</param>
		/// <returns>接続したことのない場合はfalseを返す。
		/// ただし、キャッシュが古くなっている場合は、
		/// falseを常に返します。</returns>
		public static bool IsExistConnectToWMI(string host)
		{
			// Mirrors ConnectToWMI's expiry without touching the cache: after more than 10000 ms
			// since the last attempt that call would discard the cache, so false is returned.
			// unchecked keeps the tick difference right when the counter wraps, and before any
			// attempt the timer is 0.
			if (unchecked(Win32.GetTickCount() - WMIConnectionErrorTimer) > 10000) {
				return false;
			}
			
			// Unlike the cache check, this step clears the shared failure record, so a mere query
			// can reset that state.
			if (unchecked(Win32.GetTickCount() - WMIConnectionTimer) > 5000) {
				WMIConnectionError = null;
				WMIConnectionErrorDetail = null;
				WMIConnectionTimer = 0;
				
				WMIConnectionIsNotExistWMI = false;
			}
			// A failure for this host within the last 5 seconds counts as not connected, even if a
			// scope is cached.
			if (WMIConnectionError != null && WMIConnectionError == host && WMIConnectionTimer > 0) {
				return false;
			}
			if (ManagementScopeCacheList.Contains(host.ToLower().GetHashCode())) {
				return true;
			}
			return false;
		}
		/// <summary>
		/// 対象ホストのWMI接続を取得します。
		/// </summary>
		/// <param name="parent">失敗したであろうコントロール</param>
		/// <param name="host">対象ホストのホスト名または、接続用のホスト名を指定します</param>
		/// <param name="ErrorMessage">失敗したときのエラー原因</param>
		/// <returns>ManagementScopeオブジェクト</returns>
		public static ManagementScopeEx ConnectToWMI(Control parent, string host, out string ErrorMessage)
		{
			bool IsNotExistWMI = false;
			return ConnectToWMI(parent, host, out ErrorMessage, out IsNotExistWMI);
		}
		/// <summary>
		/// 対象ホストのWMI接続を取得します。
		/// </summary>
		/// <param name="parent">失敗したであろうコントロール</param>
		/// <param name="host">対象ホストのホスト名または、接続用のホスト名を指定します</param>
		/// <param name="erroder">失敗したときのエラー原因</param>
		/// <param name="IsNotExistWMI">対象ホストにWMIが存在しないかどうかを返します</param>
		/// <returns>ManagementScopeオブジェクト</returns>
		public static ManagementScopeEx ConnectToWMI(Control parent, string host, out string erroder, out bool IsNotExistWMI)
		{
			// The out values start cleared. The finally block may still rewrite them after a
			// return, and because out parameters are references, the caller sees those changes.
			erroder = null;
			IsNotExistWMI = false;
			// A call with a parent control counts as interactive and always discards cached scopes
			// and remembered failures first.
			if (parent != null) {
				ResetConnectionCache();
			}
			
			string ip = host;
			string lastIp = "";
			try {
				if (unchecked(Win32.GetTickCount() - WMIConnectionErrorTimer) > 10000) {
					ManagementScopeCacheList.Clear();
				}
				WMIConnectionErrorTimer = Win32.GetTickCount();
				// Waits in 100 ms steps, up to 5000 times (about 500 seconds), while another call
				// is connecting to the same host; calls for other hosts don't wait. A set exit
				// flag ends the wait with null.
				for (int ii=0;ii<50 * 100;ii++) {
					if (busyHost == null || host != busyHost) {
						break;
					}
					if (Process.IsRequiredExit) {
						return null;
					}
					System.Threading.Thread.Sleep(100);
				}
				// Claimed before any later return, so the finally block's reset of busyHost frees
				// waiting callers on every path.
				busyHost = host;
			
				// Failures older than 5000 ms are forgotten, so the host is tried again.
				if (unchecked(Win32.GetTickCount() - WMIConnectionTimer) > 5000) {
					WMIConnectionError = null;
					WMIConnectionErrorDetail = null;
					WMIConnectionTimer = 0;
					WMIConnectionIsNotExistWMI = false;
				}
				// Replays the remembered failure without connecting and restamps its time, so
				// repeated calls keep extending the 5-second window.
				if (WMIConnectionError != null && WMIConnectionError == host && WMIConnectionTimer > 0) {
					WMIConnectionTimer = Win32.GetTickCount();
					erroder = WMIConnectionErrorDetail;
					IsNotExistWMI = WMIConnectionIsNotExistWMI;
					lastIp = MessagesResource.ServerAlreadyCheckterFailed;
					return null;
				}
				// Keys are the hash of the lower-cased name, so HOST and host share one entry.
				int key = host.ToLower().GetHashCode();
				if (ManagementScopeCacheList.Contains(key)) {
					try {
						ManagementScopeEx scope2 = ManagementScopeCacheList[key] as ManagementScopeEx;
						// A cached scope is reused only while it reports a connection; otherwise
						// it is removed below and a new one is built.
						if (scope2 != null && scope2.IsConnected) {
							return scope2;
						}
					}catch{}
				}
				try {
					if (ManagementScopeCacheList.Contains(key)) {
						ManagementScopeCacheList.Remove(key);
					}
				}catch{}
				string UserName = null;
	    		string Password = null;
	    		ManagementScopeEx scope = null;
				// IsHostOnline also supplies the address used in the WMI path; an offline host is
				// recorded as a failure with BadHost1.
				if (BaseNetwork.IsHostOnline(host, out ip) == false) {
					scope = null;
					erroder = MessagesResource.BadHost1;
					WMIConnectionError = host;
					WMIConnectionTimer = Win32.GetTickCount();
					WMIConnectionErrorDetail = erroder;
					lastIp = MessagesResource.CheckterFailedByCheckterFailed;
					return null;
				}

				// Exceptions that the individual attempts below don't catch are logged, recorded
				// as the host's failure and turned into a null result.
				try {
				// 事前取得
				if (Kernel.GetUserPassword(host, out UserName, out Password)) {
				    // 対象ホストのユーザー名とパスワードの組み合わせがあった場合
					try {
						// First attempt, with credentials stored for this host. If Connect returns
						// without connecting, scope becomes null and the next attempt runs.
						scope = new ManagementScopeEx(@"\\" + ip + @"\ROOT\CIMV2", UserName, Password);
						scope.WSName = host;
		    			scope.Connect();
		    			if (!scope.IsConnected) scope = null;
		    		}catch (Exception ex) {
		    			scope = null;
		    			if (ex.InnerException != null && ex.InnerException.Message != null) {
		    				erroder = ex.InnerException.Message;
		    			}else{
		    				erroder = ex.Message;
		    			}
		    			WMIConnectionError = host;
		    			WMIConnectionTimer = Win32.GetTickCount();
		    			WMIConnectionErrorDetail = erroder;
		    			// A message containing the WMIdoesnotexist marker ends the whole call,
		    			// because other credentials are not tried; only this attempt also sets
		    			// both IsNotExistWMI flags directly.
		    			if (erroder.IndexOf(MessagesResource.WMIdoesnotexist) >= 0) {
		    				IsNotExistWMI = true;
		    				WMIConnectionIsNotExistWMI = true;
		    				lastIp = MessagesResource.CheckterFailedByWMI;
		    				return null;
		    			}
		    		}
				}
				
				if (Process.IsRequiredExit) {
					return null;
				}
				
    			if (scope == null) {
    				// 自分のユーザー名とパスワードで接続
    				try {
						// Reached when the host has no stored credentials or the first attempt
						// failed without the WMI marker.
						scope = new ManagementScopeEx(@"\\" + ip + @"\ROOT\CIMV2");
						scope.WSName = host;
		    			scope.Connect();
		    			if (!scope.IsConnected) scope = null;
		    		}catch (Exception ex) {
		    			scope = null;
		    			if (ex.InnerException != null && ex.InnerException.Message != null) {
		    				erroder = ex.InnerException.Message;
		    			}else{
		    				erroder = ex.Message;
		    			}
		    			WMIConnectionError = host;
		    			WMIConnectionTimer = Win32.GetTickCount();
		    			WMIConnectionErrorDetail = erroder;
		    			if (erroder.IndexOf(MessagesResource.WMIdoesnotexist) >= 0) {
		    				lastIp = MessagesResource.CheckterFailedByWMI;
		    				return null;
		    			}
		    		}
    			}
				
				if (Process.IsRequiredExit) {
					return null;
				}
				
    			if (scope == null) {
				    // Third attempt, with the credential Kernel returns for an empty host name.
				    // UserName is overwritten here, so the name from the first attempt is kept in
				    // BackUserName for the comparison.
				    var BackUserName = UserName;
	  				if (Kernel.GetUserPassword("", out UserName, out Password)) {
					    // 何らかの方法でユーザー名とパスワードを取得
					    
					    /// すでに試したものとユーザー名が一致している場合は、接続を試みない
					    if (BackUserName == null || UserName == null || BackUserName != UserName) {
						    try {
	    						scope = new ManagementScopeEx(@"\\" + ip + @"\ROOT\CIMV2", UserName, Password);
	    						scope.WSName = host;
	    						scope.Connect();
	    						if (!scope.IsConnected) scope = null;
	    					}catch (Exception ex) {
	    						scope = null;
	    						if (ex.InnerException != null && ex.InnerException.Message != null) {
	    							erroder = ex.InnerException.Message;
	    						}else{
	    							erroder = ex.Message;
	    						}
	    						WMIConnectionError = host;
	    						WMIConnectionTimer = Win32.GetTickCount();
	    						WMIConnectionErrorDetail = erroder;
	    						if (erroder.IndexOf(MessagesResource.WMIdoesnotexist) >= 0) {
	    							lastIp = MessagesResource.CheckterFailedByWMI;
    								return null;
	    						}
	    					}
					    }
				    }
    			}

				if (Process.IsRequiredExit) {
					return null;
				}
				
    			// The dialog is shown only for a visible parent whose top-left corner lies within
    			// the virtual screen's width and height. For example, a form at X = -10 is skipped
    			// and the call returns null.
    			if (scope == null && parent != null && parent.Visible) {
    				if (parent.Location.X >= 0) {
    					if (parent.Location.Y >= 0) {
    						if (parent.Location.X < SystemInformation.VirtualScreen.Width) {
    							if (parent.Location.Y < SystemInformation.VirtualScreen.Height) {
						    		// ユーザー名とパスワードを取得するためのフォーム
						    		DlgUserPassword dlg = new DlgUserPassword();
						    		dlg.Text = ConstResource.FormTitle + "  " + host + MessagesResource.User;
						    		// Cancelling records a failure with a null message, so for the
						    		// next 5 seconds calls without a parent get null with no
						    		// message.
						    		if (dlg.ShowDialog(parent) != DialogResult.OK) {
									    erroder = null;
									    WMIConnectionError = host;
									    WMIConnectionTimer = Win32.GetTickCount();
									    WMIConnectionErrorDetail = erroder;
						    			lastIp = MessagesResource.CheckterRefuss;
						    			return null;
						    		}
						    		UserName = dlg.UserName; Password = dlg.Password;
						    		scope = new ManagementScopeEx(@"\\" + ip + @"\ROOT\CIMV2", UserName, Password);
						    		scope.WSName = host;
						    		try {
		    							// Unlike the earlier attempts, an exception here ends the
		    							// call at once, without checking for the WMI marker.
		    							scope.Connect();
		    							if (!scope.IsConnected) scope = null;
		    						}catch (Exception ex) {
		    							if (ex.InnerException != null && ex.InnerException.Message != null) {
		    								erroder = ex.InnerException.Message;
		    							}else{
		    								erroder = ex.Message;
		    							}
		    							WMIConnectionError = host;
		    							WMIConnectionTimer = Win32.GetTickCount();
		    							WMIConnectionErrorDetail = erroder;
		    							lastIp = MessagesResource.CheckterFailedByConnect;
		    							return null;
		    						}
		    						/// 接続に成功すれば、対象ホストのユーザー名とパスワードの組み合わせを記憶させる
						    		if (scope != null && scope.IsConnected) {
						    			Kernel.SetUserPassword(host, UserName, Password);
						    		}
    							}
    						}
    					}
    				}
    			}

	    		// Success clears the remembered failure and stores the scope under the host's key,
	    		// replacing any earlier entry. When scope is null, the failure set by the last
	    		// attempt stays recorded.
	    		try {
    				if (scope != null) {
    					erroder = null;
    					WMIConnectionError = null;
    					WMIConnectionTimer = 0;
    					WMIConnectionErrorDetail = null;
						if (ManagementScopeCacheList.Contains(key)) {
							ManagementScopeCacheList.Remove(key);
						}
	    				ManagementScopeCacheList.Add(key, scope);
    				}
	    		}catch{}
	    		if (lastIp != null) {
	    			lastIp = null;
	    		}
	    		/// 戻りの時は取得したスコープを返す
	    		/// 対象ホストのユーザー名とパスワードの組み合わせがわからないとき
				/// もしくは接続に失敗したときは、nullを返す
	    		return scope;
    		}catch (Exception ex) {
    			// Logged before the message is taken, preferring the inner exception's text.
    			MessagesStream.Exception(ex);
    			if (ex.InnerException != null && ex.InnerException.Message != null) {
    				erroder = ex.InnerException.Message;
    			}else{
    				erroder = ex.Message;
    			}
    			WMIConnectionError = host;
    			WMIConnectionTimer = Win32.GetTickCount();
    			WMIConnectionErrorDetail = erroder;
    			lastIp = MessagesResource.CheckterFailedByException;
    			return null;
    		}
		}finally{
			// Runs on every exit path, including early returns, and frees the host for waiting
			// callers.
			busyHost = null;
			// Here the flags are set only when the message equals one of these resource strings
			// exactly; a message that merely contains the WMIdoesnotexist marker is handled in the
			// attempts above.
			if (erroder != null && (erroder == MessagesResource.CheckterFailedByWMI || erroder == MessagesResource.WMIdoesnotexist)) {
				IsNotExistWMI = true;
				WMIConnectionIsNotExistWMI = true;
			}
			// Messages containing the ErrorCode marker get the help text appended here. The stored
			// WMIConnectionErrorDetail lacks it, so a replayed message gets it appended again.
			if (erroder != null && erroder.IndexOf(MessagesResource.ErrorCode) >= 0) {
				erroder = erroder + "\r\nホスト名 : " + MessagesResource.ErrorCodeHelp + "  " + MessagesResource.Ver126;
			}
		}
		}
		/// <summary>
		/// WQLの結果を、オブジェクトごとに「プロパティ名=値」の行からなるレコードにして返します。
		/// 配列の値は「,」で結合します(バイト配列は除く)。
		/// </summary>
		/// <param name="scope">現在のスコープ</param>
		/// <param name="query">WQL</param>
		/// <param name="list">レコードの一覧</param>
		/// <param name="error">失敗したときのエラー原因</param>
		/// <param name="progress">進捗の通知先(nullも可)</param>
		/// <param name="obj">進捗の通知先に渡すオブジェクト</param>
		/// <returns>取得できた場合はtrue</returns>
		public static bool GetObjectList(ManagementScope scope, string query, out string[] list, out string error, ProgressHandle progress, object obj)
		{
			// A null scope returns false with both out values still null.
			list = null;
			error = null;
			if (scope == null) {
				return false;
			}
			try {
				using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, new ObjectQuery(query))) {
					ManagementObjectCollection objects = searcher.Get();
					// The total is used only to scale the progress fraction.
					int count = objects.Count;
					int index = 0;
					ArrayList records = new ArrayList();
					foreach (ManagementObject mo in objects) {
						string record = "";
						foreach (PropertyData property in mo.Properties) {
							object value = property.Value;
							// Null values and byte arrays are left out of the record entirely.
							if (value == null || value is byte[]) {
								continue;
							}
							string text;
							// Other arrays become one comma-joined value, e.g. {1,2,3} gives
							// "1,2,3"; Convert.ToString turns a null element into an empty string.
							if (value is Array) {
								ArrayList items = new ArrayList();
								foreach (object item in (Array)value) {
									items.Add(Convert.ToString(item));
								}
								text = string.Join(",", (string[])items.ToArray(typeof(string)));
							}else{
								text = value.ToString();
							}
							// Empty text is dropped, and line breaks inside a value become spaces
							// so that each property stays on its own line.
							if (text.Length > 0) {
								record += property.Name + "=" + text.Replace('\n', ' ').Replace('\r', ' ') + "\n";
							}
						}
						// An object with no usable properties still adds an empty record, so there
						// is one record per object.
						records.Add(record);
						index++;
						if (progress != null) {
							bool cancel = false;
							// The fraction is index divided by count, with count at least 1, so
							// the third of four objects reports 0.75. A true out value stops the
							// loop, but the records gathered so far are still returned with true.
							progress(scope, (float)index / Math.Max(count, 1), out cancel, obj);
							if (cancel) {
								break;
							}
						}
						// The exit flag instead returns false and leaves list null, throwing away
						// the records.
						if (Process.IsRequiredExit) {
							return false;
						}
					}
					list = (string[])records.ToArray(typeof(string));
					return true;
				}
			}catch (Exception ex) {
				// The inner exception's message is preferred when there is one.
				if (ex.InnerException != null) {
					error = ex.InnerException.Message;
				}else{
					error = ex.Message;
				}
				return false;
			}
		}
		/// <summary>
		/// ２つの配列を結合して一つの重複した無い配列を作る
		/// </summary>
		/// <param name="RequirementKeyDatas">Measurementsに被りを判断するキー群[nullの場合は項目全体で比較されます]</param>
		/// <param name="Measurements">被らないかチェックする配列</param>
		/// <param name="Datas">被ることのない配列</param>
		/// <param name="Err">ログ出力に用いるエラー種別[nullの場合はログを出力しません]</param>
		/// <param name="ErrorHeader">Datasにのみある行をログ出力するときの先頭文字列</param>
		/// <param name="ErrorInfo">Measurementsにのみある行をログ出力するときの先頭文字列</param>
		/// <returns>被ることを排除したものを一つにした配列</returns>
		public static String[] MergeList(string[] RequirementKeyDatas, string[] Measurements, string[] Datas, bool IsLogDisp, string Err, string ErrorHeader, string ErrorInfo)
		{
			// An empty side returns the other array itself, untouched: no header removal, no
			// HeaderOK and no logging.
			if (Measurements == null || Measurements.Length == 0) {
				return Datas;
			}
			if (Datas == null || Datas.Length == 0) {
				return Measurements;
			}
			ArrayList list = new ArrayList();
			string[] data = null;
			data = Datas;
			// First pass: each non-empty measurement row gets a key and is paired with the first
			// data row that has the same key.
			for (int ii=0;ii<Measurements.Length;ii++) {
				if (!FastString.IsEmpty(Measurements[ii])) {
				    string value1 = Measurements[ii];
					string key1 = "";
					// With key names given, the key joins those fields' values. A field named
					// MessagesResource.Err is left out when Err equals MessagesResource.Err and
					// the row's QuotedPrintable field is "01" or QuotedPrintable2.
					if (RequirementKeyDatas != null) {
						foreach (string key in RequirementKeyDatas) {
							if (!(Err == MessagesResource.Err) || !(key == MessagesResource.Err) || !(Tools.GetValueFromSprList(Measurements[ii], MessagesResource.QuotedPrintable) == "01" || Tools.GetValueFromSprList(Measurements[ii], MessagesResource.QuotedPrintable) == MessagesResource.QuotedPrintable2)) {
								key1 += Tools.GetValueFromSprList(value1, key);
							}
						}
					}else{
						// Without key names, the key joins every token of the row split on
						// ApplicationSpace characters, except tokens containing the OS or Name
						// markers.
						string[] keys = value1.Split(CommonResourceBase.ApplicationSpace.ToCharArray());
						foreach (string key in keys) {
							if (!string.IsNullOrEmpty(key) && !key.Contains(UserInterfaceResource.OS) && !key.Contains(UserInterfaceResource.Name)) {
								key1 += key;
							}
						}
					}
					// Rows whose key comes out empty are dropped from the result.
					if (!FastString.IsEmpty(key1)) {
					    bool flag = false;
					    for (int jj=0;jj<Datas.Length;jj++) {
							if (!FastString.IsEmpty(Datas[jj])) {
							    string key2 = "";
								if (RequirementKeyDatas != null) {
									foreach (string key in RequirementKeyDatas) {
										if (!(Err == MessagesResource.Err) || !(key == MessagesResource.Err) || !(Tools.GetValueFromSprList(Datas[jj], MessagesResource.QuotedPrintable) == "01" || Tools.GetValueFromSprList(Datas[jj], MessagesResource.QuotedPrintable) == MessagesResource.QuotedPrintable2)) {
											key2 += Tools.GetValueFromSprList(Datas[jj], key);
										}
									}
								}else{
									string[] keys = Datas[jj].Split(CommonResourceBase.ApplicationSpace.ToCharArray());
									foreach (string key in keys) {
										if (!string.IsNullOrEmpty(key) && !key.Contains(UserInterfaceResource.OS) && !key.Contains(UserInterfaceResource.Name)) {
											key2 += key;
										}
									}
								}
							    // A match keeps the data row, not the measurement. Its mirror
							    // headers are removed, the measurement's ClientId replaces its own
							    // when present, and a doubled mirrorDir1 is collapsed. Two
							    // measurements that match one data row add it twice.
							    if (!FastString.IsEmpty(key2) && key1 == key2) {
							    	string data2 = Datas[jj];
									data2 = data2.Replace(ConstResource.MirrorHeader0, "").Replace(ConstResource.MirrorHeader1, "");
						    		string ClientId = Tools.GetValueFromSprList(Measurements[ii], UserInterfaceResource.ClientId);
						    		if (!FastString.IsEmpty(ClientId)) {
										data2 = Tools.SetValueToSprList(data2, UserInterfaceResource.ClientId, ClientId);
						    		}
					    			data2 = data2.Replace(ConstResource.mirrorDir1 + ConstResource.mirrorDir1, ConstResource.mirrorDir1);
					    			flag = true;
									list.Add(data2);
									break;
							    }
							}
						}
						// An unmatched measurement is kept only if its Conclusion is missing or,
						// lower-cased, differs from ConstResource.OK. Then HeaderOK is appended
						// and, when Err is set, the row is logged with ErrorInfo.
						if (!flag) {
				    		string addString = Measurements[ii];
				    		string Conclusion = Tools.GetValueFromSprList(addString, UserInterfaceResource.Conclusion, '\n');
				    		if (Conclusion == null || Conclusion.ToLower() != ConstResource.OK) {
				    			addString += ConstResource.HeaderOK;
				    			if (Err != null) {
									// The log line names the row by its Date field, or by its Host
									// field when Date is empty.
									string addLine = Tools.GetValueFromSprList(addString, UserInterfaceResource.Date, '\n');
									if (FastString.IsEmpty(addLine)) {
								        addLine = Tools.GetValueFromSprList(addString, UserInterfaceResource.Host, '\n');
									}
				        			string PID = Tools.GetValueFromSprList(addString, UserInterfaceResource.PID, '\n'); if (PID != null) PID = PID.ToLower();
				        			string BID = Tools.GetValueFromSprList(addString, UserInterfaceResource.BID, '\n');
				        			string code_s = Tools.GetValueFromSprList(addString, UserInterfaceResource.Code, '\n');
				        			// A missing or non-numeric Code is logged as 0.
				        			int code = 0;
				        			try {
				        				code = int.Parse(code_s);
				        			}catch{}
									MessagesStream.LogMessage(code, PID, Err, ErrorInfo + "  " + addLine + "", BID);
				    			}
				    			// Only MirrorHeader0 is removed here, while matched rows lose both
				    			// headers.
				    			addString = addString.Replace(ConstResource.MirrorHeader0, "");
				    			addString = addString.Replace(ConstResource.mirrorDir1 + ConstResource.mirrorDir1, ConstResource.mirrorDir1);
								list.Add(addString);
				    		}
						}
					}
				}
			}
		    // Second pass: data rows whose key matches no measurement are added; matched rows were
		    // already added in the first pass.
		    for (int jj=0;jj<Datas.Length;jj++) {
				if (!FastString.IsEmpty(Datas[jj])) {
				    string key2 = "";
					if (RequirementKeyDatas != null) {
						foreach (string key in RequirementKeyDatas) {
							if (!(Err == MessagesResource.Err) || !(key == MessagesResource.Err) || !(Tools.GetValueFromSprList(Datas[jj], MessagesResource.QuotedPrintable) == "01" || Tools.GetValueFromSprList(Datas[jj], MessagesResource.QuotedPrintable) == MessagesResource.QuotedPrintable2)) {
								key2 += Tools.GetValueFromSprList(Datas[jj], key);
							}
						}
					}else{
						string[] keys = Datas[jj].Split(CommonResourceBase.ApplicationSpace.ToCharArray());
						foreach (string key in keys) {
							if (!string.IsNullOrEmpty(key) && !key.Contains(UserInterfaceResource.OS) && !key.Contains(UserInterfaceResource.Name)) {
								key2 += key;
							}
						}
					}
					if (!FastString.IsEmpty(key2)) {
					    bool flag = false;
					    for (int ii=0;ii<Measurements.Length;ii++) {
							if (!FastString.IsEmpty(Measurements[ii])) {
							    string key1 = "";
								if (RequirementKeyDatas != null) {
									foreach (string key in RequirementKeyDatas) {
										if (!(Err == MessagesResource.Err) || !(key == MessagesResource.Err) || !(Tools.GetValueFromSprList(Measurements[ii], MessagesResource.QuotedPrintable) == "01" || Tools.GetValueFromSprList(Measurements[ii], MessagesResource.QuotedPrintable) == MessagesResource.QuotedPrintable2)) {
											key1 += Tools.GetValueFromSprList(Measurements[ii], key);
										}
									}
								}else{
									string[] keys = Measurements[ii].Split(CommonResourceBase.ApplicationSpace.ToCharArray());
									foreach (string key in keys) {
										if (!string.IsNullOrEmpty(key) && !key.Contains(UserInterfaceResource.OS) && !key.Contains(UserInterfaceResource.Name)) {
											key1 += key;
										}
									}
								}
							    if (!FastString.IsEmpty(key1) && key1 == key2) {
									flag = true;
									break;
							    }
							}
						}
						// Unlike an unmatched measurement, an unmatched data row is always kept.
						// HeaderOK is added only if its Conclusion is not OK, preceded by "\r\n"
						// unless the row already ends in a line feed.
						if (!flag) {
				    		string addString = Datas[jj];
				    		string Conclusion = Tools.GetValueFromSprList(addString, UserInterfaceResource.Conclusion, '\n');
				    		if (Conclusion == null || Conclusion.ToLower() != ConstResource.OK) {
				    			addString += (addString[addString.Length - 1] == '\n' ? ConstResource.HeaderOK : "\r\n" + ConstResource.HeaderOK);
				    		}
				    		// Logged with ErrorHeader whenever Err is set, whatever the
				    		// Conclusion.
				    		if (Err != null) {
								string addLine = Tools.GetValueFromSprList(addString, UserInterfaceResource.Date, '\n');
								if (FastString.IsEmpty(addLine)) {
							        addLine = Tools.GetValueFromSprList(addString, UserInterfaceResource.Host, '\n');
								}
			        			string PID = Tools.GetValueFromSprList(addString, UserInterfaceResource.PID, '\n'); if (PID != null) PID = PID.ToLower();
			        			string BID = Tools.GetValueFromSprList(addString, UserInterfaceResource.BID, '\n');
			        			string code_s = Tools.GetValueFromSprList(addString, UserInterfaceResource.Code, '\n');
			        			int code = 0;
			        			try {
			        				code = int.Parse(code_s);
			        			}catch{}
								MessagesStream.LogMessage(code, PID, Err, ErrorHeader + "  " + addLine + "", BID);
				    		}
							list.Add(addString);
						}
					}
				}
			}
			// The result holds the first-pass rows followed by the unmatched data rows, each in
			// input order.
			if (list != null) {
				data = new string[list.Count];
				for (int ii=0;ii<list.Count;ii++) {
					data[ii] = list[ii].ToString();
				}
			}
		    return data;
		}
		/// <summary>
		/// 2つのリストが互いに同じデータを持っているか調べる
		/// </summary>
		/// <param name="KeyValues">被ると見なすデータのキー</param>
		/// <param name="Input">被るかをみる元リスト</param>
		/// <param name="Checker">被るかどうかを１対１でチェックするリスト</param>
		/// <returns>どちらのデータにも対応するものがあればtrueを返す</returns>
		public static bool IsEqualLists(string[] KeyValues, string[] Input, string[] Checker)
		{
			// An empty Input with rows in Checker gives false; any other case with an empty or
			// null side gives true, e.g. Input {"a"} with a null Checker counts as equal.
			if (Input == null || Input.Length == 0) {
				if (Checker != null && Checker.Length > 0) {
					return false;
				}
			}
			if (Input == null || Input.Length == 0 || Checker == null || Checker.Length == 0) {
				return true;
			}
			// Each Input row with a non-empty key must have a Checker row with the same key, and
			// then the reverse is checked. Rows with empty keys are ignored, and counts are not
			// compared, so {a, a} and {a} are equal.
			for (int ii=0;ii<Input.Length;ii++) {
				if (!string.IsNullOrEmpty(Input[ii])) {
				    string value1 = Input[ii];
					string key1 = null;
					// Keys are built as in MergeList, but without the Err exclusion.
					if (KeyValues != null) {
						foreach (string key in KeyValues) {
							key1 += Tools.GetValueFromSprList(value1, key);
						}
					}else{
						string[] keys = value1.Split(CommonResourceBase.ApplicationSpace.ToCharArray());
						foreach (string key in keys) {
							if (!string.IsNullOrEmpty(key) && !key.Contains(UserInterfaceResource.OS) && !key.Contains(UserInterfaceResource.Name)) {
								key1 += key;
							}
						}
					}
					if (!FastString.IsEmpty(key1)) {
					    bool flag = false;
					    for (int jj=0;jj<Checker.Length;jj++) {
							if (!FastString.IsEmpty(Checker[jj])) {
							    string key2 = "";
								if (KeyValues != null) {
									foreach (string key in KeyValues) {
										key2 += Tools.GetValueFromSprList(Checker[jj], key);
									}
								}else{
									string[] keys = Checker[jj].Split(CommonResourceBase.ApplicationSpace.ToCharArray());
									foreach (string key in keys) {
										if (!string.IsNullOrEmpty(key) && !key.Contains(UserInterfaceResource.OS) && !key.Contains(UserInterfaceResource.Name)) {
											key2 += key;
										}
									}
								}
							    if (!FastString.IsEmpty(key2) && key1 == key2) {
									flag = true;
									break;
							    }
							}
						}
						if (!flag) {
							return false;
						}
					}
				}
			}
		    // Reverse check, so a Checker row missing from Input also gives false.
		    for (int jj=0;jj<Checker.Length;jj++) {
				if (!FastString.IsEmpty(Checker[jj])) {
				    string key2 = "";
					if (KeyValues != null) {
						foreach (string key in KeyValues) {
							key2 += Tools.GetValueFromSprList(Checker[jj], key);
						}
					}else{
						string[] keys = Checker[jj].Split(CommonResourceBase.ApplicationSpace.ToCharArray());
						foreach (string key in keys) {
							if (!string.IsNullOrEmpty(key) && !key.Contains(UserInterfaceResource.OS) && !key.Contains(UserInterfaceResource.Name)) {
								key2 += key;
							}
						}
					}
					if (!FastString.IsEmpty(key2)) {
					    bool flag = false;
					    for (int ii=0;ii<Input.Length;ii++) {
							if (!FastString.IsEmpty(Input[ii])) {
							    string key1 = null;
								if (KeyValues != null) {
									foreach (string key in KeyValues) {
										key1 += Tools.GetValueFromSprList(Input[ii], key);
									}
								}else{
									string[] keys = Input[ii].Split(CommonResourceBase.ApplicationSpace.ToCharArray());
									foreach (string key in keys) {
										if (!string.IsNullOrEmpty(key) && !key.Contains(UserInterfaceResource.OS) && !key.Contains(UserInterfaceResource.Name)) {
											key1 += key;
										}
									}
								}
							    if (!FastString.IsEmpty(key1) && key1 == key2) {
									flag = true;
									break;
							    }
							}
						}
						if (!flag) {
							return false;
						}
					}
				}
			}
			return true;
		}
	}
}
