/*
 * Each frame's GUI pass puts the node's core count as a text label on screen just below the node.
 */
namespace Hackeon.Components
{
    using Hackeon.Models;

    using UnityEngine;

    public class NodeIconComponent : MonoBehaviour
    {
        public Node Data { get; set; }

        public void OnGUI()
        {
            if (this.Data == null)
                return;

            var camera = Camera.main;

            var position = camera.WorldToScreenPoint(transform.position);
            // A negative z means the node is behind the camera, so no label is drawn.
            if (position.z < 0)
                return;

            // WorldToScreenPoint counts y up from the bottom, but GUI counts down from the top, so
            // y is flipped.
            position.y = Screen.height - position.y;
            position.y = position.y + 20; // offset icon over the node.
            var iconPosition = position.ToCentredRect(20f, 20f);
            GUI.Label(iconPosition, Data.Cores.ToString());
        }
    }
}
