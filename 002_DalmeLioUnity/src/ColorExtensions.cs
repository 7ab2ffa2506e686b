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
	/// Coroutine: each frame hands set the colour moved from from toward to by the game time
	/// elapsed over seconds, and ends exactly on to.
	/// </summary>
	public static IEnumerator BlendToC(this Color from, Color to, float seconds, Action<Color> set)
	{
		var start = Time.time;
		float t;

		while ((t = (Time.time - start) / seconds) < 1f)
		{
			set(Color.Lerp(from, to, t));
			yield return null;
		}

		set(to);
	}
}
