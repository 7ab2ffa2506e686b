/*
 * Read-through cache: a key is looked up in the cache store first, and on a miss the wrapped
 * source's non-null result is stored in the cache before being returned.
 */
using System;

namespace DalmeLio.Unity.DocumentStore
{
    public class CachedSource : IDocumentSource
    {
        private readonly IDocumentStore _cache;
        private readonly IDocumentSource _source;

        public CachedSource(IDocumentStore cache, IDocumentSource source)
        {
            if (cache == null || source == null) throw new ArgumentNullException();

            _cache = cache;
            _source = source;
        }

        /// <summary>
        /// Explicit implementation, so it is reachable only through an IDocumentSource reference.
        /// </summary>
        T IDocumentSource.GetOrNull<T>(string key)
        {
            var cached = _cache.GetOrNull<T>(key);

            if (cached != null)
            {
                this.D("Cache hit: found item with key {0} in cache.", key);
                return cached;
            }

            var item = _source.GetOrNull<T>(key);

            // Null results are never cached, so a key the source lacks reaches the source on every
            // call.
            if (item != null)
            {
                _cache.Put(key, item);

                this.D("Cache miss: fetched item with key {0}.", key);
            }
            else
            {
                this.D("Cache miss: null for fetching item with key {0}.", key);
            }

            return item;
        }
    }
}
