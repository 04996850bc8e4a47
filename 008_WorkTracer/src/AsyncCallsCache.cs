/*
 * Records named asynchronous calls in one static dictionary so that callers can tell whether work
 * under a name is still running. Keys are name, or name + "/" + subKey. Check, Add and Remove each
 * touch one key. The count and list methods scan every entry and drop any entry that is null or
 * finished. Every method locks the dictionary.
 */
using System;
using System.Windows.Forms;
using System.CodeDom.Compiler;
using System.Collections.Generic;
namespace WorkTracer
{
	public class  AsyncCallsCache
	{
		/// <summary>
		/// Also serves as the lock object. Values are the IAsyncResult given to Add, which may be
		/// null.
		/// </summary>
		static Dictionary<string,object> objAsyncCallsCache=new  Dictionary<string,object>();
		public delegate void VoidHandle();
		public static int GetExecThreadsCount()
		{
			int COUNT=0;
			object completedKey;
			lock (objAsyncCallsCache)
			{
				completedKey=null;
				// An entry can't be removed inside the foreach, because that would break the
				// enumerator. So each pass stops at the first null or finished entry, removes it
				// after the loop, and restarts with COUNT reset. Only the total from the final
				// clean pass is returned.
				do
				{
					completedKey=null;
					COUNT=0;
					foreach (string key in objAsyncCallsCache.Keys)
					{
						try
						{
							IAsyncResult asyncResult=objAsyncCallsCache[key] as IAsyncResult;
							if (asyncResult!=null && (!asyncResult.IsCompleted))
							{
                                COUNT++;
							}
							else
							{
								completedKey=key;
								break;
							}
						}
						catch 
						{}
					}
					if (completedKey!=null) objAsyncCallsCache.Remove((string)completedKey);
				}
				while (completedKey!=null);
			}
			return COUNT;
		}
		public static string GetExecThreadsList()
		{
			string list=null,completedKey=null;
			lock (objAsyncCallsCache)
			{
				completedKey=null;
				// This is the same prune-and-restart scan as the count. It returns null, not an
				// empty string, when nothing is running; otherwise it returns the keys joined by
				// commas, such as "A,B/7x".
				do
				{
					completedKey=null;
					list=null;
					foreach (string key in objAsyncCallsCache.Keys)
					{
						try
						{
							IAsyncResult asyncResult=objAsyncCallsCache[key] as IAsyncResult;
							if (asyncResult!=null && (!asyncResult.IsCompleted))
							{
								if (list==null)
								{
									list=key.ToString();
								}
								else
								{
                                    list = list + "," + key.ToString();
								}
							}
							else
							{
								completedKey=key;
								break;
							}
						}
						catch 
						{}
					}
					if (completedKey!=null)
					{
						objAsyncCallsCache.Remove(completedKey);
					}
				}
				while (completedKey!=null);
			}
			return list;
		}
		public static bool Check(string name,string subKey)
		{
			string key=null;
			lock (objAsyncCallsCache)
			{
				// For example, name "P" with subKey "7x" gives "P/7x". An empty subKey gives "P",
				// which is the key the one-argument overloads use.
				key =name+(FastString.IsEmpty(subKey)?"":("/"+subKey));
				try
				{
					if (!objAsyncCallsCache.ContainsKey(key))
					{
						return false;
					}
					else
					{
						IAsyncResult asyncResult=objAsyncCallsCache[key] as IAsyncResult;
						// Only a finished call is removed here; a null value still makes Check
						// return true.
						if (asyncResult!=null && asyncResult.IsCompleted)
						{
							objAsyncCallsCache.Remove(key);
							return false;
						}
					}
					return true;
				}
				catch
				{
					objAsyncCallsCache.Remove(key);
					return false;
				}
			}
		}
		public static bool Check(string name)
		{
			return Check(name,"");
		}
		public static void Add(string name,string subKey,IAsyncResult result)
		{
			string key=null;
			lock (objAsyncCallsCache)
			{
				key =name+(FastString.IsEmpty(subKey)?"":("/"+subKey));
				try
				{
					// Removing first makes a duplicate key replace the old entry instead of
					// throwing.
					if (objAsyncCallsCache.ContainsKey(key))
					{
						objAsyncCallsCache.Remove(key);
					}
				}
				catch
				{
				}
				try
				{
					objAsyncCallsCache.Add(key,result);
				}
				catch
				{
				}
			}
		}
		public static void Add(string name,IAsyncResult result)
		{
			Add(name,"",result);
		}
		public static void Remove(string name,string subKey)
		{
			string key=null;
			lock (objAsyncCallsCache)
			{
				key =name+(FastString.IsEmpty(subKey)?"":("/"+subKey));
				try
				{
					if (objAsyncCallsCache.ContainsKey(key))
					{
						objAsyncCallsCache.Remove(key);
					}
				}
				catch
				{
				}
			}
		}
		public static void Remove(string name)
		{
			Remove(name,"");
		}
		public static void AddWithInvoke(string name,VoidHandle d)
		{
			// Delegate BeginInvoke starts d asynchronously, and its IAsyncResult becomes the
			// stored entry.
			Add(name,d.BeginInvoke(null,null));
		}
		public static void AddWithInvoke(string name,Control frm,VoidHandle d)
		{
			// Control.BeginInvoke queues d on frm's UI thread, so the entry stays unfinished until
			// that thread's message loop runs it.
			Add(name,frm.BeginInvoke(d));
		}
		public static void AddWithInvoke(string name,EventHandler d)
		{
			Add(name,d.BeginInvoke(null,EventArgs.Empty,null,null));
		}
		public static void AddWithInvoke(string name,Control frm,EventHandler d)
		{
			Add(name,frm.BeginInvoke(d,null,EventArgs.Empty));
		}
	}
}
