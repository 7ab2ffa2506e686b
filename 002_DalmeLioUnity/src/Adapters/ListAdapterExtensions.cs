/*
 * Maps data items to the components a ListAdapter holds for them, dropping any component that
 * Unity's object truth test rejects, such as a destroyed one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DalmeLio.Unity.Adapters
{
    public static class ListAdapterExtensions
    {
        public static IEnumerable<TPrefab> GetComponentsForDatas<TData,TPrefab>(this ListAdapter<TData,TPrefab> me, IEnumerable<TData> datas) where TPrefab : Component, IListAdapterItem<TData, TPrefab>
        {
            var pairs = datas.Select(d => new
                {
                    d,
                    c = me.GetComponentForData(d)
                });

            // The query is deferred, so the lookups run each time the result is enumerated.
            var resultComponents = pairs.Where(a => a.c).Select(a => a.c);
            return resultComponents;
        }
    }
}
