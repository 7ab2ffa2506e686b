/*
 * Contract for a prefab component that a ListAdapter fills from one data item and later recycles.
 */
using UnityEngine;

namespace DalmeLio.Unity.Adapters
{
    public interface IListAdapterItem<TData, TPrefab>
        where TPrefab : Component, IListAdapterItem<TData, TPrefab>
    {
        void PopulateFromData(ListAdapter<TData, TPrefab> adapter, TData data);
        TData Data { get; }

        void OnRecycling();
    }
}
