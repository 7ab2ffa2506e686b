/*
 * Builds a Rect of the given size centred on a vector.
 */
using UnityEngine;

public static class Vector2Extensions
{
	public static Rect ToCentredRect(this Vector2 me, float width, float height)
	{
		var rect = new Rect(me.x - width/2, me.y - height/2, width, height);
		return rect;
	}
}
