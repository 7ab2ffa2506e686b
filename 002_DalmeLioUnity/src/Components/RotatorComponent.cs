/*
 * Spins its GameObject each frame by EulerAnglesPerSecond scaled by the frame time.
 */
using UnityEngine;

namespace DalmeLio.Unity.Components
{
    public class RotatorComponent : MonoBehaviour
	{
		public Vector3 EulerAnglesPerSecond = new Vector3(0, 1, 0);
		
		public void Update()
		{
            transform.Rotate(EulerAnglesPerSecond * Time.deltaTime);
		}
	}
}
