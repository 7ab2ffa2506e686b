using System;
using System.Collections.Generic;
using DalmeLio.Unity.Imports;
using UnityEngine;

namespace DalmeLio.Unity.Adapters
{
    // Encapsulates the idea that we have an enumerable list of data items, which wrap around a smaller number of components in a container.
    // i.e. a list of 1000 messages backed by a number of Chat Message pool objects in a display.
    public class ListAdapter<TData, TPrefab> where TPrefab : Component, IListAdapterItem<TData, TPrefab>
    {
        public ListAdapter(Func<TPrefab> prefabFactory, Transform container)
        {
            _container = container;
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
