/*
 * Processor is the default IProcessor for logon and query execution. Logon looks up a user by
 * name, checks the password and whether the account is enabled, and writes a LogonHistory record
 * for each outcome when an HTTP request is present. A successful user is stored in AuthCache under
 * its AuthenticatedID, and GetUserByGUID and LogonOut later read and remove that entry.
 * Certificate logon goes through GetCurrentCertificateCN, GetUserBySSL and LogonBySSL in turn,
 * matching the client certificate's common name against stored users. Every failure path returns a
 * fresh guest user rather than null.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using Torbetra.Web;

namespace CyraTia.DataBase
{
	public class Processor : IProcessor
	{
		static IProcessor _default;
		public static IProcessor Default
		{
			get
			{
				// A null Default falls back to Base on the next read, so assigning null restores
				// the built-in processor.
				if (_default == null)
				{
					_default = _base;
				}
				return _default;
			}
			set
			{
				_default = value;
			}
		}

		static IProcessor _base = new Processor();
		public static IProcessor Base
		{
			get
			{
				return _base;
			}
			set
			{
				_base = value;
			}
		}
		public bool IsAccessible()
		{
			return true;
		}
		/// <summary>
		/// A null user name returns a guest at once. An unknown name, a disabled account or a wrong
		/// password each return a guest after a failed-logon record is written. Exceptions from
		/// writing the log record are swallowed.
		/// </summary>
		public User Logon(string user_name, string password, string comment)
		{
			if (user_name == null)
			{
				return GuestUser();
			}

			User user = null;
			try
			{
				Query query = new Query(User.TypeObject);
				query.Attributes.Add(User._AllAuthAttributes);
				query.Top = 1;
				// Matches with a Like criterion and Top 1, so only the first matching row is
				// checked.
				query.AddCriterion("AND", User.FieldName, CriterionOperator.Like, user_name);
				BaseObjectList list = query.Run();
				if (list != null && list.Count > 0)
				{
					user = list[0] as User;
				}

				if (user == null)
				{
					try
					{
						if (HttpContext.Current != null && HttpContext.Current.Request != null)
						{
							LogonHistory log = LogonHistory.CreateInstance();
							log.UserID = 0;
							log.DateTime = DateTime.Now;
							log.Success = false;
							log.UserName = user_name;
							log.Host = HttpContext.Current == null ? "" : HttpContext.Current.Request.UserHostName;
							log.Comment = "";
							log.Comment += "user not found : " + user_name + ";" + HttpContext.Current.Request.UserHostAddress + ";" + (HttpContext.Current == null ? "" : HttpContext.Current.Request.UserHostName + ";");
							log.Comment += comment;
							log.Save();
						}
					}
					catch { }
					return GuestUser();
				}

				if (!user.Enable)
				{
					try
					{
						if (HttpContext.Current != null && HttpContext.Current.Request != null)
						{
							LogonHistory log = LogonHistory.CreateInstance();
							log.UserID = user.ID;
							log.DateTime = DateTime.Now;
							log.Success = false;
							log.UserName = user_name;
							log.Host = HttpContext.Current == null ? "" : HttpContext.Current.Request.UserHostName;
							log.Comment = "";
							log.Comment += "[disable]" + user_name + ";" + HttpContext.Current.Request.UserHostAddress + ";";
							log.Comment += comment;
							log.Save();
						}
					}
					catch { }
					return GuestUser();
				}

				if (!user.Logon(password))
				{
					if (HttpContext.Current != null && HttpContext.Current.Request != null)
					{
						LogonHistory log = LogonHistory.CreateInstance();
						log.UserID = user.ID;
						log.DateTime = DateTime.Now;
						log.Success = false;
						log.UserName = user_name;
						log.Host = HttpContext.Current == null ? "" : HttpContext.Current.Request.UserHostName;
						log.Comment = "";
						log.Comment += "[password wrong]" + user_name + ";" + HttpContext.Current.Request.UserHostAddress + ";";
						log.Comment += comment;
						try
						{
							log.Save();
						}
						catch { }
					}
					return GuestUser();
				}
			}
			catch (Exception e)
			{
				try
				{
					// When the lookup throws, an in-memory admin is created only for the name
					// "admin" (any case) with an empty password. It also requires the user table
					// to report zero rows; if the count query fails, rows_count stays -1 and the
					// original exception is rethrown.
					if (user_name.ToLower() == "admin" && password == "")
					{
						int rows_count = -1;
						try
						{
							Query qqq = new Query(User.TypeObject);
							rows_count = qqq.QueryRowsCount();
						}
						catch { }

						if (rows_count != 0)
						{
							throw e;
						}

						user = User.CreateInstance();
						user.Name = "admin";
						user.IsExportClient = true;
						user.IsAdmin = true;
						user.IsAuthenticated = true;
						user.AuthenticatedID = Guid.NewGuid().ToString();
					}
					else
					{
						throw e;
					}
				}
				catch
				{
					throw e;
				}
			}

			if (user != null)
			{
				// Registering in AuthCache is what lets GetUserByGUID find this user later by its
				// AuthenticatedID.
				AuthCache.Add(user.AuthenticatedID, user);

				if (HttpContext.Current != null && HttpContext.Current.Request != null)
				{
					LogonHistory log = LogonHistory.CreateInstance();
					log.UserID = user.ID;
					log.DateTime = DateTime.Now;
					log.Success = true;
					log.Host = HttpContext.Current == null ? "" : HttpContext.Current.Request.UserHostName;
					log.UserName = user_name;
					log.Comment = "";
					log.Comment += "[login]" + user_name + ";" + HttpContext.Current.Request.UserHostAddress + ";";

					log.Comment += comment;

					try
					{
						log.Save();
					}
					catch { }
				}
			}
			return user;
		}
		public User LogonBySSL(string comment)
		{
			// GetUserBySSL already returns a guest for a missing or unmatched certificate, so this
			// check handles users who did not authenticate.
			User user = GetUserBySSL();
			if (user == null || !user.IsAuthenticated)
			{
				return GuestUser();
			}

			if (HttpContext.Current != null && HttpContext.Current.Request != null)
			{
				LogonHistory log = LogonHistory.CreateInstance();
				log.UserID = user.ID;
				log.DateTime = DateTime.Now;
				log.Success = true;
				log.Host = HttpContext.Current == null ? "" : HttpContext.Current.Request.UserHostName;
				log.Comment = "";
				log.Comment += "[login]" + user.Name + ";" + HttpContext.Current.Request.UserHostAddress + ";";

				log.UserName = user.Name;

				HttpClientCertificate cert = HttpContext.Current.Request.ClientCertificate;
				// The certificate's fields are added to the log comment, separated by semicolons.
				log.Comment += "SSL: " + cert.IsPresent.ToString()
					+ ";" + cert.Issuer
					+ ";" + cert.IsValid.ToString()
					+ ";" + cert.SerialNumber
					+ ";" + cert.ServerIssuer
					+ ";" + cert.ServerSubject
					+ ";" + cert.ValidFrom.ToString()
					+ ";" + cert.ValidUntil.ToString()
					+ ";" + cert.Subject
					+ ";certificate; ";
				log.Comment += comment;

				try
				{
					log.Save();
				}
				catch { }
			}

			AuthCache.Add(user.AuthenticatedID, user);
			return user;
		}

		public object Run(BaseQuery query, object obj)
		{
			return query.RunLocal(obj);
		}

		public static User GuestUser()
		{
			User user = null;
			user = new User();
			user.Name = "guest";
			user.FullName = Language.Default.GuestName;
			return user;
		}

		public static User GetUserBySSL()
		{
			User user = null;

			string common_name = GetCurrentCertificateCN();
			if (string.IsNullOrEmpty(common_name))
			{
				return GuestUser();
			}

			Query query = new Query(User.TypeObject);
			query.Attributes.Add(User._InfoAttributes);
			query.Top = 1;
			// Single quotes in the common name are doubled before it is placed in the criterion
			// text.
			query.AddCriterion("CertificateCN", Operator.Like + common_name.Replace("'", "''") + DataBase.ParameterSymbol);

			BaseObjectList list = null;
			// Results are cached for 300 seconds, keyed by the query's SQL text, so repeated
			// requests with the same certificate skip the database.
			string key = query.ToString();
			list = CacheEx.Get(key) as BaseObjectList;
			if (list == null)
			{
				list = query.Run();
				CacheEx.Add(key, list, null, DateTime.Now.AddSeconds(300), TimeSpan.Zero, System.Web.Caching.CacheItemPriority.High, null);
			}

			if (list != null && list.Count > 0)
			{
				user = list[0] as User;
			}

			if (user != null)
			{
				// LogonWithCertificate decides IsAuthenticated, which the check below uses to
				// choose between this user and a guest.
				user.LogonWithCertificate(common_name);
			}

			if (user == null || !user.IsAuthenticated)
			{
				return GuestUser();
			}


			return user;
		}
		public static User GetUserByGUID(string guid)
		{
			// Returns null when the key is absent or the cached entry is not a User.
			User user = AuthCache.Get(guid) as User;
			return user;
		}

		public void LogonOut(User user)
		{
			// A null user or an empty AuthenticatedID leaves the cache untouched.
			string guid = user == null ? null : user.AuthenticatedID;

			if (string.IsNullOrEmpty(guid))
			{
				return;
			}

			AuthCache.Remove(guid);
		}

		public static string GetCurrentCertificateCN()
		{
			string common_name = null;
			if (HttpContext.Current == null || HttpContext.Current.Request.ClientCertificate == null)
			{
				return null;
			}

			HttpClientCertificate cert = HttpContext.Current.Request.ClientCertificate;
			// A certificate that is missing, invalid or has an empty subject yields null, and the
			// caller then falls back to a guest.
			if (!cert.IsValid || !cert.IsPresent || string.IsNullOrEmpty(cert.Subject))
			{
				return null;
			}

			//【主体】
			string subject = cert.Subject;
			if (string.IsNullOrEmpty(subject))
			{
				return null;
			}

			// The position comes from an upper-cased copy, so "cn=" also matches. For "O=Org,
			// CN=alice, OU=Dev", cutting after "CN=" gives "alice, OU=Dev", and cutting at the
			// next comma gives "alice". Without "CN=", the text before the first comma is used.
			int begin = subject.ToUpper().IndexOf("CN=");
			if (begin >= 0)
			{
				subject = subject.Substring(begin + 3);
			}

			begin = subject.IndexOf(',');
			if (begin >= 0)
			{
				subject = subject.Substring(0, begin);
			}

			common_name = subject.Trim();
			return common_name;
		}

		private void CheckQuery(BaseQuery query)
		{
			if (query == null)
			{
				return;
			}


			if (query.ObjectType == null)
			{
			}
		}
	}
}
