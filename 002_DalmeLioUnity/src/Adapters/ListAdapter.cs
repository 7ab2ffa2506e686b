using System;
using System.Collections.Generic;
using UnityEngine;

namespace DalmeLio.Unity.Adapters
{
    // Encapsulates the idea that we have an enumerable list of data items, which wrap around a smaller number of components in a container.
    // i.e. a list of 1000 messages backed by a number of Chat Message pool objects in a display.
    public class ListAdapter<TData, TPrefab> where TPrefab : Component, IListAdapterItem<TData, TPrefab>
    {
        public ListAdapter(Transform container, IEnumerable<TData> items, Func<TPrefab> prefabFactory)
        {
            _container = container;
            _prefabFactory = prefabFactory;
            _items = new Dictionary<TData, TPrefab>();

            foreach (var item in items)
            {
                var component = _prefabFactory().Parent(_container);
                component.PopulateFromData(this, item);
                _items[item] = component;
            }
        }

        readonly Transform _container;
        readonly Func<TPrefab> _prefabFactory;
        Dictionary<TData, TPrefab> _items;

        /// <summary>
        /// Throws KeyNotFoundException for unmapped items. Recycling runs before repopulating.
        /// </summary>
        public void InvalidateListItem(TData item)
        {
            var component = _items[item];
            component.OnRecycling();
            component.PopulateFromData(this, item);
        }

        /// <summary>
        /// Throws KeyNotFoundException when item has no component.
        /// </summary>
        public TPrefab GetComponentForData(TData item)
        {
            return _items[item];
        }
    }
}
