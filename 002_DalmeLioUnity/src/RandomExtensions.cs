using System;
using UnityEngine;
using Random = System.Random;

public static class RandomExtensions
{
	/// <summary>
	/// Normalizes three NextDouble values, so the result has length one.
	/// </summary>
	public static Vector3 UnitSphere(this Random random)
	{
		var vec = new Vector3((float) random.NextDouble(), (float) random.NextDouble(), (float) random.NextDouble());
		return vec.normalized;
	}
	
	public static Vector3 InsideUnitSphere(this Random random)
	{
		// Components in [-1, 1), drawn again while the point lies outside the unit sphere.
		Vector3 vec;
		do
			vec = new Vector3((float) random.NextDouble() * 2 - 1, (float) random.NextDouble() * 2 - 1, (float) random.NextDouble() * 2 - 1);
		while (vec.sqrMagnitude > 1f);
		return vec;
	}
}
