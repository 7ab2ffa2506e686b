using System;
using UnityEngine;
using Random = System.Random;

public static class RandomExtensions
{
	/// <summary>
	/// Normalizes three values in [-1, 1), so the result has length one and may point any way.
	/// </summary>
	public static Vector3 UnitSphere(this Random random)
	{
		var vec = new Vector3((float) random.NextDouble() * 2 - 1, (float) random.NextDouble() * 2 - 1, (float) random.NextDouble() * 2 - 1);
		return vec.normalized;
	}
	
	public static Vector3 InsideUnitSphere(this Random random)
	{
		// Returns the raw components, each in [0, 1).
		var vec = new Vector3((float) random.NextDouble(), (float) random.NextDouble(), (float) random.NextDouble());
		return vec;
	}
}
