using DalmeLio.Unity;
using UnityEngine;
using DalmeLio.Unity.UnityPatterns;

namespace DalmeLio.Unity.Components
{
	/// <summary>
	/// Trigger a signal when something collides with this object.
	/// </summary>
	[RequireComponent(typeof(Collider))]
	public class SignalTrigger : MonoBehaviour
	{
		/// <summary>
		/// The entered target signal.
		/// </summary>
		public Signal Target;
		
		// Triggers when an object enters the area
		public void OnTriggerEnter(Collider collider)
		{
			// Without a target, only a warning is logged; the colliding object is never inspected.
			if (Target != null) Target.Entered();
			else this.W("No target has been set for the trigger!");
		}

		// Triggers when an object exits the area
		public void OnTriggerExit(Collider collider)
		{
			// Mirrors enter, so each exit is reported to the same target.
			if (Target != null) Target.Exited();
			else this.W("No target has been set for the trigger!");
		}
	}
}
