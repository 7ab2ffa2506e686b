/*
 * Thin wrappers that forward to ObjectPool, so pooling can be written as prefab.Spawn() or
 * obj.Recycle().
 */
using UnityEngine;

namespace DalmeLio.Unity.UnityPatterns
{
	public static class ObjectPoolExtensions
	{
		public static void CreatePool<T>(this T prefab) where T : Component
		{
			ObjectPool.CreatePool(prefab);
		}

		public static T Spawn<T>(this T prefab, Vector3 position, Quaternion rotation) where T : Component
		{
			return ObjectPool.Spawn(prefab, position, rotation);
		}

		/// <summary>
		/// Defaults the rotation to Quaternion.identity.
		/// </summary>
		public static T Spawn<T>(this T prefab, Vector3 position) where T : Component
		{
			return ObjectPool.Spawn(prefab, position, Quaternion.identity);
		}

		/// <summary>
		/// Spawns at Vector3.zero with identity rotation.
		/// </summary>
		public static T Spawn<T>(this T prefab) where T : Component
		{
			return ObjectPool.Spawn(prefab, Vector3.zero, Quaternion.identity);
		}

		public static void Recycle<T>(this T obj) where T : Component
		{
			ObjectPool.Recycle(obj);
		}

		/// <summary>
		/// Lacks "this", so it must be called as ObjectPoolExtensions.Count(prefab).
		/// </summary>
		public static int Count<T>(T prefab) where T : Component
		{
			return ObjectPool.Count(prefab);
		}
	}
}
