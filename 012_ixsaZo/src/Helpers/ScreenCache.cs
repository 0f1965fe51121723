/*
 * Caches screen objects by screen type and layout key, building each one lazily with the caller's
 * factory. Concurrent callers share one Lazy through AddOrGetExisting, and an entry expires after
 * 60 minutes without use.
 */
using System;
using System.Collections.Specialized;
using System.Runtime.Caching;

namespace _ixsaZo.Helpers
{
    public class ScreenCache
    {
        private MemoryCache screenCache = new MemoryCache("screens", new NameValueCollection());

        public T GetScreen<T>(string screentype, int layoutKey, Func<T> valueFactory)
        {
            string key = string.Format("{0}_{1}", screentype, layoutKey);
            var lazy = new Lazy<T>(valueFactory);
            object cacheResult = screenCache.AddOrGetExisting(key, lazy, new CacheItemPolicy { SlidingExpiration = new TimeSpan(0, 60, 0) });
            try
            {
                // AddOrGetExisting returns null when this call's own lazy was stored, so the ??
                // falls back to it.
                return (cacheResult as Lazy<T> ?? lazy).Value;
            }
            catch
            {
                // A default Lazy keeps a thrown exception, so the entry is removed and the next
                // call runs the factory again.
                screenCache.Remove(key);
                throw;
            }
        }
    }
}
