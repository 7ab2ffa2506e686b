using UnityEngine;

namespace Hackeon.Service
{
    public static class Geometry
    {
        /// <summary>
        /// Distance from point to the infinite line through end1 and end2; the cross product with a
        /// unit direction gives the perpendicular length.
        /// </summary>
        public static float DistanceToRay(Vector3 end1,
                                          Vector3 end2,
                                          Vector3 point)
        {
            var dir = (end2 - end1).normalized;
            return Vector3.Cross(dir, point - end1).magnitude;
        }

        public static float DistanceToLineSegment(Vector3 v, Vector3 w, Vector3 p)
        {
            // Return minimum distance between line segment vw and point p
            var length = Vector3.Distance(v, w);
            if (Mathf.Approximately(length, 0.0f)) return Vector3.Distance(p, v);   // v == w case
            // Consider the line extending the segment, parameterized as v + t (w - v).
            // We find projection of point p onto the line. 
            // It falls where t = [(p-v) . (w-v)] / |w-v|^2
            var t = ((p.x - v.x) * (w.x - v.x) + (p.y - v.y) * (w.y - v.y) + (p.z - v.z) * (w.z - v.z)) / (length * length);
            if (t < 0) return Vector3.Distance(p, v);       // Beyond the 'v' end of the segment
            else if (t > 1) return Vector3.Distance(p, w);  // Beyond the 'w' end of the segment

            // Only reached when t is within 0 to 1, so the projection lies on the segment.
            var projection = new Vector3(v.x + t * (w.x - v.x), v.y + t * (w.y - v.y), v.z + t * (w.z - v.z));
            return Vector3.Distance(p, projection);
        }
    }
}
