using System.Collections.Generic;
using UnityEngine;

namespace DalmeLio.Unity.UnityPatterns
{
	/// <summary>
	/// Keeps recycled instances per prefab for reuse. A prefab's pool is made on its first Spawn.
	/// </summary>
	public static class ObjectPool
	{
		static readonly Dictionary<Component, List<Component>> _pools = new Dictionary<Component, List<Component>>();
		static readonly Dictionary<GameObject, KeyValuePair<Component, Component>> _spawned = new Dictionary<GameObject, KeyValuePair<Component, Component>>();

		public static void CreatePool<T>(T prefab) where T : Component
		{
			if (!_pools.ContainsKey(prefab))
				_pools[prefab] = new List<Component>();
		}

		/// <summary>
		/// Reuses a recycled instance of the prefab, active again, or instantiates a new one.
		/// </summary>
		public static T Spawn<T>(T prefab, Vector3 position, Quaternion rotation) where T : Component
		{
			CreatePool(prefab);
			var pool = _pools[prefab];
			pool.RemoveAll(c => !c);

			T obj;
			if (pool.Count > 0)
			{
				obj = (T)pool[pool.Count - 1];
				pool.RemoveAt(pool.Count - 1);
				obj.transform.position = position;
				obj.transform.rotation = rotation;
				obj.gameObject.SetActive(true);
			}
			else
			{
				obj = (T)Object.Instantiate(prefab, position, rotation);
			}

			_spawned[obj.gameObject] = new KeyValuePair<Component, Component>(prefab, obj);
			return obj;
		}

		/// <summary>
		/// Deactivates an instance that a pool spawned and keeps it, leaving its parent as it is;
		/// an object that no pool spawned is destroyed.
		/// </summary>
		public static void Recycle<T>(T obj) where T : Component
		{
			KeyValuePair<Component, Component> spawned;
			if (_spawned.TryGetValue(obj.gameObject, out spawned))
			{
				_spawned.Remove(obj.gameObject);
				_pools[spawned.Key].Add(spawned.Value);
				obj.gameObject.SetActive(false);
			}
			else
			{
				Object.Destroy(obj.gameObject);
			}
		}

		public static int Count<T>(T prefab) where T : Component
		{
			List<Component> pool;
			return _pools.TryGetValue(prefab, out pool) ? pool.Count : 0;
		}
	}
}
