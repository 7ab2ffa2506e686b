/*
 * Vector3 helpers: the bounding box of a point set, dropping the height, and a centred Rect built
 * from x and y.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Vector3Extensions
{
	public static Bounds ToBounds(this IEnumerable<Vector3> me)
	{
		// Seeding with the first point keeps the world origin out of the box. Empty input yields a
		// zero box at the origin, and the sequence is enumerated twice.
		var bounds = new Bounds(me.FirstOrDefault(), Vector3.zero);

		foreach (var point in me)
			bounds.Encapsulate(point);

		return bounds;
	}
	
	public static Vector3 FlattenY(this Vector3 me)
	{
		return new Vector3(me.x, 0f, me.z);
	}

	/// <summary>
	/// The z component is ignored.
	/// </summary>
	public static Rect ToCentredRect(this Vector3 me, float width, float height)
	{
		var rect = new Rect(me.x - width / 2, me.y - height / 2, width, height);
		return rect;
	}
}
