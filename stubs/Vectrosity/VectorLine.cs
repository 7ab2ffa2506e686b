// Stand-in for the Vectrosity line renderer (not Vectrosity): a line keeps its points, colours,
// width and material, and the host can list the live lines. Nothing is rendered.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vectrosity
{
    public enum LineType
    {
        Continuous,
        Discrete
    }

    public class VectorLine
    {
        /// <summary>
        /// Stand-in only: the lines made and not yet destroyed.
        /// </summary>
        public static readonly List<VectorLine> Live = new List<VectorLine>();

        public readonly string name;
        public readonly LineType lineType;
        public Vector3[] points3;
        public Color[] colors;
        public float lineWidth;
        public Material material;
        public int maxDrawIndex;
        /// <summary>
        /// Stand-in only: set once Draw3DAuto has been called.
        /// </summary>
        public bool drawn;
        public GameObject vectorObject;

        public VectorLine(string name, Vector3[] points, Color color, Material material, float width, LineType lineType)
        {
            this.name = name;
            this.lineType = lineType;
            points3 = points;
            this.material = material;
            lineWidth = width;
            maxDrawIndex = points.Length - 1;
            colors = new Color[SegmentCount(points.Length)];
            SetColor(color);
            vectorObject = new GameObject(name);
            Live.Add(this);
        }

        public VectorLine(string name, Vector3[] points, Color color, Material material, float width)
            : this(name, points, color, material, width, LineType.Discrete) { }

        public VectorLine(string name, Vector3[] points, Material material, float width)
            : this(name, points, Color.white, material, width, LineType.Discrete) { }

        /// <summary>
        /// A continuous line, drawn at once.
        /// </summary>
        public static VectorLine SetLine3D(Color color, params Vector3[] points)
        {
            var line = new VectorLine("Line", points, color, null, 1f, LineType.Continuous);
            line.Draw3DAuto();
            return line;
        }

        public static void Destroy(ref VectorLine line)
        {
            if (line == null) return;
            Live.Remove(line);
            Object.Destroy(line.vectorObject);
            line = null;
        }

        public Color color { get { return colors.Length > 0 ? colors[0] : Color.white; } }

        public void SetColor(Color color)
        {
            for (var i = 0; i < colors.Length; i++) colors[i] = color;
        }

        /// <summary>
        /// One colour a segment.
        /// </summary>
        public void SetColors(Color[] segmentColors)
        {
            for (var i = 0; i < colors.Length && i < segmentColors.Length; i++) colors[i] = segmentColors[i];
        }

        public void Draw3DAuto() { drawn = true; }

        /// <summary>
        /// Puts the points on a closed circle of that radius around origin, in the plane that
        /// faces up.
        /// </summary>
        public void MakeCircle(Vector3 origin, Vector3 up, float radius)
        {
            var rotation = Quaternion.LookRotation(up);
            var steps = lineType == LineType.Continuous ? points3.Length - 1 : points3.Length / 2;
            for (var i = 0; i < points3.Length; i++)
            {
                var step = lineType == LineType.Continuous ? i : (i + 1) / 2;
                var angle = 360f * step / steps;
                points3[i] = origin + rotation * (Quaternion.Euler(0, 0, angle) * Vector3.right * radius);
            }
        }

        /// <summary>
        /// Stand-in only: the segments drawn, as far as maxDrawIndex reaches, with their colours.
        /// </summary>
        public IEnumerable<KeyValuePair<Vector3[], Color>> Segments
        {
            get
            {
                var step = lineType == LineType.Continuous ? 1 : 2;
                for (var i = 0; i + 1 <= maxDrawIndex && i + 1 < points3.Length; i += step)
                    yield return new KeyValuePair<Vector3[], Color>(new[] { points3[i], points3[i + 1] }, colors[i / step]);
            }
        }

        int SegmentCount(int points) { return lineType == LineType.Continuous ? points - 1 : points / 2; }
    }
}
