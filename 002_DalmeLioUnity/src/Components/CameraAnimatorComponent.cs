/*
 * Drives a camera rig: the focus and range methods move and turn this object's transform around a
 * focus point, and LateUpdate eases the attached Camera toward that pose each frame. FocusTarget,
 * when set, is re-read every frame so the focus follows a moving transform, but the rig itself is
 * turned only by the SetFocus, AdjustFocus, SetRangeWithYOffset and Orbit calls. Each setter
 * returns this so calls can be chained.
 */
using System.Linq;
using UnityEngine;
using DalmeLio.Unity.Attributes;

namespace DalmeLio.Unity.Components
{
    [RequireComponent(typeof(Camera))]
    public class CameraAnimatorComponent : MonoBehaviour
    {
        [Required]
        public Camera Camera;
        public float MoveFactorPerSecond = 5.0f;
        public float TurnFactorPerSecond = 5.0f;

        public Vector3 FocusPoint;
        public Transform FocusTarget;
        
        public void LateUpdate()
        {
            if (FocusTarget)
                FocusPoint = FocusTarget.position;

            // Position matching
            var moveFactorPerSecond = Mathf.Max(0.01f, MoveFactorPerSecond);
            // With the default factor 5 at 0.02 s per frame the lerp weight is 0.1, so the camera
            // closes a tenth of the remaining gap each frame; Clamp01 stops overshoot on long
            // frames, and the 0.01 floor keeps it moving if the factor is zero or negative.
            Camera.transform.position = Vector3.Lerp(Camera.transform.position, this.transform.position, Mathf.Clamp01(moveFactorPerSecond * Time.deltaTime));

            // Rotation matching
            var turnFactorPerSecond = Mathf.Max(0.01f, TurnFactorPerSecond);
            Camera.transform.rotation = Quaternion.Slerp(Camera.transform.rotation, this.transform.rotation, Mathf.Clamp01(turnFactorPerSecond * Time.deltaTime));
        }
        
        public CameraAnimatorComponent SetFocus(Vector3 point)
        {
            FocusPoint = point;
            FocusTarget = null; // none

            this.transform.LookAt(FocusPoint);
            return this;
        }
        public CameraAnimatorComponent SetFocus(Transform target)
        {
            FocusPoint = target.position;
            FocusTarget = target;

            this.transform.LookAt(FocusPoint);
            return this;
        }
        public CameraAnimatorComponent SetFocus(Component target)
        {
            FocusPoint = target.transform.position;
            FocusTarget = target.transform;

            this.transform.LookAt(FocusPoint);
            return this;
        }

        public CameraAnimatorComponent AdjustFocus(Vector3 adjustment)
        {
            FocusPoint = FocusPoint + adjustment;
            FocusTarget = null; // none

            this.transform.LookAt(FocusPoint);
            return this;
        }

        public CameraAnimatorComponent PanToFocus(Vector3 point)
        {
            var adjustment = point - FocusPoint;

            FocusPoint = point;
            FocusTarget = null; // none

            // Shifts the rig by the same offset as the focus, so its orientation and its offset to
            // the focus stay unchanged.
            this.transform.position = this.transform.position + adjustment;
            return this;
        }

        public CameraAnimatorComponent PanInScreenSpace(Vector3 screenXY)
        {
            // The offset uses the rig's own right and up axes in world units; the z component is
            // ignored.
            var adjustmentWorldSpace = screenXY.x*this.transform.right + screenXY.y*this.transform.up;

            FocusPoint = FocusPoint + adjustmentWorldSpace;
            FocusTarget = null; // none

            this.transform.position = this.transform.position + adjustmentWorldSpace;
            return this;
        }

        public CameraAnimatorComponent SetRange(float range)
        {
            var rangeXYZWorldSpace = this.FocusPoint - this.transform.position;
            // Keeps the current direction from the focus and sets the distance to range; if the
            // rig sits on the focus, the normalized offset is zero and it stays there.
            this.transform.position = this.FocusPoint - (rangeXYZWorldSpace.normalized*range);
            return this;
        }

        public CameraAnimatorComponent SetRangeWithYOffset(float horizontalRange, float yOffset)
        {
            var rangeXZWorldSpace = (this.FocusPoint - this.transform.position).FlattenY();

            this.transform.position = this.FocusPoint -
                (rangeXZWorldSpace.normalized * horizontalRange) +
                (Vector3.up * yOffset);

            this.transform.LookAt(FocusPoint);
            return this;
        }

        public CameraAnimatorComponent AdjustRangeByFactor(float adjustmentFactor)
        {
            // A factor of 0.5 halves the distance to the focus and 2 doubles it; the direction is
            // kept.
            var rangeXYZWorldSpace = (this.FocusPoint - this.transform.position) * adjustmentFactor;

            this.transform.position = this.FocusPoint - rangeXYZWorldSpace;
            return this;
        }

        public CameraAnimatorComponent Orbit(float rightDegrees, float upDegrees)
        {
            this.D("Orbit() rightDegrees: {0} upDegrees: {1}.", rightDegrees, upDegrees);

            var range = (FocusPoint - this.transform.position).magnitude;

            // Rotates in local space, then places the rig back along its new forward at the old
            // distance, which keeps it on a sphere around the focus only while it is looking at
            // the focus.
            this.transform.Rotate(upDegrees, -rightDegrees, 0.0f);
            this.transform.position = FocusPoint - (this.transform.forward * range);
            return this;
        }
    }
}
