/*
 * Moves a camera to frame a bounds or a GameObject hierarchy, maps a world point to an on-screen
 * marker position held inside the screen edges, and raycasts from a screen point to find a
 * component.
 */
using System.Linq;
using UnityEngine;

namespace DalmeLio.Unity
{
    public static class CameraExtensions
    {
        public static void FocusCameraOnGameObjectHierarchy(this Camera camera, GameObject gameObject, float distanceFactor = 1)
        {
            var bounds = gameObject.CalculateBounds();
            camera.FocusCameraOnBounds(bounds, distanceFactor);
        }

        public static void FocusCameraOnBounds(this Camera camera, Bounds bounds, float distanceFactor = 1)
        {
            var size = bounds.size;
            // Half the bounds diagonal, the radius of a sphere enclosing the box.
            var objectSize = size.magnitude / 2f;
            // Horizontal field of view from the vertical one and the aspect; e.g. 60 degrees at
            // aspect 2 gives about 98 degrees.
            var cameraView = 2f * Mathf.Atan(Mathf.Tan(camera.fieldOfView * Mathf.Deg2Rad / 2f) * camera.aspect) * Mathf.Rad2Deg;
            var fov = Mathf.Min(camera.fieldOfView, cameraView);
            // Distance at which that sphere fits the narrower angle; e.g. radius 1 at 60 degrees
            // gives 1 / sin 30 = 2.
            var distance = objectSize / Mathf.Sin(fov * Mathf.Deg2Rad / 2f);

            if (camera.orthographic)
                camera.orthographicSize = objectSize;

            // Looking first sets forward, so backing off along it keeps the center in view.
            camera.transform.LookAt(bounds.center);
            camera.transform.position = bounds.center - camera.transform.forward * distance * distanceFactor;
        }

        public static Vector3 WorldToHudBlip(this Camera camera, Vector3 worldPosition, int edgeInsetPixels = 15)
        {
            int screenWidth = Screen.width;
            int screenHeight = Screen.height;

            Vector3 screenCenter = new Vector3(screenWidth / 2, screenHeight / 2);

            float maxXMagnitude = 1f / (((screenWidth * 0.5f) - edgeInsetPixels));
            float maxYMagnitude = 1f / (((screenHeight * 0.5f) - edgeInsetPixels));

            Vector3 target = camera.WorldToScreenPoint(worldPosition);

            target -= screenCenter;

            // make sure the vector is positive
            if (target.z < float.Epsilon) target *= -100000;

            // Scales so that ±1 is the screen edge less the inset; e.g. 1000 pixels wide with
            // inset 15 gives 1/485.
            target.x = target.x * maxXMagnitude;
            target.y = target.y * maxYMagnitude;
            target.z = 0;

            // Flipped so y grows downward in the result.
            target.y = -target.y;

            //normalize the screen to a -1 --  1
            if (target.x < -1)
                target /= -target.x;
            else if (target.x > 1)
                target /= target.x;

            if (target.y < -1)
                target /= -target.y;
            else if (target.y > 1)
                target /= target.y;

            // z runs from 0 at the center to 1 at the edge.
            target.z = Mathf.Clamp01(target.magnitude);

            target.x = target.x / maxXMagnitude;
            target.y = target.y / maxYMagnitude;

            return target + screenCenter;
        }

        /// <summary>
        /// The ray is cast from this camera, and a miss gives null.
        /// </summary>
        public static T GetComponentAtScreenXy<T>(this Camera me, Vector3 screenXy, int layerMask = -1) where T : Component
        {
            var ray = me.ScreenPointToRay(screenXy);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, float.MaxValue, layerMask))
            {
                return hit.collider.gameObject.GetComponents<T>().FirstOrDefault();
            }

            return default(T);
        }
    }
}
