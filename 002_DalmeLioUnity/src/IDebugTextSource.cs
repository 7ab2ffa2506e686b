/*
 * Implemented by objects that can describe their state as debug text.
 */
using UnityEngine;

namespace DalmeLio.Unity
{
	public interface IDebugTextSource
	{
		string GetDebugText();
	}
}
