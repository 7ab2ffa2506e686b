using System;
using System.Reflection;
using UnityEngine;

namespace DalmeLio.Unity.UnityPatterns
{
	/// <summary>
	/// Calls, on the receiver's components, the methods marked with a SignalAttribute of the
	/// signal's name; a SignalAttribute without a name matches by the method's own name.
	/// </summary>
	[Serializable]
	public class Signal
	{
		public GameObject Receiver;

		public void Entered()
		{
			Send("Entered");
		}

		public void Exited()
		{
			Send("Exited");
		}

		void Send(string name)
		{
			foreach (var component in Receiver.GetComponents<MonoBehaviour>())
			{
				foreach (var method in component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					foreach (SignalAttribute attribute in method.GetCustomAttributes(typeof(SignalAttribute), true))
					{
						if ((attribute.name ?? method.Name) == name)
							method.Invoke(component, null);
					}
				}
			}
		}
	}
}
