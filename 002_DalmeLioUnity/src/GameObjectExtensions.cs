/*
 * Computes a world-space box around every Renderer on a GameObject and its children.
 */
using UnityEngine;

namespace DalmeLio.Unity
{
	public static class GameObjectExtensions
	{
		public static Bounds CalculateBounds(this GameObject go)
		{
			// Starting from a zero-size box at the pivot keeps the pivot inside the result.
			var bounds = new Bounds(go.transform.position, Vector3.zero);
			foreach (Renderer renderer in go.GetComponentsInChildren(typeof(Renderer)))
				bounds.Encapsulate(renderer.bounds);
			return bounds;
		}
	}
}
