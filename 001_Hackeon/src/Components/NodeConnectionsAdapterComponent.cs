/*
 * Draws every visible link between level nodes as one Vectrosity line made of separate segments.
 * SetData keeps the Level and a function that finds each Node's NodeComponent, then Invalidate
 * rebuilds the whole line. Each link is kept once, and only when at least one end is Discovered or
 * later. It gets the owned colour when both ends are that far, otherwise the unowned colour.
 * Segment ends are read from the components' current transforms, so Invalidate must run again
 * after nodes move or change state.
 */
namespace Hackeon.Components
{
    using System.Collections.Generic;
    using System.Linq;

    using Hackeon.Models;

    using DalmeLio.Unity;
    using DalmeLio.Unity.Attributes;

    using UnityEngine;

    using Vectrosity;

    public class NodeConnectionsAdapterComponent : MonoBehaviour
    {
        public Color LineColourOwned = Color.green.WithAlpha(0.2f);
        public Color LineColourUnowned = Color.blue.WithAlpha(0.1f);

        public float LineWidth = 8f;
        [Required]
        public Material LineMaterial;
        VectorLine _line;
        Level _data;
        System.Func<Node, NodeComponent> _componentFetcher;

        public void SetData(Level data, System.Func<Node, NodeComponent> componentFetcher)
        {
            _data = data;
            _componentFetcher = componentFetcher;
            Invalidate();
        }

        public void Invalidate()
        {
            // The old line is destroyed before a new one is built, so repeated calls leave one
            // line, not a growing pile.
            if (_line != null)
                VectorLine.Destroy(ref _line);

            // This is a lazy query, so each ToArray below runs it again; both runs see the same
            // inputs, so the points and colours stay in the same connection order.
            var connections = CreateDistinctConnections(_data, _componentFetcher);

            // Each connection gives exactly two points, its A end then its B end, so N connections
            // give 2N points and N colours, one for each segment.
            var lineSegmentEnds = connections
                .SelectMany(c => GetLineSegmentEnds(c, _componentFetcher))
                .ToArray();

            var colors = connections
                .Select(c => c.Owned
                        ? LineColourOwned
                        : LineColourUnowned)
                .ToArray();

            _line = new VectorLine("Node Connections", lineSegmentEnds, Color.white, LineMaterial, LineWidth);

            _line.SetColors(colors);

            _line.Draw3DAuto();

            this.D("SetData() created lines from {0} discrete points.", lineSegmentEnds.Length);
        }

        static IEnumerable<Connection> CreateDistinctConnections(Level level, System.Func<Node, NodeComponent> componentFetcher)
        {
            // Pairs each node with every node in its list; a link listed by both of its nodes
            // comes out twice here, once in each direction.
            var connections = level.Nodes.SelectMany(n => n.Connections, (n, c) => new { n, c }) // gross but concise.
                .Where(a => a.n.State >= NodeState.Discovered || a.c.State >= NodeState.Discovered)
                .Select(a => new Connection(a.n, a.c));

            // Distinct uses Connection's Equals and GetHashCode, so (X,Y) and (Y,X) become a
            // single segment.
            return connections.Distinct();
        }

        static IEnumerable<Vector3> GetLineSegmentEnds(Connection connection, System.Func<Node, NodeComponent> componentFetcher)
        {
            NodeComponent nodea = componentFetcher(connection.A);
            yield return nodea.transform.position;

            NodeComponent nodeb = componentFetcher(connection.B);
            yield return nodeb.transform.position;
        }

        class Connection
        {
            public Node A { get; protected set; }
            public Node B { get; protected set; }
            public bool Owned { get; protected set; }

            public Connection(Node a, Node b)
            {
                // Orders the ends by x; Equals also accepts the swapped order, so two nodes with
                // equal x still collapse.
                if (a.Position.x < b.Position.x)
                {
                    A = a;
                    B = b;
                }
                else
                {
                    A = b;
                    B = a;
                }
                // Owned needs both ends at Discovered or later; a Discovered node linked to an
                // Undiscovered one is drawn in the unowned colour.
                Owned = a.State >= NodeState.Discovered && b.State >= NodeState.Discovered;
            }

            public override bool Equals(object obj)
            {
                var other = obj as Connection;
                return other != null && ((other.A == A && other.B == B) || (other.A == B && other.B == A));
            }

            public override int GetHashCode()
            {
                // XOR gives the same hash whichever way round the ends are stored, which matches
                // Equals treating swapped ends as equal.
                return A.GetHashCode() ^ B.GetHashCode();
            }
        }
    }
}
