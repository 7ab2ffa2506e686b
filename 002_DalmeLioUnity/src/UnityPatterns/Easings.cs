/*
 * Easer maps progress t to eased progress, as MoveAndRotateTo uses it.
 */
using UnityEngine;

namespace DalmeLio.Unity.UnityPatterns
{
	public delegate float Easer(float t);
}
