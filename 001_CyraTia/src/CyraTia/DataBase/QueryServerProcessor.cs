using System;
using Torbetra;
using System.Web;

namespace CyraTia.DataBase
{
	/// <summary>
	/// remote clients must have this security attribute
	/// </summary>
	[Serializable]
	public class RemoteProcessor : MarshalByRefObject
	{
		public RemoteProcessor()
        {
        }
	}

	/// <summary>
	/// prime class to manage queries for server
	/// </summary>
	[Serializable]
	public class QueryServerProcessor : RemoteProcessor, IProcessor
	{
		public const string Mess_logon_time_out_error = "Время вашей сессии истекло, пожалуйста перезапустите приложение.";

		public bool IsAccessible()
		{
			return true;
		}

		/// <summary>
		/// logon method to auth and set current session user GUID
		/// </summary>
		public User Logon(string user_name, string password, string comment)
		{
			User user = Processor.Default.Logon(user_name, password, comment);
			return user;
		}


		/// <summary>
		/// logon method to auth and set current session user GUID
		/// </summary>
		public User LogonBySSL(string comment)
		{
			User user = Processor.Default.LogonBySSL(comment);
			return user;
		}


		/// <summary>
		/// method to run query by QueryServerProcessor instance on server (local instance)
		/// </summary>
		public object Run(BaseQuery query, object obj)
		{

			if (query == null) return null;
			
			
			// authenticate user ang get him
			// -------------------------------
			if (string.IsNullOrEmpty(query.UserAuthenticatedID))
			{
				throw new System.Security.Authentication.AuthenticationException(Mess_logon_time_out_error);
			}

			User user = Processor.GetUserByGUID(query.UserAuthenticatedID);
			if (user == null)
			{
				throw new System.Security.Authentication.AuthenticationException(Mess_logon_time_out_error);
			}

			if (!user.Enable || !user.IsAuthenticated)
			{
				throw new System.Security.Authentication.AuthenticationException(Mess_logon_time_out_error);
			}

			// check if user can delete objects
			// --------------------------------
			if (query is DeleteQuery)
			{
				bool can_delete = false;

				DeleteQuery del = query as DeleteQuery;
				Type type_for_check = del.ObjectType;
		
				if (user.IsAdmin || user.IsInRole(Role.iАдминистратор)) // разрешено все
				{	
					can_delete = true;
				}


				if (!can_delete)
				{
					Log.LogMessage("User: " + user.ID.ToString() + " " + user.Name + " hasn't permissions to execute this query");
					throw new System.Security.Authentication.AuthenticationException(Mess_logon_time_out_error);
				}
			}

			//
			// некоторые типы запросов (например, DataBaseQuery)
			// доступны только администраторам
			// ---------------------------------------------
			if (query is DataBaseQuery && !user.IsAdmin)
			{
				Log.LogMessage("User: " + user.ID.ToString() + " " + user.Name + " hasn't permissions to execute this query");
				throw new System.Security.Authentication.AuthenticationException(Mess_logon_time_out_error);
			}


			// Выполняем запрос
			// ----------------
			object q_result = query.RunLocal(obj);


			// очищаем кэш после каждого любого запроса на изменение базы
			// ----------------------------------------------------------
			if (query is SaveQuery || query is DeleteQuery || query is DataBaseQuery)
			{
				BaseObject.FetchCacheClear();
				Query.RunCacheClear();


				// очистим запросы выполненные через Processor.Run или System.Web.UI.Page.Run
				// ------------------------------
				// при изменения в базе убираем все из кэша
				if (HttpContext.Current != null)
				{
					System.Collections.IDictionaryEnumerator en = HttpContext.Current.Cache.GetEnumerator();
					while (en.MoveNext())
					{
						try
						{	
							HttpContext.Current.Cache.Remove(en.Key.ToString());
						}
						catch{}
					}
				}
			}

	
			return q_result;
		}
	}
}
