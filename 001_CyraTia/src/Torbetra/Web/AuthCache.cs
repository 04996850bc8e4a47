/*
 * Keeps authentication objects in one dictionary held in the web application's state, shared by
 * all requests and guarded by one static lock. Each entry is a two-element array of the value and
 * the time it was last touched. Add and Get refresh that time and first call ClearOldSessions,
 * which drops entries untouched for over 90 minutes, so expiry slides with use. Outside an HTTP
 * request nothing is stored, and Get and Remove return null.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace Torbetra.Web
{
    /// <summary>
    /// Represent a cache for authentification objects
    /// </summary>
    public class AuthCache
    {
        /// <summary>
        /// One static lock is shared by all four methods, so the application-state dictionary is
        /// never changed by two requests at once.
        /// </summary>
        static Object lock_obj = new Object();
        /// <summary>
        /// Add an object for a key (if the specifed key exists it will be overrided)
        /// </summary>
        /// <param name="key">the key</param>
        /// <param name="value">the object</param>
        /// <returns>returns the object values in case of error</returns>
        public static Object Add(String key, Object value)
        {
            // A null key stores nothing; the caller still gets its value back, as on every path of
            // this method.
            if (key == null) return value;
            // Expiry runs before this method takes the lock; ClearOldSessions locks the same
            // object itself.
            AuthCache.ClearOldSessions();
            lock (lock_obj)
            {
                Object obj0;
                try
                {
                    if (HttpContext.Current != null)
                    {
                        Dictionary<String, Object> dict = HttpContext.Current.Application["AuthCacheDictionary"] as Dictionary<String, Object>;
                        if (dict == null)
                        {
                            dict = new Dictionary<string, Object>();
                            HttpContext.Current.Application["AuthCacheDictionary"] = dict;
                        }
                        // Past 10,000 entries the whole cache is dropped at once rather than
                        // evicting single entries, so every stored object is lost.
                        if (dict.Count > 10000) dict.Clear();
                        if (dict.ContainsKey(key))
                        {
                            // Storing a fresh time with the value restarts its 90-minute window.
                            dict[key] = new object[] { value, DateTime.Now };
                        }
                        else
                        {
                            dict.Add(key, new object[] { value, DateTime.Now });
                        }
                    }
                }
                catch
                {
                    // Any failure while storing replaces the dictionary with an empty one,
                    // discarding all entries.
                    Dictionary<String, Object> dict = new Dictionary<string, Object>();
                    HttpContext.Current.Application["AuthCacheDictionary"] = dict;
                }
                obj0 = value;
                return obj0;
            }
        }

        /// <summary>
        /// Get an object by the specified key
        /// </summary>
        /// <param name="key">the key</param>
        /// <returns>the object for the specified key (null in case of didn't exist)</returns>
        public static Object Get(String key)
        {
            if (key == null) return null;
            AuthCache.ClearOldSessions();
            lock (lock_obj)
            {
                try
                {
                    if (HttpContext.Current != null)
                    {
                        Dictionary<String, Object> dict = HttpContext.Current.Application["AuthCacheDictionary"] as Dictionary<String, Object>;
                        // Reading refreshes the entry's time before returning it, so entries in
                        // use keep sliding forward. A missing key makes that refresh throw
                        // KeyNotFoundException, and the empty catch turns this into null.
                        if (dict == null) return null;
                        ((object[])dict[key])[1] = DateTime.Now;
                        return ((object[])dict[key])[0];
                    }
                }
                catch
                {
                }
                return null;
            }
        }

        /// <summary>
        /// Remove the object for the specified key
        /// </summary>
        /// <param name="key">the key</param>
        /// <returns>the removed object, null if not exists</returns>
        public static Object Remove(String key)
        {
            // Remove neither expires old entries nor refreshes times; an absent key simply returns
            // null.
            if (key == null) return null;
            lock (lock_obj)
            {
                try
                {
                    if (HttpContext.Current != null)
                    {
                        Dictionary<String, Object> dict = HttpContext.Current.Application["AuthCacheDictionary"] as Dictionary<String, Object>;
                        if (dict == null) return null;
                        if (dict.ContainsKey(key))
                        {
                            Object obj = ((object[])dict[key])[0];
                            dict.Remove(key);
                            return obj;
                        }
                    }
                }
                catch
                {
                }
                return null;
            }
        }

        /// <summary>
        /// Remove all old sessions
        /// </summary>
        public static void ClearOldSessions()
        {
            lock (lock_obj)
            {
                try
                {
                    if (HttpContext.Current != null)
                    {
                        Dictionary<String, Object> dict = HttpContext.Current.Application["AuthCacheDictionary"] as Dictionary<String, Object>;
                        if (dict == null) return;
                        // Keys are copied to a list first, because removing from a Dictionary
                        // while enumerating its Keys would throw.
                        foreach (string key in new List<string>(dict.Keys))
                        {
                            Object obj = ((object[])dict[key])[0];
                            DateTime dt = (DateTime)((object[])dict[key])[1];
                            // An entry expires 90 minutes after its last Add or Get: one touched
                            // 91 minutes ago is removed, one touched 89 minutes ago stays.
                            if (dt.AddMinutes(90.0) < DateTime.Now)
                            {
                                dict.Remove(key);
                            }
                        }
                    }
                }
                catch
                {
                }
            }
        }
    }
}
