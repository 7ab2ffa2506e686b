/*
 * Debug geometry helper that produces grid line segments as consecutive start and end point pairs,
 * ready for drawing.
 */
using System.Collections.Generic;
using DalmeLio.Unity.UnityPatterns;
using UnityEngine;
using Random = System.Random;

namespace DalmeLio.Unity
{
	public static class DebugHelpers
	{		
		/// <summary>
		/// Yields four points per (i, j) pair, 4*(sideCount+1)^2 in all, centred on origin and
		/// spanning sideCount steps of x and y.
		/// </summary>
		public static IEnumerable<Vector3> GetGridLines(Vector3 origin, Vector3 x, Vector3 y, int sideCount)
		{
			for (var i = 0; i <= sideCount; i++)
			{
				for (var j = 0; j <= sideCount; j++)
				{
					// A segment parallel to y at the i-th step along x; with sideCount 2 and i 0
					// it runs from -x-y to -x+y.
					var s = x * i - x * (sideCount * 0.5f) - y * (sideCount * 0.5f);
					var e = x * i - x * (sideCount * 0.5f) + y * (sideCount * 0.5f);
					yield return origin + s;
					yield return origin + e;

					// A segment parallel to x at the j-th step along y.
					s = -x * (sideCount * 0.5f) + j * y - y * (sideCount * 0.5f);
					e = x * (sideCount * 0.5f) + j * y - y * (sideCount * 0.5f);

					yield return origin + s;
					yield return origin + e;
				}
			}

		}
	}
}
