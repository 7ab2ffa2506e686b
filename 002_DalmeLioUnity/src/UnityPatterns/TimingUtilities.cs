/*
 * Declares Predicate, a parameterless delegate returning a bool condition.
 */
using System;
using UnityEngine;

namespace DalmeLio.Unity.UnityPatterns
{
	public delegate bool Predicate();
}
