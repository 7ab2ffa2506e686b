/*
 * Drops each node's connections that pass too close to some third node, testing against every node
 * in the level.
 */
using Hackeon.Models;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace Hackeon.Service.Mutators
{
    public class RemoveObstructedNodeConnections : IMutator<Level>
    {
        void IMutator<Level>.Mutate(Level mutable)
        {
            foreach (var node in mutable.Nodes)
            {
                node.Connections =
                    node.Connections.Where(connection => !IsObstructed(node, connection, mutable.Nodes, MutatorParams.NodeObstructionRadius)).ToList();
            }
        }

        public static bool IsObstructed(Node end1,
                                        Node end2,
                                        IEnumerable<Node> potentialObstructors,
                                        float obstructionRadius
            )
        {
            // Nodes within the radius of either end are not counted as blockers. With radius 5 and
            // ends at (0,0,0) and (14,0,0), a node at (7,3,0) is about 7.6 from each end but 3
            // from the segment, so the link is removed. The test is symmetric, so both directions
            // go.
            return
                potentialObstructors.Except(new[] {end1, end2})
                                    .Where(po => Vector3.Distance(po.Position, end1.Position) > obstructionRadius)  // Don't let this point be 'po' i.e. the point we're testing for collision
                                    .Where(po => Vector3.Distance(po.Position, end2.Position) > obstructionRadius)  // Ditto
                                    .Any(other => Geometry.DistanceToLineSegment(end1.Position, end2.Position, other.Position) < obstructionRadius);
        }
    }
}
