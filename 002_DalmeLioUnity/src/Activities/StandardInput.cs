/*
 * Implements IInput by forwarding every member straight to Unity's static Input class, so code
 * that takes an IInput reads the live mouse, axis and touch state through it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DalmeLio.Unity.Activities
{
	public class StandardInput : IInput
	{
		#region IInput implementation
		Vector3 IInput.MousePosition 
		{
			get {
				return Input.mousePosition;
			}
		}

		bool IInput.GetMouseButtonDown (int button) 
		{
			return Input.GetMouseButtonDown(button);
		}

		bool IInput.GetMouseButton (int button) 
		{
			return Input.GetMouseButton(button);
		}

		bool IInput.GetMouseButtonUp (int button) 
		{
			return Input.GetMouseButtonUp(button);
		}

		float IInput.GetAxis (string axisName) 
		{
			return Input.GetAxis(axisName);
		}
		
		System.Collections.Generic.IEnumerable<Touch> IInput.Touches 
		{
			get {
				return Input.touches;
			}
		}
		#endregion
	}
}
