using System;
using System.Collections;
using UnityEngine;

public static class ColorExtensions
{
	public static Color WithAlpha(this Color me, float alpha)
	{
		return new Color(me.r, me.g, me.b, alpha);
	}

	/// <summary>
	/// Coroutine: each frame passes set a colour between from and to, the share of seconds
	/// that has gone by in game time; it ends by passing exactly to.
	/// </summary>
	public static IEnumerator BlendToC(this Color from, Color to, float seconds, Action<Color> set)
	{
		var start = Time.time;
		var t = 0f;

		while (t < 1f)
		{
			set(Color.Lerp(from, to, t));
			yield return null;
			t = (Time.time - start) / seconds;
		}

		set(to);
	}
}
