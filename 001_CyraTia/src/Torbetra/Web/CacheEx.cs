/*
 * Wraps the ASP.NET cache in static helpers that add, read and remove entries through the current
 * request's HttpContext. Each method returns null and does nothing when the key (or, for adds, the
 * value) is null or when no request context exists. High-priority entries carry a removal callback
 * that re-adds token entries unless they simply expired.
 */
using System.Web;
using System.Web.Caching;

namespace Torbetra.Web
{
    /// <summary>
    /// 缓存操作相关
    /// </summary>
    public class CacheEx
    {
        /// <summary>
        /// 添加一个条目到缓存
        /// </summary>
        public static object Add(string key, object value, CacheDependency dependencies, System.DateTime absoluteExpiration, System.TimeSpan slidingExpiration, CacheItemPriority priority, CacheItemRemovedCallback onRemoveCallback)
        {
            // A null key or value becomes a null result here, before it can reach Cache.Add.
            if ((key == null) || (value == null))
            {
                return null;
            }
            if (HttpContext.Current != null)
            {
                // Cache.Add keeps an existing entry under the same key and returns it; a newly
                // added entry gives null.
                return HttpContext.Current.Cache.Add(key, value, dependencies, absoluteExpiration, slidingExpiration, priority, onRemoveCallback);
            }
            return null;
        }

        /// <summary>
        /// 添加一个条目到缓存
        /// </summary>
        public static object Add(string key, object value)
        {
            // Defaults to a 10-minute sliding expiration.
            return Add(key, value, 10);
        }

        /// <summary>
        /// 添加一个条目到缓存
        /// </summary>
        /// <param name="minutes">缓存的分钟数</param>
        public static object Add(string key, object value, int minutes)
        {
            if ((key == null) || (value == null))
            {
                return null;
            }
            if (HttpContext.Current != null)
            {
                // With DateTime.MaxValue there is no absolute expiry, so only the sliding window
                // applies: with minutes = 10, an entry read at minute 0 and minute 8 lasts until
                // minute 18 unless read again.
                return HttpContext.Current.Cache.Add(key, value, null, System.DateTime.MaxValue, System.TimeSpan.FromMinutes((double)minutes), CacheItemPriority.Normal, null);
            }
            return null;
        }

        /// <summary>
        /// 添加一个优先级高的条目到缓存
        /// </summary>
        /// <param name="minutes">超时时间（分钟）</param>
        public static object AddHigh(string key, object value, int minutes)
        {
            if ((key == null) || (value == null))
            {
                return null;
            }
            if (HttpContext.Current != null)
            {
                // Registering the callback lets a removed token entry be put back.
                return HttpContext.Current.Cache.Add(key, value, null, System.DateTime.MaxValue, System.TimeSpan.FromMinutes((double)minutes), CacheItemPriority.High, onCacheItemRemovedCallback);                
            }
            return null;
        }

        /// <summary>
        /// Held in a static field so the same delegate is passed on every add, including when the
        /// callback re-adds an entry.
        /// </summary>
        private static CacheItemRemovedCallback onCacheItemRemovedCallback = OnCacheItemRemovedCallback;
        /// <summary>
        /// 缓存移除回调函数
        /// </summary>
        public static void OnCacheItemRemovedCallback(string key, object value, CacheItemRemovedReason reason)
        {
            //新的TOKEN 不会过期，当出现服务器内存回收的情况，会被清除，所以需要添加回去
            if (key == null) return;
            // Any reason other than Expired, including an explicit Remove, re-adds the entry with
            // a 30-minute sliding window and the same callback.
            if (key.StartsWith(CyraTia.WebDefine.CookieName.Token) && reason != CacheItemRemovedReason.Expired)
            {
                // no request runs on the thread that evicts it: the token goes back into the application's cache
                HttpRuntime.Cache.Add(key, value, null, System.DateTime.MaxValue, System.TimeSpan.FromMinutes(30), CacheItemPriority.High, onCacheItemRemovedCallback);
            }
        }
        
        /// <summary>
        /// 获取对应key的值
        /// </summary>
        public static object Get(string key)
        {
            if (key == null)
            {
                return null;
            }
            // Any exception is swallowed, so a failed read and a missing key both return null.
            try
            {
                if (HttpContext.Current != null)
                {
                    return HttpContext.Current.Cache.Get(key);
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// 将指定项从 System.Web.Caching.Cache 中移除
        /// </summary>
        public static object Remove(string key)
        {
            if (key == null)
            {
                return null;
            }
            try
            {
                if (HttpContext.Current != null)
                {
                    // Returns the removed item, or null if the key was not cached.
                    return HttpContext.Current.Cache.Remove(key);
                }
            }
            catch { }
            return null;
        }
    }
}
