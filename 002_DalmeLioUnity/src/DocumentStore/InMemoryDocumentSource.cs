/*
 * Keeps documents in memory in a dictionary; Put replaces any earlier item under the same key.
 */
using System.Collections.Generic;

namespace DalmeLio.Unity.DocumentStore
{
    public class InMemoryDocumentSource : IDocumentStore, IDocumentSource
    {
        readonly IDictionary<string, object> _data = new Dictionary<string, object>();

        void IDocumentStore.Put<T>(string key, T item)
        {
            _data[key] = item;
        }

        T IDocumentSource.GetOrNull<T>(string key)
        {
            if (_data.ContainsKey(key))
            {
                // Throws InvalidCastException if the stored item is not a T.
                return (T) (_data[key]);
            }
            else
            {
                return default(T);
            }
        }
    }
}
