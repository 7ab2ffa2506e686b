/*
 * Sets this object's camera field of view in inverse proportion to its distance from Target each
 * frame, keeping the target's on-screen size steady.
 */
using UnityEngine;

namespace DalmeLio.Unity.Components
{
    public class ZoomFovComponent : MonoBehaviour
    {
        //// default 10
        public float BaseDistance = 10.0f;
        //// default 60 default
        public float BaseFov = 60.0f;

        public Transform Target;

        public void LateUpdate()
        {
            if (this.Target)
            {
                var distance = Vector3.Distance(Target.position, this.transform.position);
                // At distance 20 with the defaults, the factor is 0.5, giving 30 degrees.
                var baseFactor = (BaseDistance / distance);
                var finalFov = baseFactor * BaseFov;
                this.camera.fieldOfView = finalFov;
            }
        }
    }

}
