/*
 * Attribute carrying an optional name; the parameterless constructor leaves it null.
 */
using System;
using UnityEngine;

namespace DalmeLio.Unity.UnityPatterns
{
	public class SignalAttribute : Attribute
	{
		public string name;

		public SignalAttribute() { }
		public SignalAttribute(string name) { this.name = name; }
	}
}
