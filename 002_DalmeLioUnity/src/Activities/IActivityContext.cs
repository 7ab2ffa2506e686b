/*
 * Abstracts what an activity reads each frame: an input source, a time value and a DPI value. The
 * input exposes mouse, axis and touch queries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DalmeLio.Unity.Activities
{
	public interface IActivityContext
	{
		IInput Input { get; }

		float Time { get; }
		float DpiSafe { get; }
	}

	public interface IInput
	{
		Vector3 MousePosition { get; }
		bool GetMouseButtonDown(int button);
		bool GetMouseButton(int button);
		bool GetMouseButtonUp(int button);
		float GetAxis(string axisName);
		IEnumerable<Touch> Touches { get; }
	}
}
