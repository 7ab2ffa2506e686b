namespace Hackeon.Components
{
    using DalmeLio.Unity.Effects;

    using UnityEngine;

    using Vectrosity;

    /// <summary>
    /// Draws a circle of a given radius around a position, facing a camera, with a continuous
    /// Vectrosity line of 50 points. SetData places and draws the circle at full colour. TurnOn and
    /// TurnOff fade its alpha in or out over half a second. Each of these stops running coroutines
    /// first, so only the latest fade changes the colour.
    /// </summary>
    public class NodeRadiusComponent : MonoBehaviour, IEffect
    {
        public Color LineColour = Color.yellow;
        public int LineWidth = 4;
        public Material LineMaterial;
        Camera _faceCamera;
        VectorLine _line;

        public virtual void SetData(Camera faceCamera, Vector3 position, float radius)
        {
            this._faceCamera = faceCamera;
            this.transform.position = position;

            StopAllCoroutines();

            if (this._line == null)
                this._line = new VectorLine("Watchtower Radius", new Vector3[50], LineColour, LineMaterial, LineWidth, LineType.Continuous);

            // The camera's forward direction is the circle's normal, so the ring lies flat to the
            // view.
            this._line.MakeCircle(this.transform.position, faceCamera.transform.forward, radius);

            this._line.SetColor(LineColour);
            this._line.Draw3DAuto();
        }

        public void Clear()
        {
            StopAllCoroutines();
            if (_line != null)
            {
                VectorLine.Destroy(ref this._line);
                this._line = null;
            }
        }

        public void TurnOn()
        {
            StopAllCoroutines();
            StartCoroutine(_line.color.BlendToC(LineColour, 0.5f, c => _line.SetColor(c)));
        }

        public void TurnOff()
        {
            StopAllCoroutines();
            StartCoroutine(_line.color.BlendToC(LineColour.WithAlpha(0f), 0.5f, c => _line.SetColor(c)));
        }
    }
}
