/*
 * Draws a red line from one transform toward another as the progress of a hack. Both ends are
 * pulled inward by lineInset along the line between them, and t picks how far along that shortened
 * line the tip has reached. The line is made on the first SetValues call and only has its points
 * moved after that.
 */
namespace Hackeon.Components
{
    using UnityEngine;

    using Vectrosity;

    public class NodeHackEffectComponent : MonoBehaviour
    {

        public Color LineColour = Color.red;
        public float LineWidth = 6f;
        VectorLine _line;
        public Material LineMaterial;

        public virtual void SetValues(Transform start, Transform end, float t, float lineInset)
        {
            Vector3 direction = (end.transform.position - start.transform.position).normalized;

            var startPosition = start.transform.position + direction * lineInset;
            // For start at x=0, end at x=10 and inset 1, the line runs from 1 to 9, and t=0.5 puts
            // the tip at 5.
            var endPosition = end.transform.position - direction * lineInset;

            var value = Vector3.Lerp(startPosition, endPosition, t);

            // Width, material and parent are set only when the line is made, so later changes to
            // those fields do not reach a line that already exists.
            if (_line == null)
            {
                _line = VectorLine.SetLine3D(LineColour, new[] { startPosition, value });
                _line.lineWidth = this.LineWidth;
                _line.material = LineMaterial;
                _line.vectorObject.transform.parent = transform;
            }
            else
            {
                _line.points3[0] = startPosition;
                _line.points3[1] = value;
            }
        }

        public void Clear()
        {
            if (_line != null)
            {
                VectorLine.Destroy(ref this._line);
                this._line = null;
            }
        }
    }
}
