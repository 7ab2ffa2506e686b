/*
 * Draws a 3D line that follows the mouse, starting from a chosen node while the player drags out
 * from it. SetNode builds the line from that node, and Update moves its far end every frame with
 * ComputeEndPosition. The far end snaps to a node under the cursor if that node is Undiscovered
 * and linked to the start node. Otherwise it is where the mouse ray meets a plane through the
 * start node that faces the camera.
 */
namespace Hackeon.Components
{
    using Hackeon.Models;

    using DalmeLio.Unity;

    using UnityEngine;

    using Vectrosity;

    public class NodeDragEffectComponent : MonoBehaviour
    {
        public Color LineColour = Color.green;
        NodeComponent _node;
        VectorLine _line;

        public virtual void SetNode(NodeComponent node)
        {
            _node = node;
            // Throws away any line from an earlier drag before building the new one.
            Clear();
            var endPosition = ComputeEndPosition(node);
            _line = VectorLine.SetLine3D(LineColour, new[] { node.transform.position, endPosition });
            _line.lineWidth = 4;
            // Putting the line object under this transform ties it to this effect in the scene
            // hierarchy.
            _line.vectorObject.transform.parent = transform;
        }

        public static Vector3 ComputeEndPosition(NodeComponent node)
        {
            Vector3? endPosition = null;
            var camera = Camera.main;
            var ray = camera.ScreenPointToRay(Input.mousePosition);
            var endHovered = camera.GetComponentAtScreenXy<NodeComponent>(Input.mousePosition);
            if (endHovered && IsValidTarget(node, endHovered))
                endPosition = endHovered.transform.position;

            if (!endPosition.HasValue)
            {
                // The plane's normal is the camera's forward direction, so a free drag stays at
                // the start node's depth from the camera.
                var plane = new Plane(camera.transform.forward, node.transform.position);
                float distance;
                if (plane.Raycast(ray, out distance))
                {
                    endPosition = ray.GetPoint(distance);
                }
            }

            return endPosition.Value;
        }

        public void Update()
        {
            // Only the end point moves; the start stays where the node was when SetNode was
            // called.
            if (_line != null)
                _line.points3[1] = ComputeEndPosition(_node);
        }

        public void Clear()
        {
            if (_line != null)
            {
                VectorLine.Destroy(ref this._line);
                this._line = null;
            }
        }

        static bool IsValidTarget(NodeComponent fromNode, NodeComponent other)
        {
            // A valid target must be Undiscovered and appear in the start node's own link list.
            return other.Data.State == NodeState.Undiscovered
                && fromNode.Data.Connections.Contains(other.Data);
        }
    }
}
