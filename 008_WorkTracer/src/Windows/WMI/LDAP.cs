using System;
using System.DirectoryServices;
using System.Collections;
using System.Management;
using System.Security.Principal;

namespace WorkTracer.Windows.WMI
{
	/// <summary>
	/// Summary description for LDAP.
	/// </summary>
	public class LDAP
	{
		/// <summary>
		/// Each member is a single bit, so members can be combined and tested with a bitwise AND;
		/// GetUserInfo tests them against the parsed userAccountControl value.
		/// </summary>
		public enum UserFlags
		{
			SCRIPT = 0x0001, // 1
			ACCOUNTDISABLE = 0x0002, // 2
			HOMEDIR_REQUIRED = 0x0008, // 8
			LOCKOUT = 0x0010, // 16
			PASSWD_NOTREQD = 0x0020, // 32
			PASSWD_CANT_CHANGE = 0x0040, // 64
			ENCRYPTED_TEXT_PASSWORD_ALLOWED = 0x0080, // 128
			TEMP_DUPLICATE_ACCOUNT = 0x0100, // 256
			NORMAL_ACCOUNT = 0x0200, // 512
			INTERDOMAIN_TRUST_ACCOUNT = 0x0800, // 2048
			WORKSTATION_TRUST_ACCOUNT = 0x1000, // 4096
			SERVER_TRUST_ACCOUNT = 0x2000, // 8192
			DONT_EXPIRE_PASSWD = 0x10000, // 65536
			MNS_LOGON_ACCOUNT = 0x20000, // 131072
			SMARTCARD_REQUIRED = 0x40000, // 262144
			TRUSTED_FOR_DELEGATION = 0x80000, // 524288
			NOT_DELEGATED = 0x100000, // 1048576
			USE_DES_KEY_ONLY = 0x200000, // 2097152
			DONT_REQUIRE_PREAUTH = 0x400000, // 4194304
			PASSWORD_EXPIRED = 0x800000, // 8388608
			TRUSTED_TO_AUTHENTICATE_FOR_DELEGATION = 0x1000000, // 16777216
		}

		/// <summary>
		/// 指定したユーザフラグが有効かどうかを調べる
		/// </summary>
		public static bool IsFlagEnable(uint flags, UserFlags flag)
		{
			// True when any bit of flag is set in flags. For example, flags 514 (0x202) gives true
			// for ACCOUNTDISABLE (0x2) and false for LOCKOUT (0x10).
			if ((flags & (uint)flag) != 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 列挙可能なオブジェクトを取得
		/// </summary>
		public static IEnumerable GetADsIEnumerable(object value)
		{
			// A plain cast: a null value comes back as null, and a non-null value that does not
			// implement IEnumerable throws InvalidCastException.
			return (IEnumerable)value;
		}

		/// <summary>
		/// ユーザフラグのメッセージ文字列を取得
		/// </summary>
		public static string DecodeUserFlags(uint flags)
		{
			// Starts as null so that the fallback at the end can tell whether any known bit
			// matched; appending to a null string in C# behaves like appending to an empty one.
			string s = null;

			// Bits are tested in ascending order, so the text lists flags from lowest to highest.
			// For example, 0x10200 yields the NORMAL_ACCOUNT text followed by the
			// DONT_EXPIRE_PASSWD text. The verbatim @"\n" appends the two characters backslash and
			// n, not a line break.
			if ((flags & (uint)UserFlags.SCRIPT) != 0)
			{
				s += Tools.毳("スクリプト実行") + @"\n";
			}
			if ((flags & (uint)UserFlags.ACCOUNTDISABLE) != 0)
			{
				s += Tools.毳("アカウント無効") + @"\n";
			}
			if ((flags & (uint)UserFlags.HOMEDIR_REQUIRED) != 0)
			{
				s += Tools.毳("ホームフォルダ必須") + @"\n";
			}
			if ((flags & (uint)UserFlags.LOCKOUT) != 0)
			{
				s += Tools.毳("アカウントのロックアウト") + @"\n";
			}
			if ((flags & (uint)UserFlags.PASSWD_NOTREQD) != 0)
			{
				s += Tools.毳("パスワード不要") + @"\n";
			}
			if ((flags & (uint)UserFlags.PASSWD_CANT_CHANGE) != 0)
			{
				s += Tools.毳("ユーザはパスワードを変更不可") + @"\n";
			}
			if ((flags & (uint)UserFlags.ENCRYPTED_TEXT_PASSWORD_ALLOWED) != 0)
			{
				s += Tools.毳("パスワードを暗号化テキストで保存") + @"\n";
			}
			if ((flags & (uint)UserFlags.TEMP_DUPLICATE_ACCOUNT) != 0)
			{
				s += Tools.毳("その他の（ドメイン）アカウントのデフォルトアカウント") + @"\n";
			}
			if ((flags & (uint)UserFlags.NORMAL_ACCOUNT) != 0)
			{
				s += Tools.毳("デフォルトアカウント") + @"\n";
			}
			if ((flags & (uint)UserFlags.INTERDOMAIN_TRUST_ACCOUNT) != 0)
			{
				s += Tools.毳("パーミッション") + @"\n";
			}
			if ((flags & (uint)UserFlags.WORKSTATION_TRUST_ACCOUNT) != 0)
			{
				s += Tools.毳("ワークステーション") + @"\n";
			}
			if ((flags & (uint)UserFlags.SERVER_TRUST_ACCOUNT) != 0)
			{
				s += Tools.毳("サーバー") + @"\n";
			}
			if ((flags & (uint)UserFlags.DONT_EXPIRE_PASSWD) != 0)
			{
				s += Tools.毳("パスワードは無限") + @"\n";
			}
			if ((flags & (uint)UserFlags.MNS_LOGON_ACCOUNT) != 0)
			{
				s += Tools.毳("MNS ログオンアカウント") + @"\n";
			}
			if ((flags & (uint)UserFlags.SMARTCARD_REQUIRED) != 0)
			{
				s += Tools.毳("SmartCard が必要") + @"\n";
			}
			if ((flags & (uint)UserFlags.TRUSTED_FOR_DELEGATION) != 0)
			{
				s += Tools.毳("他のコンピュータへの委任が有効") + @"\n";
			}
			if ((flags & (uint)UserFlags.NOT_DELEGATED) != 0)
			{
				s += Tools.毳("他のコンピュータへ委任が不可能") + @"\n";
			}
			if ((flags & (uint)UserFlags.USE_DES_KEY_ONLY) != 0)
			{
				s += Tools.毳("DES キーの暗号を有効にする") + @"\n";
			}
			if ((flags & (uint)UserFlags.DONT_REQUIRE_PREAUTH) != 0)
			{
				s += Tools.毳("起動前の認証の使用") + @"\n";
			}
			if ((flags & (uint)UserFlags.PASSWORD_EXPIRED) != 0)
			{
				s += Tools.毳("パスワードの有効期限切れ") + @"\n";
			}
			if ((flags & (uint)UserFlags.TRUSTED_TO_AUTHENTICATE_FOR_DELEGATION) != 0)
			{
				s += Tools.毳("他のコンピュータへの委任するサービスが有効") + @"\n";
			}

			// Reached when no bit known to UserFlags is set, such as 0 or 0x4, and then the
			// decimal number itself is returned, so 0 gives "0".
			if (s == null)
			{
				s = flags.ToString();
			}

			return s;
		}

		/// <summary>
		/// ユーザの情報を取得
		/// </summary>
		public static string GetUserInfo(ManagementScopeEx scope, string userName, out string error_message)
		{
			// Null, empty or missing input returns null with no error message, so callers cannot
			// tell it apart from a user who has no readable properties.
			error_message = null;

			if (scope == null)
			{
				return null;
			}

			if (userName == null)
			{
				return null;
			}

			if (userName.Length == 0)
			{
				return null;
			}

			string re = null;

			if (userName.IndexOf('@') > 0)
			{
				userName = userName.Substring(0, userName.IndexOf('@'));
			}

			if (userName.IndexOf('\\') > 0)
			{
				userName = userName.Substring(userName.IndexOf('\\') + 1);
			}

			try
			{
				bool found = false;
				DirectoryEntry root = null;
				if (FastString.IsEmpty(scope.Username))
				{
					root = new DirectoryEntry("WinNT://" + scope.DnsName);
				}
				else
				{
					root = new DirectoryEntry("WinNT://" + scope.DnsName, scope.Username, scope.Password);
				}
				// Walks every child of the machine root instead of calling Find, comparing the
				// schema class and the name case-insensitively.
				foreach (DirectoryEntry child in root.Children)
				{
					// Exceptions for a single child are swallowed, so one unreadable entry does
					// not end the scan of the others.
					try
					{
						if (child != null && FastString.IsEqualCaseUnsensitive(child.SchemaClassName, "user"))
						{
							if (FastString.IsEqualCaseUnsensitive(child.Name, userName))
							{
								// Stops the scan with a null result when the process has been
								// asked to exit.
								if (Process.IsRequiredExit)
								{
									return null;
								}

								found = true;

								// Holds one slot per property name plus ten spare slots. Accepted
								// properties fill the slots from index upward, and the four
								// userAccountControl booleans go from qc (the property count)
								// upward, so the two regions never overlap. Any slots left unused
								// between them stay null and are skipped when the output is
								// joined.
								string[] vre = new string[child.Properties.PropertyNames.Count + 10];
								vre[0] = "" + child.Name;
								int index = 0;
								int qc = child.Properties.PropertyNames.Count;
								foreach (object propertyName in child.Properties.PropertyNames)
								{
									string s = propertyName.ToString();
									// Keeps only values that are non-null, not int[], and
									// non-empty as text. Index advances only for kept properties,
									// so those lines stay packed at the front of vre.
									if (s != "" && child.Properties[s].Value != null && child.Properties[s].Value.GetType() != typeof(int[]) && child.Properties[s].Value.ToString().Length > 0)
									{
										vre[index] = s + " = " + child.Properties[s].Value.ToString();

										if (s == "userAccountControl")
										{
											// Appends four unlabeled "True"/"False" lines, in this
											// order: disabled, password never expires, cannot
											// change password, locked out. For example, 66048
											// (0x10200) gives False, True, False, False.
											uint uu = uint.Parse(child.Properties[s].Value.ToString());

											vre[qc++] = "" + IsFlagEnable(uu, UserFlags.ACCOUNTDISABLE);
											vre[qc++] = "" + IsFlagEnable(uu, UserFlags.DONT_EXPIRE_PASSWD);
											vre[qc++] = "" + IsFlagEnable(uu, UserFlags.PASSWD_CANT_CHANGE);
											vre[qc++] = "" + IsFlagEnable(uu, UserFlags.LOCKOUT);
										}

										if (s == "objectSID")
										{
											// Builds the SID text from the raw bytes. Each of the
											// first eight bytes is added as its own decimal part,
											// and every following 4-byte group is read with
											// BitConverter.ToUInt32. For example, bytes
											// {1,1,0,0,0,0,0,5,18,0,0,0} give
											// "S-1-1-0-0-0-0-0-5-18".
											string vxw = "S";
											byte[] xx = child.Properties[s].Value as byte[];
											if (xx != null)
											{
												/* SID は http://support.microsoft.com/kb/243330 に書かれているようにして文字列化 */
												int bb = 0;
												{
													/* S-1-x-x…のような文字列に変換 */
													for (bb = 0; bb < 8 && bb < xx.Length; bb++)
													{
														vxw += "-" + xx[bb].ToString();
													}
													vxw = vxw.Replace("-", "-");
													/* 最後のサブオーソリティ ID を取得 */
													for (; bb < xx.Length; bb += 4)
													{
														vxw += "-" + BitConverter.ToUInt32(xx, bb).ToString();
													}
												}
											}

											// Replaces the "objectSID = ..." line with the bare
											// SID text, which then has no property-name prefix.
											vre[index] = "" + vxw;
										}

										if (s == "objectGUID")
										{
											byte[] guidBytes = child.Properties[s].Value as byte[];
											if (guidBytes != null && guidBytes.Length > 0)
											{
												vre[index] = propertyName.ToString() + " = " + WMIRegistry.BytesToHexString(guidBytes);	/* バイナリ値を文字列で表示可能な形式に変換 */
											}
											else
											{
												// An empty GUID value clears its slot. Index still
												// advances, so that slot is simply dropped from the
												// output.
												vre[index] = null;
											}
										}
										index++;
									}
								}
								// Joins all non-empty slots in array order, each ending in a real
								// newline, so the property lines come first and the
								// userAccountControl booleans come last.
								for (int i = 0; i < vre.Length; i++)
								{
									if (vre[i] != null && vre[i].Length > 0)
									{
										string line = vre[i];
										FastString.Replace(line, '\n', ' ');
										FastString.Replace(line, '\r', ' ');
										re += line + "\n";
									}
								}
							}
						}
					}
					catch
					{
					}
				}
				// When no matching user was seen, error_message is set but re stays null, so the
				// method returns null.
				if (!found)
				{
					error_message = Tools.毳("エラー") + ":[" + userName + @"]" + Tools.毳("ユーザは見つからないので、作成する必要があります。");
				}
				root.Dispose();
			}
			catch (Exception e)
			{
				// Prefers the inner exception's message, which carries the directory error when it
				// arrives wrapped, for example from Invoke.
				if (e.InnerException != null)
				{
					error_message = e.InnerException.Message;
				}
				else
				{
					error_message = e.Message;
				}
				return null;
			}

			return re;
		}

		/// <summary>
		/// ユーザを作成
		/// </summary>
		public static bool AddLocalUser(ManagementScopeEx scope, string userName, out string error_message)
		{
			error_message = null;

			if (scope == null)
			{
				return false;
			}

			try
			{
				DirectoryEntry root = null;
				if (FastString.IsEmpty(scope.Username))
				{
					root = new DirectoryEntry("WinNT://" + scope.DnsName);
				}
				else
				{
					root = new DirectoryEntry("WinNT://" + scope.DnsName, scope.Username, scope.Password);
				}

				// Creates the account and saves it before any group lookup, so the account exists
				// even if the membership steps below fail.
				DirectoryEntry user = root.Children.Add(userName, "user");
				user.CommitChanges();

				DirectoryEntry gp = null;
				// Tries the "Users" group first and then "Usuarios"; a lookup that throws leaves
				// gp null and moves on to the next name.
				if (gp == null)
				{
					try
					{
						DirectoryEntry usersGroup = root.Children.Find("Users", "group");
						gp = usersGroup;
					}
					catch
					{
					}
				}
				if (gp == null)
				{
					try
					{
						DirectoryEntry usuariosGroup = root.Children.Find("Usuarios", "group");
						gp = usuariosGroup;
					}
					catch
					{
					}
				}
				if (gp != null)
				{
					try
					{
						// Membership is added by the new account's ADsPath. A failure here is
						// swallowed, and the method still returns true.
						gp.Invoke("Add", new object[] { user.Path.ToString() });
					}
					catch
					{
					}
				}

				root.Dispose();
				return true;
			}
			catch (Exception e)
			{
				if (e.InnerException != null)
				{
					error_message = e.InnerException.Message;
				}
				else
				{
					error_message = e.Message;
				}
				return false;
			}
		}

		/// <summary>
		/// ユーザを削除
		/// </summary>
		public static bool DeleteLocalUser(ManagementScopeEx scope, string userName, out string error_message)
		{
			error_message = null;

			if (scope == null)
			{
				return false;
			}

			int index;
			index = userName.IndexOf('@');
			if (index > 0)
			{
				userName = userName.Substring(0, index);
			}

			index = userName.IndexOf('\\');
			if (index >= 0)
			{
				userName = userName.Substring(index + 1);
			}

			try
			{
				DirectoryEntry root = null;
				if (FastString.IsEmpty(scope.Username))
				{
					root = new DirectoryEntry("WinNT://" + scope.DnsName);
				}
				else
				{
					root = new DirectoryEntry("WinNT://" + scope.DnsName, scope.Username, scope.Password);
				}
				DirectoryEntry user = root.Children.Find(userName, "user");
				if (user != null)
				{
					root.Children.Remove(user);
				}
				// The root is disposed before the not-found check, so both outcomes release the
				// binding.
				root.Dispose();
				if (user == null)
				{
					error_message = Tools.毳("エラー") + ":[" + userName + @"]" + Tools.毳("ユーザは見つからないので、作成する必要があります。");
					return false;
				}
				return true;
			}
			catch (Exception e)
			{
				if (e.InnerException != null)
				{
					error_message = e.InnerException.Message;
				}
				else
				{
					error_message = e.Message;
				}
				return false;
			}
		}

		/// <summary>
		/// ユーザの名前を変更
		/// </summary>
		public static bool RenameLocalUser(ManagementScopeEx scope, string userName, string newName, out string error_message)
		{
			error_message = null;

			if (scope == null)
			{
				return false;
			}

			int index;
			index = userName.IndexOf('@');
			if (index > 0)
			{
				userName = userName.Substring(0, index);
			}

			index = userName.IndexOf('\\');
			if (index >= 0)
			{
				userName = userName.Substring(index + 1);
			}

			try
			{
				DirectoryEntry root = null;
				if (FastString.IsEmpty(scope.Username))
				{
					root = new DirectoryEntry("WinNT://" + scope.DnsName);
				}
				else
				{
					root = new DirectoryEntry("WinNT://" + scope.DnsName, scope.Username, scope.Password);
				}
				DirectoryEntry user = root.Children.Find(userName, "user");
				if (user != null)
				{
					// The rename is saved by CommitChanges on the same entry that was found under
					// the root.
					user.Rename(newName);
					user.CommitChanges();
				}
				root.Dispose();
				if (user == null)
				{
					error_message = Tools.毳("エラー") + ":[" + userName + @"]" + Tools.毳("ユーザは見つからないので、作成する必要があります。");
					return false;
				}
				return true;
			}
			catch (Exception e)
			{
				if (e.InnerException != null)
				{
					error_message = e.InnerException.Message;
				}
				else
				{
					error_message = e.Message;
				}
				return false;
			}
		}

		/// <summary>
		/// ユーザのプロパティを設定
		/// </summary>
		public static bool SetPropertiesLocalUser(ManagementScopeEx scope, string userName, string propertyName, object value, out string error_message)
		{
			error_message = null;

			if (scope == null)
			{
				return false;
			}

			if (userName == null)
			{
				return false;
			}

			if (userName.Length == 0)
			{
				return false;
			}

			int index;
			index = userName.IndexOf('@');
			if (index > 0)
			{
				userName = userName.Substring(0, index);
			}

			index = userName.IndexOf('\\');
			if (index >= 0)
			{
				userName = userName.Substring(index + 1);
			}

			try
			{
				DirectoryEntry root = null;
				if (FastString.IsEmpty(scope.Username))
				{
					root = new DirectoryEntry("WinNT://" + scope.DnsName);
				}
				else
				{
					root = new DirectoryEntry("WinNT://" + scope.DnsName, scope.Username, scope.Password);
				}
				DirectoryEntry user = root.Children.Find(userName, "user");
				if (user != null)
				{
					// Add appends value to the property's value collection rather than clearing it
					// first, and CommitChanges then writes the change.
					user.Properties[propertyName].Add(value);
					user.CommitChanges();
				}
				root.Dispose();
				if (user == null)
				{
					error_message = Tools.毳("エラー") + ":[" + userName + @"]" + Tools.毳("ユーザは見つからないので、作成する必要があります。");
					return false;
				}
				return true;
			}
			catch (Exception e)
			{
				if (e.InnerException != null)
				{
					error_message = e.InnerException.Message;
				}
				else
				{
					error_message = e.Message;
				}
				return false;
			}
		}

		/// <summary>
		/// ユーザのパスワードを設定
		/// </summary>
		public static bool SetPasswordLocalUser(ManagementScopeEx scope, string userName, string password, out string error_message)
		{
			error_message = null;

			if (scope == null)
			{
				return false;
			}

			int index;
			index = userName.IndexOf('@');
			if (index > 0)
			{
				userName = userName.Substring(0, index);
			}

			index = userName.IndexOf('\\');
			if (index >= 0)
			{
				userName = userName.Substring(index + 1);
			}

			try
			{
				DirectoryEntry root = null;
				if (FastString.IsEmpty(scope.Username))
				{
					root = new DirectoryEntry("WinNT://" + scope.DnsName);
				}
				else
				{
					root = new DirectoryEntry("WinNT://" + scope.DnsName, scope.Username, scope.Password);
				}
				DirectoryEntry user = root.Children.Find(userName, "user");
				if (user != null)
				{
					// Calls the directory object's SetPassword method by name through Invoke, then
					// commits the entry.
					user.Invoke("SetPassword", new object[] { password });
					user.CommitChanges();
				}
				root.Dispose();
				if (user == null)
				{
					error_message = Tools.毳("エラー") + ":[" + userName + @"]" + Tools.毳("ユーザは見つからないので、作成する必要があります。");
					return false;
				}
				return true;
			}
			catch (Exception e)
			{
				if (e.InnerException != null)
				{
					error_message = e.InnerException.Message;
				}
				else
				{
					error_message = e.Message;
				}
				return false;
			}
		}

		/// <summary>
		/// ユーザをグループに所属させる
		/// </summary>
		public static bool AddToGroupOfLocalUser(ManagementScopeEx scope, string userName, string groupName, out string error_message)
		{
			error_message = null;

			if (scope == null)
			{
				return false;
			}

			try
			{
				DirectoryEntry root = null;
				if (FastString.IsEmpty(scope.Username))
				{
					root = new DirectoryEntry("WinNT://" + scope.DnsName);
				}
				else
				{
					root = new DirectoryEntry("WinNT://" + scope.DnsName, scope.Username, scope.Password);
				}
				// The finally block disposes the root on every path, including the early returns
				// for a missing group or user.
				try
				{
					DirectoryEntry group = root.Children.Find(groupName, "group");
					if (group == null)
					{
						error_message = Tools.毳("エラー") + ":[" + groupName + @"]" + Tools.毳("ユーザは見つからないので、作成する必要があります。");
						return false;
					}
					else
					{
						DirectoryEntry user = null;
						// A failed user lookup is swallowed here, so a missing user ends in the
						// not-found message instead of the outer catch.
						try
						{
							user = root.Children.Find(userName, "user");
						}
						catch
						{
						}

						if (user == null)
						{
							error_message = Tools.毳("エラー") + ":[" + userName + @"]" + Tools.毳("ユーザは見つからないので、作成する必要があります。");
							return false;
						}

						// Membership is set by the user's ADsPath, and userName is used here as
						// given, without the '@' or backslash stripping.
						group.Invoke("Add", new object[] { user.Path.ToString() });

						return true;
					}
				}
				finally
				{
					root.Dispose();
				}
			}
			catch (Exception e)
			{
				if (e.InnerException != null)
				{
					error_message = e.InnerException.Message;
				}
				else
				{
					error_message = e.Message;
				}
				return false;
			}
		}

		/// <summary>
		/// ユーザをグループから解除
		/// </summary>
		public static bool RemoveFromGroupOfLocalUser(ManagementScopeEx scope, string userName, string groupName, out string error_message)
		{
			error_message = null;

			if (scope == null)
			{
				return false;
			}

			try
			{
				DirectoryEntry root = null;
				if (FastString.IsEmpty(scope.Username))
				{
					root = new DirectoryEntry("WinNT://" + scope.DnsName);
				}
				else
				{
					root = new DirectoryEntry("WinNT://" + scope.DnsName, scope.Username, scope.Password);
				}
				try
				{
					DirectoryEntry group = root.Children.Find(groupName, "group");
					if (group == null)
					{
						error_message = Tools.毳("エラー") + ":[" + groupName + @"]" + Tools.毳("ユーザは見つからないので、作成する必要があります。");
						return false;
					}
					else
					{
						DirectoryEntry user = null;
						try
						{
							user = root.Children.Find(userName, "user");
						}
						catch
						{
						}

						if (user == null)
						{
							error_message = Tools.毳("エラー") + ":[" + userName + @"]" + Tools.毳("ユーザは見つからないので、作成する必要があります。");
							return false;
						}

						// Mirrors AddToGroupOfLocalUser, calling the group's Remove method with
						// the user's ADsPath.
						group.Invoke("Remove", new object[] { user.Path.ToString() });

						return true;
					}
				}
				finally
				{
					root.Dispose();
				}
			}
			catch (Exception e)
			{
				if (e.InnerException != null)
				{
					error_message = e.InnerException.Message;
				}
				else
				{
					error_message = e.Message;
				}
				return false;
			}
		}

		/// <summary>
		/// ローカルユーザとローカルグループの一覧を取得(1件ごとに「プロパティ名=値」の行)
		/// </summary>
		public static bool GetLocalUserAndGroups(ManagementScopeEx scope, out string[] users, out string[] groups, out string error_message, WMICommon.ProgressHandle progress, object obj, WorkTracer.Data.IWorkstation workstation)
		{
			users = null;
			groups = null;
			error_message = null;
			if (scope == null)
			{
				return false;
			}
			try
			{
				DirectoryEntry root = null;
				if (FastString.IsEmpty(scope.Username))
				{
					root = new DirectoryEntry("WinNT://" + scope.DnsName);
				}
				else
				{
					root = new DirectoryEntry("WinNT://" + scope.DnsName, scope.Username, scope.Password);
				}
				ArrayList userList = new ArrayList();
				ArrayList groupList = new ArrayList();
				// Produces one text record per user or group child and skips every other schema
				// class. Each record starts with "name=" and then has one "property=value" line
				// per readable value.
				foreach (DirectoryEntry child in root.Children)
				{
					// An exit request returns false mid-scan and leaves users and groups null.
					if (Process.IsRequiredExit)
					{
						return false;
					}
					bool isUser = FastString.IsEqualCaseUnsensitive(child.SchemaClassName, "user");
					if (!isUser && !FastString.IsEqualCaseUnsensitive(child.SchemaClassName, "group"))
					{
						continue;
					}
					string record = "name=" + child.Name + "\n";
					foreach (string propertyName in child.Properties.PropertyNames)
					{
						object value = child.Properties[propertyName].Value;
						// Skips null values, any array value (such as byte[] SIDs) and empty text.
						// Embedded newlines are turned into spaces so each property stays on one
						// record line.
						if (value != null && !(value is Array) && value.ToString().Length > 0)
						{
							record += propertyName + "=" + value.ToString().Replace('\n', ' ').Replace('\r', ' ') + "\n";
						}
					}
					(isUser ? userList : groupList).Add(record);
					if (progress != null)
					{
						bool cancel = false;
						// The callback runs once per kept entry, with -1.0f as the progress value
						// and obj passed through. Setting cancel ends the scan early, and the
						// lists gathered so far are still returned with true.
						progress(scope, -1.0f, out cancel, obj);
						if (cancel)
						{
							break;
						}
					}
				}
				root.Dispose();
				users = (string[])userList.ToArray(typeof(string));
				groups = (string[])groupList.ToArray(typeof(string));
				return true;
			}
			catch (Exception e)
			{
				if (e.InnerException != null)
				{
					error_message = e.InnerException.Message;
				}
				else
				{
					error_message = e.Message;
				}
				return false;
			}
		}

		/// <summary>
		/// Passes the two lists to WMICommon.MergeList with the column names "name", "wql" and
		/// "slittime", keyed on "name", together with the flag and two message strings from
		/// Tools.毳.
		/// </summary>
		public static string[] MergeList(string[] first, string[] second, bool flag)
		{
			return WMICommon.MergeList(new string[] { "name", "wql", "slittime" }, first, second, flag, "name", Tools.毳("見つかりません"), Tools.毳("検査中..."));
		}
	}
}
